/*
 * Gives the server a set of SQL Server operations behind the DatabaseAPI overrides: reading
 * tables, values and schema data, inserting, updating and deleting rows, and copying table,
 * table-type and stored-procedure definitions from a remote DatabaseAPI into a LocalDB database.
 * Nearly every operation runs the same cycle: Connect builds a new connection, commands and
 * adapter in the shared sql_params holder, the method sets command text and executes it directly
 * or through SqlDataAdapter.Fill, then disposes the command and adapter and calls Disconnect.
 * Because Connect replaces those objects on every call, a method that calls another method of this
 * class gets its connection and commands swapped underneath it. The LocalDB flag passed to the
 * constructor picks the connection-string form and is the only case in which the create, drop and
 * copy methods do anything.
 */
#define  DEBUG

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Linq;
using System.Data.SqlClient;
using System.IO;

namespace Server.API
{
    /// <summary>
    /// Builds its connection strings from database_initial, database_path, database_username and
    /// database_password, which are not declared in this class.
    /// </summary>
    public class SqlAPI : DatabaseAPI
    {
        /// <summary>
        /// Holds the ADO.NET objects for the current call. Connect overwrites the connection, the
        /// three commands and the adapter each time, so none of them outlive one operation.
        /// </summary>
        public class SqlParams
        {
            public SqlCommand Select_command;
            public SqlCommand Delete_command;
            public SqlDataAdapter Data_adapter;
            public SqlCommand Update_command;
            public SqlConnection Connection;
            public SqlDataReader reader;

            public SqlParams()
            {
            }

        }

        /// <summary>
        /// Add_row matches values against these patterns with the invariant culture and rewrites
        /// any match to yyyy-MM-ddTHH:mm:ss before it builds the INSERT. The second pattern accepts
        /// a one-digit hour, so values both with and without a leading zero on the hour are
        /// converted.
        /// </summary>
        public static string[] SQL_DATE_TIME_FORMATS = new string[]
        {
                    "dd/MM/yyyy HH:mm:ss",
                    "dd/MM/yyyy H:mm:ss"
        };

        /// <summary>
        /// There is one holder per SqlAPI instance, so every method of one instance works on the
        /// same connection and command fields.
        /// </summary>
        protected SqlParams sql_params;

        /// <summary>
        /// The is_LocalDB flag decides which connection string Connect builds. It also gates
        /// Create_table, Delete_table, Create_new_database and Create_stored_procedure, which
        /// return without doing anything when it is false.
        /// </summary>
        public SqlAPI(bool is_LocalDB = false)
        {
            this.sql_params = new SqlParams();
            this.is_sql_express = is_LocalDB;
        }

        /// <summary>
        /// Connect to data base.
        /// </summary>
        /// <param name="timeout">How long to try connecting until we give up(In seconds).</param>
        /// <param name="mars_enable">Boolean indicate we would like to use multipls active results set.</param>
        /// <returns></returns>
        public override bool Connect(string timeout = "3", bool mars_enable = false)
        {
            // The MARS option is appended only in the non-LocalDB branch below, so mars_enable has
            // no effect for LocalDB.
            string mars = mars_enable ? "MultipleActiveResultSets = True" : "";

            // Fresh commands and a fresh adapter are built here on every call. This is why the
            // other methods can dispose them freely when they finish, and why each method must
            // call Connect before touching any sql_params member.
            sql_params.Update_command = new SqlCommand();
            sql_params.Data_adapter = new SqlDataAdapter();
            sql_params.Select_command = new SqlCommand();
            sql_params.Delete_command = new SqlCommand();

            sql_params.Connection = new SqlConnection();
            // For a normal server, database_initial is the catalog and database_path is the Data
            // Source. For LocalDB the roles swap: database_path is the file given to
            // AttachDbFilename and database_initial becomes the Data Source. With the default
            // timeout the string ends in "Connection Timeout = 3;".
            if (!this.Is_sql_express)
                sql_params.Connection.ConnectionString = "Initial Catalog= " + database_initial +
                                                         ";Password=" + database_password +
                                                         ";User ID=" + database_username +
                                                         ";Data Source=" + database_path +
                                                         ";Connection Timeout = " + timeout + ";" + mars;
            else
                sql_params.Connection.ConnectionString = "AttachDbFilename= " + database_path +
                                                         ";Password=" + database_password +
                                                         ";User ID=" + database_username +
                                                         ";Data Source=" + database_initial +
                                                         ";Connection Timeout = " + timeout + ";";
            // When opening fails, the error goes to Manager.Catch_exception and the method returns
            // false instead of throwing. Only Get_table checks this result.
            try
            {
                sql_params.Connection.Open();
                return true;
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, caller_name: "Connect", line_number: 81 , error_description: "sql connection Failed, Timeout - " + timeout);
                return false;
            }
        }

