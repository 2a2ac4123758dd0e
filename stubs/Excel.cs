// Stand-in for Excel's interop (Microsoft.Office.Interop.Excel), with the members that
// Service.ExportExcel uses: the workbook is built and saved as a real .xls by NPOI.
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlWBATemplate { xlWBATWorksheet = -4167 }

    public enum XlSaveAsAccessMode { xlNoChange = 1 }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit() { }
    }

    public class Workbooks
    {
        /// <summary>
        /// xlWBATWorksheet: a workbook of one worksheet.
        /// </summary>
        public Workbook Add(object Template) => new Workbook();
    }

    public class Workbook
    {
        private readonly HSSFWorkbook book = new HSSFWorkbook();

        public Sheets Worksheets { get; }

        public Workbook() { Worksheets = new Sheets(book); book.CreateSheet("Sheet1"); }

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            using (var file = File.Create((string)Filename))
                book.Write(file);
        }
    }

    public class Sheets
    {
        private readonly IWorkbook book;

        internal Sheets(IWorkbook book) { this.book = book; }

        /// <summary>
        /// Counts from 1, as Excel does.
        /// </summary>
        public object this[object Index] => new Worksheet(book.GetSheetAt(Convert.ToInt32(Index) - 1));
    }

    public class Worksheet
    {
        public Range Cells { get; }

        internal Worksheet(ISheet sheet) { Cells = new Range(sheet, null); }
    }

    public class Range
    {
        private readonly ISheet sheet;
        private readonly ICell cell;

        internal Range(ISheet sheet, ICell cell) { this.sheet = sheet; this.cell = cell; }

        /// <summary>
        /// One cell, by row and column counted from 1; a value set is written as text.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get => new Range(sheet, Cell(RowIndex, ColumnIndex));
            set => Cell(RowIndex, ColumnIndex).SetCellValue(Convert.ToString(value));
        }

        public Interior Interior => new Interior(this);
        public Font Font => new Font(this);

        private ICell Cell(object RowIndex, object ColumnIndex)
        {
            int r = Convert.ToInt32(RowIndex) - 1, c = Convert.ToInt32(ColumnIndex) - 1;
            IRow row = sheet.GetRow(r) ?? sheet.CreateRow(r);
            return row.GetCell(c) ?? row.CreateCell(c);
        }

        /// <summary>
        /// Gives the cell a copy of its style with one change.
        /// </summary>
        internal void Restyle(Action<ICellStyle, IWorkbook> change)
        {
            ICellStyle style = sheet.Workbook.CreateCellStyle();
            style.CloneStyleFrom(cell.CellStyle);
            change(style, sheet.Workbook);
            cell.CellStyle = style;
        }
    }

    public class Interior
    {
        private readonly Range range;

        internal Interior(Range range) { this.range = range; }

        /// <summary>
        /// Excel's ColorIndex n is colour n + 7 of the .xls palette (15, grey, is 22).
        /// </summary>
        public object ColorIndex
        {
            set => range.Restyle((style, book) =>
            {
                style.FillForegroundColor = (short)(Convert.ToInt16(value) + 7);
                style.FillPattern = FillPattern.SolidForeground;
            });
        }
    }

    public class Font
    {
        private readonly Range range;

        internal Font(Range range) { this.range = range; }

        public object Bold
        {
            set => range.Restyle((style, book) =>
            {
                IFont font = book.CreateFont();
                font.IsBold = Convert.ToBoolean(value);
                style.SetFont(font);
            });
        }
    }
}
