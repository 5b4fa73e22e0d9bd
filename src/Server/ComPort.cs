using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Management;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;
using Server.Events;

namespace Server
{
    public class ComPort : CommunicationType
    {
        #region Fields

        public enum EventType
        {
            Insertion,
            Removal,
        }

        #region Class Variables

        public SerialPort Serial_port;

        public List<string> Ports_name
        {
            get => ports_name;
            set => ports_name = value;
        }
        private static List<string> Locked_comports;
        private static List<string> Computer_comports;
        private static List<string> All_ports;
        private static List<string> ports_name;

        const int ROBOT_GET_CONFIGURATION_WAIT_TIME = 120;

        public static Mutex com_port_mutex;

        private ManagementEventWatcher arrival;
        private ManagementEventWatcher removal;
        private static ManagementEventWatcher configuration_changed;
        private static ManagementEventWatcher docking;
        private Thread mono_reader;   // Mono's SerialPort never raises DataReceived: this thread hands the bytes to Incoming_Handler.

        #endregion

        // Default values for parameters:
        const Parity PARITY = Parity.None;
        const byte DATA_BITS = 8;
        const StopBits STOP_BIT = StopBits.One;
        const Handshake HAND_SHAKE = Handshake.None;
        const bool DTR_ENABLE = false;
        const int WRITE_TIMEOUT = 5000;
        const int MAX_CONNECTION_RETRY = 5;

        #endregion

        #region Methods

        public ComPort(AutoResetEvent incoming_byte_auto_reset_event)
        {
            Receive_buffer_cyclic_index = 0;
            Serial_port = new SerialPort();

            Serial_port.Parity = PARITY;
            Serial_port.DataBits = DATA_BITS;
            Serial_port.StopBits = STOP_BIT;
            Serial_port.Handshake = HAND_SHAKE;
            Serial_port.DtrEnable = DTR_ENABLE;
            Serial_port.WriteTimeout = WRITE_TIMEOUT;  // in ms
            Serial_port.WriteTimeout = 500;
            Ports_name = Get_available_ports();
            Manager.Publish(new ServerSettingEvent(null) { Server_com_ports = Ports_name });
            Serial_port.WriteTimeout = WRITE_TIMEOUT;  // in ms
            if (Type.GetType("Mono.Runtime") == null) Serial_port.ReceivedBytesThreshold = 1;   // Mono's setter throws; 1 is the default.
            Serial_port.DataReceived += Incoming_Handler;
            Incomming_buffer = new byte[COM_INCOMING_BUFFER_BYTES_NUMBER_MAX];

            Communication_port = Serial_port;
            Incoming_byte_auto_reset_event = incoming_byte_auto_reset_event;
            Robot_get_configuration_wait_time = ROBOT_GET_CONFIGURATION_WAIT_TIME;
        }// End of ComPort creator.

