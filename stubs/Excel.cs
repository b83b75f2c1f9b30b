// Stand-in for Microsoft.Office.Interop.Excel: Excel is a host program (driven through COM) that can't run here, so
// these plain classes offer only the members that BLL's employee import (OrganizationalChart.cs) calls, and read the
// workbook's cells through the NuGet package ExcelDataReader (.xlsx and .xls). An ordinary assembly reference, so
// ApplicationClass needs no EmbedInteropTypes=false as the real interop assembly does.
//  - Workbooks.Open reads every sheet into memory and closes the file; Worksheets[n] is 1-based, as in Excel.
//  - Range.get_End moves as Excel's Ctrl+arrow does (to the end of a run of filled cells, else to the next filled
//    cell, else to the sheet's edge); get_Address gives an A1 address ($ where absolute, as asked);
//    Value2 is one cell's value, or a 1-based object[,] for more cells; dates come back as numbers, as in Excel.
//  - On Mono, ExcelDataReader's code pages (.xls) come from Mono's own I18N assemblies: nothing to register.
using System;
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlDirection { xlDown = -4121, xlToRight = -4161 }

    public enum XlReferenceStyle { xlA1 = 1 }

    public class ApplicationClass
    {
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; }
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            Workbook book = new Workbook();
            using (FileStream stream = File.OpenRead(Filename))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
                do
                {
                    Worksheet sheet = new Worksheet();
                    while (reader.Read())
                    {
                        object[] cells = new object[reader.FieldCount];
                        for (int i = 0; i < cells.Length; i++) cells[i] = reader.GetValue(i);
                        sheet.Rows.Add(cells);
                    }
                    book.Worksheets.List.Add(sheet);
                } while (reader.NextResult());
            return book;
        }

        public void Close() { }
    }

    public class Workbook
    {
        public Sheets Worksheets { get; } = new Sheets();
        public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
    }

    public class Sheets
    {
        internal readonly List<Worksheet> List = new List<Worksheet>();
        public object this[object Index] { get { return List[(int)Index - 1]; } }
    }

    public class Worksheet
    {
        internal readonly List<object[]> Rows = new List<object[]>();

        internal object Cell(int row, int column)
        {
            object value = row <= Rows.Count && column <= Rows[row - 1].Length ? Rows[row - 1][column - 1] : null;
            return value is DateTime ? ((DateTime)value).ToOADate() : value;
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            int[] first = Parse((string)Cell1), last = Cell2 is string ? Parse((string)Cell2) : first;
            return new Range(this, first[0], first[1], last[0], last[1]);
        }

        private static int[] Parse(string address)
        {
            int row = 0, column = 0;
            foreach (char ch in address.Replace("$", "").ToUpperInvariant())
                if (char.IsLetter(ch)) column = column * 26 + ch - 'A' + 1;
                else row = row * 10 + ch - '0';
            return new[] { row, column };
        }
    }

    public class Range
    {
        private readonly Worksheet sheet;
        private readonly int row1, column1, row2, column2;

        internal Range(Worksheet sheet, int row1, int column1, int row2, int column2)
        {
            this.sheet = sheet; this.row1 = row1; this.column1 = column1; this.row2 = row2; this.column2 = column2;
        }

        public Range get_End(XlDirection Direction)
        {
            int dr = Direction == XlDirection.xlDown ? 1 : 0, dc = 1 - dr, r = row1, c = column1;
            bool run = sheet.Cell(r, c) != null && sheet.Cell(r + dr, c + dc) != null;
            while (r + dr <= 1048576 && c + dc <= 16384)
            {
                r += dr; c += dc;
                if (run ? sheet.Cell(r + dr, c + dc) == null : sheet.Cell(r, c) != null) break;
            }
            return new Range(sheet, r, c, r, c);
        }

        public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle,
            object External, object RelativeTo)
        {
            string rowSign = false.Equals(RowAbsolute) ? "" : "$", columnSign = false.Equals(ColumnAbsolute) ? "" : "$";
            Func<int, int, string> cell = (r, c) =>
            {
                string letters = "";
                for (; c > 0; c = (c - 1) / 26) letters = (char)('A' + (c - 1) % 26) + letters;
                return columnSign + letters + rowSign + r;
            };
            return row1 == row2 && column1 == column2 ? cell(row1, column1) : cell(row1, column1) + ":" + cell(row2, column2);
        }

        public object Value2
        {
            get
            {
                if (row1 == row2 && column1 == column2) return sheet.Cell(row1, column1);
                object[,] values = (object[,])Array.CreateInstance(typeof(object),
                    new[] { row2 - row1 + 1, column2 - column1 + 1 }, new[] { 1, 1 });
                for (int r = row1; r <= row2; r++)
                    for (int c = column1; c <= column2; c++) values[r - row1 + 1, c - column1 + 1] = sheet.Cell(r, c);
                return values;
            }
        }
    }
}
