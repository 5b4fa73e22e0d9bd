/*
 * Serial link that finds robot ports through a WMI query on Plug and Play entities of one device
 * class, keeping only those whose caption contains "STMicro". The constructor sets the shared
 * incoming buffer and wait time, gathers port names once and publishes them in a server setting
 * event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;

namespace Server
{
    public class Usb : ComPort
    {
        /// <summary>
        /// Copied into the base class wait-time field by the constructor.
        /// </summary>
        private const int ROBOT_GET_CONFIGURATION_WAIT_TIME = 120;
        public Usb(AutoResetEvent incoming_byte_auto_reset_event) : base(incoming_byte_auto_reset_event)
        {
            this.Incoming_byte_auto_reset_event = incoming_byte_auto_reset_event;
            Robot_get_configuration_wait_time = Usb.ROBOT_GET_CONFIGURATION_WAIT_TIME;
            Incomming_buffer = new byte[COM_INCOMING_BUFFER_BYTES_NUMBER_MAX];
            Ports_name = Get_available_port_names();
            // Every other event field is null or default; only the port list is carried.
            Manager.Publish(new Events.ServerSettingEvent(null, null, default(GlobalVariables.ConnectionType?), null) { Server_com_ports = this.Ports_name});
        }

        public override List<string> Get_available_port_names()
        {
            List<string> ports_name = new List<string>();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\cimv2",
                 "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\""))
            using (ManagementObjectCollection query_objects = searcher.Get())
            foreach (ManagementObject queryObj in query_objects)
            {
                if (queryObj["Caption"].ToString().Contains("STMicro"))
                {
                    int start_index = queryObj["Caption"].ToString().IndexOf("(COM");
                    // Cuts the name out of the brackets: for "X (COM5)", start_index is 2 and
                    // Substring(3, 8 - 2 - 2) gives "COM5".
                    ports_name.Add(queryObj["Caption"].ToString().Substring(start_index + 1, queryObj["Caption"].ToString().Length - start_index - 2));
                }
            }
            return ports_name;
        }

        public override List<string> Get_ports_name()
        {
            // Returns a new list with duplicate names removed.
            return Ports_name.Distinct().ToList();
        }

    }
}
