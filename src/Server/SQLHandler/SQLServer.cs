using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Threading.Tasks;

namespace Server.SQLHandler
{
    /// <summary>
    /// The local SQL Express (LocalDB) instance that mirrors the remote tables (Manager's background thread, Manager.Robot.cs).
    /// Connection is a server-level connection to (LocalDB)\MSSQLLocalDB (catalog master, Windows authentication);
    /// the mirrored databases are the .mdf files of Manager.Application_local_db_tamplates_folder.
    /// LocalDB exists on Windows only: elsewhere the connection is never opened and Local_db_healthy returns false.
    ///
    /// Backup log (Update_backup_table): database SW_LOCAL_BACKUP (created in LocalDB's default folder), table
    /// [dbo].[Backup Process] ([Process Id] int identity, [Action] nvarchar(20), [Action Time] datetime,
    /// [Tables Left] int, [User Defined Tables Left] int, [Stored Procedures Left] int, [Client Type] nvarchar(20)).
    /// </summary>
    public static class SQLServer
    {
        public const string LOCAL_DB_INSTANCE = @"(LocalDB)\MSSQLLocalDB";
        private const string CONNECTION_TIMEOUT = "3";
        private const int COMMAND_TIMEOUT = 30;
        private const string BACKUP_DATABASE = "SW_LOCAL_BACKUP";

        /// <summary>
        /// Never null: the background thread closes it without a check
        /// </summary>
        public static SqlConnection Connection = new SqlConnection();

        /// <summary>
        /// LocalDB is a Windows component
        /// </summary>
        public static bool Local_db_supported
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public static void Open_SQLExpress_connection()
        {
            try
            {
                if (Connection != null && Connection.State == ConnectionState.Open)
                    return;

                if (Connection != null)
                    Connection.Dispose();
                Connection = new SqlConnection();
                Connection.ConnectionString = "Data Source=" + LOCAL_DB_INSTANCE + ";Initial Catalog=master;Integrated Security=True;Connection Timeout = " + CONNECTION_TIMEOUT + ";";

                if (!Local_db_supported)
                {
                    Manager.Add_line_to_log_file("Local Db", "LocalDB is not available on " + Environment.OSVersion.Platform);
                    return;
                }
                Connection.Open();
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, "Open_SQLExpress_connection", 0, "LocalDB connection failed");
            }
        }

        /// <summary>
        /// True when the LocalDB instance answers on Connection and the local database folder exists (it is created when missing)
        /// </summary>
        public static Task<bool> Local_db_healthy()
        {
            return Task.Run(() =>
            {
                try
                {
                    if (Connection == null || Connection.State != ConnectionState.Open)
                        return false;

                    string folder = Manager.Application_local_db_tamplates_folder;
                    if (string.IsNullOrEmpty(folder))
                        return false;
                    if (!Directory.Exists(folder))
                        Directory.CreateDirectory(folder);

                    using (SqlCommand command = new SqlCommand("SELECT 1", Connection))
                    {
                        command.CommandTimeout = COMMAND_TIMEOUT;
                        object result = command.ExecuteScalar();
                        return result != null && Convert.ToInt32(result) == 1;
                    }
                }
                catch (Exception ex)
                {
                    Manager.Catch_exception(ex, "Local_db_healthy");
                    return false;
                }
            });
        }

