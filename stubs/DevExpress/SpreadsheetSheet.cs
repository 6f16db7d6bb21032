// Stand-in for the written side of the DevExpress spreadsheet (DevExpress.XtraSpreadsheet
// SpreadsheetControl showing and saving a worksheet; DevExpress.Spreadsheet cells with values,
// fonts, alignment, number formats and borders, columns, sort fields, the page view and print
// options), which cannot be had here. The control paints the cells itself and pages them for
// DevExpress.XtraPrinting's stand-in; SaveDocument writes an .xlsx through ClosedXML.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;

namespace DevExpress.XtraSpreadsheet
{
    public class SpreadsheetPrintOptions
    {
        /// <summary>
        /// Nothing in this stub reads this flag, so no margin warning is ever shown, unlike
        /// DevExpress, where it decides whether a warning appears when the margins fall outside the
        /// printable area.
        /// </summary>
        public bool ShowMarginsWarning { get; set; } = true;
    }

    public class SpreadsheetControlOptions
    {
        public SpreadsheetPrintOptions Print { get; } = new SpreadsheetPrintOptions();
    }

    public partial class SpreadsheetControl
    {
        private int _UpdateCount = 0;

        public SpreadsheetControlOptions Options { get; } = new SpreadsheetControlOptions();

        public SpreadsheetControl()
        {
            DoubleBuffered = true;
            AutoScroll = true;
            BackColor = Color.White;
        }

        /// <summary>
        /// An empty worksheet in place of the one shown.
        /// </summary>
        public void CreateNewDocument()
        {
            ActiveWorksheet = new DevExpress.Spreadsheet.Worksheet(new List<object[]>());
            RefreshSheet();
        }

        public void BeginUpdate()
        {
            _UpdateCount++;
        }

        public void EndUpdate()
        {
            if (_UpdateCount > 0) _UpdateCount--;
            RefreshSheet();
        }

        private void RefreshSheet()
        {
            if (_UpdateCount > 0) return;
            SizeF _Size = ActiveWorksheet.GetSheetSize();
            AutoScrollMinSize = new Size((int)_Size.Width + 1, (int)_Size.Height + 1);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_UpdateCount > 0) return;
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            ActiveWorksheet.Draw(e.Graphics, 0, ActiveWorksheet.GetRowCount() - 1, true);
        }

        /// <summary>
        /// Saves the worksheet as an .xlsx: values, fonts, alignment, number formats, borders,
        /// merged cells, column widths, hidden columns and the page setup.
        /// </summary>
        public void SaveDocument(string pFile)
        {
            using (XLWorkbook _Book = new XLWorkbook())
            {
                // The workbook is always written as .xlsx with one sheet named Sheet1, whatever
                // extension pFile has; DevExpress picks the file format from the extension.
                ActiveWorksheet.Save(_Book.Worksheets.Add("Sheet1"));
                _Book.SaveAs(pFile);
            }
        }

