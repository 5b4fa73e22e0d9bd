using System.Collections.Specialized;
using System.Configuration;

namespace Server.Properties
{
    // The application settings of the library: the user-scoped ones, and the account of the software version downloads.
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        public StringCollection Last_used_com_ports
        {
            get { return (StringCollection)this["Last_used_com_ports"]; }
            set { this["Last_used_com_ports"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Com0com_driver_install
        {
            get { return (bool)this["Com0com_driver_install"]; }
            set { this["Com0com_driver_install"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool Ble_dongle_driver_install
        {
            get { return (bool)this["Ble_dongle_driver_install"]; }
            set { this["Ble_dongle_driver_install"] = value; }
        }

        [UserScopedSetting]
        public string update_version_baud_rate
        {
            get { return (string)this["update_version_baud_rate"]; }
            set { this["update_version_baud_rate"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Dealer_logo_image_path
        {
            get { return (string)this["Dealer_logo_image_path"]; }
            set { this["Dealer_logo_image_path"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Remote_access_session_id
        {
            get { return (int)this["Remote_access_session_id"]; }
            set { this["Remote_access_session_id"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Remote_access_staion_name
        {
            get { return (string)this["Remote_access_staion_name"]; }
            set { this["Remote_access_staion_name"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Remote_access_robot_serial_number
        {
            get { return (string)this["Remote_access_robot_serial_number"]; }
            set { this["Remote_access_robot_serial_number"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Enable_excel_file
        {
            get { return (bool)this["Enable_excel_file"]; }
            set { this["Enable_excel_file"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool debug_auto_start_enable
        {
            get { return (bool)this["debug_auto_start_enable"]; }
            set { this["debug_auto_start_enable"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Robot_sleep_mode_enable
        {
            get { return (bool)this["Robot_sleep_mode_enable"]; }
            set { this["Robot_sleep_mode_enable"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Debug_window_show_params
        {
            get { return (bool)this["Debug_window_show_params"]; }
            set { this["Debug_window_show_params"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Debug_window_show_raw_data
        {
            get { return (bool)this["Debug_window_show_raw_data"]; }
            set { this["Debug_window_show_raw_data"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Debug_window_show_selection
        {
            get { return (bool)this["Debug_window_show_selection"]; }
            set { this["Debug_window_show_selection"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool Debug_window_show_graph
        {
            get { return (bool)this["Debug_window_show_graph"]; }
            set { this["Debug_window_show_graph"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int Selected_language
        {
            get { return (int)this["Selected_language"]; }
            set { this["Selected_language"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int User_connection_type
        {
            get { return (int)this["User_connection_type"]; }
            set { this["User_connection_type"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool distance_format_feet
        {
            get { return (bool)this["distance_format_feet"]; }
            set { this["distance_format_feet"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool time_format_twelve_hours
        {
            get { return (bool)this["time_format_twelve_hours"]; }
            set { this["time_format_twelve_hours"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Traslation_jason
        {
            get { return (string)this["Traslation_jason"]; }
            set { this["Traslation_jason"] = value; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("software_client")]
        public string Software_ftp_user_name
        {
            get { return (string)this["Software_ftp_user_name"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("teststation")]
        public string Software_ftp_password
        {
            get { return (string)this["Software_ftp_password"]; }
        }
    }
}
