/*
 * Shows a trial balance grid of account codes with debit and credit columns for a date range,
 * optionally narrowed by owner, flat and event type. The columns are defined once in the
 * constructor, and each LoadData call replaces the caption and MainDataView. OnShowForm loads from
 * the system start date to today's database date, then reloads on every search. The multi-line
 * caption built in LoadData is split again by PrintPreview to form the printed title and subtitle.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace rental.Report.Account
{
    public class TrialBalanceReport : GridReport
    {
        /// <summary>
        /// Both dates default to today and are overwritten by each LoadData call.
        /// </summary>
        private DateTime _StartDate = DateTime.Now.Date;
        private DateTime _EndDate = DateTime.Now.Date;
        private System.ComponentModel.IContainer components = null;

        public TrialBalanceReport()
        {
            InitializeComponent();

            // The grid columns are added only here, so repeated LoadData calls rebind data without
            // adding duplicate columns.
            InitGrid();
        }

        public void InitGrid()
        {
            GridView _GridView = GetGridView();

            Common.AddNewColumn(_GridView, "編號", "coa_code", 120, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "名稱", "coa_name", 200, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "其他名稱", "coa_othername", 200, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "類別名稱", "kindname", 100, DevExpress.Utils.FormatType.None, "", DevExpress.Utils.HorzAlignment.Near);
            Common.AddNewColumn(_GridView, "借項 (DR)", "dr", 150, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
            Common.AddNewColumn(_GridView, "貸項 (CR)", "cr", 150, DevExpress.Utils.FormatType.Numeric, "n2", DevExpress.Utils.HorzAlignment.Far);
        }

        public void LoadData(string pCaption, DateTime pStartDate, DateTime pEndDate, long pOwnerAutoID, long pFlatAutoID, int pEventType)
        {
            _StartDate = pStartDate;
            _EndDate = pEndDate;
            // Line breaks already in the caption become spaces, and only "{r}" markers become new
            // lines, followed by a date line. Example: "TB{r}X" gives the lines "TB", "X" and
            // "2020/01/01 - 2020/12/31".
            GridViewCaption = string.Format("{0}\r\n{1} - {2}"
                                            , pCaption.Replace("\r\n", " ").Replace("{r}", "\r\n")
                                            , _StartDate.ToString("yyyy/MM/dd") 
                                            , _EndDate.ToString("yyyy/MM/dd")
                                            );

            DataTable myViewAccount = COA.LoadCOABalance(_StartDate, _EndDate, true, "", pOwnerAutoID, pFlatAutoID, pEventType);
            MainDataView = new DataView(myViewAccount);
            GetGrid().DataSource = MainDataView;
        }

        public static void OnShowForm(string pCaption)
        {
            TrialBalanceReport _Grid = new TrialBalanceReport();
            TrialBalanceReportSearch _Search = new TrialBalanceReportSearch();
            // The search date starts at the database's current date, which is also the end date of
            // the first load.
            _Search.Date = Common.DBController.GetSystemDateTime().Date;

            DateTime _SystemStartDate = Common.GetSystemStartDate().Date;
            DateTime _SystemEndDate = _Search.Date;
            _Grid.LoadData(pCaption + _Search.GetFilterTitle("{r}"), _SystemStartDate, _SystemEndDate
                , _Search.GetOwnerAutoID(), _Search.GetFlatAutoID(), (int)_Search.GetEventType());

            _Search.OnSearch += delegate(object sender, EventArgs e)
            {
                // The start date stays fixed at the system start date captured when the form
                // opened; only the end date and the filters come from the search panel.
                _Grid.LoadData(pCaption + _Search.GetFilterTitle("{r}"), _SystemStartDate, _Search.Date
                    , _Search.GetOwnerAutoID(), _Search.GetFlatAutoID(), (int)_Search.GetEventType());
                _Grid.FocusGrid();
            };

            OnShowForm(pCaption, _Grid, _Search, false, true, false);
        }

        public override void PrintPreview(bool pPreview)
        {
            // Empty lines are removed, so a caption with blank lines can split into fewer parts.
            string[] _Captions = GridViewCaption.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            // With three or more lines, the first is the title and the second and third form the
            // subtitle; any further lines are not printed. With two lines, the second is the
            // subtitle.
            if (_Captions.Length >= 3)
            {
                TBReport.PrintReport(_Captions[0], _Captions[1] + "\r\n" + _Captions[2], MainDataView, pPreview);
            }
            else if (_Captions.Length >= 2)
            {
                TBReport.PrintReport(_Captions[0], _Captions[1], MainDataView, pPreview);
            }
            else
            {
                TBReport.PrintReport(GridViewCaption, "", MainDataView, pPreview);
            }
        }

        /// <summary>
        /// Whatever pType the caller passes, export always uses DataAware mode.
        /// </summary>
        public override void ExportExcel(string pSheetName = "", DevExpress.Export.ExportType pType = DevExpress.Export.ExportType.Default)
        {
            base.ExportExcel(pSheetName, DevExpress.Export.ExportType.DataAware);
        }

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
