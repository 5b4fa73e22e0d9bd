/*
 * Gives every value kept in the mower's non-volatile memory a fixed integer id, gathered in one
 * nested enum so code can name a parameter instead of passing a raw number. Every member carries
 * an explicit value, so the numbers define the mapping and the order of declaration does not. Real
 * ids run from 0 to 550, with a few numbers left unused. A high marker sits outside that range,
 * and a closing member sits one above the largest id. Repeated settings are laid out as runs of
 * consecutive ids (per zone, per weekday, per logged slot), so the id of any slot in a run can be
 * computed from the run's first id.
 */
namespace Server
{
    public partial class RkAPI:RobotAPI
    {
        /// <summary>
        /// No underlying type is given, so the enum is int and every value here, 0xFFFF included,
        /// fits without narrowing. default(EepromParameterId), and any field of this type that is
        /// never assigned, holds 0, which is API_EEPROM_PARAM_ID_DUMMY and not
        /// API_EEPROM_PARAM_ID_NOT_SET. Casting an int that lands on an unused number such as 140
        /// gives a nameless value and raises no error: Enum.IsDefined returns false for it and
        /// ToString prints the bare number. Keep every value unique, because two names on one
        /// number make ToString and Enum.Parse ambiguous.
        /// </summary>
        public enum EepromParameterId
        {
            /// <summary>
            /// 0xFFFF is 65535, far above every other member, so it cannot collide with a real id.
            /// It is also the largest value an unsigned 16-bit field can hold, and every real id
            /// (at most 550) fits easily in that width. Because it is not zero, a variable only
            /// holds this value when it is assigned explicitly.
            /// </summary>
            API_EEPROM_PARAM_ID_NOT_SET = 0xFFFF,

            /// <summary>
            /// Zero is the enum's default value, so an id that was declared but never assigned
            /// reads as this member. A test for "no id chosen" therefore has to consider both this
            /// member and the 0xFFFF one.
            /// </summary>
            API_EEPROM_PARAM_ID_DUMMY = 0x00,

	      	/// <summary>
	      	/// Ids 1 through 139 form one unbroken run. The ON_OFF suffixes do not follow id order:
	      	/// ON_OFF_1 is 1, ON_OFF_2 to ON_OFF_4 are 39 to 41, ON_OFF_10 is 77, ON_OFF_11 is 329,
	      	/// ON_OFF_9 is 410, ON_OFF_8 is 469 and ON_OFF_12 is 545. An ON_OFF id therefore cannot
	      	/// be computed from its suffix and has to be named directly.
	      	/// </summary>
	      	API_EEPROM_PARAM_ID_ON_OFF_1					   =  1,
	        API_EEPROM_PARAM_ID_DRIVE_CONFIGURATION				   =  2,
	        API_EEPROM_PARAM_ID_ENABLE_SD_CARD  				   =  3,
	        /// <summary>
	        /// The three axis calibration ids are consecutive in X, Y, Z order, so axis index a (0
	        /// for X) maps to 4 + a. For example, Z is 4 + 2 = 6. The angle and temperature
	        /// calibration ids for the same sensor sit far away at 467, 468, 487 and 496.
	        /// </summary>
	        API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_X		   =  4,
	        API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_Y		   =  5,
	        API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_Z		   =  6,
	        API_EEPROM_PARAM_ID_ENABLE_BLUETOOTH			       =  7,
	        API_EEPROM_PARAM_ID_WAKE_UP_COUNTER					   =  8,
	        API_EEPROM_PARAM_ID_WATCHDOG_LAST_REASON			   =  9,
	        API_EEPROM_PARAM_ID_DS_BLE_RSSI_WIRE_ACQUISITION_THR   = 10,

	        /// <summary>
	        /// The METER id (11) and the FEET id (12) are two separate numbers. Nothing in this
	        /// enum links them, so writing through one id leaves the other id's stored value as it
	        /// was.
	        /// </summary>
	        API_EEPROM_PARAM_ID_EDGE_DISTANCE_METER_ZONE_MAIN	   = 11,
	        API_EEPROM_PARAM_ID_EDGE_DISTANCE_FEET_ZONE_MAIN	   = 12,
	        /// <summary>
	        /// Entry point distances form two runs of four: METER subzones 1 to 4 at 13 to 16, then
	        /// FEET subzones 1 to 4 at 17 to 20. For subzone k the METER id is 12 + k and the FEET
	        /// id is 16 + k. For example, FEET subzone 3 is 16 + 3 = 19.
	        /// </summary>
	        API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_1	= 13,
	        API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_2	= 14,
	        API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_3	= 15,
	        API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_METER_ZONE_MAIN_SUBZONE_4	= 16,
	        API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_FEET_ZONE_MAIN_SUBZONE_1	= 17,
	        API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_FEET_ZONE_MAIN_SUBZONE_2	= 18,
	        API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_FEET_ZONE_MAIN_SUBZONE_3	= 19,
	        API_EEPROM_PARAM_ID_ENTRY_POINT_DISTANCE_FEET_ZONE_MAIN_SUBZONE_4	= 20,

	        /// <summary>
	        /// Zone-main-then-subzone layout: the ZONE_MAIN id comes first and SUBZONE_1 to
	        /// SUBZONE_4 follow it directly, so subzone k is the ZONE_MAIN value plus k. Here
	        /// subzone 2 is 21 + 2 = 23. The same layout repeats for the tangent, enable,
	        /// performance, island, adjacent-garden and near-wire runs below. The zone A and B
	        /// versions of this distance are not adjacent; they sit at 436 and 437.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_MAIN	  	   = 21,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_MAIN_SUBZONE_1 = 22,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_MAIN_SUBZONE_2 = 23,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_MAIN_SUBZONE_3 = 24,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_MAIN_SUBZONE_4 = 25,
            /// <summary>
            /// Tangent distance follows the zone-main-then-subzone layout starting at 26, so
            /// subzone 4 is 26 + 4 = 30. Its zone A and B ids are 438 and 439.
            /// </summary>
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_MAIN	       = 26,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_MAIN_SUBZONE_1= 27,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_MAIN_SUBZONE_2= 28,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_MAIN_SUBZONE_3= 29,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_MAIN_SUBZONE_4= 30,

	        /// <summary>
	        /// The USER amplitude maximum (31) and the LEARN amplitude maximum (46) are not
	        /// adjacent. Code that handles the pair has to name both ids.
	        /// </summary>
	        API_EEPROM_PARAM_ID_WIRE_LINEAR_AMPLITUDE_MAX_USER_ZONE_MAIN		   = 31,

	        API_EEPROM_PARAM_ID_BATTERY_VOLT_DS_SEARCH_THRESHOLD                   = 32,

	        /// <summary>
	        /// A single id for the whole device, not one id per zone; the per-zone enable flags for
	        /// programs, edges and the DS appear further down as MAIN, A, B triples.
	        /// </summary>
	        API_EEPROM_PARAM_ID_ZONE_ACTIVE						   = 33,

	        /// <summary>
	        /// The enable flags use the zone-main-then-subzone layout from 34 to 38. The zone A and
	        /// B flags are at 440 and 441, far from this run.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_MAIN	      		   = 34,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_MAIN_SUBZONE_1	   = 35,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_MAIN_SUBZONE_2	   = 36,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_MAIN_SUBZONE_3	   = 37,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_MAIN_SUBZONE_4	   = 38,

