using System.Data;
using System.Collections.Generic;

namespace Server
{
    /// <summary>
    /// Data API abstract class
    /// </summary>
    public abstract class DatabaseAPI
    {
        protected string database_path;
        protected string database_username;
        protected string database_password;
        protected string database_initial;

        /// <summary>
        /// Set the database path
        /// </summary>
        public string Database_path
        {
            set { database_path = value; }
        }

        /// <summary>
        /// Set the username
        /// </summary>
        public string Database_username
        {
            set { database_username = value; }
        }

        /// <summary>
        /// Set the database password
        /// </summary>
        public string Database_password
        {
            set { database_password = value; }
        }

        /// <summary>
        /// Set the database initial catalog
        /// </summary>
        public string Database_initial_catalog
        {
            set { database_initial = value; }
        }

        /// <summary>
        /// Is the the database is an sql express
        /// </summary>
        public bool Is_sql_express
        {
            get { return is_sql_express; }
        }

        /// <summary>
        /// Connects to the remote database
        /// </summary>
        /// <param name="timeout">The timeout for connction try</param>
        /// <param name="Mars_enable">Multiple sql commands</param>
        /// <returns>Returns if the connection succsfull</returns>
        public virtual bool Connect(string timeout = "3", bool Mars_enable = false) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Disconnect to the remote database
        /// </summary>
        public virtual void Disconnect() { throw new System.NotImplementedException(); }

        /// <summary>
        /// Updates a cell
        /// </summary>
        /// <param name="table_name">Table name</param>
        /// <param name="column_name">Column name</param>
        /// <param name="cell_value">The value</param>
        /// <param name="column_id_name">Column's id</param>
        /// <param name="row_id">Row's id</param>
        public virtual void Update_cell_value(string table_name, string column_name, string cell_value, List<string> column_id_name, List<string> row_id) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Updates a row
        /// </summary>
        /// <param name="table_name">Table name</param>
        /// <param name="columns_names">Columns names</param>
        /// <param name="cells_values">cells values</param>
        /// <param name="column_id_name">Column's id</param>
        /// <param name="row_id">Row's id</param>

        public virtual void Update_row(string table_name, string[] columns_names, string[] cells_values, List<string> column_id_name, List<string> row_id) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Removes a row
        /// </summary>
        /// <param name="table_name">Table name</param>
        /// <param name="column_id_name">Column's id</param>
        /// <param name="row_id">Row's id</param>
        public virtual void Remove(string table_name, string column_id_name, string row_id) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Deletes all the rows 
        /// </summary>
        /// <param name="table_name">Table's name</param>
        public virtual void Delete_all_records(string table_name) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Adds a table to the current database (remote)
        /// </summary>
        /// <param name="table_name">Table's name</param>
        public virtual void Add_table(string table_name) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Adds a row to the remote database
        /// </summary>
        /// <param name="table_name">Table's name</param>
        /// <param name="columns">Columns' names</param>
        /// <param name="values">Value for each column in respectfull order</param>
        /// <param name="convert_empty_to_null">Should be converted the empty values to null</param>
        /// <param name="avoid_duplicates">Should be avoided from duplicates (append action will no take place)</param>
        /// <param name="Keys_columns_ids">The Keys columns' ids</param>
        public virtual int Add_row(string table_name, string[] columns, string[] values, bool convert_empty_to_null = true, bool avoid_duplicates = false, List<int> Keys_columns_ids = null) { throw new System.NotImplementedException(); }
         /// <summary>
         /// Adds a row to and returns th esame information
         /// </summary>
         /// <param name="table_name">Table's name</param>
         /// <param name="columns">Columns' names</param>
         /// <param name="values">Value for each column in respectfull order</param>
         /// <param name="convert_empty_to_null">Should be converted the empty values to null</param>
         /// <param name="result_params">The result parameters</param>
        public virtual DataTable Add_row_with_result(string table_name, string[] columns, string[] values, bool convert_empty_to_null = true, Dictionary<string, string> result_params = null) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Gets a value
        /// </summary>
        /// <param name="table_name">Table's name</param>
        /// <param name="column_id_name">Column's Id to check</param>
        /// <param name="row_id">Row's id</param>
        /// <param name="column_requested">The request column value</param>
        /// <returns>Returns the value</returns>
        public virtual string Get_value(string table_name, string column_id_name, string row_id, string column_requested) { throw new System.NotImplementedException(); }

        /// <summary>
        /// gets the identity column (the newest one usully)
        /// </summary>
        /// <param name="table_name">Table's name</param>
        /// <param name="column_id_name">The column name</param>
        /// <returns>Returns the id</returns>
        public virtual string Get_identity(string table_name, string column_id_name) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Gets all the database's names
        /// </summary>
        /// <returns>Returns the data base names</returns>
        public virtual string[] Get_all_databases_names() { throw new System.NotImplementedException(); }

