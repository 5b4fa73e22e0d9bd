using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Server.API;

namespace Server.Engine
{
    /// <summary>
    /// The production procedures the background thread drives (Manager.Robot.cs, Background_tasks_handler):
    /// - the production self test, repeated on request (Production_tests_force_repeat_process, set by the client) while the
    ///   remote SQL server is alive: the tests of the connected robot type whose WhenToRun names "Production" run one after the
    ///   other, each result is saved like any full test (Manager.Save_test_result: the remote server, or the local mirror offline);
    /// - the backup of production results: results saved in the local mirror (LocalDB SW_TESTING.mdf, tables ClientTestResult and
    ///   ClientTestResultDetails, keyed by ClientTestResultID) while the station worked offline are sent to the remote server
    ///   through dbo.usp_InsertClientTestResult and then deleted locally. Update_server_is_alive asks for it
    ///   (Result_backup_status = check_for_sql_server_saved_tests_results) whenever it finds the server alive.
    /// </summary>
    public static class Procedures
    {
        private const string PRODUCTION_TEST_WHEN_TO_RUN = "Production";
        private const string TESTING_DATABASE = "SW_TESTING";

        public static bool Production_tests_force_repeat_process;
        public static bool Final_result;
        public static string Final_remark;
        public static GlobalVariables.BackupToServerStatus Result_backup_status;

        /// <summary>
        /// True when the remote SQL server answers; then a check for locally saved results is requested
        /// </summary>
        public static bool Update_server_is_alive()
        {
            try
            {
                bool alive = false;
                SqlAPI remote_api = Manager.Database_api as SqlAPI;
                if (remote_api != null && !remote_api.Is_sql_express && Manager.Remote_sql_server_connection)
                {
                    alive = remote_api.Connect("3");
                    remote_api.Disconnect();
                }

                if (alive && Result_backup_status == GlobalVariables.BackupToServerStatus.not_checking_for_sql_server_saved_tests_results)
                    Result_backup_status = GlobalVariables.BackupToServerStatus.check_for_sql_server_saved_tests_results;

                Manager.Add_line_to_log_file("Server Is Alive", alive.ToString());
                return alive;
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Update_server_is_alive");
                return false;
            }
        }