	        /// <summary>
	        /// ON_OFF_2 to ON_OFF_4 are the only ON_OFF ids whose suffix and value rise together,
	        /// as 37 + suffix. The other ON_OFF ids do not fit this formula.
	        /// </summary>
	        API_EEPROM_PARAM_ID_ON_OFF_2					   = 39,
	        API_EEPROM_PARAM_ID_ON_OFF_3					   = 40,
	        API_EEPROM_PARAM_ID_ON_OFF_4					   = 41,

	        API_EEPROM_PARAM_ID_CHARGER_CURRENT_SUPPLY_ZONE_MAIN = 42,


            API_EEPROM_PARAM_ID_EDGE_TERMINATE_TYPE_ZONE_MAIN		   = 43,

	        /// <summary>
	        /// Left and right come in adjacent pairs with left first: 44/45 here and 49/50 for the
	        /// no-signal values. The gain offset does not follow this pattern.
	        /// WIRE_GAIN_LEFT_OFFSET is 53 while WIRE_RIGHT_GAIN_OFFSET is 481, and the words are
	        /// in a different order, so a search on one name pattern will not find its partner.
	        /// </summary>
	        API_EEPROM_PARAM_ID_MAX_WIRE_SIGNAL_LEFT		= 44,
	        API_EEPROM_PARAM_ID_MAX_WIRE_SIGNAL_RIGHT		= 45,

	        API_EEPROM_PARAM_ID_WIRE_LINEAR_AMPLITUDE_MAX_LEARN_ZONE_MAIN	       = 46,
	        API_EEPROM_PARAM_ID_WIRE_AMPLITUDE_VALID_MIN		= 47,
	        API_EEPROM_PARAM_ID_WIRE_AMPLITUDE_VALID_MAX		= 48,
	        API_EEPROM_PARAM_ID_NO_WIRE_SIGNAL_LEFT			= 49,
	        API_EEPROM_PARAM_ID_NO_WIRE_SIGNAL_RIGHT		= 50,
	        /// <summary>
	        /// In this pair the MAX id (51) comes before the MIN id (52), the reverse of the
	        /// VALID_MIN/VALID_MAX pair at 47/48. Do not assume a fixed MIN-then-MAX order when
	        /// mapping ids to fields.
	        /// </summary>
	        API_EEPROM_PARAM_ID_WIRE_IN_OUT_INTERFERENCE_COUNT_MAX	= 51,
	        API_EEPROM_PARAM_ID_WIRE_IN_OUT_INTERFERENCE_COUNT_MIN 	= 52,
	        API_EEPROM_PARAM_ID_WIRE_GAIN_LEFT_OFFSET		= 53,
	        API_EEPROM_PARAM_ID_NO_WIRE_SIGNAL_GAIN			= 54,

	        API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP			= 55,

	        /// <summary>
	        /// Only the R mow motor's off current is in this low range. The L counterpart is 361,
	        /// so the two are not a left/right pair by value.
	        /// </summary>
	        API_EEPROM_PARAM_ID_MOW_MOTOR_R_OFF_CURRENT		= 56,

	        /// <summary>
	        /// Performance follows the zone-main-then-subzone layout from 57 to 61. For example,
	        /// subzone 1 is 58.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_PERFORMANCE_ZONE_MAIN			= 57,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_PERFORMANCE_ZONE_MAIN_SUBZONE_1	= 58,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_PERFORMANCE_ZONE_MAIN_SUBZONE_2	= 59,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_PERFORMANCE_ZONE_MAIN_SUBZONE_3	= 60,
	        API_EEPROM_PARAM_ID_SCAN_IN_MOTION_PERFORMANCE_ZONE_MAIN_SUBZONE_4	= 61,

	        API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_AMPLITUDE_MAX	         = 62,

	        /// <summary>
	        /// The track number minimum starts with ZONE_MAIN at 63, and its subzone names drop the
	        /// ZONE_MAIN part but keep the layout. Subzone k is 63 + k. The matching maximum run is
	        /// 282 to 286, so the maximum for subzone k is 282 + k; for example, subzone 2 has
	        /// minimum 65 and maximum 284.
	        /// </summary>
	        API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MIN_ZONE_MAIN	 = 63,
	        API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MIN_SUBZONE_1	 = 64,
	        API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MIN_SUBZONE_2	 = 65,
	        API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MIN_SUBZONE_3	 = 66,
	        API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MIN_SUBZONE_4	 = 67,

	        API_EEPROM_PARAM_ID_EXTERNAL_DS_PASSAGE_DISTANCE_ZONE_MAIN		= 68,

	        API_EEPROM_PARAM_ID_DS_SIGNAL_DETECT_DISTANCE	= 69,

	        /// <summary>
	        /// Island enable follows the zone-main-then-subzone layout from 70 to 74. Subzone 4 is
	        /// 70 + 4 = 74.
	        /// </summary>
	        API_EEPROM_PARAM_ID_ENABLE_PERIMETER_ISLAND_ZONE_MAIN		= 70,
	        API_EEPROM_PARAM_ID_ENABLE_PERIMETER_ISLAND_ZONE_MAIN_SUBZONE_1		= 71,
	        API_EEPROM_PARAM_ID_ENABLE_PERIMETER_ISLAND_ZONE_MAIN_SUBZONE_2		= 72,
	        API_EEPROM_PARAM_ID_ENABLE_PERIMETER_ISLAND_ZONE_MAIN_SUBZONE_3		= 73,
	        API_EEPROM_PARAM_ID_ENABLE_PERIMETER_ISLAND_ZONE_MAIN_SUBZONE_4		= 74,

	        API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ACQUISITION_ZONE_MAIN = 75,

	        API_EEPROM_PARAM_ID_ENABLE_WIRE_ACQUISITION_CLIFF_FALL_PROTECT = 76,
	        API_EEPROM_PARAM_ID_ON_OFF_10				= 77,
	        API_EEPROM_PARAM_ID_DISABLE_SLEEP_MODE		= 78,

	        /// <summary>
	        /// Two adjacent single ids, not the start of a run; the logged stop-event fields
	        /// further down are stored separately from these.
	        /// </summary>
	        API_EEPROM_PARAM_ID_USER_MSG_ID				= 79,
	        API_EEPROM_PARAM_ID_SYSTEM_FAILURE_ID		= 80,

	        /// <summary>
	        /// Battery run time records use five parallel blocks of ten: DATE from 81, DAY_COUNT
	        /// from 91, MINUTES from 101, VOLT from 111 and TIME from 121. Slot n of a block that
	        /// starts at b is b + n - 1, and the blocks are ten apart. Record 4 is therefore 84,
	        /// 94, 104, 114 and 124. The last block ends at 130.
	        /// </summary>
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_1				= 81,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_2				= 82,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_3				= 83,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_4				= 84,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_5				= 85,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_6				= 86,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_7				= 87,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_8				= 88,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_9				= 89,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_10			= 90,

	        /// <summary>
	        /// Slot n of this block is 90 + n, exactly ten above the DATE id of the same slot.
	        /// </summary>
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_1		= 91,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_2		= 92,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_3		= 93,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_4		= 94,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_5		= 95,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_6		= 96,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_7		= 97,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_8		= 98,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_9		= 99,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DAY_COUNT_10		= 100,

