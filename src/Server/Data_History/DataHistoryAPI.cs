using System;
using System.Collections.Generic;
using System.Data;
using Server.API;

namespace Server.Data_History
{
    /// <summary>
    /// The operation history of one robot, read from the BI aggregation database (BI_AGGR_DB) for its serial number and carried
    /// to the client by RobotHistoryEvent. The subclasses name the robot type's two tables (RS, RC, RK); this base, used alone for
    /// the other robot types, names none and leaves every table empty.
    ///
    /// Tables read (X = RS, RC or RK), columns:
    ///   T_operation_status_table_name = [BI_AGGR_DB].[dbo].[T_OperationStatus_X_Inc_1], one row per robot operation:
    ///     SerialNumber nvarchar(50), OperationId int, OperationStart datetime, OperationEnd datetime, ZoneId int,
    ///     DepartureDisableReasonId int NULL, NearWireEndReasonId int NULL, StopReasonId int NULL,
    ///     StopStateId int NULL, StopEventTypeId int NULL
    ///   Operation_data_final_table_name = [BI_AGGR_DB].[dbo].[X_ToolKit], the robot's aggregated data, one row per zone:
    ///     SerialNumber nvarchar(50), ZoneId int, ZoneArea int (square meters), LastUpdate datetime
    /// The reason ids are those of the reference tables in SW_DATA_GENERAL ([Departure Disable Reasons],
    /// [Edge Near Wire End Reasons], [Stop Reasons], [Operation Stop States], [Operation Stop Event Types]); the client translates
    /// them with the tables Manager publishes (LanguageTableEvent).
    ///
    /// Results (public DataTables):
    ///   Departure_disable_reasons, Near_wire_end_reasons, Stop_reasons: ReasonId int, Count int (operations per reason id)
    ///   Zones_area: ZoneId int, ZoneArea int, LastUpdate datetime
    ///   Robot_operations: OperationId, OperationStart, OperationEnd, ZoneId, DepartureDisableReasonId, NearWireEndReasonId,
    ///                     StopReasonId, StopStateId, StopEventTypeId (ordered by OperationStart)
    ///   History_parameters: one Dictionary&lt;string, object&gt; per operation (the Robot_operations columns; NULL as null)
    ///
    /// The queries go through Manager.Database_api (the remote SQL server) as sp_executesql with the serial number as the parameter
    /// @robot_serial_number nvarchar(50). Without a remote SQL server the tables stay empty.
    /// </summary>
    public class DataHistoryAPI
    {
        private const string SERIAL_NUMBER_PARAMETER = "@robot_serial_number";
        private const string RESULT_TABLE_NAME = "History";

        protected GlobalVariables.RobotType Robot_type;
        protected string T_operation_status_table_name;
        protected string Operation_data_final_table_name;

        public string Robot_serial_number;
        public DataTable Departure_disable_reasons = new DataTable("Departure_disable_reasons");
        public DataTable Near_wire_end_reasons = new DataTable("Near_wire_end_reasons");
        public DataTable Stop_reasons = new DataTable("Stop_reasons");
        public DataTable Zones_area = new DataTable("Zones_area");
        public DataTable Robot_operations = new DataTable("Robot_operations");
        public List<object> History_parameters = new List<object>();

        public DataHistoryAPI(string robot_serial_number)
        {
            Robot_serial_number = robot_serial_number ?? string.Empty;
            Robot_type = GlobalVariables.RobotType.None;
        }

        public void Get_departure_disable_reasons()
        {
            Departure_disable_reasons = Get_reason_counts("DepartureDisableReasonId", "Departure_disable_reasons");
        }

        public void Get_near_wire_end_reasons()
        {
            Near_wire_end_reasons = Get_reason_counts("NearWireEndReasonId", "Near_wire_end_reasons");
        }

        public void Get_stop_reasons()
        {
            Stop_reasons = Get_reason_counts("StopReasonId", "Stop_reasons");
        }

        public void Get_zones_area()
        {
            if (Operation_data_final_table_name == null)
                return;
            Zones_area = Query("SELECT [ZoneId], [ZoneArea], [LastUpdate] FROM " + Operation_data_final_table_name +
                               " WHERE [SerialNumber] = " + SERIAL_NUMBER_PARAMETER + " ORDER BY [ZoneId]", "Zones_area");
        }

        public void Get_robot_operations()
        {
            History_parameters = new List<object>();
            if (T_operation_status_table_name == null)
                return;
            Robot_operations = Query("SELECT [OperationId], [OperationStart], [OperationEnd], [ZoneId], [DepartureDisableReasonId], [NearWireEndReasonId], " +
                                     "[StopReasonId], [StopStateId], [StopEventTypeId] FROM " + T_operation_status_table_name +
                                     " WHERE [SerialNumber] = " + SERIAL_NUMBER_PARAMETER + " ORDER BY [OperationStart], [OperationId]", "Robot_operations");

            foreach (DataRow row in Robot_operations.Rows)
            {
                Dictionary<string, object> operation = new Dictionary<string, object>();
                foreach (DataColumn column in Robot_operations.Columns)
                    operation[column.ColumnName] = row[column] == DBNull.Value ? null : row[column];
                History_parameters.Add(operation);
            }
        }

        private DataTable Get_reason_counts(string reason_column, string table_name)
        {
            if (T_operation_status_table_name == null)
                return new DataTable(table_name);
            return Query("SELECT [" + reason_column + "] AS [ReasonId], COUNT(*) AS [Count] FROM " + T_operation_status_table_name +
                         " WHERE [SerialNumber] = " + SERIAL_NUMBER_PARAMETER + " AND [" + reason_column + "] IS NOT NULL" +
                         " GROUP BY [" + reason_column + "] ORDER BY [" + reason_column + "]", table_name);
        }

        /// <summary>
        /// Runs query (which names @robot_serial_number) on the remote SQL server; an empty table when it can not
        /// </summary>
        private DataTable Query(string query, string table_name)
        {
            DataTable result = new DataTable(table_name);
            try
            {
                SqlAPI sql_api = Manager.Database_api as SqlAPI;
                if (sql_api == null || sql_api.Is_sql_express)
                    return result;

                Dictionary<string, object> parameters = new Dictionary<string, object>
                {
                    { "@stmt", query },
                    { "@params", SERIAL_NUMBER_PARAMETER + " nvarchar(50)" },
                    { SERIAL_NUMBER_PARAMETER, Robot_serial_number }
                };
                Dictionary<string, object> result_sets = sql_api.Run_mars_stored_procedure("sp_executesql", parameters, new List<string> { RESULT_TABLE_NAME });

                object table;
                if (result_sets.TryGetValue(RESULT_TABLE_NAME, out table) && table is DataTable)
                {
                    result = (DataTable)table;
                    result.TableName = table_name;
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "DataHistoryAPI.Query", 0, table_name + ", robot type - " + Robot_type);
            }
            return result;
        }
    }
}
