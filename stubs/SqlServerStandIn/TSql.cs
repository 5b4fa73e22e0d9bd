// Stand-in for SQL Server: the T-SQL the code sends, split into tokens and statements (IF, BEGIN…END, TRY/CATCH, DECLARE, SET, EXEC …).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
    enum Tk { Word, Ident, String, Number, Var, SysVar, Punct }

    class Token
    {
        public Tk Kind;
        public string Text;     // identifier name without quotes, string value without quotes, or the raw text
        public string Upper;
        public int Start;
        public bool Is(string word) => (Kind == Tk.Word) && Upper == word;
        public bool IsPunct(string p) => Kind == Tk.Punct && Text == p;
        public bool IsName => Kind == Tk.Word || Kind == Tk.Ident;
        public override string ToString() => Text;
    }

    static class Lexer
    {
        public static List<Token> Tokens(string s)
        {
            var list = new List<Token>();
            int i = 0;
            void Add(Tk kind, string text, int start) => list.Add(new Token { Kind = kind, Text = text, Upper = text.ToUpperInvariant(), Start = start });
            while (i < s.Length)
            {
                char c = s[i];
                int start = i;
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && At(s, i + 1) == '-') { while (i < s.Length && s[i] != '\n') i++; continue; }
                if (c == '/' && At(s, i + 1) == '*')
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? s.Length : end + 2;
                    continue;
                }
                if ((c == 'N' || c == 'n') && At(s, i + 1) == '\'') { i++; c = '\''; }
                if (c == '\'' || c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : c;
                    var sb = new StringBuilder();
                    for (i++; ; i++)
                    {
                        if (i >= s.Length) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                        if (s[i] == close)
                        {
                            if (At(s, i + 1) == close) { sb.Append(close); i++; continue; }
                            i++;
                            break;
                        }
                        sb.Append(s[i]);
                    }
                    Add(c == '\'' ? Tk.String : Tk.Ident, sb.ToString(), start);
                    continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '#' || c == '@')
                {
                    i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
                    string text = s.Substring(start, i - start);
                    Add(text.StartsWith("@@") ? Tk.SysVar : text.StartsWith("@") ? Tk.Var : Tk.Word, text, start);
                    continue;
                }
                if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(s, i + 1))))
                {
                    i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.' ||
                           ((s[i] == '+' || s[i] == '-') && (s[i - 1] == 'e' || s[i - 1] == 'E')))) i++;
                    Add(Tk.Number, s.Substring(start, i - start), start);
                    continue;
                }
                string two = i + 1 < s.Length ? s.Substring(i, 2) : "";
                if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||") { Add(Tk.Punct, two, start); i += 2; continue; }
                Add(Tk.Punct, c.ToString(), start);
                i++;
            }
            return list;
        }

        static char At(string s, int i) => i < s.Length ? s[i] : '\0';
    }

    abstract class Node { }
    class Block : Node { public List<Node> Items = new List<Node>(); }
    class IfNode : Node { public int CondStart, CondEnd; public Node Then, Else; }
    class TryNode : Node { public Block Try, Catch; }
    class TranNode : Node { public string Kind; }
    class DeclareNode : Node { public List<(string name, int initStart, int initEnd)> Vars = new List<(string, int, int)>(); }
    class SetVarNode : Node { public string Name; public int Start, End; }
    class SetOptionNode : Node { public string Option; public bool On; }
    class ExecNode : Node { public string Proc; public List<(string name, int start, int end, bool output)> Args = new List<(string, int, int, bool)>(); }
    class UseNode : Node { public string Database; }
    class CreateProcNode : Node { public string Name, Text; }
    class CreateTypeNode : Node { public string Name; public List<(string name, string type, bool nullable)> Columns = new List<(string, string, bool)>(); }
    class SqlNode : Node { public int Start, End; public string Verb; }
    class ReturnNode : Node { }
    class NoopNode : Node { }

    /// <summary>Splits a batch into statements; plain SQL statements stay token ranges that the session translates.</summary>
    class Parser
    {
        static readonly HashSet<string> Starts = new HashSet<string>
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "IF", "BEGIN", "END", "COMMIT", "ROLLBACK", "EXEC", "EXECUTE",
            "USE", "CREATE", "ALTER", "DROP", "PRINT", "RETURN", "ELSE", "WHILE", "TRUNCATE", "GO", "RAISERROR", "THROW", "MERGE", "WITH"
        };

        public readonly List<Token> T;
        public readonly string Source;
        int pos;

        public Parser(string source) { Source = source; T = Lexer.Tokens(source); }

        public Block ParseBatch()
        {
            var block = new Block();
            while (pos < T.Count)
            {
                var n = Statement();
                if (n != null) block.Items.Add(n);
            }
            return block;
        }

        Token Cur => pos < T.Count ? T[pos] : null;
        bool CurIs(string w) => Cur != null && Cur.Is(w);

        SqlError Syntax() => new SqlError(102, "Incorrect syntax near '" + (Cur?.Text ?? "end of batch") + "'.");

        void Expect(string w) { if (!CurIs(w)) throw Syntax(); pos++; }

        Block BlockUntil(string second)
        {
            var block = new Block();
            while (true)
            {
                while (Cur != null && Cur.IsPunct(";")) pos++;
                if (Cur == null) throw Syntax();
                if (CurIs("END") && (second == null || (pos + 1 < T.Count && T[pos + 1].Is(second))))
                {
                    pos += second == null ? 1 : 2;
                    return block;
                }
                var n = Statement();
                if (n != null) block.Items.Add(n);
            }
        }

        Node Statement()
        {
            while (Cur != null && Cur.IsPunct(";")) pos++;
            if (Cur == null) return null;
            var t = Cur;
            if (t.Kind != Tk.Word) throw Syntax();
            string next = pos + 1 < T.Count ? T[pos + 1].Upper : "";
            switch (t.Upper)
            {
                case "BEGIN":
                    if (next == "TRY")
                    {
                        pos += 2;
                        var node = new TryNode { Try = BlockUntil("TRY") };
                        Expect("BEGIN"); Expect("CATCH");
                        node.Catch = BlockUntil("CATCH");
                        return node;
                    }
                    if (next == "TRAN" || next == "TRANSACTION") { pos += 2; return new TranNode { Kind = "BEGIN" }; }
                    pos++;
                    return BlockUntil(null);
                case "COMMIT":
                case "ROLLBACK":
                    pos++;
                    if (CurIs("TRAN") || CurIs("TRANSACTION") || CurIs("WORK")) pos++;
                    return new TranNode { Kind = t.Upper };
                case "IF":
                    {
                        pos++;
                        var node = new IfNode { CondStart = pos, CondEnd = pos = ScanTo(pos, null) };
                        node.Then = Statement();
                        while (Cur != null && Cur.IsPunct(";")) pos++;
                        if (CurIs("ELSE")) { pos++; node.Else = Statement(); }
                        return node;
                    }
                case "DECLARE":
                    {
                        pos++;
                        var node = new DeclareNode();
                        while (true)
                        {
                            if (Cur?.Kind != Tk.Var) throw Syntax();
                            string name = Cur.Text.ToLowerInvariant();
                            int end = ScanTo(pos + 1, null, stopAtComma: true, stopAtEquals: true);
                            int initStart = -1, initEnd = -1;
                            if (end < T.Count && T[end].IsPunct("=")) { initStart = end + 1; initEnd = end = ScanTo(end + 1, null, stopAtComma: true); }
                            node.Vars.Add((name, initStart, initEnd));
                            pos = end;
                            if (Cur != null && Cur.IsPunct(",")) { pos++; continue; }
                            return node;
                        }
                    }
                case "SET":
                    if (pos + 1 < T.Count && T[pos + 1].Kind == Tk.Var)
                    {
                        string name = T[pos + 1].Text.ToLowerInvariant();
                        pos += 2;
                        if (Cur == null || !Cur.IsPunct("=")) throw Syntax();
                        pos++;
                        int start = pos;
                        pos = ScanTo(pos, null);
                        return new SetVarNode { Name = name, Start = start, End = pos };
                    }
                    else
                    {
                        int start = pos + 1;
                        pos = ScanTo(start, null);
                        return new SetOptionNode { Option = start < T.Count ? T[start].Upper : "", On = pos > start && T[pos - 1].Is("ON") };
                    }
                case "EXEC":
                case "EXECUTE":
                    return Exec();
                case "USE":
                    pos++;
                    if (Cur == null || !Cur.IsName) throw Syntax();
                    return new UseNode { Database = T[pos++].Text };
                case "CREATE":
                case "ALTER":
                    if (next == "PROC" || next == "PROCEDURE")
                    {
                        pos += 2;
                        var name = NameParts(ref pos).Last();
                        string text = Source.Substring(t.Start);
                        if (t.Upper == "ALTER") text = "CREATE" + text.Substring(5);
                        pos = T.Count;
                        return new CreateProcNode { Name = name, Text = text };
                    }
                    if (t.Upper == "CREATE" && next == "TYPE") return CreateType();
                    break;
                case "PRINT":
                    pos = ScanTo(pos + 1, null);
                    return new NoopNode();
                case "RETURN":
                    pos++;
                    return new ReturnNode();
                case "GO":
                    pos++;
                    return new NoopNode();
            }
            if (!Starts.Contains(t.Upper) || t.Upper == "END" || t.Upper == "ELSE") throw Syntax();
            int s = pos;
            pos = ScanTo(pos + 1, t.Upper);
            return new SqlNode { Start = s, End = pos, Verb = t.Upper };
        }

        Node Exec()
        {
            pos++;
            var node = new ExecNode();
            if (Cur?.Kind == Tk.Var && pos + 1 < T.Count && T[pos + 1].IsPunct("=")) pos += 2;
            node.Proc = string.Join(".", NameParts(ref pos));
            while (Cur != null && !Cur.IsPunct(";") && !(Cur.Kind == Tk.Word && Starts.Contains(Cur.Upper)))
            {
                string name = null;
                if (Cur.Kind == Tk.Var && pos + 1 < T.Count && T[pos + 1].IsPunct("=")) { name = Cur.Text.ToLowerInvariant(); pos += 2; }
                int start = pos, end = ScanTo(pos, null, stopAtComma: true);
                bool output = end - 1 > start && (T[end - 1].Is("OUTPUT") || T[end - 1].Is("OUT"));
                node.Args.Add((name, start, output ? end - 1 : end, output));
                pos = end;
                if (Cur != null && Cur.IsPunct(",")) pos++;
            }
            return node;
        }

        Node CreateType()
        {
            pos += 2;
            var node = new CreateTypeNode { Name = NameParts(ref pos).Last() };
            Expect("AS"); Expect("TABLE");
            if (Cur == null || !Cur.IsPunct("(")) throw Syntax();
            int close = Close(pos);
            pos++;
            while (pos < close)
            {
                int end = ScanTo(pos, null, stopAtComma: true);
                if (end > close) end = close;
                string name = T[pos].Text;
                var type = new StringBuilder();
                bool nullable = true;
                for (int i = pos + 1; i < end; i++)
                {
                    if (T[i].Is("NOT") && i + 1 < end && T[i + 1].Is("NULL")) { nullable = false; i++; }
                    else if (T[i].Is("NULL")) { }
                    else type.Append(T[i].Text);
                }
                node.Columns.Add((name, type.ToString().ToLowerInvariant(), nullable));
                pos = end < close ? end + 1 : close;
            }
            pos = close + 1;
            return node;
        }

        /// <summary>The parts of a possibly qualified name such as [SW_TESTING].[dbo].[Test]; empty parts for "a..b".</summary>
        public List<string> NameParts(ref int i)
        {
            var parts = new List<string>();
            while (true)
            {
                if (i < T.Count && (T[i].IsName || T[i].IsPunct("*"))) parts.Add(T[i++].Text);
                else parts.Add("");
                if (i < T.Count && T[i].IsPunct(".")) { i++; continue; }
                return parts;
            }
        }

        public int Close(int open)
        {
            int depth = 0;
            for (int i = open; i < T.Count; i++)
            {
                if (T[i].IsPunct("(")) depth++;
                else if (T[i].IsPunct(")") && --depth == 0) return i;
            }
            throw new SqlError(102, "Incorrect syntax: a parenthesis is not closed.");
        }

        /// <summary>The end of a statement or expression: the next statement keyword at depth 0, with the exceptions
        /// that keep INSERT … SELECT, UPDATE … SET, UNION SELECT, ALTER … DROP and CASE … END together.</summary>
        int ScanTo(int i, string verb, bool stopAtComma = false, bool stopAtEquals = false)
        {
            int depth = 0, cases = 0;
            bool selectSeen = false, setSeen = false, valuesSeen = false;
            for (; i < T.Count; i++)
            {
                var t = T[i];
                if (t.IsPunct("(")) { depth++; continue; }
                if (t.IsPunct(")")) { if (depth == 0) return i; depth--; continue; }
                if (depth > 0) continue;
                if (t.IsPunct(";")) return i;
                if (stopAtComma && t.IsPunct(",")) return i;
                if (stopAtEquals && t.IsPunct("=")) return i;
                if (t.Kind != Tk.Word) continue;
                if (t.Upper == "CASE") { cases++; continue; }
                if (t.Upper == "END" && cases > 0) { cases--; continue; }
                if (t.Upper == "VALUES") valuesSeen = true;
                if (!Starts.Contains(t.Upper)) continue;
                string prev = i > 0 ? T[i - 1].Upper : "";
                if (t.Upper == "SELECT" && (prev == "UNION" || prev == "ALL" || prev == "EXCEPT" || prev == "INTERSECT" || prev == ")" && verb == "WITH")) continue;
                if (t.Upper == "SELECT" && verb == "INSERT" && !selectSeen && !valuesSeen) { selectSeen = true; continue; }
                if (t.Upper == "SET" && verb == "UPDATE" && !setSeen) { setSeen = true; continue; }
                if (t.Upper == "DROP" && verb == "ALTER") continue;
                if (t.Upper == "SELECT" && verb == "WITH" && !selectSeen) { selectSeen = true; continue; }
                return i;
            }
            return i;
        }
    }
}