	        /// <summary>
	        /// Slot n of this block is 100 + n. For example, slot 10 is 110, the last id before the
	        /// VOLT block.
	        /// </summary>
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_1			= 101,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_2			= 102,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_3			= 103,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_4			= 104,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_5			= 105,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_6			= 106,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_7			= 107,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_8			= 108,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_9			= 109,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_MINUTES_10			= 110,

	        /// <summary>
	        /// Slot n of this block is 110 + n, thirty above the DATE id of the same record.
	        /// </summary>
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_1				= 111,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_2				= 112,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_3				= 113,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_4				= 114,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_5				= 115,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_6				= 116,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_7				= 117,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_8				= 118,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_9				= 119,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_VOLT_10			= 120,

	        /// <summary>
	        /// Slot n of this block is 120 + n, and the run ends at 130. Slot 10 of the TIME block
	        /// and slot 10 of the DATE block differ by exactly forty.
	        /// </summary>
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_1				= 121,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_2				= 122,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_3				= 123,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_4				= 124,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_5				= 125,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_6				= 126,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_7				= 127,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_8				= 128,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_9				= 129,
	        API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_10			= 130,

	        API_EEPROM_PARAM_ID_ENABLE_DEBUG_ROBOT_OPERATION		= 131,

	        /// <summary>
	        /// A single id, separate from the logged records and from the debug enable at 131 just
	        /// above.
	        /// </summary>
	        API_EEPROM_PARAM_ID_ROBOT_OPERATION_CYCLE_ID			= 132,

	        API_EEPROM_PARAM_ID_DRIVE_OVERCURRENT_CURRENT			= 133,
	        API_EEPROM_PARAM_ID_DRIVE_OVERCURRENT_TIME				= 134,

	        /// <summary>
	        /// The MOW group runs from 135 to 139. The drive overcurrent pair at 133/134 and the
	        /// mow overcurrent pair at 136/137 are laid out the same way, current then time.
	        /// </summary>
	        API_EEPROM_PARAM_ID_MOW_CONFIGURATION			    	= 135,
	        API_EEPROM_PARAM_ID_MOW_OVERCURRENT_CURRENT				= 136,
	        API_EEPROM_PARAM_ID_MOW_OVERCURRENT_TIME				= 137,
	        API_EEPROM_PARAM_ID_MOW_MOTOR_STOP_TIME_SAFETY_SENSOR	= 138,

	        API_EEPROM_PARAM_ID_ENABLE_MOW							= 139,
	        /// <summary>
	        /// Id 140 is unused, so a loop from 139 upward meets one nameless value before Sunday.
	        /// Each weekday run has seven ids from Sunday to Saturday. With day index d (Sunday =
	        /// 0) the departure id is 141 + d, the time-required id is 148 + d and the active-zone
	        /// id is 155 + d. System.DayOfWeek also numbers Sunday as 0, so Wednesday (3) gives
	        /// 144, 151 and 158.
	        /// </summary>
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_SUNDAY	= 141,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_MONDAY	= 142,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_TUESDAY	= 143,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_WEDNESDAY = 144,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_THURSDAY	= 145,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_FRIDAY	= 146,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_DEPARTURE_TIME_SATURDAY	= 147,

	        /// <summary>
	        /// Time required for day d is 148 + d, seven above that day's departure id.
	        /// </summary>
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_SUNDAY	= 148,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_MONDAY	= 149,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_TUESDAY	= 150,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_WEDNESDAY = 151,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_THURSDAY	= 152,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_FRIDAY	= 153,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_REQUIRED_SATURDAY	= 154,

	        /// <summary>
	        /// Active zone for day d is 155 + d. The run ends at 161, which is Saturday.
	        /// </summary>
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_SUNDAY		= 155,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_MONDAY		= 156,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_TUESDAY		= 157,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_WEDNESDAY	= 158,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_THURSDAY	= 159,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_FRIDAY		= 160,
	        API_EEPROM_PARAM_ID_PROGRAM_MOW_ACTIVE_ZONE_SATURDAY	= 161,

	        /// <summary>
	        /// The two inactive-hour slots are grouped by field rather than by slot: the enable ids
	        /// are 162/163, the FROM ids 164/165 and the TO ids 166/167. Slot s (1 or 2) therefore
	        /// uses 161 + s, 163 + s and 165 + s. For example, slot 2 is 163, 165 and 167.
	        /// </summary>
	        API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_1		= 162,
	        API_EEPROM_PARAM_ID_ENABLE_PROGRAM_INACTIVE_HOUR_2		= 163,
	        API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_FROM		= 164,
	        API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_FROM		= 165,
	        API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_1_TO			= 166,
	        API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_HOUR_2_TO			= 167,

	        API_EEPROM_PARAM_ID_ENABLE_EDGE_ZONE_MAIN				= 168,
       		/// <summary>
       		/// The clock, first-operation date, date and day count are four consecutive single ids
       		/// from 169 to 172. They are not part of any logged run.
       		/// </summary>
       		API_EEPROM_PARAM_ID_REAL_TIME_CLOCK						= 169,
	        API_EEPROM_PARAM_ID_FIRST_OPERATION_DATE				= 170,
	        API_EEPROM_PARAM_ID_DATE								= 171,
	        API_EEPROM_PARAM_ID_DAY_COUNT							= 172,
	        API_EEPROM_PARAM_ID_LIFT_DETECT_TIME					= 173,
	        API_EEPROM_PARAM_ID_LIFT_DETECT_THRESHOLD_OFFSET     	= 174,

	        API_EEPROM_PARAM_ID_MOBILE_DEVICE_APP_IN_USE			= 175,

	        API_EEPROM_PARAM_ID_PROGRAM_DS_DEPART_TEMPERATURE_MIN	= 176,
	        API_EEPROM_PARAM_ID_ENABLE_DS_DEPART_TEMPERATURE_MIN	= 177,

	        /// <summary>
	        /// Two totals next to each other. The mow time total is not here; it is at 484.
	        /// </summary>
	        API_EEPROM_PARAM_ID_ROBOT_WORK_TIME_TOTAL				= 178,
	        API_EEPROM_PARAM_ID_BATTERY_CYCLE_NUMBER				= 179,

	        API_EEPROM_PARAM_ID_ENABLE_DEMO							= 180,
	        API_EEPROM_PARAM_ID_ENABLE_AUDIO						= 181,
	        API_EEPROM_PARAM_ID_SOFTWARE_CONFIGURATION			    = 182,

	        API_EEPROM_PARAM_ID_PROGRAM_MOW_TURBO_ENABLE			= 183,
	        API_EEPROM_PARAM_ID_BUMPER_LEFT_DETECT_TIME				= 184,
            /// <summary>
            /// ANTI_THEFT ids are spread out: the enable and detect ids are 185/186, the lock
            /// activate time is 333, the password is 527 and the password count is 530.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_ANTI_THEFT					= 185,
            API_EEPROM_PARAM_ID_ANTI_THEFT_DETECT					= 186,
	        API_EEPROM_PARAM_ID_ACCELEROMETER_DEVICE_TYPE			= 187,
            API_EEPROM_PARAM_ID_ENABLE_CHILD_LOCK					= 188,
	        /// <summary>
	        /// The final-test flag for the in-circuit test is a separate id at 344, not next to
	        /// this one.
	        /// </summary>
	        API_EEPROM_PARAM_ID_FINAL_TEST_MAINBOARD_TEST_PERFORM	= 189,