        private List<string> Get_available_ports()
        {
            Computer_comports = new List<string>();
            Locked_comports = new List<string>();
            // With the SeriaPort.GetPortNames method, we can detect any COM ports
            All_ports = SerialPort.GetPortNames().ToList();
            ManagementObjectSearcher devices;
            // With WMI and WQL queries, it is possible to search devices that contain the "(COM" text.
            using (devices = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity"))
            using (ManagementObjectCollection found_devices = devices.Get())
            foreach (ManagementObject device in found_devices)
            {
                if (device["Caption"] != null && device["Caption"].ToString().Contains("(COM"))
                {
                    string comport = device["Caption"].ToString().Substring(device["Caption"].ToString().IndexOf("COM"));
                    comport = comport.Remove(comport.Length - 1);
                    Computer_comports.Add(comport);
                }
            }

            // Mono has no WMI port captions: its port list is GetPortNames' device paths.
            if (Type.GetType("Mono.Runtime") != null) Computer_comports.AddRange(All_ports);

            try
            {
                if (arrival is null || removal is null)
                {
                    WqlEventQuery arrivalQuery = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
                    WqlEventQuery removalQuery = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3");
                    WqlEventQuery configurationChangedQuery = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 1");
                    WqlEventQuery dockingQuery = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 4");
                    arrival = new ManagementEventWatcher(arrivalQuery);
                    removal = new ManagementEventWatcher(removalQuery);
                    configuration_changed = new ManagementEventWatcher(configurationChangedQuery);
                    docking = new ManagementEventWatcher(dockingQuery);
                    arrival.EventArrived += new EventArrivedEventHandler((object o, EventArrivedEventArgs args) => RaisePortsChangedIfNecessary(EventType.Insertion, args));
                    removal.EventArrived += new EventArrivedEventHandler((object sender, EventArrivedEventArgs eventArgs) => RaisePortsChangedIfNecessary(EventType.Removal, eventArgs));
                    arrival.Start();
                    removal.Start();
                }
            }
            catch (ManagementException ex)
            {
                Manager.Catch_exception(ex);
            }
            List<string> checked_ports = Check_for_available_ports(Computer_comports);
            // Ports that are blocked (being used by another device) are added to the locked ports, and querying may try them again later.
            return checked_ports;
        }

        private List<string> Check_for_available_ports(List<string> all_ports)
        {
            List<string> available_comports = new List<string>();
            SerialPort serial_port_temp = new SerialPort();

            var all_ports_temp = new List<string>(all_ports);
            foreach (string port in all_ports_temp)
            {
                try
                {
                    serial_port_temp.PortName = port;
                    if (serial_port_temp.IsOpen) serial_port_temp.Close();
                    serial_port_temp.Open();
                    serial_port_temp.Close();
                    available_comports.Add(port);
                }
                catch (Exception ex)
                {
                    if (!Locked_comports.Contains(port)) Locked_comports.Add(port);
                    Manager.Catch_exception(ex);
                }
            }

            // Add the already open port to the available list.
            if (Is_open()) available_comports.Add(Serial_port.PortName);

            return available_comports;
        }

        private void RaisePortsChangedIfNecessary(EventType eventType, EventArrivedEventArgs event_args)
        {
            try
            {
                List<string> removed = All_ports.Except(SerialPort.GetPortNames().ToList()).ToList();
                List<string> added = SerialPort.GetPortNames().ToList().Except(All_ports).ToList();
                bool update = false;

                if (ports_name == null) return;
                if (eventType == EventType.Insertion && added.Count != 0)
                {
                    update = true;
                    ports_name.Add(added[0]);
                    ports_name = ports_name.Distinct().ToList();
                }
                else if (eventType == EventType.Removal && removed.Count != 0)
                {
                    update = true;
                    if (ports_name.Contains(removed[0])) ports_name.Remove(removed[0]);
                }

                if (update)
                {
                    All_ports = SerialPort.GetPortNames().ToList();
                    Manager.Publish(new ServerSettingEvent(null) { Server_com_ports = ports_name.Distinct().ToList() });
                }

            }
            catch { }
        }

        /// <summary>
        /// Return the comport that is currently used. 
        /// </summary>
        public override string Get_port_name()
        {
            return Serial_port.PortName;
        }

        /// <summary>
        /// Get list of available ports on Windows based on the devices that contains the text "(COM" on their name.
        /// </summary>
        public override List<string> Get_ports_name()
        {
            return Ports_name.Distinct().ToList();
        }

        /// <summary>
        /// Similar to Get_available_ports, but each time it tries to connect to blocked ports.
        /// </summary>
        public override List<string> Get_available_port_names()
        {
            List<string> checked_ports = Check_for_available_ports(Locked_comports);
            if (checked_ports.Count > 0)
            {
                foreach (var port in checked_ports)
                {
                    Locked_comports.Remove(port);
                    Ports_name.Add(port);
                }
            }
            return Ports_name.Distinct().ToList();
        }

        /// <summary>
        /// Add a newly blocked comport and update Comports_name.
        /// </summary>
        public override void Add_new_locked_comport(string comport_name)
        {
            if (!Locked_comports.Contains(comport_name))
            {
                Locked_comports.Add(comport_name);
            }
            if (Ports_name.Contains(comport_name))
            {
                Ports_name.Remove(comport_name);
                // Broadcast the event to make sure the UI is updated.
                Manager.Publish(new ServerSettingEvent(null) { Server_com_ports = ports_name });
            }
        }

        /// <summary>
        /// This function handles the incoming data.
        /// </summary>
        public virtual void Incoming_Handler(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort sp = sender as SerialPort;
                while (sp.IsOpen && sp.BytesToRead > 0)
                {
                    Incomming_buffer[Receive_buffer_cyclic_index] = (byte)sp.ReadByte();
                    Receive_buffer_cyclic_index = (Receive_buffer_cyclic_index + 1) % COM_INCOMING_BUFFER_BYTES_NUMBER_MAX;
                    if (!Software_programmer_mode) Incoming_byte_auto_reset_event.Set(); else Incoming_byte_software_programmer_auto_reset_event.Set();
                }    
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex);
            }
        }

