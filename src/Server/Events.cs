using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;

namespace Server.Events
{
    public class BaseEventArgs : EventArgs
    {
        public DateTime Publish_time { get; set; }
    }

    public class ServerSettingEvent : BaseEventArgs
    {
        public List<string> Server_com_ports;
        public ServerSettingEvent(DataTable data_table = null, List<GlobalVariables.SoftwareVerions> software_version_table = null, GlobalVariables.ConnectionType? connection_type = null, List<string> ble_devices = null)
        {
            Data_table = data_table;
            Software_version_table = software_version_table;
            Connection_type = connection_type;
            Ble_devices = ble_devices;
        }
        public DataTable Data_table;
        public List<GlobalVariables.SoftwareVerions> Software_version_table;
        public GlobalVariables.ConnectionType? Connection_type;
        public List<string> Ble_devices;
    }

    public class ServerPropertiesEvent : BaseEventArgs
    {
        public ServerPropertiesEvent(List<GlobalVariables.Test> tests, List<GlobalVariables.SoftwareVerions> software_versions, string server_address_or_message, bool? network_connection, bool work_offline, bool? in_progress = null, int? items_left = null, string message = null, bool? backup = null)
        {
            Tests = tests;
            Software_versions = software_versions;
            Server_address_or_message = server_address_or_message;
            Network_connection = network_connection;
            Work_offline = work_offline;
            In_progress = in_progress;
            Items_left = items_left;
            Message = message;
            Backup = backup;
        }
        public List<GlobalVariables.Test> Tests;
        public List<GlobalVariables.SoftwareVerions> Software_versions;
        public string Server_address_or_message;
        public bool? Network_connection;
        public bool Work_offline;
        public bool? In_progress;
        public int? Items_left;
        public string Message;
        public bool? Backup;
    }

    public class GeneralEvent : BaseEventArgs
    {
        public bool Send_rom_crc;
        public int? Rom_crc;
        public GeneralEvent(bool? success = null, bool? value_2 = null, bool? value_3 = null)
        {
            Success = success;
            Value_2 = value_2;
            Value_3 = value_3;
        }
        public bool? Success;
        public bool? Value_2;
        public bool? Value_3;
    }

    public class ConnectedRobotChangeEvent : BaseEventArgs
    {
        public ConnectedRobotChangeEvent(GlobalVariables.RobotType robot_type, GlobalVariables.ConnectionType connection_type)
        {
            Robot_type = robot_type;
            Connection_type = connection_type;
        }
        public GlobalVariables.RobotType Robot_type;
        public GlobalVariables.ConnectionType Connection_type;
    }

    public class EepromParameterResponseEvent : BaseEventArgs
    {
        public EepromParameterResponseEvent(short parameter_id, int parameter_value, string parameter_name)
        {
            Parameter_id = parameter_id;
            Parameter_value = parameter_value;
            Parameter_name = parameter_name;
        }
        public short Parameter_id;
        public int Parameter_value;
        public string Parameter_name;
    }

    public class EepromParametersResponseEvent : BaseEventArgs
    {
        public EepromParametersResponseEvent(List<GlobalVariables.ResponseInfoType> response_info, List<GlobalVariables.APIEepromParameterType> eeprom_param_values, bool all_received, bool robot_connected, bool clear)
        {
            Response_info = response_info;
            Eeprom_param_values = eeprom_param_values;
            All_received = all_received;
            Robot_connected = robot_connected;
            Clear = clear;
        }
        public List<GlobalVariables.ResponseInfoType> Response_info;
        public List<GlobalVariables.APIEepromParameterType> Eeprom_param_values;
        public bool All_received;
        public bool Robot_connected;
        public bool Clear;
    }

    public class EepromStringResponseEvent : BaseEventArgs
    {
        public EepromStringResponseEvent(List<GlobalVariables.ResponseInfoType> response_info, Dictionary<string, int> eeprom_string_dictionary, bool success)
        {
            Response_info = response_info;
            Eeprom_string_dictionary = eeprom_string_dictionary;
            Success = success;
        }
        public List<GlobalVariables.ResponseInfoType> Response_info;
        public Dictionary<string, int> Eeprom_string_dictionary;
        public bool Success;
    }

    public class RemoteAccessEvent : BaseEventArgs
    {
        public RemoteAccessEvent(bool is_open, string station_name, int session_id, string robot_serial_number, bool progress = false, string progress_message = null, int progress_total = 0, int progress_current = 0)
        {
            Is_open = is_open;
            Station_name = station_name;
            Session_id = session_id;
            Robot_serial_number = robot_serial_number;
            Progress = progress;
            Progress_message = progress_message;
            Progress_total = progress_total;
            Progress_current = progress_current;
        }
        public bool Is_open;
        public string Station_name;
        public int Session_id;
        public string Robot_serial_number;
        public bool Progress;
        public string Progress_message;
        public int Progress_total;
        public int Progress_current;
    }

