/*
 * Static entry points that let the server fetch robot history, send commands to docking-station
 * and ATE devices, and prepare BLE tooling on the machine. Each device wrapper first checks that
 * its shared API object (Docking_station_api or Ate_api) is set and returns false when it is null;
 * otherwise it forwards the call. Several wrappers also publish a DeviceResponseEvent carrying
 * that API's Response_info when the call succeeds. History retrieval picks an API subclass by
 * robot type, runs its queries in a fixed order and publishes one RobotHistoryEvent. Driver
 * installation starts a WMI device-change watcher on a worker thread and pipes an installer
 * command into a hidden shell; the watcher's handlers persist a settings flag, and an exception
 * clears it.
 */
namespace Server
{
    using Events;
    using Google.Protobuf;
    using Newtonsoft.Json;
    using Server.API;
    using Server.Properties;
    using System;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.IO.Ports;
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Security.Authentication;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Windows.Forms;

    public static partial class Manager
    {
        #region Data history

        /// <summary>
        /// Builds the history for one robot and publishes a RobotHistoryEvent whose bool tells
        /// subscribers whether data was collected (true) or the type has no history support
        /// (false). If anything throws, the error goes to Catch_exception and no event is
        /// published.
        /// </summary>
        public static void Get_history_data(string robot_serial_number, GlobalVariables.RobotType robot_type)
        {
            try
            {
                Add_line_to_log_file("Get_history_data", "robot_serial_number = " + robot_serial_number + ", Robot Type = " + robot_type.ToString());
                Data_History.DataHistoryAPI data_history;

                // RS, RC and RK each get their own subclass. RT and any other type publish an
                // empty base DataHistoryAPI marked false and return before any query runs.
                if (robot_type == GlobalVariables.RobotType.RS_robot)
                    data_history = new Data_History.RsDataHistoryAPI(robot_serial_number);
                else if (robot_type == GlobalVariables.RobotType.RC_robot)
                    data_history = new Data_History.RcDataHistoryAPI(robot_serial_number);
                else if (robot_type == GlobalVariables.RobotType.RK_robot)
                    data_history = new Data_History.RkDataHistoryAPI(robot_serial_number);
                else if (robot_type == GlobalVariables.RobotType.RT_robot)
                {
                    Publish(new RobotHistoryEvent(new Data_History.DataHistoryAPI(robot_serial_number), false));
                    return;
                }
                else
                {
                    Publish(new RobotHistoryEvent(new Data_History.DataHistoryAPI(robot_serial_number), false));
                    return;
                }


                // All five queries run before the log line below reads History_parameters.Count,
                // so the logged count is taken after every query has finished.
                data_history.Get_departure_disable_reasons();
                data_history.Get_near_wire_end_reasons();
                data_history.Get_stop_reasons();
                data_history.Get_zones_area();
                data_history.Get_robot_operations();

                Add_line_to_log_file("Get_history_data", "Finished, " + data_history.History_parameters.Count + " Operations");

                Publish(new RobotHistoryEvent(data_history, true));
            }
            catch (Exception err) { Catch_exception(err, "Get_history_data"); }
        }

        #endregion

        #region Docking station api functions

        /// <summary>
        /// Returns false without publishing when no docking-station API is set. On success it
        /// publishes that API's Response_info tagged as a docking-station response.
        /// </summary>
        public static bool Get_docking_station_parameters()
        {
            if (Docking_station_api == null) return false;
            bool res = false;
            res = Docking_station_api.Get_docking_station_parameters();

            if (res) Publish(new DeviceResponseEvent(Docking_station_api.Response_info, GlobalVariables.DeviceType.Docking_station));
            return res;
        }

        /// <summary>
        /// Unlike the parameter query above, this publishes no event; the caller only gets the bool
        /// result.
        /// </summary>
        public static bool Docking_station_Set_signal_type(DockingStationAPI.WireSignalType wires_signal)
        {
            if (Docking_station_api == null) return false;
            return Docking_station_api.Set_signal_type(wires_signal);
        }

        #endregion

        #region Ate api functions

        /// <summary>
        /// When the last two arguments are omitted, the call uses one-ohm wire and open=true.
        /// </summary>
        public static bool Set_garden_parameters(AteAPI.GardenType garden_type, AteAPI.GardenLength garden_length, AteAPI.WireThickness wire_thicknes = AteAPI.WireThickness.One_ohm, bool open = true)
        {
            if (Ate_api == null) return false;
            return Ate_api.Ate_config_garden(garden_type, garden_length, wire_thicknes, open);
        }

