using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.Export;
using DevExpress.Spreadsheet;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPrinting;
using DevExpress.Utils;
using memdb.controls;

namespace rental.Report
{
    /// <summary>
    /// The base of the reports: a title and a sub-title above a grid, with the export of the grid
    /// to Excel. OnShowForm shows a report in a window with its search panel and buttons.
    /// </summary>
    public class GridReport : UserControl
    {
        private string _GridViewCaption = "";

        /// <summary>
        /// The rows the report shows and prints.
        /// </summary>
        public DataView MainDataView { get; set; }

        public GridReport()
        {
            InitializeComponent();
        }

        public GridView GetGridView()
        {
            return aGrid.MainView as GridView;
        }

        public GridControl GetGrid()
        {
            return aGrid;
        }

        /// <summary>
        /// The text before the first line break is the title, the rest the sub-title.
        /// </summary>
        public string GridViewCaption
        {
            get { return _GridViewCaption; }
            set
            {
                _GridViewCaption = value ?? "";
                int _Break = _GridViewCaption.IndexOf("\r\n");
                aTitle.Text = _Break < 0 ? _GridViewCaption : _GridViewCaption.Substring(0, _Break);
                aSubTitle.Text = _Break < 0 ? "" : _GridViewCaption.Substring(_Break + 2);
                aTitle.Visible = aTitle.Text != "";
                aSubTitle.Visible = aSubTitle.Text != "";
            }
        }

        public void FocusGrid()
        {
            aGrid.Select();
        }

        public virtual void PrintPreview(bool pPreview)
        {
            if (_SpreadSheetShown) PrintSpreadSheet(pPreview);
        }

        #region excel
        /// <summary>
        /// Asks for a file and writes the grid to it. DataAware writes it as shown: the caption
        /// lines, the column captions, the rows in their display formats, the group rows with their
        /// summaries and the footer sums; Default only the column captions and the rows.
        /// </summary>
        public virtual void ExportExcel(string pSheetName = "", ExportType pType = ExportType.Default)
        {
            if (_SpreadSheetShown)
            {
                ExportSpreadSheet();
                return;
            }
            string _FileName = AskExcelFile(aTitle.Text);
            if (_FileName == null) return;

            GridView _View = GetGridView();
            DataView _Data = aGrid.DataSource as DataView;
            List<GridColumn> _Columns = _View.Columns.Where(_Column => _Column.Visible && _Column.GroupIndex < 0).ToList();
            bool _AsShown = pType == ExportType.DataAware;
            using (XLWorkbook _Book = new XLWorkbook())
            {
                IXLWorksheet _Sheet = _Book.Worksheets.Add(string.IsNullOrEmpty(pSheetName) ? "Sheet1" : pSheetName);
                int _Row = 1;
                if (_AsShown)
                {
                    foreach (string _Line in GridViewCaption.Split(new[] { "\r\n" }, StringSplitOptions.None)) _Sheet.Cell(_Row++, 1).SetValue(_Line);
                    _Sheet.Cell(1, 1).Style.Font.Bold = true;
                    _Row++;
                }
                for (int i = 0; i < _Columns.Count; i++)
                {
                    _Sheet.Cell(_Row, i + 1).SetValue(_Columns[i].Caption).Style.Font.Bold = true;
                    _Sheet.Column(i + 1).Width = Math.Max(_Columns[i].Width, 60) / 7.0;
                }
                _Row++;

                bool _Grouped = _AsShown && _View.GroupColumn != null;
                foreach (List<DataRowView> _Group in _View.GetGroupRows())
                {
                    if (_Grouped) _Sheet.Cell(_Row++, 1).SetValue(_View.GetGroupCaption(_Group)).Style.Font.Bold = true;
                    foreach (DataRowView _Item in _Group)
                    {
                        for (int i = 0; i < _Columns.Count; i++) SetCell(_Sheet.Cell(_Row, i + 1), _Item.Row.Table.Columns.Contains(_Columns[i].FieldName) ? _Item[_Columns[i].FieldName] : null, _Columns[i]);
                        _Row++;
                    }
                    if (_Grouped && _View.GroupFooterVisible)
                    {
                        foreach (GridGroupSummaryItem _Summary in _View.GroupSummary.Where(_S => _Columns.Contains(_S.ShowInGroupColumnFooter)))
                        {
                            SetCell(_Sheet.Cell(_Row, _Columns.IndexOf(_Summary.ShowInGroupColumnFooter) + 1), _Summary.GetValue(_Group), _Summary.ShowInGroupColumnFooter).Style.Font.Bold = true;
                        }
                        _Row++;
                    }
                }

                if (_AsShown && _View.OptionsView.ShowFooter && _Data != null)
                {
                    for (int i = 0; i < _Columns.Count; i++)
                    {
                        if (_Columns[i].Summary.Count > 0) SetCell(_Sheet.Cell(_Row, i + 1), _Columns[i].Summary[0].GetValue(_Data), _Columns[i]).Style.Font.Bold = true;
                    }
                }
                _Book.SaveAs(_FileName);
            }
        }

