/*
 * Fills and returns the catalogue of command descriptors for the mower. Each descriptor is an
 * ApiMessageCommandType, named after an enum member and numbered by that member's value. A
 * descriptor can carry a list of index names, a list of typed parameters and a list of nested
 * commands. Bit and Miscellaneous use that nesting, so a command is reached through a top-level id
 * and then a sub-command id. Each parameter is an ApiMessageParameterType with a name, a declared
 * type and an input style (List, Value, Bitmap, Bool or TimeSpan), plus optional parallel name and
 * value lists and three trailing numbers. The two using static directives let the enum types be
 * written without a qualifying class, and the method rebuilds the shared ApiMessages field on
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Server.RkAPI;
using static Server.GlobalVariables;
using System.Windows.Forms;

namespace Server
{
    public partial class RkAPI : RobotAPI
    {
        /// <summary>
        /// Every entry follows one pattern: the name comes from the enum member's ToString and the
        /// id from Convert.ToInt32 of the same member. Renaming an enum member therefore changes
        /// the name shown, and renumbering it changes the id. If two members of an enum share a
        /// value, ToString may return either name, so both the name and the id of such an entry
        /// depend on which alias the runtime picks.
        /// </summary>
        public override List<ApiMessageCommandType> Build_api_messages()
        {
            // Assigning a new list, rather than clearing or appending, means a second call gives a
            // fresh catalogue with no duplicate entries. A reference to the previous list still
            // sees its old contents.
            ApiMessages = new List<ApiMessageCommandType>();

            // A2d and Telemetry take no parameters or nested commands. Their third argument is the
            // member names of A2dIndex and TelemetryIndex, in the order Enum.GetNames returns
            // them, which is sorted by value rather than by declaration order.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.A2d.ToString(), Convert.ToInt32(ApiMessageId.A2d), Enum.GetNames(typeof(A2dIndex)).ToList(), null, null)); // A2d
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Telemetry.ToString(), Convert.ToInt32(ApiMessageId.Telemetry), Enum.GetNames(typeof(TelemetryIndex)).ToList(), null, null)); // Telemetry

            // The parameter id is offered as a choice list whose names and values both come from
            // EepromParameterId. Enum.GetNames and Enum.GetValues use the same ordering, so index
            // i of one list matches index i of the other. Cast<int> unboxes each value, so
            // EepromParameterId must keep int as its underlying type, or building the catalogue
            // throws InvalidCastException. The second parameter is a free byte with trailing
            // numbers 254, 0 and Byte.MaxValue (255).
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Eeprom_param_get.ToString(), Convert.ToInt32(ApiMessageId.Eeprom_param_get), null,
                new List<ApiMessageParameterType>()
                {
                    new ApiMessageParameterType("EEPROM_Parameter_ID", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(EepromParameterId)).ToList(), Enum.GetValues(typeof(EepromParameterId)).Cast<int>().ToList()),
                    new ApiMessageParameterType("EEPROM_Parameter_ID_Type", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 254, 0, Byte.MaxValue)
                }, null)); // Eeprom_param_get

            // Uses the same two leading parameters as the get command, in the same order, followed
            // by the Value to store. Value is declared Long, with trailing numbers 254, 0 and
            // Int64.MaxValue (9223372036854775807).
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Eeprom_param_set.ToString(), Convert.ToInt32(ApiMessageId.Eeprom_param_set), null,
                new List<ApiMessageParameterType>()
                {
                    new ApiMessageParameterType("EEPROM_Parameter_ID", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(EepromParameterId)).ToList(), Enum.GetValues(typeof(EepromParameterId)).Cast<int>().ToList()),
                    new ApiMessageParameterType("EEPROM_Parameter_ID_Type", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 254, 0, Byte.MaxValue),
                    new ApiMessageParameterType("Value", ApiMessageParameterType.ParameterType.Long, ApiMessageParameterType.ParameterOptions.Value, null, null, 254, 0, Int64.MaxValue),
                }, null)); // Eeprom_param_set

            // Bit has no parameters of its own; its choices live in two nested commands keyed by
            // BITType. Normal takes its nested list from get_bit_command, which runs on every
            // build, and has no parameters. Failure takes one byte chosen from the BitFailureType
            // names and values. Which parameters apply therefore depends on the nested command
            // that is picked.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Bit.ToString(), Convert.ToInt32(ApiMessageId.Bit), null, null,
                new List<ApiMessageCommandType>()
                {
                    new ApiMessageCommandType(BITType.Normal.ToString(), Convert.ToInt32(BITType.Normal), null, null, get_bit_command()),
                    new ApiMessageCommandType(BITType.Failure.ToString(), Convert.ToInt32(BITType.Failure), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("failure_test", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(BitFailureType)).ToList(), Enum.GetValues(typeof(BitFailureType)).Cast<int>().ToList())
                        }, null)
                })
            ); // Bit

            // A command with null for all three lists, like Dummy here and Reset, Charge_prepare
            // and Final_test_enable below, carries nothing but its name and id.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Dummy.ToString(), Convert.ToInt32(ApiMessageId.Dummy), null, null, null)); // Dummy

            // Factory_default takes one byte picked from the FactoryDefaultType names and values.
            // Its trailing numbers 0, 1 and 5 are passed as written.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Factory_default.ToString(), Convert.ToInt32(ApiMessageId.Factory_default), null,
                new List<ApiMessageParameterType>()
                {
                    new ApiMessageParameterType("Factory_default", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(FactoryDefaultType)).ToList(), Enum.GetValues(typeof(FactoryDefaultType)).Cast<int>().ToList(), 0, 1, 5)
                }, null)); // Factory_default

            // Fake_button_press takes the button from FakeButtonPressType, then a menu place id
            // type and a menu place id. The derived numbers work out as follows: Byte.MaxValue - 1
            // is computed as an int, so 255 - 1 = 254. That gives Menu_place_id_type the numbers
            // 255, 254, 255 and Menu_place_id the numbers 32767 (Int16.MaxValue), 254, 32767. A
            // List keeps insertion order, so reordering these entries changes the parameter
            // sequence that every consumer of this descriptor sees.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Fake_button_press.ToString(), Convert.ToInt32(ApiMessageId.Fake_button_press),
                null, new List<ApiMessageParameterType>()
                {
                    new ApiMessageParameterType("Fake_Robot_Button_Press", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(FakeButtonPressType)).ToList(), Enum.GetValues(typeof(FakeButtonPressType)).Cast<int>().ToList(), 0, 0, 4),
                    new ApiMessageParameterType("Menu_place_id_type", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, Convert.ToInt32(Byte.MaxValue), Convert.ToInt32(Byte.MaxValue - 1), Convert.ToInt64(Byte.MaxValue)),
                    new ApiMessageParameterType("Menu_place_id", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.Value, null, null, Convert.ToInt32(Int16.MaxValue), Convert.ToInt32(Byte.MaxValue - 1), Convert.ToInt64(Int16.MaxValue)),
                }, null
            )); // Fake_button_press

            // Mirrors Eeprom_param_get for the default value, with two differences. The second
            // parameter's key ends in lower-case "type", so a lookup by name must use this exact
            // string. Its trailing numbers are 254, 254, 255 rather than 254, 0, 255.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Eeprom_param_get_default.ToString(), Convert.ToInt32(ApiMessageId.Eeprom_param_get_default), null,
                new List<ApiMessageParameterType>()
                {
                    new ApiMessageParameterType("EEPROM_Parameter_ID", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(EepromParameterId)).ToList(), Enum.GetValues(typeof(EepromParameterId)).Cast<int>().ToList()),
                    new ApiMessageParameterType("EEPROM_Parameter_ID_type", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, Convert.ToInt32(Byte.MaxValue - 1), Convert.ToInt32(Byte.MaxValue - 1), Convert.ToInt64(Byte.MaxValue)),
                }, null)); // Eeprom_param_get_default

            // Robot_configuration lists the RobotconfigurationIndex names and passes an empty
            // parameter list instead of null. misc_information inside Miscellaneous does the same,
            // so a command without parameters can arrive with either an empty list or null, and
            // consumers must handle both.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Robot_configuration.ToString(), Convert.ToInt32(ApiMessageId.Robot_configuration), Enum.GetNames(typeof(RobotconfigurationIndex)).ToList(), new List<ApiMessageParameterType>(), null)); // Robot_configuration

            // Sleep takes one Short chosen from the SleepType names and values. Its key string is
            // Slepp_type exactly as written, and anything that matches parameters by name depends
            // on that spelling.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Sleep.ToString(), Convert.ToInt32(ApiMessageId.Sleep), null,
                new List<ApiMessageParameterType>()
                {
                    new ApiMessageParameterType("Slepp_type", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(SleepType)).ToList(), Enum.GetValues(typeof(SleepType)).Cast<int>().ToList())
                }, null)); // Sleep

            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Reset.ToString(), Convert.ToInt32(ApiMessageId.Reset), null, null, null)); // Reset

            // Charge_prepare sends only its id, while Charge_exit below takes two values.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Charge_prepare.ToString(), Convert.ToInt32(ApiMessageId.Charge_prepare), null, null, null)); // Charge_prepare

            // Charge_exit takes two byte values, one for the menu postpone time and one for the
            // voltage postpone time. Both have trailing numbers 0, 0 and 255, the full range a
            // byte can carry.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Charge_exit.ToString(), Convert.ToInt32(ApiMessageId.Charge_exit), null,
                new List<ApiMessageParameterType>()
                {
                    new ApiMessageParameterType("Charge_postpone_time_type_menu_in_second", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Byte.MaxValue),
                    new ApiMessageParameterType("Charge_postpone_time_type_volt_in_second", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Byte.MaxValue)
                }, null)); // Charge_exit

            // To give Final_test_enable parameters, replace the second null with a list of
            // ApiMessageParameterType entries.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Final_test_enable.ToString(), Convert.ToInt32(ApiMessageId.Final_test_enable), null, null, null)); // Final_test_enable

            // Mow_motor takes a Short working time with an upper number of Int16.MaxValue (32767).
            // It also takes left and right PWM bytes whose last trailing number is 99, below the
            // 255 a byte could hold.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Mow_motor.ToString(), Convert.ToInt32(ApiMessageId.Mow_motor), null,
                new List<ApiMessageParameterType>()
                {
                    new ApiMessageParameterType("Working_Time", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Int16.MaxValue),
                    new ApiMessageParameterType("Left_PWM", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, 99),
                    new ApiMessageParameterType("Right_PWM", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, 99)
                }, null)); // Mow_motor

            // drive_motor interleaves direction and PWM for each side: left direction, left PWM,
            // right direction, right PWM, one byte each. Both directions carry trailing numbers
            // 0, 2, 2, and both PWMs carry 0, 0, 99 as in Mow_motor.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.drive_motor.ToString(), Convert.ToInt32(ApiMessageId.drive_motor), null,
                new List<ApiMessageParameterType>()
                {
                    new ApiMessageParameterType("Left_Drive_Direction", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 2, 2),
                    new ApiMessageParameterType("Left_PWM", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, 99),
                    new ApiMessageParameterType("Right_drive_direction", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 2, 2),
                    new ApiMessageParameterType("Right_PWM", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, 99)
                }, null)); // drive_motor

            // Miscellaneous is a container: it has no parameters, lists every MiscellaneousType
            // name, and holds one nested command per sub-function, each named and numbered from
            // its MiscellaneousType member. Some nested commands carry index names, some carry
            // parameters, and zone_remove, the serial and device name commands and
            // rom_memory_partition_crc carry both. Zone_remove and Marker_id pass name and value
            // lists but use the Value input style. inactive_time_set takes a Bitmap day mask over
            // Days and, for each of two slots, a Bool enable plus two TimeSpan Shorts, with names
            // taken from Enum.GetName. Every enum passed to Cast<int> must stay int-backed.
            ApiMessages.Add(new ApiMessageCommandType(ApiMessageId.Miscellaneous.ToString(), Convert.ToInt32(ApiMessageId.Miscellaneous), Enum.GetNames(typeof(MiscellaneousType)).ToList(),
                null,
                new List<ApiMessageCommandType>()
                {
                    new ApiMessageCommandType(MiscellaneousType.Vb_on_off.ToString(), Convert.ToInt32(MiscellaneousType.Vb_on_off), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("On_off", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, 1)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.Ds_near_by.ToString(), Convert.ToInt32(MiscellaneousType.Ds_near_by), null, null, null),
                    new ApiMessageCommandType(MiscellaneousType.eeprom_param_id_number.ToString(), Convert.ToInt32(MiscellaneousType.eeprom_param_id_number), Enum.GetNames(typeof(EepromParamIdNumberIndex)).ToList(), null, null),
                    new ApiMessageCommandType(MiscellaneousType.drive_configuration.ToString(), Convert.ToInt32(MiscellaneousType.drive_configuration), Enum.GetNames(typeof(MiscellaneousDriveConfigurationIndex)).ToList(), null, null),
                    new ApiMessageCommandType(MiscellaneousType.zone_remove.ToString(), Convert.ToInt32(MiscellaneousType.zone_remove),
                        Enum.GetNames(typeof(MiscellaneousZonesInformationIndex)).ToList(),
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Zone_remove", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, Enum.GetNames(typeof(Zones)).ToList(), Enum.GetValues(typeof(Zones)).Cast<int>().ToList(), 0, 0, Byte.MaxValue)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.robot_state.ToString(), Convert.ToInt32(MiscellaneousType.robot_state), null, null, null),
                    new ApiMessageCommandType(MiscellaneousType.anti_theft_lock_deactivate.ToString(), Convert.ToInt32(MiscellaneousType.anti_theft_lock_deactivate), null, null, null),
                    new ApiMessageCommandType(MiscellaneousType.weekly_program.ToString(), Convert.ToInt32(MiscellaneousType.weekly_program), Enum.GetNames(typeof(MiscellaneousWeeklyProgramIndex)).ToList(), null, null),
                    new ApiMessageCommandType(MiscellaneousType.user_message_clear.ToString(), Convert.ToInt32(MiscellaneousType.user_message_clear), null, null, null),
                    new ApiMessageCommandType(MiscellaneousType.bluetooth_mainboard_serial_number.ToString(), Convert.ToInt32(MiscellaneousType.bluetooth_mainboard_serial_number), Enum.GetNames(typeof(MiscellaneousBluetoothRobotMainboardSerialNumberIndex)).ToList(),
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Time_in_250ms_resolution_the_robot_will_delay_the_response", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Byte.MaxValue)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.bluetooth_device_name.ToString(), Convert.ToInt32(MiscellaneousType.bluetooth_device_name), Enum.GetNames(typeof(MiscellaneousBluetoothDeviceNameIndex)).ToList(),
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Time_in_250ms_resolution_the_robot_will_delay_the_response", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Byte.MaxValue)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.bluetooth_test.ToString(), Convert.ToInt32(MiscellaneousType.bluetooth_test), Enum.GetNames(typeof(MiscellaneousBluetoothTestIndex)).ToList(), null, null),
                    new ApiMessageCommandType(MiscellaneousType.zones_information.ToString(), Convert.ToInt32(MiscellaneousType.zones_information), Enum.GetNames(typeof(MiscellaneousZonesInformationIndex)).ToList(), null, null),
                    new ApiMessageCommandType(MiscellaneousType.marker_information.ToString(), Convert.ToInt32(MiscellaneousType.marker_information), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Marker_id", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, Enum.GetNames(typeof(MiscellaneousMarkerInformationIndex)).ToList(),  Enum.GetValues(typeof(MiscellaneousMarkerInformationIndex)).Cast<int>().ToList(), 0, 0, Byte.MaxValue),
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.bluetooth_final_test.ToString(), Convert.ToInt32(MiscellaneousType.bluetooth_final_test), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Time_in_250ms_resolution_the_robot_will_delay_the_response", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Byte.MaxValue)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.menu_main_menu_display.ToString(), Convert.ToInt32(MiscellaneousType.menu_main_menu_display), null, null, null),
                    new ApiMessageCommandType(MiscellaneousType.bluetooth_robot_device_info.ToString(), Convert.ToInt32(MiscellaneousType.bluetooth_robot_device_info), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Time_in_250ms_resolution_the_robot_will_delay_the_response", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Byte.MaxValue)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.bluetooth_robot_mac_address.ToString(), Convert.ToInt32(MiscellaneousType.bluetooth_robot_mac_address), null, null, null),
                    new ApiMessageCommandType(MiscellaneousType.connector_communication_keep_alive.ToString(), Convert.ToInt32(MiscellaneousType.connector_communication_keep_alive), null, null, null),
                    new ApiMessageCommandType(MiscellaneousType.eeprom_params_check_default.ToString(), Convert.ToInt32(MiscellaneousType.eeprom_params_check_default), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Eeprom_parameter_fixed_id_to_start", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Int16.MaxValue),
                            new ApiMessageParameterType("Eeprom_parameter_fixed_id_to_end", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Int16.MaxValue)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.charge_disable.ToString(), Convert.ToInt32(MiscellaneousType.charge_disable), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("On_off", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Byte.MaxValue)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.rom_memory_partition_crc.ToString(), Convert.ToInt32(MiscellaneousType.rom_memory_partition_crc), Enum.GetNames(typeof(MiscellaneousRomMemoryPartitionCrcIndex)).ToList(),
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Memory_partition_index", ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Int16.MaxValue),
                            new ApiMessageParameterType("Eeprom_parameter_fixed_id_to_end", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, 1)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.menu_place_id_get.ToString(), Convert.ToInt32(MiscellaneousType.menu_place_id_get), null, null, null),
                    new ApiMessageCommandType(MiscellaneousType.inactive_time_set.ToString(), Convert.ToInt32(MiscellaneousType.inactive_time_set), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType(Enum.GetName(typeof(MiscellaneousInactiveTimeSetParameters), MiscellaneousInactiveTimeSetParameters.Inactive_day_bitmap), ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Bitmap, Enum.GetNames(typeof(Days)).ToList(), Enum.GetValues(typeof(Days)).Cast<int>().ToList()),
                            new ApiMessageParameterType(Enum.GetName(typeof(MiscellaneousInactiveTimeSetParameters), MiscellaneousInactiveTimeSetParameters.Inactive_hour_enable_slot_1), ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Bool),
                            new ApiMessageParameterType(Enum.GetName(typeof(MiscellaneousInactiveTimeSetParameters), MiscellaneousInactiveTimeSetParameters.Inactive_hour_from_slot_1), ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.TimeSpan),
                            new ApiMessageParameterType(Enum.GetName(typeof(MiscellaneousInactiveTimeSetParameters), MiscellaneousInactiveTimeSetParameters.Inactive_hour_to_slot_1), ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.TimeSpan),
                            new ApiMessageParameterType(Enum.GetName(typeof(MiscellaneousInactiveTimeSetParameters), MiscellaneousInactiveTimeSetParameters.Inactive_hour_enable_slot_2), ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Bool),
                            new ApiMessageParameterType(Enum.GetName(typeof(MiscellaneousInactiveTimeSetParameters), MiscellaneousInactiveTimeSetParameters.Inactive_hour_from_slot_2), ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.TimeSpan),
                            new ApiMessageParameterType(Enum.GetName(typeof(MiscellaneousInactiveTimeSetParameters), MiscellaneousInactiveTimeSetParameters.Inactive_hour_to_slot_2), ApiMessageParameterType.ParameterType.Short, ApiMessageParameterType.ParameterOptions.TimeSpan)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.inactive_time_set_default.ToString(), Convert.ToInt32(MiscellaneousType.inactive_time_set_default), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Inactive_Time_default", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(MiscellaneousInactiveTimeSetDefaultParameters)).ToList(), Enum.GetValues(typeof(MiscellaneousInactiveTimeSetDefaultParameters)).Cast<int>().ToList(), 0, 0, Byte.MaxValue),
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.charge_test.ToString(), Convert.ToInt32(MiscellaneousType.charge_test), null, null, null),
                    new ApiMessageCommandType(MiscellaneousType.bumper_fake_event.ToString(), Convert.ToInt32(MiscellaneousType.bumper_fake_event), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Bumper_fake_event", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(MiscellaneousBumperFakeEventParameters)).ToList(), Enum.GetValues(typeof(MiscellaneousBumperFakeEventParameters)).Cast<int>().ToList(), 0, 0, Byte.MaxValue)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.gsm_on_off.ToString(), Convert.ToInt32(MiscellaneousType.gsm_on_off), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Gsm_on_off", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, 1)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.misc_information.ToString(), Convert.ToInt32(MiscellaneousType.misc_information), Enum.GetNames(typeof(MiscellaneousMiscInformationIndex)).ToList(), new List<ApiMessageParameterType>(), null),
                    new ApiMessageCommandType(MiscellaneousType.coprocessor_set_baud_rate.ToString(), Convert.ToInt32(MiscellaneousType.coprocessor_set_baud_rate), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Baud_rate", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Byte.MaxValue)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.get_last_operation_data.ToString(), Convert.ToInt32(MiscellaneousType.get_last_operation_data), Enum.GetNames(typeof(MiscellaneousGetLastOperationDataIndex)).ToList(), null, null),
                    new ApiMessageCommandType(MiscellaneousType.system_economic_mode.ToString(), Convert.ToInt32(MiscellaneousType.system_economic_mode), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("On_off", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, 1)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.gsm_uart_test.ToString(), Convert.ToInt32(MiscellaneousType.gsm_uart_test), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Test_sequence", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, Byte.MaxValue)
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.reset_sleep_counter.ToString(), Convert.ToInt32(MiscellaneousType.reset_sleep_counter), null, null, null),
                    new ApiMessageCommandType(MiscellaneousType.set_subzone_entry_point_distance.ToString(), Convert.ToInt32(MiscellaneousType.set_subzone_entry_point_distance), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("Sub_zone", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(SubZoneParameters)).ToList(), Enum.GetValues(typeof(SubZoneParameters)).Cast<int>().ToList())
                        }, null),
                    new ApiMessageCommandType(MiscellaneousType.enable_disable_debug.ToString(), Convert.ToInt32(MiscellaneousType.enable_disable_debug), null,
                        new List<ApiMessageParameterType>()
                        {
                            new ApiMessageParameterType("enable_disable_debug", ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Value, null, null, 0, 0, 1)
                        }, null)
                })); // Miscellaneous

            // Returns the same instance just stored in ApiMessages, so changes made through the
            // result also appear in the field.
            return ApiMessages;
        }
    }
}
