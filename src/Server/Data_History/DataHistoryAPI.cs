using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server.Data_History
{
    public class DataHistoryAPI
    {
        protected GlobalVariables.RobotType Robot_type;
        protected string T_operation_status_table_name;
        protected string Operation_data_final_table_name;
        public List<object> History_parameters;
        public DataHistoryAPI(string robot_serial_number)
        {
        }
        public void Get_departure_disable_reasons()
        {
            throw new NotImplementedException();
        }
        public void Get_near_wire_end_reasons()
        {
            throw new NotImplementedException();
        }
        public void Get_stop_reasons()
        {
            throw new NotImplementedException();
        }
        public void Get_zones_area()
        {
            throw new NotImplementedException();
        }
        public void Get_robot_operations()
        {
            throw new NotImplementedException();
        }
    }

    public class RcDataHistoryAPI : DataHistoryAPI
    {
        public RcDataHistoryAPI(string robot_serial_number) : base(robot_serial_number)
        {
        }
    }

    public class RkDataHistoryAPI : DataHistoryAPI
    {
        public RkDataHistoryAPI(string robot_serial_number) : base(robot_serial_number)
        {
        }
    }
}
