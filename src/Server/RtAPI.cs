using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public class RtAPI : RobotAPI
    {
        public RtAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RT_robot, com_port)
        {
        }
        public static RtAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            throw new NotImplementedException();
        }
        public override List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {
            throw new NotImplementedException();
        }

        public enum BitNormalType
        {
        }
    }
}