        /// <summary>
        /// Drops the LocalDB databases whose data file in the local database folder was deleted (the folder is emptied when
        /// a new "Local DB Tamplate.zip" arrives), so that the backup can create them again under the same name.
        /// </summary>
        public static Task ManageDatabase()
        {
            return Task.Run(() =>
            {
                try
                {
                    if (Connection == null || Connection.State != ConnectionState.Open)
                        return;

                    string folder = Path.GetFullPath(Manager.Application_local_db_tamplates_folder);
                    List<string> databases_to_drop = new List<string>();

                    using (SqlCommand command = new SqlCommand(
                        "SELECT d.name, f.physical_name FROM sys.databases d INNER JOIN sys.master_files f ON f.database_id = d.database_id AND f.type = 0 WHERE d.database_id > 4",
                        Connection))
                    {
                        command.CommandTimeout = COMMAND_TIMEOUT;
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string database_name = reader.GetString(0);
                                string physical_name = reader.GetString(1);
                                if (physical_name.StartsWith(folder, StringComparison.OrdinalIgnoreCase) && !File.Exists(physical_name))
                                    databases_to_drop.Add(database_name);
                            }
                        }
                    }

                    foreach (string database_name in databases_to_drop)
                    {
                        using (SqlCommand command = new SqlCommand(
                            "DECLARE @sql nvarchar(max) = N'DROP DATABASE ' + QUOTENAME(@database_name); EXEC (@sql);", Connection))
                        {
                            command.CommandTimeout = COMMAND_TIMEOUT;
                            command.Parameters.Add("@database_name", SqlDbType.NVarChar, 128).Value = database_name;
                            command.ExecuteNonQuery();
                        }
                        Manager.Add_line_to_log_file("Local Db", "Dropped database without data file - " + database_name);
                    }
                }
                catch (Exception ex)
                {
                    Manager.Catch_exception(ex, "ManageDatabase");
                }
            });
        }

        /// <summary>
        /// Writes one row of the backup log (see the class comment); does nothing without an open Connection
        /// </summary>
        internal static void Write_backup_process(string action, int tables_left, int user_defined_tables_left, int stored_procedures_left, string client_type)
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                return;

            using (SqlCommand command = new SqlCommand("IF DB_ID(N'" + BACKUP_DATABASE + "') IS NULL CREATE DATABASE [" + BACKUP_DATABASE + "];", Connection))
            {
                command.CommandTimeout = COMMAND_TIMEOUT;
                command.ExecuteNonQuery();
            }
            using (SqlCommand command = new SqlCommand(
                "IF OBJECT_ID(N'[" + BACKUP_DATABASE + "].[dbo].[Backup Process]') IS NULL " +
                "CREATE TABLE [" + BACKUP_DATABASE + "].[dbo].[Backup Process] ([Process Id] int IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
                "[Action] nvarchar(20) NOT NULL, [Action Time] datetime NOT NULL, [Tables Left] int NOT NULL, " +
                "[User Defined Tables Left] int NOT NULL, [Stored Procedures Left] int NOT NULL, [Client Type] nvarchar(20) NULL);", Connection))
            {
                command.CommandTimeout = COMMAND_TIMEOUT;
                command.ExecuteNonQuery();
            }
            using (SqlCommand command = new SqlCommand(
                "INSERT INTO [" + BACKUP_DATABASE + "].[dbo].[Backup Process] ([Action], [Action Time], [Tables Left], [User Defined Tables Left], [Stored Procedures Left], [Client Type]) " +
                "VALUES (@action, @action_time, @tables_left, @user_defined_tables_left, @stored_procedures_left, @client_type);", Connection))
            {
                command.CommandTimeout = COMMAND_TIMEOUT;
                command.Parameters.Add("@action", SqlDbType.NVarChar, 20).Value = action;
                command.Parameters.Add("@action_time", SqlDbType.DateTime).Value = DateTime.Now;
                command.Parameters.Add("@tables_left", SqlDbType.Int).Value = tables_left;
                command.Parameters.Add("@user_defined_tables_left", SqlDbType.Int).Value = user_defined_tables_left;
                command.Parameters.Add("@stored_procedures_left", SqlDbType.Int).Value = stored_procedures_left;
                command.Parameters.Add("@client_type", SqlDbType.NVarChar, 20).Value = (object)client_type ?? DBNull.Value;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// An open connection to the local copy of database_name (its .mdf in the local database folder), or null when
        /// LocalDB or the file is missing. The caller disposes it.
        /// </summary>
        internal static SqlConnection Open_local_database(string database_name)
        {
            if (!Local_db_supported)
                return null;
            string mdf_path = Path.Combine(Manager.Application_local_db_tamplates_folder, database_name + ".mdf");
            if (!File.Exists(mdf_path))
                return null;

            SqlConnection connection = new SqlConnection("AttachDbFilename= " + mdf_path + ";Data Source=" + LOCAL_DB_INSTANCE +
                                                         ";Integrated Security=True;Connection Timeout = " + CONNECTION_TIMEOUT + ";");
            try
            {
                connection.Open();
                return connection;
            }
            catch (Exception ex)
            {
                connection.Dispose();
                Manager.Catch_exception(ex, "Open_local_database", 0, database_name);
                return null;
            }
        }
    }
}
