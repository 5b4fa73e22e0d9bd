// Stand-in for the spreadsheet interop library (Microsoft.Office.Interop.Excel): only the members ExcelAPI calls. The workbook's cells live in memory; SaveAs writes and Open reads a real .xlsx through ClosedXML (served by NuGet, runs under Mono). Excel's own engine (formulas, formats, COM) is not rebuilt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlCellType
    {
        xlCellTypeLastCell = 11
    }

    public enum XlFileFormat
    {
        xlOpenXMLWorkbook = 51
    }

    public enum XlSaveAsAccessMode
    {
        xlExclusive = 3
    }

    /// <summary>The spreadsheet application: holds the open workbooks; the last opened or added one is the active one.</summary>
    public class Application
    {
        private static int next_hwnd = 0x10000;

        public Application()
        {
            Workbooks = new Workbooks(this);
            Hwnd = System.Threading.Interlocked.Increment(ref next_hwnd);
        }

        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; } = true;
        /// <summary>A window handle number; no window exists behind it.</summary>
        public int Hwnd { get; }
        public Workbooks Workbooks { get; }
        public Workbook ActiveWorkbook { get; internal set; }

        public void Quit()
        {
            Workbooks.Clear();
            ActiveWorkbook = null;
        }
    }

    public class Workbooks
    {
        private readonly Application application;
        private readonly List<Workbook> workbooks = new List<Workbook>();

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        internal int Count => workbooks.Count;

        /// <summary>A new workbook with one empty sheet ("Sheet1"); the template argument is ignored.</summary>
        public Workbook Add(object Template)
        {
            var workbook = new Workbook(application);
            workbook.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            workbooks.Add(workbook);
            application.ActiveWorkbook = workbook;
            return workbook;
        }

        /// <summary>Reads an .xlsx file: every worksheet with its cell values (text, number, boolean, date).</summary>
        public Workbook Open(string Filename)
        {
            if (!File.Exists(Filename))
                throw new FileNotFoundException("The workbook file does not exist.", Filename);

            var workbook = new Workbook(application) { FullName = Filename };
            using (var xl_workbook = new XLWorkbook(Filename))
            {
                foreach (IXLWorksheet xl_sheet in xl_workbook.Worksheets)
                {
                    Worksheet sheet = workbook.Sheets.Append_sheet(xl_sheet.Name);
                    foreach (IXLCell cell in xl_sheet.CellsUsed())
                    {
                        object value = Xlsx.Read_cell(cell);
                        if (value != null)
                            sheet.Set_cell(cell.Address.RowNumber, cell.Address.ColumnNumber, value);
                    }
                }
            }
            if (workbook.Sheets.Count > 0)
                ((Worksheet)workbook.Sheets[1]).Activate();
            workbooks.Add(workbook);
            application.ActiveWorkbook = workbook;
            return workbook;
        }

        internal void Clear() => workbooks.Clear();

        internal void Remove(Workbook workbook)
        {
            workbooks.Remove(workbook);
            if (application.ActiveWorkbook == workbook)
                application.ActiveWorkbook = workbooks.LastOrDefault();
        }
    }

    public class Workbook
    {
        internal Workbook(Application application)
        {
            Application = application;
            Sheets = new Sheets(this);
        }

        internal Application Application { get; }
        /// <summary>The workbook's worksheets (the same collection as <see cref="Sheets"/>: a workbook here has no chart sheets).</summary>
        public Sheets Worksheets => Sheets;
        public Sheets Sheets { get; }
        internal string FullName { get; set; } = string.Empty;
        internal Worksheet Active_sheet { get; set; }

        /// <summary>Writes the workbook as an .xlsx file (the only format taken). Passwords and the other options are not supported.</summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            string file_name = Filename as string;
            if (string.IsNullOrEmpty(file_name))
                throw new ArgumentException("SaveAs needs a file name.", nameof(Filename));
            if (!Is_missing(FileFormat) && !(FileFormat is XlFileFormat format && format == XlFileFormat.xlOpenXMLWorkbook))
                throw new NotSupportedException("Only the xlOpenXMLWorkbook (.xlsx) format is written.");
            if (!Is_missing(Password) && Password != null)
                throw new NotSupportedException("Password-protected workbooks are not written.");
            if (File.Exists(file_name) && !Application.DisplayAlerts)
                File.Delete(file_name);
            else if (File.Exists(file_name))
                throw new IOException("The file exists and DisplayAlerts is on: no one can answer the overwrite question.");

            using (var xl_workbook = new XLWorkbook())
            {
                for (int i = 1; i <= Sheets.Count; i++)
                {
                    var sheet = (Worksheet)Sheets[i];
                    IXLWorksheet xl_sheet = xl_workbook.Worksheets.Add(sheet.Name);
                    xl_sheet.RightToLeft = sheet.DisplayRightToLeft;
                    foreach (KeyValuePair<long, object> cell in sheet.Cell_values)
                        Xlsx.Write_cell(xl_sheet.Cell(Worksheet.Row_of(cell.Key), Worksheet.Column_of(cell.Key)), cell.Value);
                    if (sheet == Active_sheet)
                        xl_sheet.SetTabActive();
                }
                xl_workbook.SaveAs(file_name);
            }
            FullName = file_name;
        }

        /// <summary>Closes the workbook; saving on close is not supported (SaveChanges true is refused).</summary>
        public void Close(object SaveChanges)
        {
            if (SaveChanges is bool save && save)
                throw new NotSupportedException("Close(true) is not supported: call SaveAs first.");
            Application.Workbooks.Remove(this);
        }

        internal static bool Is_missing(object value) => value == null || value is Missing;
    }

    public class Sheets
    {
        private readonly Workbook workbook;
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count => sheets.Count;

        /// <summary>A sheet by its 1-based position or by its name (names compare without regard to case).</summary>
        public object this[object Index]
        {
            get
            {
                if (Index is string name)
                {
                    Worksheet found = sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (found == null)
                        throw new ArgumentException($"No sheet named '{name}'.", nameof(Index));
                    return found;
                }
                int position = Convert.ToInt32(Index, CultureInfo.InvariantCulture);
                if (position < 1 || position > sheets.Count)
                    throw new ArgumentOutOfRangeException(nameof(Index), position, "Sheet positions run from 1 to Count.");
                return sheets[position - 1];
            }
        }

        /// <summary>
        /// Adds Count (default 1) new worksheets before the sheet Before, or after the sheet After, or (both missing) before the active
        /// sheet. The new sheets are named SheetN and the last one added becomes active; it is returned. Type is ignored.
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            int count = Workbook.Is_missing(Count) ? 1 : Convert.ToInt32(Count, CultureInfo.InvariantCulture);
            int position; // 0-based insertion index
            if (!Workbook.Is_missing(Before))
                position = Index_of(Before);
            else if (!Workbook.Is_missing(After))
                position = Index_of(After) + 1;
            else
                position = workbook.Active_sheet == null ? sheets.Count : sheets.IndexOf(workbook.Active_sheet);

            Worksheet added = null;
            for (int i = 0; i < count; i++)
            {
                added = new Worksheet(workbook, New_sheet_name());
                sheets.Insert(position + i, added);
            }
            added?.Activate();
            return added;
        }

        internal Worksheet Append_sheet(string name)
        {
            var sheet = new Worksheet(workbook, name);
            sheets.Add(sheet);
            return sheet;
        }

        internal int Position_of(Worksheet sheet) => sheets.IndexOf(sheet) + 1;

        internal bool Name_taken(string name, Worksheet except) =>
            sheets.Any(s => s != except && string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        private int Index_of(object sheet)
        {
            var worksheet = sheet as Worksheet ?? this[sheet] as Worksheet;
            int index = sheets.IndexOf(worksheet);
            if (index < 0)
                throw new ArgumentException("The sheet does not belong to this workbook.");
            return index;
        }

        private string New_sheet_name()
        {
            int n = 1;
            while (Name_taken("Sheet" + n, null))
                n++;
            return "Sheet" + n;
        }
    }

    public class Worksheet
    {
        public const int Max_rows = 1048576;
        public const int Max_columns = 16384;

        private readonly Workbook workbook;
        private string name;
        /// <summary>Cell values by key (row-1) * Max_columns + (column-1); no entry = empty cell.</summary>
        internal readonly SortedDictionary<long, object> Cell_values = new SortedDictionary<long, object>();

        internal Worksheet(Workbook workbook, string name)
        {
            this.workbook = workbook;
            this.name = name;
        }

        /// <summary>1-based position of the sheet in its workbook.</summary>
        public int Index => workbook.Sheets.Position_of(this);

        /// <summary>The tab name: 1 to 31 characters, none of : \ / ? * [ ], unique in the workbook, as Excel requires.</summary>
        public string Name
        {
            get => name;
            set
            {
                if (string.IsNullOrEmpty(value) || value.Length > 31 || value.IndexOfAny(new[] { ':', '\\', '/', '?', '*', '[', ']' }) >= 0)
                    throw new ArgumentException($"'{value}' is not a valid sheet name.");
                if (workbook.Sheets.Name_taken(value, this))
                    throw new ArgumentException($"A sheet named '{value}' already exists.");
                name = value;
            }
        }

        public bool DisplayRightToLeft { get; set; }

        /// <summary>All the cells of the sheet: Cells[row, column] is one cell.</summary>
        public Range Cells => new Range(this, 1, 1, Max_rows, Max_columns);

        /// <summary>The rectangle from the first to the last used row and column (A1 for an empty sheet).</summary>
        public Range UsedRange
        {
            get
            {
                if (Cell_values.Count == 0)
                    return new Range(this, 1, 1, 1, 1);
                int r1 = int.MaxValue, c1 = int.MaxValue, r2 = 0, c2 = 0;
                foreach (long key in Cell_values.Keys)
                {
                    int r = Row_of(key), c = Column_of(key);
                    r1 = Math.Min(r1, r); c1 = Math.Min(c1, c);
                    r2 = Math.Max(r2, r); c2 = Math.Max(c2, c);
                }
                return new Range(this, r1, c1, r2, c2);
            }
        }

        /// <summary>Range["A1"], Range["A1", "C3"], Range["A1", someRange]: the rectangle spanning the two corners.</summary>
        public Range Range => new Range(this, 1, 1, Max_rows, Max_columns, Range.Kind.Accessor);

        public void Activate()
        {
            workbook.Active_sheet = this;
            workbook.Application.ActiveWorkbook = workbook;
        }

        public void Select(object Replace) => Activate();

        internal static long Key(int row, int column) => (long)(row - 1) * Max_columns + (column - 1);
        internal static int Row_of(long key) => (int)(key / Max_columns) + 1;
        internal static int Column_of(long key) => (int)(key % Max_columns) + 1;

        internal object Get_cell(int row, int column) => Cell_values.TryGetValue(Key(row, column), out object value) ? value : null;

        internal void Set_cell(int row, int column, object value)
        {
            if (row < 1 || row > Max_rows || column < 1 || column > Max_columns)
                throw new ArgumentOutOfRangeException(nameof(row), $"Cell ({row}, {column}) is outside the sheet.");
            value = Xlsx.Normalize(value);
            if (value == null)
                Cell_values.Remove(Key(row, column));
            else
                Cell_values[Key(row, column)] = value;
        }

        /// <summary>The row and column of the last cell (Excel's xlCellTypeLastCell): the last used row and last used column.</summary>
        internal Tuple<int, int> Last_cell()
        {
            int last_row = 1, last_column = 1;
            foreach (long key in Cell_values.Keys)
            {
                last_row = Math.Max(last_row, Row_of(key));
                last_column = Math.Max(last_column, Column_of(key));
            }
            return Tuple.Create(last_row, last_column);
        }
    }

    /// <summary>A rectangle of cells of one worksheet.</summary>
    public class Range
    {
        internal enum Kind { Cells, Rows, Columns, Accessor }

        private readonly Worksheet sheet;
        private readonly int first_row, first_column, last_row, last_column;
        private readonly Kind kind;

        internal Range(Worksheet sheet, int first_row, int first_column, int last_row, int last_column, Kind kind = Kind.Cells)
        {
            this.sheet = sheet;
            this.first_row = first_row;
            this.first_column = first_column;
            this.last_row = last_row;
            this.last_column = last_column;
            this.kind = kind;
        }

        /// <summary>Row number of the first cell.</summary>
        public int Row => first_row;
        /// <summary>Column number of the first cell.</summary>
        public int Column => first_column;

        /// <summary>Number of cells; for Rows the number of rows, for Columns the number of columns.</summary>
        public int Count
        {
            get
            {
                int rows = last_row - first_row + 1, columns = last_column - first_column + 1;
                switch (kind)
                {
                    case Kind.Rows: return rows;
                    case Kind.Columns: return columns;
                    default: return (int)Math.Min(int.MaxValue, (long)rows * columns);
                }
            }
        }

        public Range Rows => new Range(sheet, first_row, first_column, last_row, last_column, Kind.Rows);
        public Range Columns => new Range(sheet, first_row, first_column, last_row, last_column, Kind.Columns);
        public Range Cells => new Range(sheet, first_row, first_column, last_row, last_column, Kind.Cells);

        /// <summary>
        /// [row, column] (1-based, relative to this range's first cell) is one cell; on Worksheet.Range the arguments are corner
        /// addresses ("B2") or ranges. Setting it sets the cell's value (a Range on the right gives its value).
        /// </summary>
        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get => Cell_at(RowIndex, ColumnIndex);
            set
            {
                Range target = Cell_at(RowIndex, ColumnIndex);
                target.Value = value is Range source ? source.Value : (object)value;
            }
        }

        private Range Cell_at(object RowIndex, object ColumnIndex)
        {
            if (kind == Kind.Accessor || RowIndex is string || RowIndex is Range)
            {
                Range a = Corner(RowIndex);
                Range b = Workbook.Is_missing(ColumnIndex) ? a : Corner(ColumnIndex);
                return new Range(sheet, Math.Min(a.first_row, b.first_row), Math.Min(a.first_column, b.first_column),
                                 Math.Max(a.last_row, b.last_row), Math.Max(a.last_column, b.last_column));
            }
            int row = first_row + Convert.ToInt32(RowIndex, CultureInfo.InvariantCulture) - 1;
            int column = first_column + Convert.ToInt32(ColumnIndex, CultureInfo.InvariantCulture) - 1;
            if (row < 1 || row > Worksheet.Max_rows || column < 1 || column > Worksheet.Max_columns)
                throw new ArgumentOutOfRangeException(nameof(RowIndex), $"Cell ({row}, {column}) is outside the sheet.");
            return new Range(sheet, row, column, row, column);
        }

        private static readonly Regex address_pattern = new Regex(@"^\$?([A-Za-z]{1,3})\$?([0-9]{1,7})$");

        private Range Corner(object corner)
        {
            if (corner is Range range)
                return range;
            string text = Convert.ToString(corner, CultureInfo.InvariantCulture) ?? string.Empty;
            string[] parts = text.Split(':');
            if (parts.Length == 2)
                return (Range)Cell_at(parts[0], parts[1]);
            Match m = address_pattern.Match(text.Trim());
            if (!m.Success)
                throw new ArgumentException($"'{text}' is not a cell address.");
            int column = 0;
            foreach (char ch in m.Groups[1].Value.ToUpperInvariant())
                column = column * 26 + (ch - 'A' + 1);
            int row = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            if (row < 1 || row > Worksheet.Max_rows || column > Worksheet.Max_columns)
                throw new ArgumentException($"'{text}' is outside the sheet.");
            return new Range(sheet, row, column, row, column);
        }

        /// <summary>The cells of Type in this range; only xlCellTypeLastCell (the sheet's last used row and column) is supported.</summary>
        public Range SpecialCells(XlCellType Type, object Value)
        {
            if (Type != XlCellType.xlCellTypeLastCell)
                throw new NotSupportedException($"SpecialCells({Type}) is not supported.");
            Tuple<int, int> last = sheet.Last_cell();
            return new Range(sheet, last.Item1, last.Item2, last.Item1, last.Item2);
        }

        /// <summary>
        /// One cell: its value (string, double, bool, DateTime, or null when empty). Several cells: a 1-based object[rows, columns].
        /// Setting it sets every cell of the range (an object[,] of the range's shape sets them one by one).
        /// </summary>
        public object Value
        {
            get
            {
                if (first_row == last_row && first_column == last_column)
                    return sheet.Get_cell(first_row, first_column);
                int rows = last_row - first_row + 1, columns = last_column - first_column + 1;
                if ((long)rows * columns > 10000000)
                    throw new NotSupportedException("The range is too large to read as one array.");
                var values = (object[,])Array.CreateInstance(typeof(object), new[] { rows, columns }, new[] { 1, 1 });
                foreach (KeyValuePair<long, object> cell in sheet.Cell_values)
                {
                    int r = Worksheet.Row_of(cell.Key), c = Worksheet.Column_of(cell.Key);
                    if (r >= first_row && r <= last_row && c >= first_column && c <= last_column)
                        values[r - first_row + 1, c - first_column + 1] = cell.Value;
                }
                return values;
            }
            set
            {
                if (value is object[,] array)
                {
                    int rl = array.GetLowerBound(0), cl = array.GetLowerBound(1);
                    for (int r = 0; r < array.GetLength(0) && first_row + r <= last_row; r++)
                        for (int c = 0; c < array.GetLength(1) && first_column + c <= last_column; c++)
                            sheet.Set_cell(first_row + r, first_column + c, array[rl + r, cl + c]);
                    return;
                }
                if ((long)(last_row - first_row + 1) * (last_column - first_column + 1) > 10000000)
                    throw new NotSupportedException("The range is too large to fill.");
                for (int r = first_row; r <= last_row; r++)
                    for (int c = first_column; c <= last_column; c++)
                        sheet.Set_cell(r, c, value);
            }
        }

        /// <summary>Same as <see cref="Value"/> (dates are not turned into serial numbers here).</summary>
        public object Value2 { get => Value; set => Value = value; }

        /// <summary>Lower-case spelling: COM late binding ignores case, so callers through dynamic write ".value".</summary>
