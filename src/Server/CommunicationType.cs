using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public abstract class CommunicationType : Interfaces.ICommunicationType
    {
        public const int COM_INCOMING_BUFFER_BYTES_NUMBER_MAX = 1024;
        public byte[] Incomming_buffer = new byte[COM_INCOMING_BUFFER_BYTES_NUMBER_MAX];
        public int Receive_buffer_cyclic_index;
        public object Communication_port;
        public AutoResetEvent Incoming_byte_auto_reset_event;
        public AutoResetEvent Incoming_byte_software_programmer_auto_reset_event = new AutoResetEvent(false);
        public int Robot_get_configuration_wait_time;
        public bool Software_programmer_mode;
        public void Set_programmer_mode(bool enable)
        {
            Software_programmer_mode = enable;
        }
        public virtual void Connect(string robot_name)
        {
        }
        public virtual bool Update_port_parameters(string robot_serial_number, string station_name, int session_id, bool reset)
        {
            return false;
        }
        public abstract string Get_port_name();
        public abstract List<string> Get_ports_name();
        public abstract List<string> Get_available_port_names();
        public abstract void Add_new_locked_comport(string port_name);
        public abstract bool Try_open();
        public abstract bool Open(int max_connection_retry = 5, bool send_wakeup_byte = false);
        public abstract bool Close([CallerMemberName] string caller_name = null);
        public abstract void Update_port_name(string port_name);
        public abstract void Update_port_baudrate(int baud_rate);
        public abstract bool Update_port_parameters(string port_name, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type);
        public abstract bool Update_port_parameters(string port_name, int baud_rate);
        public abstract bool Write(byte[] packet, int offset, int count);
        public abstract bool Is_open();
        public abstract bool Is_buffer_empty();
        public abstract byte[] Read_all();
        public abstract byte Read_byte();
        public abstract void Discard_in_buffer();
        public abstract int Bytes_to_read();
        public abstract void Dtr_enable(bool enable);
    }
}