	        /// <summary>
	        /// Stop events use seven parallel blocks of ten starting at 190, ten apart: DATE, TIME,
	        /// NUMBER, COUNT, TYPE, ZONE, DAY_COUNT. Entry n of the block at position f (DATE = 0
	        /// to DAY_COUNT = 6) is 190 + 10·f + n - 1. For example, TYPE (f = 4) of entry 7 is 190
	        /// + 40 + 6 = 236. The whole layout ends at 259.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_1     = 190,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_2     = 191,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_3     = 192,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_4     = 193,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_5     = 194,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_6     = 195,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_7     = 196,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_8     = 197,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_9     = 198,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DATE_10    = 199,

	        /// <summary>
	        /// Entry n of this block is 199 + n.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_1     = 200,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_2     = 201,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_3     = 202,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_4     = 203,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_5     = 204,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_6     = 205,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_7     = 206,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_8     = 207,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_9     = 208,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TIME_10    = 209,

	        /// <summary>
	        /// Entry n of this block is 209 + n. For example, entry 10 is 219.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_1   = 210,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_2   = 211,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_3   = 212,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_4   = 213,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_5   = 214,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_6   = 215,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_7   = 216,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_8   = 217,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_9   = 218,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_NUMBER_10  = 219,

	        /// <summary>
	        /// Entry n of this block is 219 + n.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_1    = 220,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_2    = 221,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_3    = 222,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_4    = 223,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_5    = 224,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_6    = 225,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_7    = 226,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_8    = 227,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_9    = 228,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_COUNT_10   = 229,

	        /// <summary>
	        /// Entry n of this block is 229 + n.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_1     = 230,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_2     = 231,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_3     = 232,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_4     = 233,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_5     = 234,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_6     = 235,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_7     = 236,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_8     = 237,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_9     = 238,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_TYPE_10    = 239,

	        /// <summary>
	        /// Entry n of this block is 239 + n. For example, entry 5 is 244.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_1     = 240,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_2     = 241,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_3     = 242,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_4     = 243,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_5     = 244,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_6     = 245,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_7     = 246,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_8     = 247,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_9     = 248,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_ZONE_10    = 249,

	        /// <summary>
	        /// Entry n of this block is 249 + n, and it is the last block of the stop-event layout.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_1   = 250,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_2   = 251,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_3   = 252,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_4   = 253,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_5   = 254,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_6   = 255,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_7   = 256,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_8   = 257,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_9   = 258,
	        API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_EVENT_DAY_COUNT_10  = 259,

	        /// <summary>
	        /// A single maximum. The per-subzone passage lengths are a separate run at 406 to 409,
	        /// where subzone k is 405 + k.
	        /// </summary>
	        API_EEPROM_PARAM_ID_SUBZONE_PASSAGE_LENGTH_MAX = 260,

	        API_EEPROM_PARAM_ID_AUTOMATIC_OPERATION_SCAN_MOW_OVERCURRENT_FORWARD_MOVEMENT_SPEED = 261,

	        API_EEPROM_PARAM_ID_ENABLE_EXTERNAL_DS_ZONE_MAIN				= 262,

	        /// <summary>
	        /// Ids 263 and 264 are unused, so this id is three above the one before it.
	        /// </summary>
	        API_EEPROM_PARAM_ID_ENABLE_PERIMETER_BOARD_CONNECTOR_OK_ZONE_MAIN = 265,

	        /// <summary>
	        /// Id 266 is unused.
	        /// </summary>
	        API_EEPROM_PARAM_ID_ENABLE_SCAN_BACK_FROM_WIRE                    = 267,

            /// <summary>
            /// Adjacent-garden enable follows the zone-main-then-subzone layout from 268 to 272,
            /// and the near-wire enable does the same from 274 to 278. Subzone k is 268 + k in the
            /// first run and 274 + k in the second.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_ADJACENT_GARDEN_ZONE_MAIN             = 268,
            API_EEPROM_PARAM_ID_ENABLE_ADJACENT_GARDEN_ZONE_MAIN_SUBZONE_1   = 269,
            API_EEPROM_PARAM_ID_ENABLE_ADJACENT_GARDEN_ZONE_MAIN_SUBZONE_2   = 270,
            API_EEPROM_PARAM_ID_ENABLE_ADJACENT_GARDEN_ZONE_MAIN_SUBZONE_3   = 271,
            API_EEPROM_PARAM_ID_ENABLE_ADJACENT_GARDEN_ZONE_MAIN_SUBZONE_4   = 272,

            API_EEPROM_PARAM_ID_ENABLE_SCAN_NARROW_PASSAGE                    = 273,

            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ZONE_MAIN             = 274,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ZONE_MAIN_SUBZONE_1   = 275,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ZONE_MAIN_SUBZONE_2   = 276,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ZONE_MAIN_SUBZONE_3   = 277,
            API_EEPROM_PARAM_ID_ENABLE_EDGE_FOLLOW_NEAR_WIRE_ZONE_MAIN_SUBZONE_4   = 278,

            API_EEPROM_PARAM_ID_ENABLE_MOVEMENT_SPEED_SLOW_NEAR_WIRE          = 279,
            API_EEPROM_PARAM_ID_ENABLE_SCAN_IN_MOTION_TURN                    = 280,

            API_EEPROM_PARAM_ID_ENABLE_EDGE_RESCUE_STUCK_ON_WIRE              = 281,

            /// <summary>
            /// These are the maximum counterparts of the minimum run at 63 to 67. Subzone k is 282
            /// + k here.
            /// </summary>
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MAX_ZONE_MAIN  = 282,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MAX_SUBZONE_1  = 283,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MAX_SUBZONE_2  = 284,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MAX_SUBZONE_3  = 285,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_NEAR_WIRE_TRACK_NUMBER_MAX_SUBZONE_4  = 286,

            /// <summary>
            /// The three signal-type phase shifts are consecutive, so type t (1 to 3) is 289 + t.
            /// For example, type 2 is 291.
            /// </summary>
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_ID                    = 287,
            API_EEPROM_PARAM_ID_WIRE_PHASE_DETECTION_WIDTH                    = 288,
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_SEARCH_RANGE          = 289,
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_1_PHASE_SHIFT         = 290,
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_2_PHASE_SHIFT         = 291,
            API_EEPROM_PARAM_ID_ACTIVE_WIRE_SIGNAL_TYPE_3_PHASE_SHIFT         = 292,

            API_EEPROM_PARAM_ID_LIFT_CONFIGURATION                            = 293,
            API_EEPROM_PARAM_ID_ENABLE_TILT_SENSOR                            = 294,
            /// <summary>
            /// The layout here is MAIN, A, B, then the main zone's subzones 1 to 4. Subzone k is
            /// the MAIN value plus 2 plus k, so subzone 1 is 295 + 3 = 298. The same seven-id
            /// layout repeats for mow time (417 to 423), area (442 to 448) and intensity (449 to
            /// 455). For example, area subzone 3 is 442 + 5 = 447.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN                      = 295,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_A                         = 296,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_B                         = 297,

            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_1            = 298,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_2            = 299,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_3            = 300,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_4            = 301,

