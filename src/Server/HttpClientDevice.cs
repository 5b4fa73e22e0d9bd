// Remote access: the robot is reached through an HTTP relay that holds one session per robot serial number.
//
// Relay API (all bodies are raw bytes, Content-Type application/octet-stream; any status other than 2xx is a failure):
//   POST   <base>session?serial=<robot serial>&station=<station name>&session=<previous session id, 0 = none>
//              opens (or resumes) the session; answer body: the session id as decimal ASCII text, e.g. "17".
//   POST   <base>session/<id>/tx     body: bytes for the robot (one frame per request, §2 of protocol.md).
//   GET    <base>session/<id>/rx     answer body: the bytes the robot sent since the previous GET (may be empty).
//   DELETE <base>session/<id>        closes the session.
// <base> by http server type (Set_client_setting): 0 = http://fsmain.example:8080/relay/ (default),
//   1 = http://fsback1.example:8080/relay/, 2 = http://fsback2.example:8080/relay/. No proxy is used.
// The host GETs rx every pull_data_interval ms (default 100) while the session is open.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace Server
{
    public class HttpClientDevice : CommunicationType
    {
        private static readonly string[] HTTP_SERVERS_BASE_URL = { "http://fsmain.example:8080/relay/", "http://fsback1.example:8080/relay/", "http://fsback2.example:8080/relay/" };
        private static readonly string[] HTTP_SERVERS_NAME = { "Main", "Backup 1", "Backup 2" };
        private const int ROBOT_GET_CONFIGURATION_WAIT_TIME = 1000;
        private const int PULL_DATA_INTERVAL = 100;
        private const int HTTP_REQUEST_TIMEOUT = 5000;

        private int http_server_type;
        private int pull_data_interval;
        private string robot_serial_number;
        private string station_name;
        private int session_id;
        private volatile bool session_open;
        private Thread pull_data_thread;

        public HttpClientDevice(AutoResetEvent incoming_byte_auto_reset_event)
        {
            Receive_buffer_cyclic_index = 0;
            Incoming_byte_auto_reset_event = incoming_byte_auto_reset_event;
            Robot_get_configuration_wait_time = ROBOT_GET_CONFIGURATION_WAIT_TIME;
            pull_data_interval = PULL_DATA_INTERVAL;
            robot_serial_number = string.Empty;
            station_name = string.Empty;
        }

        public string Get_http_server_type()
        {
            return HTTP_SERVERS_NAME[http_server_type] + " (" + HTTP_SERVERS_BASE_URL[http_server_type] + ")";
        }

        public int Get_Session_id()
        {
            return session_id;
        }

        /// <summary>
        /// A value of -1 keeps the current setting.
        /// </summary>
        public void Set_client_setting(int http_server_type, int robot_get_configuration_wait_time, int pull_data_interval)
        {
            if (http_server_type >= 0 && http_server_type < HTTP_SERVERS_BASE_URL.Length) this.http_server_type = http_server_type;
            if (robot_get_configuration_wait_time >= 0) Robot_get_configuration_wait_time = robot_get_configuration_wait_time;
            if (pull_data_interval > 0) this.pull_data_interval = pull_data_interval;
        }

        /// <summary>
        /// Set the robot and station of the session that Open starts; reset closes the current session first.
        /// </summary>
        public override bool Update_port_parameters(string robot_serial_number, string station_name, int session_id, bool reset)
        {
            if (reset) Close("Update_port_parameters");
            this.robot_serial_number = robot_serial_number;
            this.station_name = station_name;
            this.session_id = session_id;
            return true;
        }

        private byte[] Http_request(string method, string path, byte[] body = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(HTTP_SERVERS_BASE_URL[http_server_type] + path);
            request.Method = method;
            request.Proxy = null;
            request.Timeout = HTTP_REQUEST_TIMEOUT;
            if (body != null)
            {
                request.ContentType = "application/octet-stream";
                request.ContentLength = body.Length;
                using (Stream request_stream = request.GetRequestStream()) request_stream.Write(body, 0, body.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (MemoryStream response_data = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(response_data);
                return response_data.ToArray();
            }
        }

        /// <summary>
        /// Pull the robot's bytes from the relay into the cyclic buffer, as ComPort.Incoming_Handler does.
        /// </summary>
        private void Pull_data_loop()
        {
            bool last_pull_failed = false;
            while (session_open && pull_data_thread == Thread.CurrentThread)
            {
                try
                {
                    foreach (byte incoming_byte in Http_request("GET", "session/" + session_id + "/rx"))
                    {
                        Incomming_buffer[Receive_buffer_cyclic_index] = incoming_byte;
                        Receive_buffer_cyclic_index = (Receive_buffer_cyclic_index + 1) % COM_INCOMING_BUFFER_BYTES_NUMBER_MAX;
                        if (!Software_programmer_mode) Incoming_byte_auto_reset_event.Set(); else Incoming_byte_software_programmer_auto_reset_event.Set();
                    }
                    last_pull_failed = false;
                }
                catch (Exception ex)
                {
                    if (!last_pull_failed) Manager.Catch_exception(ex);
                    last_pull_failed = true;
                }
                Thread.Sleep(pull_data_interval);
            }
        }

        public override string Get_port_name()
        {
            return robot_serial_number;
        }

        public override List<string> Get_ports_name()
        {
            return new List<string>();
        }

        public override List<string> Get_available_port_names()
        {
            return new List<string>();
        }

        public override void Add_new_locked_comport(string port_name)
        {
        }

        public override bool Try_open()
        {
            if (Is_open()) return true;
            if (robot_serial_number != string.Empty) return Open();
            return false;
        }

        /// <summary>
        /// Open the relay session for the robot serial number and station name, then start pulling.
        /// </summary>
        public override bool Open(int max_connection_retry = 5, bool send_wakeup_byte = false)
        {
            if (Is_open()) return true;

            for (int attempt_counter = 0; attempt_counter < max_connection_retry; attempt_counter++)
            {
                try
                {
                    byte[] answer = Http_request("POST", "session?serial=" + Uri.EscapeDataString(robot_serial_number) + "&station=" + Uri.EscapeDataString(station_name)
                        + "&session=" + session_id, new byte[0]);
                    session_id = int.Parse(Encoding.ASCII.GetString(answer).Trim());
                    session_open = true;
                    pull_data_thread = new Thread(Pull_data_loop) { IsBackground = true };
                    pull_data_thread.Start();
                    if (send_wakeup_byte) Write(new byte[] { 0x00 }, 0, 1);
                    return true;
                }
                catch (Exception ex)
                {
                    Manager.Catch_exception(ex);
                }
            }
            return false;
        }

        public override bool Close([CallerMemberName] string caller_name = null)
        {
            if (!session_open) return true;
            session_open = false;
            try
            {
                Http_request("DELETE", "session/" + session_id);
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex);
            }
            return true;
        }

        public override void Update_port_name(string port_name)
        {
        }

        public override void Update_port_baudrate(int baud_rate)
        {
        }

        public override bool Update_port_parameters(string port_name, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type)
        {
            return false;
        }

        public override bool Update_port_parameters(string port_name, int baud_rate)
        {
            return false;
        }

        /// <summary>
        /// Post the bytes to the robot through the relay.
        /// </summary>
        public override bool Write(byte[] packet, int offset, int count)
        {
            try
            {
                if (!Is_open()) return false;
                Http_request("POST", "session/" + session_id + "/tx", packet.Skip(offset).Take(count).ToArray());
                return true;
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex);
                return false;
            }
        }

        public override bool Is_open()
        {
            return session_open;
        }

        // Every pulled byte goes straight into Incomming_buffer, so no byte waits to be read.
        public override bool Is_buffer_empty()
        {
            return true;
        }

        public override byte[] Read_all()
        {
            return new byte[COM_INCOMING_BUFFER_BYTES_NUMBER_MAX];
        }

        public override byte Read_byte()
        {
            throw new InvalidOperationException("No byte waits to be read: the pulled bytes go to Incomming_buffer.");
        }

        public override void Discard_in_buffer()
        {
        }

        public override int Bytes_to_read()
        {
            return 0;
        }

        public override void Dtr_enable(bool enable)
        {
        }
    }
}
