// Stand-in for SQL Server: the program; listens for TDS on 127.0.0.1 and keeps the databases as SQLite files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>The databases, one SQLite file each, in one folder. SW_ROBOTESTS and SW_RNDTOOLS, the default catalogs of the
    /// Robotest and Devtools clients (Manager.Client.cs), exist so that a connection to them opens; nothing in the tree reads them.</summary>
    class Store
    {
        public readonly string[] Databases = { "SW_ROBOTOOLS", "SW_TESTING", "SW_DATA_GENERAL", "SW_PRODUCT_LINE", "BI_AGGR_DB", "SW_ROBOTESTS", "SW_RNDTOOLS" };
        readonly string folder;

        public Store(string folder) { this.folder = Path.GetFullPath(folder); }

        public string PathOf(string database) => Path.Combine(folder, database + ".db");
        public string Canonical(string name) => Databases.FirstOrDefault(d => d.Equals(name?.Trim(), StringComparison.OrdinalIgnoreCase));
        public string Created(string database) => File.GetCreationTime(PathOf(database)).ToString("yyyy-MM-dd HH:mm:ss.fff");

        /// <summary>Creates the database files from the seed script unless they are all there.</summary>
        public void Prepare(string seedFile, bool reset)
        {
            Directory.CreateDirectory(folder);
            if (!reset && Databases.All(d => File.Exists(PathOf(d)))) return;
            SqliteConnection.ClearAllPools();
            foreach (var d in Databases)
            {
                foreach (var suffix in new[] { "", "-journal", "-wal", "-shm" }) File.Delete(PathOf(d) + suffix);
                using (var c = new SqliteConnection("Data Source=" + PathOf(d) + ";Pooling=False"))
                {
                    c.Open();
                    var k = c.CreateCommand();
                    k.CommandText = Catalog.Bookkeeping;
                    k.ExecuteNonQuery();
                }
            }
            var batches = Regex.Split(File.ReadAllText(seedFile), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            using (var session = new Session(this, Databases[0]))
            {
                var writer = new TdsWriter();
                foreach (var batch in batches.Where(b => b.Trim().Length > 0))
                    if (!session.RunBatch(batch, new Dictionary<string, object>(), new Output(writer, false)))
                        throw new Exception("seed.sql: the batch starting \"" + batch.Trim().Split('\n')[0] + "\" failed: " + LastError(writer));
            }
        }

        static string LastError(TdsWriter w)
        {
            var data = w.Out.ToArray();
            int at = Array.LastIndexOf(data, (byte)0xAA);
            return at < 0 ? "?" : System.Text.Encoding.Unicode.GetString(data, at + 11, BitConverter.ToUInt16(data, at + 9) * 2);
        }
    }

    class Server
    {
        public string User = "<user-name>", Password = "<password>", DefaultDatabase = "SW_ROBOTOOLS";
        public Store Store;

        static int Main(string[] args)
        {
            SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_e_sqlite3());
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
            string Option(string name, string fallback) => options.TryGetValue(name, out var v) ? v : fallback;
            string here = AppDomain.CurrentDomain.BaseDirectory;

            var server = new Server
            {
                Store = new Store(Option("data", Path.Combine(here, "data"))),
                User = Option("user", "<user-name>"),
                Password = Option("password", "<password>"),
            };
            server.Store.Prepare(Option("seed", Path.Combine(here, "seed.sql")), Option("reset", "no") == "yes");

            var listener = new TcpListener(IPAddress.Parse(Option("address", "127.0.0.1")), int.Parse(Option("port", "1010")));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on " + listener.LocalEndpoint);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(new Connection(client, server).Run) { IsBackground = true }.Start();
            }
        }
    }
}