            /// <summary>
            /// The retry number and retry wait time are consecutive; 304 after them is unused.
            /// </summary>
            API_EEPROM_PARAM_ID_WIRE_SIGNAL_INVALID_RETRY_NUMBER              = 302,
            API_EEPROM_PARAM_ID_WIRE_SIGNAL_INVALID_RETRY_WAIT_TIME           = 303,

            /// <summary>
            /// The GSM settings run from 305 to 309. The GSM start message (363) and warming-up
            /// alert time (364) are elsewhere, next to each other.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_GSM                                    = 305,
            API_EEPROM_PARAM_ID_GSM_MSG_ROBOT_OPERATION_DATA_MODE             = 306,
            API_EEPROM_PARAM_ID_ENABLE_GSM_ANTI_THEFT_MESSAGE                 = 307,
            API_EEPROM_PARAM_ID_ENABLE_GSM_ROBOT_OPERATION_STOP_MESSAGE       = 308,
            API_EEPROM_PARAM_ID_ENABLE_GSM_SERVICE_EMAIL                      = 309,
            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_TIME_SAFETY_SENSOR      = 310,
            API_EEPROM_PARAM_ID_ENABLE_SLEEP_MODE_IMMEDIATE_ENTER             = 311,
            API_EEPROM_PARAM_ID_ENABLE_BUMPER                                 = 312,
            API_EEPROM_PARAM_ID_ENABLE_WIRE                                   = 313,
            API_EEPROM_PARAM_ID_DISABLE_POWER_STATES_MODE                     = 314,
            API_EEPROM_PARAM_ID_ENABLE_REAR_BUMPER                            = 315,
            API_EEPROM_PARAM_ID_MOW_RPM                                       = 316,
            /// <summary>
            /// Ids 317 to 319 are unused, so this id is four above the mow RPM id.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_LIFT_SENSOR                            = 320,
            API_EEPROM_PARAM_ID_ENABLE_WIRE_SIGNAL_TYPE_LEARN                 = 321,
            API_EEPROM_PARAM_ID_WIRE_SIGNAL_VALID_AMPLITUDE                   = 322,
            API_EEPROM_PARAM_ID_ENABE_SCAN_IN_BOTH_DIRECTIONS                 = 323,

            API_EEPROM_PARAM_ID_FORWARD_MOVEMENT_SPEED                        = 324,

            API_EEPROM_PARAM_ID_ENABLE_DEBUG_LED                              = 325,
		    API_EEPROM_PARAM_ID_MOW_OVERHEAT_TEMPERATURE	                  = 326,

		    API_EEPROM_PARAM_ID_ENABLE_TEST_ALT                               = 327,

            API_EEPROM_PARAM_ID_FOLLOW_WIRE_AFTER_TURN_TIME                   = 328,

            /// <summary>
            /// ON_OFF_11 comes before the two driver fault detect flags (330 and 331), which are a
            /// drive/mow pair.
            /// </summary>
            API_EEPROM_PARAM_ID_ON_OFF_11                                     = 329,
            API_EEPROM_PARAM_ID_ENABLE_DRIVE_DRIVER_FAULT_DETECT              = 330,
            API_EEPROM_PARAM_ID_ENABLE_MOW_DRIVER_FAULT_DETECT                = 331,
            API_EEPROM_PARAM_ID_BATTERY_CAPACITY_DEAD_THRESHOLD               = 332,
            API_EEPROM_PARAM_ID_ANTI_THEFT_LOCK_ACTIVATE_TIME                 = 333,

            /// <summary>
            /// The left and right tilt compensation intensities are consecutive. The minimum tilt
            /// angle that goes with them is at 490.
            /// </summary>
            API_EEPROM_PARAM_ID_DRIVE_TILT_LEFT_COMPENSATION_INTENSITY        = 334,
            API_EEPROM_PARAM_ID_DRIVE_TILT_RIGHT_COMPENSATION_INTENSITY       = 335,
            API_EEPROM_PARAM_ID_NEAR_WIRE_LINEAR_AMPLITUDE                    = 336,

            API_EEPROM_PARAM_ID_EDGE_STATE_FOLLOW_WIRE_NEAR_WIRE_FORCE_ENABLE          = 337,
            API_EEPROM_PARAM_ID_ENABLE_FRONT_WHEEL_ODOMETER                            = 338,
            API_EEPROM_PARAM_ID_SCAN_IN_BOTH_DIRECTION_LEG_DISTANCE_MIN                = 339,
            API_EEPROM_PARAM_ID_SCAN_ROBOT_RESCUE_END_LEG_DISTANCE_MIN                 = 340,
            API_EEPROM_PARAM_ID_SCAN_LEG_DISTANCE_SMALL_AREA_COUNT_EDGE_RESCUE         = 341,

            /// <summary>
            /// The robot model id is here, but the brand id is at 488. Code that reads both has to
            /// name each id.
            /// </summary>
            API_EEPROM_PARAM_ID_ROBOT_MODEL_ID                                         = 342,
            API_EEPROM_PARAM_ID_CHARGE_VOLTAGE_DETECT_TIME                             = 343,

            API_EEPROM_PARAM_ID_FINAL_TEST_MAINBOARD_IN_CIRCUIT_TEST_PERFORM           = 344,
            API_EEPROM_PARAM_ID_BATTERY_VOLT_DEAD_THRESHOLD                            = 345,
            API_EEPROM_PARAM_ID_BATTERY_CAPACITY_LOW_THRESHOLD                         = 346,

            API_EEPROM_PARAM_ID_WIRE_INTERFERENCE_FILTER_WIRE_GAIN                     = 347,
            API_EEPROM_PARAM_ID_EDGE_FOLLOW_WIRE_OFFSET                                = 348,
            API_EEPROM_PARAM_ID_DRIVE_MOTOR_CURRENT_OFFSET                             = 349,
            API_EEPROM_PARAM_ID_BATTERY_TYPE                                           = 350,

            /// <summary>
            /// The odometer low and high thresholds do not share one layout. Low is forward 351,
            /// backward 352, turn left 353, turn right 354. High is forward 359 and backward 360,
            /// but high turn left and right are 427 and 428. A high id cannot be found by adding a
            /// fixed offset to the matching low id.
            /// </summary>
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_SIGNAL_LOW_FORWARD	               = 351,
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_SIGNAL_LOW_BACKWARD               = 352,
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_SIGNAL_LOW_TURN_LEFT              = 353,
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_SIGNAL_LOW_TURN_RIGHT             = 354,
            API_EEPROM_PARAM_ID_BATTERY_VOLT_LOW_THRESHOLD                             = 355,
            API_EEPROM_PARAM_ID_FRONT_WHEEL_MAGNET_NUMBER                              = 356,

            /// <summary>
            /// Left and right no-load currents form an adjacent pair with left first, unlike the
            /// lift rear sensor pair at 463/464.
            /// </summary>
            API_EEPROM_PARAM_ID_DRIVE_MOTOR_LEFT_CURRENT_NO_LOAD                       = 357,
            API_EEPROM_PARAM_ID_DRIVE_MOTOR_RIGHT_CURRENT_NO_LOAD                      = 358,
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_SIGNAL_HIGH_FORWARD               = 359,
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_SIGNAL_HIGH_BACKWARD              = 360,

