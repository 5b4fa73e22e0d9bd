using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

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

    public class Application
    {
        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        public int Hwnd { get; }
        public Workbooks Workbooks { get; }
        public Workbook ActiveWorkbook { get; }
        public void Quit()
        {
            throw new NotImplementedException();
        }
    }

    public class Workbooks
    {
        public Workbook Add(object Template)
        {
            throw new NotImplementedException();
        }
        public Workbook Open(string Filename)
        {
            throw new NotImplementedException();
        }
    }

    public class Workbook
    {
        public Sheets Worksheets { get; }
        public Sheets Sheets { get; }
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            throw new NotImplementedException();
        }
        public void Close(object SaveChanges)
        {
            throw new NotImplementedException();
        }
    }

    public class Sheets
    {
        public int Count { get; }
        public object this[object Index] { get { throw new NotImplementedException(); } }
        public object Add(object Before, object After, object Count, object Type)
        {
            throw new NotImplementedException();
        }
    }

    public class Worksheet
    {
        public int Index { get; }
        public string Name { get; set; }
        public bool DisplayRightToLeft { get; set; }
        public Range Cells { get; }
        public Range UsedRange { get; }
        public Range Range { get; }
        public void Activate()
        {
            throw new NotImplementedException();
        }
        public void Select(object Replace)
        {
            throw new NotImplementedException();
        }
    }

    public class Range
    {
        public int Row { get; }
        public int Column { get; }
        public int Count { get; }
        public Range Rows { get; }
        public Range Columns { get; }
        public Range Cells { get; }
        public dynamic this[object RowIndex, object ColumnIndex] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public Range SpecialCells(XlCellType Type, object Value)
        {
            throw new NotImplementedException();
        }
        public object get_Value(object RangeValueDataType)
        {
            throw new NotImplementedException();
        }
    }
}
