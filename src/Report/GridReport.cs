using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.Export;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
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
        }

        #region excel
        /// <summary>
        /// Asks for a file and writes the grid to it. DataAware writes it as shown: the caption
        /// lines, the column captions, the rows in their display formats, the group rows with their
        /// summaries and the footer sums; Default only the column captions and the rows.
        /// </summary>
        public virtual void ExportExcel(string pSheetName = "", ExportType pType = ExportType.Default)
        {
            string _FileName;
            using (SaveFileDialog _Dialog = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx", DefaultExt = "xlsx", FileName = aTitle.Text + ".xlsx" })
            {
                if (_Dialog.ShowDialog() != DialogResult.OK) return;
                _FileName = _Dialog.FileName;
            }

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