            API_EEPROM_PARAM_ID_MOW_MOTOR_L_OFF_CURRENT                                = 361,

            /// <summary>
            /// ENABLE_SYSTEM_DISABLE_DEVICE_2 is here, while ENABLE_SYSTEM_DISABLE_DEVICE without a
            /// suffix is at 546.
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_SYSTEM_DISABLE_DEVICE_2                         = 362,
            API_EEPROM_PARAM_ID_ENABLE_GSM_ROBOT_OPERATION_START_MESSAGE               = 363,
            API_EEPROM_PARAM_ID_WARMING_UP_GSM_ALERT_TIME                              = 364,

            /// <summary>
            /// The DEVELOPMENT ids form two runs: 1 to 10 are 364 + n, and 11 to 20 are 378 + n.
            /// For example, DEVELOPMENT_15 is 393. Any formula has to pick the run by the suffix.
            /// </summary>
            API_EEPROM_PARAM_ID_DEVELOPMENT_1                                          = 365,
            API_EEPROM_PARAM_ID_DEVELOPMENT_2                                          = 366,
            API_EEPROM_PARAM_ID_DEVELOPMENT_3                                          = 367,
            API_EEPROM_PARAM_ID_DEVELOPMENT_4                                          = 368,
            API_EEPROM_PARAM_ID_DEVELOPMENT_5                                          = 369,
            API_EEPROM_PARAM_ID_DEVELOPMENT_6                                          = 370,
            API_EEPROM_PARAM_ID_DEVELOPMENT_7                                          = 371,
            API_EEPROM_PARAM_ID_DEVELOPMENT_8                                          = 372,
            API_EEPROM_PARAM_ID_DEVELOPMENT_9                                          = 373,
            API_EEPROM_PARAM_ID_DEVELOPMENT_10                                         = 374,

            API_EEPROM_PARAM_ID_ENABLE_ROBOT_BEHAVIOR_SAFE_MODE                        = 375,
            API_EEPROM_PARAM_ID_WIRE_IN_OUT_COUNT_INVALID_COUNT_MAX                    = 376,

            API_EEPROM_PARAM_ID_ENABLE_SYSTEM_ECONOMIC_MODE                            = 377,
            API_EEPROM_PARAM_ID_DEMO_AUTOMATIC_OPERATION_SCAN_TIME                     = 378,
            API_EEPROM_PARAM_ID_DEMO_CHARGE_TIME                                       = 379,
            /// <summary>
            /// Id 380 is unused. The bypass ids are spread out: this 1_TURN_ANGLE id is 381, the
            /// general turn angle, curve radius and backward minimum are 458 to 460, the random
            /// movement distance is 462, the movement distance is 479, and 1_CURVE_RADIUS is 480.
            /// </summary>
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_1_TURN_ANGLE                            = 381,
            API_EEPROM_PARAM_ID_COPROCESSOR_WIRE_SENSORS_MODE                     	   = 382,
            API_EEPROM_PARAM_ID_BUMPER_FRONT_DETECT_TIME                     	       = 383,
            /// <summary>
            /// The bumper sensitivity suffixes run against id order: _3 is 384, _2 is 478 and _1 is
            /// 494. Each one has to be named directly.
            /// </summary>
            API_EEPROM_PARAM_ID_BUMPER_PRESS_DETECT_SENSITIVITY_3                      = 384,
            API_EEPROM_PARAM_ID_HARD_FAULT_VALUE                                       = 385,
            API_EEPROM_PARAM_ID_FRONT_WHEEL_SLIPPAGE_DETECT_DISTANCE                   = 386,
            API_EEPROM_PARAM_ID_BUMPER_DETECT_THRESHOLD                                = 387,
            API_EEPROM_PARAM_ID_BUMPER_UNDETECT_THRESHOLD                              = 388,

            /// <summary>
            /// This is the second DEVELOPMENT run, where suffix n maps to 378 + n.
            /// </summary>
            API_EEPROM_PARAM_ID_DEVELOPMENT_11                                         = 389,
            API_EEPROM_PARAM_ID_DEVELOPMENT_12                                         = 390,
            API_EEPROM_PARAM_ID_DEVELOPMENT_13                                         = 391,
            API_EEPROM_PARAM_ID_DEVELOPMENT_14                                         = 392,
            API_EEPROM_PARAM_ID_DEVELOPMENT_15                                         = 393,
            API_EEPROM_PARAM_ID_DEVELOPMENT_16                                         = 394,
            API_EEPROM_PARAM_ID_DEVELOPMENT_17                                         = 395,
            API_EEPROM_PARAM_ID_DEVELOPMENT_18                                         = 396,
            API_EEPROM_PARAM_ID_DEVELOPMENT_19                                         = 397,
            API_EEPROM_PARAM_ID_DEVELOPMENT_20                                         = 398,
            /// <summary>
            /// Zone cycle settings come in MAIN, A, B triples: cycle count 399 to 401, DS enable
            /// 411 to 413, edge program enable 414 to 416, cycle time 424 to 426 and cycle time
            /// interval 430 to 432. For zone index z (MAIN = 0, A = 1, B = 2) the id is the MAIN
            /// value plus z. For example, cycle time for zone B is 426.
            /// </summary>
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_COUNT_ZONE_MAIN                      = 399,

            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_COUNT_ZONE_A                         = 400,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_COUNT_ZONE_B                         = 401,
            API_EEPROM_PARAM_ID_LIFT_PRESS_DETECT_THRESHOLD_OFFSET                     = 402,
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_MAX_DISTANCE                      = 403,

