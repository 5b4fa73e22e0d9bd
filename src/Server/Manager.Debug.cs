/*
 * Serves as the static entry point for robot service requests and debug logging. Parameter,
 * string, clock and bitmap requests are passed to Robot_api. Debug rows are appended to two
 * temporary text logs under Application_local_folder_path + "Temp\\", named after
 * Start_application_date_time. When Enable_excel_file is on, rows also go to a workbook held in
 * Debug_excel, Sheets_name and Debug_user_selection_table. Init_debug_excel_param must run before
 * Add_debug_row_to_excel. Save_debug_file stops debugging, moves the text log, waits for
 * Debug_selection_data_to_save to empty and then writes and releases the workbook.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Server.Events;

namespace Server
{
    public static partial class Manager
    {
        /// <summary>
        /// Returns the member names of the current model's BitNormalType enum, in the order
        /// Enum.GetValues gives them, which is by underlying value. A robot type without a case
        /// gives an empty list.
        /// </summary>
        public static List<string> Get_robot_bits(GlobalVariables.RobotType robot_type)
        {

            List<string> bit_list = new List<string>();
            switch (robot_type)
            {
                case GlobalVariables.RobotType.RS_robot:
                    foreach (RsAPI.BitNormalType type in Enum.GetValues(typeof(RsAPI.BitNormalType)))
                    {
                        bit_list.Add(type.ToString());
                    }
                    break;
                case GlobalVariables.RobotType.RC_robot:
                    foreach (RcAPI.BitNormalType type in Enum.GetValues(typeof(RcAPI.BitNormalType)))
                    {
                        bit_list.Add(type.ToString());
                    }
                    break;
                case GlobalVariables.RobotType.RX_robot:
                    foreach (RxAPI.BitNormalType type in Enum.GetValues(typeof(RxAPI.BitNormalType)))
                    {
                        bit_list.Add(type.ToString());
                    }
                    break;



                case GlobalVariables.RobotType.RT_robot:
                    foreach (RtAPI.BitNormalType type in Enum.GetValues(typeof(RtAPI.BitNormalType)))
                    {
                        bit_list.Add(type.ToString());
                    }
                    break;

                default:
                    break;
            }

            return bit_list;
        }

        public static bool Get_robot_debug_enable()
        {
            return Robot_get_debug_enable;
        }

        /// <summary>
        /// wait_for_ack and max_waiting_time are forwarded unchanged, and the result is whatever
        /// Robot_api reports for the write.
        /// </summary>
        public static bool Set_robot_eeprom_param(int param_id, uint param_value,bool wait_for_ack = false, int max_waiting_time = LONG_TIME_FOR_ROBOT_RESPONSE)
        {
            return Robot_api.Robot_set_eeprom_param(param_id, param_value, wait_for_ack, max_waiting_time);
        }

        /// <summary>
        /// After a successful write, the same id is requested back as a one-item range whose start
        /// and end are both eeprom_string_id. The return value reflects only the write, not that
        /// read-back.
        /// </summary>
        public static bool Set_robot_eeprom_string(int eeprom_string_id, string eeprom_string_value)
        {
            if (Robot_api.Robot_set_eeprom_string(eeprom_string_id, eeprom_string_value))
            {
                Get_robot_eeprom_strings(eeprom_string_id, eeprom_string_id, LONG_TIME_FOR_ROBOT_RESPONSE);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null date_time is passed through to Robot_api unchanged. For RC robots a fake
        /// stop/cancel button press follows, and its index is looked up by name in
        /// FakeButtonPressType and cast to byte.
        /// </summary>
        public static void Set_robot_date_time(DateTime? date_time = null)
        {
            Robot_api.Set_robot_date_time(date_time);
            // Fix for RC robot not recognizing Timestamp set properly by Monitor app
            if (Robot_info.Robot_type == GlobalVariables.RobotType.RC_robot)
            {
                // Waits 200 ms so the button press is not sent straight after the clock write.
                System.Threading.Thread.Sleep(200);
                Robot_fake_button_press((byte)Get_index_of_enum_value("FakeButtonPressType", "button_stop_cancel"));
            }
        }

        public static void Set_robot_debug_misc_bitmap(uint param_value)
        {
            Robot_api.Robot_set_debug_misc_bitmap(param_value);
        }


        /// <summary>
        /// A null argument leaves its setting untouched, so callers can change one setting, as
        /// Save_debug_file does with start_debug alone. start_debug is applied without the
        /// Robot_api null check that guards the three flags.
        /// </summary>
        public static void Set_debug_parameters(bool? start_debug = null,bool? add_debug_timestamp = null, bool? debug_selection_enable = null, bool? debug_graph_enable = null, bool clear_all = false)
        {
            if (start_debug != null)
                Robot_debug_enable(start_debug.Value);
            if (Robot_api != null && add_debug_timestamp != null)
                Robot_api.Add_timestamp = add_debug_timestamp.Value;

            if (Robot_api != null && debug_selection_enable != null)
                Robot_api.Debug_selection_enable = debug_selection_enable.Value;

            if (Robot_api != null && debug_graph_enable != null)
                Robot_api.Debug_graph_enable = debug_graph_enable.Value;

            if (clear_all)
            {
                // Only debug types of the current robot that still have a shown parameter are
                // selected. Clearing Show_param also keeps those parameters out of the user
                // selection table that Add_debug_row_to_excel fills.
                List<GlobalVariables.DebugInfoType> debug_info_type_list = GlobalVariables.Debug_info_Table.FindAll(current_debug_type => current_debug_type.Robot_type == Robot_info.Robot_type && current_debug_type.Debug_data.Where(x => x.Show_param).Count() != 0);
                foreach (GlobalVariables.DebugInfoType debug_info_type in debug_info_type_list)
                {
                    foreach (GlobalVariables.DebugInfoType.DebugParametersType param in debug_info_type.Debug_data.FindAll(current_param => current_param.Show_param == true))
                    {
                        param.Show_param = false;
                    }
                }

            }

            
        }

        /// <summary>
        /// start_with replaces the prefix filter. A flag is set only when the list is longer than
        /// index: with Count 3, index 2 is set and index 3 is ignored. is_enable must be given with
        /// index, because .Value throws InvalidOperationException on null. Any non-null clear_all,
        /// even false, resets both filters, and it runs last, so it overrides the other arguments
        /// in the same call.
        /// </summary>
        public static void Add_debug_raw_data_filter(string start_with = null,int? index = null, bool? is_enable = null, bool? clear_all = null)
        {
            if (start_with != null)
                Robot_api.Debug_Raw_data_filter = start_with;
            
            if (index != null && Robot_api.Debug_Raw_data_index_filter.Count() > index)
                Robot_api.Debug_Raw_data_index_filter[index.Value] = is_enable.Value;
            
            if (clear_all != null)
            {
                Robot_api.Debug_Raw_data_filter = string.Empty;
                Robot_api.Debug_Raw_data_index_filter = new List<bool>();
            }

            
        }

        /// <summary>
        /// Takes the first entry of the current robot with this Debug_id that has a parameter named
        /// param_name, and sets Show_param on the first such parameter only. If nothing matches,
        /// [0] throws, Catch_exception handles it and nothing changes.
        /// </summary>
        public static void Set_robot_gebug_parameter_visibility(int debug_type,string param_name, bool is_enable)
        {
            try
            {
                List<GlobalVariables.DebugInfoType> debug_type_list = GlobalVariables.Debug_info_Table.FindAll(current_debug_type => current_debug_type.Robot_type == Robot_info.Robot_type
                                                                                                                  && current_debug_type.Debug_id == debug_type);
                Server.GlobalVariables.DebugInfoType debug_type_row = debug_type_list.Where(current_row => current_row.Debug_data.Find(current_param => current_param.Name == param_name) != null).ToList()[0];
                debug_type_row.Debug_data.Find(current_param => current_param.Name == param_name).Show_param = is_enable;
            }
            catch (Exception ex)
            {
                Catch_exception(ex, "Set_robot_gebug_parameter_visibility");
            }
        }

        /// <summary>
        /// Eeprom_params_received is reset, then the request is sent, then the code waits up
        /// to LONG_TIME_FOR_ROBOT_RESPONSE. On a signal, the value is read from the shared
        /// RobotAPI.Requested_eeprom_param_value, logged and published under the parameter id found
        /// by name. On timeout it returns 0.
        /// </summary>
        public static uint Get_debug_bitmap()
        {
            uint param_value = 0;
            Robot_api.Eeprom_params_received.Reset();
            Get_robot_debug_misc_bitmap();
            if (Robot_api.Eeprom_params_received.WaitOne(LONG_TIME_FOR_ROBOT_RESPONSE))
            {
                param_value = (uint)RobotAPI.Requested_eeprom_param_value;

                Add_line_to_log_file("Get_debug_bitmap", param_value.ToString());

                Publish(new EepromParameterResponseEvent((short)Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP"), (Int32)param_value, "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP"));
            }
            else
            {
                Add_line_to_log_file("Get_debug_bitmap", "Debug Bitmap Not Found");
            }
            return param_value;
        }


        /// <summary>
        /// Queues the row for the background thread and wakes that thread through
        /// Robot_background_thread_pause_event when the spreadsheet is on. Save_debug_file loops
        /// until this list is empty.
        /// </summary>
        public static void Add_new_debug_line_to_excel_file(GlobalVariables.DebugInfoType debug_info)
        {
            if (debug_info != null && Debug_selection_data_to_save != null)
                Debug_selection_data_to_save.Add(debug_info);
            if (Enable_excel_file)
              Robot_background_thread_pause_event.Set();
        }

        /// <summary>
        /// Starts a fresh workbook after releasing any earlier one. Sheet "User Selection" is
        /// created first and its number is kept in Sheets_name, because Save_debug_file writes the
        /// selection table there. The selection table starts with only a Time Stamp column, and
        /// Excel_file_empty stays true until a row is added.
        /// </summary>
        public static void Init_debug_excel_param()
        {
            try
            {
                if (Enable_excel_file)
                {
                    Release_excel_file();
                    Debug_excel = new ExcelAPI();
                    Sheets_name = new Dictionary<string, int>();
                    Debug_selection_data_to_save = new List<GlobalVariables.DebugInfoType>();
                    int first_sheet = Debug_excel.Create_excel_application("User Selection");//create first page and save page number
                    Sheets_name.Add("User Selection", first_sheet);//add page name
                    
                    Debug_user_selection_table = new DataTable();
                    Debug_user_selection_table.Columns.Add("Time Stamp");
                    Excel_file_empty = true;
                }
                // Both temporary logs are deleted even when the spreadsheet is off. File.Delete
                // does not throw for a missing file, but a missing Temp folder throws, and
                // Catch_exception handles that.
                File.Delete(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt");//remove temporary logging file if exist 
                File.Delete(Application_local_folder_path + "Temp\\unfiltered_" + Start_application_date_time + ".txt");//remove temporary logging file if exist 
                
            }
            catch (Exception ex)
            {

                Catch_exception(ex, "Init_debug_excel_param");
            }
        }

        /// <summary>
        /// The workbook named "sheet1" only starts the application; the data is read from
        /// sheet_name of the file at file_path. On any exception no LanguageTableEvent is
        /// published.
        /// </summary>
        public static void Import_from_excel(string file_path,string sheet_name)
        {
            try
            {
                DataTable data_table = new DataTable();//creating new local DATATABLE object
                ExcelAPI excel_obj = new ExcelAPI();//creating new local EXCEL object
                int first_sheet = excel_obj.Create_excel_application("sheet1");//creating new WORKBOOK
                data_table = excel_obj.Get_sheet_data_to_data_table(file_path, sheet_name); //import wanted table to DATATABLE object
                excel_obj.Release_excel();//close EXCEL object
                Publish(new LanguageTableEvent(data_table));
            }
            catch (Exception ex)
            {
                Catch_exception(ex, "Import_from_excel");
            }


        }


        /// <summary>
        /// Returns false if any step throws and true once the file is saved and the workbook
        /// released.
        /// </summary>
        public static bool Export_to_excel(DataTable data_table, string sheet_name, string file_path, string file_name)
        {
            try
            {
                ExcelAPI excel_obj = new ExcelAPI();
                int first_sheet = excel_obj.Create_excel_application(sheet_name);
                excel_obj.Add_table(data_table, 1, sheet_name, true);
                excel_obj.Save_excel(file_path, file_name, true);
                excel_obj.Release_excel();
            }
            catch (Exception ex)
            {
                Catch_exception(ex, "Export_to_excel");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Debugging is stopped first, so no rows are appended to the temporary log while it is
        /// moved to file_path\file_name.txt. save_status collects the text result, then a
        /// spreadsheet line after a line break, and is published with the finish state.
        /// </summary>
        public static void Save_debug_file(string file_path, string file_name, bool override_file)
        {
            Set_debug_parameters(start_debug: false);

            string save_status = string.Empty;
            try
            {
                if (File.Exists(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt"))
                {
                    Move_File(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt", file_path + "\\" + file_name + ".txt", false);
                    save_status="Text File Saved";

                }
                else
                {
                    save_status += "There is no text file to save.";
                }

            }
            catch (Exception)
            {
                save_status="Error, Text File Not Saved";
            }
            // The workbook is written only if Add_debug_row_to_excel has added at least one row
            // since the last Init_debug_excel_param.
            if(Enable_excel_file && !Excel_file_empty)
            {

                // Waits, publishing a progress event with the remaining count on each pass, until
                // the queued rows have been taken from Debug_selection_data_to_save.
                while (Debug_selection_data_to_save.Count() != 0)
                {
                    Publish(new UpdateProgressBarEvent(GlobalVariables.ProcesState.in_process, double.NaN, "Left Rows: " + Debug_selection_data_to_save.Count().ToString()));
                }

                Debug_excel.Add_table(Debug_user_selection_table, Sheets_name["User Selection"], "User Selection");
                // The directory and file name come from the joined path: for file_path "C:\logs"
                // and file_name "run1", they are "C:\logs" and "run1".
                Debug_excel.Save_excel(Path.GetDirectoryName(file_path + "\\" + file_name), Path.GetFileName(file_path + "\\" + file_name), override_file);

                Debug_excel.Release_excel();

                save_status += Environment.NewLine + "Excel File Saved";
            }
            Publish(new UpdateProgressBarEvent(GlobalVariables.ProcesState.finish, double.NaN, save_status));

        }

        /// <summary>
        /// Excel_file_empty is reset only when a workbook exists, and the Debug_excel reference
        /// itself is kept.
        /// </summary>
        public static void Release_excel_file()
        {
                if (Debug_excel != null)
                {
                    Debug_excel.Release_excel();
                    Excel_file_empty = true;
                }
        }


        /// <summary>
        /// Flattens the parameter names of every matching entry for the current robot and debug
        /// type, in table order. Duplicate names are kept, and a null table gives an empty list.
        /// </summary>
        public static List<string> Get_robot_all_debug_parameters(int debug_type)
        {
            // select all parameters from "GlobalVariables.Debug_info_Table" (config table)
            if (GlobalVariables.Debug_info_Table != null)
                return GlobalVariables.Debug_info_Table.FindAll(selected_debug => selected_debug.Robot_type == Robot_info.Robot_type &&
                                                              selected_debug.Debug_id == debug_type).SelectMany(debug_data => debug_data.Debug_data.Select(names => names.Name)).ToList();
            else return new List<string>();
        }

        /// <summary>
        /// The header, with serial number and current time, is written only when the filtered log
        /// does not exist yet; the unfiltered log never gets one. Rows are appended as given, so
        /// each must carry its own line break. The header write is outside the try, so its
        /// exceptions reach the caller.
        /// </summary>
        public static void Add_debug_row_to_text_file(string row_data, string unfiltered_raw_data)
        {

            
            //creating temporary logging text file
            if (!File.Exists(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt"))
                File.AppendAllText(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt", "Robot S/N " + Robot_info.Robot_serial_number + Environment.NewLine + "Date " + DateTime.Now.ToString("d/M/yyyy HH:mm:ss") + Environment.NewLine + Environment.NewLine);


            //writing into temporary logging file text row that came from Robot
            try
            {
                File.AppendAllText(Application_local_folder_path + "Temp\\" + Start_application_date_time + ".txt", row_data);
                File.AppendAllText(Application_local_folder_path + "Temp\\unfiltered_" + Start_application_date_time + ".txt", unfiltered_raw_data);
            }
            catch (Exception ex)
            {
                Catch_exception(ex, "Add_debug_row_to_text_file");
            }

        }

        /// <summary>
        /// Needs Init_debug_excel_param to have run, so that Sheets_name, Debug_excel and
        /// Debug_user_selection_table exist. Any exception inside is caught and logged.
        /// </summary>
        public static void Add_debug_row_to_excel(GlobalVariables.DebugInfoType debug_info_type)
        {
            try
            {
                
                if (debug_info_type == null)
                    return;
                Excel_file_empty = false;
               //creating new sheet if debug page not exist yet
                List<string> row = new List<string>();
                List<string> user_selection_row = new List<string>();
                // One sheet per debug name and row number: Debug_name "Motor" with
                // Debug_row_number 2 gives sheet "Motor_2".
                string debug_unique_id = debug_info_type.Debug_name + "_" + debug_info_type.Debug_row_number;
                if (!Sheets_name.ContainsKey(debug_unique_id))
                {
                    // On the sheet's first use, a header row of Time Stamp and the parameter names
                    // is written, and row is then renewed for the data.
                    Sheets_name.Add(debug_unique_id, Debug_excel.Create_new_sheet(debug_unique_id));
                    row.Add("Time Stamp");
                    row.AddRange(debug_info_type.Debug_data.Select(param => param.Name));
                    Debug_excel.Add_row(Sheets_name[debug_unique_id], row);
                    row = new List<string>();
                }
  
                // Each call adds one data row: the time stamp, then every parameter value in
                // Debug_data order, whether shown or not.
                row.Add(debug_info_type.Time_stamp);
                foreach (GlobalVariables.DebugInfoType.DebugParametersType param in debug_info_type.Debug_data)
                {
                    row.Add(param.Value);
                    if (param.Show_param)
                    {
                        //check if same row already exist -> add value
                        if (Debug_user_selection_table.Rows.Count == 0 || Debug_user_selection_table.Rows[Debug_user_selection_table.Rows.Count - 1]["Time Stamp"].ToString() != debug_info_type.Time_stamp)
                        {
                            // When the table is empty or the last row's Time Stamp fails the !=
                            // test, a new row is started; otherwise the value is written into the
                            // last row. Columns are added the first time a parameter name is seen.
                            Debug_user_selection_table.Rows.Add();
                            Debug_user_selection_table.Rows[Debug_user_selection_table.Rows.Count - 1]["Time Stamp"] = debug_info_type.Time_stamp;
                        }

                        if (!Debug_user_selection_table.Columns.Contains(param.Name))
                            Debug_user_selection_table.Columns.Add(param.Name);
                        Debug_user_selection_table.Rows[Debug_user_selection_table.Rows.Count - 1][param.Name] = param.Value;
                    }
                }
                Debug_excel.Add_row(Sheets_name[debug_unique_id], row);

            }
            catch (Exception ex)
            {
                Catch_exception(ex, "Add_debug_row_to_excel");
            }
            
        }

        /// <summary>
        /// Keeps the four window flags in static fields and user settings, then saves them. Unlike
        /// Enable_debug_auto_start, no event is published.
        /// </summary>
        public static void Set_debug_window_view_configuration(bool debug_show_params_window, bool debug_show_raw_data_window, bool debug_show_selection_window, bool debug_show_graph_window)
        {
            

            Debug_show_params_window = debug_show_params_window;
            Debug_show_raw_data_window = debug_show_raw_data_window;
            Debug_show_selection_window = debug_show_selection_window;
            Debug_show_graph_window = debug_show_graph_window;

            Properties.Settings.Default.Debug_window_show_params = debug_show_params_window;
            Properties.Settings.Default.Debug_window_show_raw_data = debug_show_raw_data_window;
            Properties.Settings.Default.Debug_window_show_selection = debug_show_selection_window;
            Properties.Settings.Default.Debug_window_show_graph = debug_show_graph_window;
            Properties.Settings.Default.Save();
            Properties.Settings.Default.Upgrade();
        }

        /// <summary>
        /// Returns early when nothing changes, so an active workbook is not rebuilt. Enabling calls
        /// Init_debug_excel_param, which also deletes the current temporary text logs.
        /// </summary>
        public static void Enable_debug_excel_file(bool enable)
        {
            if (Enable_excel_file == enable)
                return;
            Enable_excel_file = enable;
            Properties.Settings.Default.Enable_excel_file = enable;
            Properties.Settings.Default.Save();
            Properties.Settings.Default.Upgrade();
            if (enable)
            {
                Init_debug_excel_param();
            }
            else
            {
                Release_excel_file();

            }
                
        }

        /// <summary>
        /// Publishes every display and debug flag with its current value, so listeners get the
        /// whole configuration and not just this change.
        /// </summary>
        public static void Enable_debug_auto_start(bool enable)
        {
            if (Debug_auto_start_enable == enable)
                return;
            Debug_auto_start_enable = enable;
            Properties.Settings.Default.debug_auto_start_enable = enable;
            Properties.Settings.Default.Save();
            Properties.Settings.Default.Upgrade();

            Publish(new DebugWindowConfigurationEvent(Debug_show_params_window, Debug_show_raw_data_window, Debug_show_selection_window, Debug_show_graph_window,Enable_excel_file,Debug_auto_start_enable,Robot_sleep_mode_enable));
        }

        /// <summary>
        /// Only stored and saved; no event is published.
        /// </summary>
        public static void Enable_robot_sleep_mode(bool enable)
        {
            if (Robot_sleep_mode_enable == enable)
                return;
            Robot_sleep_mode_enable = enable;

            Properties.Settings.Default.Robot_sleep_mode_enable = enable;
            Properties.Settings.Default.Save();
            Properties.Settings.Default.Upgrade();
        }

        /// <summary>
        /// items and counter are parallel, and counter[i] is the index in lines of items[i]. Read
        /// errors from File.ReadAllLines reach the caller.
        /// </summary>
        public static List<string> Serach_stop_operation(string file_path)
        {
            string[] lines = File.ReadAllLines(file_path);
            var items = lines.Where(l => l.Contains("auto oper stop 1:")).ToList();
            var counter = lines.Select((s, i) => new { Str = s, Index = i }).Where(x => x.Str.Contains("auto oper stop 1:")).Select(x => x.Index).ToList();
            for (int i = 0; i < items.Count(); i++)
            {
                // The check is case-sensitive and matches an uppercase T anywhere in the line.
                // Lines without one get the next line appended with no separator: "auto oper stop
                // 1: 5" at index 10 becomes the file name, a space, that text and then lines[11].
                if(items[i].Contains("T"))
                    items[i] = Path.GetFileName(file_path) + " " + items[i];
                else
                {
                    items[i] = Path.GetFileName(file_path) + " " + items[i] + lines[counter[i] + 1];
                }
            }
            return items;
        }
    }
}