        /// <summary>
        /// Draws the page that starts at pFirstRow and pFirstColumn: the rows that fit the height of
        /// pBounds and, scaled to its width when the sheet is fitted to the width, all columns, else
        /// the whole columns that fit it. Moves both to the next page, down and then over, and
        /// gives false when this was the last page.
        /// </summary>
        internal bool DrawPage(Graphics pGraphics, RectangleF pBounds, ref int pFirstRow, ref int pFirstColumn)
        {
            DevExpress.Spreadsheet.Worksheet _Sheet = ActiveWorksheet;
            SizeF _Size = _Sheet.GetSheetSize();
            // Fitting here only scales the sheet down to one page width: FitToWidth and
            // FitToHeight count only as zero or not, and rows still run on over as many pages as
            // they need, unlike DevExpress, which fits the sheet to the page counts asked for.
            bool _Fitted = _Sheet.PrintOptions.FitToWidth > 0 || _Sheet.PrintOptions.FitToPage;
            float _Scale = _Fitted ? Math.Min(1f, pBounds.Width / Math.Max(1f, _Size.Width)) : 1f;
            int _LastRow = pFirstRow;
            float _Height = 0;
            int _RowCount = _Sheet.GetRowCount();
            while (_LastRow < _RowCount && (_Height + _Sheet.GetRowHeight(_LastRow)) * _Scale <= pBounds.Height)
            {
                _Height += _Sheet.GetRowHeight(_LastRow);
                _LastRow++;
            }
            if (_LastRow == pFirstRow && _LastRow < _RowCount) _LastRow++;
            int _ColumnCount = _Sheet.GetColumnCount();
            int _LastColumn = _Fitted ? _ColumnCount : pFirstColumn;
            float _Width = 0;
            while (_LastColumn < _ColumnCount && _Width + _Sheet.GetColumnWidth(_LastColumn) <= pBounds.Width)
            {
                _Width += _Sheet.GetColumnWidth(_LastColumn);
                _LastColumn++;
            }
            if (_LastColumn == pFirstColumn && _LastColumn < _ColumnCount) _Width = _Sheet.GetColumnWidth(_LastColumn++);
            float _Left = 0;
            for (int c = 0; c < pFirstColumn; c++) _Left += _Sheet.GetColumnWidth(c);
            System.Drawing.Drawing2D.GraphicsState _State = pGraphics.Save();
            pGraphics.TranslateTransform(pBounds.Left, pBounds.Top);
            pGraphics.ScaleTransform(_Scale, _Scale);
            if (!_Fitted) pGraphics.IntersectClip(new RectangleF(0, 0, _Width + 1, _Height + 1));
            float _Top = _Sheet.GetRowTop(pFirstRow);
            pGraphics.TranslateTransform(-_Left, -_Top);
            _Sheet.Draw(pGraphics, pFirstRow, _LastRow - 1, _Sheet.PrintOptions.PrintGridlines);
            pGraphics.Restore(_State);
            pFirstRow = _LastRow < _RowCount ? _LastRow : 0;
            if (_LastRow >= _RowCount) pFirstColumn = _LastColumn;
            return _LastRow < _RowCount || _LastColumn < _ColumnCount;
        }
    }
}

namespace DevExpress.Spreadsheet
{
    /// <summary>
    /// Only these three line styles exist in this stub; DevExpress also has dashed, dotted, double,
    /// thick and other border styles.
    /// </summary>
    public enum BorderLineStyle
    {
        None,
        Thin,
        Medium
    }

    public enum PageOrientation
    {
        Default,
        Portrait,
        Landscape
    }

    /// <summary>
    /// DevExpress also has Fill, Justify, CenterContinuous and Distributed; this stub has only
    /// these four.
    /// </summary>
    public enum SpreadsheetHorizontalAlignment
    {
        General,
        Left,
        Center,
        Right
    }

    /// <summary>
    /// Sorts rows by the column ColumnOffset places from the sorted block's first column.
    /// </summary>
    public class SortField
    {
        public int ColumnOffset { get; set; }
        public bool Ascending { get; set; } = true;
    }

    public class Border
    {
        public BorderLineStyle LineStyle { get; set; } = BorderLineStyle.None;
        public Color Color { get; set; } = Color.Black;
    }

    public class Borders
    {
        public Border LeftBorder { get; } = new Border();
        public Border TopBorder { get; } = new Border();
        public Border RightBorder { get; } = new Border();
        public Border BottomBorder { get; } = new Border();
    }

    /// <summary>
    /// Only Bold and Size are kept here, and every cell is drawn in the system font family; a
    /// DevExpress font also carries its name, colour, italic and underline.
    /// </summary>
    public class SpreadsheetFont
    {
        public bool Bold { get; set; }
        public float Size { get; set; } = 11f;
    }

    public class Alignment
    {
        /// <summary>
        /// Only the horizontal alignment is kept, and drawn text is always one line centred
        /// vertically; the DevExpress alignment also has vertical alignment, wrapping, indent and
        /// rotation.
        /// </summary>
        public SpreadsheetHorizontalAlignment Horizontal { get; set; } = SpreadsheetHorizontalAlignment.General;
    }