    public class TelemetryResponseEvent : BaseEventArgs
    {
        public TelemetryResponseEvent(List<GlobalVariables.ResponseInfoType> response_info, Dictionary<string, int> telemetry_data_dictionary)
        {
            Response_info = response_info;
            Telemetry_data_dictionary = telemetry_data_dictionary;
        }
        public List<GlobalVariables.ResponseInfoType> Response_info;
        public Dictionary<string, int> Telemetry_data_dictionary;
    }

    public class AnalogDataResponseEvent : BaseEventArgs
    {
        public AnalogDataResponseEvent(List<GlobalVariables.ResponseInfoType> response_info, Dictionary<string, int> analog_data_dictionary)
        {
            Response_info = response_info;
            Analog_data_dictionary = analog_data_dictionary;
        }
        public List<GlobalVariables.ResponseInfoType> Response_info;
        public Dictionary<string, int> Analog_data_dictionary;
    }

    public class UpdateProgressBarEvent : BaseEventArgs
    {
        public UpdateProgressBarEvent(GlobalVariables.ProcesState state, double progress, string text = "")
        {
            State = state;
            Progress = progress;
            Text = text;
        }
        public GlobalVariables.ProcesState State;
        public double Progress;
        public string Text;
    }

    public class BurningResponseEvent : BaseEventArgs
    {
        public BurningResponseEvent(bool success, string message)
        {
            Success = success;
            Message = message;
        }
        public bool Success;
        public string Message;
    }

    public class LanguageTableEvent : BaseEventArgs
    {
        public LanguageTableEvent(DataTable translations, DataTable translate_users_table = null, List<GlobalVariables.RobotoolsTranslateUserType> translate_users = null, DataTable stop_reasons = null, DataTable departure_disable_reasons = null, DataTable robot_messages = null, DataTable edge_end_reasons = null, DataTable edge_near_wire_end_reasons = null, DataTable operation_stop_states = null, DataTable operation_stop_event_types = null)
        {
            Translations = translations;
            Translate_users_table = translate_users_table;
            Translate_users = translate_users;
            Stop_reasons = stop_reasons;
            Departure_disable_reasons = departure_disable_reasons;
            Robot_messages = robot_messages;
            Edge_end_reasons = edge_end_reasons;
            Edge_near_wire_end_reasons = edge_near_wire_end_reasons;
            Operation_stop_states = operation_stop_states;
            Operation_stop_event_types = operation_stop_event_types;
        }
        public DataTable Translations;
        public DataTable Translate_users_table;
        public List<GlobalVariables.RobotoolsTranslateUserType> Translate_users;
        public DataTable Stop_reasons;
        public DataTable Departure_disable_reasons;
        public DataTable Robot_messages;
        public DataTable Edge_end_reasons;
        public DataTable Edge_near_wire_end_reasons;
        public DataTable Operation_stop_states;
        public DataTable Operation_stop_event_types;
    }

    public class SelectedLanguageChangedEvent : BaseEventArgs
    {
        public SelectedLanguageChangedEvent(GlobalVariables.LanguagesType language)
        {
            Language = language;
        }
        public GlobalVariables.LanguagesType Language;
    }

    public class DebugWindowConfigurationEvent : BaseEventArgs
    {
        public DebugWindowConfigurationEvent(bool show_params, bool show_raw_data, bool show_selection, bool show_graph, bool enable_excel_file, bool debug_auto_start, bool robot_sleep_mode)
        {
            Show_params = show_params;
            Show_raw_data = show_raw_data;
            Show_selection = show_selection;
            Show_graph = show_graph;
            Enable_excel_file = enable_excel_file;
            Debug_auto_start = debug_auto_start;
            Robot_sleep_mode = robot_sleep_mode;
        }
        public bool Show_params;
        public bool Show_raw_data;
        public bool Show_selection;
        public bool Show_graph;
        public bool Enable_excel_file;
        public bool Debug_auto_start;
        public bool Robot_sleep_mode;
    }

    public class DebugFileAnalizeEvent : BaseEventArgs
    {
        public List<GlobalVariables.DateTimeStringPair> Undefined_debug_file_data;
        public List<GlobalVariables.DebugFileDataType> Standard_debug_file_data;
        public List<string> Fixed_debugs;
        public List<string> Unfixed_debugs;
        public TimeSpan auto_stop_time_span;
        public DebugFileAnalizeEvent()
        {
        }
    }

