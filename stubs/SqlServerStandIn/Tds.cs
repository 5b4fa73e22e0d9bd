// Stand-in for SQL Server: the TDS 7.4 wire format (packets, values, TYPE_INFO, response tokens) that SqlClient speaks.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>The column types the stand-in returns; each maps to one TDS type.</summary>
    enum ColType { Int, BigInt, Bit, Float, DateTime, Time, Text, Binary }

    class ResultSet
    {
        public List<string> Names = new List<string>();
        public List<ColType> Types = new List<ColType>();
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>An error that goes back to the client as a TDS ERROR token.</summary>
    class SqlError : Exception
    {
        public int Number;
        public byte Class;
        public SqlError(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
    }

    /// <summary>A parameter of an RPC request.</summary>
    class RpcParam
    {
        public string Name;
        public bool IsOutput;
        public ColType Type;
        public object Value;              // DBNull.Value for NULL
        public List<object[]> TableRows;  // set for a table-valued parameter
        public int Ordinal;
    }

    /// <summary>Reads little-endian TDS values from a message buffer.</summary>
    class TdsReader
    {
        readonly byte[] buf;
        public int Pos;
        public TdsReader(byte[] data, int pos = 0) { buf = data; Pos = pos; }
        public bool AtEnd => Pos >= buf.Length;
        public byte Byte() => buf[Pos++];
        public byte Peek() => buf[Pos];
        public ushort UShort() { var v = BitConverter.ToUInt16(buf, Pos); Pos += 2; return v; }
        public int Int() { var v = BitConverter.ToInt32(buf, Pos); Pos += 4; return v; }
        public uint UInt() { var v = BitConverter.ToUInt32(buf, Pos); Pos += 4; return v; }
        public long Long() { var v = BitConverter.ToInt64(buf, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { var b = new byte[n]; Array.Copy(buf, Pos, b, 0, n); Pos += n; return b; }
        public string Unicode(int chars) { var s = Encoding.Unicode.GetString(buf, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVarChar() => Unicode(Byte());

        /// <summary>TYPE_INFO of a parameter or TVP column.</summary>
        public TypeInfo ReadTypeInfo()
        {
            var t = new TypeInfo { Code = Byte() };
            switch (t.Code)
            {
                case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3B: case 0x3E: case 0x3D: case 0x3A: case 0x3C: case 0x7A: case 0x1F:
                    t.Fixed = true; break;
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24:
                    t.MaxLen = Byte(); break;
                case 0x6A: case 0x6C:
                    t.MaxLen = Byte(); t.Precision = Byte(); t.Scale = Byte(); break;
                case 0x28: break;
                case 0x29: case 0x2A: case 0x2B:
                    t.Scale = Byte(); break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    t.MaxLen = UShort(); Pos += 5; break;
                case 0xA5: case 0xAD:
                    t.MaxLen = UShort(); break;
                case 0x23: case 0x63:
                    t.MaxLen = Int(); Pos += 5; break;
                case 0x22:
                    t.MaxLen = Int(); break;
                case 0xF3:
                    BVarChar(); BVarChar(); t.TvpName = BVarChar(); break;
                default:
                    throw new SqlError(8016, "The incoming TDS RPC protocol stream is incorrect: type 0x" + t.Code.ToString("X2") + " is not supported by the stand-in.");
            }
            return t;
        }

        /// <summary>A value as SQLite will store it: long, double, string, byte[] or DBNull.</summary>
        public object ReadValue(TypeInfo t)
        {
            if (t.Fixed)
            {
                switch (t.Code)
                {
                    case 0x30: return (long)Byte();
                    case 0x32: return (long)Byte();
                    case 0x34: return (long)(short)UShort();
                    case 0x38: return (long)Int();
                    case 0x7F: return Long();
                    case 0x3B: var f = BitConverter.ToSingle(buf, Pos); Pos += 4; return (double)f;
                    case 0x3E: var d = BitConverter.ToDouble(buf, Pos); Pos += 8; return d;
                    case 0x3D: return Iso(DateTimeValue(8));
                    case 0x3A: return Iso(DateTimeValue(4));
                    case 0x3C: return MoneyValue(8);
                    case 0x7A: return MoneyValue(4);
                    default: return DBNull.Value;
                }
            }
            switch (t.Code)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24:
                    {
                        int len = Byte();
                        if (len == 0) return DBNull.Value;
                        if (t.Code == 0x26 || t.Code == 0x68)
                            return len == 1 ? Byte() : len == 2 ? (long)(short)UShort() : len == 4 ? (long)Int() : Long();
                        if (t.Code == 0x6D) return len == 4 ? ReadValue(new TypeInfo { Code = 0x3B, Fixed = true }) : ReadValue(new TypeInfo { Code = 0x3E, Fixed = true });
                        if (t.Code == 0x6F) return Iso(DateTimeValue(len));
                        if (t.Code == 0x6E) return MoneyValue(len);
                        return new Guid(Bytes(16)).ToString().ToUpperInvariant();
                    }
                case 0x6A: case 0x6C:
                    {
                        int len = Byte();
                        if (len == 0) return DBNull.Value;
                        bool positive = Byte() == 1;
                        var mag = new System.Numerics.BigInteger(Concat(Bytes(len - 1), new byte[] { 0 }));
                        var value = (decimal)mag / (decimal)Math.Pow(10, t.Scale);
                        value = positive ? value : -value;
                        return t.Scale == 0 && Math.Abs(value) < long.MaxValue ? (object)(long)value : (double)value;
                    }
                case 0x28:
                    {
                        int len = Byte();
                        return len == 0 ? (object)DBNull.Value : new DateTime(1, 1, 1).AddDays(ThreeBytes()).ToString("yyyy-MM-dd");
                    }
                case 0x29: case 0x2A: case 0x2B:
                    {
                        int len = Byte();
                        if (len == 0) return DBNull.Value;
                        int timeLen = t.Scale <= 2 ? 3 : t.Scale <= 4 ? 4 : 5;
                        long units = 0;
                        for (int i = 0; i < timeLen; i++) units |= (long)Byte() << (8 * i);
                        var time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - t.Scale));
                        if (t.Code == 0x29) return time.ToString(@"hh\:mm\:ss\.fffffff");
                        var date = new DateTime(1, 1, 1).AddDays(ThreeBytes()).Add(time);
                        if (t.Code == 0x2B) Pos += 2;
                        return Iso(date);
                    }
                case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
                    {
                        byte[] data;
                        if (t.MaxLen == 0xFFFF) data = Plp();
                        else { int len = UShort(); data = len == 0xFFFF ? null : Bytes(len); }
                        return Decode(t.Code, data);
                    }
                case 0x23: case 0x63: case 0x22:
                    {
                        int len = Int();
                        return Decode(t.Code, len < 0 ? null : Bytes(len));
                    }
            }
            throw new SqlError(8016, "Unsupported parameter type 0x" + t.Code.ToString("X2"));
        }

        /// <summary>Rows of a table-valued parameter; the columns map by position.</summary>
        public List<object[]> ReadTvpRows()
        {
            int count = UShort();
            var cols = new List<TypeInfo>();
            if (count != 0xFFFF)
            {
                for (int i = 0; i < count; i++)
                {
                    UInt();
                    ushort flags = UShort();
                    var t = ReadTypeInfo();
                    t.IsDefault = (flags & 0x0200) != 0;
                    BVarChar();
                    cols.Add(t);
                }
            }
            for (byte token = Byte(); token != 0; token = Byte())
            {
                int n = UShort();
                Pos += token == 0x10 ? n * 3 : n * 2;
            }
            var rows = new List<object[]>();
            while (Byte() == 0x01)
            {
                var row = new object[cols.Count];
                for (int i = 0; i < cols.Count; i++)
                    row[i] = cols[i].IsDefault ? DBNull.Value : ReadValue(cols[i]);
                rows.Add(row);
            }
            return rows;
        }

        byte[] Plp()
        {
            ulong total = (ulong)Long();
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            for (int chunk = Int(); chunk != 0; chunk = Int()) ms.Write(Bytes(chunk), 0, chunk);
            return ms.ToArray();
        }

        int ThreeBytes() { int v = buf[Pos] | buf[Pos + 1] << 8 | buf[Pos + 2] << 16; Pos += 3; return v; }

        DateTime DateTimeValue(int len)
        {
            if (len == 4) { int days = UShort(); int minutes = UShort(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(minutes); }
            int d = Int(); uint ticks = UInt();
            return new DateTime(1900, 1, 1).AddDays(d).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
        }

        object MoneyValue(int len)
        {
            long v = len == 4 ? Int() : ((long)Int() << 32) | UInt();
            return v / 10000.0;
        }

        static object Decode(byte code, byte[] data)
        {
            if (data == null) return DBNull.Value;
            if (code == 0xE7 || code == 0xEF || code == 0x63) return Encoding.Unicode.GetString(data);
            if (code == 0xA7 || code == 0xAF || code == 0x23) return Encoding.GetEncoding(1252).GetString(data);
            return data;
        }

        static byte[] Concat(byte[] a, byte[] b) { var r = new byte[a.Length + b.Length]; a.CopyTo(r, 0); b.CopyTo(r, a.Length); return r; }
        static string Iso(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
    }

    class TypeInfo
    {
        public byte Code;
        public bool Fixed, IsDefault;
        public int MaxLen, Precision, Scale;
        public string TvpName;

        public ColType ColType
        {
            get
            {
                switch (Code)
                {
                    case 0x30: case 0x34: case 0x38: return ColType.Int;
                    case 0x7F: return ColType.BigInt;
                    case 0x26: return MaxLen == 8 ? ColType.BigInt : ColType.Int;
                    case 0x32: case 0x68: return ColType.Bit;
                    case 0x3B: case 0x3E: case 0x6D: case 0x6A: case 0x6C: case 0x3C: case 0x7A: case 0x6E: return ColType.Float;
                    case 0x3D: case 0x3A: case 0x6F: case 0x28: case 0x2A: case 0x2B: return ColType.DateTime;
                    case 0x29: return ColType.Time;
                    case 0xA5: case 0xAD: case 0x22: return ColType.Binary;
                    default: return ColType.Text;
                }
            }
        }
    }

    /// <summary>Builds a response message token by token.</summary>
    class TdsWriter
    {
        public readonly MemoryStream Out = new MemoryStream();
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // Latin1_General_CI_AS

        public void Byte(int b) => Out.WriteByte((byte)b);
        public void UShort(int v) { Byte(v & 0xFF); Byte(v >> 8 & 0xFF); }
        public void Int(int v) => Raw(BitConverter.GetBytes(v));
        public void Long(long v) => Raw(BitConverter.GetBytes(v));
        public void Raw(byte[] b) => Out.Write(b, 0, b.Length);
        public void BVarChar(string s) { s = s ?? ""; Byte(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
        public void USVarChar(string s) { UShort(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

        /// <summary>A token whose body starts with a USHORT length.</summary>
        public void Sized(int token, Action<TdsWriter> body)
        {
            var inner = new TdsWriter();
            body(inner);
            Byte(token);
            UShort((int)inner.Out.Length);
            Raw(inner.Out.ToArray());
        }

        public void EnvChange(int type, string newValue, string oldValue) =>
            Sized(0xE3, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });

        public void CollationChange() =>
            Sized(0xE3, w => { w.Byte(7); w.Byte(5); w.Raw(Collation); w.Byte(0); });

        public void LoginAck(string progName) =>
            Sized(0xAD, w => { w.Byte(1); w.Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 }); w.BVarChar(progName); w.Raw(new byte[] { 15, 0, 0x10, 0x00 }); });

        public void Error(int number, byte cls, string message, string proc = "", int line = 1) =>
            Sized(cls <= 10 ? 0xAB : 0xAA, w =>
            {
                w.Int(number); w.Byte(1); w.Byte(cls);
                w.USVarChar(message); w.BVarChar("DMZ-SQL"); w.BVarChar(proc); w.Int(line);
            });

        public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

        public void Done(int token, int status, int curCmd, long count)
        {
            Byte(token); UShort(status); UShort(curCmd); Long(count);
        }

        public void ReturnStatus(int value) { Byte(0x79); Int(value); }

        public void ReturnValue(RpcParam p, object value)
        {
            Byte(0xAC);
            UShort(p.Ordinal);
            BVarChar(p.Name);
            Byte(0x01);
            Int(0); UShort(0x01);
            TypeInfoOut(p.Type);
            Value(p.Type, value);
        }

        public void ColMetadata(ResultSet rs)
        {
            Byte(0x81);
            UShort(rs.Names.Count);
            for (int i = 0; i < rs.Names.Count; i++)
            {
                Int(0);
                UShort(0x0001 | 0x0008);   // nullable, updateable unknown
                TypeInfoOut(rs.Types[i]);
                BVarChar(rs.Names[i]);
            }
        }

        public void Row(ResultSet rs, object[] row)
        {
            Byte(0xD1);
            for (int i = 0; i < row.Length; i++) Value(rs.Types[i], row[i]);
        }

        void TypeInfoOut(ColType t)
        {
            switch (t)
            {
                case ColType.Int: Byte(0x26); Byte(4); break;
                case ColType.BigInt: Byte(0x26); Byte(8); break;
                case ColType.Bit: Byte(0x68); Byte(1); break;
                case ColType.Float: Byte(0x6D); Byte(8); break;
                case ColType.DateTime: Byte(0x6F); Byte(8); break;
                case ColType.Time: Byte(0x29); Byte(7); break;
                case ColType.Text: Byte(0xE7); UShort(0xFFFF); Raw(Collation); break;
                case ColType.Binary: Byte(0xA5); UShort(0xFFFF); break;
            }
        }

        /// <summary>Writes a value converted to the column type; a value that does not convert raises error 245.</summary>
        void Value(ColType t, object v)
        {
            if (v == null || v is DBNull)
            {
                if (t == ColType.Text || t == ColType.Binary) Long(-1);
                else Byte(0);
                return;
            }
            if (v is string blank && blank.Trim().Length == 0 && t != ColType.Text && t != ColType.Binary) v = 0L;   // SQL Server reads '' as 0
            try
            {
                switch (t)
                {
                    case ColType.Int: Byte(4); Int(Convert.ToInt32(v, CultureInfo.InvariantCulture)); break;
                    case ColType.BigInt: Byte(8); Long(Convert.ToInt64(v, CultureInfo.InvariantCulture)); break;
                    case ColType.Bit: Byte(1); Byte(Convert.ToDouble(v, CultureInfo.InvariantCulture) != 0 ? 1 : 0); break;
                    case ColType.Float: Byte(8); Raw(BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture))); break;
                    case ColType.DateTime:
                        {
                            var d = Values.ToDateTime(v);
                            var since = d - new DateTime(1900, 1, 1);
                            Byte(8); Int((int)Math.Floor(since.TotalDays));
                            Int((int)Math.Round((d - d.Date).Ticks / (TimeSpan.TicksPerMillisecond * 10 / 3.0)));
                            break;
                        }
                    case ColType.Time:
                        {
                            long ticks = Values.ToTimeSpan(v).Ticks;
                            Byte(5);
                            for (int i = 0; i < 5; i++) Byte((int)(ticks >> (8 * i) & 0xFF));
                            break;
                        }
                    case ColType.Text: Plp(Encoding.Unicode.GetBytes(Values.ToText(v))); break;
                    case ColType.Binary: Plp(v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString())); break;
                }
            }
            catch (Exception e) when (!(e is SqlError))
            {
                throw new SqlError(245, "Conversion failed when converting the value '" + v + "' to data type " + t.ToString().ToLowerInvariant() + ".");
            }
        }

        void Plp(byte[] data)
        {
            Long(data.Length);
            if (data.Length > 0) { Int(data.Length); Raw(data); }
            Int(0);
        }
    }

    /// <summary>Conversions between SQLite values and the types the client expects.</summary>
    static class Values
    {
        static readonly string[] DateFormats =
        {
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss:fff", "yyyy-MM-dd HH:mm", "yyyy-MM-dd",
            "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy H:mm:ss"
        };

        public static DateTime ToDateTime(object v)
        {
            if (v is DateTime d) return d;
            var s = v.ToString();
            if (DateTime.TryParseExact(s, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            return DateTime.Parse(s, CultureInfo.InvariantCulture);
        }

        public static TimeSpan ToTimeSpan(object v)
        {
            if (v is TimeSpan t) return t;
            if (v is long l) return TimeSpan.FromSeconds(l);
            var s = v.ToString();
            if (s.Length > 8 && s[2] == ':' && s[5] == ':' && s[8] == ':') s = s.Substring(0, 8) + "." + s.Substring(9);
            return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
        }

        public static string ToText(object v)
        {
            if (v is double d) return d.ToString("R", CultureInfo.InvariantCulture);
            if (v is byte[] b) return Encoding.UTF8.GetString(b);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        /// <summary>The TDS column type of a declared SQL type name such as "nvarchar(50)" or "int".</summary>
        public static ColType? FromDeclared(string decl)
        {
            if (string.IsNullOrEmpty(decl)) return null;
            var name = decl.Split('(')[0].Trim().ToLowerInvariant();
            switch (name)
            {
                case "int": case "integer": case "smallint": case "tinyint": return ColType.Int;
                case "bigint": return ColType.BigInt;
                case "bit": return ColType.Bit;
                case "float": case "real": case "decimal": case "numeric": case "money": case "smallmoney": return ColType.Float;
                case "datetime": case "datetime2": case "smalldatetime": case "date": case "datetimeoffset": return ColType.DateTime;
                case "time": return ColType.Time;
                case "varbinary": case "binary": case "image": case "blob": return ColType.Binary;
                default: return ColType.Text;
            }
        }

        /// <summary>The type of a column without a declared type, from the values it holds.</summary>
        public static ColType Infer(IEnumerable<object> values)
        {
            ColType? t = null;
            foreach (var v in values)
            {
                ColType c;
                if (v is long l) c = l >= int.MinValue && l <= int.MaxValue ? ColType.Int : ColType.BigInt;
                else if (v is double) c = ColType.Float;
                else if (v is byte[]) c = ColType.Binary;
                else if (v is string) c = ColType.Text;
                else continue;
                if (t == null || t == c || (t == ColType.Int && c == ColType.BigInt)) t = c;
                else if (!(t == ColType.BigInt && c == ColType.Int)) t = (t == ColType.Float || c == ColType.Float) && t != ColType.Text && c != ColType.Text ? ColType.Float : ColType.Text;
            }
            return t ?? ColType.Int;
        }
    }
}
