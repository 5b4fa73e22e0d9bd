using System;
using System.Threading.Tasks;

namespace Server
{
    public static partial class Manager
    {
        /// <summary>
        /// The folder of the local (LocalDB) database files: "Local DB" under the application's local folder
        /// (the folder "Local DB Tamplate.zip" is extracted to, and Local_sql_server_path's folder)
        /// </summary>
        public static string Application_local_db_tamplates_folder
        {
            get { return (Application_local_folder_path ?? string.Empty) + "Local DB"; }
        }

        /// <summary>
        /// resumed while the background thread copies remote tables to the local database, else stopped
        /// </summary>
        public static GlobalVariables.BackupDBEngine Backup_db_engine_status;

        /// <summary>
        /// True when the connected robot's API has no analog (A2d) readings, so the periodic communication is used instead
        /// </summary>
        public static bool Machine_is_not_analog()
        {
            try
            {
                if (Robot_api == null)
                    return true;
                Type a2d_index = Robot_api.GetType().GetNestedType("A2dIndex");
                return a2d_index == null || !a2d_index.IsEnum || Enum.GetValues(a2d_index).Length == 0;
            }
            catch (Exception ex)
            {
                Catch_exception(ex, "Machine_is_not_analog");
                return true;
            }
        }

        /// <summary>
        /// Marks a step of the local database backup: Proccess_start resumes the backup engine (and tells the client),
        /// both actions write a row of the local backup log with the number of items left to copy
        /// </summary>
        public static Task Update_backup_table(UpdateTypeAction action)
        {
            return Task.Run(() =>
            {
                try
                {
                    if (action == UpdateTypeAction.Proccess_start && Backup_db_engine_status == GlobalVariables.BackupDBEngine.stopped)
                    {
                        Backup_db_engine_status = GlobalVariables.BackupDBEngine.resumed;
                        Publish(new Events.BackupDBEngineEvent(true));
                    }

                    SQLHandler.SQLServer.Write_backup_process(action.ToString(),
                        Remote_sql_server_tables_to_backup == null ? 0 : Remote_sql_server_tables_to_backup.Count,
                        Remote_sql_server_user_defined_tables_to_backup == null ? 0 : Remote_sql_server_user_defined_tables_to_backup.Count,
                        Remote_sql_server_stored_procedures_to_backup == null ? 0 : Remote_sql_server_stored_procedures_to_backup.Count,
                        Client_type.ToString());
                }
                catch (Exception ex)
                {
                    Catch_exception(ex, "Update_backup_table");
                }
            });
        }

        public enum UpdateTypeAction
        {
            Proccess_start,
            Proccess_end
        }
    }
}
