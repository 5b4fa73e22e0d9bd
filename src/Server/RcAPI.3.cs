using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public partial class RcAPI
    {
        private const int API_MSG_TYPE_RC_TELEMETRY_HARDWARE_VERSION_ID = 8;
        private const int API_MSG_TYPE_RC_TELEMETRY_DRIVE_LEFT_PWM = 9;
        private const int API_MSG_TYPE_RC_TELEMETRY_DRIVE_RIGHT_PWM = 10;
        private const int API_MSG_TYPE_RC_TELEMETRY_DRIVE_LEFT_CURRENT = 11;
        private const int API_MSG_TYPE_RC_TELEMETRY_MOW_OVERCURRENT = 30;
        private const int API_MSG_TYPE_RC_TELEMETRY_BATTERY_CELL_7_VOLT = 80;
        private const int API_MSG_TYPE_RC_TELEMETRY_BATTERY_CELL_8_VOLT = 82;
        private const int API_MSG_TYPE_RC_TELEMETRY_TILT_ANGLE_VERTICAL = 100;
        private const int API_MSG_TYPE_RC_TELEMETRY_BATTERY_CELL_2_ABSOLUTE_VOLT = 148;
        public RcAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RC_robot, com_port)
        {
        }
        public static RcAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            throw new NotImplementedException();
        }

        public enum ApiMessageId
        {
            Bit = 3,
            Mow_motor = 19,
            special_information = 28
        }

        public enum MiscellaneousType
        {
            connector_communication_keep_alive,
            reset_sleep_counter
        }

        public enum EepromParameterId
        {
            API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP
        }

        public enum EepromStringId
        {
        }

        public enum BitNormalType
        {
        }

        public enum RobotCalibration
        {
        }
    }
}
