/*
 * Builds a balance sheet grid from asset, liability and equity account balances for a date range.
 * The rows are grouped by account kind in a fixed order, and each group shows a sum. Period
 * profit, taken as credit minus debit over income and expense accounts, is added into a configured
 * equity account. OnShowForm creates the grid and a search panel, loads the data once and reloads
 * it on every search. LoadData sets the caption and start date that PrintPreview later reads, so
 * it must run before printing.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using BaseGround;
using BaseGround.Report;

namespace rental.Report.Account
{
    public class BalanceSheetReport : GridReport
    {
        private DateTime _StartDate = DateTime.Now.Date;
        private DateTime _EndDate = DateTime.Now.Date;

        /// <summary>
        /// 設計工具所需的變數
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region 建構初始函數
        public BalanceSheetReport()
        {
            InitializeComponent();
            InitGrid();
        }

        public void InitGrid()
        {
            GridView view = GetGridView();

            Common.AddNewColumn(view, "編號", "coa_code", 120, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(view, "名稱", "coa_name", 250, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(view, "其他名稱", "coa_othername", 250, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(view, "類別名稱", "kindname", 100, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(view, "金額", "balance", 150, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);

            // Groups by kind name but orders the groups by the hidden "index" column that LoadData
            // adds, so groups appear as asset, liability, equity rather than alphabetically.
            view.Columns["kindname"].FieldNameSortGroup = "index";
            view.Columns["kindname"].Group();
            view.OptionsView.GroupFooterShowMode = DevExpress.XtraGrid.Views.Grid.GroupFooterShowMode.VisibleAlways;
            view.GroupSummary.Add(DevExpress.Data.SummaryItemType.Sum, "balance", view.Columns["balance"], "{0:n2}");
        }
        #endregion

        public void LoadData(string pCaption, DateTime pStartDate, DateTime pEndDate, long pOwnerAutoID, long pFlatAutoID, int pEventType)
        {
            _StartDate = pStartDate;
            _EndDate = pEndDate;

            // Line breaks in the incoming caption become spaces, then "{r}" markers become breaks.
            // For example, "Sheet{r}Owner A" over 2024-01-01 to 2024-12-31 gives three lines:
            // "Sheet", "Owner A", "2024/01/01 - 2024/12/31".
            GridViewCaption = string.Format("{0}\r\n{1} - {2}", pCaption.Replace("\r\n", " ").Replace("{r}", "\r\n"), pStartDate.ToString("yyyy/MM/dd"), pEndDate.ToString("yyyy/MM/dd"));
            string pFilter = string.Format(" where coa_kind = {0} or coa_kind = {1} or coa_kind = {2} ", (int)ChartOfAccountKind.Asset, (int)ChartOfAccountKind.Liability, (int)ChartOfAccountKind.Equity);
            DataTable StockData = COA.LoadCOABalance(pStartDate, pEndDate, false, pFilter, pOwnerAutoID, pFlatAutoID, pEventType);

            StockData.Columns.Add("balance", typeof(decimal));
            // This is an expression column, so it recomputes whenever dr or cr change, including
            // the profit write-back below. For example, dr 500 and cr 200 give 300.
            StockData.Columns["balance"].Expression = "(dr - cr)";

            StockData.Columns.Add("index", typeof(int));
            // Gives each row a sort key matching the group order above; any other kind gets 99 and
            // sorts last.
            foreach(DataRow row in StockData.Rows)
            {
                ChartOfAccountKind kind = (ChartOfAccountKind)Convert.ToInt32(row["coa_kind"]);
                if (kind == ChartOfAccountKind.Asset)
                    row["index"] = 0;
                else if (kind == ChartOfAccountKind.Liability)
                    row["index"] = 1;
                else if (kind == ChartOfAccountKind.Equity)
                    row["index"] = 2;
                else
                    row["index"] = 99;
            }

            #region 將本年利潤倒入
            string pProfitFilter = string.Format(" where coa_kind = {0} or coa_kind = {1} ", (int)ChartOfAccountKind.Income, (int)ChartOfAccountKind.Expense);
            DataTable ProfitData = COA.LoadCOABalance(pStartDate, pEndDate, false, pProfitFilter, pOwnerAutoID, pFlatAutoID, pEventType);
            ProfitData.Columns.Add("balance", typeof(decimal));
            // Income and expense use credit minus debit. For example, income cr 1000 and expense
            // dr 400 sum to a profit of 600.
            ProfitData.Columns["balance"].Expression = "cr - dr";

            decimal ProfitBalance = 0;
            var ProfitSum = ProfitData.Compute("sum(balance)", "");
            // Compute returns DBNull when there are no rows, and ProfitBalance then stays 0.
            if (ProfitSum != DBNull.Value)
            {
                decimal.TryParse(ProfitSum.ToString(), out ProfitBalance);                
            }

            // A setting of -1, the default, means no profit account is configured, and the merge
            // is skipped.
            long coa_pl = Common.GetSetting<long>("coa_pl", -1);
            if (coa_pl > -1)
            {
                DataTable plAccountData = Common.DBController.Fill(string.Format("select * from ChartOfAccount where _auto_id = {0}", coa_pl));
                if (plAccountData.Rows.Count > 0)
                {
                    // DataView.Find needs the sort set on the key column. It returns -1 when the
                    // configured account has no row among the loaded balances, and then nothing is
                    // changed.
                    DataView view = new DataView(StockData);
                    view.Sort = "_auto_id";
                    int plRowIndex = view.Find(coa_pl);
                    if (plRowIndex >= 0) //找到對應DataRow
                    {
                        // Adds the profit to the credit side of the account's current debit and
                        // credit. The values after CalculateBalance are written back, so the
                        // expression column updates the account's balance.
                        COA coa = new COA(ChartOfAccountKind.Equity, Convert.ToDecimal(view[plRowIndex]["dr"]), Convert.ToDecimal(view[plRowIndex]["cr"]));
                        coa.CR += ProfitBalance;
                        coa.CalculateBalance();

                        view[plRowIndex]["dr"] = coa.DR;
                        view[plRowIndex]["cr"] = coa.CR;
                    }
                }
            }
            #endregion

            // Orders rows by kind key and then by account code, binds them to the grid and opens
            // every group.
            MainDataView = new DataView(StockData);
            MainDataView.Sort = "index, coa_code";
            GetGrid().DataSource = MainDataView;
            GetGridView().ExpandAllGroups();
        }

        new public static void OnShowForm(string pCaption)
        {
            BalanceSheetReport _Grid = new BalanceSheetReport();
            TrialBalanceReportSearch _Search = new TrialBalanceReportSearch();

            // The default end date is one year after the system start, less a day; for example, a
            // start of 2024-01-01 gives 2024-12-31.
            DateTime _SystemStartDate = Common.GetSystemStartDate().Date;
            _Search.Date = _SystemStartDate.AddYears(1).AddDays(-1);            
            DateTime _SystemEndDate = _Search.Date;
            _Grid.LoadData(pCaption + _Search.GetFilterTitle("{r}"), _SystemStartDate, _SystemEndDate, _Search.GetOwnerAutoID(), _Search.GetFlatAutoID(), (int)_Search.GetEventType());

            // The search handler reuses the captured system start date, so only the end date comes
            // from the search panel.
            _Search.OnSearch += (sender, e)=>
            {
                _Grid.LoadData(pCaption + _Search.GetFilterTitle("{r}"), _SystemStartDate, _Search.Date, _Search.GetOwnerAutoID(), _Search.GetFlatAutoID(), (int)_Search.GetEventType());
                _Grid.FocusGrid();
            };

            OnShowForm(pCaption, _Grid, _Search, false, true, false);
        }

        public override void PrintPreview(bool pPreview)
        {
            // Passes the start date's year as the third print argument.
            string pOwnerName = _StartDate.ToString("yyyy");
            // Splits the caption built in LoadData. With three or more lines, the first is the
            // title and the next two form the subtitle, and any further lines are dropped. With
            // only two lines, the second is the subtitle, and a single line becomes the title with
            // an empty subtitle.
            string[] captions = base.GridViewCaption.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            if (captions.Length >= 3)
                BaseGround.Report.BSReport.PrintReport(captions[0], captions[1] + "\r\n" + captions[2], pOwnerName, MainDataView, pPreview);
            else if (captions.Length >= 2)
                BaseGround.Report.BSReport.PrintReport(captions[0], captions[1], pOwnerName, MainDataView, pPreview);
            else
                BaseGround.Report.BSReport.PrintReport(base.GridViewCaption, "", pOwnerName, MainDataView, pPreview);
        }

        public override void ExportExcel(string pSheetName = "", DevExpress.Export.ExportType pType = DevExpress.Export.ExportType.Default)
        {
            // Confirming the prompt exports with the default type; any other answer uses a
            // data-aware export.
            if (Common.ShowMessage("是否只匯出資料？") == System.Windows.Forms.DialogResult.OK)
                base.ExportExcel(pSheetName, DevExpress.Export.ExportType.Default);
            else
                base.ExportExcel(pSheetName, DevExpress.Export.ExportType.DataAware);
        }

        /// <summary>
        /// 清除任何使用中的資源
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container exists only after InitializeComponent, so it is checked for
            // null before disposing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            // 
            // BalanceSheetReport
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