        /// <summary>
        /// Directions and PWM values are cast to byte, so a PWM outside 0-255 wraps instead of
        /// failing; for example, 300 becomes 44. The method returns true whenever the ATE API
        /// exists, whatever the drive call does.
        /// </summary>
        public static bool Motor_parameters(AteAPI.MotorDirection Motor_left_direction, AteAPI.MotorDirection motor_right_direction, int Left_pwm, int Right_pwm)
        {
            if (Ate_api == null) return false;
            Ate_api.Drive_motors_enable((byte)Motor_left_direction, (byte)motor_right_direction, (byte)Left_pwm, (byte)Right_pwm);

            return true;
        }

        public static bool Led_state(int bit_map, bool state)
        {
            if (Ate_api == null) return false;
            return Ate_api.Open_leds(bit_map, state);
        }

        public static bool Garden_dirct(bool state)
        {
            if (Ate_api == null) return false;
            return Ate_api.capsize_garden(state);
        }

        /// <summary>
        /// Uses the same pattern as the docking-station query: Response_info is published, tagged
        /// as ATE, only when the query succeeds.
        /// </summary>
        public static bool Get_ate_parameter()
        {
            if (Ate_api == null) return false;
            bool res = false;
            res = Ate_api.Get_ate_parameters();

            if (res) Publish(new DeviceResponseEvent(Ate_api.Response_info, GlobalVariables.DeviceType.Ate));

            return res;
        }

        /// <summary>
        /// The switch wrappers below share one shape: a null check, the forwarded call, an ATE
        /// response published on success, and the forwarded result returned.
        /// </summary>
        public static bool Switch_pneumatic_pistons(AteAPI.PneumaticPistons Pneumatic_piston, bool open)
        {
            if (Ate_api == null) return false;
            bool res = false;
            res = Ate_api.Switch_pneumatic_pistons(Pneumatic_piston, open);

            if (res) Publish(new DeviceResponseEvent(Ate_api.Response_info, GlobalVariables.DeviceType.Ate));
            return res;
        }

        public static bool Switch_high_amper_relay(AteAPI.HighAmperRelays high_amper_relay, bool open)
        {
            if (Ate_api == null) return false;
            bool res = false;
            res = Ate_api.Switch_high_amper_relays(high_amper_relay, open);

            if (res) Publish(new DeviceResponseEvent(Ate_api.Response_info, GlobalVariables.DeviceType.Ate));
            return res;
        }

        public static bool Switch_output_relay(AteAPI.OutputRealys output_relay, bool open)
        {
            if (Ate_api == null) return false;
            bool res = false;
            res = Ate_api.Switch_high_amper_relays(output_relay, open);

            if (res) Publish(new DeviceResponseEvent(Ate_api.Response_info, GlobalVariables.DeviceType.Ate));
            return res;
        }

        #endregion

        /// <summary>
        /// Kills every running process with this exact name. If one Kill throws, the remaining
        /// processes are skipped and the error goes to Catch_exception.
        /// </summary>
        public static void Kill_ble_java_script_process()
        {
            try
            {
                Process[] robotools_js_ble_process = Process.GetProcessesByName("RobotoolsJavaScriptBle");

                foreach (Process process in robotools_js_ble_process)
                {
                    process.Kill();
                }
            }
            catch (Exception err) { Catch_exception(err, "Kill BLE Process Failed"); }
        }

        #region Installe ble previews function

