using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public class DockingStationAPI : RobotAPI
    {
        public DockingStationAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) : base(connection_type, GlobalVariables.DeviceType.Docking_station, GlobalVariables.RobotType.None, com_port)
        {
        }
        public bool Get_docking_station_parameters()
        {
            throw new NotImplementedException();
        }
        public bool Set_signal_type(WireSignalType signal_type)
        {
            throw new NotImplementedException();
        }
        public override List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {
            throw new NotImplementedException();
        }

        public enum WireSignalType
        {
        }
    }
}