#pragma warning disable IDE1006
        public object value { get => Value; set => Value = value; }
#pragma warning restore IDE1006

        public object get_Value(object RangeValueDataType) => Value;
    }

    /// <summary>Cell values between the stand-in's model and ClosedXML's.</summary>
    internal static class Xlsx
    {
        /// <summary>Numbers become double, DBNull and empty strings become empty cells, as in Excel.</summary>
        internal static object Normalize(object value)
        {
            switch (value)
            {
                case null: return null;
                case DBNull _: return null;
                case string s: return s.Length == 0 ? null : s;
                case bool _: return value;
                case DateTime _: return value;
                case char ch: return ch.ToString();
                case byte _: case sbyte _: case short _: case ushort _: case int _: case uint _:
                case long _: case ulong _: case float _: case double _: case decimal _:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case Enum _: return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        internal static void Write_cell(IXLCell cell, object value)
        {
            switch (value)
            {
                case string s: cell.SetValue(s); cell.DataType = XLDataType.Text; break;
                case double d: cell.SetValue(d); break;
                case bool b: cell.SetValue(b); break;
                case DateTime t: cell.SetValue(t); break;
                default: cell.SetValue(Convert.ToString(value, CultureInfo.InvariantCulture)); break;
            }
        }

        internal static object Read_cell(IXLCell cell)
        {
            if (cell.IsEmpty())
                return null;
            switch (cell.DataType)
            {
                case XLDataType.Number: return cell.GetDouble();
                case XLDataType.Boolean: return cell.GetBoolean();
                case XLDataType.DateTime: return cell.GetDateTime();
                case XLDataType.TimeSpan: return cell.GetTimeSpan().TotalDays;
                default:
                    string s = cell.GetString();
                    return s.Length == 0 ? null : s;
            }
        }
    }
}
