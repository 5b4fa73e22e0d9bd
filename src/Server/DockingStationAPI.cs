using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Server
{
    /// <summary>
    /// Docking station: short frames like the ATE station (protocol.md 7.4)
    /// </summary>
    public class DockingStationAPI : RobotAPI
    {
        public enum ApiMessageId
        {
            A2d = 1,
            Miscellaneous = 22,
        }

        public enum MiscellaneousType
        {
            Set_signal_type = 69,
            Get_docking_station_parameters = 70,
        }

        public enum WireSignalType
        {
            Signal_type_1 = 1,
            Signal_type_2 = 2,
            Signal_type_3 = 3,
        }

        public enum DockingStationParametersIndex
        {
            Signal_type,
            Wire_loop_state,
            Wire_current,
            Supply_voltage
        }

        private AutoResetEvent Docking_station_acknowledge_auto_reset_event;

        public DockingStationAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) : base(connection_type, GlobalVariables.DeviceType.Docking_station, GlobalVariables.RobotType.None, com_port)
        {
            Docking_station_acknowledge_auto_reset_event = new AutoResetEvent(true);
            for (int i = 0; i <= Enum.GetValues(typeof(ApiMessageId)).Cast<int>().Max(); i++)
            {
                GlobalVariables.ResponseInfoType response_info_i = new GlobalVariables.ResponseInfoType();
                response_info_i.api_message_id = i;
                Response_info.Add(response_info_i);
            }
        }

        public bool Get_docking_station_parameters()
        {
            return Robot_send_miscellaneous((int)MiscellaneousType.Get_docking_station_parameters, new List<byte>(), true, 2000);
        }

        public bool Set_signal_type(WireSignalType signal_type)
        {
            List<byte> payload = new List<byte>() { (byte)signal_type };
            return Robot_send_miscellaneous((int)MiscellaneousType.Set_signal_type, payload, true, 500);
        }

        public override List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {
            ApiMessages = new List<GlobalVariables.ApiMessageCommandType>();

            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.A2d.ToString(), (int)ApiMessageId.A2d));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Miscellaneous.ToString(), (int)ApiMessageId.Miscellaneous, Enum.GetNames(typeof(MiscellaneousType)).ToList(), null,
                new List<GlobalVariables.ApiMessageCommandType>()
                {
                    new GlobalVariables.ApiMessageCommandType(MiscellaneousType.Set_signal_type.ToString(), (int)MiscellaneousType.Set_signal_type, null,
                        new List<GlobalVariables.ApiMessageParameterType>()
                        {
                            new GlobalVariables.ApiMessageParameterType("Signal_type", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List,
                                                                        Enum.GetNames(typeof(WireSignalType)).ToList(),
                                                                        Enum.GetValues(typeof(WireSignalType)).Cast<int>().ToList(), 1, 1, 3)
                        }),
                    new GlobalVariables.ApiMessageCommandType(MiscellaneousType.Get_docking_station_parameters.ToString(), (int)MiscellaneousType.Get_docking_station_parameters,
                        Enum.GetNames(typeof(DockingStationParametersIndex)).ToList())
                }));

            return ApiMessages;
        }

        public override void Analyze_incoming_miscellaneous_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            MiscellaneousType response_type = (MiscellaneousType)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6));
            switch (response_type)
            {
                case MiscellaneousType.Set_signal_type:
                    Docking_station_acknowledge_auto_reset_event.Set();
                    break;
                case MiscellaneousType.Get_docking_station_parameters:
                    Response_info[(int)ApiMessageId.Miscellaneous].api_parameters[(int)DockingStationParametersIndex.Signal_type].parameter = incoming_packet[8];
                    Response_info[(int)ApiMessageId.Miscellaneous].api_parameters[(int)DockingStationParametersIndex.Wire_loop_state].parameter = incoming_packet[9];
                    Response_info[(int)ApiMessageId.Miscellaneous].api_parameters[(int)DockingStationParametersIndex.Wire_current].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
                    Response_info[(int)ApiMessageId.Miscellaneous].api_parameters[(int)DockingStationParametersIndex.Supply_voltage].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 12);
                    Docking_station_acknowledge_auto_reset_event.Set();
                    break;
            }
        }

        public override bool Wait_for_acknowledge(int max_waiting_time = 500)
        {
            Docking_station_acknowledge_auto_reset_event.Reset();
            if (!Docking_station_acknowledge_auto_reset_event.WaitOne(max_waiting_time))
                return false;
            else
                return true;
        }
    }
}
