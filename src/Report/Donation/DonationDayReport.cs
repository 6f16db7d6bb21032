/*
 * Shows donation totals per account and day in a grid report. OnShowForm builds the report and a
 * DonationSearch panel, loads today's range by the database clock, and reloads the grid whenever
 * the panel raises OnSearch. LoadData turns the date range and an optional customer id into one
 * SQL query whose column aliases match the field names InitGrid registers, then binds the result
 * through MainDataView. Excel export always runs in data-aware mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils;
using System.Data;
using System.Globalization;

namespace rental.Report.Donation
{
    /// <summary>
    /// 捐獻紀錄日報表
    /// </summary>
    public class DonationDayReport : GridReport
    {
        /// <summary>
        /// Range given to the last LoadData call; both start as the local date until the first
        /// load.
        /// </summary>
        private DateTime _StartDate = DateTime.Now.Date;
        private DateTime _EndDate = DateTime.Now.Date;
        /// <summary>
        /// Designer container, created in InitializeComponent and released in Dispose.
        /// </summary>
        private IContainer components = null;

        public DonationDayReport()
        {
            this.InitializeComponent();
            this.InitGrid();
        }

        #region Grid 儲存
        public void InitGrid()
        {
            var _Grid = this.GetGridView();
            // Each field name matches an alias selected in LoadData (type_name, coa_othername,
            // coa_name, cur_date, total); a name with no matching column leaves that grid column
            // empty.
            Common.AddNewColumn(_Grid, "分類", "type_name", 250, DevExpress.Utils.FormatType.None, "", HorzAlignment.Near, false, false);
            Common.AddNewColumn(_Grid, "其他名稱", "coa_othername", 200, DevExpress.Utils.FormatType.None, "", HorzAlignment.Near, false, false);
            Common.AddNewColumn(_Grid, "收款項目", "coa_name", 200, DevExpress.Utils.FormatType.None, "", HorzAlignment.Near, false, false);
            Common.AddNewColumn(_Grid, "日期", "cur_date", 100, DevExpress.Utils.FormatType.DateTime, "yyyy/MM/dd", HorzAlignment.Center, false, false);
            Common.AddNewColumn(_Grid, "金額", "total", 150, DevExpress.Utils.FormatType.Numeric, "n2", HorzAlignment.Far, false, false);
        }
        #endregion

        #region Grid加入資料
        public void LoadData(string pCaption, DateTime pStartDate, DateTime pEndDate, long pCustomerAutoID)
        {
            string customerSql = "";
            // An id of zero or below adds no customer filter; OnShowForm passes -1, so all
            // customers are listed.
            if (pCustomerAutoID > 0) customerSql = string.Format(" and Donation.don_cus_auto_id = {0} ", pCustomerAutoID);

            _StartDate = pStartDate;
            _EndDate = pEndDate;

            // Line breaks already in the caption become spaces first, then {r} markers become
            // breaks, so only the markers split lines; swapping the two Replace calls would
            // flatten the markers too. These dates use the current culture, so '/' follows its
            // date separator.
            GridViewCaption = string.Format("{0}\r\n{1} - {2}", pCaption.Replace("\r\n", " ").Replace("{r}", "\r\n"), pStartDate.ToString("yyyy/MM/dd"), pEndDate.ToString("yyyy/MM/dd"));

            // Amounts are summed per account and per don_date value. The upper bound is the day
            // after pEndDate and is exclusive, so the whole end day counts: an end on the 5th
            // gives don_date < the 6th. The invariant culture keeps the slashes literal in the SQL
            // text.
            string SqlCmd = string.Format(@"select Donation.don_coa_auto_id
                                                , ChartOfAccount.coa_name, ChartOfAccount.coa_othername
                                                , Listings.lst_name as type_name
                                                , Donation.don_date as cur_date
                                                , sum( Donation.don_amount ) as total
                                            from Donation
                                                 left join ChartOfAccount on ChartOfAccount._auto_id = Donation.don_coa_auto_id
                                                 left join Listings on Listings._auto_id = ChartOfAccount.coa_type_auto_id

                                                 where don_date >= '{0}' and don_date < '{1}'
                                                 {2}

                                                 group by Donation.don_coa_auto_id
                                                 , ChartOfAccount.coa_name, ChartOfAccount.coa_othername
                                                 , Listings.lst_name
                                                 , Donation.don_date
                                                ", pStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), pEndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), customerSql);

            DataTable _DataSource = Common.DBController.Fill(SqlCmd);

            MainDataView = new DataView(_DataSource);
            GetGrid().DataSource = MainDataView;
        }
        #endregion

        #region 主要執行函數
        public static void OnShowForm(string pCaption)
        {
            DonationDayReport _Grid = new DonationDayReport();
            DonationSearch _Search = new DonationSearch();

            // Today comes from the database clock, not the local one, and serves as both start and
            // end.
            DateTime now = Common.DBController.GetSystemDateTime().Date;
            _Search.StartDate = now.Date;
            _Search.EndDate = now.Date;

            // The first load runs before the form is shown; each later search reloads with the
            // panel's current range and gives focus back to the grid.
            _Grid.LoadData(pCaption + " " + _Search.GetFilterTitle(), _Search.StartDate, _Search.EndDate, -1);

            _Search.OnSearch += (s, e) => {
                _Grid.LoadData(pCaption + " " + _Search.GetFilterTitle(), _Search.StartDate, _Search.EndDate, -1);
                _Grid.FocusGrid();
            };

            // Hands the loaded grid and the search panel to the base class, which shows the form.
            GridReport.OnShowForm(pCaption, _Grid, _Search, false, false, false);
        }
        #endregion

        #region 報表列印
        public override void PrintPreview(bool pPreview) { }
        #endregion

        #region 輸出EXCEL
        /// <summary>
        /// 輸出EXCEL
        /// </summary>
        /// <param name="pSheetName">工作表名稱 不可用特殊符號</param>
        /// <param name="pType">輸出類型</param>
        public override void ExportExcel(string pSheetName = "", DevExpress.Export.ExportType pType = DevExpress.Export.ExportType.Default)
        {
            // Whatever pType is passed, the base export is called with DataAware.
            base.ExportExcel(pSheetName, DevExpress.Export.ExportType.DataAware);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Disposes the container only on an explicit dispose and only once InitializeComponent
            // has created it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }

}