    public class DebugEvent : BaseEventArgs
    {
        public DebugEvent(string raw_data, string debug_text, DateTime time, bool is_text, List<GlobalVariables.DebugGraphParameterType> graph_parameters)
        {
            Raw_data = raw_data;
            Debug_text = debug_text;
            Time = time;
            Is_text = is_text;
            Graph_parameters = graph_parameters;
        }
        public string Raw_data;
        public string Debug_text;
        public DateTime Time;
        public bool Is_text;
        public List<GlobalVariables.DebugGraphParameterType> Graph_parameters;
    }


    public class ProductionTestsRepeatedEvent : BaseEventArgs
    {
        public ProductionTestsRepeatedEvent(bool result, string remark)
        {
            Result = result;
            Remark = remark;
        }
        public bool Result;
        public string Remark;
    }

    public class BackupDBEngineEvent : BaseEventArgs
    {
        public BackupDBEngineEvent(bool running)
        {
            Running = running;
        }
        public bool Running;
    }

    public class MainboardReplecementEvent : BaseEventArgs
    {
        public MainboardReplecementEvent(string message)
        {
            Message = message;
        }
        public string Message;
    }

    public class RomCrcTestEvent : BaseEventArgs
    {
        public RomCrcTestEvent(bool pass, int rom_crc, string message, bool is_connected)
        {
            Pass = pass;
            Rom_crc = rom_crc;
            Message = message;
            Is_connected = is_connected;
        }
        public bool Pass;
        public int Rom_crc;
        public string Message;
        public bool Is_connected;
    }

    public class CalibrationStateEvent : BaseEventArgs
    {
        public CalibrationStateEvent(Dictionary<int, bool> calibrations_state)
        {
            Calibrations_state = calibrations_state;
        }
        public Dictionary<int, bool> Calibrations_state;
    }

    public class RobotResponseEvent : BaseEventArgs
    {
        public RobotResponseEvent()
        {
        }
    }

    public class OperationLogResponseEvent : BaseEventArgs
    {
        public OperationLogResponseEvent(DataTable operation_events_log, DataTable battery_run_time_log)
        {
            Operation_events_log = operation_events_log;
            Battery_run_time_log = battery_run_time_log;
        }
        public DataTable Operation_events_log;
        public DataTable Battery_run_time_log;
    }

    public class LawnOptionsResponseEvent : BaseEventArgs
    {
        public LawnOptionsResponseEvent(DataTable lawn_options_table, GlobalVariables.LawnOptionsInfo lawn_options_info, GlobalVariables.LawnOptionsAlternativeInfo lawn_options_alternative_info)
        {
            Lawn_options_table = lawn_options_table;
            Lawn_options_info = lawn_options_info;
            Lawn_options_alternative_info = lawn_options_alternative_info;
        }
        public DataTable Lawn_options_table;
        public GlobalVariables.LawnOptionsInfo Lawn_options_info;
        public GlobalVariables.LawnOptionsAlternativeInfo Lawn_options_alternative_info;
    }

    public class RobotConfigurationEvent : BaseEventArgs
    {
        public RobotConfigurationEvent(GlobalVariables.RobotType robot_type, int robot_configuration)
        {
            Robot_type = robot_type;
            Robot_configuration = robot_configuration;
        }
        public GlobalVariables.RobotType Robot_type;
        public int Robot_configuration;
    }

    public class SoftwareUpdatesEvent : BaseEventArgs
    {
        public bool Have_update;
        public SoftwareUpdatesEvent(bool error, bool software_update, string error_message, string upgrade_version)
        {
            Error = error;
            Software_update = software_update;
            Have_update = software_update;
            Error_message = error_message;
            Upgrade_version = upgrade_version;
        }
        public bool Error;
        public bool Software_update;
        public string Error_message;
        public string Upgrade_version;
    }

    public class LoadSettingsResultEvent : BaseEventArgs
    {
        public LoadSettingsResultEvent(bool success)
        {
            Success = success;
        }
        public bool Success;
    }

    public class UserNotificationEvent : BaseEventArgs
    {
        public UserNotificationEvent(string notification, string robot_message, string system_failure, string stop_reason, bool clear, string action = "")
        {
            Notification = notification;
            Robot_message = robot_message;
            System_failure = system_failure;
            Stop_reason = stop_reason;
            Clear = clear;
            Action = action;
        }
        public string Notification;
        public string Robot_message;
        public string System_failure;
        public string Stop_reason;
        public bool Clear;
        public string Action;
    }

