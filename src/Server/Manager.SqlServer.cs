/*
 * Moves test definitions between in-memory objects and SQL Server in both directions, and gathers
 * the database items that are to be backed up. Run_build_test_stored_procedure turns each Test
 * into four parent/child DataTables and sends them to a stored procedure. The Insert_* methods do
 * the reverse: they rebuild the shared Test_list from query results, and they must run in order
 * (tests, then devices, then commands, then results), because each later step attaches its rows to
 * objects the earlier step created. Insert_bit_table_to_list fills BIT_table on its own. The
 * Sql_server_get_* methods repoint one shared DatabaseAPI handler at each listed database and
 * append what they collect to the global backup lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Timers;
using static Server.GlobalVariables;
using static Server.GlobalFunctions;
using Server.API;
using Newtonsoft.Json;
using Google.Protobuf;
using Newtonsoft.Json.Serialization;

namespace Server
{
    public static partial class Manager
    {
        #region SQL Server
        /// <summary>
        /// Sends each test to dbo.usp_BuildTest as a separate call. Every test gets its own
        /// SQLTestingTableType, so each call carries only that test's row plus its devices,
        /// commands and command parameters, tagged with the given client and project ids. Nothing
        /// runs unless a remote SQL Server connection or SQL Express is in use. An exception on any
        /// test ends the whole loop, so later tests in the list are not sent.
        /// </summary>
        public static void Run_build_test_stored_procedure(List<Test> tests, int client_id, int project_id)
        {
            // Both flags are global state. When both are false the method returns without touching
            // the database.
            if (Remote_sql_server_connection || IsWorkingWithSQLExpress)
            {
                try
                {
                    // Only the remote server gets its catalog switched here. With SQL Express the
                    // handler keeps whatever database it already points at.
                    if (!IsWorkingWithSQLExpress)
                    {
                        Database_api.Database_initial_catalog = "SW_TESTING";
                    }

                    foreach (Test test in tests)
                    {
                        // Created fresh on every pass so that rows from one test never carry over
                        // into the next procedure call. @TestID is registered as the procedure's
                        // output parameter.
                        SQLTestingTableType dataset_type = new SQLTestingTableType
                        {
                            Stored_proc_output_param = new List<string> { "@TestID" }
                        };

                        var test_row = dataset_type.TVP_test.NewRow();

                        // Joins the robot ids into one comma-separated string, for example [1, 2,
                        // 3] becomes "1,2," then "1,2,3" once the trailing comma is trimmed. An
                        // empty list gives "", and a null list also leaves the column as "".
                        string robot_configuration = "";
                        if (test.Robot_configuration != null)
                        {
                            foreach (int robot in test.Robot_configuration)
                            {
                                robot_configuration += robot.ToString() + ",";
                            }
                            // Removes only the single trailing comma that the loop adds after the
                            // last id.
                            if (robot_configuration.EndsWith(","))
                                robot_configuration = robot_configuration.Remove(robot_configuration.Length - 1);
                        }

                        test_row["TestName"] = test.Test_name;
                        // Enum columns are stored through GetHashCode, which for an int-backed
                        // enum is the same as its numeric value.
                        test_row["RobotType"] = test.Robot_type.GetHashCode();
                        test_row["RobotConfiguration"] = robot_configuration;
                        test_row["RequiredLoops"] = test.Required_loops;
                        test_row["RequiredTime"] = test.Required_time;
                        test_row["ButtonText"] = test.Button_text;
                        test_row["ButtonImagePath"] = test.Button_image_path;
                        test_row["TestMessage"] = test.Test_message;
                        test_row["TestImagePath"] = test.Test_image_path;
                        test_row["IsTest"] = test.Show_in_tests;
                        test_row["IsCalibration"] = test.Show_in_calibrations;
                        test_row["IsBITTests"] = test.Show_in_bit_test;
                        test_row["IsBITCalibration"] = test.Show_in_bit_calibration;
                        test_row["IndicationID"] = test.Indication_id;
                        test_row["TestDescription"] = test.Test_description;
                        test_row["WhenToRun"] = test.When_to_run;
                        // Reads through Robot_info without a null check, so every Test passed in
                        // needs a populated Robot_info.
                        test_row["SoftwareReleaseID"] = test.Robot_info.Software_release_id;
                        test_row["SoftwareTestID"] = test.Robot_info.Software_test_id;
                        test_row["MainboardID"] = test.Robot_info.Mainboard_version;
                        test_row["APIVersionID"] = test.Robot_info.Api_version;

                        dataset_type.TVP_test.Rows.Add(test_row);

                        // Each device becomes a row in the device table. Commands in this test can
                        // refer to these rows through TestDeviceID.
                        foreach (
                            TestDeviceType device in
                            test.Devices)
                        {
                            DataRow test_device_row = dataset_type.TVP_test_device.NewRow();
                            test_device_row["TestDeviceID"] = device.Test_device_id;
                            test_device_row["DeviceType"] = device.Device_type.GetHashCode();
                            test_device_row["RobotType"] = device.Robot_type.GetHashCode();
                            test_device_row["DeviceName"] = device.Device_name;
                            test_device_row["DefaultCOM"] = device.Default_com;
                            test_device_row["ConnectionTypeID"] = device.Connection_type.GetHashCode();

                            dataset_type.TVP_test_device.Rows.Add(test_device_row);
                        }

                        // Commands and their result parameters go into two flat tables. Each
                        // parameter row is linked back to its command by CommandID, not by its
                        // position in the table.
                        foreach (
                            TestCommand command in
                            test.Test_commands)
                        {
                            DataRow test_command_row = dataset_type.TVP_test_command.NewRow();
                            test_command_row["CommandID"] = command.Command_id;
                            test_command_row["LoopID"] = command.Loop_id;
                            // The device id is written only when this test has at least one device
                            // row. Otherwise the column keeps the default of a new DataRow, so a
                            // command in a test without devices does not point at any device.
                            if(dataset_type.TVP_test_device.Rows.Count != 0)
                                test_command_row["TestDeviceID"] = command.Device_id;
                            test_command_row["CommandFunctionID"] = command.Command_function.GetHashCode();
                            test_command_row["CommandName"] = command.Command_name;
                            test_command_row["APIMessageID"] = command.Api_message_id;
                            test_command_row["APIMessageType"] = command.Api_message_type;
                            test_command_row["SubAPIMessageType"] = command.Sub_api_message_type;
                            test_command_row["WaitForResult"] = command.Wait_for_result;
                            test_command_row["CommandParameters"] = command.Parameters;
                            test_command_row["UserMessage"] = command.User_message;
                            test_command_row["ImagePath"] = command.Image_path;
                            test_command_row["PassNextCommand"] = command.Pass_next_command;
                            test_command_row["FailNextCommand"] = command.Fail_next_command;
                            test_command_row["PassUserMessage"] = command.Pass_user_message;
                            test_command_row["FailUserMessage"] = command.Fail_user_message;
                            test_command_row["PassImagePath"] = command.Pass_Image_Path;
                            test_command_row["FailImagePath"] = command.Fail_Image_Path;
                            test_command_row["OkButtonText"] = command.Ok_button_text;
                            test_command_row["CancelButtonText"] = command.Cancel_button_text;
                            test_command_row["InternalCommandID"] = command.Internal_command_id;
                            test_command_row["InternalTestID"] = command.Internal_test_id;
                            test_command_row["MaxCommunicationRetry"] = command.Max_communication_retry;
                            test_command_row["CommandDelay"] = command.Delay;
                            test_command_row["IsCancelButtonStopTest"] = command.Is_cancel_button_stop_test;

                            dataset_type.TVP_test_command.Rows.Add(test_command_row);
                            // A command's parameters are added right after the command row, and
                            // they are written in the order of Test_param_list.
                            foreach (
                                TestCommandParam test_command_param in
                                command.Test_param_list)
                            {
                                DataRow test_command_param_row = dataset_type.TVP_test_command_params.NewRow();
                                // Uses the same comma joining as the robot configuration. For
                                // example, expected values [0, 5] are stored as "0,5", and an
                                // empty list is stored as "".
                                string expected_values = "";
                                foreach (int expected_value in test_command_param.Expected_values)
                                {
                                    expected_values += expected_value.ToString() + ",";
                                }
                                if (expected_values.EndsWith(","))
                                    expected_values = expected_values.Remove(expected_values.Length - 1);
                                test_command_param_row["CommandID"] = test_command_param.Command_id;
                                test_command_param_row["ParamIndex"] = test_command_param.Result_index;
                                test_command_param_row["ParamName"] = test_command_param.Result_name;
                                // Boxing a nullable value that has no value gives null, and ??
                                // turns that into DBNull.Value so the cell is stored as SQL NULL.
                                // A value that is present, such as 10, is stored as is.
                                test_command_param_row["MinExpectedValue"] = (object)test_command_param.Min_expected_value ?? DBNull.Value;
                                test_command_param_row["MaxExpectedValue"] = (object)test_command_param.Max_expected_value ?? DBNull.Value;
                                test_command_param_row["AnalizeFunction"] = test_command_param.Analize_function.GetHashCode();
                                test_command_param_row["SamplingTime"] = test_command_param.Sampling_time;
                                test_command_param_row["SamplingNumber"] = test_command_param.Sampling_number;
                                test_command_param_row["SamplingDelay"] = test_command_param.Sampling_delay;
                                // The same null-to-DBNull mapping applies to the optional sampling
                                // timeout and to the two required-value limits below.
                                test_command_param_row["SamplingTimeout"] = (object)test_command_param.Sampling_timeout ?? DBNull.Value;
                                test_command_param_row["RequiredValueMin"] = (object)test_command_param.Required_value_min ?? DBNull.Value;
                                test_command_param_row["RequiredValueMax"] = (object)test_command_param.Required_value_max ?? DBNull.Value;
                                test_command_param_row["ExpectedValues"] = expected_values;
                                test_command_param_row["InputMask"] = test_command_param.Input_mask;
                                test_command_param_row["MaxRetry"] = test_command_param.Max_retry;

                                dataset_type.TVP_test_command_params.Rows.Add(test_command_param_row);
                            }
                        }

                        // The parameter names here must match the stored procedure's declared
                        // parameters and table-valued parameter types. They are added only after
                        // every row has been filled.
                        dataset_type.Proc_parameters.Add("@ClientID", client_id);
                        dataset_type.Proc_parameters.Add("@ProjectID", project_id);
                        dataset_type.Proc_parameters.Add("@TVP_Test", dataset_type.TVP_test);
                        dataset_type.Proc_parameters.Add("@TVP_TestDevice", dataset_type.TVP_test_device);
                        dataset_type.Proc_parameters.Add("@TVP_TestCommand", dataset_type.TVP_test_command);
                        dataset_type.Proc_parameters.Add("@TVP_TestCommandParams", dataset_type.TVP_test_command_params);
                        // Database_api is cast to SqlAPI, so this call assumes the SQL
                        // implementation is the one in use. The procedure's result is assigned to
                        // res.
                        var res =((SqlAPI)Database_api).Run_stored_procedure("dbo.usp_BuildTest", dataset_type.Proc_parameters, dataset_type.Stored_proc_output_param);
                    }
                }
                catch (Exception ex)
                {
                    // Any error on any test, whether a bad row value or a failed procedure call,
                    // ends up here, and the remaining tests are skipped.
                    Catch_exception(ex, "Run_build_test_stored_procedure");
                }
            }
        }
        /// <summary>
        /// Copies a database value into destination, converting it to T. If T is nullable, the
        /// conversion targets the underlying type, because Convert.ChangeType cannot produce a
        /// Nullable type directly. For example, with T = int? and a source of 5L, the value becomes
        /// Int32 5 and then int? 5. A null or DBNull source, or a failed conversion, leaves
        /// destination unchanged and throws nothing.
        /// </summary>
        public static void Get_object_value<T>(ref T destination, object source)
        {
            if (source == null || source == DBNull.Value)
                return;
            Type t = typeof(T);
            // GetUnderlyingType returns null for a type that is not nullable, and in that case T
            // itself is used.
            t = Nullable.GetUnderlyingType(t) ?? t;
            try
            {
                destination = (T)Convert.ChangeType(source, t);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// For each entry in Db_tables_to_backup, points the shared handler at that entry's
        /// database, reads the table sorted by the entry's column, and passes the table to the
        /// entry's save callback. It then appends a LocalDatabaseBackupType, holding the table and
        /// its last-updated time, to Remote_sql_server_tables_to_backup. The handler stays pointed
        /// at the last database it visited.
        /// </summary>
        static void Sql_server_get_tables(DatabaseAPI db_handler)
        {
            DataTable table;
            foreach (DbTablesType table_to_backup in Db_tables_to_backup)
            {
                table = new DataTable();
                try
                {
                    // The local .mdf file is used only when both the global SQL Express flag and
                    // the handler's own flag are set. In every other case the database is chosen
                    // by catalog name.
                    if (IsWorkingWithSQLExpress && db_handler.Is_sql_express)
                    {
                        // The file path is a fixed folder joined with the entry's database name
                        // plus ".mdf".
                        db_handler.Database_path = Path.Combine("C:\\RenbeLio\\Robotools\\Project\\Files\\Local DB", table_to_backup.Db_name + ".mdf");
                    }
                    else
                    {
                        db_handler.Database_initial_catalog = table_to_backup.Db_name;
                    }
                    // The save callback runs before the entry is added to the backup list. If
                    // either step throws, the entry is skipped and not added.
                    table = db_handler.Get_table(table_to_backup.Table_name, table_to_backup.Column_name_for_sorting);
                    table_to_backup.Save_table_function.Invoke(table);
                    Remote_sql_server_tables_to_backup.Add(new LocalDatabaseBackupType(table_to_backup.Db_name, table_to_backup.Table_name, table, db_handler.Get_last_updated_date_time(table_to_backup.Table_name,DataBaseItemType.TABLE), table_to_backup.Update));
                }
                catch (Exception ex)
                {
                    // A failure on one table is reported with that table's name, and the loop goes
                    // on to the next table.
                    Catch_exception(ex, "Sql_server_get_tables", 6750, table_to_backup.Table_name);
                }
            }

        }
        /// <summary>
        /// Does the same walk as Sql_server_get_tables, but over Db_user_defined_tables_to_backup.
        /// It reads no content: each entry in Remote_sql_server_user_defined_tables_to_backup gets
        /// an empty DataTable together with the last-updated time looked up as a user-defined type.
        /// </summary>
        static void Sql_server_get_user_defined_tables(DatabaseAPI db_handler)
        {
            DataTable table;
            foreach (DbTablesType table_to_backup in Db_user_defined_tables_to_backup)
            {
                // This table is never filled, so the backup entry only carries names, the
                // timestamp and the Update value.
                table = new DataTable();
                try
                {
                    if (IsWorkingWithSQLExpress && db_handler.Is_sql_express)
                    {
                        db_handler.Database_path = Path.Combine("C:\\RenbeLio\\Robotools\\Project\\Files\\Local DB", table_to_backup.Db_name + ".mdf");
                    }
                    else
                    {
                        db_handler.Database_initial_catalog = table_to_backup.Db_name;
                    }
                    Remote_sql_server_user_defined_tables_to_backup.Add(new LocalDatabaseBackupType(table_to_backup.Db_name, table_to_backup.Table_name, table, db_handler.Get_last_updated_date_time(table_to_backup.Table_name, DataBaseItemType.USER_DEFINED_TYPE), table_to_backup.Update));
                }
                catch (Exception ex)
                {
                    Catch_exception(ex, "Sql_server_get_user_defined_tables", 6779, table_to_backup.Table_name);
                }
            }

        }
        /// <summary>
        /// Does the same walk again, this time for Db_store_procedures_to_backup. Each entry gets
        /// an empty DataTable and the last-updated time looked up as a stored procedure, and it is
        /// appended to Remote_sql_server_stored_procedures_to_backup.
        /// </summary>
        static void Sql_server_get_stored_procedures(DatabaseAPI db_handler)
        {
            DataTable table;
            foreach (DbTablesType table_to_backup in Db_store_procedures_to_backup)
            {
                table = new DataTable();
                try
                {
                    if (IsWorkingWithSQLExpress && db_handler.Is_sql_express)
                    {
                        db_handler.Database_path = Path.Combine("C:\\RenbeLio\\Robotools\\Project\\Files\\Local DB", table_to_backup.Db_name + ".mdf");
                    }
                    else
                    {
                        db_handler.Database_initial_catalog = table_to_backup.Db_name;
                    }
                    Remote_sql_server_stored_procedures_to_backup.Add(new LocalDatabaseBackupType(table_to_backup.Db_name, table_to_backup.Table_name, table, db_handler.Get_last_updated_date_time(table_to_backup.Table_name, DataBaseItemType.STORED_PROCEDURE), table_to_backup.Update));
                }
                catch (Exception ex)
                {
                    Catch_exception(ex, "Sql_server_get_stored_procedures", 6808, table_to_backup.Table_name);
                }
            }

        }
        #endregion
        #region SQL Server Insert To List
        /// <summary>
        /// Rebuilds Test_list from a test query result. It is the first step of the load: the
        /// devices, commands and results loaders all look up tests in the list built here. A test
        /// is kept only when Client_test_type_table has an entry for the current Client_type and
        /// that test's id.
        /// </summary>
        public static void Insert_tests_type_table_to_list(DataTable data_table)
        {
            // The list is replaced before any row is read. If a row fails later, Test_list keeps
            // only the tests added before the failure.
            Test_list = new List<Test>();
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    Test test_type = new Test();

                    // Each column is checked for presence and for NULL before it is read, so a
                    // missing column or a NULL cell leaves that property at the default set by
                    // Test's constructor.
                    if (data_table.Columns.Contains("TestID") && row["TestID"] != DBNull.Value)
                        test_type.Test_id = (int)row["TestID"];
                    if (data_table.Columns.Contains("TestName") && row["TestName"] != DBNull.Value)
                        test_type.Test_name = row["TestName"].ToString();
                    if (data_table.Columns.Contains("RobotType") && row["RobotType"] != DBNull.Value)
                        test_type.Robot_type = (RobotType)((int)row["RobotType"]);
                    if (data_table.Columns.Contains("RobotConfiguration") && row["RobotConfiguration"] != DBNull.Value)
                        test_type.Robot_configuration = Convert_db_string_format_to_List_int(row["RobotConfiguration"].ToString());
                    if (data_table.Columns.Contains("RequiredLoops") && row["RequiredLoops"] != DBNull.Value)
                        test_type.Required_loops = (int)row["RequiredLoops"];
                    if (data_table.Columns.Contains("RequiredTime") && row["RequiredTime"] != DBNull.Value)
                        test_type.Required_time = (TimeSpan)row["RequiredTime"];
                    if (data_table.Columns.Contains("ButtonText") && row["ButtonText"] != DBNull.Value)
                        test_type.Button_text = row["ButtonText"].ToString();
                    if (data_table.Columns.Contains("ButtonImagePath") && row["ButtonImagePath"] != DBNull.Value)
                        test_type.Button_image_path = row["ButtonImagePath"].ToString();
                    if (data_table.Columns.Contains("TestMessage") && row["TestMessage"] != DBNull.Value)
                        test_type.Test_message = row["TestMessage"].ToString();
                    if (data_table.Columns.Contains("TestImagePath") && row["TestImagePath"] != DBNull.Value)
                        test_type.Test_image_path = row["TestImagePath"].ToString();
                    if (data_table.Columns.Contains("IsTest") && row["IsTest"] != DBNull.Value)
                        test_type.Show_in_tests = (bool)row["IsTest"];
                    if (data_table.Columns.Contains("IsCalibration") && row["IsCalibration"] != DBNull.Value)
                        test_type.Show_in_calibrations = (bool)row["IsCalibration"];
                    if (data_table.Columns.Contains("IsBITTests") && row["IsBITTests"] != DBNull.Value)
                        test_type.Show_in_bit_test = (bool)row["IsBITTests"];
                    if (data_table.Columns.Contains("IsBITCalibration") && row["IsBITCalibration"] != DBNull.Value)
                        test_type.Show_in_bit_calibration = (bool)row["IsBITCalibration"];
                    if (data_table.Columns.Contains("IndicationID") && row["IndicationID"] != DBNull.Value)
                        test_type.Indication_id = (int)row["IndicationID"];
                    if (data_table.Columns.Contains("TestDescription") && row["TestDescription"] != DBNull.Value)
                        test_type.Test_description = row["TestDescription"].ToString();
                    if (data_table.Columns.Contains("WhenToRun") && row["WhenToRun"] != DBNull.Value)
                        test_type.When_to_run = row["WhenToRun"].ToString();
                    if (data_table.Columns.Contains("SoftwareReleaseID") && row["SoftwareReleaseID"] != DBNull.Value)
                        test_type.Robot_info.Software_release_id = (int)row["SoftwareReleaseID"];
                    // SoftwareTestID is parsed from its text form rather than unboxed, so it
                    // accepts any column type whose text is a valid integer.
                    if (data_table.Columns.Contains("SoftwareTestID") && row["SoftwareTestID"] != DBNull.Value)
                        test_type.Robot_info.Software_test_id = Int32.Parse(row["SoftwareTestID"].ToString());
                    if (data_table.Columns.Contains("MainboardID") && row["MainboardID"] != DBNull.Value)
                        test_type.Robot_info.Mainboard_version = (int)row["MainboardID"];
                    if (data_table.Columns.Contains("APIVersionID") && row["APIVersionID"] != DBNull.Value)
                        test_type.Robot_info.Api_version = (int)row["APIVersionID"];

                    // Matches both the current client type and this row's test id. An empty result
                    // means the test belongs to no listed client and is dropped.
                    List<ClientTestType> client_type_list = Client_test_type_table.FindAll(client => (client.Client_id == Client_type) && test_type.Test_id == client.Test_id);
                    if (client_type_list.Count > 0)
                    {
                        foreach (ClientTestType client in client_type_list)
                        {
                            if (client.Client_id == ClientType.Robotools)
                            {
                                // Only entries for the one fixed client type set flags. Project
                                // ids 1 to 4 turn on the release, beta, dev and debug flags in
                                // that order, and any other id adds no flag. Since several entries
                                // can match, one test can end up with more than one flag set.
                                switch (client.Project_id)
                                {
                                    case 1:
                                        test_type.Show_on_release_version = true;                                        
                                        break;
                                    case 2:
                                        test_type.Show_on_beta_version = true;
                                        break;
                                    case 3:
                                        test_type.Show_on_dev_version = true;
                                        break;
                                    case 4:
                                        test_type.Show_on_debug_mode = true;
                                        break;
                                }
                            }
                        }
                        
                        // Added once per test, after all of its matching client entries have been
                        // applied.
                        Test_list.Add(test_type);
                    }

                }
            }
            catch (Exception ex)
            {
                // Every loader in this region handles failure the same way: it notifies the user,
                // sets Network_connection to false, and logs the error under its own name.
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, "Insert_tests_type_table_to_list", 6931, "Insert Test type table");
            }
        }
        /// <summary>
        /// Attaches device rows to tests already in Test_list. These columns are read without
        /// presence checks, so a missing column throws and ends the loop through the catch.
        /// </summary>
        public static void Insert_test_devices_table_to_list(DataTable data_table)
        {
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    TestDeviceType device = new TestDeviceType();

                    if (row["TestDeviceID"] != DBNull.Value)
                        device.Test_device_id = (int)row["TestDeviceID"];
                    if (row["TestID"] != DBNull.Value)
                        device.Test_id = (int)row["TestID"];
                    if (row["ConnectionTypeID"] != DBNull.Value)
                        device.Connection_type = (ConnectionType)row["ConnectionTypeID"];
                    if (row["DeviceType"] != DBNull.Value)
                        device.Device_type = (DeviceType)row["DeviceType"];
                    if (row["RobotType"] != DBNull.Value)
                        device.Robot_type = (RobotType)row["RobotType"];
                    if (row["DeviceName"] != DBNull.Value)
                        device.Device_name = row["DeviceName"].ToString();
                    if (row["DefaultCOM"] != DBNull.Value)
                        device.Default_com = row["DefaultCOM"].ToString().Replace(" ", "");

                    // A device whose TestID matches no loaded test is dropped without any message.
                    Test test_type = Test_list.Find(test => test.Test_id == device.Test_id);
                    if (test_type != null)
                        test_type.Devices.Add(device);
                }
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, "Insert_test_devices_table_to_list", 6974, "Insert Test devices table");
            }
        }
        /// <summary>
        /// Attaches command rows to their tests in Test_list. This has to run after the devices are
        /// loaded, because a command's Device_type is looked up among its test's Devices.
        /// </summary>
        public static void Insert_test_commands_table_to_list(DataTable data_table)
        {
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    TestCommand command = new TestCommand();

                    if (data_table.Columns.Contains("TestID") && row["TestID"] != DBNull.Value)
                        command.Test_id = (int)row["TestID"];

                    // The test is looked up first so that commands for tests that were filtered
                    // out are skipped before any other column is read.
                    Test test_type = Test_list.Find(test => test.Test_id == command.Test_id);

                    if (test_type == null)
                        continue; // Doesn't exist the test to which this command belongs. 

                    if (data_table.Columns.Contains("CommandID") && row["CommandID"] != DBNull.Value)
                        command.Command_id = (int)row["CommandID"];
                    if (data_table.Columns.Contains("LoopID") && row["LoopID"] != DBNull.Value)
                        command.Loop_id = (int)row["LoopID"];
                    if (data_table.Columns.Contains("CommandFunctionID") && row["CommandFunctionID"] != DBNull.Value)
                        command.Command_function = (CommandFunctions)row["CommandFunctionID"];
                    if (data_table.Columns.Contains("CommandName") && row["CommandName"] != DBNull.Value)
                        command.Command_name = row["CommandName"].ToString();
                    if (data_table.Columns.Contains("APIMessageID") && row["APIMessageID"] != DBNull.Value)
                        command.Api_message_id = (int)row["APIMessageID"];
                    if (data_table.Columns.Contains("APIMessageType") && row["APIMessageType"] != DBNull.Value)
                        command.Api_message_type = (int)row["APIMessageType"];
                    if (data_table.Columns.Contains("SubAPIMessageType") && row["SubAPIMessageType"] != DBNull.Value)
                        byte.TryParse(row["SubAPIMessageType"].ToString(), out command.Sub_api_message_type);
                    if (data_table.Columns.Contains("WaitForResult") && row["WaitForResult"] != DBNull.Value)
                        command.Wait_for_result = (bool)row["WaitForResult"];
                    if (data_table.Columns.Contains("CommandParameters") && row["CommandParameters"] != DBNull.Value)
                        command.Parameters = row["CommandParameters"].ToString();
                    if (data_table.Columns.Contains("UserMessage") && row["UserMessage"] != DBNull.Value)
                        command.User_message = row["UserMessage"].ToString();
                    if (data_table.Columns.Contains("ImagePath") && row["ImagePath"] != DBNull.Value)
                        command.Image_path = row["ImagePath"].ToString();
                    if (data_table.Columns.Contains("PassNextCommand") && row["PassNextCommand"] != DBNull.Value)
                        command.Pass_next_command = (int)row["PassNextCommand"];
                    if (data_table.Columns.Contains("FailNextCommand") && row["FailNextCommand"] != DBNull.Value)
                        command.Fail_next_command = row["FailNextCommand"].ToString();
                    if (data_table.Columns.Contains("PassUserMessage") && row["PassUserMessage"] != DBNull.Value)
                        command.Pass_user_message = row["PassUserMessage"].ToString();
                    if (data_table.Columns.Contains("PassImagePath") && row["PassImagePath"] != DBNull.Value)
                        command.Pass_Image_Path = row["PassImagePath"].ToString();
                    if (data_table.Columns.Contains("FailUserMessage") && row["FailUserMessage"] != DBNull.Value)
                        command.Fail_user_message = row["FailUserMessage"].ToString();
                    if (data_table.Columns.Contains("FailImagePath") && row["FailImagePath"] != DBNull.Value)
                        command.Fail_Image_Path = row["FailImagePath"].ToString();
                    if (data_table.Columns.Contains("OkButtonText") && row["OkButtonText"] != DBNull.Value)
                        Enum.TryParse(row["OkButtonText"].ToString(), out command.Ok_button_text);
                    if (data_table.Columns.Contains("CancelButtonText") && row["CancelButtonText"] != DBNull.Value)
                        Enum.TryParse(row["CancelButtonText"].ToString(), out command.Cancel_button_text);
                    if (data_table.Columns.Contains("InternalCommandID") && row["InternalCommandID"] != DBNull.Value)
                        command.Internal_command_id = (int)row["InternalCommandID"];
                    if (data_table.Columns.Contains("InternalTestID") && row["InternalTestID"] != DBNull.Value)
                        command.Internal_test_id = (int)row["InternalTestID"];
                    if (data_table.Columns.Contains("MaxCommunicationRetry") && row["MaxCommunicationRetry"] != DBNull.Value)
                        command.Max_communication_retry = (int)row["MaxCommunicationRetry"];
                    if (data_table.Columns.Contains("CommandDelay") && row["CommandDelay"] != DBNull.Value)
                        command.Delay = (int)row["CommandDelay"];
                    if (data_table.Columns.Contains("IsCancelButtonStopTest") && row["IsCancelButtonStopTest"] != DBNull.Value)
                        command.Is_cancel_button_stop_test = (bool)row["IsCancelButtonStopTest"];
                    if (data_table.Columns.Contains("TestDeviceID") && row["TestDeviceID"] != DBNull.Value)
                    {
                        command.Device_id = (int)row["TestDeviceID"];
                        // Find returns null when no device in the test has this id, and in that
                        // case Device_type stays null while Device_id keeps the number read from
                        // the row.
                        command.Device_type = Test_list.Find(test => test.Test_id == command.Test_id).Devices.Find(device => device.Test_device_id == command.Device_id);
                    }


                    test_type.Test_commands.Add(command);
                }
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, "Insert_test_commands_table_to_list", 7080, "Insert Test commands table");
            }
        }
        /// <summary>
        /// Attaches result-parameter rows to commands that are already loaded. A row is skipped
        /// when its test is unknown. A row whose CommandID matches no command in that test throws
        /// at the final Find, and that ends the rest of the loop through the catch.
        /// </summary>
        public static void Insert_test_results_table_to_list(DataTable data_table)
        {
            try
            {
                foreach (DataRow row in data_table.Rows)
                {
                    TestCommandParam test_result = new TestCommandParam();

                    if (row["TestCommandParamsID"] != DBNull.Value)
                        test_result.TestCommandParamID = (int)row["TestCommandParamsID"];
                    if (row["TestID"] != DBNull.Value)
                        test_result.Test_id = (int)row["TestID"];

                    // Rows that belong to tests filtered out earlier are skipped here, before
                    // their other columns are read.
                    Test test_type = Test_list.Find(test => test.Test_id == test_result.Test_id);

                    if (test_type == null)
                        continue; // Doesn't exist the test to which this command belongs.                 

                    if (row["CommandID"] != DBNull.Value)
                        test_result.Command_id = (int)row["CommandID"];
                    if (row["ParamIndex"] != DBNull.Value)
                        test_result.Result_index = (int)row["ParamIndex"];
                    if (row["ParamName"] != DBNull.Value)
                        test_result.Result_name = row["ParamName"].ToString();
                    if (row["MinExpectedValue"] != DBNull.Value)
                        test_result.Min_expected_value = (int)row["MinExpectedValue"];
                    if (row["MaxExpectedValue"] != DBNull.Value)
                        test_result.Max_expected_value = (int)row["MaxExpectedValue"];
                    if (row["AnalizeFunction"] != DBNull.Value)
                        test_result.Analize_function = (ResultAnalizeFunction)row["AnalizeFunction"];
                    if (row["SamplingTime"] != DBNull.Value)
                        test_result.Sampling_time = (int)row["SamplingTime"];
                    if (row["SamplingNumber"] != DBNull.Value)
                        test_result.Sampling_number = (int)row["SamplingNumber"];
                    if (row["SamplingDelay"] != DBNull.Value)
                        test_result.Sampling_delay = (int)row["SamplingDelay"];
                    if (row["SamplingTimeout"] != DBNull.Value)
                        test_result.Sampling_timeout = (int)row["SamplingTimeout"];
                    if (row["RequiredValueMin"] != DBNull.Value)
                        test_result.Required_value_min = (int)row["RequiredValueMin"];
                    if (row["RequiredValueMax"] != DBNull.Value)
                        test_result.Required_value_max = (int)row["RequiredValueMax"];
                    // When ExpectedValues holds a value that passes both checks, it is parsed from
                    // the comma-joined text that Run_build_test_stored_procedure writes, and the
                    // result function is switched to Equal_to_value.
                    if ((row["ExpectedValues"] != DBNull.Value) && row["ExpectedValues"] != string.Empty)
                    {
                        test_result.Expected_values = Convert_db_string_format_to_List_int(row["ExpectedValues"].ToString());
                        test_result.Result_function = TestResultFunctions.Equal_to_value;
                    }
                    if (data_table.Columns.Contains("InputMask") && row["InputMask"] != DBNull.Value)
                        test_result.Input_mask = row["InputMask"].ToString();
                    if (data_table.Columns.Contains("MaxRetry") && row["MaxRetry"] != DBNull.Value)
                        test_result.Max_retry = (int)row["MaxRetry"];

                    // Looks up the test and then the command by id. A missing command makes Find
                    // return null, and the chained Test_param_list access then throws.
                    Test_list.Find(test => test.Test_id == test_result.Test_id).Test_commands.Find(command => command.Command_id == test_result.Command_id)
                        .Test_param_list.Add(test_result);
                }
            }
            catch (Exception ex)
            {
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, "Insert_test_results_table_to_list", 7161, "Insert Test results table");
            }
        }

        /// <summary>
        /// Replaces BIT_table with one BIT per row. Its JSON columns are deserialized with settings
        /// shared by all rows. A failure keeps the BITs added so far and stops the loop.
        /// </summary>
        public static void Insert_bit_table_to_list(DataTable data_table)
        {
            try
            {
                BIT_table = new List<BIT>();
                // Built once, before the loop, and reused for all the JSON columns.
                JsonSerializerSettings json_settings = new JsonSerializerSettings();
                json_settings.Formatting = Newtonsoft.Json.Formatting.None;
                json_settings.ContractResolver = new DictionaryAsArrayResolver();

                foreach (DataRow row in data_table.Rows)
                {
                    BIT bit = new BIT();

                    // The TestID cell is unboxed as long and then narrowed, so this column has to
                    // arrive as a 64-bit integer. A boxed int would throw InvalidCastException
                    // here.
                    if (row["TestID"] != DBNull.Value)
                        bit.Test_id = (int)(long)row["TestID"];
                    if (row["RobotType"] != DBNull.Value)
                        bit.Robot_type = (RobotType)(row["RobotType"]);
                    if (row["RobotConfiguration"] != DBNull.Value)
                        bit.Robot_configuration = Convert_db_string_format_to_List_int(row["RobotConfiguration"].ToString());
                    if (row["BITID"] != DBNull.Value)
                        bit.Bit_id = (int)row["BITID"];
                    if (row["BITType"] != DBNull.Value)
                        bit.Bit_type = (BITType)row["BITType"];
                    if (row["TestName"] != DBNull.Value)
                        bit.Bit_name = row["TestName"].ToString();
                    // The input parameters are stored as JSON name/value pairs and deserialized
                    // straight into NameValue objects.
                    if (row["InputParameters"] != DBNull.Value)
                        bit.Input_parameters = JsonConvert.DeserializeObject<List<NameValue>>(row["InputParameters"].ToString(), json_settings);
                    if (row["OutputParameters"] != DBNull.Value)
                    {
                        // The output parameters are stored only as a JSON list of names. Each name
                        // is paired with 0, so ["A","B"] becomes two NameValue entries, both with
                        // value 0.
                        List<string> output_params = JsonConvert.DeserializeObject<List<string>>(row["OutputParameters"].ToString(), json_settings);
                        bit.Output_parameters = output_params.Select(name => new NameValue(name, 0)).ToList();
                    }
                    if (row["ErrorMessages"] != DBNull.Value)
                        bit.Error_messages = JsonConvert.DeserializeObject<List<IDMessage>>(row["ErrorMessages"].ToString(), json_settings);
                    if (row["UserMessages"] != DBNull.Value)
                        bit.User_messages = JsonConvert.DeserializeObject<List<BITUserMessage>>(row["UserMessages"].ToString(), json_settings);
                    if (row["SoftwareReleaseID"] != DBNull.Value)
                        bit.Software_release_id = (int)row["SoftwareReleaseID"];
                    if (row["SoftwareTestID"] != DBNull.Value)
                        bit.Software_test_id = (int)row["SoftwareTestID"];
                    if (row["MainboardID"] != DBNull.Value)
                        bit.Mainboard_id = (int)row["MainboardID"];
                    if (row["APIVersionID"] != DBNull.Value)
                        bit.Api_version_id = (int)row["APIVersionID"];

                    // Every row is added. Unlike tests, BITs are not filtered by client type.
                    BIT_table.Add(bit);

                }
            }
            catch (Exception ex)
            {

                // Same failure handling as the other loaders, but BIT_table may already be partly
                // filled when this runs.
                Send_notifications("There is a problem with SQL data.");
                Network_connection = false;
                Catch_exception(ex, "Insert_bit_table_to_list", 7234, "Insert Bit table");
            }
        }
        #endregion
    }
}