        /// <summary>
        /// Numbers and dates keep their type and get the column's display format; text stays text.
        /// </summary>
        private static IXLCell SetCell(IXLCell pCell, object pValue, GridColumn pColumn)
        {
            if (pValue == null || pValue is DBNull) return pCell;
            string _Format = pColumn.DisplayFormat.FormatString ?? "";
            if (pValue is DateTime)
            {
                pCell.SetValue((DateTime)pValue);
                pCell.Style.NumberFormat.Format = _Format == "" ? "yyyy/mm/dd" : _Format.Replace("MM", "mm");
            }
            else if (pValue is decimal || pValue is double || pValue is float || pValue is int || pValue is long)
            {
                pCell.SetValue(Convert.ToDouble(pValue));
                pCell.Style.NumberFormat.Format = GetExcelFormat(_Format);
            }
            else
            {
                pCell.SetValue(pValue.ToString());
                pCell.DataType = XLDataType.Text;
            }
            return pCell;
        }

        private static string GetExcelFormat(string pFormat)
        {
            int _Digits = 0;
            if (pFormat.Length < 2 || !int.TryParse(pFormat.Substring(1), out _Digits)) return "General";
            string _Decimals = _Digits > 0 ? "." + new string('0', _Digits) : "";
            switch (char.ToLower(pFormat[0]))
            {
                case 'n': return "#,##0" + _Decimals;
                case 'f': return "0" + _Decimals;
                default: return "General";
            }
        }
        #endregion

        /// <summary>
        /// Shows the report under its search panel with the buttons 匯出 Excel, 列印 (when
        /// pPrint; it previews the report's own print) and 關閉. pKeepColumnWidth keeps the
        /// columns' widths, so that a wide grid scrolls sideways; otherwise they fill the width.
        /// The spreadsheet reports come with the pivot reports.
        /// </summary>
        public static void OnShowForm(string pCaption, GridReport pReport, Control pSearch, bool pKeepColumnWidth, bool pPrint, bool pSpreadSheet)
        {
            if (pSpreadSheet) pReport.UseSpreadSheet();
            if (pKeepColumnWidth) pReport.GetGridView().OptionsView.ColumnAutoWidth = false;
            using (editform _Form = new editform())
            {
                _Form.ButtonPanelDockStyle = DockStyle.Top;
                _Form.Width = 1100;
                _Form.Height = 700;
                _Form.Text = pCaption;

                _Form.AddButton("匯出 Excel", "excel", Keys.F8, true, (sender, e) => pReport.ExportExcel());
                if (pPrint) _Form.AddButton("列印", "print", Keys.F11, true, (sender, e) => pReport.PrintPreview(true));
                _Form.AddButton("關閉", "cancel", Keys.F12, true, (sender, e) => _Form.Close());

                _Form.RefreshButton();
                _Form.AddContent(pReport, false);
                _Form.AddSearch(pSearch);
                _Form.Shown += (sender, e) => pReport.FocusGrid();
                _Form.ShowDialog();
            }
        }

        #region sheet
        // The pivot and the spreadsheet come in when a report first asks for them. The sheet is
        // written from a current row that follows the writing: each cell written puts it below
        // its row at least.
        private rental.General.GridFooterControl aPivot = null;
        private DevExpress.XtraSpreadsheet.SpreadsheetControl aSpreadSheet = null;
        private bool _SpreadSheetShown = false;
        private int _RowIndex = 0;
        private string _DefaultStyle = "";
        private string _SheetTitle = "";
        private readonly Dictionary<string, int> _ColumnKey = new Dictionary<string, int>();
        private readonly Dictionary<Tuple<int, int>, string> _CellStyle = new Dictionary<Tuple<int, int>, string>();