        /// <summary>
        /// Sets the in-memory Ble_dongle_driver_install field first. The persisted com0com flag is
        /// set true by Install_com0com_event when Windows reports a device change, and set false if
        /// any step here throws.
        /// </summary>
        public static void Install_com0com_driver()
        {
            try
            {
                Ble_dongle_driver_install = true;
                Thread com0com_thread = new Thread(delegate (object o)
                {
                    // The watcher's query matches any device change, not only the new ports, and
                    // each event it raises sets the install flag again.
                    ManagementEventWatcher watcher = new ManagementEventWatcher("Select * from Win32_DeviceChangeEvent");
                    watcher.EventArrived += new EventArrivedEventHandler(Install_com0com_event);
                    watcher.Start();

                });

                com0com_thread.Start();
                Process cmd_process = new Process();
                cmd_process.StartInfo.FileName = "cmd.exe";
                cmd_process.StartInfo.WorkingDirectory = @"C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble\\com0com";
                cmd_process.StartInfo.RedirectStandardInput = true;
                cmd_process.StartInfo.RedirectStandardOutput = true;
                cmd_process.StartInfo.CreateNoWindow = true;
                cmd_process.StartInfo.UseShellExecute = false;
                cmd_process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                cmd_process.Start();
                // Asks the installer to silently create the COM101/COM102 port pair. The command
                // goes to the shell's standard input, which is then closed. Nothing here waits for
                // the installer to finish before the process handle is closed and the watcher
                // thread is aborted.
                cmd_process.StandardInput.WriteLine(@"""C:\RenbeLio\Robotools\Project\Files\Robotools Ble\com0com\setupc.exe"" --silent install PortName=COM101 PortName=COM102");
                cmd_process.StandardInput.Flush();
                cmd_process.StandardInput.Close();
                cmd_process.Close();
                com0com_thread.Abort();
            }
            catch (Exception err) { Set_Com0com_driver_install_flag(false); Catch_exception(err, "Install_com0com_driver"); }

        }

        /// <summary>
        /// Follows the same sequence as the installer above. Here Install_ble_driver_event sets the
        /// dongle flag, and an exception clears it.
        /// </summary>
        public static void Install_ble_dongle_driver()
        {
            try
            {
                Thread ble_setup_thread = new Thread(delegate (object o)
                {
                    ManagementEventWatcher watcher = new ManagementEventWatcher("Select * from Win32_DeviceChangeEvent");
                    watcher.EventArrived += new EventArrivedEventHandler(Install_ble_driver_event);
                    watcher.Start();

                });

                ble_setup_thread.Start();
                Process cmd_process = new Process();
                cmd_process.StartInfo.FileName = "cmd.exe";
                cmd_process.StartInfo.RedirectStandardInput = true;
                cmd_process.StartInfo.RedirectStandardOutput = true;
                cmd_process.StartInfo.CreateNoWindow = true;
                cmd_process.StartInfo.UseShellExecute = false;
                cmd_process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                cmd_process.Start();
                cmd_process.StandardInput.WriteLine(@"""C:\RenbeLio\Robotools\Project\Files\Robotools Ble\USBDriver\USBdriver.exe");
                cmd_process.StandardInput.Flush();
                cmd_process.StandardInput.Close();
                cmd_process.Close();
                ble_setup_thread.Abort();
            }
            catch (Exception err) { Set_ble_dongle_driver_flag(false); Catch_exception(err, "Install_ble_dongle_driver"); }
        }

        /// <summary>
        /// Returns false without extracting when the target folder does not exist. It returns true
        /// after extraction and false if extraction throws.
        /// </summary>
        public static bool Extract_ble_zip()
        {
            try
            {
                if (Directory.Exists("C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble\\"))
                {
                    Extract_zip_file("C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble V2.zip", "C:\\RenbeLio\\Robotools\\Project\\Files\\Robotools Ble\\");
                }
                else return false;
            }
            catch (Exception err) { Catch_exception(err, "Extract_ble_zip"); return false; }

            return true;
        }

        /// <summary>
        /// Runs on the WMI watcher's callback for every device-change event while the watcher is
        /// active.
        /// </summary>
        private static void Install_com0com_event(object sender, EventArrivedEventArgs e)
        {
            Set_Com0com_driver_install_flag(true);
        }

        private static void Install_ble_driver_event(object sender, EventArrivedEventArgs e)
        {
            Set_ble_dongle_driver_flag(true);
        }

        /// <summary>
        /// Writes the flag and saves it to the application settings, then calls Upgrade after Save.
        /// The dongle setter below does the same for its own flag.
        /// </summary>
        public static void Set_Com0com_driver_install_flag(bool enable)
        {
            Settings.Default.Com0com_driver_install = enable;
            Settings.Default.Save();
            Settings.Default.Upgrade();
        }

        public static void Set_ble_dongle_driver_flag(bool enable)
        {
            Settings.Default.Ble_dongle_driver_install = enable;
            Settings.Default.Save();
            Settings.Default.Upgrade();
        }


        #endregion
    }
}