        /// <summary>
        /// Attempt to Open() if necessary (if port not open, but  COM port != NONE).
        /// </summary>
        public override bool Try_open()
        {
            if (Is_open()) return true;                           // The port is already open...
            else if (Serial_port.PortName != "None")    // Current com port is not NONE...
            {
                return Open(MAX_CONNECTION_RETRY);                     // Try to open the com port...
            }
            else return false;
        }//End of Try_open.

        /// <summary>
        /// Opens the Comport.
        /// </summary>
        public override bool Open(int max_connection_retry = MAX_CONNECTION_RETRY, bool send_wakeup_byte = false)
        {
            if (Serial_port.IsOpen) return true;

            for (int attempt_counter = 0; attempt_counter < max_connection_retry; attempt_counter++)
            {
                try
                {
                    // Check that the port can be connected to.
                    if (!SerialPort.GetPortNames().Any(port => port == Serial_port.PortName)) return false;

                    Serial_port.Open();
                    if (send_wakeup_byte) Serial_port.Write(new byte[] { 0x00 }, 0, 1);
                    if (Type.GetType("Mono.Runtime") != null && mono_reader == null)
                    {
                        mono_reader = new Thread(Mono_read_loop) { IsBackground = true };
                        mono_reader.Start();
                    }
                    return Serial_port.IsOpen;

                }
                catch (Exception ex)
                {
                    Manager.Catch_exception(ex);
                    continue;
                }
            }
            return false;
        }//End of Open.

        /// <summary>
        /// Mono only: polls the port and calls Incoming_Handler as DataReceived would.
        /// </summary>
        private void Mono_read_loop()
        {
            while (true)
            {
                try
                {
                    if (Serial_port.IsOpen && Serial_port.BytesToRead > 0) Incoming_Handler(Serial_port, null);
                    else Thread.Sleep(2);
                }
                catch (Exception)
                {
                    Thread.Sleep(2);
                }
            }
        }

        /// <summary>
        /// Closes the Comport.
        /// </summary>
        public override bool Close([CallerMemberName]string caller_name = null)
        {
            if (!Serial_port.IsOpen) return true;

            try
            {
                if (Serial_port.PortName != "None")
                {
                    Serial_port.DiscardInBuffer();
                    Serial_port.Close();
                    if (!Serial_port.IsOpen) return true;
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex);
            }
            return false;
        }//End of Close.

        /// <summary>
        /// Update the port name (close the port if it is opened).
        /// </summary>
        /// <param name="port_name"> New port name to assign to the comport. </param>
        public override void Update_port_name(string port_name)
        {
            if (Serial_port.IsOpen)
            {
                Close("Update_port_name");
                Serial_port.PortName = port_name;
                Open(MAX_CONNECTION_RETRY);
            }
            else
            {
                Serial_port.PortName = port_name;
            }
        }

        /// <summary>
        /// Update the baudrate (close the port if it is opened).
        /// </summary>
        /// <param name="baudrate"> New baudrate value to assign to the comport. </param>
        public override void Update_port_baudrate(int baudrate)
        {
            if (Serial_port.IsOpen)
            {
                Close("Update_port_baudrate");
                Serial_port.BaudRate = baudrate;
                Open(MAX_CONNECTION_RETRY);
            }
            else
            {
                Serial_port.BaudRate = baudrate;
            }
        }

        /// <summary>
        /// Update the port name and baudrate with respect to the device and robot types.
        /// </summary>
        /// <param name="port_name"> New port name to assign to the comport. </param>
        /// <param name="device_type"> Device type is used to select the corresponding baudrate.</param>
        /// <param name="robot_type"> Robot type is only used if the device type is set to verion 2.0 and it specifies the corresponding
        ///                                         baudrate. </param>
        public override bool Update_port_parameters(string port_name, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type)
        {
            switch(device_type)
            {
                case GlobalVariables.DeviceType.Version_2_0:
                    switch (robot_type)
                    {
                        case GlobalVariables.RobotType.None:
                        case GlobalVariables.RobotType.Version_1_0:
                            return Update_port_parameters(port_name, 19200);

                        case GlobalVariables.RobotType.Version_2_0:
                        case GlobalVariables.RobotType.Version_2_1:
                        case GlobalVariables.RobotType.New_Version_1_0:
                            return Update_port_parameters(port_name, 57600);
                    }

                    break;

                case GlobalVariables.DeviceType.Version_1_0:
                case GlobalVariables.DeviceType.Reduced_interface:
                case GlobalVariables.DeviceType.Robot:
                case GlobalVariables.DeviceType.Ate:
                case GlobalVariables.DeviceType.Docking_station:
                case GlobalVariables.DeviceType.Mulitimeter:
                    return Update_port_parameters(port_name, 57600);
            }

            return false;
        }

