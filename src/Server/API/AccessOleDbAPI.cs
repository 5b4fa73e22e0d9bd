/*
 * Runs table reads, writes and schema queries against a local .mdb database through OLE DB, one
 * short-lived connection per call. Most operations call Connect, which builds a fresh connection,
 * select command, update command and adapter into the shared OleDbParams holder; the operation
 * then uses those objects and ends with Disconnect. Because Connect replaces all four objects,
 * every call starts with an empty parameter list and a new adapter, and calls on one instance must
 * not overlap. SQL is mostly assembled by string concatenation; only the WHERE keys of the two
 * update methods and the SET values of Update_row go through positional parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Threading;


namespace Server.API
{
    /// <summary>
    /// Access-file implementation of DatabaseAPI; holds no open connection between calls, so each
    /// method is self-contained.
    /// </summary>
    public class AccessOleDbAPI : DatabaseAPI
    {
        /// <summary>
        /// Bundle of the OLE DB objects one operation needs; Connect refills all four before each
        /// use.
        /// </summary>
        public class OleDbParams
        {
            public OleDbCommand Select_command;
            public OleDbDataAdapter Data_adapter;
            public OleDbCommand Update_command;
            public OleDbConnection Connection;
        }

        /// <summary>
        /// Shared by every method of the instance, so a second call started while one is running
        /// would replace the objects the first is using.
        /// </summary>
        private OleDbParams ole_db_params;

        public AccessOleDbAPI()
        {
            ole_db_params = new OleDbParams();
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a '...' SQL literal, e.g. a'b
        /// becomes a''b; null passes through as null.
        /// </summary>
        private static string Escape_quotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the connection string from the base class's database_path and database_initial
        /// plus a workgroup file under %APPDATA%, e.g. path C:\db and initial X give Data
        /// Source='C:\db\X.mdb'. Open errors are reported through Manager.Catch_exception and
        /// turned into false. Get_table and Get_last_updated_date_time branch on that result. The
        /// other callers go straight on to execute, so a failed open surfaces there as an
        /// exception. The timeout and Mars_enable arguments are not read.
        /// </summary>
        public override bool Connect(string timeout = "3", bool Mars_enable = false)
        {

            // All four objects are recreated here; callers rely on this to get an Update_command
            // with no leftover parameters.
            ole_db_params.Update_command = new OleDbCommand();
            ole_db_params.Data_adapter = new OleDbDataAdapter();
            ole_db_params.Select_command = new OleDbCommand();
            ole_db_params.Connection = new OleDbConnection();

            ole_db_params.Connection.ConnectionString =
                "Provider=Microsoft.Jet.OLEDB.4.0;Data Source='" + database_path + @"\" + database_initial + ".mdb';Jet OLEDB:System database=" +
                Environment.GetEnvironmentVariable("APPDATA") + "\\Microsoft\\Access\\" + "system.mdw;";
            try
            {
                ole_db_params.Connection.Open();
                return true;

            }
            catch (Exception e)
            {
                Manager.Catch_exception(e);
                return false;
            }

        }

        /// <summary>
        /// Closes and disposes the connection made by the latest Connect; errors are reported
        /// rather than thrown.
        /// </summary>
        public override void Disconnect()
        {
            try
            {
                ole_db_params.Connection.Close();
                ole_db_params.Connection.Dispose();
            }
            catch (Exception e)
            {
                Manager.Catch_exception(e);
            }
        }

        /// <summary>
        /// cell_value is spliced into SET as raw SQL, so text must arrive already quoted, while the
        /// key values are bound as positional '?' parameters. OLE DB matches parameters by
        /// position, so row_id must list values in the same order as column_id_name; e.g. ["A","B"]
        /// gives WHERE [A] = ? AND [B] = ? and row_id[0] binds to A.
        /// </summary>
        public override void Update_cell_value(string table_name, string column_name, string cell_value,
            List<string>
                column_id_name,
            List<string> row_id)
        {
            Connect();
            ole_db_params.Update_command.Connection = ole_db_params.Connection;
            ole_db_params.Update_command.CommandText = "UPDATE " + table_name + " SET " + column_name + "=" + cell_value +
                                             " WHERE " + string.Join(" AND ", column_id_name.Select(x => "[" + x + "] = ?")) + " ;  ";
            // A null key is bound as an empty string, not as NULL.
            foreach (var id in row_id) ole_db_params.Update_command.Parameters.AddWithValue("?", id ?? string.Empty);
            ole_db_params.Data_adapter.UpdateCommand = ole_db_params.Update_command;
            ole_db_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            ole_db_params.Update_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            Disconnect();
        }

        /// <summary>
        /// Builds "[c1] = ?,[c2] = ?" for SET and the same AND-joined key clause as
        /// Update_cell_value, then binds the SET values first and the key values after, matching
        /// placeholder order.
        /// </summary>
        public override void Update_row(string table_name, string[] columns_names, string[] cells_values,
            List<string> column_id_name, List<string> row_id)
        {

            string columns_with_values = string.Empty;
            string values = string.Empty;

            uint counter = 0;
            foreach (var column in columns_names)
            {
                columns_with_values = columns_with_values + "[" + column + "] = ?,";
                counter++;
            }

            // Drops the trailing comma; an empty columns_names leaves an empty string here, and
            // Remove(-1) throws ArgumentOutOfRangeException.
            columns_with_values = columns_with_values.Remove(columns_with_values.Length - 1);

            Connect();
            ole_db_params.Update_command.Connection = ole_db_params.Connection;
            ole_db_params.Update_command.
                CommandText = "UPDATE " + table_name + " SET " + columns_with_values + " WHERE "
                              + string.Join(" AND ", column_id_name.Select(x => "[" + x + "] = ?")) + " ;  ";
            // Take limits the values to one per column so the key values that follow land on the
            // WHERE placeholders; nulls become empty strings.
            foreach (var value in cells_values.Take(columns_names.Length).Concat(row_id)) ole_db_params.Update_command.Parameters.AddWithValue("?", value ?? string.Empty);
            ole_db_params.Data_adapter.UpdateCommand = ole_db_params.Update_command;
            ole_db_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            ole_db_params.Update_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            Disconnect();
        }

        /// <summary>
        /// column_id_name and row_id are spliced unquoted, so row_id must be a numeric literal or
        /// already quoted text.
        /// </summary>
        public override void Remove(string table_name, string column_id_name, string row_id)
        {
            Connect();
            ole_db_params.Update_command.Connection = ole_db_params.Connection;
            ole_db_params.Update_command.CommandText = "DELETE FROM " + table_name + "  WHERE " + column_id_name + " = " + row_id;
            ole_db_params.Data_adapter.UpdateCommand = ole_db_params.Update_command;
            ole_db_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            ole_db_params.Update_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            Disconnect();
        }

        public override void Delete_all_records(string table_name)
        {
            Connect();
            ole_db_params.Update_command.Connection = ole_db_params.Connection;
            // Brackets let table names with spaces or reserved words work.
            table_name = "[" + table_name + "]";
            ole_db_params.Update_command.CommandText = "DELETE FROM " + table_name;
            ole_db_params.Data_adapter.UpdateCommand = ole_db_params.Update_command;
            ole_db_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            ole_db_params.Update_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            Disconnect();
        }

        /// <summary>
        /// table_name is used as-is after CREATE TABLE, so any column definition must be included
        /// in the argument.
        /// </summary>
        public override void Add_table(string table_name)
        {
            Connect();
            ole_db_params.Update_command.Connection = ole_db_params.Connection;
            ole_db_params.Update_command.CommandText = "CREATE TABLE " + table_name;
            ole_db_params.Update_command.ExecuteNonQuery();
            Disconnect();
        }

        /// <summary>
        /// Inserts one row with every value sent as a quoted literal and returns the affected-row
        /// count from ExecuteNonQuery. Only the first three parameters are read.
        /// </summary>
        public override int Add_row(string table_name, string[] columns, string[] values,
            bool convert_empty_to_null = true, bool avoid_duplicates = false,
            List<int> Keys_columns_ids = null)
        {
            string column_string = string.Empty;
            string values_string = string.Empty;

            Connect();

            for (int i = 0; i < columns.Count(); i++)
            {
                // Empty strings are left out of both lists, so those columns take the table
                // default; if every value is empty the lists stay empty and the Remove calls below
                // throw.
                if (values[i] != string.Empty)
                {

                    // Maps boolean text to 1/0. This writes into the caller's values array, so the
                    // caller sees "1" or "0" afterwards.
                    if (values[i] == "True")
                        values[i] = "1";
                    if (values[i] == "False")
                        values[i] = "0";

                    column_string = column_string + '[' + columns[i] + ']' + ",";
                    // Quotes are doubled so text containing an apostrophe stays one literal.
                    // Numbers are sent quoted as well, e.g. 5 goes in as '5'.
                    values_string = values_string + '\'' + values[i].Replace("'", "''") + '\'' + ",";
                }
            }

            column_string = column_string.Remove(column_string.Length - 1);
            values_string = values_string.Remove(values_string.Length - 1);

            ole_db_params.Update_command.Connection = ole_db_params.Connection;
            ole_db_params.Update_command.CommandText = "INSERT INTO [" + table_name + "]" + " (" + column_string + ") VALUES(" + values_string + ")";

            ole_db_params.Data_adapter.UpdateCommand = ole_db_params.Update_command;
            var added_rows = ole_db_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            ole_db_params.Update_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            Disconnect();
            return added_rows;
        }

        /// <summary>
        /// Reads one column of the first matching row; row_id is spliced unquoted like in Remove. A
        /// missing row makes Rows[0] throw, and NULL comes back as an empty string.
        /// </summary>
        public override string Get_value(string table_name, string column_id_name, string row_id, string column_requested)
        {
            Connect();
            DataSet dataSet;
            DataTable dataTable = new DataTable();
            ole_db_params.Select_command.Connection = ole_db_params.Connection;

            ole_db_params.Select_command.CommandText = "SELECT " + column_requested + " FROM " + table_name + " WHERE " + column_id_name + " = " + row_id;

            ole_db_params.Data_adapter.SelectCommand = ole_db_params.Select_command;
            dataSet = new DataSet();
            dataSet.BeginInit();
            ole_db_params.Data_adapter.Fill(dataSet);
            dataTable = dataSet.Tables[0];

            // A bracketed request such as "[Last Name]" is valid SQL, but the result column is
            // named Last Name, so the brackets are stripped before indexing the DataTable.
            if (column_requested != string.Empty && column_requested.ToCharArray()[0] == '[')
            {
                column_requested = column_requested.Remove(0, 1);
                column_requested = column_requested.Remove(column_requested.IndexOf("]"));
            }

            ole_db_params.Select_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            Disconnect();
            if (dataTable.Rows[0][column_requested] == DBNull.Value)
                return "";
            else
                return dataTable.Rows[0][column_requested].ToString();
        }

        /// <summary>
        /// Returns the largest value in column_id_name, as text, by sorting descending and taking
        /// one row. An empty table makes Rows[0] throw.
        /// </summary>
        public override string Get_identity(string table_name, string column_id_name)
        {
            Connect();

            DataSet dataSet = new DataSet();
            DataTable dataTable = new DataTable();
            ole_db_params.Select_command.Connection = ole_db_params.Connection;

            ole_db_params.Select_command.CommandText = "SELECT TOP 1 " + column_id_name + " FROM " + table_name +
                                            " ORDER BY " + column_id_name + " DESC";

            ole_db_params.Data_adapter.SelectCommand = ole_db_params.Select_command;
            dataSet.BeginInit();
            ole_db_params.Data_adapter.Fill(dataSet);
            dataTable = dataSet.Tables[0];
            ole_db_params.Select_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            dataSet.Dispose();
            Disconnect();

            return dataTable.Rows[0].ItemArray[0].ToString();
        }

        /// <summary>
        /// Replaces the command and adapter that Connect made with ones built for SELECT *. If
        /// Connect fails, an empty DataTable is returned instead of throwing. sort_by_columns_name
        /// is not read.
        /// </summary>
        public override DataTable Get_table(string table_name, List<string> sort_by_columns_name = null)
        {

            if (Connect())
            {
                DataSet dataSet = new DataSet();
                DataTable dataTable = new DataTable();
                ole_db_params.Select_command = new OleDbCommand("SELECT * FROM " + table_name, ole_db_params.Connection);
                ole_db_params.Select_command.CommandType = CommandType.Text;
                ole_db_params.Data_adapter = new OleDbDataAdapter(ole_db_params.Select_command);
                ole_db_params.Data_adapter.Fill(dataSet);
                dataTable = dataSet.Tables[0];
                ole_db_params.Select_command.Dispose();
                ole_db_params.Data_adapter.Dispose();
                dataSet.Dispose();
                Disconnect();
                return dataTable;
            }
            else
                return new DataTable();
        }

        /// <summary>
        /// Lists user tables from the OLE DB schema rather than by querying data; the restriction
        /// array filters on TABLE_TYPE = "TABLE".
        /// </summary>
        public override string[] Get_all_tables_names()
        {
            Connect();
            DataSet dataSet = new DataSet();

            DataTable dataTable = new DataTable();
            List<object> table_names = new List<object>();
            ole_db_params.Select_command.Connection = ole_db_params.Connection;

            ole_db_params.Data_adapter.SelectCommand = ole_db_params.Select_command;
            dataSet.BeginInit();
            dataTable = ole_db_params.Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
            // Invariant culture keeps the string comparisons in the Select filter below
            // independent of the machine's regional settings.
            dataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
            // Excludes sysdiagrams, names starting with Temp and names containing ReturnGrid.
            var rows = dataTable.Select("TABLE_NAME NOT IN ('sysdiagrams') AND TABLE_NAME NOT LIKE 'Temp%' AND TABLE_NAME NOT LIKE '%ReturnGrid%'");
            int i = 0;
            foreach (DataRow row in rows)
            {
                table_names.Add(rows[i]["TABLE_NAME"]);
                i++;
            }
            ole_db_params.Select_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            Disconnect();
            return table_names.Select(x => x == null ? null : x.ToString()).ToArray();
        }

        /// <summary>
        /// The restriction array fills the third slot, TABLE_NAME, so only that table's columns are
        /// returned. Sorting on ORDINAL_POSITION keeps them in definition order, and ToTable keeps
        /// only COLUMN_NAME.
        /// </summary>
        public override DataTable Get_all_column_names(string table_name)
        {
            Connect();
            DataSet dataSet = new DataSet();
            DataTable dataTable = new DataTable();


            ole_db_params.Select_command.Connection = ole_db_params.Connection;

            ole_db_params.Data_adapter.SelectCommand = ole_db_params.Select_command;

            dataSet.BeginInit();
            dataTable = new DataView(ole_db_params.Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, table_name, null }),
                                     "", "ORDINAL_POSITION", DataViewRowState.CurrentRows).ToTable(false, "COLUMN_NAME");
            ole_db_params.Select_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            dataSet.Dispose();
            Disconnect();
            return dataTable;
        }

        /// <summary>
        /// Runs any row-returning statement and returns its first result table. The timeout
        /// argument is not read; a fixed 240 seconds is used. A statement that returns no rows
        /// yields no table, and Tables[0] then throws.
        /// </summary>
        public override DataTable Send_query(string query_string, int timeout = 240)
        {
            Connect();
            DataSet dataSet = new DataSet();
            DataTable dataTable = new DataTable();
            ole_db_params.Select_command.Connection = ole_db_params.Connection;
            ole_db_params.Select_command.CommandTimeout = 240;
            ole_db_params.Select_command.CommandText = query_string;
            ole_db_params.Data_adapter.SelectCommand = ole_db_params.Select_command;
            dataSet.BeginInit();
            ole_db_params.Data_adapter.Fill(dataSet);
            dataTable = dataSet.Tables[0];
            ole_db_params.Select_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            dataSet.Dispose();
            Disconnect();
            return dataTable;
        }

        /// <summary>
        /// Reads DATA_TYPE from the schema for one column, so the result is the numeric OLE DB type
        /// code as text, not a type name. An unknown table or column leaves no row, and Rows[0]
        /// throws.
        /// </summary>
        public override string Get_column_type(string table_name, string column_id_name)
        {
            Connect();
            DataSet dataSet = new DataSet();
            DataTable dataTable = new DataTable();
            ole_db_params.Select_command.Connection = ole_db_params.Connection;
            ole_db_params.Data_adapter.SelectCommand = ole_db_params.Select_command;
            dataSet.BeginInit();
            dataTable = ole_db_params.Connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, table_name, column_id_name }).DefaultView.ToTable(false, "DATA_TYPE");
            ole_db_params.Select_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            dataSet.Dispose();
            Disconnect();
            if (dataTable.Rows[0][0] == DBNull.Value)
                return "";
            else
                return dataTable.Rows[0][0].ToString();
        }

        /// <summary>
        /// Returns one entry per row of the query's third column, Description. Missing descriptions
        /// come back as empty strings because DBNull.ToString gives "". The first alias uses
        /// table_name only as a result column heading.
        /// </summary>
        public override string[] Get_columns_description(string table_name)
        {
            Connect();

            DataSet dataSet = new DataSet();
            DataTable dataTable = new DataTable();

            ole_db_params.Select_command.Connection = ole_db_params.Connection;

            ole_db_params.Select_command.CommandText = @" select st.name [" + table_name + @"]
                                            , sc.name [Column]
                                            , sep.value [Description]
                                            FROM sys.tables st
                                            inner join sys.columns sc on st.object_id = sc.object_id
                                            left join sys.extended_properties sep on st.object_id = sep.major_id
                                                                                 and sc.column_id = sep.minor_id
                                                                                 and sep.name = 'MS_Description'
                                            WHERE st.name = '" + Escape_quotes(table_name) + @"'";

            ole_db_params.Data_adapter.SelectCommand = ole_db_params.Select_command;
            dataSet.BeginInit();
            dataTable.Locale = System.Globalization.CultureInfo.InvariantCulture;

            ole_db_params.Data_adapter.Fill(dataTable);
            string[] description;
            List<object> second_column = new List<object>();
            var rows = dataTable.Rows;
            int i = 0;
            description = new string[rows.Count];
            foreach (DataRow row in rows)
            {
                var value = rows[i][2];
                description[i] = value.ToString();
                i++;
            }
            ole_db_params.Select_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            dataSet.Dispose();
            Disconnect();

            return description;
        }

        /// <summary>
        /// Brackets are stripped and then re-added so the names are wrapped once whether or not the
        /// caller bracketed them. An empty column name makes the method do nothing.
        /// </summary>
        public override void SQL_Server_create_column(string table_name, string column, string column_type = "Long Text")
        {
            column = column.Replace("[", "");
            column = column.Replace("]", "");
            table_name = table_name.Replace("[", "");
            table_name = table_name.Replace("]", "");

            if (column != string.Empty)
            {
                Connect();
                ole_db_params.Update_command.Connection = ole_db_params.Connection;
                ole_db_params.Update_command.CommandText = "ALTER TABLE [" + table_name + "] ADD [" + column + "] " + column_type;
                ole_db_params.Data_adapter.UpdateCommand = ole_db_params.Update_command;
                ole_db_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
                ole_db_params.Update_command.Dispose();
                ole_db_params.Data_adapter.Dispose();
                Disconnect();
            }
        }

        /// <summary>
        /// Executes a statement with no result set under the same fixed 240-second timeout as
        /// Send_query.
        /// </summary>
        public override void Run_query(string query_string)
        {
            Connect();
            ole_db_params.Update_command.Connection = ole_db_params.Connection;
            ole_db_params.Update_command.CommandTimeout = 240;
            ole_db_params.Update_command.CommandText = query_string;
            ole_db_params.Data_adapter.UpdateCommand = ole_db_params.Update_command;
            ole_db_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            ole_db_params.Update_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            Disconnect();
        }

        /// <summary>
        /// values_to_show is spliced after TOP, so it must be a whole-number literal such as "10";
        /// rows come back newest-first by column_to_order_by.
        /// </summary>
        public override DataTable Get_table_top_values(string table_name, string values_to_show, string column_to_order_by)
        {
            Connect();

            DataSet dataSet = new DataSet();

            DataTable dataTable = new DataTable();
            ole_db_params.Select_command.Connection = ole_db_params.Connection;
            ole_db_params.Select_command.CommandTimeout = 240;
            ole_db_params.Select_command.CommandText = @"SELECT TOP " + values_to_show + @" * FROM " + table_name +
                                             @" ORDER BY " + column_to_order_by + @" DESC";
            ole_db_params.Data_adapter.SelectCommand = ole_db_params.Select_command;

            dataSet.BeginInit();
            ole_db_params.Data_adapter.Fill(dataSet);
            dataTable = dataSet.Tables[0];
            ole_db_params.Select_command.Dispose();
            ole_db_params.Data_adapter.Dispose();
            dataSet.Dispose();
            Disconnect();

            return dataTable;
        }

        /// <summary>
        /// Takes the later of two timestamps: the table's DateUpdate from the MSysObjects system
        /// table and the newest value in its "last update date" column. A value that fails to parse
        /// stays DateTime.MinValue and so loses in Max. A failed connect or any exception, such as
        /// an empty table or a missing column, returns DateTime.MinValue.
        /// </summary>
        public override DateTime Get_last_updated_date_time(string table_name, DataBaseItemType data_type = DataBaseItemType.NONE)
        {
            try
            {
                if (Connect())
                {
                    table_name = table_name.Replace("[", "").Replace("]", "");
                    DataSet dataSet = new DataSet();

                    DataTable dataTable = new DataTable();
                    DateTime msysobjects;


                    ole_db_params.Select_command = new OleDbCommand("SELECT MSysObjects.DateUpdate FROM MSysObjects WHERE(MSysObjects.Name = '" + Escape_quotes(table_name) + "')", ole_db_params.Connection);
                    ole_db_params.Select_command.CommandType = CommandType.Text;
                    ole_db_params.Data_adapter = new OleDbDataAdapter(ole_db_params.Select_command);
                    ole_db_params.Data_adapter.Fill(dataSet);
                    dataTable = dataSet.Tables[0];

                    DateTime.TryParse(dataTable.Rows[0]["DateUpdate"].ToString(), out msysobjects);

                    dataSet = new DataSet();

                    // Sorting descending puts the most recent "last update date" in Rows[0].
                    ole_db_params.Select_command = new OleDbCommand("SELECT * FROM [" + table_name + "] ORDER BY [last update date] DESC", ole_db_params.Connection);
                    ole_db_params.Select_command.CommandType = CommandType.Text;
                    ole_db_params.Data_adapter = new OleDbDataAdapter(ole_db_params.Select_command);
                    ole_db_params.Data_adapter.Fill(dataSet);
                    dataTable = dataSet.Tables[0];

                    DateTime lastupdated;

                    DateTime.TryParse(dataTable.Rows[0]["last update date"].ToString(), out lastupdated);

                    DateTime last_updated_time = new DateTime[] { msysobjects, lastupdated }.Max();

                    ole_db_params.Select_command.Dispose();
                    ole_db_params.Data_adapter.Dispose();
                    dataSet.Dispose();
                    Disconnect();
                    return last_updated_time;
                }
                else
                {
                    return new DateTime();
                }
            }
            catch (Exception)
            {
                return new DateTime();
            }
        }

        /// <summary>
        /// Copies a DataTable into the local table one Add_row at a time, so each row opens and
        /// closes its own connection. Errors are reported, and rows inserted before a failure stay
        /// in place.
        /// </summary>
        public override void Backup_sql_table_to_local_db(DataTable data_table, string table_name, bool clear_records_before = false)
        {
            try
            {
                table_name = table_name.Replace("[", "").Replace("]", "");
                if (clear_records_before) Delete_all_records(table_name);
                // Pauses 300 ms between the optional delete and the first insert.
                Thread.Sleep(300);
                foreach (DataRow row in data_table.Rows)
                {
                    // DBNull cells turn into "" and are skipped by Add_row, leaving those columns
                    // at their default. Boolean cells become "True"/"False", which Add_row maps to
                    // 1/0.
                    Add_row(table_name, data_table.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray(), row.ItemArray.Where(x => x != null).Select(x => x.ToString()).ToArray());
                }
                Disconnect();
            }
            catch (Exception e)
            {
                Manager.Catch_exception(e);
            }
        }
    }
}