        public rental.General.GridFooterControl GetPivodFooterGrid()
        {
            if (aPivot == null)
            {
                aPivot = new rental.General.GridFooterControl { Name = "aPivot", Dock = DockStyle.Fill, Visible = false };
                Controls.Add(aPivot);
                aPivot.BringToFront();
            }
            return aPivot;
        }

        public DevExpress.XtraSpreadsheet.SpreadsheetControl GetSpreadSheet()
        {
            if (aSpreadSheet == null)
            {
                aSpreadSheet = new DevExpress.XtraSpreadsheet.SpreadsheetControl { Name = "aSpreadSheet", Dock = DockStyle.Fill, Visible = false };
                Controls.Add(aSpreadSheet);
                aSpreadSheet.BringToFront();
            }
            return aSpreadSheet;
        }

        public void UsePivotGrid()
        {
            ShowView(GetPivodFooterGrid());
        }

        public void UseSpreadSheet()
        {
            ShowView(GetSpreadSheet());
        }

        /// <summary>
        /// Shows one of the grid, the pivot and the sheet.
        /// </summary>
        private void ShowView(Control pView)
        {
            _SpreadSheetShown = pView == aSpreadSheet;
            aGrid.Visible = pView == aGrid;
            if (aPivot != null) aPivot.Visible = pView == aPivot;
            if (aSpreadSheet != null) aSpreadSheet.Visible = _SpreadSheetShown;
        }

        public void BeginSpreadSheetUpdate()
        {
            GetSpreadSheet().BeginUpdate();
        }

        public void EndSpreadSheetUpdate()
        {
            GetSpreadSheet().EndUpdate();
        }

        /// <summary>
        /// Empties the sheet's cells (the columns keep whether they show); pDefaultStyle is the
        /// style of the cells that are not written.
        /// </summary>
        public void ClearSpreadSheet(string pDefaultStyle = "")
        {
            GetSpreadSheet().ActiveWorksheet.ClearCells();
            _DefaultStyle = pDefaultStyle ?? "";
            _CellStyle.Clear();
            _SheetTitle = "";
        }

        public void ResetRowIndex()
        {
            _RowIndex = 0;
        }

        public int GetCurrentRowIndex()
        {
            return _RowIndex;
        }

        public void ClearSpreadSheetColumnKey()
        {
            _ColumnKey.Clear();
        }

        /// <summary>
        /// The sheet column in which AddSpreadSheet writes the sums of the pivot column pKey.
        /// </summary>
        public void SetSpreadSheetColumnKey(string pKey, int pColumn)
        {
            _ColumnKey[pKey] = pColumn;
        }

        public virtual List<SortField> GetSpreadSheetSortField()
        {
            return new List<SortField>();
        }

        public SortField NewSortField(int pColumn, bool pAscending)
        {
            return new SortField { ColumnOffset = pColumn, Ascending = pAscending };
        }

        /// <summary>
        /// Writes the title at the current row over pColumn and pWidth more columns, centred or
        /// from the left, and leaves a blank line under it.
        /// </summary>
        public void AddSpreadSheetTitle(string pTitle, int pWidth, bool pCenter = true, int pColumn = 0)
        {
            int _Row = _RowIndex;
            SetCellInfo(_Row, pColumn, pTitle, "title").Alignment.Horizontal = pCenter ? SpreadsheetHorizontalAlignment.Center : SpreadsheetHorizontalAlignment.Left;
            if (pWidth > 0)
            {
                GetSpreadSheet().ActiveWorksheet.MergeCells(_Row, pColumn, pColumn + pWidth);
                for (int c = pColumn + 1; c <= pColumn + pWidth; c++) _CellStyle[Tuple.Create(_Row, c)] = "title";
            }
            _SheetTitle = pTitle;
            _RowIndex = _Row + 2;
        }

