/*
 * Builds a grid report of enabled flats of one event type with their mortgage, owner, bank and
 * insurance details, and adds computed mortgage figures to each row. LoadData runs one joined
 * query, adds extra DataTable columns, defines the grid columns, then fills the computed columns
 * flat by flat from the summaries returned by Mortgage. OnShowForm creates the report and its
 * search panel, loads the data once, and on each search only re-filters the existing DataView by
 * flat code. MainDataView is the shared state between loading and filtering.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;

namespace rental.Report.Account
{
    public class MortgageDetailReport : GridReport
    {
        private System.ComponentModel.IContainer components = null;

        public MortgageDetailReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the grid for flats whose flat_type equals the numeric value of pType, replacing
        /// MainDataView and the grid's data source on each call.
        /// </summary>
        public void LoadData(EventType pType)
        {
            // Left joins keep every enabled flat even when it has no FlatMortgage, Owner or
            // Listings row; those columns are then DBNull. A flat with several FlatMortgage rows
            // appears once per row, and each such row gets the same computed figures below.
            string _Select = string.Format(@"select Flat.*, [mor_flat_auto_id]
                              ,[mor_bank_auto_id]
                              ,[mor_load]
                              ,[mor_account]
                              ,[mor_price]
                              ,[mor_period]
                              ,[mor_enddate]
                              ,[mor_interest]
                              ,[mor_rate]
                              ,[mor_land]
                              ,[mor_fee]
                              ,[mor_insur_price]
                              ,[mor_insur_fire]
                              ,[mor_insur_no]
                              ,[mor_insur_policy]
                              ,[mor_insur_enddate]
                              ,[mor_remark]
                              ,[mor_loan]
                            ,[mor_fire_price]
                            ,[mor_fire_no]
                            ,[mor_fire_policy]
                            ,[mor_fire_enddate]
                              , Owner.own_name
                              , Listings.lst_name
                            from Flat
                            left join FlatMortgage on FlatMortgage.mor_flat_auto_id = Flat._auto_id
                            left join Owner on Owner._auto_id = Flat.flat_own_auto_id
                            left join Listings on Listings._auto_id = FlatMortgage.mor_bank_auto_id
                            where Flat.flat_enabled=1 and Flat.flat_type = {0} 
                            order by flat_code", (int)pType);
            DataTable _DT = Common.DBController.Fill(_Select);
            // These columns are not in the query result and are filled per row in the loop;
            // rentdate and mortgageperiod are untyped, so they hold the formatted strings built
            // below.
            _DT.Columns.Add("rentdate");
            _DT.Columns.Add("mortgageperiod");
            _DT.Columns.Add("mortgageenddate", typeof(DateTime));
            _DT.Columns.Add("mortgagebalance", typeof(decimal));
            _DT.Columns.Add("mortgagecapital", typeof(decimal));
            _DT.Columns.Add("mortgageinterest", typeof(decimal));
            _DT.Columns.Add("mortgagepaid", typeof(decimal));
            _DT.Columns.Add("mortgageyear", typeof(decimal));
            // The expression may only be set after both referenced columns exist. Because the loop
            // writes both for every row, the balance is never DBNull. Example: capital 500,000 and
            // interest 40,000 give 540,000.
            _DT.Columns["mortgagebalance"].Expression = "mortgagecapital + mortgageinterest";

            GridView _GridView = GetGridView();
            // FixedStyle.Left keeps owner, flat code and bank visible while the wide report is
            // scrolled horizontally.
            Common.AddNewColumn(_GridView, "業主", "own_name", 100, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near).Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            Common.AddNewColumn(_GridView, "物業", "flat_code", 100, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near).Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            Common.AddNewColumn(_GridView, "按揭銀行", "lst_name", 80, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near).Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
            Common.AddNewColumn(_GridView, "Load#", "mor_load", 120, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "Load 入數戶口", "mor_account", 150, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "買入價", "mor_loan", 180, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "期數", "mortgageperiod", 150, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Center);
            Common.AddNewColumn(_GridView, "按揭至", "mortgageenddate", 100, DevExpress.Utils.FormatType.DateTime, "yyyy/MM/dd", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "按揭餘數", "mortgagebalance", 150, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "供款本金", "mortgagecapital", 150, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "利息", "mortgageinterest", 150, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "供款總數", "mortgagepaid", 150, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "餘下期數(年)", "mortgageyear", 150, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far, true);
            Common.AddNewColumn(_GridView, "利率", "mor_interest", 80, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far, true);
            Common.AddNewColumn(_GridView, "租金", "flat_rental_size1", 100, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "租約", "rentdate", 200, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Center);
            Common.AddNewColumn(_GridView, "差餉", "mor_rate", 120, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "地租", "mor_land", 120, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "管理費", "mor_fee", 120, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "第三者保險", "mor_insur_price", 120, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "Co.", "mor_insur_no", 100, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "Policy No.", "mor_insur_policy", 150, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "到期日", "mor_insur_enddate", 120, DevExpress.Utils.FormatType.DateTime, "yyyy/MM/dd", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "火險", "mor_fire_price", 120, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "Co. (火險)", "mor_fire_no", 100, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "Policy No. (火險)", "mor_fire_policy", 150, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "到期日 (火險)", "mor_fire_enddate", 120, DevExpress.Utils.FormatType.DateTime, "yyyy/MM/dd", DevExpress.Utils.HorzAlignment.Near);

            // One Mortgage instance serves all flats, so LoadCOAAutoID runs once, before the
            // per-flat loop.
            Mortgage _Mortgage = new Mortgage();
            _Mortgage.LoadCOAAutoID();

            DateTime _TodayDate = Common.DBController.GetSystemDateTime().Date;
            foreach (DataRow _FlatRow in _DT.Rows)
            {
                // _auto_id comes from Flat.* in the query and is the key for both Mortgage
                // lookups.
                long _flat_auto_id = Convert.ToInt64(_FlatRow["_auto_id"]);
                DataTable _MSdt = _Mortgage.GetMortgageSummary(_flat_auto_id);
                // The totals restart at zero for each flat, so a flat with no summary rows shows
                // zero amounts and a period of "0 / 0".
                decimal _totalamounttoday = 0, _totalamount = 0, _totalinterest = 0, _totalinteresttoday = 0;
                decimal _count = 0, _counttoday = 0;
                DateTime _totaldate = _TodayDate;
                DataRow _row;

                foreach (DataRow _SummaryRow in _MSdt.Rows)
                {
                    // Summary rows are split by sumtype: sumtype 0 feeds capital, interest and the
                    // first count, sumtype 1 feeds the paid total and the second count. Rows with
                    // any other sumtype are ignored.
                    if (Convert.ToInt32(_SummaryRow["sumtype"]) == 0)
                    {
                        _totalamount += Convert.ToDecimal(_SummaryRow["totalamount"]);
                        _totalinterest += Convert.ToDecimal(_SummaryRow["totalinterest"]);
                        _count += Convert.ToDecimal(_SummaryRow["totalcount"]);
                    }
                    else if (Convert.ToInt32(_SummaryRow["sumtype"]) == 1)
                    {
                        _totalamounttoday += Convert.ToDecimal(_SummaryRow["totalamount"]);
                        _totalinteresttoday += Convert.ToDecimal(_SummaryRow["totalinterest"]);
                        _counttoday += Convert.ToDecimal(_SummaryRow["totalcount"]);
                    }
                }
                // Paid is taken only from sumtype 1 rows (amount plus interest), while capital and
                // interest come only from sumtype 0 rows.
                _FlatRow["mortgagepaid"] = _totalamounttoday + _totalinteresttoday;
                _FlatRow["mortgagecapital"] = _totalamount;
                _FlatRow["mortgageinterest"] = _totalinterest;
                // The sumtype 0 count is divided by 12 to get years, e.g. 180 gives 15.00.
                _FlatRow["mortgageyear"] = _count / 12;
                // Shows the sumtype 0 count over the sum of both counts, e.g. counts 180 and 60
                // give "180 / 240".
                _FlatRow["mortgageperiod"] = string.Format("{0} / {1}", _count, _counttoday + _count);

                _row = _Mortgage.GetMortgageLastDate(_flat_auto_id, Mortgage.MortgageDateType.LastDate);
                // When no row is found, mortgageenddate stays DBNull and the date cell shows
                // blank.
                if (_row != null) _FlatRow["mortgageenddate"] = _row["flp_date"];

                // rentdate is set only when both tenancy dates are present; otherwise it stays
                // DBNull.
                if (!_FlatRow.IsNull("flat_startdate") && !_FlatRow.IsNull("flat_enddate"))
                    _FlatRow["rentdate"] = string.Format("{0} - {1}", Convert.ToDateTime(_FlatRow["flat_startdate"]).ToString("yyyy/MM/dd"), Convert.ToDateTime(_FlatRow["flat_enddate"]).ToString("yyyy/MM/dd"));
            }


            // The view wraps the filled table so that OnShowForm can apply RowFilter without
            // reloading.
            MainDataView = new DataView(_DT);
            GetGrid().DataSource = MainDataView;
        }


        /// <summary>
        /// Loads the report once for EventType.Flat; later searches only filter the loaded rows and
        /// never query the database again.
        /// </summary>
        public static void OnShowForm(string pCaption)
        {
            MortgageDetailReport _Grid = new MortgageDetailReport();
            MortgageDetailReportSearch _Search = new MortgageDetailReportSearch();

            _Grid.LoadData(EventType.Flat);

            // An empty code clears the filter; otherwise it matches flat codes containing the
            // text. Single quotes are stripped so the text cannot end the filter's string literal,
            // e.g. "A'1" becomes "A1".
            _Search.OnSearch += delegate(object sender, EventArgs e)
            {
                if (_Grid.MainDataView != null)
                {
                    if (string.IsNullOrEmpty(_Search.Code)) _Grid.MainDataView.RowFilter = "";
                    else _Grid.MainDataView.RowFilter = string.Format("flat_code like '%{0}%'", _Search.Code.Replace("'", ""));
                }
                _Grid.FocusGrid();
            };

            OnShowForm(pCaption, _Grid, _Search, true, false, false);
        }

        /// <summary>
        /// Releases the designer container before the base class disposes the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
