using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public class MultimeterAPI : RobotAPI
    {
        public MultimeterAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) : base(connection_type, GlobalVariables.DeviceType.Mulitimeter, GlobalVariables.RobotType.None, com_port)
        {
        }
        public override List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {
            throw new NotImplementedException();
        }
    }
}
