/*
 * Serial link to a Bluetooth bridge, driven by ASCII commands that start with "$". While
 * Search_enable is set, incoming text is parsed for robot names instead of being handed to the
 * base handler. Scan clears the list, sets the flag, opens the port, sends the scan command and
 * blocks for five seconds while the serial data handler fills the list, then returns it. Connect
 * clears the flag so later data takes the base path again.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Server
{
    public class BLE : ComPort
    {
        public const string BLE_JAVASCRIPT_BAT_FILE = "C:/RenbeLio/Robotools/Project/Files/Robotools Ble/synodor_ble_service.bat";
        public const string BLE_FIXED_COMPORT = "COM101";
        public bool Search_enable;
        /// <summary>
        /// Filled by Incoming_Handler during a scan and returned by Scan as the same instance.
        /// </summary>
        public List<string> Robot_ble_list;
        public BLE(AutoResetEvent incoming_byte_auto_reset_event) : base(incoming_byte_auto_reset_event)
        {
            Robot_ble_list = new List<string>();
            Search_enable = false;
        }

        public override void Incoming_Handler(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                if (Search_enable)
                {
                    SerialPort sp = sender as SerialPort;
                    string indata = sp.ReadExisting();
                    var split= indata.Split(new char[] { ',' }).ToList();
                    foreach(string data in split)
                    {
                        try
                        {
                            // Takes six characters from the first "Mo", so "12,Mo1234x" yields
                            // "Mo1234"; a piece without "Mo", or with under six characters after
                            // it, throws and the inner catch skips just that piece.
                            string robot_name = data.Substring(data.IndexOf("Mo"), 6);
                            // Skips names already listed and names containing "??".
                            if (robot_name != null && !Robot_ble_list.Contains(robot_name) && !robot_name.Contains("??"))
                            {
                                Robot_ble_list.Add(robot_name);
                            }
                        }
                        catch(Exception) { }
                    }
                    Robot_ble_list = Robot_ble_list.Distinct().ToList();
                }
                else
                {
                    base.Incoming_Handler(sender, e);
                }
            }
            catch(Exception ex)
            {
                Manager.Catch_exception(ex, "Incoming_Handler");
            }
        }

        public List<string> Scan()
        {
            try
            {
                this.Robot_ble_list = new List<string>();
                this.Search_enable = true;
                // The buffer is one byte longer than "$SCAN", so the sixth byte sent stays zero.
                byte[] buffer = new byte[6];
                System.Text.Encoding.ASCII.GetBytes("$SCAN", 0, 5, buffer, 0);
                Try_open();
                Write(buffer, 0, 6);
                // The flag stays set after this wait, so the handler can keep adding names to the
                // returned list until Connect runs.
                Thread.Sleep(5000);
            }
            catch(Exception ex)
            {
                Manager.Catch_exception(ex, "Scan");
            }
            // On an exception this still returns whatever names were gathered, possibly none.
            return this.Robot_ble_list;
        }

        public override void Connect(string robot_name)
        {
            this.Search_enable = false;
            // Sends "$CONNECT" followed by a space and the robot name.
            byte[] data = System.Text.Encoding.ASCII.GetBytes("$CONNECT " + robot_name);
            Write(data, 0, data.Length);
            Thread.Sleep(50);
        }

        public void Disconnect()
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes("$DISCONNECT");
            Write(data, 0, data.Length);
        }

        public void Terminate()
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes("$TERMINATE");
            Write(data, 0, data.Length);
        }


    }
}
