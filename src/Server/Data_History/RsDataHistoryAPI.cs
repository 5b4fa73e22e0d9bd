/*
 * Configures the shared data history base for RS robots by setting the robot type and two fixed
 * table names.
 */
using System.Data.SqlClient;

namespace Server.Data_History
{
    class RsDataHistoryAPI : DataHistoryAPI
    {
        public RsDataHistoryAPI(string robot_serial_number)
            : base(robot_serial_number)
        {
            Robot_type = GlobalVariables.RobotType.RS_robot;
            // Three-part database.schema.table names resolve whatever the connection's default
            // database is.
            T_operation_status_table_name = "[BI_AGGR_DB].[dbo].[T_OperationStatus_RS_Inc_1]";
            Operation_data_final_table_name = "[BI_AGGR_DB].[dbo].[RS_ToolKit]";
        }
    }
}