        /// <summary>
        /// Writes the pivot as a section from the current row: a title line (pTitles from
        /// pStartColumn, then the section's total), the headers of the first pRowFieldCount row
        /// fields (pRowHeaders, or the fields' captions) from pStartColumn + pOffset with the
        /// column keys, a line per row group in GetSpreadSheetSortField's order with each key's
        /// sum in its column, and a 合計 line. pFormatter (index, value) gives the value a row
        /// field shows; pStyle the style of the lines. Gives the sum of the keyed columns.
        /// </summary>
        public double AddSpreadSheet(int pRowFieldCount, int pStartColumn, string pStyle, Func<int, object, object> pFormatter, int pOffset, List<string> pTitles, List<string> pRowHeaders)
        {
            rental.General.GridFooterControl _Pivot = GetPivodFooterGrid();
            List<rental.General.GridFooterControl.PivotField> _Fields = _Pivot.RowFields.Take(pRowFieldCount).ToList();
            string _Style = pStyle ?? _DefaultStyle;
            int _TitleRow = _RowIndex;
            for (int i = 0; i < pTitles.Count; i++) SetCellInfo(_TitleRow, pStartColumn + i, pTitles[i], "rowfieldcaption");

            int _Row = _TitleRow + 1;
            for (int i = 0; i < _Fields.Count; i++) SetCellInfo(_Row, pStartColumn + pOffset + i, pRowHeaders != null && i < pRowHeaders.Count ? pRowHeaders[i] : _Fields[i].Caption, "rowfieldcaption");
            foreach (KeyValuePair<string, int> _Key in _ColumnKey) SetCellInfo(_Row, _Key.Value, _Key.Key, "titlecenter");
            _Row++;

            IEnumerable<rental.General.GridFooterControl.PivotGroup> _Groups = _Pivot.GetGroups();
            IOrderedEnumerable<rental.General.GridFooterControl.PivotGroup> _Sorted = null;
            foreach (SortField _Sort in GetSpreadSheetSortField())
            {
                int _Index = _Sort.ColumnOffset - pStartColumn - pOffset;
                if (_Index < 0 || _Index >= _Fields.Count) continue;
                Func<rental.General.GridFooterControl.PivotGroup, object> _By = _Group => _Group.Keys[_Index] is DBNull ? null : _Group.Keys[_Index];
                _Sorted = _Sorted == null
                    ? (_Sort.Ascending ? _Groups.OrderBy(_By, Comparer<object>.Default) : _Groups.OrderByDescending(_By, Comparer<object>.Default))
                    : (_Sort.Ascending ? _Sorted.ThenBy(_By, Comparer<object>.Default) : _Sorted.ThenByDescending(_By, Comparer<object>.Default));
            }
            if (_Sorted != null) _Groups = _Sorted;

            Dictionary<int, decimal> _Totals = new Dictionary<int, decimal>();
            decimal _Total = 0;
            foreach (rental.General.GridFooterControl.PivotGroup _Group in _Groups)
            {
                for (int i = 0; i < _Fields.Count; i++)
                {
                    object _Value = pFormatter != null ? pFormatter(i, _Group.Keys[i]) : _Group.Keys[i];
                    Cell _Cell = WriteCell(_Row, pStartColumn + pOffset + i, _Value, _Style);
                    if (_Value is DateTime) _Cell.NumberFormat = ToNumberFormat(_Fields[i].Format, true);
                }
                foreach (KeyValuePair<string, decimal> _Sum in _Group.Sums)
                {
                    int _Column;
                    if (!_ColumnKey.TryGetValue(_Sum.Key, out _Column)) continue;
                    WriteCell(_Row, _Column, _Sum.Value, _Style).NumberFormat = "#,##0.00";
                    decimal _ColumnTotal;
                    _Totals.TryGetValue(_Column, out _ColumnTotal);
                    _Totals[_Column] = _ColumnTotal + _Sum.Value;
                    _Total += _Sum.Value;
                }
                _Row++;
            }

            SetCellInfo(_Row, pStartColumn + pOffset + Math.Max(_Fields.Count, 1) - 1, "合計", "rowfieldcaption");
            foreach (KeyValuePair<int, decimal> _ColumnTotal in _Totals) WriteCell(_Row, _ColumnTotal.Key, _ColumnTotal.Value, "rowfieldcaption").NumberFormat = "#,##0.00";
            WriteCell(_TitleRow, pStartColumn + pTitles.Count, _Total, "rowfieldcaption").NumberFormat = "#,##0.00";
            _RowIndex = _Row + 2;
            return (double)_Total;
        }