    public class UserMessageEvent : BaseEventArgs
    {
        public UserMessageEvent(string header, string message, string image_path)
        {
            Header = header;
            Message = message;
            Image_path = image_path;
        }
        public string Header;
        public string Message;
        public string Image_path;
    }

    public class SendFeedbackResponseEvent : BaseEventArgs
    {
        public SendFeedbackResponseEvent(bool success, string message)
        {
            Success = success;
            Message = message;
        }
        public bool Success;
        public string Message;
    }


    public class DeviceResponseEvent : BaseEventArgs
    {
        public DeviceResponseEvent(List<GlobalVariables.ResponseInfoType> response_info, GlobalVariables.DeviceType device_type)
        {
            Response_info = response_info;
            Device_type = device_type;
        }
        public List<GlobalVariables.ResponseInfoType> Response_info;
        public GlobalVariables.DeviceType Device_type;
    }

    public class SdCardEvent : BaseEventArgs
    {
        public SdCardEvent(GlobalVariables.SdCardCommand command, List<GlobalVariables.SdFileType> files, bool process_end, int id_or_count, string file_name, string content)
        {
            Command = command;
            Files = files;
            Process_end = process_end;
            Id_or_count = id_or_count;
            File_name = file_name;
            Content = content;
        }
        public GlobalVariables.SdCardCommand Command;
        public List<GlobalVariables.SdFileType> Files;
        public bool Process_end;
        public int Id_or_count;
        public string File_name;
        public string Content;
    }

    public class ProductionProcedureTestEvent : BaseEventArgs
    {
        public ProductionProcedureTestEvent(GlobalVariables.ProductionProcedures production_procedures)
        {
            Production_procedures = production_procedures;
        }
        public GlobalVariables.ProductionProcedures Production_procedures;
    }

    public class TestResultEvent : BaseEventArgs
    {
        public TestResultEvent(GlobalVariables.Test test, string message, string image_path, GlobalVariables.DialogsUserButton ok_button_text, GlobalVariables.DialogsUserButton cancel_button_text, bool flag_6, bool flag_7)
        {
            Test = test;
            Message = message;
            Image_path = image_path;
            Ok_button_text = ok_button_text;
            Cancel_button_text = cancel_button_text;
            Flag_6 = flag_6;
            Flag_7 = flag_7;
        }
        public GlobalVariables.Test Test;
        public string Message;
        public string Image_path;
        public GlobalVariables.DialogsUserButton Ok_button_text;
        public GlobalVariables.DialogsUserButton Cancel_button_text;
        public bool Flag_6;
        public bool Flag_7;
    }

    public class UpdateTestTreeEvent : BaseEventArgs
    {
        public UpdateTestTreeEvent(GlobalVariables.TestTreeType table_line, int loop_index, bool flag_3, bool show_in_tests, bool show_in_calibrations, bool command_end)
        {
            Table_line = table_line;
            Loop_index = loop_index;
            Flag_3 = flag_3;
            Show_in_tests = show_in_tests;
            Show_in_calibrations = show_in_calibrations;
            Command_end = command_end;
        }
        public GlobalVariables.TestTreeType Table_line;
        public int Loop_index;
        public bool Flag_3;
        public bool Show_in_tests;
        public bool Show_in_calibrations;
        public bool Command_end;
    }

    public class BitTestResultsEvent : BaseEventArgs
    {
        public List<string> Output_names;
        public List<string> Input_names;
        public List<string> Warnings_messages;
        public List<string> Errors_messages;
        public List<int> Output_values;
        public List<int> Input_values;
        public string Test_name;
        public bool Test_pass;
        public BitTestResultsEvent(List<string> list_1 = null, List<string> list_2 = null)
        {
            List_1 = list_1;
            List_2 = list_2;
        }
        public List<string> List_1;
        public List<string> List_2;
    }

    public class FactoryDefaultEvent : BaseEventArgs
    {
        public FactoryDefaultEvent(bool result, string result_string, RobotAPI.FactoryDefaultType factory_default_type, object sender)
        {
            Result = result;
            Result_string = result_string;
            Factory_default_type = factory_default_type;
            Sender = sender;
        }
        public bool Result;
        public string Result_string;
        public RobotAPI.FactoryDefaultType Factory_default_type;
        public object Sender;
    }

    public class RobotHistoryEvent : BaseEventArgs
    {
        public RobotHistoryEvent(Data_History.DataHistoryAPI data_history, bool success)
        {
            Data_history = data_history;
            Success = success;
        }
        public Data_History.DataHistoryAPI Data_history;
        public bool Success;
    }
}
