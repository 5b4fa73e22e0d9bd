using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public class HttpClientDevice : CommunicationType
    {
        public HttpClientDevice(AutoResetEvent incoming_byte_auto_reset_event)
        {
        }
        public string Get_http_server_type()
        {
            throw new NotImplementedException();
        }
        public int Get_Session_id()
        {
            throw new NotImplementedException();
        }
        public void Set_client_setting(int http_server_type, int robot_get_configuration_wait_time, int pull_data_interval)
        {
            throw new NotImplementedException();
        }
        public override bool Update_port_parameters(string robot_serial_number, string station_name, int session_id, bool reset)
        {
            throw new NotImplementedException();
        }
        public override string Get_port_name()
        {
            throw new NotImplementedException();
        }
        public override List<string> Get_ports_name()
        {
            throw new NotImplementedException();
        }
        public override List<string> Get_available_port_names()
        {
            throw new NotImplementedException();
        }
        public override void Add_new_locked_comport(string port_name)
        {
            throw new NotImplementedException();
        }
        public override bool Try_open()
        {
            throw new NotImplementedException();
        }
        public override bool Open(int max_connection_retry = 5, bool send_wakeup_byte = false)
        {
            throw new NotImplementedException();
        }
        public override bool Close([CallerMemberName] string caller_name = null)
        {
            throw new NotImplementedException();
        }
        public override void Update_port_name(string port_name)
        {
            throw new NotImplementedException();
        }
        public override void Update_port_baudrate(int baud_rate)
        {
            throw new NotImplementedException();
        }
        public override bool Update_port_parameters(string port_name, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type)
        {
            throw new NotImplementedException();
        }
        public override bool Update_port_parameters(string port_name, int baud_rate)
        {
            throw new NotImplementedException();
        }
        public override bool Write(byte[] packet, int offset, int count)
        {
            throw new NotImplementedException();
        }
        public override bool Is_open()
        {
            throw new NotImplementedException();
        }
        public override bool Is_buffer_empty()
        {
            throw new NotImplementedException();
        }
        public override byte[] Read_all()
        {
            throw new NotImplementedException();
        }
        public override byte Read_byte()
        {
            throw new NotImplementedException();
        }
        public override void Discard_in_buffer()
        {
            throw new NotImplementedException();
        }
        public override int Bytes_to_read()
        {
            throw new NotImplementedException();
        }
        public override void Dtr_enable(bool enable)
        {
            throw new NotImplementedException();
        }
    }
}