        /// <summary>
        /// A line of the closing summary: two texts and an amount from column 1; pBold for the
        /// last one.
        /// </summary>
        public void AddSpreadSheetSummaryTotal(string pText1, string pText2, double pValue, bool pBold)
        {
            string _Style = pBold ? "rowfieldcaption" : _DefaultStyle;
            int _Row = _RowIndex;
            SetCellInfo(_Row, 1, pText1, _Style);
            SetCellInfo(_Row, 2, pText2, _Style);
            WriteCell(_Row, 3, pValue, _Style).NumberFormat = "#,##0.00";
        }

        /// <summary>
        /// Writes a text in a style: titlecenter, titleright, rowfieldcaption (bold),
        /// defaultrownoborder (left, kept free of DrawBorder's borders), title, or "" (as is).
        /// </summary>
        public Cell SetCellInfo(int pRow, int pColumn, string pText, string pStyle)
        {
            return WriteCell(pRow, pColumn, pText, pStyle);
        }

        private Cell WriteCell(int pRow, int pColumn, object pValue, string pStyle)
        {
            Cell _Cell = GetSpreadSheet().ActiveWorksheet[pRow, pColumn];
            _Cell.SetValue(pValue);
            switch (pStyle)
            {
                case "titlecenter": _Cell.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Center; break;
                case "titleright": _Cell.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Right; break;
                case "rowfieldcaption": _Cell.Font.Bold = true; break;
                case "defaultrownoborder": _Cell.Alignment.Horizontal = SpreadsheetHorizontalAlignment.Left; break;
                case "title":
                    _Cell.Font.Bold = true;
                    _Cell.Font.Size = 16f;
                    break;
            }
            _CellStyle[Tuple.Create(pRow, pColumn)] = pStyle ?? "";
            _RowIndex = Math.Max(_RowIndex, pRow + 1);
            return _Cell;
        }

        /// <summary>
        /// The Excel number format of a .NET format such as "n2", "yyyy/MM/dd" or "dd/MM".
        /// </summary>
        private static string ToNumberFormat(string pFormat, bool pDate)
        {
            if (string.IsNullOrEmpty(pFormat)) return pDate ? "yyyy/mm/dd" : "";
            if (pDate) return pFormat.Replace("MM", "mm");
            int _Digits;
            if (pFormat.Length >= 2 && char.ToLower(pFormat[0]) == 'n' && int.TryParse(pFormat.Substring(1), out _Digits)) return "#,##0" + (_Digits > 0 ? "." + new string('0', _Digits) : "");
            return pFormat;
        }

        /// <summary>
        /// Copies the grid from the current row: a header line, then its rows, its columns in
        /// AbsoluteIndex order with their formats; leaves pGap rows after it.
        /// </summary>
        public void AddMainGrid(int pGap)
        {
            GridView _View = GetGridView();
            DataView _Data = MainDataView ?? aGrid.DataSource as DataView;
            List<GridColumn> _Columns = _View.Columns.Where(_Column => _Column.Visible).ToList();
            int _Row = _RowIndex;
            for (int c = 0; c < _Columns.Count; c++) SetCellInfo(_Row, c, _Columns[c].Caption, "rowfieldcaption");
            _Row++;
            if (_Data != null)
            {
                foreach (DataRowView _Item in _Data)
                {
                    for (int c = 0; c < _Columns.Count; c++)
                    {
                        GridColumn _Column = _Columns[c];
                        object _Value = _Item.Row.Table.Columns.Contains(_Column.FieldName) ? _Item[_Column.FieldName] : null;
                        string _Style = _Column.AppearanceCell.TextOptions.HAlignment == HorzAlignment.Far ? "titleright" : _Column.AppearanceCell.TextOptions.HAlignment == HorzAlignment.Center ? "titlecenter" : _DefaultStyle;
                        Cell _Cell = WriteCell(_Row, c, _Value, _Style);
                        if (_Value is DateTime || _Column.DisplayFormat.FormatType == FormatType.Numeric) _Cell.NumberFormat = ToNumberFormat(_Column.DisplayFormat.FormatString, _Value is DateTime);
                    }
                    _Row++;
                }
            }
            _RowIndex = _Row + pGap;
        }

        public void HideShowSpreadSheetColumn(int pColumn, bool pShow)
        {
            GetSpreadSheet().ActiveWorksheet.Columns[pColumn].Visible = pShow;
        }