        /// <summary>
        /// Gets a table
        /// </summary>
        /// <param name="table_name">Table name</param>
        /// <param name="sort_by_columns_name">Sort by names</param>
        /// <returns>Returns the table</returns>
        public virtual DataTable Get_table(string table_name, List<string> sort_by_columns_name = null) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Gets all the tables names
        /// </summary>
        /// <returns>Returns all the tables names</returns>
        public virtual string[] Get_all_tables_names() { throw new System.NotImplementedException(); }

        /// <summary>
        /// Gets all the columns in a table
        /// </summary>
        /// <param name="table_name">Table name</param>
        /// <returns>Returns all the columns names</returns>
        public virtual DataTable Get_all_column_names(string table_name) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Sends a command to the database
        /// </summary>
        /// <param name="query_string">The sql query command</param>
        /// <param name="timeout">The time out for the query</param>
        public virtual DataTable Send_query(string query_string, int timeout = 240) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Gets the cloumn's type
        /// </summary>
        /// <param name="table_name">The table name</param>
        /// <param name="column_id_name">The column name</param>
        public virtual string Get_column_type(string table_name, string column_id_name) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Gets the table columns descriptoin
        /// </summary>
        /// <param name="table_name">Table's name</param>
        /// <returns>Returns the columns names</returns>
        public virtual string[] Get_columns_description(string table_name) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Gets all the data bases with a prefix
        /// </summary>
        /// <param name="prefix">The prefix</param>
        /// <returns>Returns all the databases with the prefix</returns>
        public virtual string[] Get_all_databases_with_prefix(string prefix) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Create a column in the sql server
        /// </summary>
        /// <param name="table_name">Table's namem</param>
        /// <param name="column">The columns name</param>
        /// <param name="column_type">The type: Long text / number etc</param>
        public virtual void SQL_Server_create_column(string table_name, string column, string column_type = "Long Text") { throw new System.NotImplementedException(); }

        /// <summary>
        /// Runs a query
        /// </summary>
        /// <param name="query_string">The quert sql string</param>
        public virtual void Run_query(string query_string) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Gets a top part of a table
        /// </summary>
        /// <param name="table_name">Table's name</param>
        /// <param name="values_to_show">The number of values to show</param>
        /// <param name="column_to_order_by">Column's name by which to order by the results</param>
        public virtual DataTable Get_table_top_values(string table_name, string values_to_show, string column_to_order_by) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Gets the current Identity value
        /// </summary>
        /// <param name="table_name">Table's name</param>
        /// <returns>Returns the id</returns>
        public virtual int Get_current_identity(string table_name) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Backup table from SQL server to local database 
        /// </summary>
        /// <param name="data_table">The database</param>
        /// <param name="table_name">Table's name</param>
        /// <param name="clear_records_before">To clear the previous data of the table</param>
        public virtual void Backup_sql_table_to_local_db(DataTable data_table, string table_name, bool clear_records_before = false) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Get the last update date in the database (last action that took place)
        /// </summary>
        /// <param name="table_name">Table's name</param>
        /// <param name="data_type">If we wish to check only by DataBaseItemType (Excel files etc)</param>
        /// <returns>Return the time the last action took place</returns>
        public virtual System.DateTime Get_last_updated_date_time(string table_name, DataBaseItemType data_type = DataBaseItemType.NONE) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Get the last column's value
        /// </summary>
        /// <param name="table_name">Table's name</param>
        /// <param name="column_name">Column's name</param>
        /// <returns>Returns the id</returns>
        public virtual int Get_last_column_value(string table_name, string column_name) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Get the data information such as lastest and earliest action in the table
        /// </summary>
        /// <param name="table_name">Table's name</param>
        /// <param name="data_type">If we wish to check only by DataBaseItemType (Excel files etc)</param>
        /// <returns>Returns the data table information</returns>
        public virtual DataTable Get_table_data_information(string table_name, DataBaseItemType data_type = DataBaseItemType.NONE) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Deletes a table from the database 
        /// </summary>
        /// <param name="table_name">Table's name</param>
        public virtual void Delete_table(string table_name) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Create table from the data base which we are connected to
        /// </summary>
        /// <param name="remoteAPI">The local table we wish to copy</param>
        /// <param name="table_name">Table's name</param>
        /// <param name="data_type">If we wish to check only by DataBaseItemType (Excel files etc)</param>
        /// <param name="withIdentity">To add the table with identity (AutoIncrement)</param>
        public virtual void Create_table(DatabaseAPI remoteAPI, string table_name, DataBaseItemType data_type = DataBaseItemType.NONE, bool withIdentity = false) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Create a new database in the database which we are connected to 
        /// </summary>
        /// <param name="database_name">The database we wish to create</param>
        /// <param name="database_path">The remote database or the local file path</param>
        public virtual void Create_new_database(string database_name, string database_path) { throw new System.NotImplementedException(); }

        /// <summary>
        /// Get the identity column name
        /// </summary>
        /// <param name="table_name">Table's name</param>
        /// <param name="remoteAPI">The local table we wish to copy</param>
        /// <returns>Returns the name of the identity column</returns>
        public virtual string Get_identity_column_name(string table_name, DatabaseAPI remoteAPI = null) { throw new System.NotImplementedException(); }

        protected bool is_sql_express = false;
    }
}