            API_EEPROM_PARAM_ID_BATTERY_CAPACITY_DS_SEARCH_THRESHOLD                   = 404,
            API_EEPROM_PARAM_ID_ONE_TIME_SETUP_STAGE                                   = 405,
            /// <summary>
            /// The per-subzone passage lengths run from 406 to 409, so subzone k is 405 + k.
            /// </summary>
            API_EEPROM_PARAM_ID_SUBZONE_PASSAGE_LENGTH_ZONE_MAIN_SUBZONE_1             = 406,
            API_EEPROM_PARAM_ID_SUBZONE_PASSAGE_LENGTH_ZONE_MAIN_SUBZONE_2             = 407,
            API_EEPROM_PARAM_ID_SUBZONE_PASSAGE_LENGTH_ZONE_MAIN_SUBZONE_3             = 408,
            API_EEPROM_PARAM_ID_SUBZONE_PASSAGE_LENGTH_ZONE_MAIN_SUBZONE_4             = 409,
            API_EEPROM_PARAM_ID_ON_OFF_9                           	                   = 410,
            API_EEPROM_PARAM_ID_ENABLE_DS_ZONE_MAIN                                    = 411,
            API_EEPROM_PARAM_ID_ENABLE_DS_ZONE_A                                       = 412,
            API_EEPROM_PARAM_ID_ENABLE_DS_ZONE_B                                       = 413,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_EDGE_ZONE_MAIN                          = 414,

            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_EDGE_ZONE_A                             = 415,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_EDGE_ZONE_B                             = 416,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_MAIN                             = 417,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_A                                = 418,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_B                         	       = 419,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_MAIN_SUBZONE_1                   = 420,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_MAIN_SUBZONE_2                   = 421,

            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_MAIN_SUBZONE_3                   = 422,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_TIME_ZONE_MAIN_SUBZONE_4                   = 423,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_ZONE_MAIN                       = 424,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_ZONE_A                          = 425,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_ZONE_B                          = 426,
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_SIGNAL_HIGH_TURN_LEFT             = 427,
            API_EEPROM_PARAM_ID_FRONT_WHEEL_ODOMETER_SIGNAL_HIGH_TURN_RIGHT            = 428,
            API_EEPROM_PARAM_ID_SLIPPAGE_MOVEMENT_DIRECTION_ENABLE                     = 429,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_MAIN              = 430,

            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_A                 = 431,
            API_EEPROM_PARAM_ID_PROGRAM_MOW_CYCLE_TIME_INTERVAL_ZONE_B                 = 432,
            API_EEPROM_PARAM_ID_BATTERY_CAPACITY_STATE_IGNORE                          = 433,
            /// <summary>
            /// The lift idle calibrations are not all in left/right order. Front left is 434 and
            /// front right is 435, but rear right is 463 and rear left is 464.
            /// </summary>
            API_EEPROM_PARAM_ID_LIFT_FRONT_LEFT_SENSOR_CALIBRATION_IDLE                = 434,
            API_EEPROM_PARAM_ID_LIFT_FRONT_RIGHT_SENSOR_CALIBRATION_IDLE               = 435,
            /// <summary>
            /// The zone A and B versions of scan-in-motion distance, tangent and enable are at 436
            /// to 441 as three A/B pairs. The main-zone versions are at 21, 26 and 34.
            /// </summary>
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_A                  = 436,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_DISTANCE_ZONE_B                  = 437,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_A                 = 438,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_TANGENT_DISTANCE_ZONE_B                 = 439,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_A                           = 440,
            API_EEPROM_PARAM_ID_SCAN_IN_MOTION_ENABLE_ZONE_B                           = 441,

            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN                                         = 442,
            API_EEPROM_PARAM_ID_AREA_ZONE_A                                            = 443,
            API_EEPROM_PARAM_ID_AREA_ZONE_B                                            = 444,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_1                               = 445,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_2                               = 446,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_3                               = 447,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_4                               = 448,

            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_MAIN                            = 449,
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_A                               = 450,
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_B                               = 451,
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_MAIN_SUBZONE_1                  = 452,
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_MAIN_SUBZONE_2                  = 453,
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_MAIN_SUBZONE_3                 	 = 454,
            API_EEPROM_PARAM_ID_PROGRAM_INTENSITY_ZONE_MAIN_SUBZONE_4                  = 455,

            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAY                                   = 456,

            API_EEPROM_PARAM_ID_AREA_FORMAT                                            = 457,
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_TURN_ANGLE                              = 458,
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_CURVE_RADIUS                            = 459,
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_BACKWARD_DISTANCE_MIN                   = 460,

            /// <summary>
            /// The capacity maximum sits among the bypass and lift ids; the other battery
            /// thresholds are at 332, 346, 404 and 532.
            /// </summary>
            API_EEPROM_PARAM_ID_BATTERY_CAPACITY_MAX                                   = 461,
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_MOVEMENT_DISTANCE_RANDOM                = 462,
            API_EEPROM_PARAM_ID_LIFT_REAR_RIGHT_SENSOR_CALIBRATION_IDLE                = 463,
            API_EEPROM_PARAM_ID_LIFT_REAR_LEFT_SENSOR_CALIBRATION_IDLE                 = 464,
            API_EEPROM_PARAM_ID_ENABLE_REAR_BUMPER_MOVEMENT_BACKWARD                   = 465,

            /// <summary>
            /// Id 466 is unused. The horizontal and vertical angle calibrations are consecutive,
            /// while the temperature calibration and its compensation intensity are at 487 and 496.
            /// </summary>
            API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_HORIZONTAL_ANGLE             = 467,
            API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_VERTICAL_ANGLE               = 468,
            API_EEPROM_PARAM_ID_ON_OFF_8                                               = 469,
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_SPEED                             = 470,
            /// <summary>
            /// The backward follow-wire tuning is consecutive: speed 470, then P 471, P2 472 and D
            /// 473.
            /// </summary>
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_PID_P_FACTOR                      = 471,
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_PID_P2_FACTOR                     = 472,

            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_PID_D_FACTOR                      = 473,
            API_EEPROM_PARAM_ID_DS_DETECTION_BLE_FAR_THR                               = 474,
            API_EEPROM_PARAM_ID_DS_DETECTION_BLE_CLOSE_THRESHOLD                       = 475,
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_ON_WIRE_CONTROL_RLD_MAX                    = 476,

            /// <summary>
            /// Id 477 is unused.
            /// </summary>
            API_EEPROM_PARAM_ID_BUMPER_PRESS_DETECT_SENSITIVITY_2 	            	   = 478,
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_MOVEMENT_DISTANCE        			   = 479,
            API_EEPROM_PARAM_ID_EDGE_DS_BYPASS_1_CURVE_RADIUS                          = 480,
            API_EEPROM_PARAM_ID_WIRE_RIGHT_GAIN_OFFSET                                 = 481,
            /// <summary>
            /// The left/right mow motor directions (482/483) and the thermistor enables (485/486)
            /// are two adjacent pairs with left first. The mow time total at 484 sits between them.
            /// </summary>
            API_EEPROM_PARAM_ID_MOW_MOTOR_LEFT_DIRECTION                               = 482,
            API_EEPROM_PARAM_ID_MOW_MOTOR_RIGHT_DIRECTION                              = 483,
            API_EEPROM_PARAM_ID_MOW_TIME_TOTAL                                         = 484,
            API_EEPROM_PARAM_ID_ENABLE_MOW_MOTOR_THERMISTOR_LEFT                       = 485,
            API_EEPROM_PARAM_ID_ENABLE_MOW_MOTOR_THERMISTOR_RIGHT                      = 486,

            API_EEPROM_PARAM_ID_ACCELEROMETER_CALIBRATION_TEMPERATURE                  = 487,
            API_EEPROM_PARAM_ID_ROBOT_BRAND_ID                       			       = 488,
            API_EEPROM_PARAM_ID_SLOPE_DETECT_THRESHOLD                                 = 489,
            API_EEPROM_PARAM_ID_DRIVE_TILT_COMPENSATION_TILT_ANGLE_MIN                 = 490,
            API_EEPROM_PARAM_ID_FOLLOW_ON_WIRE_BACKWARD_TURN_LEFT_TIME                 = 491,
            API_EEPROM_PARAM_ID_FOLLOW_ON_WIRE_BACKWARD_TURN_RIGHT_TIME                = 492,

            /// <summary>
            /// Ids 493 and 495 are unused, so this id has a gap on each side.
            /// </summary>
            API_EEPROM_PARAM_ID_BUMPER_PRESS_DETECT_SENSITIVITY_1 					   = 494,
            API_EEPROM_PARAM_ID_ACCELEROMETER_TEMPERATURE_COMPENSATION_INTENSITY       = 496,
            API_EEPROM_PARAM_ID_DS_DETECT_BLUETOOTH_RSSI_CLOSE_LEARN_THRESHOLD         = 497,
            API_EEPROM_PARAM_ID_ENABLE_DS_DETECT_BLUETOOTH_RSSI_LEARN                  = 498,
            API_EEPROM_PARAM_ID_DS_DETECT_BLUETOOTH_RSSI_OFFSET                        = 499,