        /// <summary>
        /// Disconnect from db server.
        /// </summary>
        public override void Disconnect()
        {
            // Closes and disposes whatever connection Connect last created. A failure, such as a
            // null connection when Connect never ran, is logged and not rethrown.
            try
            {
                sql_params.Connection.Close();
                sql_params.Connection.Dispose();
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, caller_name: "Disconnect", line_number: 99, error_description: "");
            }
        }

        /// <summary>
        /// Update cell based on row and column ids.
        /// </summary>
        /// <param name="table_name">update requested table name</param>
        /// <param name="column_name">update requested column name</param>
        /// <param name="cell_value">update requested updated value /></param>
        /// <param name="column_id_name">colmn ids names list/></param>
        /// <param name="row_id"> specific values with specif record to be updated</param>
        public override void Update_cell_value(string table_name, string column_name, string cell_value, List<string> column_id_name, List<string> row_id)
        {
            // The connection is opened before the key lists are compared.
            Connect();
            sql_params.Update_command.Connection = sql_params.Connection;
            string where_clause = string.Empty;
            // Key column names and key values are paired by index. If their counts differ, the
            // method returns without building or running a command.
            if (column_id_name.Count == row_id.Count)
            {
                for (var i = 0; i < column_id_name.Count; i++)
                {
                    // Each key adds "[name] = @row_idN AND " and a matching parameter, with null
                    // values sent as empty strings. For keys Id and Type this gives "[Id] =
                    // @row_id0 AND [Type] = @row_id1 AND ".
                    where_clause += "[" + column_id_name[i] + "] = @row_id" + i + " AND ";
                    sql_params.Update_command.Parameters.AddWithValue("@row_id" + i, row_id[i] ?? string.Empty);
                }
                // Removing the last four characters drops the trailing "AND ", which leaves a
                // single space before the closing text. With empty key lists the clause is empty,
                // and this Remove throws ArgumentOutOfRangeException.
                where_clause = where_clause.Remove(where_clause.Length - 4);
            }
            else
            {
                return;
            }
            // Only the new value and the key values travel as parameters. table_name and
            // column_name are placed into the text exactly as given, so the caller must supply
            // valid identifier text.
            sql_params.Update_command.CommandText = "UPDATE " + table_name + " SET " + column_name + "= @cell_value WHERE " + where_clause + " ;  ";
            sql_params.Update_command.Parameters.AddWithValue("@cell_value", cell_value ?? string.Empty);
            // The adapter only holds the command here. ExecuteNonQuery runs the UPDATE directly,
            // and every row that matches all the keys is updated.
            sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
            sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            sql_params.Update_command.Dispose();
            sql_params.Data_adapter.Dispose();
            Disconnect();
        }

        /// <summary>
        /// Update row based on key columns.
        /// </summary>
        /// <param name="table_name">update requested table name</param>
        /// <param name="columns_names">names of the columns to update</param>
        /// <param name="cells_values">new values of the columns to update</param>
        /// <param name="columns_key_names">key columns names identifying the row</param>
        /// <param name="cells_key_values">key values identifying the row</param>
        public override void Update_row(string table_name, string[] columns_names, string[] cells_values, List<string> columns_key_names = null, List<string> cells_key_values = null)
        {
            string where_clause = string.Empty;
            string set_clause = string.Empty;
            // The counter walks cells_values in step with columns_names, so cells_values must have
            // at least as many entries as there are column names.
            uint i = 0;
            //create set string 
            foreach (string column in columns_names)
            {
                // Doubling single quotes keeps each value inside its quoted SQL literal, and it
                // rewrites the caller's array in place. A null entry throws NullReferenceException
                // here.
                cells_values[i] = cells_values[i].Replace("'", "''");
                // Each pair becomes "[col] = 'value'," so a column A with value it's yields "[A] =
                // 'it''s',".
                set_clause += "[" + column + "] = '" + cells_values[i] + "'" + ",";
                i++;
            }
            // This drops the final comma. An empty columns_names makes the clause empty, and
            // Remove(-1) throws.
            set_clause = set_clause.Remove(set_clause.Length - 1);

            //create where string
            where_clause = string.Empty;
            // Both key lists default to null, and reading Count on null throws, so callers must
            // pass them. If the counts differ, the method returns before it connects.
            if (columns_key_names.Count == cells_key_values.Count)
            {
                where_clause += "WHERE( ";
                for (int j = 0; j < columns_key_names.Count; j++)
                {
                    cells_key_values[j] = cells_key_values[j].Replace("'", "''");
                    where_clause += "[" + columns_key_names[j] + "] = '" + cells_key_values[j] + "' AND ";
                }
                // For key Id with value 7 the clause is "WHERE( [Id] = '7' AND " at this point. It
                // becomes "WHERE( [Id] = '7' " after the Remove and "WHERE( [Id] = '7'  );  "
                // after the append.
                where_clause = where_clause.Remove(where_clause.Length - 4);
                where_clause += " );  ";
            }
            else
            {
                return;
            }
            // Unlike Update_cell_value, this method connects only after both clauses have been
            // built and checked.
            Connect();
            sql_params.Update_command.Connection = sql_params.Connection;
            // The SET clause ends with a closing quote, and the WHERE text is appended right after
            // it.
            sql_params.Update_command.CommandText = "UPDATE " + table_name + " SET " + set_clause + where_clause;
            sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
            sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            sql_params.Update_command.Dispose();
            sql_params.Data_adapter.Dispose();
            Disconnect();
        }

        /// <summary>
        /// Deletes every row whose column_id_name equals row_id, so one call can remove zero, one
        /// or many rows. Only row_id is parameterized, and a null row_id is compared as an empty
        /// string.
        /// </summary>
        public override void Remove(string table_name, string column_id_name, string row_id)
        {
            Connect();
            sql_params.Update_command.Connection = sql_params.Connection;
            sql_params.Update_command.CommandText = "DELETE FROM " + table_name + "  WHERE " + column_id_name + " = @row_id";
            sql_params.Update_command.Parameters.AddWithValue("@row_id", row_id ?? string.Empty);
            sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
            sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            sql_params.Update_command.Dispose();
            sql_params.Data_adapter.Dispose();
            Disconnect();
        }
        public override int Add_row(string table_name, string[] columns, string[] values, bool convert_empty_to_null = true, bool avoid_duplicates = false, List<int> Keys_columns_ids = null)
        {
            var columns_combined = string.Empty;
            var values_combined = string.Empty;
            var select_if_not_exists = string.Empty;
            var end_if_not_exists = string.Empty;
            // Brackets are stripped so the name is wrapped in exactly one pair of brackets in the
            // INSERT below.
            table_name = table_name.Replace("[", "").Replace("]", "");

            this.Connect();

            for (var i = 0; i < columns.Count(); i++)
            {
                // Column names have their quotes doubled in place in the caller's array, and the
                // WHERE clause for duplicate checks later reads these modified names.
                columns[i] = columns[i].Replace("'", "''");

                // Brackets are added only where missing, so "Name", "[Name]" and "Name]" all end
                // up as "[Name]".
                if (!columns[i].Contains('['))
                    columns_combined += "[";

                columns_combined += columns[i];

                if (!columns[i].Contains(']'))
                    columns_combined += "]";

                columns_combined += ",";
            }

            for (var i = 0; i < values.Count(); i++)
            {
                // A value such as day/month/year hour:minute:second in one of the two accepted
                // patterns is rewritten into ISO order with a T separator. This happens before
                // quote doubling, and values that match neither pattern pass through unchanged.
                if (DateTime.TryParseExact(values[i], Server.API.SqlAPI.SQL_DATE_TIME_FORMATS,
                                          CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime temp_date_time))
                {
                    values[i] = temp_date_time.ToString("yyyy-MM-ddTHH:mm:ss");
                }

                // The null-conditional keeps null entries null so the branch below can emit SQL
                // NULL for them.
                values[i] = values[i]?.Replace("'", "''");

                // There are three cases. Null becomes NULL. An empty string becomes NULL or ''
                // depending on convert_empty_to_null. Anything else is quoted. Values {"5", "",
                // null} with the default flag give "'5',NULL,NULL".
                if (values[i] == null)
                    values_combined += "NULL,";
                else
                    if (values[i] == string.Empty)
                {
                    if (convert_empty_to_null)
                        values_combined += "NULL,";
                    else
                        values_combined += "'',";
                }
                else
                    values_combined += "'" + values[i] + "',";
            }
            // The trailing commas are dropped from both lists, and an empty columns or values
            // array throws here. The two counts are not compared, so a mismatch reaches the server
            // as a failing INSERT, which the catch below logs.
            columns_combined = columns_combined.Remove(columns_combined.Length - 1);
            values_combined = values_combined.Remove(values_combined.Length - 1);

            sql_params.Update_command.Connection = sql_params.Connection;

            // With avoid_duplicates set, Keys_columns_ids must be non-null. Each id indexes both
            // columns and values, so it must be a valid position in both arrays.
            if (avoid_duplicates)
            {
                string where = "";
                for (int i = 0; i < Keys_columns_ids.Count; i++)
                {
                    where += "[" + columns[Keys_columns_ids[i]] + "] = '" + values[Keys_columns_ids[i]] + "' ";
                    if (i != Keys_columns_ids.Count - 1)
                        where += " AND ";

                }
                where += " COLLATE Latin1_General_CS_AS ";

                // The INSERT is wrapped as "BEGIN TRANSACTION IF NOT EXISTS (...) BEGIN INSERT ...
                // END Commit", so the row is inserted only when no row matches all the key values.
                select_if_not_exists = "BEGIN TRANSACTION IF NOT EXISTS (SELECT * FROM [" + table_name + "] WHERE " + where + ") BEGIN ";
                end_if_not_exists = "END Commit ";

            }
            sql_params.Update_command.CommandText = select_if_not_exists + "INSERT INTO [" + table_name + "] (" + columns_combined + ") VALUES(" + values_combined + ")" + end_if_not_exists;
            sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;

            int rowAffected = 0;

            // Execution errors are logged instead of thrown, which makes the method return 0. The
            // finally block disposes the command and adapter and disconnects on both paths.
            try
            {
                rowAffected = sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, caller_name: "Add_row", line_number: 353 , error_description: "");
            }
            finally
            {
                sql_params.Update_command.Dispose();
                sql_params.Data_adapter.Dispose();
                this.Disconnect();
            }

            return rowAffected;
        }

        public Dictionary<string, object> Run_stored_procedure(string procedure_name, Dictionary<string, object> parameters, List<string> outputs)
        {
            // The caller's parameters are added by name with AddWithValue, so each key must match
            // the procedure's parameter name, including the leading @.
            Connect();
            Dictionary<string, object> resultSetParams = new Dictionary<string, object>();

            sql_params.Select_command = new SqlCommand(procedure_name, sql_params.Connection);
            sql_params.Select_command.CommandType = CommandType.StoredProcedure;

            foreach (KeyValuePair<string, object> parameter in parameters)
            {
                sql_params.Select_command.Parameters.AddWithValue(parameter.Key, parameter.Value);
            }

            // Every output parameter is typed as int. The result dictionary is seeded with a null
            // entry per name, and a repeated name makes Dictionary.Add throw.
            foreach (string output in outputs)
            {
                // Added output parameter
                sql_params.Select_command.Parameters.Add(output, SqlDbType.Int).Direction = ParameterDirection.Output;
                resultSetParams.Add(output, null);
            }
            int res;
            try
            {
                res = sql_params.Select_command.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Output values can be read only after ExecuteNonQuery has completed. A parameter the
            // procedure never assigned comes back as DBNull.Value, not as null.
            foreach (string output in outputs)
            {
                resultSetParams[output] = sql_params.Select_command.Parameters[output].Value;
            }
            Disconnect();
            return resultSetParams;
        }

        public Dictionary<string, object> Run_mars_stored_procedure(string procedure_name, Dictionary<string, object> parameters, List<string> outputs)
        {
            Dictionary<string, object> resultSetParams = new Dictionary<string, object>();

            try
            {
                // MARS is requested in the connection string, but Connect adds that option only
                // when not running against LocalDB.
                Connect(mars_enable: true);
                sql_params.Select_command = new SqlCommand(procedure_name, sql_params.Connection);
                sql_params.Select_command.CommandType = CommandType.StoredProcedure;

                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    sql_params.Select_command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                }
                // Added output parameter
                for (int i = 0; i < outputs.Count; i++)
                {
                    if (i == 0)
                        sql_params.Data_adapter.TableMappings.Add("Table", outputs[i]);
                    else
                        sql_params.Data_adapter.TableMappings.Add("Table" + i.ToString(), outputs[i]);
                }

                sql_params.Data_adapter.SelectCommand = sql_params.Select_command;

                DataSet dataSet = new DataSet();
                dataSet.BeginInit();

                // Fill runs the procedure and adds one DataTable per result set that the procedure
                // returns.
                sql_params.Data_adapter.Fill(dataSet);

                // Keys are the table names after mapping, and each value is the DataTable itself,
                // not a scalar.
                foreach (DataTable dataTable in dataSet.Tables)
                {
                    resultSetParams.Add(dataTable.TableName, dataTable);
                }
            }
            catch (Exception)
            {
                Disconnect();
                throw;
            }
            Disconnect();
            return resultSetParams;
        }

        /// <summary>
        /// Adds a row to a table with a given result set.
        /// </summary>
        /// <param name="table_name">Name of the table</param>
        /// <param name="columns">Column names of the row to add</param>
        /// <param name="values">Values of the row to add</param>
        /// <param name="convert_empty_to_null">Whether to convert "" values to null</param>
        /// <param name="result_params">Result set dictionary Key(s): column name given, Value(s): data-type, e.g. "int 
        /// Output result set must only consist of a single column name and data type.</param>
        /// <returns></returns>
        public override DataTable Add_row_with_result(string table_name, string[] columns, string[] values,
                                                        bool convert_empty_to_null = false, Dictionary<string, string> result_params = null)
        {
            var outputs_combined = string.Empty;
            var columns_combined = string.Empty;
            var values_combined = string.Empty;
            var declare_vars_combined = string.Empty;
            var set_vars_combined = string.Empty;
            var add_row_query = string.Empty;
            var final_add_row_query = string.Empty;
            table_name = table_name.Replace("[", "").Replace("]", "");

            // result_params must be non-null. Each key K with type T adds "declare @K as T ", "set
            // @K= @@IDENTITY " and the output column "@K As K". For {"NewId":"int"} the final
            // SELECT starts "SELECT @NewId As NewId,", and every key receives the same @@IDENTITY
            // value.
            foreach (var param in result_params)
            {
                outputs_combined += "@" + param.Key + " As " + param.Key + ",";
                declare_vars_combined += "declare @" + param.Key + " as " + param.Value + " ";
                set_vars_combined += "set @" + param.Key + "= @@IDENTITY ";
            }

            for (var i = 0; i < columns.Count(); i++)
            {
                columns[i] = columns[i].Replace("'", "''");

                if (!columns[i].Contains('['))
                    columns_combined += "[";

                columns_combined += columns[i];

                if (!columns[i].Contains(']'))
                    columns_combined += "]";

                columns_combined += ",";
            }

            // The value handling matches Add_row except that there is no date-format conversion,
            // and here convert_empty_to_null defaults to false, so empty strings become ''.
            for (var i = 0; i < values.Count(); i++)
            {
                values[i] = values[i]?.Replace("'", "''");

                if (values[i] == null)
                    values_combined += "NULL,";
                else
                    if (values[i] == string.Empty)
                {
                    if (convert_empty_to_null)
                        values_combined += "NULL,";
                    else
                        values_combined += "'',";
                }
                else
                    values_combined += "'" + values[i] + "',";
            }
            columns_combined = columns_combined.Remove(columns_combined.Length - 1);
            values_combined = values_combined.Remove(values_combined.Length - 1);

            add_row_query = "INSERT INTO [" + table_name + "] (" + columns_combined + ") VALUES(" + values_combined + ")";

            // The declare, INSERT and set steps run inside a TRY block and a transaction. On
            // error, the CATCH block captures the message and transaction count and rolls back.
            // The trailing SELECT always returns one row. After success ErrorCount and
            // ErrorMessages are NULL, and after a failure the identity variables stay NULL.
            final_add_row_query = "BEGIN TRY " +
                                  "BEGIN TRANSACTION " +
                                                     declare_vars_combined +
                                                     add_row_query +
                                                     set_vars_combined +
                                  " COMMIT TRAN " +
                                   "END TRY " +
                                   "BEGIN CATCH " +
                                   "IF (@@TRANCOUNT > 0 ) " +
                                   "    DECLARE @ErrorMessage NVARCHAR(4000) = ERROR_MESSAGE() " +
                                   "    DECLARE @ErrorCount INT = @@TRANCOUNT " +
                                   "ROLLBACK TRAN " +
                                   "END CATCH " +
                                  "SELECT " + outputs_combined + "@ErrorCount As ErrorCount,@ErrorMessage As ErrorMessages";

            // Send_query returns the first result set, which is the single row from the trailing
            // SELECT, or null when the command times out.
            return Send_query(final_add_row_query);
        }

        /// <summary>
        /// Get value from a data base via identifiers.
        /// </summary>
        /// <param name="table_name">Table to search.</param>
        /// <param name="column_id_name">Column to search the relevant value.</param>
        /// <param name="row_id">Row identifier.</param>
        /// <param name="column_requested">Name of column who's value is requested.</param>
        /// <returns></returns>
        public override string Get_value(string table_name, string column_id_name, string row_id, string column_requested)
        {
            Connect();
            sql_params.Select_command.Connection = sql_params.Connection;
            // Only row_id is parameterized. The column, table and key names are placed into the
            // text as given.
            sql_params.Select_command.CommandText = "SELECT " + column_requested + " FROM " + table_name + " WHERE " + column_id_name + " = @row_id";
            sql_params.Select_command.Parameters.AddWithValue("@row_id", row_id ?? string.Empty);
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            ds.BeginInit();
            sql_params.Data_adapter.Fill(ds);

            // Only the first result set and, below, its first row are used, so when several rows
            // match the key, the extra rows are ignored.
            dt = ds.Tables[0];
            // The DataTable column is named without brackets, so a request for "[Total]" is looked
            // up as "Total". Text after the first closing bracket is cut off.
            if (column_requested != string.Empty && column_requested.ToCharArray()[0] == '[')
            {
                column_requested = column_requested.Remove(0, 1);
                column_requested = column_requested.Remove(column_requested.IndexOf("]"));
            }

            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            Disconnect();

            // If no row matches, Rows[0] throws. A database NULL is returned as an empty string,
            // and any other value as its ToString form.
            return dt.Rows[0][column_requested] == DBNull.Value ? "" : dt.Rows[0][column_requested].ToString();
        }

        /// <summary>
        /// Get the data base server last identifier used.
        /// </summary>
        /// <returns></returns>
        public override string Get_identity(string table_name, string column_id_name)
        {
            Connect();

            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            sql_params.Select_command.Connection = sql_params.Connection;
            // This returns the largest value in the column by descending sort, not the server's
            // identity counter, so deleted rows or non-identity columns change the answer. An
            // empty table makes Rows[0] throw.
            sql_params.Select_command.CommandText = "SELECT TOP 1 " + column_id_name + " FROM " + table_name + " ORDER BY " + column_id_name + " DESC";
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            ds.BeginInit();
            sql_params.Data_adapter.Fill(ds);
            dt = ds.Tables[0];

            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            ds.Dispose();
            Disconnect();
            return dt.Rows[0].ItemArray[0].ToString();
        }

        /// <summary>
        /// Get all data bases names
        /// </summary>
        /// <returns></returns>
        public override string[] Get_all_databases_names()
        {
            // This method builds its own connection string without a catalog instead of calling
            // Connect. It reuses the sql_params fields but replaces the command and adapter
            // itself. A failed open is logged and returns null.
            sql_params.Connection = new SqlConnection();
            sql_params.Connection.ConnectionString = "Password=" + database_password +
                                                     ";User ID=" + database_username +
                                                     ";Data Source=" + database_path + ";";
            try
            {
                sql_params.Connection.Open();
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, caller_name: "Get_all_databases_names", line_number: 638, error_description: "");
                return null;
            }
            sql_params.Select_command = new SqlCommand();
            sql_params.Data_adapter = new SqlDataAdapter();
            sql_params.Select_command.Connection = sql_params.Connection;
            // The four system databases are excluded, and column 0 of sys.databases is the
            // database name.
            sql_params.Select_command.CommandText = "SELECT * FROM sys.databases WHERE name NOT IN ('master', 'tempdb', 'model', 'msdb')";
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            DataSet ds = new DataSet();
            ds.BeginInit();
            DataTable dt = new DataTable();
            dt.Locale = CultureInfo.InvariantCulture;
            sql_params.Data_adapter.Fill(dt);

            List<Object> list = new List<Object>();
            DataRowCollection rows = dt.Rows;

            // The index i advances in step with the foreach, so rows[i] is always the current row.
            int i = 0;
            foreach (DataRow row in rows)
            {
                list.Add(rows[i][0]);
                i++;
            }

            string[] strAr = list.Select(x => x.ToString()).ToArray();
            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();

            Disconnect();
            return strAr;
        }

        /// <summary>
        /// Get all data from tables.
        /// </summary>
        /// <param name="table_name">The name of the table to retrive</param>
        /// <param name="sort_by_columns_name">Sort return data by given column</param>
        /// <returns></returns>
        public override DataTable Get_table(string table_name, List<string> sort_by_columns_name = null)
        {
            // This is the only method that checks Connect's result. On failure it returns an empty
            // DataTable rather than throwing.
            if (Connect())
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                string sort_clause = string.Empty;
                // Names {"Name","Id"} give " ORDER BY [Name],[Id]" once the trailing comma is
                // removed. An empty but non-null list leaves a bare " ORDER BY", which the server
                // rejects.
                if (sort_by_columns_name != null)
                {
                    sort_clause += " ORDER BY ";
                    foreach (string name in sort_by_columns_name)
                    {
                        sort_clause += "[" + name + "],";
                    }
                    sort_clause = sort_clause.Remove(sort_clause.Count() - 1);
                }

                sql_params.Select_command.Connection = sql_params.Connection;
                // table_name is used as given, so it may carry its own brackets or a schema
                // prefix.
                sql_params.Select_command.CommandText = "SELECT * FROM " + table_name + sort_clause;
                sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
                ds.BeginInit();
                sql_params.Data_adapter.Fill(ds);
                dt = ds.Tables[0];

                sql_params.Select_command.Dispose();
                sql_params.Data_adapter.Dispose();
                ds.Dispose();
                Disconnect();
                return dt;
            }
            else
                return new DataTable();
        }

        public override string[] Get_all_tables_names()
        {
            Connect();
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();

            List<Object> list = new List<Object>();
            sql_params.Select_command.Connection = sql_params.Connection;
            // System diagram tables, tables whose names start with Temp, and any name containing
            // ReturnGrid are left out of the list.
            sql_params.Select_command.CommandText = "SELECT * FROM sys.Tables WHERE name NOT IN ('sysdiagrams') AND name NOT LIKE 'Temp%' AND name NOT LIKE '%ReturnGrid%'";
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            ds.BeginInit();
            dt.Locale = CultureInfo.InvariantCulture;
            sql_params.Data_adapter.Fill(dt);
            DataRowCollection rows = dt.Rows;

            int i = 0;
            foreach (DataRow row in rows)
            {
                // Column 0 of sys.tables is the table name.
                list.Add(rows[i][0]);
                i++;
            }
            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            Disconnect();
            return list.Select(x => x.ToString()).ToArray();
        }

        public override DataTable Get_all_column_names(string table_name)
        {
            Connect();
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();

            sql_params.Select_command.Connection = sql_params.Connection;
            sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name ?? string.Empty);
            // Only TABLE_NAME is matched, so tables with the same name in different schemas all
            // contribute columns to the result.
            sql_params.Select_command.CommandText = "select [column_name] from Information_schema.columns WHERE [TABLE_NAME] = @table_name";
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            ds.BeginInit();

            sql_params.Data_adapter.Fill(ds);
            dt = ds.Tables[0];

            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            ds.Dispose();
            Disconnect();
            return dt;
        }

        /// <summary>
        /// Runs any text and returns its first result set. timeout is in seconds and applies to the
        /// command, not to the connection attempt, which stays at Connect's default.
        /// </summary>
        public override DataTable Send_query(string query_string, int timeout = 240)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            try
            {
                Connect();

                sql_params.Select_command.Connection = sql_params.Connection;
                sql_params.Select_command.CommandTimeout = timeout;
                sql_params.Select_command.CommandText = query_string;
                sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
                ds.BeginInit();
                sql_params.Data_adapter.Fill(ds);
                // A statement that returns no result set leaves the DataSet empty, so Tables[0]
                // throws. The catch block rethrows that exception.
                dt = ds.Tables[0];

                sql_params.Select_command.Dispose();
                sql_params.Data_adapter.Dispose();
                ds.Dispose();
                Disconnect();
            }
            catch (Exception ex)
            {
                Disconnect();
                if (ex.Message.Contains("Execution Timeout Expired."))
                {
                    //if the error is due to command timing the return will be null
                    return null;
                }
                throw;
            }
            return dt;
        }

        public override string Get_column_type(string table_name, string column_id_name)
        {
            Connect();
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            sql_params.Select_command.Connection = sql_params.Connection;
            // Returns the server's type name, such as int or varchar, with no length. If no column
            // matches, Rows[0] throws.
            sql_params.Select_command.CommandText = "SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table_name AND COLUMN_NAME = @column_name";
            sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name ?? string.Empty);
            sql_params.Select_command.Parameters.AddWithValue("@column_name", column_id_name ?? string.Empty);
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            ds.BeginInit();
            sql_params.Data_adapter.Fill(ds);
            dt = ds.Tables[0];
            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            ds.Dispose();
            Disconnect();
            return dt.Rows[0][0] == DBNull.Value ? "" : dt.Rows[0][0].ToString();
        }

        public override string[] Get_columns_description(string table_name)
        {
            Connect();
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            sql_params.Select_command.Connection = sql_params.Connection;
            // The first output column is aliased to table_name only as a label, so the values are
            // read by position. The left join keeps columns that have no MS_Description property,
            // and their Description is DBNull.
            sql_params.Select_command.CommandText = " select st.name [" + table_name + "], sc.name [Column], sep.value [Description] FROM sys.tables st inner join sys.columns sc on st.object_id = sc.object_id left join sys.extended_properties sep on st.object_id = sep.major_id and sc.column_id = sep.minor_id and sep.name = 'MS_Description' WHERE st.name = @table_name";
            sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name ?? string.Empty);
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            ds.BeginInit();
            dt.Locale = CultureInfo.InvariantCulture;
            sql_params.Data_adapter.Fill(dt);
            string[] strings;
            List<Object> list = new List<Object>();
            DataRowCollection rows = dt.Rows;

            int i = 0;
            strings = new string[rows.Count];
            foreach (DataRow row in rows)
            {
                // Index 2 is the Description column. DBNull.ToString gives an empty string, so
                // undescribed columns come back as "", one entry per column row.
                object _value = rows[i][2];
                strings[i] = _value.ToString();
                i++;
            }
            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            ds.Dispose();
            Disconnect();
            return strings;
        }

        public override string[] Get_all_databases_with_prefix(string prefix)
        {
            // Like Get_all_databases_names, this method opens its own catalog-less connection and
            // returns null if opening fails.
            sql_params.Connection = new SqlConnection();
            sql_params.Connection.ConnectionString = "Password=" + database_password +
                                                     ";User ID=" + database_username +
                                                     ";Data Source=" + database_path + ";";
            try
            {
                sql_params.Connection.Open();
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, caller_name: "Get_all_databases_with_prefix", line_number: 994 , error_description: "");
                return null;
            }

            sql_params.Select_command = new SqlCommand();
            sql_params.Data_adapter = new SqlDataAdapter();
            sql_params.Select_command.Connection = sql_params.Connection;
            // The prefix is parameterized, but it is still a LIKE pattern, so % and _ inside it
            // act as wildcards. A null or empty prefix matches every database, including the
            // system ones.
            sql_params.Select_command.CommandText = "SELECT * FROM sys.databases WHERE name LIKE @prefix + '%'";
            sql_params.Select_command.Parameters.AddWithValue("@prefix", prefix ?? string.Empty);
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            DataSet ds = new DataSet();
            ds.BeginInit();
            DataTable dt = new DataTable();
            dt.Locale = CultureInfo.InvariantCulture;
            sql_params.Data_adapter.Fill(dt);
            List<Object> list = new List<Object>();
            DataRowCollection rows = dt.Rows;
            int i = 0;
            foreach (DataRow row in rows)
            {
                list.Add(rows[i][0]);
                i++;
            }
            string[] strAr = list.Select(x => x.ToString()).ToArray();

            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            Disconnect();

            return strAr;
        }

        //query methode
        public override void SQL_Server_create_column(string table_name, string column, string column_type = "Long Text")
        {
            // Stripping brackets lets the names be wrapped once below. An empty column name, after
            // stripping, skips the whole operation.
            column = column.Replace("[", "");
            column = column.Replace("]", "");
            table_name = table_name.Replace("[", "");
            table_name = table_name.Replace("]", "");
            if (column != string.Empty)
            {
                Connect();
                sql_params.Update_command.Connection = sql_params.Connection;
                sql_params.Update_command.Parameters.AddWithValue("@table_name", table_name);
                sql_params.Update_command.Parameters.AddWithValue("@column_name", column);
                StringBuilder query = new StringBuilder();
                // The IF NOT EXISTS test against INFORMATION_SCHEMA makes repeated calls do
                // nothing once the column exists. The ALTER targets the dbo schema of the database
                // named by database_initial.
                query.Append("IF NOT EXISTS(SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table_name AND COLUMN_NAME = @column_name) BEGIN ALTER TABLE [");
                query.Append(database_initial);
                query.Append("].[dbo].[");
                query.Append(table_name);
                query.Append("] ADD [");
                query.Append(column);
                // The new column is always created as varchar(max).
                query.Append("] varchar(max) ");
                query.Append("END");

                sql_params.Update_command.CommandText = query.ToString();
                sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
                sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
                sql_params.Update_command.Dispose();
                sql_params.Data_adapter.Dispose();
                Disconnect();
            }
        }

        /// <summary>
        /// Runs text that returns no rows, with a 240-second command timeout. Exceptions from the
        /// execution are not caught here.
        /// </summary>
        public override void Run_query(string query_string)
        {
            Connect();
            sql_params.Update_command.Connection = sql_params.Connection;
            sql_params.Update_command.CommandTimeout = 240;
            sql_params.Update_command.CommandText = query_string;
            sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;
            sql_params.Data_adapter.UpdateCommand.ExecuteNonQuery();
            sql_params.Update_command.Dispose();
            sql_params.Data_adapter.Dispose();
            Disconnect();
        }

        public override DataTable Get_table_top_values(string table_name, string values_to_show, string column_to_order_by)

        {
            Connect();
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            sql_params.Select_command.Connection = sql_params.Connection;
            sql_params.Select_command.CommandTimeout = 240;
            // values_to_show is placed into the text as given, so "10" with table T and column Id
            // produces "SELECT TOP 10 * FROM T ORDER BY Id DESC".
            sql_params.Select_command.CommandText = "SELECT TOP " + values_to_show + " * FROM " + table_name + " ORDER BY " + column_to_order_by + " DESC";
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            ds.BeginInit();
            sql_params.Data_adapter.Fill(ds);
            dt = ds.Tables[0];

            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            ds.Dispose();
            Disconnect();
            return dt;
        }

        // Gets the max identity number of the table
        public override int Get_current_identity(string table_name)
        {
            Connect();
            int current_identity = 0;
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            sql_params.Select_command.Connection = sql_params.Connection;
            sql_params.Select_command.CommandTimeout = 240;
            // IDENT_CURRENT reports the last identity value generated for the named table,
            // whatever session produced it.
            sql_params.Select_command.CommandText = "Select IDENT_CURRENT(@table_name)";
            sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name ?? string.Empty);
            // IDENT_CURRENT returns NULL for an unknown table or a table without an identity
            // column, and Convert.ToInt32 on DBNull throws InvalidCastException. A value above the
            // int range throws OverflowException.
            current_identity = Convert.ToInt32(sql_params.Select_command.ExecuteScalar());
            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            ds.Dispose();
            Disconnect();
            return current_identity;
        }

        //For a given column- gets the last value in the db
        public override int Get_last_column_value(string table_name, string column_name)
        {
            Connect();
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // Brackets are stripped because the value is used both as a bracketed SQL identifier
            // and as the unbracketed DataTable column name.
            column_name = column_name.Replace("[", "").Replace("]", "");

            sql_params.Select_command.Connection = sql_params.Connection;
            sql_params.Select_command.CommandText = "SELECT TOP 1 [" + column_name + "] From " + table_name + " ORDER BY [" + column_name + "] DESC";
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            ds.BeginInit();
            sql_params.Data_adapter.Fill(ds);
            dt = ds.Tables[0];
            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            ds.Dispose();
            Disconnect();

            // An empty table yields 0, and a value that does not parse as an int also yields 0
            // through TryParse. For example, "42" returns 42 and "abc" returns 0.
            if (dt.Rows.Count == 0)
                return 0;
            int col;
            int.TryParse(dt.Rows[0][column_name].ToString(), out col);
            return col;
        }

        //can work with tables and stored procedures and user defined types
        public override DateTime Get_last_updated_date_time(string table_name, DataBaseItemType data_type = DataBaseItemType.NONE)
        {
            // Stored procedures take a separate path that reads only the modify_date of
            // sys.objects.
            if (data_type == DataBaseItemType.STORED_PROCEDURE)
                return Get_stored_procedure_last_updated_date_time(table_name);

            Connect();

            table_name = table_name.Replace("[", "").Replace("]", "");
            DateTime maxtime = new DateTime();
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            sql_params.Select_command.Connection = sql_params.Connection;
            sql_params.Select_command.CommandTimeout = 240;

            // For tables, the name is matched against user tables and procedures in sys.objects.
            // For user-defined table types, any @ in the name is removed before matching
            // sys.table_types. Any other item type leaves the command with no text.
            switch (data_type)
            {
                case DataBaseItemType.NONE:
                case DataBaseItemType.TABLE:
                    {
                        sql_params.Select_command.CommandText = "select * from sys.objects " + "where (type = 'U' or type = 'P') " + "and name = @table_name";
                        sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name);
                    }
                    break;
                case DataBaseItemType.USER_DEFINED_TYPE:
                    {
                        sql_params.Select_command.CommandText = "SELECT t.name, o.modify_date FROM sys.table_types AS t INNER JOIN sys.all_objects AS o ON t.type_table_object_id = o.object_id WHERE t.name = @table_name";
                        sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name.Replace("@", ""));
                    }
                    break;

                default:
                    break;
            }

            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;

            ds.BeginInit();
            DateTime last = DateTime.MinValue;
            DateTime modifiedDate = DateTime.MinValue;

            try
            {
                sql_params.Data_adapter.Fill(ds);

                switch (data_type)
                {
                    case DataBaseItemType.NONE:
                    case DataBaseItemType.TABLE:
                        {
                            dt = ds.Tables[0];
                            // modify_date is the time the object's definition last changed.
                            // object_id is kept so the next query can look up index usage for this
                            // table.
                            DateTime.TryParse(dt.Rows[0]["modify_date"].ToString(), out modifiedDate);

                            int _ObjectId;
                            int.TryParse(dt.Rows[0]["object_id"].ToString(), out _ObjectId);

                            // sys.dm_db_index_usage_stats records the last data modification per
                            // index. Rows are sorted newest first and filtered by the object_id
                            // read above.
                            sql_params.Select_command.CommandText = "SELECT OBJECT_NAME(OBJECT_ID) AS DatabaseName" +
                                ", last_user_update" +
                                ",*" +
                                "FROM sys.dm_db_index_usage_stats " +
                                "WHERE object_id =" + _ObjectId.ToString() + " Order by[sys].dm_db_index_usage_stats.last_user_update DESC";
                            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;

                            // The second Fill goes into the same DataSet, and the last update time
                            // is read from row index 1 of its first table.
                            ds.BeginInit();
                            sql_params.Data_adapter.Fill(ds);
                            dt = ds.Tables[0];

                            DateTime.TryParse(dt.Rows[1]["last_user_update"].ToString(), out last);
                        }
                        break;
                    case DataBaseItemType.USER_DEFINED_TYPE:
                        {
                            dt = ds.Tables[0];
                            DateTime.TryParse(dt.Rows[0]["modify_date"].ToString(), out modifiedDate);
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {

            }

            // The result is the later of the definition change and the last data update. When
            // neither was found, it is DateTime.MinValue.
            maxtime = new DateTime[] { modifiedDate, last }.Max();

            sql_params.Select_command.Dispose();
            sql_params.Data_adapter.Dispose();
            ds.Dispose();
            Disconnect();
            return maxtime;
        }

        public override void Backup_sql_table_to_local_db(DataTable data_table, string table_name, bool clear_records_before = false)
        {
            try
            {
                // The Connect call here is replaced by the one inside each Add_row call, since
                // every Add_row opens and closes its own connection.
                table_name = table_name.Replace("[", "").Replace("]", "");
                Connect();
                if (clear_records_before)
                    Delete_all_records(table_name);

                // Each row is inserted with all column names. DBNull cells turn into "" through
                // ToString, and convert_empty_to_null then writes them as NULL. Add_row logs its
                // own insert failures, so a failing row is skipped and the loop continues.
                foreach (DataRow row in data_table.Rows)
                {
                    Add_row(table_name, data_table.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray(),
                    row.ItemArray.Where<object>(x => x != null).Select(x => x.ToString()).ToArray(), convert_empty_to_null: true);
                }

                Disconnect();
            }
            catch (Exception ex)
            {
                // Errors raised outside Add_row, such as from Delete_all_records, stop the copy
                // and are only logged.
                Manager.Catch_exception(ex, caller_name: "Backup_sql_table_to_local_db", line_number: 1331 , error_description: "");
            }
        }

        public override void Delete_all_records(string table_name)
        {
            Connect();
            sql_params.Delete_command.Connection = sql_params.Connection;
            // The table name is wrapped in double quotes as a quoted identifier. Every row is
            // removed, and the table itself remains.
            sql_params.Delete_command.CommandText = "DELETE FROM \"" + table_name + "\"";
            sql_params.Data_adapter.DeleteCommand = sql_params.Delete_command;
            try
            {
                sql_params.Data_adapter.DeleteCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            sql_params.Delete_command.Dispose();
            sql_params.Data_adapter.Dispose();
            Disconnect();
        }

        public override DataTable Get_table_data_information(string table_name, DataBaseItemType data_type = DataBaseItemType.NONE)
        {
            Connect();
            DataTable dt = new DataTable();
            DataSet ds = new DataSet();
            table_name = table_name.Replace("[", "");
            table_name = table_name.Replace("]", "");
            sql_params.Select_command.Connection = sql_params.Connection;

            switch (data_type)
            {
                case DataBaseItemType.NONE:
                case DataBaseItemType.TABLE:
                    {
                        // For tables, the rows come back in column order with the standard
                        // INFORMATION_SCHEMA fields that Create_table reads.
                        sql_params.Select_command.CommandText = "SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @table_name ORDER BY ORDINAL_POSITION";
                        sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name);
                    }
                    break;

                case DataBaseItemType.USER_DEFINED_TYPE:
                    {
                        // For table types, the catalog columns are aliased to the
                        // INFORMATION_SCHEMA names TABLE_NAME, COLUMN_NAME, DATA_TYPE,
                        // CHARACTER_MAXIMUM_LENGTH and IS_NULLABLE, so Create_table can read both
                        // shapes by the same names.
                        sql_params.Select_command.CommandText = "select t.name [TABLE_NAME] " +
                                                    "                          ,schema_name(t.schema_id) [schemaname] " +
                                                    "                          ,c.name [COLUMN_NAME] " +
                                                    "                          ,y.name [DATA_TYPE] " +
                                                    "                          ,c.max_length [CHARACTER_MAXIMUM_LENGTH] " +
                                                    "                          ,c.precision " +
                                                    "                          ,c.is_identity " +
                                                    "                          ,c.is_nullable [IS_NULLABLE] " +
                                                    "                        from sys.table_types t " +
                                                    "                        inner join sys.columns c on c.object_id = t.type_table_object_id " +
                                                    "                        inner join sys.types y on y.user_type_id = c.user_type_id " +
                                                    "                        where t.is_user_defined = 1 " +
                                                    "                          and t.is_table_type = 1 and t.name = @table_name";
                        sql_params.Select_command.Parameters.AddWithValue("@table_name", table_name.Replace("@", ""));
                    }
                    break;

                default:
                    break;
            }

            // For an item type with no branch above, the command has no text, and Fill throws.
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;
            ds.BeginInit();

            try
            {
                sql_params.Data_adapter.Fill(ds);
                dt = ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                sql_params.Delete_command.Dispose();
                sql_params.Data_adapter.Dispose();
                Disconnect();
            }
            return dt;
        }

        public override void Delete_table(string table_name)
        {
            // Dropping tables is limited to the LocalDB mode. A failed DROP, for example when the
            // table is missing, is swallowed.
            if (Is_sql_express)
            {
                Connect();
                table_name = table_name.Replace("[", "");
                table_name = table_name.Replace("]", "");
                sql_params.Delete_command.Connection = sql_params.Connection;
                sql_params.Delete_command.CommandText = "DROP TABLE [" + table_name + "]";
                sql_params.Data_adapter.DeleteCommand = sql_params.Delete_command;

                try
                {
                    sql_params.Data_adapter.DeleteCommand.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    sql_params.Delete_command.Dispose();
                    sql_params.Data_adapter.Dispose();
                    Disconnect();
                }
            }
        }

        public override void Create_table(DatabaseAPI remoteAPI, string table_name, DataBaseItemType data_type = DataBaseItemType.NONE, bool withIdentity = false)
        {
            Dictionary<string, string> defaults = new Dictionary<string, string>();

            // Nothing is created unless this instance uses LocalDB. Definitions always come from
            // remoteAPI, and only the CREATE statements run locally.
            if (Is_sql_express)
            {
                if (data_type == DataBaseItemType.STORED_PROCEDURE)
                {
                    Create_stored_procedure(table_name, remoteAPI);
                }
                else
                {
                    DataTable info = remoteAPI.Get_table_data_information(table_name, data_type);

                    // The "dbo." prefix is removed so the name can be bracketed as a single
                    // identifier.
                    table_name = table_name.Replace("dbo.", "");

                    string identity_column_name = null;
                    // The identity column is looked up only for TABLE. For NONE the name stays
                    // null, so no column receives IDENTITY.
                    if (data_type == DataBaseItemType.TABLE)
                    {
                        identity_column_name = Get_identity_column_name(table_name, remoteAPI);
                    }

                    Connect();
                    sql_params.Select_command.Connection = sql_params.Connection;
                    string column_info = null;
                    // Each schema row becomes one column definition. COLUMN_NAME Name, DATA_TYPE
                    // nvarchar, length 50 and IS_NULLABLE YES give "[Name] [nvarchar] (50) NULL,".
                    for (int i = 0; i < info.Rows.Count; i++)
                    {
                        //name
                        column_info += "[" + info.Rows[i]["COLUMN_NAME"].ToString() + "] ";
                        //type
                        column_info += "[" + info.Rows[i]["DATA_TYPE"].ToString() + "] ";

                        if ((identity_column_name == info.Rows[i]["COLUMN_NAME"].ToString()) && withIdentity)
                        {
                            column_info += "IDENTITY(1,1) ";
                        }

                        //length
                        //varchar
                        #region
                        if (info.Rows[i]["DATA_TYPE"].ToString().Contains("char"))
                        {
                            if (!string.IsNullOrEmpty(info.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString()))
                            {
                                // A length of -1 denotes a max type and becomes "max". Numeric
                                // lengths over 4000 are capped, so a varchar of 8000 is created as
                                // (4000).
                                string length = info.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString() == "-1" ? "max" : info.Rows[i]["CHARACTER_MAXIMUM_LENGTH"].ToString();
                                int numLength = 0;
                                if (int.TryParse(length, out numLength) && numLength > 4000)
                                {
                                    length = "4000";
                                }
                                column_info += "(" + length + ") ";
                            }
                        }
                        #endregion
                        //datetime2
                        #region
                        if (info.Rows[i]["DATA_TYPE"].ToString() == "datetime2")
                        {
                            if (!string.IsNullOrEmpty(info.Rows[i]["DATETIME_PRECISION"].ToString()))
                            {
                                column_info += "(" + info.Rows[i]["DATETIME_PRECISION"].ToString() + ") ";
                            }
                        }
                        #endregion

                        //default
                        if (data_type == DataBaseItemType.TABLE)
                        {
                            // Defaults cannot go inline in this CREATE text, so they are collected
                            // per column and added after the table exists. Each default keeps the
                            // source's COLUMN_DEFAULT text, such as ((0)).
                            if (!string.IsNullOrEmpty(info.Rows[i]["COLUMN_DEFAULT"].ToString()))
                            {
                                defaults.Add(info.Rows[i]["COLUMN_NAME"].ToString(), info.Rows[i]["COLUMN_DEFAULT"].ToString());
                            }
                        }

                        // Columns are NOT NULL when IS_NULLABLE reads "NO" or "0", and NULL
                        // otherwise.
                        if (info.Rows[i]["IS_NULLABLE"].ToString() == "NO" || info.Rows[i]["IS_NULLABLE"].ToString() == "0")
                        {
                            column_info += "NOT NULL,";
                        }
                        else
                        {
                            column_info += "NULL,";
                        }
                    }

                    // This drops only the last comma. If the remote returned no rows, column_info
                    // is still null, and this line throws NullReferenceException.
                    column_info = column_info.Remove(column_info.LastIndexOf(',') ,1); // remove last ','

                    if (data_type == DataBaseItemType.NONE || data_type == DataBaseItemType.TABLE)
                    {
                        sql_params.Select_command.CommandText = "CREATE TABLE [" + table_name + "] (" + column_info + ")";
                    }
                    else if (data_type == DataBaseItemType.USER_DEFINED_TYPE)
                    {
                        sql_params.Select_command.CommandText = "CREATE TYPE [" + table_name + "] AS TABLE(" + column_info + ")";
                    }

                    sql_params.Data_adapter.InsertCommand = sql_params.Select_command;
                    try
                    {
                        // The defaults are applied only after CREATE succeeds, one ALTER TABLE per
                        // column. Any failure is rethrown after the finally block disconnects.
                        sql_params.Data_adapter.InsertCommand.ExecuteNonQuery();

                        //to add defaults
                        if (defaults.Count > 0)
                        {
                            foreach (var item in defaults)
                            {
                                sql_params.Select_command.CommandText = "ALTER TABLE [" + table_name + "] ADD DEFAULT(" + item.Value + ") FOR[" + item.Key + "]";
                                sql_params.Data_adapter.InsertCommand = sql_params.Select_command;
                                sql_params.Data_adapter.InsertCommand.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        sql_params.Delete_command.Dispose();
                        sql_params.Data_adapter.Dispose();
                        Disconnect();
                    }
                }
            }
        }

        public override string Get_identity_column_name(string table_name, DatabaseAPI remoteAPI = null)
        {
            // When a remote API is given, the lookup runs there with no remote argument, so the
            // remote answers from its own database.
            if (remoteAPI != null)
            {
                return remoteAPI.Get_identity_column_name(table_name);
            }
            else
            {
                Connect();
                string column_name = null;
                string temp_table_name = table_name.Replace("dbo.", "");
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                sql_params.Select_command.Connection = sql_params.Connection;
                // COLUMNPROPERTY with IsIdentity selects the identity column. A table has at most
                // one, so the first row is used.
                sql_params.Select_command.CommandText = "select COLUMN_NAME, TABLE_NAME" +
                                                    "                        from INFORMATION_SCHEMA.COLUMNS" +
                                                    "                        where COLUMNPROPERTY(object_id(TABLE_NAME), COLUMN_NAME, 'IsIdentity') = 1 AND TABLE_NAME = @table_name" +
                                                    "                        order by TABLE_NAME";
                sql_params.Select_command.Parameters.AddWithValue("@table_name", temp_table_name);
                sql_params.Data_adapter.SelectCommand = sql_params.Select_command;

                ds.BeginInit();

                try
                {
                    sql_params.Data_adapter.Fill(ds);

                    dt = ds.Tables[0];
                    // A table without an identity column, or a failed query, leaves the result
                    // null.
                    if (dt.Rows.Count > 0) //in case of no identity column
                        column_name = dt.Rows[0]["COLUMN_NAME"].ToString();
                }
                catch (Exception ex)
                {
                    Manager.Catch_exception(ex, caller_name: "Get_identity_column_name", line_number: 1612 , error_description: "");
                }
                finally
                {
                    sql_params.Delete_command.Dispose();
                    sql_params.Data_adapter.Dispose();
                    Disconnect();
                }

                return column_name;
            }
        }

        public override void Create_new_database(string database_name, string database_path)
        {
            // Outside LocalDB mode this returns at once. It connects to the default LocalDB
            // instance with Windows authentication instead of the configured credentials.
            if (!Is_sql_express)
                return;

            string attachDbFilename;
            SqlConnection conn = new SqlConnection(@"Server =(LocalDB)\MSSQLLocalDB;Integrated security=SSPI;");

            // The database_path parameter hides the field of the same name. For a name Shop, the
            // data file Shop.mdf and log file Shop.ldf are placed in that folder, with logical
            // names Shop and Shop_log.
            attachDbFilename = "CREATE DATABASE " + database_name +
                               " ON PRIMARY (NAME = " + database_name + ", FILENAME = '" + Path.Combine(database_path, database_name + ".mdf") +
                               "') LOG ON (NAME = " + database_name + "_log, FILENAME = '" + Path.Combine(database_path, database_name + ".ldf") + "')";

            SqlCommand myCommand = new SqlCommand(attachDbFilename, conn);
            try
            {
                conn.Open();
                myCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The connection is closed only if it actually opened. Errors are rethrown after
                // this block.
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }


        }

        //stored procedure methodes

        private DateTime Get_stored_procedure_last_updated_date_time(string procedure_name)
        {
            Connect();
            DateTime modifiedDate = DateTime.MinValue;

            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            // "dbo." is removed because sys.objects stores bare names. A missing procedure or a
            // failed query leaves DateTime.MinValue.
            string temp_procedure_name = procedure_name.Replace("dbo.", "");
            sql_params.Select_command.Connection = sql_params.Connection;
            sql_params.Select_command.CommandText = "SELECT name, modify_date FROM sys.objects WHERE type = 'P' AND name = @procedure_name";
            sql_params.Select_command.Parameters.AddWithValue("@procedure_name", temp_procedure_name);
            sql_params.Data_adapter.SelectCommand = sql_params.Select_command;

            ds.BeginInit();

            try
            {
                sql_params.Data_adapter.Fill(ds);

                dt = ds.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    DateTime.TryParse(dt.Rows[0]["modify_date"].ToString(), out modifiedDate);
                }
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, caller_name: "Get_stored_procedure_last_updated_date_time", line_number: 1691 , error_description: "");
            }
            finally
            {
                sql_params.Delete_command.Dispose();
                sql_params.Data_adapter.Dispose();
                Disconnect();
            }
            return modifiedDate;
        }

        private string Get_stored_procedure_creation_script(string procedure_name, DatabaseAPI remoteApi = null)
        {
            if (remoteApi != null)
            {
                // The remote instance must be a SqlAPI, since the cast throws otherwise. It reads
                // the script from its own database.
                return ((SqlAPI)remoteApi).Get_stored_procedure_creation_script(procedure_name);
            }
            else
            {
                Connect();
                string temp_procedure_name = procedure_name.Replace("dbo.", "");
                sql_params.Update_command.Connection = sql_params.Connection;
                sql_params.Update_command.CommandType = CommandType.StoredProcedure;
                sql_params.Update_command.Parameters.AddWithValue("@objname", temp_procedure_name ?? "");
                // sys.sp_helptext returns an object's definition as a series of text rows. They
                // are appended in order with no separator added, which rebuilds the full CREATE
                // script.
                sql_params.Update_command.CommandText = "sys.sp_helptext";
                sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;

                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                StringBuilder sb = new StringBuilder();

                ds.BeginInit();

                try
                {
                    SqlDataAdapter sda = new SqlDataAdapter(sql_params.Data_adapter.UpdateCommand);
                    sda.Fill(ds);

                    dt = ds.Tables[0];
                    foreach (DataRow row in dt.Rows)
                    {
                        sb.Append(row[0].ToString());
                    }
                }
                catch (Exception ex)
                {
                    // On failure the error is logged, and whatever text was collected so far is
                    // returned, possibly empty.
                    Manager.Catch_exception(ex, caller_name: "Get_stored_procedure_creation_script", line_number: 1740 , error_description: "");
                }
                finally
                {
                    sql_params.Delete_command.Dispose();
                    sql_params.Data_adapter.Dispose();
                    Disconnect();
                }

                return sb.ToString();
            }
        }

        private void Create_stored_procedure(string sp_name, DatabaseAPI remoteApi)
        {
            // LocalDB mode only. The CREATE script is taken from remoteApi and executed here, and
            // a failure is logged, not thrown.
            if (Is_sql_express)
            {
                Connect();
                sql_params.Select_command.Connection = sql_params.Connection;
                sql_params.Select_command.CommandText = Get_stored_procedure_creation_script(sp_name, remoteApi);
                sql_params.Data_adapter.InsertCommand = sql_params.Select_command;

                try
                {
                    sql_params.Data_adapter.InsertCommand.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Manager.Catch_exception(ex, caller_name: "Create_stored_procedure", line_number: 1773 , error_description: "");
                }
                finally
                {
                    sql_params.Delete_command.Dispose();
                    sql_params.Data_adapter.Dispose();
                    Disconnect();
                }
            }
        }

        //move items via code
        private SqlDataReader GetTableReader(string table_name)
        {
            // The reader keeps this connection open until the caller closes it. Any later Connect
            // on this instance replaces sql_params.Connection without closing the connection the
            // reader uses.
            Connect();
            sql_params.Select_command.Connection = sql_params.Connection;
            sql_params.Select_command.CommandText = "SELECT * FROM " + table_name;
            SqlDataReader reader = sql_params.Select_command.ExecuteReader();
            return reader;
        }

        private void BulkCopyTable(SqlDataReader sourceDataReader, string tableName)
        {
            // Connect gives the bulk copy its own new connection, while a reader from
            // GetTableReader keeps reading through its original connection.
            Connect();
            try
            {
                var bulkCopy = new SqlBulkCopy(sql_params.Connection)
                {
                    DestinationTableName = tableName
                };
                // Without column mappings, SqlBulkCopy matches source and destination columns by
                // position. Errors are logged, and the connection is closed in the finally block.
                bulkCopy.WriteToServer(sourceDataReader);
                bulkCopy.Close();
            }
            catch (Exception ex)
            {
                Manager.Catch_exception(ex, caller_name: "BulkCopyTable", line_number: 1809 , error_description: "");
            }
            finally
            {
                sql_params.Delete_command.Dispose();
                sql_params.Data_adapter.Dispose();
                Disconnect();
            }
        }

        private string Get_table_creation_script(string table_name)
        {
            Connect();
            string temp_table_name = table_name.Replace("dbo.", "");
            sql_params.Update_command.Connection = sql_params.Connection;
            sql_params.Update_command.CommandType = CommandType.Text;
            // Here sp_helptext runs through a text command with the name as a parameter, and its
            // text rows are concatenated as in Get_stored_procedure_creation_script.
            sql_params.Update_command.CommandText = "EXEC sp_helptext @objname";
            sql_params.Update_command.Parameters.AddWithValue("@objname", temp_table_name);
            sql_params.Data_adapter.UpdateCommand = sql_params.Update_command;

            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            StringBuilder sb = new StringBuilder();

            ds.BeginInit();
            try
            {
                SqlDataAdapter sda = new SqlDataAdapter(sql_params.Data_adapter.UpdateCommand);
                sda.Fill(ds);

                dt = ds.Tables[0];
                foreach (DataRow row in dt.Rows)
                {
                    sb.Append(row[0].ToString());
                }
            }
            catch (Exception ex)
            {
                // A failure is rethrown before the disposal and Disconnect lines below are
                // reached.
                throw ex;
            }
            sql_params.Delete_command.Dispose();
            sql_params.Data_adapter.Dispose();
            Disconnect();

            return sb.ToString();

        }
    }
}