    /// <summary>
    /// The look of one cell.
    /// </summary>
    internal class CellFormat
    {
        public SpreadsheetFont Font = new SpreadsheetFont();
        public Alignment Alignment = new Alignment();
        public Borders Borders = new Borders();
        public string NumberFormat = "";
    }

    public class Margins
    {
        public float Left { get; set; } = 70;
        public float Right { get; set; } = 70;
        public float Top { get; set; } = 75;
        public float Bottom { get; set; } = 75;
    }

    /// <summary>
    /// The page of the worksheet; margins in hundredths of an inch.
    /// </summary>
    public class WorksheetView
    {
        public PageOrientation Orientation { get; set; } = PageOrientation.Default;
        public PaperKind PaperKind { get; set; } = PaperKind.A4;
        public Margins Margins { get; } = new Margins();
    }

    /// <summary>
    /// FitToWidth and FitToHeight are page counts (0: as many as needed).
    /// </summary>
    public class WorksheetPrintOptions
    {
        public int FitToWidth { get; set; } = 0;
        public int FitToHeight { get; set; } = 0;
        public bool FitToPage { get; set; } = false;
        public bool PrintGridlines { get; set; } = false;
    }

    /// <summary>
    /// A column; Width in pixels.
    /// </summary>
    public class Column
    {
        public float Width { get; set; } = 64f;
        public bool Visible { get; set; } = true;
    }

    public class ColumnCollection
    {
        private readonly Worksheet _Sheet;
        private readonly Dictionary<int, Column> _Columns = new Dictionary<int, Column>();

        internal ColumnCollection(Worksheet pSheet)
        {
            _Sheet = pSheet;
        }

        public Column this[int pIndex]
        {
            get
            {
                Column _Column;
                if (!_Columns.TryGetValue(pIndex, out _Column)) _Columns[pIndex] = _Column = new Column();
                return _Column;
            }
        }

        /// <summary>
        /// Widens or narrows each column from pFirst to pLast to its widest text.
        /// </summary>
        public void AutoFit(int pFirst, int pLast)
        {
            using (Bitmap _Bitmap = new Bitmap(1, 1))
            using (Graphics _Graphics = Graphics.FromImage(_Bitmap))
            {
                for (int c = pFirst; c <= pLast; c++)
                {
                    float _Width = 20f;
                    for (int r = 0; r < _Sheet.GetRowCount(); r++)
                    {
                        string _Text = _Sheet.GetText(r, c);
                        if (_Text == "" || _Sheet.IsMerged(r, c)) continue;
                        using (Font _Font = _Sheet.GetFont(r, c))
                        {
                            _Width = Math.Max(_Width, _Graphics.MeasureString(_Text, _Font).Width + 18f);
                        }
                    }
                    this[c].Width = _Width;
                }
            }
        }
    }

    public partial class Worksheet
    {
        private const float DefaultRowHeight = 22f;
        private readonly Dictionary<Tuple<int, int>, CellFormat> _Formats = new Dictionary<Tuple<int, int>, CellFormat>();
        private readonly Dictionary<int, Borders> _RowBorders = new Dictionary<int, Borders>();
        private readonly List<Rectangle> _Merged = new List<Rectangle>();
        private ColumnCollection _Columns;
        private int _FormatRows = 0;
        private int _FormatColumns = 0;

        public WorksheetView ActiveView { get; } = new WorksheetView();
        public WorksheetPrintOptions PrintOptions { get; } = new WorksheetPrintOptions();

        public ColumnCollection Columns
        {
            get { return _Columns ?? (_Columns = new ColumnCollection(this)); }
        }

        public Cell this[int pRow, int pColumn]
        {
            get { return new Cell(this, pRow, pColumn); }
        }

        /// <summary>
        /// Empties the cells: values, formats, row borders and merged cells; the columns stay.
        /// </summary>
        internal void ClearCells()
        {
            Rows.Clear();
            _Formats.Clear();
            _RowBorders.Clear();
            _Merged.Clear();
            _FormatRows = 0;
            _FormatColumns = 0;
        }

