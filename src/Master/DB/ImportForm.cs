/*
 * Derived forms change what is imported by overriding InitGrid, ImportRow and ImportFinish, and
 * may replace the three file readers. aMainGrid only holds column definitions. ConvertToDevGrid
 * copies them to DevGrid, which the user sees, and LoadRows reads them back to decide which table
 * column each file value fills. The layout is built in OnLoad, so it exists before the first file
 * is read. Each load discards the previous table. After an import, the table keeps every row's
 * status and error for display.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using memdb.controls;

namespace rental.Master.DB
{
    /// <summary>
    /// The import dialog: a file is read (CSV with a delimiter, Excel or spreadsheet) into a preview
    /// grid, then 匯入 hands each row to ImportRow, writes its status and message into the row and
    /// ends with ImportFinish. InitGrid names the grid's columns; the data columns (all but
    /// fld_index, status and error) take the file's columns in order. With no columns named, the
    /// file's own columns (the header's captions) are shown.
    /// </summary>
    public partial class ImportForm : Form
    {
        /// <summary>
        /// The rows read from the file: fld_index, the data columns, status, error and the source
        /// row (row).
        /// </summary>
        protected DataTable _ImportDataTable = null;

        /// <summary>
        /// These columns are never filled from the file, so LoadRows leaves them out when it maps
        /// values to columns.
        /// </summary>
        private static readonly string[] _ReservedFields = { "fld_index", "status", "error" };

        public ImportForm()
        {
            InitializeComponent();
            // Defaults are CSV and the comma delimiter.
            aImportType.SelectedIndex = 0;
            aDelimiter.SelectedIndex = 0;
        }

        /// <summary>
        /// Reads the file as a spreadsheet (the last import type).
        /// </summary>
        public bool UseSpreadsheet
        {
            // Index 0 is CSV, 1 is Excel and 2 is 試算表, matching the item order. Setting false
            // selects CSV, not Excel.
            get { return aImportType.SelectedIndex == 2; }
            set { aImportType.SelectedIndex = value ? 2 : 0; }
        }

        /// <summary>
        /// InitGrid runs here, not in the constructor. That way a derived form's constructor has
        /// finished before its override builds the columns.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitGrid();
            RefreshImportButton();
        }

        public virtual void InitGrid()
        {
            InitFlatGrid();
        }

        /// <summary>
        /// Shows the preview in DevGrid, with the columns that InitGrid gave aMainGrid.
        /// </summary>
        public void ConvertToDevGrid()
        {
            // DevGrid's main view must be a GridView, because the cast result is used without a
            // check.
            DevExpress.XtraGrid.Views.Grid.GridView _View = DevGrid.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
            _View.BeginUpdate();
            _View.Columns.Clear();
            foreach (DataGridViewColumn _Column in GetMainGridColumns())
            {
                // Fill-sized columns pass a width of -1 and the others pass their pixel width.
                // Every column is added left-aligned, whatever its alignment in aMainGrid.
                Common.AddNewColumn(_View, _Column.HeaderText, _Column.DataPropertyName, _Column.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill ? -1 : _Column.Width,
                    DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            }
            _View.EndUpdate();
            // Both grids are docked to fill the form, so only one is shown at a time.
            aMainGrid.Visible = false;
            DevGrid.Visible = true;
        }

        private List<DataGridViewColumn> GetMainGridColumns()
        {
            // Reads the columns of the first DataGridView inside aMainGrid. One must exist, or
            // First throws.
            return aMainGrid.Controls.OfType<DataGridView>().First().Columns.Cast<DataGridViewColumn>().ToList();
        }

        #region Load
        private void aBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog _Dialog = new OpenFileDialog())
            {
                // The Excel filter is offered for both the Excel and 試算表 types.
                _Dialog.Filter = aImportType.SelectedIndex == 0 ? "CSV (*.csv;*.txt)|*.csv;*.txt|*.*|*.*" : "Excel (*.xlsx;*.xls)|*.xlsx;*.xls|*.*|*.*";
                if (_Dialog.ShowDialog(this) != DialogResult.OK) return;
                aFile.Text = _Dialog.FileName;
            }
            // Choosing a file loads it at once. 讀取 reloads the same file, for example after the
            // delimiter or header box changes.
            LoadFile();
        }

        private void LoadFile()
        {
            // On a missing file the previous table and preview are left as they were.
            if (!File.Exists(aFile.Text))
            {
                Common.ShowMessage("找不到檔案！", SeasonWorkshopCore.General.Message.MessageType.Warning);
                return;
            }
            // Cleared before reading, so a failed read leaves no old rows behind, and
            // RefreshImportButton then disables 匯入.
            _ImportDataTable = null;
            DevGrid.DataSource = null;
            try
            {
                if (aImportType.SelectedIndex == 0) LoadDataByCSV(aFile.Text);
                else if (aImportType.SelectedIndex == 1) LoadDataByExcel(aFile.Text);
                else LoadDataBySpreadsheet(aFile.Text);
            }
            catch (Exception ex)
            {
                Common.ShowMessage("發生錯誤！" + ex.Message, SeasonWorkshopCore.General.Message.MessageType.Error);
            }
            RefreshImportButton();
        }

        public virtual void LoadDataByCSV(string pFile)
        {
            // "Tab" maps to a tab character, and any other text gives its first character. The
            // appended comma means empty text falls back to a comma.
            char _Delimiter = aDelimiter.Text == "Tab" ? '\t' : (aDelimiter.Text + ",")[0];
            List<object[]> _Rows = new List<object[]>();
            // Lines containing only whitespace are skipped, so they never become empty rows.
            foreach (string _Line in File.ReadAllLines(pFile, Encoding.UTF8))
            {
                if (_Line.Trim() != "") _Rows.Add(SplitCSV(_Line, _Delimiter));
            }
            // CSV rows are already value arrays, so each source row stored in the row column is
            // its object[].
            LoadRows(_Rows, _Row => _Row);
        }

        /// <summary>
        /// One CSV line: a field in double quotes may hold the delimiter and doubled quotes.
        /// </summary>
        private static object[] SplitCSV(string pLine, char pDelimiter)
        {
            // With a comma, a,"b,""c""",d splits into three fields: a, b,"c" and d. A quote
            // anywhere outside quotes starts quoting, and quote characters are never kept except
            // when doubled inside quotes.
            List<object> _Fields = new List<object>();
            StringBuilder _Field = new StringBuilder();
            bool _Quoted = false;
            for (int i = 0; i < pLine.Length; i++)
            {
                char _Char = pLine[i];
                if (_Quoted)
                {
                    // A doubled quote gives one quote character, and i++ skips the second one.
                    if (_Char == '"' && i + 1 < pLine.Length && pLine[i + 1] == '"') { _Field.Append('"'); i++; }
                    else if (_Char == '"') _Quoted = false;
                    else _Field.Append(_Char);
                }
                else if (_Char == '"') _Quoted = true;
                else if (_Char == pDelimiter) { _Fields.Add(_Field.ToString()); _Field.Clear(); }
                else _Field.Append(_Char);
            }
            // The last field is always added, so a trailing delimiter yields a final empty field.
            _Fields.Add(_Field.ToString());
            return _Fields.ToArray();
        }

        public virtual void LoadDataByExcel(string pFile)
        {
            LoadSheet(pFile);
        }

        public virtual void LoadDataBySpreadsheet(string pFile)
        {
            LoadSheet(pFile);
        }

        private void LoadSheet(string pFile)
        {
            // Excel and 試算表 both go through this control, and only its active worksheet is read.
            DevExpress.XtraSpreadsheet.SpreadsheetControl _Spreadsheet = new DevExpress.XtraSpreadsheet.SpreadsheetControl();
            _Spreadsheet.LoadDocument(pFile);
            // All rows up to the last used one are taken, including blank rows in between, which
            // are not skipped as they are for CSV.
            int _Last = _Spreadsheet.ActiveWorksheet.Rows.LastUsedIndex;
            List<DevExpress.Spreadsheet.Row> _Rows = new List<DevExpress.Spreadsheet.Row>();
            for (int i = 0; i <= _Last; i++) _Rows.Add(_Spreadsheet.ActiveWorksheet.Rows[i]);
            // Every row is read across the largest Width found among the rows.
            int _Width = _Rows.Count == 0 ? 0 : _Rows.Max(_Row => _Row.Width);
            // Cells are addressed by column letters and their values turned into strings.
            LoadRows(_Rows, _Row => Enumerable.Range(0, _Width).Select(c => (object)_Row[ColumnLetters(c)].Value.ToString()).ToArray());
            _Spreadsheet.Dispose();
        }

        private static string ColumnLetters(int pIndex)
        {
            // Bijective base 26: 0 gives A, 25 gives Z, 26 gives AA (26/26-1 = 0 is A, 26%26 = 0
            // is A), 27 gives AB and 702 gives AAA.
            return pIndex < 26 ? ((char)('A' + pIndex)).ToString() : ColumnLetters(pIndex / 26 - 1) + (char)('A' + pIndex % 26);
        }

        /// <summary>
        /// Fills _ImportDataTable from the source rows (the first is skipped with aIncludeHeader),
        /// each row's values going to the data columns in order.
        /// </summary>
        private void LoadRows<T>(List<T> pRows, Func<T, object[]> pValues)
        {
            // The data fields are taken in aMainGrid's column order, so file value f goes into
            // field f.
            List<string> _Fields = GetMainGridColumns().Select(_C => _C.DataPropertyName).Where(_F => !_ReservedFields.Contains(_F)).ToList();
            if (_Fields.Count == 0)
            {
                // No columns named: the file's own columns are shown, captioned by the header.
                int _Count = pRows.Count == 0 ? 0 : pRows.Max(_Row => pValues(_Row).Length);
                object[] _Header = aIncludeHeader.Checked && pRows.Count > 0 ? pValues(pRows[0]) : new object[0];
                aMainGrid.StartAddColumn();
                aMainGrid.AddColumn("", "fld_index", 50, typeof(string), DataGridViewContentAlignment.MiddleCenter);
                for (int i = 0; i < _Count; i++)
                {
                    // A blank or missing caption becomes Column plus its 1-based position, so a
                    // third column without a header is Column3.
                    string _Caption = i < _Header.Length && Convert.ToString(_Header[i]) != "" ? Convert.ToString(_Header[i]) : "Column" + (i + 1);
                    aMainGrid.AddColumn(_Caption, "fld_" + i, 120, null, DataGridViewContentAlignment.MiddleLeft);
                    _Fields.Add("fld_" + i);
                }
                aMainGrid.AddColumn("匯入狀態", "status", 120, null, DataGridViewContentAlignment.MiddleLeft);
                aMainGrid.AddColumn("錯誤", "error", 180, null, DataGridViewContentAlignment.MiddleLeft);
                aMainGrid.EndAddColumn();
                // Once the fld_ columns exist, later loads find them and reuse this layout. Values
                // beyond its column count are then dropped.
                ConvertToDevGrid();
            }
            _ImportDataTable = new DataTable();
            _ImportDataTable.Columns.Add("fld_index", typeof(int));
            _Fields.ForEach(_Field => _ImportDataTable.Columns.Add(_Field, typeof(string)));
            _ImportDataTable.Columns.Add("status", typeof(string));
            _ImportDataTable.Columns.Add("error", typeof(string));
            // Holds the source row, either an object[] or a spreadsheet Row, which aImport_Click
            // passes to ImportRow as pRow.
            _ImportDataTable.Columns.Add("row", typeof(object));
            // Starting at 1 keeps the header row out of the table.
            for (int i = aIncludeHeader.Checked ? 1 : 0; i < pRows.Count; i++)
            {
                object[] _Values = pValues(pRows[i]);
                DataRow _NewRow = _ImportDataTable.NewRow();
                // Missing values become "", and extra values are ignored.
                for (int f = 0; f < _Fields.Count; f++) _NewRow[_Fields[f]] = f < _Values.Length ? Convert.ToString(_Values[f]) : "";
                _NewRow["status"] = "";
                _NewRow["error"] = "";
                _NewRow["row"] = pRows[i];
                _ImportDataTable.Rows.Add(_NewRow);
                // Set after Add, so fld_index is the row's 1-based position in the table, starting
                // at 1 whether or not a header was skipped.
                _NewRow["fld_index"] = _ImportDataTable.Rows.Count;
            }
            DevGrid.DataSource = new DataView(_ImportDataTable);
        }
        #endregion

        #region Import
        /// <summary>
        /// 匯入 is offered while rows wait to be imported.
        /// </summary>
        public void RefreshImportButton()
        {
            aImport.Enabled = _ImportDataTable != null && _ImportDataTable.Rows.Count > 0;
        }

        private void aImport_Click(object sender, EventArgs e)
        {
            if (_ImportDataTable == null) return;
            int _Success = 0, _Failed = 0;
            Cursor = Cursors.WaitCursor;
            foreach (DataRow _Row in _ImportDataTable.Rows)
            {
                string _Message = "";
                bool _Result;
                // An exception is caught per row, so that row is marked 失敗 with the exception text
                // and the loop goes on.
                try
                {
                    _Result = ImportRow(_Row["row"], _Row, ref _Message);
                }
                catch (Exception ex)
                {
                    _Result = false;
                    _Message = "匯入發生錯誤！" + ex.Message;
                }
                // Written into the table, so the preview shows each row's result through its
                // DataView.
                _Row["status"] = _Result ? "成功" : "失敗";
                _Row["error"] = _Message;
                if (_Result) _Success++; else _Failed++;
            }
            // Runs even when every row failed.
            ImportFinish();
            Cursor = Cursors.Default;
            // Stays disabled until a new load calls RefreshImportButton, so the same rows are not
            // imported twice by a second click.
            aImport.Enabled = false;
            aMessage.Text = string.Format("匯入完成：成功 {0} 筆，失敗 {1} 筆。", _Success, _Failed);
        }

        /// <summary>
        /// Runs once after every row was handed to ImportRow.
        /// </summary>
        public virtual void ImportFinish()
        {
        }

        /// <summary>
        /// Imports one row (pRow is the source row); false with pMessage when it is not imported.
        /// </summary>
        protected virtual bool ImportRow(object pRow, DataRow pDataRow, ref string pMessage)
        {
            return ImportFlat(pDataRow, ref pMessage);
        }
        #endregion

        #region 自動產生的程式碼

        protected TextBox aFile;
        protected button aBrowse;
        protected button aLoad;
        protected ComboBox aImportType;
        protected ComboBox aDelimiter;
        protected CheckBox aIncludeHeader;
        protected grid aMainGrid;
        protected DevExpress.XtraGrid.GridControl DevGrid;
        protected Label aMessage;
        protected button aImport;
        protected button aClose;

        /// <summary>
        /// 匯入 starts disabled and DevGrid starts hidden. The delimiter box is enabled only while
        /// CSV is selected, through the SelectedIndexChanged handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.aFile = new TextBox { Name = "aFile", Location = new Point(100, 10), Size = new Size(520, 28) };
            this.aBrowse = new button { Name = "aBrowse", Caption = "選擇檔案", Location = new Point(630, 6), Size = new Size(110, 36) };
            this.aLoad = new button { Name = "aLoad", Caption = "讀取", Location = new Point(630, 46), Size = new Size(110, 36) };
            this.aImportType = new ComboBox { Name = "aImportType", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 48), Size = new Size(120, 28) };
            this.aDelimiter = new ComboBox { Name = "aDelimiter", Location = new Point(310, 48), Size = new Size(80, 28) };
            this.aIncludeHeader = new CheckBox { Name = "aIncludeHeader", Text = "包含標題列", Checked = true, AutoSize = true, Location = new Point(410, 50) };
            this.aMainGrid = new grid { Name = "aMainGrid", Dock = DockStyle.Fill };
            this.DevGrid = Common.GetNewGridControl(Common.GetFont(12f, FontStyle.Regular), true);
            this.DevGrid.Name = "DevGrid";
            this.DevGrid.Dock = DockStyle.Fill;
            this.DevGrid.Visible = false;
            this.aMessage = new Label { Name = "aMessage", AutoSize = true, Location = new Point(10, 14) };
            this.aImport = new button { Name = "aImport", Caption = "匯入", Key = "save", Size = new Size(100, 36), Anchor = AnchorStyles.Top | AnchorStyles.Right, Enabled = false };
            this.aClose = new button { Name = "aClose", Caption = "關閉", Key = "cancel", Size = new Size(100, 36), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            this.aImportType.Items.AddRange(new object[] { "CSV", "Excel", "試算表" });
            this.aDelimiter.Items.AddRange(new object[] { ",", "Tab", ";", "|" });
            this.aBrowse.Click += new EventHandler(this.aBrowse_Click);
            this.aLoad.Click += (sender, e) => LoadFile();
            this.aImport.Click += new EventHandler(this.aImport_Click);
            this.aClose.Click += (sender, e) => Close();

            Panel _Top = new Panel { Dock = DockStyle.Top, Height = 86 };
            _Top.Controls.Add(new Label { Text = "檔案:", AutoSize = true, Location = new Point(10, 13) });
            _Top.Controls.Add(new Label { Text = "類型:", AutoSize = true, Location = new Point(10, 51) });
            _Top.Controls.Add(new Label { Text = "分隔符號:", AutoSize = true, Location = new Point(230, 51) });
            _Top.Controls.AddRange(new Control[] { this.aFile, this.aBrowse, this.aLoad, this.aImportType, this.aDelimiter, this.aIncludeHeader });
            _Top.Resize += (sender, e) =>
            {
                aBrowse.Left = aLoad.Left = _Top.Width - 230;
                aFile.Width = aBrowse.Left - 110;
            };
            Panel _Bottom = new Panel { Dock = DockStyle.Bottom, Height = 50 };
            _Bottom.Controls.AddRange(new Control[] { this.aMessage, this.aImport, this.aClose });
            _Bottom.Resize += (sender, e) =>
            {
                aClose.Location = new Point(_Bottom.Width - 110, 7);
                aImport.Location = new Point(_Bottom.Width - 220, 7);
            };
            this.Controls.Add(this.DevGrid);
            this.Controls.Add(this.aMainGrid);
            this.Controls.Add(_Top);
            this.Controls.Add(_Bottom);
            this.aImportType.SelectedIndexChanged += (sender, e) => aDelimiter.Enabled = aImportType.SelectedIndex == 0;
            this.Font = Common.GetFont(12f, FontStyle.Regular);
            this.ClientSize = new Size(860, 500);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ImportForm";
            this.Text = "匯入";
        }

        #endregion
    }
}
