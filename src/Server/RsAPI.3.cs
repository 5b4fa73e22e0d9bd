using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public partial class RsAPI
    {
        private const int API_MSG_TYPE_RS_TELEMETRY_SOFTWARE_VERSION = 14;
        private const int API_MSG_TYPE_RS_TELEMETRY_DRIVE_LEFT_PWM = 18;
        private const int API_MSG_TYPE_RS_TELEMETRY_DRIVE_LEFT_CURRENT = 20;
        private const int API_MSG_TYPE_RS_TELEMETRY_DRIVE_RIGHT_CURRENT = 0;
        private const int API_MSG_TYPE_RS_TELEMETRY_BATTERY_VOLT = 0;
        private const int API_MSG_TYPE_RS_TELEMETRY_BATTERY_CELL_5_VOLT = 0;
        private const int API_MSG_TYPE_RS_TELEMETRY_MAINBOARD_TEMPERATURE = 0;
        private const int API_MSG_TYPE_RS_TELEMETRY_CHARGE_PWM = 0;
        private const int API_MSG_TYPE_RS_TELEMETRY_DRIVE_ODO_RIGHT_TICKS = 0;
        public RsAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RS_robot, com_port)
        {
        }
        public static RsAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            throw new NotImplementedException();
        }
        public override List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {
            throw new NotImplementedException();
        }
    }
}
