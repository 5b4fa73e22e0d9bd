// Stand-in for SQL Server: the catalog views (sys.*, INFORMATION_SCHEMA.*) and system functions, computed from what the SQLite store holds.
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    static class Catalog
    {
        /// <summary>The bookkeeping tables each database file carries: its objects (tables, procedures, table types) and table-type columns.</summary>
        public const string Bookkeeping =
            "CREATE TABLE IF NOT EXISTS __objects (object_id integer PRIMARY KEY AUTOINCREMENT, name nvarchar(128) NOT NULL, type nvarchar(2) NOT NULL, " +
            "create_date datetime, modify_date datetime, last_user_update datetime, user_updates int NOT NULL DEFAULT 0, definition nvarchar(-1));" +
            "CREATE TABLE IF NOT EXISTS __type_columns (type_name nvarchar(128), column_id int, name nvarchar(128), type nvarchar(128), is_nullable bit);";

        static readonly (string name, int id)[] Types =
        {
            ("int", 56), ("bigint", 127), ("smallint", 52), ("tinyint", 48), ("bit", 104), ("float", 62), ("real", 59), ("decimal", 106),
            ("numeric", 108), ("money", 60), ("datetime", 61), ("datetime2", 42), ("date", 40), ("time", 41), ("nvarchar", 231),
            ("varchar", 167), ("nchar", 239), ("char", 175), ("ntext", 99), ("text", 35), ("varbinary", 165), ("binary", 173),
            ("image", 34), ("uniqueidentifier", 36)
        };

        public static void Install(SqliteConnection db, Store store, string database, Func<SqlError> lastError)
        {
            db.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
            db.CreateFunction("sysdatetime", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture));
            db.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
            db.CreateFunction("db_name", () => database);
            db.CreateFunction("schema_name", () => "dbo");
            db.CreateFunction("schema_name", (object id) => "dbo");
            db.CreateFunction("error_message", () => lastError()?.Message);
            db.CreateFunction("error_number", () => (long?)lastError()?.Number);
            db.CreateFunction("tds_objname", (string name) => ObjectName(name));
            db.CreateFunction("tds_type", (string decl, string what) => TypeField(decl, what), isDeterministic: true);
            db.CreateFunction("object_id", (string name) => Lookup(db, "SELECT object_id FROM main.__objects WHERE name = @a COLLATE NOCASE", ObjectName(name)));
            db.CreateFunction("object_name", (object id) => Lookup(db, "SELECT name FROM main.__objects WHERE object_id = @a", id));
            db.CreateFunction("ident_current", (string name) => Lookup(db,
                "SELECT COALESCE((SELECT seq FROM main.sqlite_sequence WHERE name = o.name), 1) FROM main.__objects o WHERE o.type = 'U' AND o.name = @a COLLATE NOCASE",
                ObjectName(name)));
            db.CreateFunction("columnproperty", (object id, string column, string property) => Lookup(db,
                "SELECT CASE lower(@c) WHEN 'isidentity' THEN is_identity WHEN 'allowsnull' THEN is_nullable END FROM \"sys.columns\" WHERE object_id = @a AND name = @b COLLATE NOCASE",
                id, column, property));

            string databases = string.Join(" UNION ALL ", store.Databases.Select((d, i) =>
                $"SELECT '{d}' AS name, {i + 5} AS database_id, NULL AS source_database_id, '{store.Created(d)}' AS create_date, 150 AS compatibility_level, " +
                "'Latin1_General_CI_AS' AS collation_name, 0 AS state, 'ONLINE' AS state_desc"));
            string types = string.Join(" UNION ALL ", Types.Select(t =>
                $"SELECT '{t.name}' AS name, {t.id} AS system_type_id, {t.id} AS user_type_id, 4 AS schema_id, tds_type('{t.name}', 'max_length') AS max_length, " +
                $"tds_type('{t.name}', 'precision') AS precision, 0 AS scale, 1 AS is_nullable, 0 AS is_user_defined, 0 AS is_table_type"));
            int dbId = Array.IndexOf(store.Databases, database) + 5;
            string objects = "SELECT name, object_id, NULL AS principal_id, 1 AS schema_id, 0 AS parent_object_id, type, " +
                "CASE type WHEN 'U' THEN 'USER_TABLE' WHEN 'P' THEN 'SQL_STORED_PROCEDURE' ELSE 'TYPE_TABLE' END AS type_desc, " +
                "create_date, modify_date, 0 AS is_ms_shipped, 0 AS is_published, 0 AS is_schema_published FROM main.__objects";
            string columns = "SELECT o.object_id AS object_id, p.name AS name, p.cid + 1 AS column_id, tds_type(p.type, 'id') AS system_type_id, " +
                "tds_type(p.type, 'id') AS user_type_id, tds_type(p.type, 'max_length') AS max_length, tds_type(p.type, 'precision') AS precision, " +
                "tds_type(p.type, 'scale') AS scale, CASE WHEN p.\"notnull\" = 1 OR p.pk = 1 THEN 0 ELSE 1 END AS is_nullable, " +
                "CASE WHEN p.pk = 1 AND lower(p.type) = 'integer' AND m.sql LIKE '%AUTOINCREMENT%' THEN 1 ELSE 0 END AS is_identity, 0 AS is_computed " +
                "FROM main.__objects o JOIN main.sqlite_master m ON m.name = o.name AND m.type = 'table' JOIN pragma_table_info(o.name, 'main') p WHERE o.type = 'U' " +
                "UNION ALL SELECT o.object_id, c.name, c.column_id, tds_type(c.type, 'id'), tds_type(c.type, 'id'), tds_type(c.type, 'max_length'), " +
                "tds_type(c.type, 'precision'), tds_type(c.type, 'scale'), c.is_nullable, 0, 0 " +
                "FROM main.__objects o JOIN main.__type_columns c ON c.type_name = o.name WHERE o.type = 'TT'";
            string informationColumns = $"SELECT '{database}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, o.name AS TABLE_NAME, p.name AS COLUMN_NAME, " +
                "p.cid + 1 AS ORDINAL_POSITION, p.dflt_value AS COLUMN_DEFAULT, CASE WHEN p.\"notnull\" = 1 OR p.pk = 1 THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, " +
                "tds_type(p.type, 'name') AS DATA_TYPE, tds_type(p.type, 'char_length') AS CHARACTER_MAXIMUM_LENGTH, " +
                "tds_type(p.type, 'octet_length') AS CHARACTER_OCTET_LENGTH, tds_type(p.type, 'numeric_precision') AS NUMERIC_PRECISION, " +
                "tds_type(p.type, 'numeric_scale') AS NUMERIC_SCALE, tds_type(p.type, 'datetime_precision') AS DATETIME_PRECISION, " +
                "NULL AS CHARACTER_SET_NAME, NULL AS COLLATION_NAME " +
                "FROM main.__objects o JOIN pragma_table_info(o.name, 'main') p WHERE o.type = 'U'";

            Exec(db,
                $"CREATE TEMP VIEW \"sys.objects\" AS {objects};" +
                $"CREATE TEMP VIEW \"sys.all_objects\" AS {objects};" +
                $"CREATE TEMP VIEW \"sys.tables\" AS {objects} WHERE type = 'U';" +
                $"CREATE TEMP VIEW \"sys.procedures\" AS {objects} WHERE type = 'P';" +
                "CREATE TEMP VIEW \"sys.table_types\" AS SELECT name, 243 AS system_type_id, 256 + object_id AS user_type_id, 1 AS schema_id, -1 AS max_length, " +
                "1 AS is_user_defined, 1 AS is_table_type, object_id AS type_table_object_id FROM main.__objects WHERE type = 'TT';" +
                $"CREATE TEMP VIEW \"sys.types\" AS {types} UNION ALL SELECT name, 243, user_type_id, 1, -1, 0, 0, 0, 1, 1 FROM \"sys.table_types\";" +
                $"CREATE TEMP VIEW \"sys.columns\" AS {columns};" +
                $"CREATE TEMP VIEW \"sys.databases\" AS {databases};" +
                "CREATE TEMP VIEW \"sys.extended_properties\" AS SELECT 1 AS class, 0 AS major_id, 0 AS minor_id, '' AS name, '' AS value WHERE 0;" +
                $"CREATE TEMP VIEW \"sys.dm_db_index_usage_stats\" AS SELECT {dbId} AS database_id, object_id, 1 AS index_id, 0 AS user_seeks, 0 AS user_scans, " +
                "0 AS user_lookups, user_updates, NULL AS last_user_seek, NULL AS last_user_scan, NULL AS last_user_lookup, last_user_update " +
                "FROM main.__objects WHERE type = 'U' AND last_user_update IS NOT NULL;" +
                $"CREATE TEMP VIEW \"information_schema.columns\" AS {informationColumns};" +
                $"CREATE TEMP VIEW \"information_schema.tables\" AS SELECT '{database}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, " +
                "'BASE TABLE' AS TABLE_TYPE FROM main.__objects WHERE type = 'U';" +
                "CREATE TEMP VIEW \"information_schema.routines\" AS SELECT name AS ROUTINE_NAME, 'dbo' AS ROUTINE_SCHEMA, 'PROCEDURE' AS ROUTINE_TYPE, " +
                "definition AS ROUTINE_DEFINITION, create_date AS CREATED, modify_date AS LAST_ALTERED FROM main.__objects WHERE type = 'P';");
        }

        static void Exec(SqliteConnection db, string sql)
        {
            using (var c = db.CreateCommand()) { c.CommandText = sql; c.ExecuteNonQuery(); }
        }

        static object Lookup(SqliteConnection db, string sql, params object[] args)
        {
            using (var c = db.CreateCommand())
            {
                c.CommandText = sql;
                for (int i = 0; i < args.Length; i++) c.Parameters.AddWithValue("@" + (char)('a' + i), args[i] ?? DBNull.Value);
                return c.ExecuteScalar();
            }
        }

        /// <summary>"[SW_TESTING].[dbo].[Test]" or "dbo.Test" to "Test".</summary>
        static string ObjectName(string name) => name?.Split('.').Last().Trim('[', ']', '"', ' ');

        /// <summary>Facts about a declared column type such as "nvarchar(50)", as SQL Server's catalog reports them.</summary>
        static object TypeField(string decl, string what)
        {
            if (decl == null) return null;
            int paren = decl.IndexOf('(');
            string name = (paren < 0 ? decl : decl.Substring(0, paren)).Trim().ToLowerInvariant();
            if (name == "integer") name = "int";
            var args = paren < 0 ? new string[0] : decl.Substring(paren + 1).TrimEnd(')', ' ').Split(',');
            long? length = args.Length > 0 ? (args[0].Trim().ToLowerInvariant() == "max" ? -1 : long.Parse(args[0].Trim(), CultureInfo.InvariantCulture)) : (long?)null;
            bool chars = name.Contains("char") || name.Contains("binary");
            bool unicode = name.StartsWith("n");
            long precision = name == "int" ? 10 : name == "bigint" ? 19 : name == "smallint" ? 5 : name == "tinyint" ? 3 : name == "bit" ? 1 :
                name == "float" ? 53 : name == "real" ? 24 : name == "datetime" ? 23 : name == "datetime2" ? 27 : name == "time" ? 16 :
                name == "date" ? 10 : (name == "decimal" || name == "numeric") ? (length ?? 18) : 0;
            switch (what)
            {
                case "name": return name;
                case "id": return (long)(Types.FirstOrDefault(t => t.name == name).id is int id && id != 0 ? id : 231);
                case "char_length": return chars ? length ?? 1 : (long?)null;
                case "octet_length": return chars ? (length == -1 ? -1 : (length ?? 1) * (unicode ? 2 : 1)) : (long?)null;
                case "max_length":
                    if (chars) return length == -1 ? -1 : (length ?? 1) * (unicode ? 2 : 1);
                    return name == "bigint" || name == "float" || name == "datetime" || name == "datetime2" ? 8 : name == "int" || name == "real" ? 4 :
                        name == "smallint" ? 2 : name == "tinyint" || name == "bit" ? 1 : name == "time" ? 5 : name == "date" ? 3 : 16;
                case "precision": return precision;
                case "scale": return args.Length > 1 ? long.Parse(args[1].Trim(), CultureInfo.InvariantCulture) : name == "time" || name == "datetime2" ? 7 : 0;
                case "numeric_precision": return chars || precision == 0 || name.StartsWith("date") || name == "time" ? (long?)null : precision;
                case "numeric_scale": return name == "int" || name == "bigint" || name == "smallint" || name == "tinyint" || name == "bit" ? 0 : (long?)null;
                case "datetime_precision": return name == "datetime" ? 3 : name == "datetime2" || name == "time" ? 7 : name == "date" ? 0 : (long?)null;
            }
            return null;
        }
    }
}
