using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public static partial class Manager
    {
        public static string Application_local_db_tamplates_folder;
        public static GlobalVariables.BackupDBEngine Backup_db_engine_status;
        public static bool Machine_is_not_analog()
        {
            throw new NotImplementedException();
        }
        public static Task Update_backup_table(UpdateTypeAction action)
        {
            throw new NotImplementedException();
        }

        public enum UpdateTypeAction
        {
            Proccess_start,
            Proccess_end
        }
    }
}
