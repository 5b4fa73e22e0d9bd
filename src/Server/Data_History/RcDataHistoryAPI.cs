namespace Server.Data_History
{
    public class RcDataHistoryAPI : DataHistoryAPI
    {
        public RcDataHistoryAPI(string robot_serial_number)
            : base(robot_serial_number)
        {
            Robot_type = GlobalVariables.RobotType.RC_robot;
            T_operation_status_table_name = "[BI_AGGR_DB].[dbo].[T_OperationStatus_RC_Inc_1]";
            Operation_data_final_table_name = "[BI_AGGR_DB].[dbo].[RC_ToolKit]";
        }
    }
}
