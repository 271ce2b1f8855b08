// Stand-in for Excel's interop library (Microsoft.Office.Interop.Excel): only what GetSPInfo's
// SaveFileExcel calls. Excel does not run here; the workbook work is handed to ClosedXML, so what
// SaveAs and Save write is a real .xlsx file, and Open reads one back.
using System.Collections;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlSaveAsAccessMode { xlNoChange }

    public class Application
    {
        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            return new Workbook(new XLWorkbook(Filename), Filename);
        }

        /// <summary>A new workbook has one sheet, as Excel's does.</summary>
        public Workbook Add(object Template)
        {
            Workbook workbook = new Workbook(new XLWorkbook(), null);
            workbook.Sheets.Add(null, null, null, null);
            return workbook;
        }
    }

    public class Workbook
    {
        readonly XLWorkbook book;
        string path;

        internal Workbook(XLWorkbook book, string path)
        {
            this.book = book;
            this.path = path;
            Sheets = new Sheets(book);
        }

        public Sheets Sheets { get; }
        public Sheets Worksheets => Sheets;

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            path = (string)Filename;
            Save();
        }

        public void Save()
        {
            book.SaveAs(path);
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            book.Dispose();
        }
    }

    public class Sheets : IEnumerable
    {
        readonly XLWorkbook book;

        internal Sheets(XLWorkbook book)
        {
            this.book = book;
        }

        /// <summary>
        /// Excel puts a new sheet before the active one, and the new one becomes active; so here,
        /// where the sheet added last is the active one, a new sheet goes first.
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            int number = book.Worksheets.Count + 1;
            while (book.Worksheets.Contains("Sheet" + number))
                number++;
            return new Worksheet(book.Worksheets.Add("Sheet" + number, 1));
        }

        public object this[object Index] => new Worksheet(book.Worksheet((string)Index));

        /// <summary>Enumerates the sheets there were at the start, so a sheet may be deleted meanwhile.</summary>
        public IEnumerator GetEnumerator() => book.Worksheets.Select(sheet => new Worksheet(sheet)).ToList().GetEnumerator();
    }

    public class Worksheet
    {
        readonly IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public string Name
        {
            get { return sheet.Name; }
            set { sheet.Name = value; }
        }

        public Range Cells => new Range(sheet, false);
        public Range Columns => new Range(sheet, true);

        public void Delete()
        {
            sheet.Delete();
        }
    }

    /// <summary>A sheet's cells or columns, taken by [row, column] or [column, missing], or one cell or column of them.</summary>
    public class Range
    {
        readonly IXLWorksheet sheet;
        readonly bool columns;
        readonly IXLCell cell;
        readonly IXLColumn column;

        internal Range(IXLWorksheet sheet, bool columns)
        {
            this.sheet = sheet;
            this.columns = columns;
        }

        Range(IXLCell cell, IXLColumn column)
        {
            this.cell = cell;
            this.column = column;
        }

        public object this[object RowIndex, object ColumnIndex]
        {
            get { return columns ? new Range(null, sheet.Column((int)RowIndex)) : new Range(sheet.Cell((int)RowIndex, (int)ColumnIndex), null); }
            set { sheet.Cell((int)RowIndex, (int)ColumnIndex).Value = value; }
        }

        public double ColumnWidth
        {
            get { return column.Width; }
            set { column.Width = value; }
        }

        public int Orientation
        {
            get { return cell.Style.Alignment.TextRotation; }
            set { cell.Style.Alignment.TextRotation = value; }
        }
    }
}
