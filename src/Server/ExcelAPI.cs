using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using System.Linq;

namespace Server
{
    /// <summary>
    /// API for excel files API using Microsoft excel API.
    /// </summary>
    public class ExcelAPI
    {
        /// <summary>
        /// Excel app object
        /// </summary>
        private static Excel.Application excel_app;
        /// <summary>
        /// excel workbook object
        /// </summary>
        private static Excel.Workbook excel_workbook;
        /// <summary>
        /// excel worksheet object
        /// </summary>
        private static Excel.Worksheet excel_worksheet;
        /// <summary>
        /// excel worksheet object 
        /// </summary>
        private static Excel.Worksheet excel_worksheet_focus;
        /// <summary>
        /// excel range object
        /// </summary>
        private static Excel.Range excel_Range;

        /// <summary>
        /// Get process GetWindowThreadProcessId
        /// </summary>
        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        /// <summary>
        /// Creates an intsnace of the excel app and create internally a default sheet name
        /// </summary>
        /// <param name="default_sheet_name">The default sheet name</param>
        /// <returns>Returns the sheet number</returns>
        public int Create_excel_application(string default_sheet_name = "sheet1")
        {
            try
            {
                excel_app = new Excel.Application();
                excel_app.Visible = false;
                excel_workbook = excel_app.Workbooks.Add(Type.Missing);

                excel_worksheet = (Excel.Worksheet)excel_workbook.Worksheets[excel_workbook.Worksheets.Count];
                excel_worksheet.Activate();
                excel_worksheet.DisplayRightToLeft = false;
                excel_worksheet.Name = default_sheet_name;

                return ((Excel.Worksheet)excel_workbook.Worksheets[excel_workbook.Worksheets.Count]).Index;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Adds a new sheet
        /// </summary>
        /// <param name="sheet_name">The name of the new tabel</param>
        /// <returns>Returns the sheet number</returns>
        public int Create_new_sheet(string sheet_name = "sheet1")
        {
            try
            {
                excel_worksheet = (Excel.Worksheet)excel_workbook.Worksheets.Add(Type.Missing,
                                                                                   excel_workbook.Sheets[excel_workbook.Worksheets.Count],
                                                                                   Type.Missing,
                                                                                   Type.Missing);

                excel_worksheet = (Excel.Worksheet)excel_workbook.Worksheets[excel_workbook.Worksheets.Count];
                excel_worksheet.Activate();
                excel_worksheet.DisplayRightToLeft = false;
                excel_worksheet.Name = sheet_name;

                return ((Excel.Worksheet)excel_workbook.Worksheets[excel_workbook.Worksheets.Count]).Index;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Adds a new row to the table
        /// </summary>
        /// <param name="sheet_number">The sheet name</param>
        /// <param name="data_row">The data we want to add</param>
        /// <param name="vertical_adding">To add the row vertically or horisntally</param>
        /// <param name="shift">A shift from the first cell</param>
        public bool Add_row(int sheet_number, List<string> data_row, bool vertical_adding = true, int shift = 0)
        {
            try
            {
                excel_worksheet = (Excel.Worksheet)excel_workbook.Worksheets[sheet_number];
                excel_worksheet.Activate();
                excel_worksheet.DisplayRightToLeft = false;

                //Gets the information regarding the current fields
                Excel.Range last_cell = excel_worksheet.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing);
                Excel.Range all_data_range = excel_worksheet.UsedRange;

                //For empty sheets
                int last_row_not_empty_cell = ((object[,])all_data_range.get_Value(Type.Missing) == null) ? 1 : last_cell.Row + 1;

                for (int i = 0; i < data_row.Count(); i++)
                {
                    //Vertically adding the data
                    excel_worksheet.Cells[last_row_not_empty_cell, (i + 1)] = data_row[i];
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Adds a table to the workbook
        /// </summary>
        /// <param name="data_table">The information</param>
        /// <param name="sheet_number">5The sheet number</param>
        /// <param name="sheet_name">The name of the workbook</param>
        /// <param name="vertical_adding">To add the row vertically or horisntally</param>
        /// <param name="shift">A shift from the first cell</param>
        public bool Add_table(DataTable data_table, int sheet_number = 1, string sheet_name = "sheet", bool vertical_adding = true, int shift = 0)
        {
            try
            {
                excel_app.Visible = false;

                if (sheet_number > excel_workbook.Sheets.Count)
                {
                    while (!(sheet_number == excel_workbook.Sheets.Count))
                    {
                        excel_worksheet = (Excel.Worksheet)excel_workbook.Worksheets.Add(Type.Missing,
                                                                                                Type.Missing,
                                                                                                Type.Missing,
                                                                                                Type.Missing);
                    }
                }

                if (sheet_name.Contains(":"))
                    sheet_name = sheet_name.Replace(":", string.Empty); //Can't contain ':'
                if (sheet_name.Contains("/"))
                    sheet_name = sheet_name.Replace("/", "2"); //Can't contain '/'

                excel_worksheet_focus = (Excel.Worksheet)excel_workbook.Worksheets[sheet_number];
                excel_worksheet_focus.Activate();
                excel_worksheet_focus.DisplayRightToLeft = false;
                excel_worksheet_focus.Name = sheet_name;
                //Get the last used cell in the data table (show nice when the shift is used)

                Excel.Range last = excel_worksheet_focus.Cells.SpecialCells(Excel.XlCellType.xlCellTypeLastCell, Type.Missing);
                Excel.Range range = (Excel.Range)excel_worksheet_focus.Range["A1", last];

                int last_row = last.Row;
                int last_column = last.Column;

                this.Insert_table_to_excel(data_table, last_row, last_column, shift, vertical_adding);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Insert a DataTable to an excel file
        /// </summary>
        /// <param name="data_table">The data</param>
        /// <param name="last_row">Last row index</param>
        /// <param name="last_column">Last column index</param>
        /// <param name="shift">shift</param>
        /// <param name="vertical_adding">To add the row vertically or horisntally</param>
        private bool Insert_table_to_excel(DataTable data_table, int last_row, int last_column, int shift, bool vertical_adding)
        {
            if (last_row != 1)
                shift += 1;

            int row_index, column_index;

            if (vertical_adding)
            {
                row_index = (last_row + shift);
                column_index = 1;
            }
            else
            {
                column_index = (last_column + shift);
                row_index = 1;
            }

            foreach (DataColumn c in data_table.Columns)
            {
                excel_worksheet_focus.Cells[row_index, column_index] = c.ColumnName;
                column_index++;
            }
            //Plus one for the Column name
            if (vertical_adding)
            {
                row_index++;
                column_index = 1;
            }
            else
            {
                column_index = (last_column + shift);
                row_index++;
            }

            for (int i = 0; i < data_table.Rows.Count; i++)
            {
                foreach (var item in data_table.Rows[i].ItemArray)
                {
                    excel_worksheet_focus.Cells[row_index, column_index] = item;
                    column_index++;
                }
                //Go back to bottom
                if (vertical_adding)
                    column_index = 1;
                else
                    column_index = (last_column + shift);

                row_index++;
            }

            return true;
        }

        /// <summary>
        /// Saves the Excle workbook to a file
        /// </summary>
        /// <param name="file_path">File path</param>
        /// <param name="file_name">File name</param>
        /// <param name="override_file">Overide existing file or to make a new one</param>
        public bool Save_excel(string file_path = "", string file_name = "debug file 1", bool override_file = true)
        {
            try
            {
                if (file_path == string.Empty)
                    file_path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                if (!file_name.EndsWith(".xlsx"))
                    file_name += ".xlsx";

                excel_app.DisplayAlerts = false;

                if ((System.IO.File.Exists($@"{file_path}\{file_name}") & !override_file))
                {
                    if (!char.IsDigit(file_name, file_name.Length - 6))
                        file_name = file_name.Insert(file_name.Length - 5, "0");
                    int current_file_name = Int32.Parse(file_name.Substring((file_name.Length - 6), 1)) + 1;

                    file_name = $"{file_name.Remove(file_name.Length - 6, 6)}{current_file_name.ToString()}.xlsx";
                }

                excel_worksheet_focus = (Excel.Worksheet)excel_workbook.Worksheets[excel_workbook.Worksheets.Count];

                Excel.Range range = (Excel.Range)excel_worksheet_focus.Range["A1", "A1"];

                ((Excel.Worksheet)excel_app.ActiveWorkbook.Sheets[excel_worksheet_focus.Name]).Select(Type.Missing);
                excel_workbook.SaveAs($@"{file_path}\{file_name}", Excel.XlFileFormat.xlOpenXMLWorkbook,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Excel.XlSaveAsAccessMode.xlExclusive,
                                            Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                                            Type.Missing);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets a sheet and returns it as a table
        /// </summary>
        /// <param name="file_path">file path</param>
        /// <param name="sheet_name">Sheet name</param>
        /// <returns>Returns the sheet data table</returns>
        public DataTable Get_sheet_data_to_data_table(string file_path, string sheet_name)
        {
            DataTable table = new DataTable();
            excel_workbook = excel_app.Workbooks.Open(file_path);

            excel_worksheet = (Excel.Worksheet)excel_workbook.Worksheets[sheet_name];
            excel_Range = excel_worksheet.UsedRange;

            DataRow dataRow = null;

            for (int row_count = 1; row_count <= excel_Range.Rows.Count; row_count++)
            {
                if (!(row_count == 1))
                    dataRow = table.NewRow();

                for (int column_count = 1; column_count <= excel_Range.Columns.Count; column_count++)
                {
                    if (row_count == 1)
                    {
                        table.Columns.Add(Convert.ToString((object)excel_Range.Cells[1, column_count].value));
                    }
                    else
                    {
                        dataRow[column_count - 1] = excel_Range.Cells[row_count, column_count].value;
                    }
                }

                if (dataRow != null)
                    table.Rows.Add(dataRow);
            }

            return table;
        }

        /// <summary>
        /// Release excel app
        /// </summary>
        /// <returns>Returns if the correctly acted</returns>
        public bool Release_excel()
        {
            uint processId = 0;
            try
            {
                GetWindowThreadProcessId(new IntPtr(excel_app.Hwnd), out processId);

                excel_workbook.Close(false);
                excel_app.Quit();

                Process[] excelProcess = Process.GetProcessesByName("Excel");

                foreach (Process proc in excelProcess)
                {
                    if (proc.Id == processId)
                    {
                        try
                        {
                            proc.Kill();
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
    }
}
