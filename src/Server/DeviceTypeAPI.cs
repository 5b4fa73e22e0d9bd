using System.Collections.Generic;

namespace Server
{
    public abstract class DeviceTypeAPI : Interfaces.IDeviceType
    {
        public GlobalVariables.DeviceType Device_type;
        public GlobalVariables.RobotType Robot_type;
        public GlobalVariables.ConnectionType Connection_type;
        public abstract void Incoming_communication_handler();
        public abstract void Outgoing_communication_handler();
        public DeviceTypeAPI(GlobalVariables.ConnectionType connection_type, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type)
        {
            Connection_type = connection_type;
            Device_type = device_type;
            Robot_type = robot_type;
        }
        public abstract List<GlobalVariables.ApiMessageCommandType> Build_api_messages();
    }
}