        /// <summary>
        /// Joins the cells of a row from pFirstColumn to pLastColumn into one that shows the first
        /// cell's value.
        /// </summary>
        internal void MergeCells(int pRow, int pFirstColumn, int pLastColumn)
        {
            _Merged.Add(new Rectangle(pFirstColumn, pRow, pLastColumn - pFirstColumn + 1, 1));
        }

        internal bool IsMerged(int pRow, int pColumn)
        {
            return _Merged.Any(_Range => _Range.Contains(pColumn, pRow));
        }

        internal object GetValue(int pRow, int pColumn)
        {
            return Rows.GetValue(pRow, pColumn);
        }

        internal void SetValue(int pRow, int pColumn, object pValue)
        {
            Rows.SetValue(pRow, pColumn, pValue);
        }

        internal CellFormat GetFormat(int pRow, int pColumn, bool pCreate)
        {
            CellFormat _Format;
            Tuple<int, int> _Key = Tuple.Create(pRow, pColumn);
            if (!_Formats.TryGetValue(_Key, out _Format))
            {
                _Format = new CellFormat();
                if (pCreate)
                {
                    _Formats[_Key] = _Format;
                    _FormatRows = Math.Max(_FormatRows, pRow + 1);
                    _FormatColumns = Math.Max(_FormatColumns, pColumn + 1);
                }
            }
            return _Format;
        }

        internal Borders GetRowBorders(int pRow)
        {
            Borders _Borders;
            if (!_RowBorders.TryGetValue(pRow, out _Borders)) _RowBorders[pRow] = _Borders = new Borders();
            return _Borders;
        }

        /// <summary>
        /// The number of rows in use: written or formatted.
        /// </summary>
        internal int GetRowCount()
        {
            return Math.Max(Rows.Count, _FormatRows);
        }

        internal int GetColumnCount()
        {
            return Math.Max(Rows.Width, _FormatColumns);
        }

