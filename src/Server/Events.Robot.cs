using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;

namespace Server.Events
{
    public class FactoryDefaultEvent : BaseEventArgs
    {
        public FactoryDefaultEvent(bool result, string result_string, RobotAPI.FactoryDefaultType factory_default_type, object sender)
        {
            Result = result;
            Result_string = result_string;
            Factory_default_type = factory_default_type;
            Sender = sender;
        }
        public bool Result;
        public string Result_string;
        public RobotAPI.FactoryDefaultType Factory_default_type;
        public object Sender;
    }

    public class RobotHistoryEvent : BaseEventArgs
    {
        public RobotHistoryEvent(Data_History.DataHistoryAPI data_history, bool success)
        {
            Data_history = data_history;
            Success = success;
        }
        public Data_History.DataHistoryAPI Data_history;
        public bool Success;
    }
}
