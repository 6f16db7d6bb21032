/*
 * Builds a yearly income sheet for flats or car spaces. Each property gets a three-row block, and
 * twelve month columns show the latest invoice pay date, the summed income and that invoice's
 * remark. OnShowForm creates the report and a search panel and sets up pivot fields through
 * InitGrid. It then rebuilds the spreadsheet inside a begin/end update pair: clear, reset rows,
 * add a title, LoadData, fit and border. The search panel's OnSearch event repeats that same
 * sequence for the chosen year. LoadData runs three queries (properties, income lines for the
 * year, reference rows) and writes every cell through SetCellInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Export;
using DevExpress.Spreadsheet;
using DevExpress.XtraPrinting;


namespace rental.Report.Account {
    /// <summary>
    /// Reuses the GridReport spreadsheet and pivot helpers; the two date fields hold the reporting
    /// year as a January 1 to December 31 range.
    /// </summary>
    public class PivotYearReport : GridReport {
        /// <summary>
        /// Start and end of the reporting year; the constructor and LoadData always set both
        /// together.
        /// </summary>
        private DateTime _StartDate = DateTime.Now.Date;
        private DateTime _EndDate = DateTime.Now.Date;
        private DataTable _BuildingDataTable = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Starts out on the current calendar year, so a form opened in year Y covers Y/01/01 to
        /// Y/12/31 before any search.
        /// </summary>
        public PivotYearReport() {
            InitializeComponent();

            _StartDate = new DateTime(_StartDate.Year, 1, 1);
            // The end date takes its year from the already adjusted start date, so the two fields
            // cannot fall in different years.
            _EndDate = new DateTime(_StartDate.Year, 12, 31);
        }

        /// <summary>
        /// Registers the pivot fields for the given type: three row fields, one column field and
        /// one summed amount. Car and flat layouts differ only in their captions.
        /// </summary>
        public void InitGrid(EventType pEventType) {
            if (pEventType == EventType.Car) {
                GetPivodFooterGrid().AddRow("exp_date", "日期", 100, "yyyy/MM/dd", typeof(DateTime));
                GetPivodFooterGrid().AddRow("flat_code", "車牌", 100);
                GetPivodFooterGrid().AddRow("exp_remark", "內容", 100);
                GetPivodFooterGrid().AddColumn("blg_name", "車牌", 130, "-");
                GetPivodFooterGrid().AddCalculate("exp_amount", "金額", 100);
            }
            else if (pEventType == EventType.Flat) {
                GetPivodFooterGrid().AddRow("exp_date", "日期", 100, "yyyy/MM/dd", typeof(DateTime));
                GetPivodFooterGrid().AddRow("flat_code", "物業", 100);
                GetPivodFooterGrid().AddRow("exp_remark", "內容", 100);
                GetPivodFooterGrid().AddColumn("blg_name", "大廈", 130, "-");
                GetPivodFooterGrid().AddCalculate("exp_amount", "金額", 100);
            }

            // Switches to pivot mode only after all fields are registered.
            UsePivotGrid();
        }

        /// <summary>
        /// Returns the row count of the building table, or 0 while that table is null.
        /// </summary>
        public int GetBuildingCount() {
            if (_BuildingDataTable != null)
                return _BuildingDataTable.Rows.Count;
            return 0;
        }

        /// <summary>
        /// Passes the field name straight to the pivot footer grid.
        /// </summary>
        public void RemoveField(string pField) {
            GetPivodFooterGrid().RemoveField(pField);
        }

        /// <summary>
        /// Only the year of pYearMonth is used; month and day are discarded. pEventType is the
        /// integer value of EventType and serves both to pick the layout and, directly, as the
        /// flat_type filter in the SQL.
        /// </summary>
        public void LoadData(string pCaption, DateTime pYearMonth, int pEventType) {
            EventType vET = (EventType)pEventType;
            _StartDate = new DateTime(pYearMonth.Year, 1, 1);
            _EndDate = new DateTime(pYearMonth.Year, 12, 31);

            #region 活化flat

            string _joinBlg = @"Building on Building._auto_id = Flat.flat_blg_auto_id";
            string _field_blg = @"Building.blg_name";
            string _field_blg2 = @"Building.blg_name";
            // For car spaces the Building alias is a second copy of Flat joined on its own id, so
            // blg_name carries the car's flat_code instead of a building name.
            if (pEventType == (int)EventType.Car) { //車
                _joinBlg = @"Flat Building on Building._auto_id = Flat._auto_id";
                _field_blg = @"Building.flat_code as blg_name";
                _field_blg2 = @"Building.flat_code";
            }

            // Line breaks in the caption are flattened to spaces, and the date range goes on a
            // second line, e.g. "Income\r\nY/01/01 - Y/12/31".
            GridViewCaption = string.Format("{0}\r\n{1} - {2}", pCaption.Replace("\r\n", " "), _StartDate.ToString("yyyy/MM/dd"), _EndDate.ToString("yyyy/MM/dd"));
            // Lists every flat of the requested type with owner, mortgage and customer details.
            // isnull turns missing mortgage figures into 0, so the later Convert.ToDecimal calls
            // receive a number. Enabled flats sort first, then by code, and this order fixes the
            // order of the blocks on the sheet.
            string _sql = string.Format(
                                        @"select Flat.*
                                            , " + _field_blg + @"
                                            , Owner.own_name
                                            , Owner.own_contact
                                            , Owner.own_tel
                                            , Owner.own_fax
                                            , Owner.own_email
                                            , Owner.own_address
                                            , Owner.own_remark
                                            , Owner.own_account
                                            , Owner.own_enabled
                                            , Owner.own_othername
                                            , Owner.own_type
                                            , Owner.own_payable
                                            , isnull(mor_rate,0) as mor_rate
                                            , isnull(mor_land,0) as mor_land
                                            , isnull(mor_fee,0) as mor_fee
                                            , Customer.cus_name
                                            , Customer.cus_tel
                                            , Customer.cus_fax
                                            , Customer.cus_email
                                            , Customer.cus_address
                                        from [Flat]
                                        left join " + _joinBlg + @"
                                        left join [Owner] on Owner._auto_id = Flat.flat_own_auto_id
                                        left join [FlatMortgage] on FlatMortgage.mor_flat_auto_id = Flat._auto_id
                                        left join [Customer] on Customer._auto_id = Flat.flat_cus_auto_id
                                        where Flat.flat_type = {0}
                                        order by Flat.flat_enabled desc, Flat.flat_code"
                , pEventType);
            DataTable _DT = Common.DBController.Fill(_sql);

            //總結
            string _sql2 = string.Format(
                                        @"select
                                        Flat._auto_id, Flat.flat_enabled
                                        , FlatExpense.exp_date, FlatExpense.exp_amount
                                        , Invoice.inv_paydate, Invoice.inv_remark
                                        , datepart(year, FlatExpense.exp_date) as exp_year
                                        , datepart(month, FlatExpense.exp_date) as exp_month
                                        from FlatExpense
                                        inner join Invoice on Invoice._auto_id = FlatExpense.exp_inv_auto_id
                                        inner join Flat on Flat._auto_id = FlatExpense.exp_flat_auto_id
                                        left join " + _joinBlg + @"
                                        inner join Account on Account._auto_id = FlatExpense.exp_acc_auto_id
                                        inner join ChartOfAccount on ChartOfAccount._auto_id = Account.acc_coa_auto_id
                                        where FlatExpense.exp_date >= '{0}' and FlatExpense.exp_date < '{1}' 
                                        and ChartOfAccount.coa_kind = {2}
                                        and Flat.flat_type = {3}"
                                       , _StartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), _EndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), (int)ChartOfAccountKind.Income, pEventType);
            // Loads income lines for the year. The upper bound is the day after the end date with
            // a strict less-than, so expenses stamped at any time on December 31 are still
            // included. Only accounts whose chart kind is Income count. exp_year and exp_month are
            // computed in SQL so the view can be filtered per month below.
            DataTable _DTAmount = Common.DBController.Fill(_sql2);
            DataView _dvAmount = new DataView(_DTAmount);
            // Sorting by pay date within each month means the month loop visits the latest-paid
            // row last.
            _dvAmount.Sort = "exp_year, exp_month, inv_paydate";

            #endregion


            // All reference rows are loaded once and filtered per car inside the row loop instead
            // of being queried per property.
            string _sql3 = @"select * from FlatRef";
            DataTable _DTRef = Common.DBController.Fill(_sql3);
            DataView _dvRef = new DataView(_DTRef);
            _dvRef.Sort = "ref_flat_auto_id";

            // Month data begins in column 3, after the descriptive columns 0 to 2.
            int vDatastart = 3;
            #region 活化title
            if (vET == EventType.Flat) {
                SetCellInfo(1, 0, "物業/租約", "titlecenter");
                SetCellInfo(1, 1, string.Format("租金/管/差 ({0}年)", _StartDate.Year), "titlecenter");
                SetCellInfo(1, 2, "租客資料", "titlecenter");
            }
            else if (vET == EventType.Car) {
                SetCellInfo(1, 0, "車牌", "titlecenter");
                SetCellInfo(1, 1, string.Format("租金/按金/租約到期日", _StartDate.Year), "titlecenter");
                SetCellInfo(1, 2, "租客資料", "titlecenter");
            }

            // Month headers 1 to 12 go into columns 3 to 14 of row 1.
            for (int _counter = 1; _counter <= 12; _counter++) {
                SetCellInfo(1, 2 + _counter, string.Format("{1}年{0}月", _counter, _StartDate.Year), "titlecenter");
            }
            #endregion

            Dictionary<long, Cell> vAllCell = new Dictionary<long, Cell>();
            // Each property takes three consecutive rows starting at row 2, so the first block is
            // rows 2 to 4 and the second is rows 5 to 7.
            int _Row = 2;
            foreach (DataRow _row in _DT.Rows) {
                long vAutoID = Convert.ToInt64(_row["_auto_id"]);
                string _flatcode = _row["flat_code"].ToString();
                string _flatremark = _row["flat_remark"].ToString();
                decimal _rental = Convert.ToDecimal(_row["flat_rental_price"]);
                decimal _manage = Convert.ToDecimal(_row["flat_manage_price"]);
                decimal _electric = Convert.ToDecimal(_row["flat_electric_price"]);
                decimal _water = Convert.ToDecimal(_row["flat_water_price"]);
                decimal _rate = Convert.ToDecimal(_row["mor_rate"]);
                decimal _land = Convert.ToDecimal(_row["mor_land"]);
                decimal _fee = Convert.ToDecimal(_row["mor_fee"]);

                string _owner = _row["own_name"].ToString();
                string _contact = _row["own_contact"].ToString();
                string _tel = _row["own_tel"].ToString();
                string _fax = _row["own_fax"].ToString();
                string _remark = _row["own_remark"].ToString();

                string _cusname = _row["cus_name"].ToString();
                string _custel = _row["cus_tel"].ToString();
                string _cusfax = _row["cus_fax"].ToString();
                string _cusemail = _row["cus_email"].ToString();
                string _cusaddr = _row["cus_address"].ToString();
                string _owntelfax = "";
                string _custelfax = "";

                if (vET == EventType.Car) {
                    // Narrows the reference view to this car. For flats the filter is left as it
                    // is, and the view is never read.
                    _dvRef.RowFilter = string.Format("ref_flat_auto_id = {0}", vAutoID);
                }

                // Joins phone and fax as "tel / fax", or shows whichever one is present on its
                // own; the customer pair below follows the same rule.
                if (!string.IsNullOrEmpty(_tel))
                    _owntelfax += _tel;
                if (!string.IsNullOrEmpty(_fax)) {
                    if (string.IsNullOrEmpty(_owntelfax))
                        _owntelfax += _fax;
                    else
                        _owntelfax += " / " + _fax;
                }

                if (!string.IsNullOrEmpty(_custel))
                    _custelfax += _custel;
                if (!string.IsNullOrEmpty(_cusfax)) {
                    if (string.IsNullOrEmpty(_custelfax))
                        _custelfax += _cusfax;
                    else
                        _custelfax += " / " + _cusfax;
                }

                string _startend = "";
                if (vET == EventType.Flat) {
                    if (!_row.IsNull("flat_startdate") && !_row.IsNull("flat_enddate")) {
                        _startend = string.Format("{0} - {1}",
                                                Convert.ToDateTime(_row["flat_startdate"]).ToString("yyyy/MM/dd"),
                                                Convert.ToDateTime(_row["flat_enddate"]).ToString("yyyy/MM/dd")
                                                );
                    }
                }
                else if (vET == EventType.Car) {
                    // For cars, the lease line comes from the first matching reference row and
                    // stays empty when there is none.
                    if (_dvRef.Count > 0) {
                        _startend = _dvRef[0]["ref_34"].ToString();
                    }
                }

                Cell _codecell = SetCellInfo(_Row, 0, _flatcode, "titlecenter");
                // Any flat_enabled value other than 1 shows the stopped-rental label in place of
                // the lease period.
                if (Convert.ToInt32(_row["flat_enabled"]) != 1) {
                    SetCellInfo(_Row + 1, 0, "[已停租]", "titlecenter");
                }
                else {
                    SetCellInfo(_Row + 1, 0, _startend, "titlecenter");
                }

                if (vET == EventType.Flat) {
                    SetCellInfo(_Row, 1, string.Format("租: {0}", _rental.ToString("n0")), "defaultrownoborder");
                    string _charges = "";
                    // Only positive amounts are listed. With fee 500 and rate 0 the line reads "管:
                    // 500"; with rate 1200 added it reads "管: 500 / 差: 1,200". n0 rounds to whole
                    // numbers and adds group separators.
                    if (_fee > 0) {
                        _charges += string.Format("管: {0}", _fee.ToString("n0"));
                    }
                    if (_rate > 0) {
                        if (string.IsNullOrEmpty(_charges))
                            _charges += string.Format("差: {0}", _rate.ToString("n0"));
                        else
                            _charges += string.Format(" / 差: {0}", _rate.ToString("n0"));
                    }
                    SetCellInfo(_Row + 1, 1, _charges, "defaultrownoborder");
                    SetCellInfo(_Row + 2, 1, _flatremark, "defaultrownoborder");
                }
                else if (vET == EventType.Car) {
                    // Car details come from the matched reference row: rent, deposit and the
                    // expiry date. The expiry date is written only if its stored text parses as a
                    // date; otherwise the third row stays empty.
                    if (_dvRef.Count > 0) {
                        SetCellInfo(_Row, 1, string.Format("租: {0}", _dvRef[0]["ref_35"]), "defaultrownoborder");
                        SetCellInfo(_Row + 1, 1, string.Format("按: {0}", _dvRef[0]["ref_36"]), "defaultrownoborder");
                        DateTime dt = DateTime.MinValue;
                        if (DateTime.TryParse(_dvRef[0]["ref_37"].ToString(), out dt))
                            SetCellInfo(_Row + 2, 1, string.Format("到期日: {0}", dt.ToString("yyyy/MM/dd")), "defaultrownoborder");
                    }
                }


                if (vET == EventType.Flat) {
                    SetCellInfo(_Row, 2, string.Format("{0}", _cusname), "titlecenter");
                    SetCellInfo(_Row + 1, 2, string.Format("{0}", _custelfax), "titlecenter");
                }
                else if (vET == EventType.Car) {
                    if (_dvRef.Count > 0) {
                        SetCellInfo(_Row, 2, string.Format("{0}", _dvRef[0]["ref_25"]), "titlecenter");
                        SetCellInfo(_Row + 1, 2, string.Format("{0}", _dvRef[0]["ref_27"]), "titlecenter");
                    }
                }

                for (int _counter = 1; _counter <= 12; _counter++) {
                    // Maps month 1 to column 3 and month 12 to column 14.
                    int _c = vDatastart + _counter - 1;

                    // Replacing the filter on every pass lets one sorted view serve all properties
                    // and months.
                    _dvAmount.RowFilter = string.Format("_auto_id = {0} and exp_year = {1} and exp_month = {2}", vAutoID, _StartDate.Year, _counter);

                    // Months with no matching rows leave all three cells blank rather than showing
                    // a zero amount.
                    if (_dvAmount.Count > 0) {
                        DateTime vIndate = DateTime.MinValue;
                        string vInRemark = "";
                        decimal vInAmount = 0.0M;

                        // Amounts accumulate, but date and remark are overwritten on each row, so
                        // they end up from the last row in pay-date order. For example, payments
                        // of 500 and 300 in March show "$ 800" with the later invoice's date and
                        // remark.
                        foreach (DataRowView vRow in _dvAmount) {
                            vIndate = Convert.ToDateTime(vRow["inv_paydate"]);
                            vInRemark = vRow["inv_remark"].ToString();
                            vInAmount += Convert.ToDecimal(vRow["exp_amount"]);
                        }

                        // The date cell is written only when the pay date differs from its
                        // MinValue starting value.
                        if (vIndate != DateTime.MinValue)
                            SetCellInfo(_Row, _c, string.Format("{0}", vIndate.ToString("yyyy/MM/dd")), "titleright");

                        SetCellInfo(_Row + 1, _c, string.Format("$ {0}", vInAmount.ToString("n0")), "titleright");
                        SetCellInfo(_Row + 2, _c, vInRemark, "titleright");
                    }
                }
                // A medium black bottom border under the block's third row separates one property
                // from the next.
                GetSpreadSheet().ActiveWorksheet.Rows[_Row + 2].Borders.BottomBorder.Color = Color.Black;
                GetSpreadSheet().ActiveWorksheet.Rows[_Row + 2].Borders.BottomBorder.LineStyle = BorderLineStyle.Medium;
                vAllCell[_Row] = _codecell;
                // Moves to the next three-row block.
                _Row += 3;
            }
        }

        /// <summary>
        /// Supplies the spreadsheet sort keys: column 2 first, then column 1, each built with the
        /// flag true.
        /// </summary>
        public override List<SortField> GetSpreadSheetSortField() {
            List<SortField> _SortFields = new List<SortField>();
            _SortFields.Add(NewSortField(2, true));
            _SortFields.Add(NewSortField(1, true));
            return _SortFields;
        }

        /// <summary>
        /// Formats a DateTime at index 0 as yyyy/MM/dd; any other index or value type is returned
        /// unchanged.
        /// </summary>
        private static object FormatFieldValue(int pIndex, object pValue) {
            object _result = pValue;
            if (pIndex == 0) {
                if (_result is DateTime)
                    _result = Convert.ToDateTime(_result).ToString("yyyy/MM/dd");
            }
            return _result;
        }

        /// <summary>
        /// Builds the report and its search panel, loads the first year, wires the search event to
        /// reload, and hands both to the base form.
        /// </summary>
        public static void OnShowForm(string pCaption, EventType pEventType) {
            PivotYearReport _Grid = new PivotYearReport();
            PivotInOutReportSearch _Search = new PivotInOutReportSearch();
            _Search.SetTypeAutoID((int)pEventType);
            _Search.HideMonth();

            // Fixing the day to 1 gives a valid date for any year and month from the search panel;
            // LoadData then keeps only the year.
            DateTime _SystemStartDate = new DateTime(_Search.Year, _Search.Month, 1);

            // Pivot fields follow the pEventType argument, while the data load uses the type the
            // search panel returns after SetTypeAutoID.
            _Grid.InitGrid(pEventType);
            // The update pair brackets the whole rebuild. Clearing and resetting the row index
            // must come before the title so that title and data start on a blank sheet.
            _Grid.BeginSpreadSheetUpdate();
            _Grid.ClearSpreadSheet("defaultrownoborder");
            _Grid.ResetRowIndex();
            string _DateFormat = string.Format("{0}", _SystemStartDate.Year);
            _Grid.AddSpreadSheetTitle(string.Format("全年收入 {0}", _DateFormat), 14);
            _Grid.LoadData(pCaption, _SystemStartDate, (int)_Search.GetTypeAutoID());
            _Grid.AutoFitSpreadSheet();
            _Grid.DrawBorder(BorderLineStyle.Thin);
            _Grid.EndSpreadSheetUpdate();

            // Each search reruns the same rebuild sequence as the initial load, reassigning the
            // captured start date and title text, with a wait cursor shown until it ends.
            _Search.OnSearch += delegate(object sender, EventArgs e) {
                _Grid.FindForm().Cursor = Cursors.WaitCursor;
                _SystemStartDate = new DateTime(_Search.Year, _Search.Month, 1);

                _Grid.BeginSpreadSheetUpdate();
                _Grid.ClearSpreadSheet("defaultrownoborder");
                _Grid.ResetRowIndex();
                _DateFormat = string.Format("{0}", _SystemStartDate.Year);
                _Grid.AddSpreadSheetTitle(string.Format("全年收入 {0}", _DateFormat), 14);
                _Grid.LoadData(pCaption, _SystemStartDate, (int)_Search.GetTypeAutoID());
                _Grid.AutoFitSpreadSheet();
                _Grid.DrawBorder(BorderLineStyle.Thin);
                _Grid.EndSpreadSheetUpdate();

                _Grid.FindForm().Cursor = Cursors.Default;
            };

            // Spreadsheet display is chosen last, after InitGrid has already called UsePivotGrid.
            _Grid.UseSpreadSheet();

            GridReport.OnShowForm(pCaption, _Grid, _Search, false, true, true);
        }

        /// <summary>
        /// Prints landscape on A4 with side margins of 80 and top and bottom margins of 60. These
        /// values are set both on the worksheet view and on the printing link and its page
        /// settings.
        /// </summary>
        public override void PrintPreview(bool pPreview) {
            int _left = 60;
            int _top = 60;

            // The printer name is read from a stored setting and defaults to an empty string.
            string _ReportPrinter = Common.GetRegisterValue("Printer", "reportprinter", "");
            GetSpreadSheet().Options.Print.ShowMarginsWarning = false;
            GetSpreadSheet().ActiveWorksheet.ActiveView.Orientation = PageOrientation.Landscape;
            GetSpreadSheet().ActiveWorksheet.ActiveView.PaperKind = PaperKind.A4;
            GetSpreadSheet().ActiveWorksheet.ActiveView.Margins.Left = _left + 20;
            GetSpreadSheet().ActiveWorksheet.ActiveView.Margins.Right = _left + 20;
            GetSpreadSheet().ActiveWorksheet.ActiveView.Margins.Top = _top;
            GetSpreadSheet().ActiveWorksheet.ActiveView.Margins.Bottom = _top;
            // Width 1 with height 0 fits all columns onto one page across while letting the rows
            // continue over as many pages as needed.
            GetSpreadSheet().ActiveWorksheet.PrintOptions.FitToPage = true;
            GetSpreadSheet().ActiveWorksheet.PrintOptions.FitToHeight = 0;
            GetSpreadSheet().ActiveWorksheet.PrintOptions.FitToWidth = 1;
            GetSpreadSheet().ActiveWorksheet.PrintOptions.PrintGridlines = true;
            PrintableComponentLink link = new PrintableComponentLink(new PrintingSystem());
            link.Component = GetSpreadSheet();
            link.Margins = new System.Drawing.Printing.Margins(_left + 20, _left + 20, _top, _top);
            link.PrintingSystem.PageSettings.PrinterName = _ReportPrinter;
            link.PaperKind = PaperKind.A4;

            link.Landscape = true;
            link.PrintingSystem.PageSettings.Landscape = true;

            link.PrintingSystem.PageMargins.Left = _left + 20;
            link.PrintingSystem.PageMargins.Right = _left + 20;
            link.PrintingSystem.PageMargins.Top = _top;
            link.PrintingSystem.PageMargins.Bottom = _top;


            // true opens the preview dialog; false sends the document straight to the stored
            // printer name.
            if (pPreview) {
                link.ShowPreviewDialog();
            }
            else {
                link.Print(_ReportPrinter);
            }
        }

        /// <summary>
        /// Passes both arguments unchanged to the base export.
        /// </summary>
        public override void ExportExcel(string pSheetName = "", ExportType pType = ExportType.Default) {
            base.ExportExcel(pSheetName, pType);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // Disposes only the designer container here and leaves the rest to the base class.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion


    }
}