        /// <summary>
        /// The value as the cell shows it, in its number format.
        /// </summary>
        internal string GetText(int pRow, int pColumn)
        {
            object _Value = GetValue(pRow, pColumn);
            if (_Value == null || _Value is DBNull) return "";
            string _Format = GetFormat(pRow, pColumn, false).NumberFormat;
            if (_Format != "" && _Value is DateTime) return ((DateTime)_Value).ToString(_Format.Replace("mm", "MM"), CultureInfo.CurrentCulture);
            if (_Format != "" && _Value is double) return ((double)_Value).ToString(_Format, CultureInfo.CurrentCulture);
            return Convert.ToString(_Value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The cell's font in the system's font family; sizes are in points of a sheet at 80 %.
        /// </summary>
        internal Font GetFont(int pRow, int pColumn)
        {
            SpreadsheetFont _Font = GetFormat(pRow, pColumn, false).Font;
            return new Font(SystemFonts.DefaultFont.FontFamily, _Font.Size * 0.8f, _Font.Bold ? FontStyle.Bold : FontStyle.Regular);
        }

        internal float GetColumnWidth(int pColumn)
        {
            return Columns[pColumn].Visible ? Columns[pColumn].Width : 0f;
        }

        internal float GetRowHeight(int pRow)
        {
            float _Height = DefaultRowHeight;
            for (int c = 0; c < _FormatColumns; c++) _Height = Math.Max(_Height, GetFormat(pRow, c, false).Font.Size * 2f);
            return _Height;
        }

        internal float GetRowTop(int pRow)
        {
            float _Top = 0;
            for (int r = 0; r < pRow; r++) _Top += GetRowHeight(r);
            return _Top;
        }

        internal SizeF GetSheetSize()
        {
            float _Width = 0;
            for (int c = 0; c < GetColumnCount(); c++) _Width += GetColumnWidth(c);
            return new SizeF(_Width, GetRowTop(GetRowCount()));
        }

        /// <summary>
        /// Draws rows pFirstRow to pLastRow at their places on the sheet: text, then grid lines
        /// when asked, then the borders. A left-aligned text runs on over empty cells to its right.
        /// </summary>
        internal void Draw(Graphics pGraphics, int pFirstRow, int pLastRow, bool pGridlines)
        {
            int _ColumnCount = GetColumnCount();
            float[] _Left = new float[_ColumnCount + 1];
            for (int c = 0; c < _ColumnCount; c++) _Left[c + 1] = _Left[c] + GetColumnWidth(c);
            float _Top = GetRowTop(pFirstRow);
            using (Pen _GridPen = new Pen(Color.Gainsboro))
            {
                for (int r = pFirstRow; r <= pLastRow; r++)
                {
                    float _Height = GetRowHeight(r);
                    for (int c = 0; c < _ColumnCount; c++)
                    {
                        if (GetColumnWidth(c) <= 0) continue;
                        RectangleF _Cell = new RectangleF(_Left[c], _Top, GetColumnWidth(c), _Height);
                        Rectangle _Merge = _Merged.FirstOrDefault(_Range => _Range.Contains(c, r));
                        if (_Merge.Width > 0 && _Merge.X != c) continue;
                        if (_Merge.Width > 0) _Cell.Width = _Left[Math.Min(_Merge.Right, _ColumnCount)] - _Left[c];
                        if (pGridlines) pGraphics.DrawRectangle(_GridPen, _Cell.X, _Cell.Y, _Cell.Width, _Cell.Height);
                        DrawText(pGraphics, r, c, _Cell, _Left);
                    }
                    for (int c = 0; c < _ColumnCount; c++)
                    {
                        if (GetColumnWidth(c) <= 0) continue;
                        Borders _Borders = GetFormat(r, c, false).Borders;
                        Border _Bottom = _Borders.BottomBorder.LineStyle != BorderLineStyle.None || !_RowBorders.ContainsKey(r) ? _Borders.BottomBorder : _RowBorders[r].BottomBorder;
                        DrawLine(pGraphics, _Borders.LeftBorder, _Left[c], _Top, _Left[c], _Top + _Height);
                        DrawLine(pGraphics, _Borders.TopBorder, _Left[c], _Top, _Left[c + 1], _Top);
                        DrawLine(pGraphics, _Borders.RightBorder, _Left[c + 1], _Top, _Left[c + 1], _Top + _Height);
                        DrawLine(pGraphics, _Bottom, _Left[c], _Top + _Height, _Left[c + 1], _Top + _Height);
                    }
                    _Top += _Height;
                }
            }
        }

        private void DrawText(Graphics pGraphics, int pRow, int pColumn, RectangleF pCell, float[] pLeft)
        {
            string _Text = GetText(pRow, pColumn);
            if (_Text == "") return;
            object _Value = GetValue(pRow, pColumn);
            SpreadsheetHorizontalAlignment _Align = GetFormat(pRow, pColumn, false).Alignment.Horizontal;
            if (_Align == SpreadsheetHorizontalAlignment.General) _Align = _Value is string ? SpreadsheetHorizontalAlignment.Left : SpreadsheetHorizontalAlignment.Right;
            Rectangle _Merge = _Merged.FirstOrDefault(_Range => _Range.Contains(pColumn, pRow));
            int _LastColumn = pColumn;
            if (_Merge.Width > 0) _LastColumn = Math.Min(_Merge.Right, pLeft.Length - 1) - 1;
            if (_Align == SpreadsheetHorizontalAlignment.Left)
            {
                while (_LastColumn + 1 < pLeft.Length - 1 && GetText(pRow, _LastColumn + 1) == "") _LastColumn++;
            }
            RectangleF _Bounds = new RectangleF(pCell.X + 3, pCell.Y, pLeft[_LastColumn + 1] - pCell.X - 8, pCell.Height);
            using (Font _Font = GetFont(pRow, pColumn))
            using (StringFormat _Format = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.None })
            {
                _Format.Alignment = _Align == SpreadsheetHorizontalAlignment.Center ? StringAlignment.Center : _Align == SpreadsheetHorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Near;
                pGraphics.DrawString(_Text, _Font, Brushes.Black, _Bounds, _Format);
            }
        }

        private static void DrawLine(Graphics pGraphics, Border pBorder, float pX1, float pY1, float pX2, float pY2)
        {
            if (pBorder.LineStyle == BorderLineStyle.None) return;
            using (Pen _Pen = new Pen(pBorder.Color, pBorder.LineStyle == BorderLineStyle.Medium ? 2f : 1f))
            {
                pGraphics.DrawLine(_Pen, pX1, pY1, pX2, pY2);
            }
        }

        internal void Save(IXLWorksheet pSheet)
        {
            for (int r = 0; r < GetRowCount(); r++)
            {
                for (int c = 0; c < GetColumnCount(); c++)
                {
                    IXLCell _Cell = pSheet.Cell(r + 1, c + 1);
                    object _Value = GetValue(r, c);
                    if (_Value is double) _Cell.SetValue((double)_Value);
                    else if (_Value is DateTime) _Cell.SetValue((DateTime)_Value);
                    else if (_Value is bool) _Cell.SetValue((bool)_Value);
                    else if (_Value != null && !(_Value is DBNull))
                    {
                        _Cell.SetValue(Convert.ToString(_Value, CultureInfo.CurrentCulture));
                        _Cell.DataType = XLDataType.Text;
                    }
                    CellFormat _Format = GetFormat(r, c, false);
                    if (_Format.NumberFormat != "") _Cell.Style.NumberFormat.Format = _Format.NumberFormat;
                    _Cell.Style.Font.Bold = _Format.Font.Bold;
                    _Cell.Style.Font.FontSize = _Format.Font.Size;
                    switch (_Format.Alignment.Horizontal)
                    {
                        case SpreadsheetHorizontalAlignment.Left: _Cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Left; break;
                        case SpreadsheetHorizontalAlignment.Center: _Cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center; break;
                        case SpreadsheetHorizontalAlignment.Right: _Cell.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Right; break;
                    }
                    Border _Bottom = _Format.Borders.BottomBorder.LineStyle != BorderLineStyle.None || !_RowBorders.ContainsKey(r) ? _Format.Borders.BottomBorder : _RowBorders[r].BottomBorder;
                    _Cell.Style.Border.LeftBorder = ToXL(_Format.Borders.LeftBorder);
                    _Cell.Style.Border.TopBorder = ToXL(_Format.Borders.TopBorder);
                    _Cell.Style.Border.RightBorder = ToXL(_Format.Borders.RightBorder);
                    _Cell.Style.Border.BottomBorder = ToXL(_Bottom);
                }
            }
            foreach (Rectangle _Range in _Merged) pSheet.Range(_Range.Y + 1, _Range.X + 1, _Range.Y + 1, _Range.Right).Merge();
            for (int c = 0; c < GetColumnCount(); c++)
            {
                pSheet.Column(c + 1).Width = Columns[c].Width / 7.0;
                if (!Columns[c].Visible) pSheet.Column(c + 1).Hide();
            }
            // Any paper other than A4 is saved as Letter here, whereas DevExpress saves the paper
            // kind that was chosen.
            pSheet.PageSetup.PaperSize = ActiveView.PaperKind == PaperKind.A4 ? XLPaperSize.A4Paper : XLPaperSize.LetterPaper;
            if (ActiveView.Orientation == PageOrientation.Landscape) pSheet.PageSetup.PageOrientation = XLPageOrientation.Landscape;
            pSheet.PageSetup.Margins.Left = ActiveView.Margins.Left / 100.0;
            pSheet.PageSetup.Margins.Right = ActiveView.Margins.Right / 100.0;
            pSheet.PageSetup.Margins.Top = ActiveView.Margins.Top / 100.0;
            pSheet.PageSetup.Margins.Bottom = ActiveView.Margins.Bottom / 100.0;
            if (PrintOptions.FitToPage || PrintOptions.FitToWidth > 0) pSheet.PageSetup.FitToPages(PrintOptions.FitToWidth, PrintOptions.FitToHeight);
            pSheet.PageSetup.ShowGridlines = PrintOptions.PrintGridlines;
        }

        private static XLBorderStyleValues ToXL(Border pBorder)
        {
            return pBorder.LineStyle == BorderLineStyle.Medium ? XLBorderStyleValues.Medium : pBorder.LineStyle == BorderLineStyle.Thin ? XLBorderStyleValues.Thin : XLBorderStyleValues.None;
        }
    }

