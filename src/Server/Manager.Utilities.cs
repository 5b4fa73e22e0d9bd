/*
 * Holds static helpers shared by the rest of Manager: notifications that are deduplicated through
 * shared message lists before being published, exception and log-file writing, local folder setup
 * and deletion, zip packaging for feedback mail, reflection over nested enum types of device API
 * classes, and reachability probes for SQL, FTP and HTTP. The notification methods share
 * Notification_messages and the three robot message lists, and Clear_notification resets them all.
 * Send_Feedback calls Extract_files_to_zip, then Send_mail, then deletes the temporary files. The
 * enum helpers build a type name as an API class name, "+" and the enum name, which is how
 * reflection names a nested type. Many failures are passed to Catch_exception, which writes one
 * line through Add_line_to_log_file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Server.API;
using System.Net;
using Server.Events;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO.Compression;
using Newtonsoft.Json;
using Google.Protobuf;
using System.Net.Mail;
using static Server.GlobalVariables;
using System.Configuration;
using System.Management;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Server
{
    /// <summary>
    /// Managing action out come from the UI
    /// </summary>
    public static partial class Manager
    {
        public static DealerInfoType Get_dealer_info()
        {
            return Dealer_info;
        }

        /// <summary>
        /// Publishes an event whose texts are all empty and whose fifth argument is true, which no
        /// other call in this file passes. It then replaces all four deduplication lists, so a
        /// message that was suppressed as a repeat can be published again.
        /// </summary>
        public static void Clear_notification()
        {
            Publish(new UserNotificationEvent("", "", "", "", true, ""));
            Notification_messages = new List<string>();
            Robot_messages = new List<string>();
            Robot_system_failures = new List<string>();
            Robot_stop_resons = new List<string>();
        }
        /// <summary>
        /// Enables telemetry, waits, then checks for a software update and for the stolen-robot
        /// flag. Because the method is async void, the caller gets control back at the first await
        /// and cannot wait for the checks to finish or observe their exceptions.
        /// </summary>
        public static async void Check_for_notifications()
        {
            string message = string.Empty;
            Robot_enable_telemetry(null, 0);
            // A 200 ms pause separates enabling telemetry from reading the software update state;
            // removing it changes when that read happens relative to the telemetry request.
            await Task.Delay(200);
            SoftwareUpdatesEvent software_updates_event = Get_Software_Update_Event(null);
            if (software_updates_event.Have_update)
            {
                message = "A new robot software is available";
                // The update message goes through Notification_messages, so it is published once
                // until Clear_notification empties the list. The stolen alert below has no such
                // check and is published on every call where the flag is set.
                if (!Notification_messages.Contains(message))
                {
                    Notification_messages.Add(message);
                    Publish(new UserNotificationEvent(message, "", "", "", false, "Burn."));
                }
            }
            string[] stolen_robot_result = Server.API.PriorityAPI.Check_stolen_robot_flag(Robot_info.Robot_serial_number);
            // The result must hold exactly six entries. The sixth is split on '=' and the text
            // after the first '=' is compared, case-sensitively, with "True". For example, an
            // entry ending in "=True" publishes the alert, while "=true" or any other count of
            // entries does not.
            if (stolen_robot_result != null && Enumerable.Count(stolen_robot_result) == 6 && stolen_robot_result[5].Split('=')[1] == "True")
            {
                message = "Alert: this robot has reported as stolen. Please communicate with VELTEVEX technical support for further information.";
                Publish(new UserNotificationEvent(message, "", "", "", false, ""));
            }
        }
        /// <summary>
        /// Publishes the message in the first text slot only if it is not already in
        /// Notification_messages. The method contains no await, so its body runs to completion
        /// before it returns.
        /// </summary>
        public static async void Send_notifications(string message)
        {
            if (!Notification_messages.Contains(message))
            {
                Notification_messages.Add(message);
                Publish(new UserNotificationEvent(message, "", "", "", false, ""));
            }
        }
        /// <summary>
        /// Files a robot message in one of three lists and publishes it in the matching slot of
        /// UserNotificationEvent: the second slot for user messages, the third for system failures
        /// and the fourth for stop reasons. A text already in Notification_messages is dropped for
        /// every type, and an unlisted type does nothing.
        /// </summary>
        public static void Send_robot_message_Notification(string message, RobotMessageType robot_message_type)
        {
            if (!Notification_messages.Contains(message))
            {
                switch (robot_message_type)
                {
                    case RobotMessageType.User_message:
                        if (!Robot_messages.Contains(message))
                        {
                            Robot_messages.Add(message);
                            // The four status words are still added to Robot_messages but are
                            // never published. Because they are recorded, they also stay
                            // suppressed on later calls until the list is cleared.
                            if (message != "N/A" && message != "Failure" && message != "Passed" && message != "Wait")
                                Publish(new UserNotificationEvent("", message, "", "", false, ""));
                        }
                        break;
                    case RobotMessageType.System_failure:
                        if (!Robot_system_failures.Contains(message))
                        {
                            Robot_system_failures.Add(message);
                            Publish(new UserNotificationEvent("", "", message, "", false, ""));
                        }
                        break;
                    case RobotMessageType.Stop_reason:
                        if (!Robot_stop_resons.Contains(message))
                        {
                            Robot_stop_resons.Add(message);
                            Publish(new UserNotificationEvent("", "", "", message, false, ""));
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        public static void Last_robot_operation_get_tables()
        {
        }
        /// <summary>
        /// NOTICE: ex.TargetSite.Name - only the name, ex.StackTrace - complete details with the actual line, caller_name - only with CallerMemberName
        /// </summary>
        public static void Catch_exception(Exception ex, [CallerMemberName]string caller_name = null, [CallerLineNumber]int line_number = 0, string error_description = "")
        {
            // Exceptions reported from these four callers return without logging, so their
            // failures leave no trace in the log file. A caller that passes caller_name explicitly
            // overrides the CallerMemberName value, and that explicit name is what gets matched
            // here.
            switch (caller_name)
            {
                case "Get_all_files": return;
                case "Insert_priority_result_to_priority_robot_params": return;
                case "Check_for_available_ports": return;
                case "Init_debug_excel_param": return;
            }

            Add_line_to_log_file("EXCEPTION!!!", "Error - " + error_description + ", Line - " + line_number + ", method name - " + caller_name + ", Exception - " + ex.Message);
        }
        /// <summary>
        /// show message to user
        /// </summary>
        public static void Show_user_message(string header, string message, string image_path = null)
        {
            Publish(new UserMessageEvent(header, message, image_path));
        }
        /// <summary>
        /// Check if there are all the foldre on the local PC in the required path
        /// </summary>
        public static void Validate_local_Folders()
        {
            // Directory.CreateDirectory also creates any missing parent folders, so each line
            // works on its own whatever the order. The calls cover three separate application
            // trees under the same root.
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Robot Settings\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Robot Settings\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Company Settings\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Company Settings\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Software Versions\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Software Versions\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Test Images\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Test Images\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Buttons Icon\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Buttons Icon\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Buttons Icon\Beta\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Buttons Icon\Beta\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Debug Files\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Debug Files\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Local DB\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Local DB\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Temp\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Temp\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Logs\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Logs\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\User Settings\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\User Settings\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Robotools Ble\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Robotools Ble\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotests\Project\Files\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotests\Project\Files\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotests\Project\Files\Local DB\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotests\Project\Files\Local DB\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotests\Project\Files\Logs\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotests\Project\Files\Logs\");
            if (!Directory.Exists(@"C:\RenbeLio\Robotests\Project\Files\Temp\")) Directory.CreateDirectory(@"C:\RenbeLio\Robotests\Project\Files\Temp\");
            if (!Directory.Exists(@"C:\RenbeLio\RndTools\Project\Files\")) Directory.CreateDirectory(@"C:\RenbeLio\RndTools\Project\Files\");
            if (!Directory.Exists(@"C:\RenbeLio\RndTools\Project\Files\Temp\")) Directory.CreateDirectory(@"C:\RenbeLio\RndTools\Project\Files\Temp\");
            if (!Directory.Exists(@"C:\RenbeLio\RndTools\Project\Files\Logs\")) Directory.CreateDirectory(@"C:\RenbeLio\RndTools\Project\Files\Logs\");
        }
        /// <summary>
        /// Chcek if all files are loadad between tools 
        /// </summary>
        public static void Check_for_local_files()                       // 08/08/17
        {
            // Sets Stm_files_exist to false when the folder is missing or when the total size of
            // all files, subfolders included, differs from a fixed byte count. This method only
            // ever clears the flag; when the folder exists with the expected total, the flag is
            // left as it was.
            if (!Directory.Exists(@"C:\RenbeLio\STM Software Programmer\"))
            {
                Stm_files_exist = false;
            }
            else if (Directory.GetFiles(@"C:\RenbeLio\STM Software Programmer\", "*", SearchOption.AllDirectories).Sum(t => (new FileInfo(t).Length)) != 7352572L)              // Check if the files were updated and not have missing files
            {
                Stm_files_exist = false;
                // Removes the whole tree, read-only entries included, so the next run of this
                // check sees the folder as missing.
                ForceDeleteDirectory(@"C:\RenbeLio\STM Software Programmer\");  // delete all the old files
            }
        }
        /// <summary>
        /// delete all the files and sub folders inside the directory
        /// </summary>
        public static void Delete_all_files(string directory_path)
        {
            // Works recursively and deletes files first, then empties each subfolder before
            // calling the non-recursive DirectoryInfo.Delete. That call throws on a folder that is
            // not empty, which is why this order matters. The top folder itself is kept.
            // FileInfo.Delete throws on read-only files; ForceDeleteDirectory clears attributes
            // first to avoid that.
            DirectoryInfo directory = new DirectoryInfo(directory_path);
            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo sub_directory in directory.GetDirectories())
            {
                Delete_all_files(sub_directory.FullName);
                sub_directory.Delete();
            }
        }
        /// <summary>
        /// clear the attributes of the directory and its content, then delete it
        /// </summary>
        public static void ForceDeleteDirectory(string path)
        {
            // Sets the root and every descendant to FileAttributes.Normal before the recursive
            // Delete(true), so read-only or hidden entries do not make the delete throw. Unlike
            // Delete_all_files, this removes the root folder too.
            DirectoryInfo directory = new DirectoryInfo(path) { Attributes = FileAttributes.Normal };
            foreach (FileSystemInfo info in directory.GetFileSystemInfos("*", SearchOption.AllDirectories))
            {
                info.Attributes = FileAttributes.Normal;
            }
            directory.Delete(true);
        }
        /// <summary>
        /// Extract a zip file (not an archive)
        /// </summary>
        public static void Extract_zip_file(string zip_path, string extract_path)
        {
            try
            {
                // ExtractToDirectory throws when a file it would write already exists. Any failure
                // is logged through Catch_exception and is not rethrown. The log data joins the
                // two paths with no separator.
                ZipFile.ExtractToDirectory(zip_path, extract_path);
                Add_line_to_log_file("Extract Zip file", zip_path + extract_path);
            }
            catch (Exception ex)
            {
                Catch_exception(ex, "Extract_zip_file", 5490);
            }
        }
        /// <summary>
        /// move file to other destination while deleting the source if required
        /// </summary>
        /// <param name="source_file_path"></param>
        /// <param name="destination_file_path"></param>
        public static void Move_File(string source_file_path, string destination_file_path, bool delete_source_file)
        {
            // Copies and then deletes rather than moving, and overwrite is true, so an existing
            // destination is replaced. If deleting the source throws, the copy stays in place and
            // the exception reaches the caller.
            File.Copy(source_file_path, destination_file_path, true);
            if (delete_source_file)
                File.Delete(source_file_path);
        }

        /// <summary>
        /// copy file to the log file
        /// </summary>
        public static void Add_line_to_log_file(string header, string data)
        {
            try
            {
                // Falls back to the default project folder when no local folder path has been set
                // yet, so logging works even before setup.
                if (Application_local_folder_path == null) Application_local_folder_path = @"C:\RenbeLio\Robotools\Project\Files\";
                // The timestamp format gives, for example, "14.03.27.5123 - 09": hours, minutes,
                // seconds, ten-thousandths and then the day of month. The line is queued first and
                // written by the loop below.
                Log_file_messages.Add(DateTime.Now.ToString("HH.mm.ss.ffff - dd") + ": " + header + ": " + data + "." + Environment.NewLine);
                // The loop never increments i. Each pass writes element 0 and removes it, so the
                // loop ends when the queue is empty. If a write throws, the exception is swallowed
                // and the unwritten lines stay queued, to be retried on the next call.
                for (int i = 0; i < Log_file_messages.Count(); )
                {
                    // Writes to a file named after Start_application_date_time, so all lines from
                    // one run go to one file in the Logs folder.
                    File.AppendAllText(Application_local_folder_path + @"Logs\" + Start_application_date_time + ".txt", Log_file_messages[i]);
                    Log_file_messages.Remove(Log_file_messages[i]);
                }
            }
            catch (Exception)
            {
            }
        }
        public static void Open_debug_file()
        {
        }


        /// <summary>
        /// send email - for released versions by robots (with multi send in that code - for versions to teams)
        /// </summary>
        public static void Send_Feedback(string subject, string message, bool attach_logs, string type)
        {
            // Checks the network, picks the mail configuration, optionally builds log and
            // telemetry attachments that fit the size limit, sends, deletes the temporary files,
            // and publishes a success or failure SendFeedbackResponseEvent.
            try
            {
                if (!Network_connection)
                {
                    Publish(new SendFeedbackResponseEvent(false, "Please Make Sure Your PC is Connected to the network."));
                    return;
                }
                // Takes the first configuration whose application type matches App_name (ignoring
                // case) and whose feedback type equals type, parsed by name. An unknown type makes
                // Enum.Parse throw; no match leaves a null that throws on the next line. Either
                // way the catch publishes a failure.
                Selected_mail_configuration = Mails_configuration.Find(mail_conf => mail_conf.Application_type.ToUpper() == App_name.ToUpper() && mail_conf.Feedback_type == (MailFeedbackType)Enum.Parse(typeof(MailFeedbackType), type));
                // The MailAPI is built only on the first call and kept in Send_feedback_mail_api.
                // Later calls reuse the connection settings of the first selected configuration,
                // even if a different configuration matches.
                if (Send_feedback_mail_api == null) Send_feedback_mail_api = new MailAPI(Selected_mail_configuration.Source_mail, Selected_mail_configuration.User_name, Selected_mail_configuration.Password, Selected_mail_configuration.Smtp, Selected_mail_configuration.Port);
                Send_feedback_mail_api.Release_mail();
                List<string> attached_files = new List<string>();

                if (attach_logs)
                {
                    // Appends to system_view.txt rather than overwriting it: a timestamp line,
                    // then one "name: value" line for each telemetry field. The file is deleted
                    // after sending.
                    File.AppendAllText(Application_local_folder_path + @"Temp\system_view.txt", DateTime.Now.ToString() + Environment.NewLine);
                    foreach (string telemetry_name in Get_enum_as_list("TelemetryIndex", true))
                    {
                        // Reads each value by mapping the enum names to numeric values and
                        // indexing Robot_api.Response_info with them. Passing true to
                        // Get_enum_as_list returns the names even when the robot is not connected.
                        string telemetry_value = Robot_api.Response_info[Get_index_of_enum_value("ApiMessageId", "Telemetry", "")].api_parameters[Get_index_of_enum_value("TelemetryIndex", telemetry_name, "")].parameter.ToString();
                        File.AppendAllText(Application_local_folder_path + @"Temp\system_view.txt", telemetry_name + ": " + telemetry_value + Environment.NewLine);
                    }

                    long System_view_size = new FileInfo(Application_local_folder_path + @"Temp\system_view.txt").Length;
                    DirectoryInfo info = new DirectoryInfo(@"C:\RenbeLio\Robotools\Project\Files\Logs\");
                    // Tries the three newest logs, then two, then one, and keeps the first zip
                    // whose size plus the system view size is below Max_size. For example, with a
                    // limit of 10 MB, three logs zipping to 12 MB plus a 1 MB view fails, but two
                    // logs at 7 MB plus 1 MB give 8 MB and are attached.
                    for (int check_num = 3; check_num >= 1; check_num--)               // try the three last files from the logs folder
                    {
                        List<string> file_to_attach = new List<string>();
                        file_to_attach.AddRange(info.GetFiles().OrderByDescending(fi => fi.LastWriteTime).Take(check_num).Select(n => n.FullName));
                        Extract_files_to_zip(file_to_attach);
                        // Reads the zip that Extract_files_to_zip writes. That method swallows its
                        // own errors, so a failed build shows up here as a stale zip or as a
                        // missing-file exception caught below.
                        long zip_file_size = new FileInfo(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip").Length;
                        if (zip_file_size + System_view_size < Selected_mail_configuration.Max_size)    // match size of the attached file to the mail
                        {
                            attached_files.AddRange(new string[] { @"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip", Application_local_folder_path + @"Temp\system_view.txt" });
                            break;
                        }
                        else if (check_num == 1)                            // even the last file is too big - add the sizes to the message
                        {
                            // Reached only when even the newest single log is too large. No files
                            // are attached, and both sizes are appended to the HTML message
                            // instead.
                            message += "</br>Erorr : The logs files bigger from valid size</br>Zip file size :" + zip_file_size + "</br>System view file size :" + System_view_size;
                        }
                    }
                }

                List<string> mail_address = new List<string>();
                // In debug mode the mail goes to one fixed address instead of the configured
                // recipient list.
                if (Get_debug_mode())
                {
                    mail_address.Add("developer@feedback.example");
                }
                else
                    mail_address = Selected_mail_configuration.Mail_adresses;
                Send_mail(Send_feedback_mail_api, mail_address, subject, message, null, attached_files, "Ariel", "15");

                if (attach_logs)
                {
                    // Cleanup runs only when logs were requested, because only then were the
                    // temporary folder, zip and system view file created by this call.
                    Directory.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp", true);
                    File.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip");
                    File.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\system_view.txt");
                }
                Publish(new SendFeedbackResponseEvent(true, "Thank you for your feedback!"));
            }
            catch (Exception ex)
            {
                // Any failure, including failed sends and missing files, is logged and published
                // as a failed response carrying the exception message.
                Catch_exception(ex, "Send_Feedback", 5620);
                Publish(new SendFeedbackResponseEvent(false, ex.Message));
            }
        }


        /// <summary>
        /// validate email address
        /// </summary>
        public static bool Validate_Email_address(string email)
        {
            return MailAPI.Is_valid_email(email);
        }
        /// <summary>
        /// send mail to email address
        /// </summary>
        public static void Send_mail(MailAPI mail_api, List<string> mail_address, string subject, string message = "", List<string> cc_address = null, List<string> attached_files = null, string font = "Ariel", string font_size = "30")
        {
            // Passes everything straight to the MailAPI instance given; the callers decide which
            // instance and settings are used.
            mail_api.Send_Mail(mail_address, subject, message, cc_address, attached_files, font, font_size);
        }

        /// <summary>
        /// extract a list of dragged files to zip
        /// </summary>
        /// <param name="files_to_attach">send multi files per mail</param>
        public static void Extract_files_to_zip(List<string> files_to_attach)
        {
            // Rebuilds the temporary folder from scratch so files from an earlier call are not
            // zipped again. It copies the files in, deletes any old zip, then zips the folder.
            // Every error is swallowed, so callers cannot tell whether the zip is fresh.
            try
            {
                if (Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp"))           // check if the file currently exist (may be opened)
                {
                    Directory.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp", true);
                }
                Directory.CreateDirectory(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp");
                foreach (string file in files_to_attach)
                {
                    // File.Copy without overwrite throws if two source files share a file name,
                    // which stops the zip from being built.
                    File.Copy(file, @"C:\RenbeLio\Robotools\Project\Files\Temp\" + @"\zip temp\" + System.IO.Path.GetFileName(file));
                }
                if (File.Exists(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip"))           // check if the file currently exist (may be opened)
                {
                    // ZipFile.CreateFromDirectory throws when the target already exists, so the
                    // old zip has to be removed first.
                    File.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip");
                }
                ZipFile.CreateFromDirectory(@"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp", @"C:\RenbeLio\Robotools\Project\Files\Temp\zip temp.zip");
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// delete from the log file anything after day_before
        /// </summary>
        public static void Delete_old_log_file(string directory_path, int days_before)
        {
            try
            {
                DirectoryInfo info = new DirectoryInfo(directory_path);
                List<string> files_to_remove = new List<string>();
                // Deletes top-level files whose creation time is earlier than now minus
                // days_before. For example, days_before = 7 removes files created more than seven
                // days ago. Subfolders are not searched.
                files_to_remove.AddRange(info.GetFiles().Where(n => n.CreationTime < DateTime.Now.AddDays(-days_before)).Select(n => n.FullName));
                foreach (string file in files_to_remove)
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                Catch_exception(ex, "Delete_old_log_file", 5683);
            }
        }
        /// <summary>
        /// normalize the text of the table from the ninth column: lower case, separators as spaces and every word capitalized
        /// </summary>
        public static DataTable Order_datatable(ref DataTable data_table)
        {
            // Edits the table in place, through the ref parameter, and returns the same instance.
            // Only columns from index 8 onward change, and DBNull cells are skipped.
            for (int row = 0; row < data_table.Rows.Count; ++row)
            {
                for (int column = 8; column < data_table.Rows[row].ItemArray.Count(); ++column)
                {
                    if (!(data_table.Rows[row][column]).Equals(System.DBNull.Value))
                    {
                        data_table.Rows[row][column] = data_table.Rows[row][column].ToString().ToLower();
                        data_table.Rows[row][column] = data_table.Rows[row][column].ToString().Replace('_', ' ');
                        data_table.Rows[row][column] = data_table.Rows[row][column].ToString().Replace('-', ' ');
                        data_table.Rows[row][column] = data_table.Rows[row][column].ToString().Replace('.', ' ');
                        // After lowercasing and turning '_', '-' and '.' into spaces, the text is
                        // split on spaces. For example, "MOTOR_left--speed.max" becomes "motor
                        // left  speed max" and then the pieces "motor", "left", "", "speed",
                        // "max".
                        List<string> split_words = data_table.Rows[row][column].ToString().Split(' ').ToList();
                        data_table.Rows[row][column] = string.Empty;
                        for (int word = 0; word < split_words.Count(); ++word)
                        {
                            // Empty pieces from repeated separators are skipped, so "Motor Left
                            // Speed Max" ends up with single spaces. Because the right-hand side
                            // is a string, += on the object-typed cell joins the texts as strings.
                            if (split_words[word] != "")
                            {
                                data_table.Rows[row][column] += Char.ToUpper(split_words[word][0]).ToString() + split_words[word].Substring(1) + ' ';
                            }
                        }
                        // Removes the trailing space that the loop leaves after the last word.
                        data_table.Rows[row][column] = data_table.Rows[row][column].ToString().TrimEnd(' ');
                    }
                }
            }
            return data_table;
        }
        /// <summary>
        /// Get lits of robots configuration (normally by site type)
        /// </summary>
        public static List<string> Get_all_robot_configurations(RobotType robot_type)
        {
            // Keeps every row whose Robot_type equals the enum's numeric value, then returns each
            // Configuration as text. Duplicate configurations are kept, and an empty list is
            // returned when nothing matches.
            return Software_version_table.FindAll(configurations => configurations.Robot_type == (int)robot_type).Select(configuration => configuration.Configuration).ToList().ConvertAll<string>(x => x.ToString());
        }
        /// <summary>
        /// Get index of enum value
        /// </summary>
        public static int Get_index_of_enum_value(string type, string value, string robot_type = "")    // robot Type in case the enum in DeviceTypeAPI, not a valid parameter in Multimeter (can leave that parameter empty)
        {
            try
            {
                // When no class name is given, uses the runtime type name of the first Robot
                // device. If there is none, First throws, the error is logged, and the method
                // returns -1.
                if (robot_type == "")
                    robot_type = Devices.First(d => d.Device_type == DeviceType.Robot).GetType().ToString();
                // The "Outer+Inner" form is how reflection names a nested type. If Type.GetType
                // finds nothing it returns null, Enum.GetValues then throws, and the result is -1.
                Type t = Type.GetType(robot_type + "+" + type);               // Must get the type of one of the enums in the list
                foreach (var v in Enum.GetValues(t))
                {
                    if (v.ToString() == value)
                    {
                        // Returns the member's numeric value, not its position. The two match only
                        // when the enum's values are numbered in order from zero.
                        return (int)v;
                    }
                }
            }
            catch
            {
                Catch_exception(new Exception("invalid enum index: " + type + "," + value), "Get_index_of_enum_value", 5741);
            }
            // A name that is not found also returns -1, but unlike a bad type it is not logged.
            return -1;                                                          // Return -1 for value which isn't included
        }
        /// <summary>
        /// Get All enum values of type enum as string list
        /// </summary>
        public static List<string> Get_enum_as_list(string enum_type, bool get_last_connected_robot = false)
        {
            // Returns an empty list while no robot is connected, unless the caller asks for the
            // last connected robot's enums.
            if (!Robot_info.Is_connected && !get_last_connected_robot) return new List<string>();
            // Uses the runtime type of the current Robot_api, so the names come from that robot's
            // API class.
            Type t = Type.GetType(Robot_api.GetType().ToString() + "+" + enum_type);               // Must get the type of one of the enums in the list
            List<string> results = new List<string>();
            foreach (var v in Enum.GetValues(t))
            {
                results.Add(v.ToString());
            }
            return results;
        }

        /// <summary>
        /// Getting all enum values of some enum of some device as new dictionary. Value - index, Key - the enum's id
        /// </summary>
        public static Dictionary<int, string> Get_enum_as_dictionary(DeviceType device_type, RobotType robot_type, string enum_name)
        {
            Dictionary<int, string> result_dictionary = new Dictionary<int, string>();
            string device_namespace = Get_api_name_of_device(device_type, robot_type);
            // An empty namespace, meaning an unknown device or robot type, and an enum that cannot
            // be found both give an empty dictionary rather than an exception.
            if (device_namespace == string.Empty) return result_dictionary;
            Type t = Type.GetType(device_namespace + "+" + enum_name);            // Must get the type of one of the enums in the list
            if (t == null) return result_dictionary;

            foreach (var v in Enum.GetValues(t))
            {
                // A boxed enum's hash code equals its numeric value for int-based enums, so keys
                // are the values and entries are the names. Two members sharing a value make Add
                // throw.
                result_dictionary.Add(v.GetHashCode(), v.ToString());
            }
            return result_dictionary;
        }
        public static int Get_max_value_of_enum(string type)
        {
            Type t = Type.GetType(Robot_api.GetType().ToString() + "+" + type);               // Must get the type of one of the enums in the list
            // Cast<int> requires an int-based enum, and Max throws if the enum has no members.
            return Enum.GetValues(t).Cast<int>().Max();
        }
        /// <summary>
        /// get the fully qualified names of the device
        /// </summary>
        public static string Get_api_name_of_device(DeviceType device_type, RobotType robot_type)
        {
            // Returns the class name used for the reflection lookups above. Unknown device or
            // robot types give an empty string.
            switch (device_type)
            {
                case DeviceType.Robot:
                    switch (robot_type)
                    {
                        case RobotType.RS_robot:
                            return "Server.RsAPI";
                        case RobotType.RC_robot:
                            return "Server.RcAPI";
                        case RobotType.RX_robot:
                            return "Server.RxAPI";
                        case RobotType.RK_robot:
                            return "Server.RkAPI";
                        case RobotType.RT_robot:
                            return "Server.RtAPI";
                        default: return "";
                    }
                case DeviceType.Mulitimeter:
                    return "Server.MultimeterAPI";

                case DeviceType.Ate:
                    return "Server.AteAPI";

                case DeviceType.Docking_station:
                    return "Server.DockingStationAPI";

                default: return "";
            }
        }
        /// <summary>
        /// get API Messges from all device/robot types: RobotApi, Multimeter, AteApi
        /// </summary>
        public static TwoKeyDictionary<DeviceType, RobotType, List<ApiMessageCommandType>> Get_api_messges()
        {
            // Every non-abstract subclass of DeviceTypeAPI in that assembly is created with a
            // serial-port connection type and a null second argument, so each subclass needs a
            // constructor that accepts those two arguments. The query is lazy: instances are
            // created during the foreach below.
            IEnumerable<DeviceTypeAPI> query = typeof(DeviceTypeAPI).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(DeviceTypeAPI)) && !t.IsAbstract).Select(t => (DeviceTypeAPI)Activator.CreateInstance(t, new object[] { ConnectionType.Serial_port, null }));

            // The shared Api_messages is replaced on each call, not merged, and then filled with
            // each API's messages keyed by its device and robot type.
            Api_messages = new TwoKeyDictionary<DeviceType, RobotType, List<ApiMessageCommandType>>();
            foreach (DeviceTypeAPI t in query)
            {
                Api_messages.Add(t.Device_type, t.Robot_type, t.Build_api_messages());
            }

            return Api_messages;
        }


        /// <summary>
        /// Get Robot end edge ended reason (ZERO VALUES RELATED TO THESE REASON WILL RETURN NULL)
        /// </summary>
        public static string Get_Robot_edge_end_reasons(int id)
        {
            RobotEdgeEndReasonType reason = Robot_edge_end_reasons.Find(r => r.Id == id);
            // Takes the first reason with a matching id; an unknown id returns an empty string.
            return reason != null ? reason.Edge_end_reason : string.Empty;
        }


        private static async Task File_download_http(string remote_server_http_path, string local_path)
        {
            await HttpAPI.File_download(remote_server_http_path, local_path, "RoboTools", "<http-password>");
        }
        private static async Task<int> File_size_http(string remote_server_http_path)
        {
            return await HttpAPI.File_size(remote_server_http_path);
        }
        /// <summary>
        /// Builds the local path from the remote file name and skips the download when a file with
        /// that name already exists. Otherwise it makes up to three FTP attempts and stops as soon
        /// as the local length equals the server size.
        /// </summary>
        private static void Download_software_verion()
        {
            string file_name = System.IO.Path.GetFileName(Robot_info.Software_update_version_path);
            software_version_local_full_path = Application_local_folder_path + @"Software Versions\" + file_name;
            int download_retry_times = 0;
            int file_size = 0;
            int download_size = 0;

            if (!File.Exists(software_version_local_full_path))              // the same configuration with the same software vershion isn't need to be burn
            {
                FtpAPI ftp_api = new FtpAPI(Properties.Settings.Default.Software_ftp_user_name, Properties.Settings.Default.Software_ftp_password);
                file_size = ftp_api.File_size(Robot_info.Software_update_version_path);
                // A size of 0 gets a warning in the progress bar, but the download loop still
                // runs.
                if (file_size == 0) Publish(new UpdateProgressBarEvent(ProcesState.file_download, 0, "Can't find the file in the server, Please check your FTP connection and the robot serial number"));
                else Publish(new UpdateProgressBarEvent(ProcesState.file_download, 0, "Download burning file"));
                do
                {
                    ftp_api.File_download(Robot_info.Software_update_version_path, software_version_local_full_path, true, file_size);
                    download_size = (int)(new FileInfo(software_version_local_full_path)).Length;
                    ++download_retry_times;
                }
                while (download_size != file_size && download_retry_times != 3);
            }
        }

        /// <summary>
        /// check database availabe for connection
        /// </summary>
        /// <param name="db_path">ip/db local path</param>
        /// <param name="user_name"></param>
        /// <param name="pass"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        private static bool Check_sql_connection(string db_path, string user_name, string pass, string port)
        {
            try
            {
                // The port is added directly to the path, so it must carry its own separator, for
                // example ",1433". The timeout is passed as text from
                // Check_ftp_connection_timeout. The connection is closed before the result is
                // returned.
                SqlAPI sql_connection = new SqlAPI(is_LocalDB: false) { Database_path = db_path + port, Database_username = user_name, Database_password = pass, Database_initial_catalog = "SW_ROBOTOOLS" };
                bool check = sql_connection.Connect(Check_ftp_connection_timeout.ToString(), false);
                sql_connection.Disconnect();
                return check;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// check local database availabe for connection
        /// </summary>
        /// <param name="db_path">ip/db local path</param>
        /// <param name="user_name"></param>
        /// <param name="pass"></param>
        /// <returns></returns>
        private static bool Check_local_sql_connection(string db_path, string user_name, string pass)
        {
            try
            {
                DatabaseAPI LocalSqlConection;
                // Uses an Access OleDb connection when SQL Express is off. Otherwise it uses a
                // LocalDB connection to a fixed .mdf file, and that branch ignores db_path,
                // user_name and pass.
                if (!IsWorkingWithSQLExpress)
                {
                    LocalSqlConection = new AccessOleDbAPI() { Database_path = db_path, Database_username = user_name, Database_password = pass, Database_initial_catalog = "SW_ROBOTOOLS" };
                }
                else
                {
                    string database_path = Path.Combine(@"C:\RenbeLio\Robotools\Project\Files\Local DB", "SW_ROBOTOOLS.mdf");
                    LocalSqlConection = new SqlAPI(is_LocalDB: true) { Database_path = database_path, Database_initial_catalog = "(LocalDB)\\MSSQLLocalDB" };
                }
                bool check = LocalSqlConection.Connect("3", false);
                LocalSqlConection.Disconnect();
                return check;
            }
            catch(Exception ex)
            {
                Catch_exception(ex, "Check_local_sql_connection", 5974);
                return false;
            }
        }

        /// <summary>
        /// check FTP connection - by address and credentials, specific path can be filled after
        /// </summary>
        private static bool Check_ftp_connection(string ftp_path, string user_name, string pass)
        {
            try
            {
                // Lists the directory as a cheap reachability probe. Any exception, including a
                // timeout or rejected credentials, gives false.
                FtpWebRequest request = (FtpWebRequest)WebRequest.Create(ftp_path);
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.Credentials = new NetworkCredential(user_name, pass);
                request.UsePassive = true;
                request.UseBinary = true;
                // FtpWebRequest.Timeout is in milliseconds, so the wait is the product of the two
                // constants in milliseconds.
                request.Timeout = Check_ftp_connection_timeout * LONG_TIME_FOR_ROBOT_RESPONSE;
                FtpWebResponse result = (FtpWebResponse)request.GetResponse();


                if (result != null)
                {
                    result.Close();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// check if https path exist
        /// </summary>
        private static bool Check_http_connection(string http_path, string user_name, string pass)
        {
            try
            {
                HttpWebRequest request = WebRequest.Create(http_path) as HttpWebRequest;
                request.Credentials = new NetworkCredential(user_name, pass);
                // Sends a HEAD request, so only headers are fetched. GetResponse throws for 4xx
                // and 5xx statuses, which gives false, and any other success code than 200 also
                // gives false.
                request.Method = "HEAD";
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                response.Close();
                return (response.StatusCode == HttpStatusCode.OK);
            }
            catch (System.Net.Sockets.SocketException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