        public void AutoFitSpreadSheet()
        {
            Worksheet _Sheet = GetSpreadSheet().ActiveWorksheet;
            _Sheet.Columns.AutoFit(0, Math.Max(0, _Sheet.GetColumnCount() - 1));
        }

        /// <summary>
        /// Draws pStyle on each side of each cell in use that has no border there yet, except the
        /// cells of the title and of the no-border style.
        /// </summary>
        public void DrawBorder(BorderLineStyle pStyle)
        {
            Worksheet _Sheet = GetSpreadSheet().ActiveWorksheet;
            int _Columns = _Sheet.GetColumnCount();
            for (int r = 0; r < _Sheet.GetRowCount(); r++)
            {
                for (int c = 0; c < _Columns; c++)
                {
                    string _Style;
                    if (!_CellStyle.TryGetValue(Tuple.Create(r, c), out _Style)) _Style = _DefaultStyle;
                    if (_Style == "defaultrownoborder" || _Style == "title") continue;
                    Borders _Borders = _Sheet[r, c].Borders;
                    foreach (Border _Border in new[] { _Borders.LeftBorder, _Borders.TopBorder, _Borders.RightBorder, _Borders.BottomBorder })
                    {
                        if (_Border.LineStyle == BorderLineStyle.None) _Border.LineStyle = pStyle;
                    }
                }
            }
        }

        /// <summary>
        /// Previews or prints the sheet on the report printer with the sheet's page settings.
        /// </summary>
        private void PrintSpreadSheet(bool pPreview)
        {
            Worksheet _Sheet = GetSpreadSheet().ActiveWorksheet;
            string _PrinterName = Common.GetRegisterValue("Printer", "reportprinter", "");
            PrintableComponentLink _Link = new PrintableComponentLink(new PrintingSystem());
            _Link.Component = GetSpreadSheet();
            _Link.Margins = new System.Drawing.Printing.Margins((int)_Sheet.ActiveView.Margins.Left, (int)_Sheet.ActiveView.Margins.Right, (int)_Sheet.ActiveView.Margins.Top, (int)_Sheet.ActiveView.Margins.Bottom);
            _Link.PaperKind = _Sheet.ActiveView.PaperKind;
            _Link.Landscape = _Sheet.ActiveView.Orientation == PageOrientation.Landscape;
            _Link.PrintingSystem.PageSettings.PrinterName = _PrinterName;
            if (pPreview)
                _Link.ShowPreviewDialog();
            else
                _Link.Print(_PrinterName);
        }

        /// <summary>
        /// Asks for a file and saves the sheet to it as an .xlsx.
        /// </summary>
        private void ExportSpreadSheet()
        {
            string _FileName = AskExcelFile(_SheetTitle.Replace("/", "-"));
            if (_FileName != null) GetSpreadSheet().SaveDocument(_FileName);
        }

        /// <summary>
        /// The .xlsx file to export to, or null when the user cancels. The dialog starts in the
        /// user's documents: Mono's starts in its own Desktop view otherwise, where saving never ends.
        /// </summary>
        private static string AskExcelFile(string pName)
        {
            using (SaveFileDialog _Dialog = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx", DefaultExt = "xlsx", FileName = pName + ".xlsx",
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal) })
            {
                return _Dialog.ShowDialog() == DialogResult.OK ? _Dialog.FileName : null;
            }
        }
        #endregion

        #region designer
        private Label aTitle;
        private Label aSubTitle;
        private GridControl aGrid;

        private void InitializeComponent()
        {
            aTitle = new Label { Name = "aTitle", Dock = DockStyle.Top, Height = 36, TextAlign = ContentAlignment.MiddleCenter, Font = Common.GetFont(16f, FontStyle.Bold) };
            aSubTitle = new Label { Name = "aSubTitle", Dock = DockStyle.Top, AutoSize = false, Height = 44, TextAlign = ContentAlignment.MiddleCenter, Font = Common.GetFont(11f, FontStyle.Regular) };
            aGrid = Common.GetNewGridControl(Common.GetFont(11f, FontStyle.Regular), true);
            aGrid.Name = "aGrid";
            aGrid.Dock = DockStyle.Fill;
            Controls.Add(aGrid);
            Controls.Add(aSubTitle);
            Controls.Add(aTitle);
            aTitle.Visible = false;
            aSubTitle.Visible = false;
            Size = new Size(800, 500);
        }
        #endregion
    }
}
