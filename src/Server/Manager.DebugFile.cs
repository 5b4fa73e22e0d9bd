/*
 * Loads a robot debug log, repairs the rows that lack a " T*" time marker, and publishes one
 * DebugFileAnalizeEvent that carries both the structured and the free-text data. Fix_sd_card_debug
 * must run before any time parsing, because the later ParseExact calls need every remaining row to
 * end in " T*HH:mm:ss:ff". After the repair, rows starting with "100 " are grouped by debug id,
 * row id and value column into time series, and all other rows are paired with their times. The
 * remaining methods pass robot commands to Robot_api and use shared state such as
 * Debug_info_Table, Stop_reasons, Robot_info and RobotState.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    public static partial class Manager
    {
        /// <summary>
        /// This function load debug from file after parsing the information
        /// </summary>
        public static void Load_debug_file(RobotType robot_type, string file_path = null,
            TimeSpan? time_span = null, int time_range = 5)
        {
            // With no path given, a file dialog asks the user for one. If the dialog is cancelled,
            // FileName stays empty, file_path stays null and the method does nothing.
            if (file_path is null)
            {
                OpenFileDialog dialog = new OpenFileDialog();

                // The dialog starts on the desktop folder, but only when that folder exists.
                string desktop_path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                DirectoryInfo di = new DirectoryInfo(desktop_path);
                if (di.Exists)
                {
                    dialog.InitialDirectory = desktop_path;
                }


                dialog.Filter = "Log files (*.txt)|*.txt|SD files (*.sd)|*.sd|All files (*.*)|*.*";
                dialog.ShowDialog();

                // The ShowDialog result is ignored, so an empty FileName is the only sign that the
                // dialog was cancelled.
                if (dialog.FileName != null && dialog.FileName != string.Empty)
                    file_path = dialog.FileName;
            }

            if (file_path != null)
            {
                DebugFileAnalizeEvent debug_analize_event = new DebugFileAnalizeEvent();
                List<DebugFileDataType> standard_debug_data = new List<DebugFileDataType>();
                List<DebugFileParamType> debug_file_parameters_structure = new List<DebugFileParamType>();

                // The default DateTime means "no log date known". Only Fix_sd_card_debug sets a
                // real date, and only when the log's second line starts with "Date ". Every later
                // date step tests against this default.
                DateTime date_time = new DateTime();
                // These are the header strings for this robot type. A row whose text before " T*"
                // equals one of them is left out of the free-text data.
                List<string> all_debud_headers = Debug_info_Table.Where(robot => robot.Robot_type == robot_type).
                                                        Select(debug => debug.Debug_string).Distinct().ToList();

                DebugFileDataType debug_file_data;
                DebugFileParamType parameter;
                DebugFileParamvaluesType deug_data;

                // Lines holding only whitespace are stripped and "\r\r\n" is collapsed to "\r\n"
                // before the text is split on Environment.NewLine. This way blank lines never
                // reach the repair step.
                List<string> log_data = Regex.Replace(File.ReadAllText(file_path), @"^\s+$[\r\n]*", string.Empty,
                    RegexOptions.Multiline).Replace("\r\r\n", "\r\n").Split(new[] { Environment.NewLine }, StringSplitOptions.None).ToList();

                // A row is unstamped when splitting on " T*" gives fewer than two parts. The
                // "Fixed Rows" caption takes index 0, which is why the repair loop starts at 1.
                List<string> fixed_debugs = log_data.FindAll(f => f.Split(new[] { " T*" }, StringSplitOptions.None).Count() < 2);
                List<string> unfixed_debugs = new List<string>();
                fixed_debugs.Insert(0, "Fixed Rows");
                unfixed_debugs.Add("Unfixed Rows");

                // This call edits log_data in place, may set date_time, collects rows it cannot
                // repair in unfixed_debugs, and appends " => result" to each entry of
                // fixed_debugs.
                Fix_sd_card_debug(ref fixed_debugs, ref log_data, ref date_time, ref unfixed_debugs);

                // Structured rows split on spaces as: token 0 is "100", token 1 is the debug id,
                // token 2 is the row number, and tokens 3 and on are the values.
                List<string> robot_info = log_data.Where(debug => debug.StartsWith("100 ")).ToList();

                // Except works as a set operation, so identical free-text lines collapse into one
                // before the empty and header rows are filtered out.
                List<string> robot_data = log_data.Except(robot_info).ToList().
                                            Where(debug => debug != string.Empty &&
                                                    !all_debud_headers.Any(header => debug != string.Empty &&
                                                    header == (debug.Contains(" T*") ? debug.Remove(debug.IndexOf(" T*")) : debug))).ToList();

                // Only a time is parsed, so each DateTime gets the current date until it is moved
                // onto date_time. A row without a valid " T*" stamp makes ParseExact throw.
                List<DateTime> debug_time = robot_data.Select(freestyle => DateTime.ParseExact(freestyle.Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None)).ToList();
                if (date_time != new DateTime())
                {
                    // With a time_span, only times strictly within time_range minutes of it are
                    // moved onto the log date. For example, with 10:00 and 5, the time 09:57 (597
                    // minutes, between 595 and 605) is moved, while 10:06 (606) keeps the current
                    // date.
                    if (time_span != null && time_span != new TimeSpan())
                    {
                        for (int i = 0; i < debug_time.Count; i++)
                        {
                            if (debug_time[i].TimeOfDay.TotalMinutes < time_span.Value.TotalMinutes + time_range &&
                                debug_time[i].TimeOfDay.TotalMinutes > time_span.Value.TotalMinutes - time_range)
                                debug_time[i] = date_time.Add(debug_time[i].TimeOfDay);
                        }
                    }                
                    else
                    {
                        for (int i = 0; i < debug_time.Count; i++)
                        {
                            debug_time[i] = date_time.Add(debug_time[i].TimeOfDay);
                        }
                    }
                    // A null time_span also passes this test, because a lifted comparison of null
                    // with a zero TimeSpan is unequal. Times left off the log date are then
                    // dropped, together with their messages.
                    if (time_span != new TimeSpan())
                    {
                        robot_data = robot_data.Where((debug, i) => debug_time[i].Date == date_time.Date).ToList();
                        debug_time.RemoveAll(x => x.Date != date_time.Date);
                    }
                }

                // Each free row keeps only its text before " T*". For "auto oper stop:" rows, the
                // text after "auto oper stop:" has its spaces removed and is parsed as a stop reason
                // id, so "auto oper stop: 12" looks up id 12. A match for this robot type is
                // replaced by its User_message. A row whose id is not a number is kept as it is.
                List<string> debug_number = robot_data.Select(p => p.Split(new[] { " T*" }, StringSplitOptions.None)[0])
                                    .Select(p => p.Contains("auto oper stop:") &&
                                            Stop_reasons != null &&
                                            Stop_reasons.Find(stop => stop.Robot_type == robot_type &&
                                            int.TryParse(p.Substring(p.IndexOf("auto oper stop:") + 15).Replace(" ", ""), out int id) && stop.Stop_reason_id == id) != null ?
                                            ("auto oper stop: " + Stop_reasons.Find(stop => stop.Robot_type == robot_type &&
                                            int.TryParse(p.Substring(p.IndexOf("auto oper stop:") + 15).Replace(" ", ""), out int id) && stop.Stop_reason_id == id).User_message) : p).ToList();

                // Times and messages are paired by position in the list.
                List<DateTimeStringPair> undefined_debug_file_data =
                                EnumerableEx.ZipAll(debug_time, debug_number, (a, b) => new
                                                DateTimeStringPair(a, b)).ToList();
                // date_time holds only a date, with a midnight time, so comparing each pair's Date
                // to it keeps just the rows of the log's day.
                if (time_span != null && date_time != new DateTime())
                    undefined_debug_file_data.RemoveAll(x => x.DateTime.Date != date_time);
                if (robot_info.Count > 0)
                {
                    // Token 1 of each structured row is its debug id. Ids that are not numeric are
                    // skipped by the TryParse below.
                    List<string> debug_types = robot_info.Select(types => types.Split(' ')[1]).Distinct().ToList();
                    foreach (string debug_type_id in debug_types)
                    {
                        if (!int.TryParse(debug_type_id, out int debug_id)) continue;
                        // Each debug id gets a new parameter list, so values never mix between
                        // ids.
                        debug_file_parameters_structure = new List<DebugFileParamType>();
                        debug_file_data = new DebugFileDataType();
                        List<DebugInfoType> robot_debugs = Debug_info_Table.FindAll(debug => debug.Robot_type == robot_type && debug.Debug_id == debug_id);
                        // The name comes from the first table entry for this robot type and id, or
                        // "New debug" when the table has none.
                        debug_file_data.Debug_name = robot_debugs.Count > 0 ? robot_debugs[0].Debug_name : "New debug";
                        DateTime old_debug_time = new DateTime();
                        // day counts how often the time went backwards between consecutive rows.
                        // For example, 23:59:59:90 followed by 00:00:01:10 makes day 1, and that
                        // day is added to this row and every later row of the id.
                        int day = 0;
                        foreach (string debug_row in robot_info.FindAll(type => type.Split(' ')[1] == debug_type_id))
                        {
                            try
                            {
                                List<string> parameters = debug_row.Split(new[] { " T*" }, StringSplitOptions.None).ToList();
                                if (parameters.Count < 2)
                                    continue;
                                // A trailing space is cut so that the split below does not produce
                                // an empty last value.
                                if (parameters[0].EndsWith(" "))
                                    parameters[0] = parameters[0].Remove(parameters[0].Length - 1);
                                List<string> tmp_parameters = parameters[0].Split(' ').ToList();
                                // If the time cannot be parsed, row_time keeps the default
                                // DateTime and the row is still processed.
                                DateTime.TryParseExact(parameters[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None, out DateTime row_time);

                                if (row_time.TimeOfDay < old_debug_time.TimeOfDay)
                                {
                                    day++;
                                }

                                if (date_time != new DateTime()) row_time = date_time.Add(row_time.TimeOfDay);

                                old_debug_time = row_time;
                                parameter = new DebugFileParamType();
                                // Values start at token 3, and Param_id is the token index itself,
                                // so the first value has Param_id 3 and the fallback name "Param
                                // 1".
                                for (int i = 3; i < tmp_parameters.Count; i++)
                                {
                                    deug_data = new DebugFileParamvaluesType();
                                    deug_data.Timestamp = row_time.AddDays(day);

                                    deug_data.Value_string = tmp_parameters[i];
                                    // Value_string always keeps the raw token. Value stays 0 when
                                    // the token is not a number.
                                    double.TryParse(tmp_parameters[i], out deug_data.Value);
                                    // A parameter is identified by its row id and column index, so
                                    // the same column across many rows builds one time series.
                                    parameter = debug_file_parameters_structure.Find(debug => debug.Row_id == tmp_parameters[2] && debug.Param_id == i);

                                    if (parameter == null)
                                    {
                                        parameter = new DebugFileParamType();
                                        var debug_row_info = robot_debugs.Find(name => name.Debug_row_number.ToString() == tmp_parameters[2]);
                                        // A name comes from the table's Debug_data for the
                                        // matching Debug_row_number, but only when that entry has
                                        // enough columns. Otherwise the "Param n" name is used.
                                        if (debug_row_info != null && debug_row_info.Debug_data.Count() > (i - 3))
                                            parameter.Name = debug_row_info.Debug_data[i - 3].Name;
                                        else
                                            parameter.Name = "Param " + (i - 2);
                                        parameter.Row_id = tmp_parameters[2];
                                        parameter.Param_id = i;
                                        parameter.Values.Add(deug_data);
                                        debug_file_parameters_structure.Add(parameter);
                                    }
                                    else
                                    {
                                        parameter.Values.Add(deug_data);
                                    }
                                }

                                // The same list object is assigned after every row, so the last
                                // assignment holds all parameters of this id.
                                debug_file_data.Debug_parameters = debug_file_parameters_structure;
                            }
                            catch (Exception)
                            {
                                // A row that throws is skipped on its own, and the other rows of
                                // the id are still processed.
                                continue;
                            }
                        }
                        // The entry is added once per numeric id, even when every one of its rows
                        // was skipped.
                        standard_debug_data.Add(debug_file_data);
                    }
                }

                debug_analize_event.Undefined_debug_file_data = undefined_debug_file_data;
                debug_analize_event.Standard_debug_file_data = standard_debug_data;
                debug_analize_event.Fixed_debugs = fixed_debugs;
                debug_analize_event.Unfixed_debugs = unfixed_debugs;

                // The time span is attached to the event only when it is non-zero.
                if (time_span != null && time_span != new TimeSpan())
                    debug_analize_event.auto_stop_time_span = time_span.Value;

                Publish(debug_analize_event);
            }
        }

        /// <summary>
        /// Repairs each unstamped row in log_data, using the row's position and its neighbours.
        /// fixed_debugs must hold the caption at index 0 and the unstamped rows in log order. Rows
        /// that cannot be repaired move into unfixed_debugs. A "Date " line at index 1 sets
        /// date_time.
        /// </summary>
        public static void Fix_sd_card_debug(ref List<string> fixed_debugs, ref List<string> log_data, ref DateTime date_time, ref List<string> unfixed_debugs)
        {
            for (int log_index = 1; log_index < fixed_debugs.Count; log_index++)
            {
                bool remove_debug = false;
                string current_fixed_debug = fixed_debugs[log_index];
                // IndexOf finds the first line equal to this text, so duplicate unstamped lines
                // all resolve to the first one.
                int fixed_debug_index = log_data.IndexOf(current_fixed_debug);

                if (log_data.IndexOf(current_fixed_debug) == 0 && current_fixed_debug.StartsWith("Robot S/N "))
                {
                    try
                    {
                        string[] sn_split = log_data[1].Split(' ');
                        string[] all_dates = sn_split[1].Split('/');
                        log_data[0] = log_data[0] + "  T*" + sn_split[2] + ":00";
                    }
                    catch (Exception ex)
                    {
                        Catch_exception(ex, "Fix_sd_card_debug");
                    }
                }
                else if (log_data.IndexOf(current_fixed_debug) == 1 && current_fixed_debug.StartsWith("Date "))
                {
                    try
                    {
                        string[] date = log_data[1].Split(' ');
                        string[] all_dates = date[1].Split('/');
                        log_data[1] = log_data[1] + " T*" + date[2] + ":01";
                        if (log_data[2].Contains("Robot Info") && !log_data[2].Contains(" T*"))
                        {
                            log_data[2] = log_data[2] + " T*" + date[2] + ":02";
                            // This skips the next fixed_debugs entry, which is assumed to be the
                            // row just stamped here.
                            log_index++;
                        }
                        if (log_data[3].Contains("File Info") && !log_data[3].Contains(" T*"))
                        {
                            log_data[3] = log_data[3] + " T*" + date[2] + ":03";
                            log_index++;
                        }
                        if (log_data[4].Contains("Reset Info") && !log_data[4].Contains(" T*"))
                        {
                            log_data[4] = log_data[4] + " T*" + date[2] + ":03";
                            log_index++;
                        }

                        // The parts of token 1 are used in day/month/year order to build a
                        // midnight DateTime for the log day.
                        date_time = new DateTime(Convert.ToInt16(all_dates[2]), Convert.ToInt16(all_dates[1]), Convert.ToInt16(all_dates[0]));
                    }
                    catch (Exception ex)
                    {
                        Catch_exception(ex, "Fix_sd_card_debug");
                    }
                }
                else if (current_fixed_debug.StartsWith(" T*") || current_fixed_debug.StartsWith(" T*".Replace(" ", "")) &&
                        current_fixed_debug.Length < 14 ||
                        current_fixed_debug == string.Empty || current_fixed_debug == " ")
                {
                    log_data.Remove(current_fixed_debug);
                    remove_debug = true;
                }
                else if (current_fixed_debug.Split(new[] { " T*".Replace(" ", "") }, StringSplitOptions.None).Count() == 2)
                {
                    log_data[fixed_debug_index] = current_fixed_debug.Replace(" T*".Replace(" ", ""), " T*");
                }
                else if (!current_fixed_debug.Contains(" T*"))
                {
                    try
                    {
                        //Fix time after remove empty line
                        if (log_data[fixed_debug_index].Contains("bumper"))
                        {

                        }
                        // The last line gets the midpoint of the two stamped lines before it,
                        // because it has no next line.
                        if (fixed_debug_index + 1 == log_data.Count)
                        {
                            DateTime prev_time = DateTime.ParseExact(log_data[fixed_debug_index - 2].Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            DateTime nxt_time = DateTime.ParseExact(log_data[fixed_debug_index - 1].Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            log_data[fixed_debug_index] = log_data[fixed_debug_index] + " T*" + (prev_time + new TimeSpan((nxt_time - prev_time).Ticks / 2)).ToString("HH:mm:ss:ff");
                        }
                        else if (!log_data[fixed_debug_index + 1].Contains("T"))
                        {
                            string[] prev_time = log_data[fixed_debug_index - 1].Split('*');
                            log_data[fixed_debug_index] = log_data[fixed_debug_index] + " T*" + prev_time[1];
                        }
                        else if (log_data[fixed_debug_index + 1].StartsWith("T"))
                        {
                            // A next line that starts with "T" is treated as a bare "T*time" line.
                            // Its first two characters are cut off before parsing.
                            DateTime prev_time = DateTime.ParseExact(log_data[fixed_debug_index - 1].Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            DateTime nxt_time = DateTime.ParseExact(log_data[fixed_debug_index + 1].Remove(0, 2), "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            log_data[fixed_debug_index] = log_data[fixed_debug_index] + " T*" + (prev_time + new TimeSpan((nxt_time - prev_time).Ticks / 2)).ToString("HH:mm:ss:ff");
                        }
                        else
                        {
                            // The stamp is the midpoint of the previous and next times, computed
                            // as prev plus half the tick difference. For example, 10:00:00:00 and
                            // 10:00:01:00 give 10:00:00:50.
                            DateTime prev_time = DateTime.ParseExact(log_data[fixed_debug_index - 1].Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            DateTime nxt_time = DateTime.ParseExact(log_data[fixed_debug_index + 1].Split(new[] { " T*" }, StringSplitOptions.None)[1], "HH:mm:ss:ff", null, System.Globalization.DateTimeStyles.None);
                            log_data[fixed_debug_index] = log_data[fixed_debug_index] + " T*" + (prev_time + new TimeSpan((nxt_time - prev_time).Ticks / 2)).ToString("HH:mm:ss:ff");
                        }
                    }
                    catch (Exception)
                    {
                        unfixed_debugs.Add(current_fixed_debug);
                        log_data.Remove(current_fixed_debug);
                        remove_debug = true;
                    }
                }
                else
                {
                    unfixed_debugs.Add(current_fixed_debug);
                    log_data.Remove(current_fixed_debug);
                    remove_debug = true;
                }

                // Each entry is reported as either " => Removed." or " => " followed by the line
                // now at the row's original index.
                if (remove_debug)
                    fixed_debugs[log_index] = fixed_debugs[log_index] + " => Removed.";
                else
                    fixed_debugs[log_index] = fixed_debugs[log_index] + " => " + log_data[fixed_debug_index];
            }
        }

        /// <summary>
        /// This function reads all lines of the debug file
        /// </summary>
        public static List<string> Cut_debug_by_time_stamp(string file_path, string auto_stop, int time_range = 5)
        {
            // Returns every line of the file unchanged. First throws InvalidOperationException
            // when no line contains auto_stop.
            string[] lines = File.ReadAllLines(file_path);
            int auto_stop_line = lines.Select((s, i) => new { Str = s, Index = i })
                                      .Where(x => x.Str.Contains(auto_stop))
                                      .Select(x => x.Index).ToList().First();

            return lines.ToList();
        }

        public static void Enable_ble_debug(bool enable)
        {
            // The command is sent only over a BLE robot connection and only for RX or RK robots.
            // It carries one byte, 1 to enable and 0 to disable, and is sent without waiting for
            // an ack.
            if (Get_connection_type(DeviceType.Robot) == ConnectionType.Ble &&
                (Robot_info.Robot_type == RobotType.RX_robot || Robot_info.Robot_type == RobotType.RK_robot))
                Robot_api.Robot_send_miscellaneous((int)MiscellaneousType.DebugKeyOff_On, new List<byte>() { Convert.ToByte(enable) }, false, SHORT_TIME_FOR_ROBOT_RESPONSE);
        }

        /// <summary>
        /// Replaces RobotState.Robot_sensors_state with a new dictionary that maps keys 0 to 14 to
        /// the first fifteen entries of robot_state. A shorter list throws
        /// ArgumentOutOfRangeException, and entries after the fifteenth are ignored.
        /// </summary>
        public static void Analayze_navigation_debug(List<double> robot_state)
        {
            RobotState.Robot_sensors_state = new Dictionary<int, double>();
            RobotState.Robot_sensors_state.Add(0, robot_state[0]);
            RobotState.Robot_sensors_state.Add(1, robot_state[1]);
            RobotState.Robot_sensors_state.Add(2, robot_state[2]);
            RobotState.Robot_sensors_state.Add(3, robot_state[3]);
            RobotState.Robot_sensors_state.Add(4, robot_state[4]);
            RobotState.Robot_sensors_state.Add(5, robot_state[5]);
            RobotState.Robot_sensors_state.Add(6, robot_state[6]);
            RobotState.Robot_sensors_state.Add(7, robot_state[7]);
            RobotState.Robot_sensors_state.Add(8, robot_state[8]);
            RobotState.Robot_sensors_state.Add(9, robot_state[9]);
            RobotState.Robot_sensors_state.Add(10, robot_state[10]);
            RobotState.Robot_sensors_state.Add(11, robot_state[11]);
            RobotState.Robot_sensors_state.Add(12, robot_state[12]);
            RobotState.Robot_sensors_state.Add(13, robot_state[13]);
            RobotState.Robot_sensors_state.Add(14, robot_state[14]);
        }

        /// <summary>
        /// The function sends a miscellaneous command to the robot, then waits for the response.
        /// </summary>
        /// <param name="miscellaneous_type">The type of miscellaneous command to send to the robot.</param>
        /// <param name="parameters">The parameters to be sent with the command.</param>
        /// <param name="wait_for_ack">If true, the function will wait for an acknowledgement from the robot.</param>
        /// <param name="max_waiting_time">The maximum time to wait for a response from the robot.</param>
        /// <returns>
        /// A boolean value.
        /// </returns>
        public static bool Robot_miscellaneous(string miscellaneous_type, List<byte> parameters, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            // The command is first looked up as a MiscellaneousType name. When that gives -1, a
            // numeric string is taken as the raw command id, so "7" becomes 7. When both fail, -1
            // is sent.
            int param_val = Get_index_of_enum_value(nameof(MiscellaneousType), miscellaneous_type);
            if (param_val == -1 && int.TryParse(miscellaneous_type, out int x))
                param_val = x;
            bool success = Robot_api.Robot_send_miscellaneous(param_val, parameters, wait_for_ack, max_waiting_time);
            // Without an ack request, the send result is ignored and the method reports success.
            if (wait_for_ack)
                return success;

            return true;
        }

        public static void Robot_factory_default(RobotAPI.FactoryDefaultType factory_default_type, bool wait_for_ack = false, int max_waiting_time = LONG_TIME_FOR_ROBOT_RESPONSE,
            bool show_message_to_user = false, object sender = null)
        {
            bool result = Robot_api.Factory_default_performe(factory_default_type, wait_for_ack, max_waiting_time);
            // With show_message_to_user, a FactoryDefaultEvent carries the readable type name
            // followed by "success." or "failed.". Otherwise only a GeneralEvent with the result
            // is published. The log line is written in both cases.
            if (show_message_to_user)
            {
                string result_str = string.Empty;
                if (result)
                    result_str = GlobalFunctions.Convert_enum_item_to_string(factory_default_type.ToString()) + " success.";
                else
                    result_str = GlobalFunctions.Convert_enum_item_to_string(factory_default_type.ToString()) + " failed.";
                Publish(new FactoryDefaultEvent(result, result_str, factory_default_type, sender));
            }
            else
                Publish(new GeneralEvent(success: result));


            Add_line_to_log_file("Factory default " + GlobalFunctions.Convert_enum_item_to_string(factory_default_type.ToString()),
                                  result.ToString());
        }

        public static bool Robot_reset(bool wait_for_wake_up, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            bool answer = Robot_api.Reset(wait_for_ack, max_waiting_time);

            // Waiting for wake-up blocks the calling thread for SHORT_TIME_FOR_ROBOT_RESPONSE
            // milliseconds and then sends a dummy request with a 3000 ms limit. The dummy's answer
            // is ignored, and only the reset answer is returned.
            if (wait_for_wake_up)
            {
                Thread.Sleep(SHORT_TIME_FOR_ROBOT_RESPONSE);
                Robot_dummy(3000);
            }
            return answer;
        }

        public static bool Robot_dummy(int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            return Robot_api.Dummy(max_waiting_time);
        }

        public static void Final_test_enable()
        {
            Robot_api.Final_test_enable();
        }

        public static RobotType Robot_get_type(bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            return Robot_api.Robot_get_type(wait_for_ack, max_waiting_time);
        }

        public static void Robot_fake_button_press(byte button_index)
        {
            // The press is tried at most three times and stops at the first success. Failure is
            // not reported to the caller.
            for (int i = 0; i < 3; i++)
            {
                if (Robot_api.Robot_fake_button_press(button_index, LONG_TIME_FOR_ROBOT_RESPONSE))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The mow call takes the PWM values before the directions, while the drive call below
        /// takes the directions first. Both pass their arguments through unchanged, so arguments
        /// given in the wrong order reach the robot as given.
        /// </summary>
        public static void Robot_mow_motors_enable(short time, byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {
            Robot_api.Mow_motors_enable(time, left_pwm, right_pwm, left_direction, right_direction);
        }

        public static void Robot_drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
            Robot_api.Drive_motors_enable(left_direction, right_direction, left_pwm, right_pwm);
        }
    }
}
