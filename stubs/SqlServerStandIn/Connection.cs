// Stand-in for SQL Server: one client connection (PRELOGIN, LOGIN7, SQL batches, RPC requests, attention).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    class Connection
    {
        const byte SqlBatch = 1, Rpc = 3, Attention = 6, TransactionManager = 14, Login7 = 16, PreLogin = 18, Reply = 4;
        const int StatusEom = 0x01, StatusResetConnection = 0x08;

        readonly Stream stream;
        readonly Server server;
        int packetSize = 4096;
        byte lastStatus;
        Session session;

        public Connection(TcpClient client, Server server)
        {
            client.NoDelay = true;
            stream = client.GetStream();
            this.server = server;
        }

        public void Run()
        {
            try
            {
                while (true)
                {
                    var message = ReadMessage(out byte type);
                    if (message == null) break;
                    if ((lastStatus & StatusResetConnection) != 0) session?.Reset();
                    var w = new TdsWriter();
                    switch (type)
                    {
                        case PreLogin: AnswerPreLogin(message, w); break;
                        case Login7: if (!AnswerLogin(message, w)) { Send(w); return; } break;
                        case SqlBatch: RunBatch(message, w); break;
                        case Rpc: RunRpc(message, w); break;
                        case Attention: w.Done(0xFD, TdsWriter.DoneAttn, 0, 0); break;
                        case TransactionManager: w.Done(0xFD, 0, 0, 0); break;
                        default: w.Error(4014, 20, "The stand-in does not handle TDS packet type " + type + "."); w.Done(0xFD, TdsWriter.DoneError, 0, 0); break;
                    }
                    Send(w);
                }
            }
            catch (IOException) { }
            catch (Exception e) { Console.Error.WriteLine("connection: " + e); }
            finally
            {
                session?.Dispose();
                stream.Dispose();
            }
        }

        /// <summary>One MARS session of the Session Multiplexing Protocol (SMP) that SqlClient runs once MARS is agreed.</summary>
        class Smp { public uint Sent, Received; public MemoryStream Pending = new MemoryStream(); }

        const byte SmpId = 0x53, SmpSyn = 0x01, SmpAck = 0x02, SmpFin = 0x04, SmpData = 0x08;
        bool mars;
        int sid = -1;
        readonly Dictionary<int, Smp> smp = new Dictionary<int, Smp>();

        /// <summary>The next complete request; under MARS <see cref="sid"/> names the SMP session it came on.</summary>
        byte[] ReadMessage(out byte type)
        {
            var outside = new MemoryStream();
            while (true)
            {
                var first = new byte[1];
                if (!ReadExactly(first, 1)) { type = 0; return null; }
                byte[] packet;
                if (mars && first[0] == SmpId)
                {
                    var h = new byte[16];
                    h[0] = SmpId;
                    if (!ReadExactly(h, 15, 1)) { type = 0; return null; }
                    int id = BitConverter.ToUInt16(h, 2);
                    var payload = new byte[BitConverter.ToInt32(h, 4) - 16];
                    if (!ReadExactly(payload, payload.Length)) { type = 0; return null; }
                    if (h[1] == SmpSyn) { smp[id] = new Smp(); SendSmp(id, SmpAck, new byte[0]); continue; }
                    if (h[1] == SmpFin) { smp.Remove(id); continue; }
                    if (h[1] != SmpData || !smp.TryGetValue(id, out var session)) continue;
                    session.Received = BitConverter.ToUInt32(h, 8);
                    session.Pending.Write(payload, 0, payload.Length);
                    if ((payload[1] & StatusEom) == 0) { SendSmp(id, SmpAck, new byte[0]); continue; }
                    sid = id;
                    packet = session.Pending.ToArray();
                    session.Pending = new MemoryStream();
                }
                else
                {
                    var header = new byte[8];
                    header[0] = first[0];
                    if (!ReadExactly(header, 7, 1)) { type = 0; return null; }
                    var body = new byte[(header[2] << 8 | header[3]) - 8];
                    if (!ReadExactly(body, body.Length)) { type = 0; return null; }
                    outside.Write(header, 0, 8);
                    outside.Write(body, 0, body.Length);
                    if ((header[1] & StatusEom) == 0) continue;
                    sid = -1;
                    packet = outside.ToArray();
                }
                return Unpack(packet, out type);
            }
        }

        /// <summary>The payload of a run of TDS packets (each with its 8-byte header).</summary>
        byte[] Unpack(byte[] packets, out byte type)
        {
            type = packets[0];
            lastStatus = 0;
            var data = new MemoryStream();
            for (int at = 0; at < packets.Length;)
            {
                int length = packets[at + 2] << 8 | packets[at + 3];
                lastStatus |= packets[at + 1];
                data.Write(packets, at + 8, length - 8);
                at += length;
            }
            return data.ToArray();
        }

        void SendSmp(int id, byte flags, byte[] payload)
        {
            var s = smp[id];
            var h = new byte[16 + payload.Length];
            h[0] = SmpId;
            h[1] = flags;
            BitConverter.GetBytes((ushort)id).CopyTo(h, 2);
            BitConverter.GetBytes(h.Length).CopyTo(h, 4);
            BitConverter.GetBytes(flags == SmpData ? ++s.Sent : s.Sent).CopyTo(h, 8);
            BitConverter.GetBytes(s.Received + 4).CopyTo(h, 12);
            payload.CopyTo(h, 16);
            stream.Write(h, 0, h.Length);
        }

        bool ReadExactly(byte[] buffer, int count, int offset = 0)
        {
            for (int done = 0; done < count;)
            {
                int n = stream.Read(buffer, offset + done, count - done);
                if (n <= 0) return false;
                done += n;
            }
            return true;
        }

        void Send(TdsWriter w)
        {
            var data = w.Out.ToArray();
            int chunk = packetSize - 8;
            byte packetId = 1;
            for (int offset = 0; offset < data.Length || offset == 0; offset += chunk)
            {
                int n = Math.Min(chunk, data.Length - offset);
                bool last = offset + n >= data.Length;
                var packet = new byte[n + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? StatusEom : 0);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, n);
                if (sid >= 0 && smp.ContainsKey(sid)) SendSmp(sid, SmpData, packet);
                else stream.Write(packet, 0, packet.Length);
                if (last) break;
            }
            stream.Flush();
        }

        /// <summary>PRELOGIN answer: version, no encryption, instance matched, MARS as the client asks.</summary>
        void AnswerPreLogin(byte[] m, TdsWriter w)
        {
            for (int at = 0; at + 5 <= m.Length && m[at] != 0xFF; at += 5)
                if (m[at] == 4 && (m[at + 3] << 8 | m[at + 4]) > 0) mars = m[m[at + 1] << 8 | m[at + 2]] == 1;
            var options = new List<(byte token, byte[] data)>
            {
                (0, new byte[] { 15, 0, 0x10, 0x00, 0, 0 }),   // VERSION 15.0.4096
                (1, new byte[] { 2 }),                        // ENCRYPTION: ENCRYPT_NOT_SUP
                (2, new byte[] { 0 }),                        // INSTOPT: instance matches
                (3, new byte[0]),                             // THREADID
                (4, new byte[] { (byte)(mars ? 1 : 0) }),     // MARS
            };
            int offset = options.Count * 5 + 1;
            foreach (var o in options)
            {
                w.Byte(o.token); w.Byte(offset >> 8); w.Byte(offset); w.Byte(o.data.Length >> 8); w.Byte(o.data.Length);
                offset += o.data.Length;
            }
            w.Byte(0xFF);
            foreach (var o in options) w.Raw(o.data);
        }

        bool AnswerLogin(byte[] m, TdsWriter w)
        {
            var r = new TdsReader(m);
            string Field(int at, bool password = false)
            {
                int offset = BitConverter.ToUInt16(m, at), chars = BitConverter.ToUInt16(m, at + 2);
                var bytes = new byte[chars * 2];
                Array.Copy(m, offset, bytes, 0, bytes.Length);
                if (password)
                    for (int i = 0; i < bytes.Length; i++) { int b = bytes[i] ^ 0xA5; bytes[i] = (byte)((b << 4 | b >> 4) & 0xFF); }
                return Encoding.Unicode.GetString(bytes);
            }
            r.Pos = 8;
            int requestedPacketSize = r.Int();
            string user = Field(40), password = Field(44, true), database = Field(68);
            if (user != server.User || password != server.Password)
            {
                w.Error(18456, 14, "Login failed for user '" + user + "'.");
                w.Done(0xFD, TdsWriter.DoneError, 0, 0);
                return false;
            }
            if (string.IsNullOrEmpty(database)) database = server.DefaultDatabase;
            try
            {
                session = new Session(server.Store, database);
            }
            catch (SqlError e)
            {
                w.Error(e.Number, e.Class, e.Message);
                w.Done(0xFD, TdsWriter.DoneError, 0, 0);
                return false;
            }
            if (requestedPacketSize >= 512 && requestedPacketSize <= 32767) packetSize = requestedPacketSize;
            w.EnvChange(1, session.Database, "master");
            w.CollationChange();
            w.EnvChange(2, "us_english", "");
            w.EnvChange(4, packetSize.ToString(), "4096");
            w.LoginAck("Microsoft SQL Server");
            w.Done(0xFD, 0, 0, 0);
            return true;
        }

        static int SkipAllHeaders(byte[] m) => m.Length >= 4 ? BitConverter.ToInt32(m, 0) : 0;

        void RunBatch(byte[] m, TdsWriter w)
        {
            int start = SkipAllHeaders(m);
            string text = Encoding.Unicode.GetString(m, start, m.Length - start);
            string db = session.Database;
            var output = new Output(w, false);
            bool ok = session.RunBatch(text, new Dictionary<string, object>(), output);
            if (session.Database != db) w.EnvChange(1, session.Database, db);
            w.Done(0xFD, ok ? 0 : TdsWriter.DoneError, 0, 0);
        }

        void RunRpc(byte[] m, TdsWriter w)
        {
            var r = new TdsReader(m, SkipAllHeaders(m));
            while (!r.AtEnd)
            {
                int nameLength = r.UShort();
                string proc = nameLength == 0xFFFF ? SpecialProc(r.UShort()) : r.Unicode(nameLength);
                r.UShort();
                var args = new List<RpcParam>();
                while (!r.AtEnd && r.Peek() != 0xFF && r.Peek() != 0x80 && r.Peek() != 0xFE)
                {
                    var p = new RpcParam { Name = r.BVarChar(), Ordinal = args.Count };
                    p.IsOutput = (r.Byte() & 0x01) != 0;
                    var t = r.ReadTypeInfo();
                    p.Type = t.ColType;
                    if (t.Code == 0xF3) p.TableRows = r.ReadTvpRows();
                    else p.Value = r.ReadValue(t);
                    args.Add(p);
                }
                var output = new Output(w, true);
                var outputs = session.RunProcedure(proc, args, output);
                if (outputs != null)
                {
                    w.ReturnStatus(0);
                    foreach (var p in args)
                        if (p.IsOutput) w.ReturnValue(p, outputs.TryGetValue(p.Name.ToLowerInvariant(), out var v) ? v : DBNull.Value);
                }
                bool more = !r.AtEnd;
                if (more) r.Byte();
                w.Done(0xFE, (outputs == null ? TdsWriter.DoneError : 0) | (more ? TdsWriter.DoneMore : 0), 0, 0);
            }
        }

        static string SpecialProc(int id)
        {
            switch (id)
            {
                case 10: return "sp_executesql";
                default: throw new SqlError(2812, "Could not find stored procedure with id " + id + ".");
            }
        }
    }

    /// <summary>Where the engine puts result sets, counts and errors of one request.</summary>
    class Output
    {
        readonly TdsWriter w;
        readonly bool inProc;
        public Output(TdsWriter w, bool inProc) { this.w = w; this.inProc = inProc; }

        public void Results(ResultSet rs)
        {
            var block = new TdsWriter();   // built apart, so that a value that fails to convert leaves no half result set
            block.ColMetadata(rs);
            foreach (var row in rs.Rows) block.Row(rs, row);
            w.Raw(block.Out.ToArray());
            w.Done(inProc ? 0xFF : 0xFD, TdsWriter.DoneMore | TdsWriter.DoneCount, 0xC1, rs.Rows.Count);
        }

        public void Count(long rows, int curCmd) =>
            w.Done(inProc ? 0xFF : 0xFD, TdsWriter.DoneMore | TdsWriter.DoneCount, curCmd, rows);

        public void Error(SqlError e, string proc) => w.Error(e.Number, e.Class, e.Message, proc ?? "");
    }
}
