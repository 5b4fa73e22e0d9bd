using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

namespace Server.Tests
{
    public class TransportTests
    {
        [Theory]
        [InlineData(GlobalVariables.DeviceType.Robot)]
        [InlineData(GlobalVariables.DeviceType.Ate)]
        [InlineData(GlobalVariables.DeviceType.Docking_station)]
        [InlineData(GlobalVariables.DeviceType.Mulitimeter)]
        public void Com_port_parameters_for_a_device_type_set_the_name_and_57600(GlobalVariables.DeviceType device_type)
        {
            var com_port = new ComPort(new AutoResetEvent(false));
            Assert.True(com_port.Update_port_parameters("/dev/ttyUSB99", device_type, GlobalVariables.RobotType.None));
            Assert.Equal("/dev/ttyUSB99", com_port.Get_port_name());
            Assert.Equal(57600, com_port.Baud_rate());
        }

        [Fact]
        public void Communication_type_defaults()
        {
            CommunicationType com_port = new ComPort(new AutoResetEvent(false));
            Assert.Equal(1024, com_port.Incomming_buffer.Length);
            Assert.True(com_port.Close());
            Assert.False(com_port.Update_port_parameters("serial", "station", 0, false));
            com_port.Connect("robot");
            com_port.Set_programmer_mode(true);
            Assert.True(com_port.Software_programmer_mode);
            com_port.Set_programmer_mode(false);
            Assert.False(com_port.Software_programmer_mode);
        }

        [Fact]
        public void Wmi_stand_in_answers_the_port_query_from_this_machine()
        {
            // The stand-in, not Mono's unimplemented System.Management, must be the one loaded.
            Assert.False(typeof(ManagementObjectSearcher).Assembly.GlobalAssemblyCache);
            Assert.Empty(typeof(ManagementObjectSearcher).Assembly.GetName().GetPublicKeyToken());
            var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity");
            var device_ids = searcher.Get().Cast<ManagementObject>().Select(device => (string)device["DeviceID"]).ToList();
            Assert.Equal(SerialPort.GetPortNames().Distinct().OrderBy(name => name), device_ids);
            Assert.Empty(new ManagementObjectSearcher("Select * from Win32_PnPSignedDriver").Get().Cast<ManagementObject>());
        }

        [Fact]
        public void Http_client_device_posts_frames_and_pulls_bytes_into_the_ring_buffer()
        {
            var listener_socket = new TcpListener(IPAddress.Loopback, 0);
            listener_socket.Start();
            int port = ((IPEndPoint)listener_socket.LocalEndpoint).Port;
            listener_socket.Stop();
            var relay = new HttpListener();
            relay.Prefixes.Add("http://127.0.0.1:" + port + "/relay/");
            relay.Start();
            var requests = new System.Collections.Concurrent.ConcurrentQueue<string>();
            var relay_thread = new Thread(() =>
            {
                bool rx_sent = false;
                while (relay.IsListening)
                {
                    HttpListenerContext context;
                    try { context = relay.GetContext(); } catch (Exception) { return; }
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    requests.Enqueue(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + BitConverter.ToString(body.ToArray()));
                    byte[] answer = new byte[0];
                    if (context.Request.Url.AbsolutePath == "/relay/session") answer = new byte[] { (byte)'4', (byte)'2' };
                    else if (context.Request.Url.AbsolutePath == "/relay/session/42/rx" && !rx_sent) { answer = new byte[] { 0xAA, 0x05 }; rx_sent = true; }
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true };
            relay_thread.Start();

            var base_urls = (string[])typeof(HttpClientDevice).GetField("HTTP_SERVERS_BASE_URL", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            string main_url = base_urls[0];
            base_urls[0] = "http://127.0.0.1:" + port + "/relay/";
            try
            {
                var incoming_byte = new AutoResetEvent(false);
                CommunicationType device = new HttpClientDevice(incoming_byte);
                Assert.True(device.Update_port_parameters("RK0001", "Station A", 0, true));
                Assert.True(device.Open(5, false));
                Assert.Equal(42, (device as HttpClientDevice).Get_Session_id());
                Assert.True(device.Write(new byte[] { 1, 2, 3, 4 }, 1, 2));
                Assert.True(incoming_byte.WaitOne(5000));
                for (int i = 0; i < 100 && device.Receive_buffer_cyclic_index < 2; i++) Thread.Sleep(10);
                Assert.Equal(2, device.Receive_buffer_cyclic_index);
                Assert.Equal(new byte[] { 0xAA, 0x05 }, device.Incomming_buffer.Take(2));
                Assert.True(device.Close());
                Assert.False(device.Is_open());
                Assert.Contains("POST /relay/session?serial=RK0001&station=Station%20A&session=0 ", requests);
                Assert.Contains("POST /relay/session/42/tx 02-03", requests);
                Assert.Contains("DELETE /relay/session/42 ", requests);
            }
            finally
            {
                base_urls[0] = main_url;
                relay.Stop();
            }
        }

        [Fact]
        public void Ble_scan_keeps_the_robots_of_every_answer_chunk()
        {
            string link = "/tmp/ble-scan-" + Process.GetCurrentProcess().Id;
            var bridge_pair = Process.Start("socat", "pty,raw,echo=0,link=" + link + ".host pty,raw,echo=0,link=" + link + ".dev");
            try
            {
                Assert.True(StandIns.Wait_until(() => File.Exists(link + ".dev"), 5000), "no pty pair");
                var ble = new BLE(new AutoResetEvent(false)) { Search_enable = true };
                using (var port = new SerialPort(link + ".host"))
                using (var bridge = new FileStream(link + ".dev", FileMode.Open, FileAccess.Write))
                {
                    port.Open();
                    foreach (string chunk in new[] { "Mo0001,", "Mo0002\r\n" })   // the answer comes in two data events
                    {
                        bridge.Write(Encoding.ASCII.GetBytes(chunk), 0, chunk.Length);
                        bridge.Flush();
                        Assert.True(StandIns.Wait_until(() => port.BytesToRead == chunk.Length, 2000));
                        ble.Incoming_Handler(port, null);
                    }
                }
                Assert.Equal(new[] { "Mo0001", "Mo0002" }, ble.Robot_ble_list);
            }
            finally
            {
                bridge_pair.Kill();
                File.Delete(link + ".host");
                File.Delete(link + ".dev");
            }
        }
    }
}
