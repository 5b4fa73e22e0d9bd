// Stand-in for SQL Server: one login's session; runs the T-SQL statements, translated as far as SQLite needs, on the store.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    class Session : IDisposable
    {
        class Scope
        {
            public Dictionary<string, object> Vars = new Dictionary<string, object>();
            public HashSet<string> TableVars = new HashSet<string>();
            public Parser P;
            public bool NoCount;
            public string Proc;
        }

        class ReturnSignal : Exception { }

        readonly Store store;
        SqliteConnection db;
        Scope scope = new Scope();
        int tranCount;
        SqlError lastError;
        long rowCount;
        public string Database { get; private set; }

        public Session(Store store, string database)
        {
            this.store = store;
            Open(database);
        }

        void Open(string database)
        {
            var name = store.Canonical(database);
            if (name == null)
                throw new SqlError(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.", 11);
            db?.Dispose();
            db = new SqliteConnection("Data Source=" + store.PathOf(name) + ";Default Timeout=30;Pooling=False");
            db.Open();
            Database = name;
            tranCount = 0;
            foreach (var other in store.Databases.Where(d => d != name))
                Raw("ATTACH DATABASE '" + store.PathOf(other).Replace("'", "''") + "' AS \"" + other + "\"");
            Catalog.Install(db, store, name, () => lastError);
        }

        public void Reset()
        {
            if (tranCount > 0) { Raw("ROLLBACK"); tranCount = 0; }
            scope = new Scope();
        }

        public void Dispose()
        {
            try { if (tranCount > 0) Raw("ROLLBACK"); } catch (SqliteException) { }
            db?.Dispose();
        }

        void Raw(string sql)
        {
            using (var c = db.CreateCommand()) { c.CommandText = sql; c.ExecuteNonQuery(); }
        }

        /// <summary>Runs a SQL batch (or the statement of sp_executesql); false once an error has gone to the client.</summary>
        public bool RunBatch(string text, Dictionary<string, object> vars, Output output)
        {
            var saved = scope;
            scope = new Scope { Vars = vars, NoCount = saved.NoCount, TableVars = saved.TableVars, Proc = saved.Proc };
            try
            {
                scope.P = new Parser(text);
                var batch = scope.P.ParseBatch();
                Hoist(batch, scope);
                Run(batch, output);
                saved.NoCount = scope.NoCount;
                return true;
            }
            catch (ReturnSignal) { return true; }
            catch (Handled) { return false; }
            catch (SqlError e) { output.Error(e, scope.Proc); return false; }
            catch (SqliteException e) { output.Error(Map(e), scope.Proc); return false; }
            finally { scope = saved; }
        }

        /// <summary>Runs an RPC request; the values of its OUTPUT parameters, or null once an error has gone to the client.</summary>
        public Dictionary<string, object> RunProcedure(string name, List<RpcParam> args, Output output)
        {
            try
            {
                var values = args.Select(a => (a.Name?.ToLowerInvariant(), a.TableRows != null ? (object)a.TableRows : a.Value)).ToList();
                return Call(name, values, output);
            }
            catch (Handled) { return null; }
            catch (SqlError e) { output.Error(e, name); return null; }
            catch (SqliteException e) { output.Error(Map(e), name); return null; }
        }

        Dictionary<string, object> Call(string name, List<(string name, object value)> args, Output output)
        {
            string proc = name.Split('.').Last().Trim('[', ']');
            switch (proc.ToLowerInvariant())
            {
                case "sp_executesql":
                    {
                        if (args.Count == 0) throw new SqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
                        var vars = new Dictionary<string, object>();
                        foreach (var a in args.Skip(2)) vars[a.name] = a.value;
                        if (!RunBatch(Convert.ToString(args[0].value), vars, output)) throw new Handled();
                        return vars;
                    }
                case "sp_helptext":
                    {
                        string obj = Convert.ToString(args.FirstOrDefault().value ?? "").Split('.').Last().Trim('[', ']');
                        string text = Definition(obj, null);
                        if (text == null)
                            throw new SqlError(15009, "The object '" + obj + "' does not exist in database '" + Database + "' or is invalid for this operation.");
                        var rs = new ResultSet();
                        rs.Names.Add("Text"); rs.Types.Add(ColType.Text);
                        int start = 0;
                        for (int i = 0; i < text.Length; i++)
                            if (text[i] == '\n' || i == text.Length - 1) { rs.Rows.Add(new object[] { text.Substring(start, i + 1 - start) }); start = i + 1; }
                        output.Results(rs);
                        return new Dictionary<string, object>();
                    }
                case "sp_reset_connection":
                    Reset();
                    return new Dictionary<string, object>();
            }
            string definition = Definition(proc, "P") ?? throw new SqlError(2812, "Could not find stored procedure '" + name + "'.");
            return RunDefinition(proc, definition, args, output);
        }

        class Handled : SqlError { public Handled() : base(0, "") { } }

        string Definition(string name, string type)
        {
            using (var c = db.CreateCommand())
            {
                c.CommandText = "SELECT definition FROM main.__objects WHERE name = @n COLLATE NOCASE AND definition IS NOT NULL" + (type == null ? "" : " AND type = @t");
                c.Parameters.AddWithValue("@n", name);
                c.Parameters.AddWithValue("@t", type ?? "");
                return c.ExecuteScalar() as string;
            }
        }

        /// <summary>Binds the arguments to the parameters the stored definition declares, and runs its body.</summary>
        Dictionary<string, object> RunDefinition(string proc, string definition, List<(string name, object value)> args, Output output)
        {
            var p = new Parser(definition);
            var t = p.T;
            int i = 2;
            p.NameParts(ref i);
            var callee = new Scope { P = p, Proc = proc };
            var outputs = new List<string>();
            var tvps = new List<string>();
            bool paren = i < t.Count && t[i].IsPunct("(");
            if (paren) i++;
            int position = 0;
            while (i < t.Count && t[i].Kind == Tk.Var)
            {
                string pname = t[i].Text.ToLowerInvariant();
                int j = i + 1;
                var typeParts = p.NameParts(ref j);
                string type = typeParts.Last();
                if (j < t.Count && t[j].IsPunct("(")) j = p.Close(j) + 1;
                int defStart = -1, defEnd = -1;
                if (j < t.Count && t[j].IsPunct("=")) { defStart = j + 1; j = defEnd = defStart + 1; }
                bool isOutput = false;
                while (j < t.Count && (t[j].Is("OUTPUT") || t[j].Is("OUT") || t[j].Is("READONLY"))) isOutput |= !t[j++].Is("READONLY");
                if (isOutput) outputs.Add(pname);

                int k = args.FindIndex(a => a.name == pname);
                if (k < 0 && position < args.Count && args[position].name == null) k = position;
                position++;
                object value;
                if (k >= 0) value = args[k].value;
                else if (defStart >= 0) value = Scalar("SELECT " + Translate(p, defStart, defEnd, callee));
                else if (isOutput) value = DBNull.Value;
                else throw new SqlError(201, "Procedure or function '" + proc + "' expects parameter '" + t[i].Text + "', which was not supplied.");

                if (value is List<object[]> rows || TableTypeExists(type))
                {
                    CreateTableVariable(pname, type, value as List<object[]> ?? new List<object[]>());
                    callee.TableVars.Add(pname);
                    tvps.Add(pname);
                }
                else callee.Vars[pname] = value ?? DBNull.Value;
                i = j;
                if (i < t.Count && t[i].IsPunct(",")) i++;
            }
            if (paren && i < t.Count && t[i].IsPunct(")")) i++;
            if (i >= t.Count || !t[i].Is("AS")) throw new SqlError(102, "Incorrect syntax in the definition of '" + proc + "'.");

            var body = new Parser(definition.Substring(t[i].Start + 2));
            callee.P = body;
            var saved = scope;
            scope = callee;
            try
            {
                var batch = body.ParseBatch();
                Hoist(batch, callee);
                try { Run(batch, output); }
                catch (ReturnSignal) { }
                return outputs.ToDictionary(o => o, o => callee.Vars.TryGetValue(o, out var v) ? v : DBNull.Value);
            }
            finally
            {
                scope = saved;
                foreach (var tvp in tvps) Raw("DROP TABLE IF EXISTS temp.\"" + tvp + "\"");
            }
        }

        bool TableTypeExists(string type) =>
            Convert.ToInt64(Scalar("SELECT COUNT(*) FROM main.__objects WHERE type = 'TT' AND name = '" + type.Replace("'", "''") + "' COLLATE NOCASE")) > 0;

        /// <summary>A table-valued parameter becomes a temporary table with the columns of its table type, in order.</summary>
        void CreateTableVariable(string name, string type, List<object[]> rows)
        {
            var cols = new List<(string name, string type)>();
            using (var c = db.CreateCommand())
            {
                c.CommandText = "SELECT name, type FROM main.__type_columns WHERE type_name = @t COLLATE NOCASE ORDER BY column_id";
                c.Parameters.AddWithValue("@t", type);
                using (var r = c.ExecuteReader()) while (r.Read()) cols.Add((r.GetString(0), r.GetString(1)));
            }
            if (cols.Count == 0) throw new SqlError(2715, "Column, parameter, or variable " + name + ": Cannot find data type " + type + ".");
            string table = "temp.\"" + name + "\"";
            Raw("DROP TABLE IF EXISTS " + table);
            Raw("CREATE TEMP TABLE \"" + name + "\" (" + string.Join(", ", cols.Select(col => "\"" + col.name + "\" " + col.type.Replace("(max)", "(-1)"))) + ")");
            using (var c = db.CreateCommand())
            {
                c.CommandText = "INSERT INTO " + table + " VALUES (" + string.Join(", ", cols.Select((_, n) => "@p" + n)) + ")";
                foreach (var row in rows)
                {
                    if (row.Length != cols.Count)
                        throw new SqlError(8016, "The table-valued parameter " + name + " has " + row.Length + " columns; its type " + type + " has " + cols.Count + ".");
                    c.Parameters.Clear();
                    for (int n = 0; n < row.Length; n++) c.Parameters.AddWithValue("@p" + n, row[n] ?? DBNull.Value);
                    c.ExecuteNonQuery();
                }
            }
        }

        /// <summary>T-SQL declares a variable for the whole batch, whether or not its DECLARE runs.</summary>
        static void Hoist(Node node, Scope s)
        {
            switch (node)
            {
                case Block b: foreach (var n in b.Items) Hoist(n, s); break;
                case IfNode n: Hoist(n.Then, s); if (n.Else != null) Hoist(n.Else, s); break;
                case TryNode n: Hoist(n.Try, s); Hoist(n.Catch, s); break;
                case DeclareNode n: foreach (var v in n.Vars) if (!s.Vars.ContainsKey(v.name)) s.Vars[v.name] = DBNull.Value; break;
            }
        }

        void Run(Node node, Output output)
        {
            var P = scope.P;
            switch (node)
            {
                case Block b:
                    foreach (var n in b.Items) Run(n, output);
                    break;
                case IfNode n:
                    if (Convert.ToInt64(Scalar("SELECT CASE WHEN " + Translate(P, n.CondStart, n.CondEnd, scope) + " THEN 1 ELSE 0 END")) == 1) Run(n.Then, output);
                    else if (n.Else != null) Run(n.Else, output);
                    break;
                case TryNode n:
                    try { Run(n.Try, output); }
                    catch (Exception e) when (e is SqlError || e is SqliteException)
                    {
                        lastError = e as SqlError ?? Map((SqliteException)e);
                        Run(n.Catch, output);
                    }
                    break;
                case TranNode n:
                    if (n.Kind == "BEGIN") { if (tranCount++ == 0) Raw("BEGIN"); }
                    else if (n.Kind == "COMMIT") { if (tranCount > 0 && --tranCount == 0) Raw("COMMIT"); }
                    else if (tranCount > 0) { Raw("ROLLBACK"); tranCount = 0; }
                    break;
                case DeclareNode n:
                    foreach (var v in n.Vars)
                        scope.Vars[v.name] = v.initStart < 0 ? DBNull.Value : Scalar("SELECT " + Translate(P, v.initStart, v.initEnd, scope));
                    break;
                case SetVarNode n:
                    if (!scope.Vars.ContainsKey(n.Name)) throw new SqlError(137, "Must declare the scalar variable \"" + n.Name + "\".", 15);
                    scope.Vars[n.Name] = Scalar("SELECT " + Translate(P, n.Start, n.End, scope));
                    break;
                case SetOptionNode n:
                    if (n.Option == "NOCOUNT") scope.NoCount = n.On;
                    break;
                case ExecNode n:
                    {
                        var args = n.Args.Select(a => (a.name, Scalar("SELECT " + Translate(P, a.start, a.end, scope)))).ToList();
                        var outs = Call(n.Proc, args, output);
                        foreach (var a in n.Args.Where(a => a.output))
                        {
                            string target = P.T[a.start].Text.ToLowerInvariant();
                            if (outs.TryGetValue(a.name ?? "", out var v) && scope.Vars.ContainsKey(target)) scope.Vars[target] = v;
                        }
                        break;
                    }
                case UseNode n:
                    Open(n.Database);
                    break;
                case CreateProcNode n:
                    Raw("DELETE FROM main.__objects WHERE type = 'P' AND name = '" + n.Name.Replace("'", "''") + "'");
                    using (var c = db.CreateCommand())
                    {
                        c.CommandText = "INSERT INTO main.__objects (name, type, create_date, modify_date, definition) VALUES (@n, 'P', getdate(), getdate(), @d)";
                        c.Parameters.AddWithValue("@n", n.Name);
                        c.Parameters.AddWithValue("@d", n.Text);
                        c.ExecuteNonQuery();
                    }
                    break;
                case CreateTypeNode n:
                    using (var c = db.CreateCommand())
                    {
                        c.CommandText = "INSERT INTO main.__objects (name, type, create_date, modify_date) VALUES (@n, 'TT', getdate(), getdate())";
                        c.Parameters.AddWithValue("@n", n.Name);
                        c.ExecuteNonQuery();
                        c.CommandText = "INSERT INTO main.__type_columns (type_name, column_id, name, type, is_nullable) VALUES (@n, @i, @c, @t, @u)";
                        for (int i = 0; i < n.Columns.Count; i++)
                        {
                            c.Parameters.Clear();
                            c.Parameters.AddWithValue("@n", n.Name);
                            c.Parameters.AddWithValue("@i", i + 1);
                            c.Parameters.AddWithValue("@c", n.Columns[i].name);
                            c.Parameters.AddWithValue("@t", n.Columns[i].type);
                            c.Parameters.AddWithValue("@u", n.Columns[i].nullable ? 1 : 0);
                            c.ExecuteNonQuery();
                        }
                    }
                    break;
                case SqlNode n:
                    RunSql(n, output);
                    break;
                case ReturnNode _:
                    throw new ReturnSignal();
            }
        }

        void RunSql(SqlNode n, Output output)
        {
            var P = scope.P;
            var t = P.T;
            string verb = n.Verb, second = n.Start + 1 < n.End ? t[n.Start + 1].Upper : "";
            if ((verb == "CREATE" || verb == "DROP" || verb == "ALTER" || verb == "TRUNCATE") && second != "TABLE")
                throw new SqlError(102, "The stand-in does not run '" + verb + " " + second + "'.", 15);

            string sql = verb == "TRUNCATE" ? "DELETE FROM " + Translate(P, n.Start + 2, n.End, scope) : Translate(P, n.Start, n.End, scope, ddl: verb == "CREATE" || verb == "ALTER");
            using (var c = Command(sql))
            {
                if (verb == "SELECT" || verb == "WITH")
                {
                    using (var r = c.ExecuteReader())
                    {
                        var rs = Read(r);
                        rowCount = rs.Rows.Count;
                        if (rs.Names.Count > 0) output.Results(rs);
                    }
                    return;
                }
                long changed = c.ExecuteNonQuery();
                if (verb == "INSERT" || verb == "UPDATE" || verb == "DELETE" || verb == "TRUNCATE")
                {
                    rowCount = Math.Max(changed, 0);
                    if (!scope.NoCount) output.Count(rowCount, verb == "INSERT" ? 0xC3 : verb == "UPDATE" ? 0xC5 : 0xC4);
                }
            }
            int at = n.Start + 1;
            if (verb == "INSERT" && at < n.End && t[at].Is("INTO")) at++;
            if ((verb == "DELETE" && at < n.End && t[at].Is("FROM")) || verb == "CREATE" || verb == "DROP" || verb == "ALTER" || verb == "TRUNCATE") at++;
            if (verb == "DROP" && at + 1 < n.End && t[at].Is("IF") && t[at + 1].Is("EXISTS")) at += 2;
            if (at < n.End && t[at].Kind == Tk.Var) return;
            var (schema, table) = Target(P, at);
            string update = verb == "CREATE" ? "INSERT INTO {0}.__objects (name, type, create_date, modify_date) VALUES (@n, 'U', getdate(), getdate())"
                          : verb == "DROP" ? "DELETE FROM {0}.__objects WHERE name = @n AND type = 'U'"
                          : verb == "ALTER" ? "UPDATE {0}.__objects SET modify_date = getdate() WHERE name = @n AND type = 'U'"
                          : rowCount > 0 ? "UPDATE {0}.__objects SET last_user_update = getdate(), user_updates = user_updates + 1 WHERE name = @n AND type = 'U'" : null;
            if (update == null || schema == "temp") return;
            using (var c = db.CreateCommand())
            {
                c.CommandText = string.Format(update, schema);
                c.Parameters.AddWithValue("@n", table);
                c.ExecuteNonQuery();
            }
        }

        (string schema, string table) Target(Parser p, int at)
        {
            var parts = p.NameParts(ref at);
            string table = parts.Last();
            if (parts.Count >= 3 && store.Canonical(parts[0]) is string d && d != Database) return ("\"" + d + "\"", table);
            return ("main", table);
        }

        SqliteCommand Command(string sql)
        {
            var c = db.CreateCommand();
            c.CommandText = sql;
            c.CommandTimeout = 240;
            foreach (var v in scope.Vars) c.Parameters.AddWithValue(v.Key, v.Value ?? DBNull.Value);
            c.Parameters.AddWithValue("@__rowcount", rowCount);
            c.Parameters.AddWithValue("@__trancount", tranCount);
            return c;
        }

        object Scalar(string sql)
        {
            using (var c = Command(sql)) return c.ExecuteScalar() ?? DBNull.Value;
        }

        static ResultSet Read(SqliteDataReader r)
        {
            var rs = new ResultSet();
            var declared = new List<ColType?>();
            for (int i = 0; i < r.FieldCount; i++)
            {
                rs.Names.Add(r.GetName(i));
                string decl = null;
                try { decl = r.GetDataTypeName(i); } catch (Exception) { }
                declared.Add(decl == "INTEGER" || decl == "REAL" || decl == "TEXT" || decl == "BLOB" ? null : Values.FromDeclared(decl));
            }
            while (r.Read())
            {
                var row = new object[r.FieldCount];
                r.GetValues(row);
                rs.Rows.Add(row);
            }
            for (int i = 0; i < declared.Count; i++)
            {
                var type = declared[i] ?? Values.Infer(rs.Rows.Select(row => row[i]));
                if (type == ColType.Int && rs.Rows.Any(row => row[i] is long l && (l < int.MinValue || l > int.MaxValue))) type = ColType.BigInt;
                rs.Types.Add(type);
            }
            return rs;
        }

        /// <summary>T-SQL tokens to SQLite text: quoted and 3-part names, TOP, COLLATE, + on strings, system functions and variables.</summary>
        string Translate(Parser p, int start, int end, Scope s, bool ddl = false)
        {
            var t = p.T;
            var o = new List<string>();
            var limits = new Dictionary<int, string>();
            int depth = 0;
            for (int i = start; i < end; i++)
            {
                var k = t[i];
                bool call = i + 1 < end && t[i + 1].IsPunct("(");
                if (k.IsName && i + 1 < end && t[i + 1].IsPunct(".") && !call)
                {
                    o.Add(Name(p.NameParts(ref i)));
                    i--;
                    continue;
                }
                switch (k.Kind)
                {
                    case Tk.Ident: o.Add(Quote(k.Text)); break;
                    case Tk.String: o.Add("'" + k.Text.Replace("'", "''") + "'"); break;
                    case Tk.Number: o.Add(k.Text); break;
                    case Tk.Var:
                        {
                            string v = k.Text.ToLowerInvariant();
                            if (s.TableVars.Contains(v)) o.Add("temp." + Quote(v));
                            else if (!s.Vars.ContainsKey(v)) throw new SqlError(137, "Must declare the scalar variable \"" + k.Text + "\".", 15);
                            else o.Add(v);
                            break;
                        }
                    case Tk.SysVar:
                        switch (k.Upper)
                        {
                            case "@@IDENTITY": o.Add("last_insert_rowid()"); break;
                            case "@@ROWCOUNT": o.Add("@__rowcount"); break;
                            case "@@TRANCOUNT": o.Add("@__trancount"); break;
                            case "@@ERROR": o.Add("0"); break;
                            case "@@SPID": o.Add("51"); break;
                            case "@@SERVERNAME": o.Add("'DMZ-SQL'"); break;
                            case "@@VERSION": o.Add("'Microsoft SQL Server (stand-in on SQLite " + db.ServerVersion + ")'"); break;
                            default: throw new SqlError(137, "Must declare the scalar variable \"" + k.Text + "\".", 15);
                        }
                        break;
                    case Tk.Punct:
                        if (k.Text == "(") depth++;
                        else if (k.Text == ")")
                        {
                            if (limits.TryGetValue(depth, out var lim)) { o.Add("LIMIT " + lim); limits.Remove(depth); }
                            depth--;
                        }
                        bool stringNext = (i + 1 < end && t[i + 1].Kind == Tk.String) || (i > start && t[i - 1].Kind == Tk.String);
                        o.Add(k.Text == "+" && stringNext ? "||" : k.Text);
                        break;
                    case Tk.Word:
                        {
                            string prev = i > start ? t[i - 1].Upper : "";
                            if (k.Upper == "TOP" && (prev == "SELECT" || prev == "DISTINCT"))
                            {
                                int close = i + 1;
                                if (t[i + 1].IsPunct("(")) { close = p.Close(i + 1); limits[depth] = "(" + Translate(p, i + 2, close, s) + ")"; }
                                else limits[depth] = Translate(p, i + 1, i + 2, s);
                                i = close;
                                if (i + 1 < end && t[i + 1].Is("PERCENT")) throw new SqlError(102, "TOP … PERCENT is not supported by the stand-in.", 15);
                                break;
                            }
                            if (k.Upper == "COLLATE" && i + 1 < end)
                            {
                                string c = t[++i].Upper;
                                o.Add(c.Contains("_CS") || c.Contains("BIN") ? "COLLATE BINARY" : "COLLATE NOCASE");
                                break;
                            }
                            if (call && Function(p, ref i, end, s, o)) break;
                            if (ddl && k.Upper == "IDENTITY")
                            {
                                if (call) i = p.Close(i + 1);
                                o[o.Count - 1] = "integer";
                                o.Add("PRIMARY KEY AUTOINCREMENT");
                                break;
                            }
                            if (ddl && (k.Upper == "CLUSTERED" || k.Upper == "NONCLUSTERED")) break;
                            if (ddl && k.Upper == "MAX" && prev == "(") { o.Add("-1"); break; }
                            o.Add(k.Text);
                            break;
                        }
                }
            }
            if (limits.TryGetValue(0, out var top)) o.Add("LIMIT " + top);
            return string.Join(" ", o);
        }

        /// <summary>Functions SQLite lacks under the T-SQL name; the rest are registered by the catalog or are SQLite's own.</summary>
        bool Function(Parser p, ref int i, int end, Scope s, List<string> o)
        {
            var t = p.T;
            int close = p.Close(i + 1);
            var args = new List<string>();
            for (int a = i + 2, depth = 0, from = a; a <= close; a++)
            {
                if (t[a].IsPunct("(")) depth++;
                else if (t[a].IsPunct(")") && depth-- > 0) continue;
                if ((a == close || (depth == 0 && t[a].IsPunct(","))) && a > from) { args.Add(Translate(p, from, a, s)); from = a + 1; }
            }
            string Arg(int n) => n < args.Count ? args[n] : "NULL";
            switch (t[i].Upper)
            {
                case "ISNULL": o.Add("ifnull(" + Arg(0) + ", " + Arg(1) + ")"); break;
                case "LEN": o.Add("length(rtrim(" + Arg(0) + "))"); break;
                case "SCOPE_IDENTITY": o.Add("last_insert_rowid()"); break;
                case "CHARINDEX": o.Add("instr(" + Arg(1) + ", " + Arg(0) + ")"); break;
                case "CONVERT": o.Add("CAST(" + Arg(1) + " AS " + Arg(0).Trim('"') + ")"); break;
                default: return false;
            }
            i = close;
            return true;
        }

        string Name(List<string> parts)
        {
            string first = parts[0];
            string dbName = store.Canonical(first);
            IEnumerable<string> rest;
            string prefix = "";
            if (dbName != null && parts.Count >= 3) { prefix = (dbName == Database ? "main" : Quote(dbName)) + "."; rest = parts.Skip(2); }
            else if (first.Equals("dbo", StringComparison.OrdinalIgnoreCase) && parts.Count >= 2) rest = parts.Skip(1);
            else if (first.Equals("sys", StringComparison.OrdinalIgnoreCase) || first.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase))
            {
                prefix = Quote(first.ToLowerInvariant() + "." + parts[1].ToLowerInvariant());
                rest = parts.Skip(2);
                return prefix + string.Concat(rest.Select(r => "." + (r == "*" ? r : Quote(r))));
            }
            else rest = parts;
            return prefix + string.Join(".", rest.Select(r => r == "*" ? r : Quote(r)));
        }

        static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        /// <summary>SQLite's error as the SQL Server error the client would see.</summary>
        static SqlError Map(SqliteException e)
        {
            string m = e.Message;
            int q = m.IndexOf('\'');
            if (q >= 0 && m.EndsWith("'.")) m = m.Substring(q + 1, m.Length - q - 3);
            string After(string prefix) => m.Substring(m.IndexOf(prefix, StringComparison.Ordinal) + prefix.Length).Trim();
            if (m.Contains("no such table:")) return new SqlError(208, "Invalid object name '" + After("no such table:").Replace("main.", "") + "'.");
            if (m.Contains("no such column:")) return new SqlError(207, "Invalid column name '" + After("no such column:") + "'.");
            if (m.Contains("has no column named")) return new SqlError(207, "Invalid column name '" + After("has no column named") + "'.");
            if (m.Contains("syntax error")) return new SqlError(102, "Incorrect syntax: " + m, 15);
            if (m.Contains("UNIQUE constraint failed")) return new SqlError(2627, "Violation of UNIQUE KEY constraint. Cannot insert duplicate key (" + After("failed:") + ").", 14);
            if (m.Contains("NOT NULL constraint failed")) return new SqlError(515, "Cannot insert the value NULL into column '" + After("failed:") + "'; column does not allow nulls.");
            if (m.Contains("already exists")) return new SqlError(2714, "There is already an object named " + m + ".");
            if (m.Contains("database is locked")) return new SqlError(1222, "Lock request time out period exceeded.");
            return new SqlError(50000, m);
        }
    }
}