        /// <summary>
        /// Update the port name and baudrate without using the device and robot type.
        /// </summary>
        /// <param name="port_name"> New port name to assign to the comport. </param>
        /// <param name="baud_rate"> New baudrate value to assign to the comport. </param>
        public override bool Update_port_parameters(string port_name, int baud_rate)
        {
            try
            { 
                if (port_name != Serial_port.PortName || baud_rate != Serial_port.BaudRate)
                {
                    Serial_port.PortName = port_name;
                    Serial_port.BaudRate = baud_rate;
                    return true;
                }
                return false;
            }
            catch(Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Write bytes to the opened Comport.
        /// </summary>
        public override bool Write(byte[] packet_to_send, int offset, int count)
        {
            try
            {
                if (!Is_open()) return false;
                Serial_port.Write(packet_to_send, offset, count);                
                return true;
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex);
                return false;
            }
        }//End of Write.

        /// <summary>
        /// Check if the comport is opened.
        /// </summary>
        public override bool Is_open()
        {
            if (Serial_port != null) return Serial_port.IsOpen;
            return false;
        }

        /// <summary>
        /// Check if the buffer is empty.
        /// </summary>
        public override bool Is_buffer_empty()
        {
            if (Serial_port.IsOpen)
            {
                return Serial_port.BytesToRead <= 0;
            }
            return true;
        }

        /// <summary>
        /// Read all the data in the buffer.
        /// </summary>
        public override byte[] Read_all()
        {
            var read_all_playloader_timer = new Stopwatch();
            byte[] received_bytes = new byte[COM_INCOMING_BUFFER_BYTES_NUMBER_MAX];
            int read_all_playloader_wait_timeout_ms = 2000;
            int i = 0;
            int bytes_length = 0;
            read_all_playloader_timer.Start();
            while ((Serial_port.BytesToRead > 0) && (read_all_playloader_timer.ElapsedMilliseconds < read_all_playloader_wait_timeout_ms))
            {
                bytes_length = Serial_port.BytesToRead;
                Serial_port.Read(received_bytes, i, bytes_length);
                i += bytes_length;
            }
            read_all_playloader_timer.Restart();
            read_all_playloader_timer.Stop();
            return received_bytes;
        }

        /// <summary>
        /// Read single Byte.
        /// </summary>
        public override byte Read_byte()
        {
            return Byte.Parse(Serial_port.ReadByte().ToString());
        }

        /// <summary>
        /// Discard the data in the in_buffer.
        /// </summary>
        public override void Discard_in_buffer()
        {
            if (Serial_port.IsOpen)
            {
                Serial_port.DiscardInBuffer();
            }
        }

        /// <summary>
        /// Discard the data in the out_buffer.
        /// </summary>
        public void Discard_out_buffer()
        {
            if (Serial_port.IsOpen)
            {
                Serial_port.DiscardOutBuffer();
            }
        }

        /// <summary>
        /// Returns the baud rate value.
        /// </summary>
        /// <returns> Returns the baud rate of the comport. </returns>
        public int Baud_rate()
        {
            return Serial_port.BaudRate;
        }

        /// <summary>
        /// Get the number of bytes to read.
        /// </summary>
        public override int Bytes_to_read()
        {
            return Serial_port.BytesToRead;
        }

        /// <summary>
        /// Read until a new line.
        /// </summary>
        public string Read_line()
        {
            return Serial_port.ReadLine();
        }

        /// <summary>
        /// Enable or disable the RTS pin.
        /// </summary>
        public void Rts_enable(bool status)
        {
            Serial_port.RtsEnable = status;
        }

        /// <summary>
        /// Enable or disable the DTR pin.
        /// </summary>
        public override void Dtr_enable(bool status)
        {
            Serial_port.DtrEnable = status;
        }

        #endregion
    }//End of Port class
}
