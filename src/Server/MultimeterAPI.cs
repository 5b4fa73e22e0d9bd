using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    /// <summary>
    /// Multimeter: answers the A2d request with the measured current (protocol.md 7.5)
    /// </summary>
    public class MultimeterAPI : RobotAPI
    {
        public enum ApiMessageId
        {
            A2d = 1,
        }

        public enum A2dIndex
        {
            Current_ma,
        }

        public MultimeterAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) : base(connection_type, GlobalVariables.DeviceType.Mulitimeter, GlobalVariables.RobotType.None, com_port)
        {
            for (int i = 0; i <= Enum.GetValues(typeof(ApiMessageId)).Cast<int>().Max(); i++)
            {
                GlobalVariables.ResponseInfoType response_info_i = new GlobalVariables.ResponseInfoType();
                response_info_i.api_message_id = i;
                Response_info.Add(response_info_i);
            }
        }

        public override List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {
            ApiMessages = new List<GlobalVariables.ApiMessageCommandType>();

            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.A2d.ToString(), (int)ApiMessageId.A2d, Enum.GetNames(typeof(A2dIndex)).ToList()));

            return ApiMessages;
        }
    }
}
