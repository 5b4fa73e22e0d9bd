namespace Server.Data_History
{
    public class RkDataHistoryAPI : DataHistoryAPI
    {
        public RkDataHistoryAPI(string robot_serial_number)
            : base(robot_serial_number)
        {
            Robot_type = GlobalVariables.RobotType.RK_robot;
            T_operation_status_table_name = "[BI_AGGR_DB].[dbo].[T_OperationStatus_RK_Inc_1]";
            Operation_data_final_table_name = "[BI_AGGR_DB].[dbo].[RK_ToolKit]";
        }
    }
}
