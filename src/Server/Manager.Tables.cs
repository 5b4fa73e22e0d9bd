using Server.API;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Server
{
    public static partial class Manager
    {        
        #region Public Methods
        /// <summary>
        /// Fills Client_test_type_table from one row per entry. Each column is checked with
        /// Columns.Contains first, so a table without a column leaves that field at its default
        /// instead of throwing.
        /// </summary>
        public static void Insert_client_test_type_table_to_list(DataTable data_table)
        {
            // The list is replaced before the loop, so if a row fails to convert, the shared list
            // holds only the rows read before the failure, not the previous contents.
            GlobalVariables.Client_test_type_table = new List<GlobalVariables.ClientTestType>();
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    GlobalVariables.ClientTestType temp = new GlobalVariables.ClientTestType();

                    // A cell is used only when the column exists and the value is not DBNull. The
                    // casts unbox, so the cell must hold a boxed int (int-backed enum for
                    // ClientID); any other type throws InvalidCastException into the catch.
                    if (data_table.Columns.Contains("ClientID") && row["ClientID"] != System.DBNull.Value)
                        temp.Client_id = (GlobalVariables.ClientType)row["ClientID"];
                    if (data_table.Columns.Contains("ProjectID") && row["ProjectID"] != System.DBNull.Value)
                        temp.Project_id = (int)row["ProjectID"];
                    if (data_table.Columns.Contains("TestID") && row["TestID"] != System.DBNull.Value)
                        temp.Test_id = (int)row["TestID"];

                    GlobalVariables.Client_test_type_table.Add(temp);
                }
            }
            catch (Exception e){ Catch_exception(e, "Insert_client_test_type_table_to_list"); }
        }



        #region Insert table data to list  


        /// <summary>
        /// Fills Robot_models_table. Unlike the client test type loader, it indexes columns
        /// directly, so a table missing any of the four columns throws ArgumentException, which
        /// ends the load in the catch.
        /// </summary>
        public static void Insert_model_table_to_list(DataTable data_table)
        {
            GlobalVariables.Robot_models_table = new List<GlobalVariables.RobotModel>();
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    GlobalVariables.RobotModel temp = new GlobalVariables.RobotModel();

                    // DBNull cells are skipped and leave the field at its default, so a row with
                    // only a model name still becomes an entry.
                    if (row["product family id"] != System.DBNull.Value)
                        temp.robot_type = (int)row["product family id"];
                    if (row["model id"] != System.DBNull.Value)
                        temp.model_id = (int)row["model id"];
                    if (row["model name"] != System.DBNull.Value)
                        temp.model_name = row["model name"].ToString();
                    if (row["product line name"] != System.DBNull.Value)
                        temp.product_line_name = row["product line name"].ToString();

                    GlobalVariables.Robot_models_table.Add(temp);
                }
            }
            catch (Exception ex)
            {
                // A failed conversion is reported to the user and also clears Network_connection.
                // While that flag is false, Get_selected_language returns without querying.
                Show_user_message("SQL DATA", "There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, System.Reflection.MethodBase.GetCurrentMethod().Name, 7296, "Insert model table");
            }
        }

        /// <summary>
        /// Fills Software_version_table and, only after every row has converted, publishes
        /// ServerSettingEvent. Subscribers therefore never receive a half-built list; on failure
        /// they get nothing and a notification is sent instead.
        /// </summary>
        public static void Insert_software_versions_table_to_list(DataTable data_table)
        {                       
            GlobalVariables.Software_version_table = new List<GlobalVariables.SoftwareVerions>();
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    GlobalVariables.SoftwareVerions temp = new GlobalVariables.SoftwareVerions();

                    if (row["Robot Type"] != System.DBNull.Value)
                        temp.Robot_type = (int)row["Robot Type"];
                    if (row["Configuration"] != System.DBNull.Value)
                        temp.Configuration = (int)row["Configuration"];
                    // Mainboard Versions and ESB are each stored as one string in the database.
                    // The GlobalFunctions helpers split that string into a list of ints and a list
                    // respectively.
                    if (row["Mainboard Versions"] != System.DBNull.Value)
                        temp.Mainboard_versions = GlobalFunctions.Convert_db_string_format_to_List_int(row["Mainboard Versions"].ToString());
                    if (row["Software Version Path"] != System.DBNull.Value)
                        temp.Software_version_path = row["Software Version Path"].ToString();
                    if (row["Software Version Release Id"] != System.DBNull.Value)
                        temp.software_version_release_id = (int)row["Software Version Release Id"];
                    if (row["Software Version Test Id"] != System.DBNull.Value)
                        temp.software_version_test_id = (int)row["Software Version Test Id"];
 
                    if (row["ESB"] != System.DBNull.Value)
                        temp.esb = GlobalFunctions.Convert_db_string_format_to_List(row["ESB"].ToString());
                    if (row["Comments"] != System.DBNull.Value)
                        temp.comments = row["Comments"].ToString();
                    if (row["ROM CRC"] != System.DBNull.Value)
                        temp.Rom_crc = (int)row["ROM CRC"];
                    // Enum.Parse accepts either a member name or its numeric text. Text that
                    // matches neither throws ArgumentException, which aborts the whole load, not
                    // just this row.
                    if (row["Cpu Memory Size"] != System.DBNull.Value)
                        temp.cpu_memory_size = (GlobalVariables.RobotCpuMemorySize)Enum.Parse(typeof(GlobalVariables.RobotCpuMemorySize), row["Cpu Memory Size"].ToString());
 
                    GlobalVariables.Software_version_table.Add(temp);
                }                              
                // The event carries both the raw table and the parsed list, so subscribers can
                // show either one without querying again.
                Publish(new ServerSettingEvent(data_table, GlobalVariables.Software_version_table));
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, System.Reflection.MethodBase.GetCurrentMethod().Name, 7350, "Insert software version");
            }
        }

        /// <summary>
        /// Fills Debug_info_Table, one entry per debug row, with its parameter names taken from the
        /// numbered "Param n" columns. It then counts how many entries share each debug type.
        /// </summary>
        public static void Insert_debug_info_table_to_list(DataTable data_table)
        {
            GlobalVariables.Debug_info_Table = new List<GlobalVariables.DebugInfoType>();
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    GlobalVariables.DebugInfoType temp = new GlobalVariables.DebugInfoType();

                    if (row["product family id"] != System.DBNull.Value)
                        temp.Robot_type = (GlobalVariables.RobotType)row["product family id"];
                    if (row["Debug Type"] != System.DBNull.Value)
                        temp.Debug_id = (int)row["Debug Type"];
                    if (row["Debug Name"] != System.DBNull.Value)
                        temp.Debug_name = row["Debug Name"].ToString();
                    if (row["Row Prefix"] != System.DBNull.Value)
                        temp.Row_prefix = row["Row Prefix"].ToString();
                    if (row["Debug Row Number"] != System.DBNull.Value)
                        temp.Debug_row_number = (int)row["Debug Row Number"];
                    if (row["Debug Row Param Count"] != System.DBNull.Value)
                        temp.Debug_row_param_count = (int)row["Debug Row Param Count"];
                    if (row["Debug String"] != System.DBNull.Value)
                        temp.Debug_string = row["Debug String"].ToString();
                    if (row["Debug Group Name"] != System.DBNull.Value)
                        temp.Debug_gruop_name = row["Debug Group Name"].ToString();

                    // Parameters are read from Param 1 upward and stop at the first null cell, so
                    // names after a gap are ignored. Example: Param 1 "speed", Param 2 "speed",
                    // Param 3 null gives two entries, the second marked duplicated. If a needed
                    // "Param n" column does not exist, the indexer throws ArgumentException and
                    // the whole load ends in the catch.
                    for (int i = 1; i <= 150; i++)
                    {
                        if (row["Param " + i.ToString()] != System.DBNull.Value)
                        {
                            // The search runs over the names already added for this row only. The
                            // first occurrence of a name therefore stays unmarked, and only later
                            // repeats get Is_duplicated.
                            bool is_duplicated = temp.Debug_data.Find(name => name.Name == row["Param " + i.ToString()].ToString()) != null;                            
                            temp.Debug_data.Add(new GlobalVariables.DebugInfoType.DebugParametersType { Name = row["Param " + i.ToString()].ToString(), Is_duplicated = is_duplicated });
                        }
                        else
                            break;
                    }

                    GlobalVariables.Debug_info_Table.Add(temp);
                }

                // Runs after all rows are loaded, because each count needs the complete list.
                // Every entry gets the number of entries with the same Debug_id across the whole
                // table, whatever its robot type. Example: three entries with Debug_id 4 each get
                // Debug_row_count 3.
                for (int i = 0; i < GlobalVariables.Debug_info_Table.Count(); i++)
                    GlobalVariables.Debug_info_Table[i].Debug_row_count = GlobalVariables.Debug_info_Table.FindAll(same_debug_type => same_debug_type.Debug_id == GlobalVariables.Debug_info_Table[i].Debug_id).Count();
            }
       
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, System.Reflection.MethodBase.GetCurrentMethod().Name, 7417, "Insert debug info");
            }
        }

        /// <summary>
        /// Fills Robot_user_messages. Message Type and Robot Type are unboxed straight into enums,
        /// so those cells must hold boxed ints.
        /// </summary>
        public static void Insert_robot_user_messages_table_to_list(DataTable data_table)
        {
            GlobalVariables.Robot_user_messages = new List<GlobalVariables.RobotUserMessageType>();
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    GlobalVariables.RobotUserMessageType temp = new GlobalVariables.RobotUserMessageType();
                    
                    if (row["Message Type"] != System.DBNull.Value)
                        temp.Message_type = (GlobalVariables.RobotMessageType)row["Message Type"];
                    if (row["Robot Type"] != System.DBNull.Value)
                        temp.Robot_type = (GlobalVariables.RobotType)row["Robot Type"];
                    if (row["Message Id"] != System.DBNull.Value)
                        temp.Message_id = (int)row["Message Id"];
                    if (row["Message"] != System.DBNull.Value)
                        temp.Message = row["Message"].ToString();
                    GlobalVariables.Robot_user_messages.Add(temp);
                }
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, System.Reflection.MethodBase.GetCurrentMethod().Name, 7450, "Insert Robot User Messages");
            }
        }

        /// <summary>
        /// Fills Robot_edge_end_reasons with id and description pairs. It follows the same
        /// replace-then-fill pattern as the other loaders, including the partial list left behind
        /// on failure.
        /// </summary>
        public static void Insert_robot_edge_end_reasons_table_to_list(DataTable data_table)
        {
            GlobalVariables.Robot_edge_end_reasons = new List<GlobalVariables.RobotEdgeEndReasonType>();
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    GlobalVariables.RobotEdgeEndReasonType temp = new GlobalVariables.RobotEdgeEndReasonType();

                    if (row["edge end reason id"] != System.DBNull.Value)
                        temp.Id = (int)row["edge end reason id"];
                    if (row["edge end reason description"] != System.DBNull.Value)
                        temp.Edge_end_reason = row["edge end reason description"].ToString();
                    GlobalVariables.Robot_edge_end_reasons.Add(temp);
                }
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, System.Reflection.MethodBase.GetCurrentMethod().Name, 7477, "Insert_robot_edge_end_reasons_table_to_list");
            }
        }
        #endregion

        /// <summary>
        /// Tries each Sql_server_dns_list entry in order. The first that passes
        /// Check_sql_connection replaces Database_api and stops the loop, so later entries are
        /// never tried. The method then asks that connection for the table's current identity.
        /// </summary>
        public static int Sql_get_current_identity(string table_name)
        {
            foreach (GlobalVariables.SqlParamType item in Sql_server_dns_list)
            {
                if (Check_sql_connection(item.Dns_path, item.User_name, item.Password, item.Port))
                {
                    // Database_path is Dns_path and Port joined with no separator, so any
                    // separator must already be part of the stored values.
                    Database_api = new SqlAPI() { Database_path = item.Dns_path + item.Port, Database_username = item.User_name, Database_password = item.Password, Database_initial_catalog = Local_sql_server_path.Default_db };
                    Remote_sql_server_connection = true;
                    break;
                }
            }
            // The catalog is overwritten with SW_TESTING right after Default_db was set. This also
            // happens to the existing Database_api when no server answered.
            Database_api.Database_initial_catalog  = "SW_TESTING";
           
            // Remote_sql_server_connection is never reset here, so an earlier true value lets the
            // query run on the previous Database_api even when no listed server answered. The
            // method returns -1 only while the flag is false.
            if(Remote_sql_server_connection)
                return Database_api.Get_current_identity(table_name);
            return -1;
        }



        #region Get tables

        /// <summary>
        /// Fills Mails_configuration. There is no try block, so a conversion exception reaches the
        /// caller and leaves the list with the rows read so far.
        /// </summary>
        public static void Get_mail_configurations (DataTable data_table)
        {
            Mails_configuration = new List<GlobalVariables.MailConfigurationType>();
            GlobalVariables.MailConfigurationType temp;
            foreach (DataRow row in data_table.Rows)
            {
                temp = new GlobalVariables.MailConfigurationType();
                if (data_table.Columns.Contains("Application Type") && row["Application Type"] != System.DBNull.Value)
                    temp.Application_type = row["Application Type"].ToString();
                if (data_table.Columns.Contains("Feedback Type") && row["Feedback Type"] != System.DBNull.Value)
                    temp.Feedback_type = (GlobalVariables.MailFeedbackType)row["Feedback Type"];
                if (data_table.Columns.Contains("Source Mail") && row["Source Mail"] != System.DBNull.Value)
                    temp.Source_mail = row["Source Mail"].ToString();
                if (data_table.Columns.Contains("User Name") && row["User Name"] != System.DBNull.Value)
                    temp.User_name = row["User Name"].ToString();
                if (data_table.Columns.Contains("Password") && row["Password"] != System.DBNull.Value)
                    temp.Password = row["Password"].ToString();
                if (data_table.Columns.Contains("Port") && row["Port"] != System.DBNull.Value)
                    temp.Port = (int)row["Port"];
                if (data_table.Columns.Contains("Smtp") && row["Smtp"] != System.DBNull.Value)
                    temp.Smtp = row["Smtp"].ToString();
                // The addresses are split on commas without trimming, so "one, two" yields "one"
                // and " two", with a leading space.
                if (data_table.Columns.Contains("Mail Adresses") && row["Mail Adresses"] != System.DBNull.Value)
                    temp.Mail_adresses = new List<string>(row["Mail Adresses"].ToString().Split(','));
                if (data_table.Columns.Contains("Max Size") && row["Max Size"] != System.DBNull.Value)
                    temp.Max_size = (int)row["Max Size"];

                Mails_configuration.Add(temp);
            }
        }

        /// <summary>
        /// Fills Robotools_translate_users. Every permission and language column is unboxed as
        /// bool, so those cells must hold bit values; a missing column leaves the flag false. The
        /// event is published after the loop and carries the raw table and the list.
        /// </summary>
        public static void Get_robotools_translate_users(DataTable data_table)
        {
            Robotools_translate_users = new List<GlobalVariables.RobotoolsTranslateUserType>();
            GlobalVariables.RobotoolsTranslateUserType temp;
            foreach (DataRow row in data_table.Rows)
            {
                temp = new GlobalVariables.RobotoolsTranslateUserType();
                if (data_table.Columns.Contains("User Name") && row["User Name"] != System.DBNull.Value)
                    temp.User_name = row["User Name"].ToString(); 
                if (data_table.Columns.Contains("Password") && row["Password"] != System.DBNull.Value)
                    temp.Password = row["Password"].ToString();
                if (data_table.Columns.Contains("Active") && row["Active"] != System.DBNull.Value)
                    temp.Active = (bool)row["Active"];
                if (data_table.Columns.Contains("Translate Tab") && row["Translate Tab"] != System.DBNull.Value)
                    temp.Translate_tab = (bool)row["Translate Tab"];
                if (data_table.Columns.Contains("Version Managemant Tab") && row["Version Managemant Tab"] != System.DBNull.Value)
                    temp.Version_managemant_tab = (bool)row["Version Managemant Tab"];
                if (data_table.Columns.Contains("Admin Managment") && row["Admin Managment"] != System.DBNull.Value)
                    temp.Admin_managment = (bool)row["Admin Managment"];
                if (data_table.Columns.Contains("Admin Name") && row["Admin Name"] != System.DBNull.Value)
                    temp.Admin_name = row["Admin Name"].ToString();
                if (data_table.Columns.Contains("German") && row["German"] != System.DBNull.Value)
                    temp.German = (bool)row["German"];
                if (data_table.Columns.Contains("Danish") && row["Danish"] != System.DBNull.Value)
                    temp.Danish = (bool)row["Danish"];
                if (data_table.Columns.Contains("French") && row["French"] != System.DBNull.Value)
                    temp.French = (bool)row["French"];
                if (data_table.Columns.Contains("Italian") && row["Italian"] != System.DBNull.Value)
                    temp.Italian = (bool)row["Italian"];
                if (data_table.Columns.Contains("Norwegian") && row["Norwegian"] != System.DBNull.Value)
                    temp.Norwegian = (bool)row["Norwegian"];
                if (data_table.Columns.Contains("Swedish") && row["Swedish"] != System.DBNull.Value)
                    temp.Swedish = (bool)row["Swedish"];
                if (data_table.Columns.Contains("Dutch") && row["Dutch"] != System.DBNull.Value)
                    temp.Dutch = (bool)row["Dutch"];
                if (data_table.Columns.Contains("English Validation") && row["English Validation"] != System.DBNull.Value)
                    temp.English_validation = (bool)row["English Validation"];
                if (data_table.Columns.Contains("Language Option") && row["Language Option"] != System.DBNull.Value)
                    temp.Language_option = (bool)row["Language Option"];
                if (data_table.Columns.Contains("Export To Excel") && row["Export To Excel"] != System.DBNull.Value)
                    temp.Export_to_excel = (bool)row["Export To Excel"];
                if (data_table.Columns.Contains("Controller Column") && row["Controller Column"] != System.DBNull.Value)
                    temp.Controller_column = (bool)row["Controller Column"];
                if (data_table.Columns.Contains("Delete Rows") && row["Delete Rows"] != System.DBNull.Value)
                    temp.Delete_rows = (bool)row["Delete Rows"];
                if (data_table.Columns.Contains("First Validation") && row["First Validation"] != System.DBNull.Value)
                    temp.First_validation = (bool)row["First Validation"];

                Robotools_translate_users.Add(temp);
            }
            Publish(new LanguageTableEvent(null, data_table, Robotools_translate_users));
        }

        /// <summary>
        /// Does nothing when the language is already selected. Otherwise it stores the choice,
        /// persisted as the enum's int value, then rebuilds the dictionary, then publishes the
        /// change, so subscribers already see the new translations. If Network_connection is false,
        /// the dictionary is left as it was, but the setting and the event still change.
        /// </summary>
        public static void Select_language(GlobalVariables.LanguagesType language)
        {
            if (language == GlobalVariables.Selected_language)
                return;

            GlobalVariables.Selected_language = language;

            Server.Properties.Settings.Default.Selected_language = (int)language;
            Server.Properties.Settings.Default.Save();
            Server.Properties.Settings.Default.Upgrade();

            Get_selected_language(language);

            Publish(new SelectedLanguageChangedEvent(language));

        }

        /// <summary>
        /// Restores the dictionary from the JSON in settings, using the same
        /// DictionaryAsArrayResolver that Get_selected_language writes with, so both sides agree on
        /// the format. If deserializing yields null, an empty dictionary is used so lookups need no
        /// null check.
        /// </summary>
        public static void Load_default_app_translations()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings { Formatting = Formatting.Indented, ContractResolver = new GlobalVariables.DictionaryAsArrayResolver() };
            string json_data = Server.Properties.Settings.Default.Traslation_jason;
            GlobalVariables.Languages_dictionary = JsonConvert.DeserializeObject<Dictionary<GlobalVariables.TranslationRowType, string>>(json_data, settings);
            if (GlobalVariables.Languages_dictionary == null)
                GlobalVariables.Languages_dictionary = new Dictionary<GlobalVariables.TranslationRowType, string>();
        }

        /// <summary>
        /// Dev users queue nothing. Other users have the key added to New_translation_keys before
        /// the event is signalled, so whatever waits on Robot_background_thread_pause_event finds
        /// the key already in the list.
        /// </summary>
        public static void Add_language_key(GlobalVariables.TranslationRowType translation_row)
        {
                if (User_type == GlobalVariables.UserType.Dev)
                {
                    return;
                }
                else
                {
                    GlobalVariables.New_translation_keys.Add(translation_row);
                    Robot_background_thread_pause_event.Set();
                }
        }

        /// <summary>
        /// Rebuilds Languages_dictionary from the Translations table in SW_ROBOTOOLS. The language
        /// column is found by the enum member's name. Nothing changes when Network_connection is
        /// false or the table lacks English or that column; the previous dictionary and cached JSON
        /// stay.
        /// </summary>
        public static void Get_selected_language(GlobalVariables.LanguagesType selected_language)
        {
            try
            {
                if (!Network_connection)
                    return;
                Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
                DataTable data_table = Database_api.Send_query("SELECT * FROM Translations");
                if (data_table.Columns.Contains("English") && data_table.Columns.Contains(selected_language.ToString()))
                {
                    // The dictionary is replaced before the rows are read. If a row throws, the
                    // partial dictionary stays in use, and the JSON copy is not saved because
                    // saving comes after the loop.
                    GlobalVariables.Languages_dictionary = new Dictionary<GlobalVariables.TranslationRowType, string>();
                    foreach (DataRow row in data_table.Rows)
                    {
                        // DBNull.ToString() gives an empty string, so a null cell and an empty
                        // cell both store "" as the translation.
                        var translation = row[selected_language.ToString()].ToString() != string.Empty ? row[selected_language.ToString()].ToString() : "";
                        var source_string = row["English"].ToString();
                        var controller_name = row["Controller Name"].ToString();
                        // Max Width and Font Size are unboxed as double, so those columns must
                        // hold float values; null becomes -1. Index has no null check, so a null
                        // Index throws into the catch.
                        var max_width = row["Max Width"] != System.DBNull.Value ? (double)row["Max Width"] : -1; 
                        var index = (int)row["Index"];
                        var font_weight = row["Font Weight"].ToString();
                        var font_family = row["Font Family"].ToString();
                        var font_style = row["Font Style"].ToString();
                        var font_stretch = row["Font Stretch"].ToString();
                        var font_size = row["Font Size"] != System.DBNull.Value ? (double)row["Font Size"] : -1;
                        var english_validation = row["English Validation"] != System.DBNull.Value ? (bool)row["English Validation"] ? 1 : 0 : -1;
                        GlobalVariables.TranslationRowType translation_row_type = new GlobalVariables.TranslationRowType(source_string, controller_name, max_width, font_weight, font_family, font_style, font_stretch, font_size, index);
                        // Keys are compared by TranslationRowType equality, so when rows repeat a
                        // key, the first row's translation wins.
                        if (!GlobalVariables.Languages_dictionary.ContainsKey(translation_row_type))
                        {
                            GlobalVariables.Languages_dictionary.Add(translation_row_type, translation);
                        }
                    }
                    JsonSerializerSettings json_settings = new JsonSerializerSettings { Formatting = Formatting.Indented, ContractResolver = new GlobalVariables.DictionaryAsArrayResolver() };

                    // The rebuilt dictionary becomes the cached copy that
                    // Load_default_app_translations reads when the database is not used.
                    Server.Properties.Settings.Default.Traslation_jason = String.Empty;
                    Server.Properties.Settings.Default.Traslation_jason = JsonConvert.SerializeObject(GlobalVariables.Languages_dictionary, json_settings);

                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
            }
            catch (Exception ex)
            {
                Catch_exception(ex, System.Reflection.MethodBase.GetCurrentMethod().Name, 7717, "Get Translation Table");
            }
        }

        /// <summary>
        /// Treats a key as known when any dictionary key has the same Source_string and
        /// Controller_name, whatever its width or font fields. Otherwise it inserts a row into
        /// Translations and adds the key with an empty translation, so a repeat call for the same
        /// pair returns early. If Add_row throws, the dictionary is not changed.
        /// </summary>
        public static void Insert_new_traslations(GlobalVariables.TranslationRowType new_translation_key)
        {
            try
            {
                if (GlobalVariables.Languages_dictionary.Keys.FirstOrDefault(key => key.Source_string == new_translation_key.Source_string && key.Controller_name == new_translation_key.Controller_name) != null)
                {
                    return;
                }

                Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
                // Infinity or NaN becomes an empty string; a finite width keeps its text. Example:
                // PositiveInfinity gives "", 120 gives "120", and 0 gives "0".
                string max_witdh_string = !double.IsInfinity(new_translation_key.Max_witdh) && !double.IsNaN(new_translation_key.Max_witdh) 
                                                ? new_translation_key.Max_witdh.ToString() : "";
                string[] columns = { GlobalVariables.LanguagesType.English.ToString(), "Max Width", "Controller Name", "Font Weight", "Font Family",
                                     "Font Style", "Font Stretch", "Font Size" };
                string[] values = { new_translation_key.Source_string,  max_witdh_string, new_translation_key.Controller_name, new_translation_key.Font_weight,
                                    new_translation_key.Font_family, new_translation_key.Font_style, new_translation_key.Font_stretch, new_translation_key.Font_size.ToString()};
                // 0 and 2 are the positions of English and Controller Name in the columns array.
                Database_api.Add_row("Translations", columns, values, false, true, new List<int>() { 0, 2 });
                GlobalVariables.Languages_dictionary.Add(new_translation_key, "");
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Runs only when some dictionary key shares Source_string, whatever its Controller_name.
        /// The WHERE part matches all eight fields as formatted here. The SET part writes the key's
        /// own English and Controller Name values.
        /// </summary>
        private static void Update_traslation_data_base(GlobalVariables.TranslationRowType new_translation_key)
        {
            try
            {
                if (GlobalVariables.Languages_dictionary.Keys.FirstOrDefault(key => key.Source_string == new_translation_key.Source_string) != null)
                {
                    Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
                    // Unlike Insert_new_traslations, a width of 0 is also written as an empty
                    // string here.
                    string max_witdh_string = !double.IsInfinity(new_translation_key.Max_witdh) && !double.IsNaN(new_translation_key.Max_witdh) && new_translation_key.Max_witdh != 0
                                                    ? new_translation_key.Max_witdh.ToString() : "";
                    string[] columns_where = { GlobalVariables.LanguagesType.English.ToString(), "Max Width", "Controller Name", "Font Weight", "Font Family",
                                               "Font Style", "Font Stretch", "Font Size" };
                    string[] values_where = { new_translation_key.Source_string,  max_witdh_string, new_translation_key.Controller_name, new_translation_key.Font_weight,
                                              new_translation_key.Font_family, new_translation_key.Font_style, new_translation_key.Font_stretch, new_translation_key.Font_size.ToString()};

                    List<string> columns = new List<string> { GlobalVariables.LanguagesType.English.ToString(), "Controller Name" };
                    List<string> values = new List<string> { new_translation_key.Source_string , new_translation_key.Controller_name };
                    Database_api.Update_row("Translations", columns_where, values_where, columns, values);
                    GlobalVariables.Languages_dictionary.Add(new_translation_key, "");
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// The query is built from columns and condition as given, and condition is appended right
        /// after the table name. It must supply its own leading space and keyword, e.g. " WHERE
        /// [Index] = 3". The table is fully qualified, so no catalog change is needed.
        /// </summary>
        public static void Get_language_table(string columns = "*", string condition = "")
        {
            var data_table = Database_api.Send_query("SELECT " + columns + " FROM [SW_ROBOTOOLS].[dbo].[Translations]" + condition);
            Publish(new LanguageTableEvent(data_table, null, null));
        }

        /// <summary>
        /// This and the following Get_*_table methods differ only in the table queried and the
        /// LanguageTableEvent argument that carries the result. Subscribers tell the tables apart
        /// by that position; here it is the fourth.
        /// </summary>
        public static void Get_stop_reasons_table(string columns = "*", string condition = "")
        {
            var data_table = Database_api.Send_query("SELECT " + columns + " FROM [SW_DATA_GENERAL].[dbo].[Stop Reasons]" + condition);
            Publish(new LanguageTableEvent(null, null, null, data_table));
        }

        /// <summary>
        /// Robot Messages results travel in the sixth event argument.
        /// </summary>
        public static void Get_robot_messages_table(string columns = "*", string condition = "")
        {
            var data_table = Database_api.Send_query("SELECT " + columns + " FROM [SW_ROBOTOOLS].[dbo].[Robot Messages]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, null, data_table));
        }

        /// <summary>
        /// Edge Near Wire End Reasons results travel in the eighth event argument.
        /// </summary>
        public static void Get_edge_near_wire_end_reasons_table(string columns = "*", string condition = "")
        {
            var data_table = Database_api.Send_query("SELECT " + columns + " FROM [SW_DATA_GENERAL].[dbo].[Edge Near Wire End Reasons]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, null, null, null, data_table));
        }

        /// <summary>
        /// Edge End Reasons results travel in the seventh event argument, before the near-wire
        /// table's slot.
        /// </summary>
        public static void Get_edge_end_reasons_table(string columns = "*", string condition = "")
        {
            var data_table = Database_api.Send_query("SELECT " + columns + " FROM [SW_DATA_GENERAL].[dbo].[Edge End Reasons]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, null, null, data_table));
        }

        /// <summary>
        /// Departure Disable Reasons results travel in the fifth event argument.
        /// </summary>
        public static void Get_departure_disable_reasons_table(string columns = "*", string condition = "")
        {
            var data_table = Database_api.Send_query("SELECT " + columns + " FROM [SW_DATA_GENERAL].[dbo].[Departure Disable Reasons]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, data_table));
        }

        /// <summary>
        /// Operation Stop States results travel in the ninth event argument.
        /// </summary>
        public static void Get_operation_stop_states_table(string columns = "*", string condition = "")
        {
            var data_table = Database_api.Send_query("SELECT " + columns + " FROM [SW_DATA_GENERAL].[dbo].[Operation Stop States]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, null, null, null, null, data_table));
        }

        /// <summary>
        /// Operation Stop Event Types results travel in the tenth event argument.
        /// </summary>
        public static void Get_operation_stop_event_types_table(string columns = "*", string condition = "")
        {
            var data_table = Database_api.Send_query("SELECT " + columns + " FROM [SW_DATA_GENERAL].[dbo].[Operation Stop Event Types]" + condition);
            Publish(new LanguageTableEvent(null, null, null, null, null, null, null, null, null, data_table));
        }

        /// <summary>
        /// The table name is not qualified with a database, so the catalog is set first. The event
        /// carries only the raw table; the parsed list is built by
        /// Insert_software_versions_table_to_list.
        /// </summary>
        public static void Get_software_version_table(string columns = "*", string condition = "")
        {
            Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
            var data_table = Database_api.Send_query("SELECT " + columns + " FROM [Software Versions Beta]" + condition);
            Publish(new ServerSettingEvent(data_table));
        }

        /// <summary>
        /// Sets the SW_ROBOTOOLS catalog, then attempts Database_api.Connect("3") and logs the
        /// boolean result. Any exception counts as no connection.
        /// </summary>
        public static bool Check_history_data_connection()
        {
            try
            {
                Database_api.Database_initial_catalog = "SW_ROBOTOOLS";
                var sql_data_connect = Database_api.Connect("3");
                Add_line_to_log_file("Data History check Connection", sql_data_connect.ToString());
                return sql_data_connect;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Probes PriorityAPI with a fixed serial and returns true unless the first returned entry
        /// matches one of the failure patterns below. Any exception, including an empty result,
        /// returns false.
        /// </summary>
        public static bool Check_priority_connection()
        {
            try
            {
                var returned_data = PriorityAPI.Get_all_robot_data_from_priority("RC1751024068", 3000);
                Add_line_to_log_file("Data History priority Connection", returned_data[0]);
                // Checks run in order: the timeout text first, then the text after the first '='
                // compared with "220" and "250". A first entry with no '=' makes Split('=')[1]
                // throw IndexOutOfRangeException, which the catch turns into false. Example:
                // "X=220" gives false, "X=200" gives true.
                if (returned_data[0] == "The operation has timed out")
                    return false;
                else if (returned_data[0].Split('=')[1] == "220")
                    return false;
                else if (returned_data[0].Split('=')[1] == "250")
                    return false;
                else if (returned_data[0] == "The remote name could not be resolved: 'testersmain.synodor.com'")
                    return false;
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }


        /// <summary>
        /// With no serial given, it uses the connected robot's serial, and returns false if no
        /// robot is connected. It returns true unless the first entry is the name-resolution
        /// failure text or the second entry is one of the listed error messages.
        /// </summary>
        public static bool Check_robot_serial_vs_priority(string robot_serial_number = null)
        {
            try
            {
                if (robot_serial_number == null)
                    if (Robot_info.Is_connected)
                        robot_serial_number = Robot_info.Robot_serial_number;
                    else
                        return false;
                var returned_data = PriorityAPI.Get_all_robot_data_from_priority(robot_serial_number, 3000);
                if(returned_data[0]== "The remote name could not be resolved: 'testersmain.synodor.com'")
                {
                    return false;
                }
                var error_code = returned_data[1];
                // These are exact string comparisons, so any other error text in the second entry
                // still counts as a match. A result with fewer than two entries throws into the
                // catch and returns false.
                return (error_code != "ErrorMsg=No Data Found"
                 && error_code != "ErrorMsg=Parameter input is not valid" 
                 && error_code != "ErrorMsg=You are not authorized to use this service,please contact LanviRel .");
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Takes the robot type from the platform entry of the PriorityAPI data when one is
        /// present, and otherwise from letters in the serial number. It starts from None, and None
        /// is also the result when nothing matches.
        /// </summary>
        public static GlobalVariables.RobotType Check_robot_type_vs_priority(string robot_serial_number = null)
        {
            GlobalVariables.RobotType robot_type = GlobalVariables.RobotType.None;
            try
            {
                if (robot_serial_number == null)
                    if (Robot_info.Is_connected)
                        robot_serial_number = Robot_info.Robot_serial_number;
                    else
                        return robot_type;
                var platform_data = PriorityAPI.Get_all_robot_data_from_priority(robot_serial_number);
                // Count() - 1 >= 19 means at least 20 entries, so index 19 exists.
                if (platform_data.Count() - 1 >= 19)
                {
                    var received_parameter = platform_data[19];
                    switch (received_parameter)
                    {
                        // Entry 19 must match one of these texts exactly. Any other text falls
                        // back to the two-letter markers in the serial, and a serial with none of
                        // them leaves the type None.
                        case "Platform=RS Robot": robot_type = GlobalVariables.RobotType.RS_robot; break;
                        case "Platform=RC Robot": robot_type = GlobalVariables.RobotType.RC_robot; break;
                        case "Platform=RX Robot": robot_type = GlobalVariables.RobotType.RX_robot; break;
                        case "Platform=RK Robot": robot_type = GlobalVariables.RobotType.RK_robot; break;
                        default:
                            {
                                if (robot_serial_number.Contains("RS"))
                                { robot_type = GlobalVariables.RobotType.RS_robot; }
                                else if (robot_serial_number.Contains("RC"))
                                { robot_type = GlobalVariables.RobotType.RC_robot; }
                                else if (robot_serial_number.Contains("RX"))
                                { robot_type = GlobalVariables.RobotType.RX_robot; }
                                else if (robot_serial_number.Contains("RK"))
                                { robot_type = GlobalVariables.RobotType.RK_robot; }
                            }
                            break;
                    }
                }
                else
                {
                    // With a short response, a serial's first letter also counts. Checks run RS,
                    // RC, RX, RK in order, so "S100" gives RS_robot, and "XRC1" gives RC_robot
                    // because the RC check comes before the X check.
                    if (robot_serial_number.Contains("RS") || robot_serial_number.StartsWith("S"))
                    { robot_type = GlobalVariables.RobotType.RS_robot; }
                    else if (robot_serial_number.Contains("RC") || robot_serial_number.StartsWith("C"))
                    { robot_type = GlobalVariables.RobotType.RC_robot; }
                    else if (robot_serial_number.Contains("RX") || robot_serial_number.StartsWith("X"))
                    { robot_type = GlobalVariables.RobotType.RX_robot; }
                    else if (robot_serial_number.Contains("RK") || robot_serial_number.StartsWith("K"))
                    { robot_type = GlobalVariables.RobotType.RK_robot; }
                }
                // The result is logged even when it is None, together with the serial that was
                // used.
                Add_line_to_log_file("priority Check Robot type", "robot_serial_number = " + robot_serial_number + ", robot_type = " + robot_type.ToString());
                return robot_type;
            }
            catch (Exception e)
            {
                // Returns whatever type was set before the exception, which is None unless the
                // failure came after the type was decided, such as in logging.
                return robot_type;
            }
        }



        #endregion Get tables
        #endregion Public methods
    }
}
