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
        private const int API_MSG_TYPE_RS_TELEMETRY_DRIVE_ODO_RIGHT_TICKS = 73;
        private static volatile RsAPI instance;

        public static RsAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new RsAPI(connection_type, com_port);
                    }
                }
            }
            else
            {
                instance.Set_Connection_Type(connection_type, com_port);
            }

            return instance;
        }

        public RsAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) 
            : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RS_robot, com_port)
        {
            instance = this;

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
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Bit.ToString(), (int)ApiMessageId.Bit, null, null,
                new List<GlobalVariables.ApiMessageCommandType>()
                {
                    new GlobalVariables.ApiMessageCommandType(GlobalVariables.BITType.Normal.ToString(), (int)GlobalVariables.BITType.Normal, null, null, get_bit_command()),
                    new GlobalVariables.ApiMessageCommandType(GlobalVariables.BITType.Failure.ToString(), (int)GlobalVariables.BITType.Failure, null,
                        new List<GlobalVariables.ApiMessageParameterType>()
                        {
                            new GlobalVariables.ApiMessageParameterType("failure_test", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(BitFailureType)).ToList(), Enum.GetValues(typeof(BitFailureType)).Cast<int>().ToList())
                        })
                }));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Dummy.ToString(), (int)ApiMessageId.Dummy));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Factory_default.ToString(), (int)ApiMessageId.Factory_default, null,
                new List<GlobalVariables.ApiMessageParameterType>()
                {
                    new GlobalVariables.ApiMessageParameterType("Factory_default", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(FactoryDefaultType)).ToList(), Enum.GetValues(typeof(FactoryDefaultType)).Cast<int>().ToList(), 0, 1, 5)
                }));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Robot_configuration.ToString(), (int)ApiMessageId.Robot_configuration));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Reset.ToString(), (int)ApiMessageId.Reset));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Charge_prepare.ToString(), (int)ApiMessageId.Charge_prepare));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Final_test_enable.ToString(), (int)ApiMessageId.Final_test_enable));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.rom_memory_test.ToString(), (int)ApiMessageId.rom_memory_test));

            return ApiMessages;
        }
    }
}