    public partial class RowCollection
    {
        internal Worksheet Sheet;

        internal void Clear()
        {
            _Rows.Clear();
        }

        internal int Count
        {
            get { return _Rows.Count; }
        }

        internal int Width
        {
            get { return _Rows.Count == 0 ? 0 : _Rows.Max(_Row => _Row.Length); }
        }

        internal object GetValue(int pRow, int pColumn)
        {
            return pRow < _Rows.Count && pColumn < _Rows[pRow].Length ? _Rows[pRow][pColumn] : null;
        }

        internal void SetValue(int pRow, int pColumn, object pValue)
        {
            while (_Rows.Count <= pRow) _Rows.Add(new object[0]);
            if (_Rows[pRow].Length <= pColumn)
            {
                object[] _Row = _Rows[pRow];
                Array.Resize(ref _Row, pColumn + 1);
                _Rows[pRow] = _Row;
            }
            _Rows[pRow][pColumn] = pValue;
        }
    }

    public partial class Row
    {
        internal Worksheet Sheet;
        internal int Index;

        /// <summary>
        /// The borders of the whole row; a cell's own border goes first.
        /// </summary>
        public Borders Borders
        {
            // These borders are kept apart from the cells, and only their bottom border is drawn
            // and saved, and only under cells without a bottom border of their own; DevExpress
            // applies row borders to the cells of the row.
            get { return Sheet.GetRowBorders(Index); }
        }
    }

