using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;

namespace Server.Properties
{
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; }
        public StringCollection Last_used_com_ports { get; set; }
        public bool Com0com_driver_install { get; set; }
        public bool Ble_dongle_driver_install { get; set; }
        public string update_version_baud_rate { get; set; }
        public string Dealer_logo_image_path { get; set; }
        public int Remote_access_session_id { get; set; }
        public string Remote_access_staion_name { get; set; }
        public string Remote_access_robot_serial_number { get; set; }
        public bool Enable_excel_file { get; set; }
        public bool debug_auto_start_enable { get; set; }
        public bool Robot_sleep_mode_enable { get; set; }
        public bool Debug_window_show_params { get; set; }
        public bool Debug_window_show_raw_data { get; set; }
        public bool Debug_window_show_selection { get; set; }
        public bool Debug_window_show_graph { get; set; }
        public int Selected_language { get; set; }
        public int User_connection_type { get; set; }
        public bool distance_format_feet { get; set; }
        public bool time_format_twelve_hours { get; set; }
        public string Traslation_jason { get; set; }
    }
}