        /// <summary>
        /// Runs the production tests of the connected robot. Returns false when they could not run (no robot, no production test,
        /// an error); else true, with Final_result (all passed) and Final_remark (one line per test: name - final state).
        /// </summary>
        public static async Task<bool> Start_production_self_test()
        {
            Final_result = false;
            Final_remark = string.Empty;
            try
            {
                if (Manager.Robot_info == null || !Manager.Robot_info.Is_connected)
                {
                    Final_remark = "The robot is not connected";
                    return false;
                }

                GlobalVariables.RobotType robot_type = Manager.Robot_info.Robot_type;
                List<GlobalVariables.Test> production_tests = (GlobalVariables.Test_list ?? new List<GlobalVariables.Test>())
                    .FindAll(test => test.Robot_type == robot_type && test.When_to_run != null
                                     && test.When_to_run.IndexOf(PRODUCTION_TEST_WHEN_TO_RUN, StringComparison.OrdinalIgnoreCase) >= 0);
                if (production_tests.Count == 0)
                {
                    Final_remark = "No production test for " + robot_type;
                    Manager.Add_line_to_log_file("Production Self Test", Final_remark);
                    return false;
                }

                bool all_passed = true;
                List<string> remarks = new List<string>();
                foreach (GlobalVariables.Test test in production_tests)
                {
                    GlobalVariables.TestState test_state = await Testing.Start_test(test.Test_id).ConfigureAwait(false);
                    bool passed = test_state == GlobalVariables.TestState.Finish_Success;
                    if (test_state == GlobalVariables.TestState.Finish_Success || test_state == GlobalVariables.TestState.Finish_Fail
                        || test_state == GlobalVariables.TestState.Canceled)
                        Manager.Save_test_result(Testing.Get_test_result(), passed);

                    all_passed &= passed;
                    remarks.Add(test.Test_name + " - " + test_state);
                    if (test_state == GlobalVariables.TestState.Canceled || test_state == GlobalVariables.TestState.Unknown)
                        break;
                }

                Final_result = all_passed && remarks.Count == production_tests.Count;
                Final_remark = string.Join(Environment.NewLine, remarks);
                Manager.Add_line_to_log_file("Production Self Test", "Result - " + Final_result + ", " + Final_remark.Replace(Environment.NewLine, "; "));
                return true;
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Start_production_self_test");
                Final_remark = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Sends the test results saved in the local mirror for robot_serial_number (all when it is empty) to the remote server and
        /// deletes them locally. null: nothing to send (offline, no LocalDB, no saved result); true: all sent; false: a failure.
        /// </summary>
        public static Task<bool?> Insert_localdb_backup_production_and_is_alive_tests_results(int robot_id, string robot_serial_number)
        {
            return Task.Run<bool?>(() =>
            {
                SqlConnection local_connection = null;
                int sent = 0;
                try
                {
                    SqlAPI remote_api = Manager.Database_api as SqlAPI;
                    if (remote_api == null || remote_api.Is_sql_express || !Manager.Remote_sql_server_connection)
                        return null;

                    local_connection = SQLHandler.SQLServer.Open_local_database(TESTING_DATABASE);
                    if (local_connection == null)
                        return null;

                    DataTable local_results = Local_query(local_connection,
                        "SELECT * FROM [dbo].[ClientTestResult] WHERE (@robot_serial_number = N'' OR [RobotSerialNumber] = @robot_serial_number) ORDER BY [ClientTestResultID]",
                        new SqlParameter("@robot_serial_number", SqlDbType.NVarChar, 100) { Value = robot_serial_number ?? string.Empty });
                    if (local_results.Rows.Count == 0)
                        return null;

                    foreach (DataRow local_result in local_results.Rows)
                    {
                        int local_result_id = Convert.ToInt32(local_result["ClientTestResultID"]);
                        DataTable local_details = Local_query(local_connection,
                            "SELECT * FROM [dbo].[ClientTestResultDetails] WHERE [ClientTestResultID] = @client_test_result_id",
                            new SqlParameter("@client_test_result_id", SqlDbType.Int) { Value = local_result_id });

                        GlobalVariables.SQLTestingTableType dataset_type = new GlobalVariables.SQLTestingTableType();
                        dataset_type.Proc_parameters.Add("@ClientID", (int)Manager.Client_type);
                        dataset_type.Stored_proc_output_param = new List<string>() { "@ClientTestResultID", "@ClientTestResultDetailID" };

                        dataset_type.TVP_client_test_result.Rows.Add(Copy_row(local_result, dataset_type.TVP_client_test_result));
                        foreach (DataRow local_detail in local_details.Rows)
                            dataset_type.TVP_client_test_result_details.Rows.Add(Copy_row(local_detail, dataset_type.TVP_client_test_result_details));

                        dataset_type.Proc_parameters.Add("@TVP_ClientTestResult", dataset_type.TVP_client_test_result);
                        dataset_type.Proc_parameters.Add("@TVP_ClientTestResultDetails", dataset_type.TVP_client_test_result_details);

                        remote_api.Database_initial_catalog = TESTING_DATABASE;
                        remote_api.Run_stored_procedure("dbo.usp_InsertClientTestResult", dataset_type.Proc_parameters, dataset_type.Stored_proc_output_param);

                        using (SqlCommand delete_command = new SqlCommand(
                            "DELETE FROM [dbo].[ClientTestResultDetails] WHERE [ClientTestResultID] = @client_test_result_id; " +
                            "DELETE FROM [dbo].[ClientTestResult] WHERE [ClientTestResultID] = @client_test_result_id;", local_connection))
                        {
                            delete_command.Parameters.Add("@client_test_result_id", SqlDbType.Int).Value = local_result_id;
                            delete_command.ExecuteNonQuery();
                        }
                        sent++;
                    }

                    Manager.Add_line_to_log_file("Local Db Results Backup", "Robot id - " + robot_id + ", robot serial - " + robot_serial_number + ", results sent - " + sent);
                    return true;
                }
                catch (Exception ex)
                {
                    Manager.Catch_exception(ex, "Insert_localdb_backup_production_and_is_alive_tests_results", 0,
                        "robot id - " + robot_id + ", results sent - " + sent);
                    return false;
                }
                finally
                {
                    if (local_connection != null)
                        local_connection.Dispose();
                }
            });
        }

        private static DataTable Local_query(SqlConnection connection, string query, params SqlParameter[] parameters)
        {
            DataTable table = new DataTable();
            using (SqlCommand command = new SqlCommand(query, connection))
            {
                command.Parameters.AddRange(parameters);
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    adapter.Fill(table);
                }
            }
            return table;
        }

        /// <summary>
        /// A new row of target with the values of source's columns of the same names (ResultDate as "yyyy-MM-dd HH:mm:ss:fff", as saved)
        /// </summary>
        private static DataRow Copy_row(DataRow source, DataTable target)
        {
            DataRow row = target.NewRow();
            foreach (DataColumn column in target.Columns)
            {
                if (!source.Table.Columns.Contains(column.ColumnName) || source[column.ColumnName] == DBNull.Value)
                    continue;
                object value = source[column.ColumnName];
                if (value is DateTime && column.DataType == typeof(string))
                    value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss:fff");
                row[column.ColumnName] = value;
            }
            return row;
        }
    }
}