    public partial class Range
    {
        private readonly Worksheet _Sheet;

        public int RowIndex { get; private set; }
        public int ColumnIndex { get; private set; }

        internal Range(Worksheet pSheet, int pRow, int pColumn) : this(pSheet.GetValue(pRow, pColumn))
        {
            _Sheet = pSheet;
            RowIndex = pRow;
            ColumnIndex = pColumn;
        }

        private CellFormat _Format
        {
            get { return _Sheet.GetFormat(RowIndex, ColumnIndex, true); }
        }

        /// <summary>
        /// Numbers are kept as double, dates as DateTime and anything else as text.
        /// </summary>
        public void SetValue(object pValue)
        {
            object _Value = pValue is DBNull ? null : pValue;
            if (_Value is decimal || _Value is int || _Value is long || _Value is float) _Value = Convert.ToDouble(_Value);
            else if (_Value != null && !(_Value is double) && !(_Value is DateTime) && !(_Value is bool)) _Value = Convert.ToString(_Value, CultureInfo.CurrentCulture);
            _Sheet.SetValue(RowIndex, ColumnIndex, _Value);
            Value = new CellValue(_Value);
        }

        public SpreadsheetFont Font
        {
            get { return _Format.Font; }
        }

        public Alignment Alignment
        {
            get { return _Format.Alignment; }
        }

        public Borders Borders
        {
            get { return _Format.Borders; }
        }

        /// <summary>
        /// An Excel number format such as "#,##0.00" or "yyyy/mm/dd"; "" shows the value as it is.
        /// </summary>
        public string NumberFormat
        {
            get { return _Format.NumberFormat; }
            set { _Format.NumberFormat = value ?? ""; }
        }
    }

    public partial class Cell
    {
        internal Cell(Worksheet pSheet, int pRow, int pColumn) : base(pSheet, pRow, pColumn) { }
    }
}