            API_EEPROM_PARAM_ID_DISABLE_MONITOR                                        = 500,
            API_EEPROM_PARAM_ID_STOP_BUTTON_FILTER	                                   = 501,
            API_EEPROM_PARAM_ID_FOLLOW_ON_WIRE_DISTANCE_BEFORE_BD_RESTART              = 502,
            API_EEPROM_PARAM_ID_DS_DETECT_BLUETOOTH_RSSI_REQUIRED_DISTANCE             = 503,
            API_EEPROM_PARAM_ID_FOLLOW_ON_WIRE_MIN_DISTANCE_AFTER_DS_BYPASS            = 504,
            API_EEPROM_PARAM_ID_DS_PAIRING_COMPLETE                                    = 505,
            API_EEPROM_PARAM_ID_DS_SIGNAL_DETECT_BWD_MOVEMENT_DISTANCE                 = 506,
            API_EEPROM_PARAM_ID_FOLLOW_WIRE_BACKWARD_TURN_PERFORM_COUNTER_MAX   	   = 507,
            API_EEPROM_PARAM_ID_SYSTEM_RESET_SYSTEM_KILL_SWITCH                        = 508,
            API_EEPROM_PARAM_ID_TIME_DATE_SET_FORCE                                    = 509,
            API_EEPROM_PARAM_ID_FOLLOW_NEAR_WIRE_TRACK_ACQ_MAX_RLD                     = 510,

            API_EEPROM_PARAM_ID_ENABLE_REAR_BUMPER_MOVEMENT_TURN                       = 511,
            API_EEPROM_PARAM_ID_BATTERY_STATE_IGNORE                                   = 512,
            API_EEPROM_PARAM_ID_ENABLE_SLEEP_WAKEUP_FROM_PC_COMMUNICATION              = 513,
            API_EEPROM_PARAM_ID_TIME_FORMAT                                            = 514,

            /// <summary>
            /// Id 515 is unused, so the mow motor start defaults begin two above the time format
            /// id.
            /// </summary>
            API_EEPROM_PARAM_ID_MOW_MOTOR_START_VOLT_DEFAULT                           = 516,
            API_EEPROM_PARAM_ID_MOW_MOTOR_START_PWM_STEP_DEFAULT                       = 517,
            API_EEPROM_PARAM_ID_CHARGE_END_BATTERY_PERCENT                             = 518,
            API_EEPROM_PARAM_ID_DEMO_SEQUENCE_TIME                                     = 519,
            API_EEPROM_PARAM_ID_BUMPER_RIGHT_DETECT_TIME                               = 520,
            API_EEPROM_PARAM_ID_BUMPER_REAR_DETECT_TIME                                = 521,
            API_EEPROM_PARAM_ID_SCAN_WIRE_CROSS_DISTANCE                               = 522,
            API_EEPROM_PARAM_ID_LANGUAGE                                               = 523,

            API_EEPROM_PARAM_ID_ENABLE_SYSTEM_OPERATION_STOP_SAFETY_SENSOR_ROBOT_RESCUE         = 524,
            /// <summary>
            /// The RSOC and depth-of-discharge requirements are consecutive at 525 and 526.
            /// </summary>
            API_EEPROM_PARAM_ID_BATTERY_REQUIRED_RSOC_FULLY_CHARGED     			   = 525,

            API_EEPROM_PARAM_ID_BATTERY_REQUIRED_DEPTH_OF_DISCHARGE                    = 526,
            API_EEPROM_PARAM_ID_ANTI_THEFT_PASSWORD          		                   = 527,
            API_EEPROM_PARAM_ID_BLUETOOTH_ADVERTISING_CHANNEL_MODE                     = 528,

            API_EEPROM_PARAM_ID_SYSTEM_OPERATION_STOP_REASON                           = 529,
            API_EEPROM_PARAM_ID_ANTI_THEFT_PASSWORD_COUNT                              = 530,
            API_EEPROM_PARAM_ID_ENABLE_BATTERY_CHARGE_REST                             = 531,
            API_EEPROM_PARAM_ID_BATTERY_ERROR_MAX_THRESHOLD                            = 532,

            API_EEPROM_PARAM_ID_CHARGE_CURRENT_IC_MAX                                  = 533,
            API_EEPROM_PARAM_ID_CHARGE_PRE_CHARGE_CURRENT                              = 534,
            /// <summary>
            /// The charge stage ids are consecutive: the 1-to-2 and 2-to-3 voltage thresholds are
            /// 535 and 536, and the 3-to-4 current threshold is 537.
            /// </summary>
            API_EEPROM_PARAM_ID_CHARGE_STAGE_1_TO_2_VOLT_THRESHOLD                     = 535,
            API_EEPROM_PARAM_ID_CHARGE_STAGE_2_TO_3_VOLT_THRESHOLD                     = 536,

            API_EEPROM_PARAM_ID_CHARGE_STAGE_3_TO_4_CURRENT_THRESHOLD                  = 537,
            API_EEPROM_PARAM_ID_CHARGE_CURRENT_RESTART                                 = 538,
            API_EEPROM_PARAM_ID_ENABLE_VISION                                          = 539,
            API_EEPROM_PARAM_ID_ENABLE_MAINBOARD_STANDALONE                            = 540,
            API_EEPROM_PARAM_ID_ENABLE_SOFTWARE_UPDATE_FAULT_DETECT                    = 541,
            API_EEPROM_PARAM_ID_ENABLE_AUTO_OPER_BUFFER	                               = 542,
            API_EEPROM_PARAM_ID_ENABLE_WIRE_SIGNAL_VALID_CHECK_AUTOMATIC_OPEREATION_START = 543,
            API_EEPROM_PARAM_ID_ENABLE_DEBUG_COPROCESSOR_STR                           = 544,

            API_EEPROM_PARAM_ID_ON_OFF_12                                              = 545,
            API_EEPROM_PARAM_ID_ENABLE_SYSTEM_DISABLE_DEVICE                           = 546,
            API_EEPROM_PARAM_ID_BUMPER_IGNORE_TIME_DRIVE_ACTIVE_THRESHOLD              = 547,
            /// <summary>
            /// The hard fault counter and detect ids are consecutive. The hard fault value is at
            /// 385, away from them.
            /// </summary>
            API_EEPROM_PARAM_ID_HARD_FAULT_COUNTER                                     = 548,
            API_EEPROM_PARAM_ID_HARD_FAULT_DETECT                                      = 549,

            /// <summary>
            /// 550 is the highest real id.
            /// </summary>
            API_EEPROM_PARAM_ID_BUMPER_IGNORE_TIME_LIFT_DETECT_THRESHOLD              = 550,
            /// <summary>
            /// 551 is one above the highest real id, so it is not itself a stored parameter. A loop
            /// from 0 up to but not including this value would also visit the unused numbers such
            /// as 140 and 263, which are nameless values. Appending a new id at 551 without moving
            /// this member would put two names on one number.
            /// </summary>
            API_EEPROM_PARAM_ID_NUMBER                                                 = 551

          }

    }
}
