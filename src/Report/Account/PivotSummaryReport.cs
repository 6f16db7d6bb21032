/*
 * Builds a monthly summary report that loads flats with a mortgage, flats without one and cars
 * into one grid, and stacks the three blocks in a spreadsheet. OnShowForm creates the report and
 * its search panel and attaches a search handler; each search calls LoadData three times. For each
 * call, LoadData reads the event-column layout from settings into _EventColumnList, queries the
 * flats, rebuilds the grid columns and fills computed money and mortgage columns row by row.
 * PrepareEvent and then LoadEvent add and fill the configurable "col_N" columns; both walk
 * _EventColumnList with the same running counter, so their keys match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using EvlaViaCore;
using System.IO;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraSpreadsheet;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Spreadsheet;
using System.Linq;

namespace rental.Report.Account
{
    /// <summary>
    /// Report grid that can show its rows as a plain grid, a pivot grid or a spreadsheet; the base
    /// GridReport supplies the grid, the spreadsheet and the form wiring.
    /// </summary>
    public class PivotSummaryReport : GridReport
    {
        /// <summary>
        /// Maps an event ID to the column specs configured for it; a spec may start with '!', '#'
        /// or '@' and may hold a "field|caption" pair. InitEventList rebuilds it on every LoadData,
        /// so it only ever holds the layout of the most recent block.
        /// </summary>
        public Dictionary<int, List<string>> _EventColumnList = new Dictionary<int, List<string>>();

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The designer setup runs first. The report then turns on both its pivot-grid and
        /// spreadsheet modes so that OnShowForm can write into the spreadsheet right away.
        /// </summary>
        public PivotSummaryReport()
            : base()
        {
            InitializeComponent();
            UsePivotGrid();
            UseSpreadSheet();
        }

        /// <summary>
        /// Picks the settings key from the type and mortgage flag and replaces _EventColumnList
        /// with its contents. Flats read one of two keys depending on pMortgage, and cars read a
        /// third. Any other type leaves the list empty, so no event columns are built.
        /// </summary>
        public void InitEventList(EventType pType,bool pMortgage)
        {
            // Cleared first, so entries from a previous block never carry over when the new
            // setting is empty or missing.
            _EventColumnList.Clear();
            
            if (pType == EventType.Flat)
            {
                if(pMortgage)
                {
                    string _Format = Common.GetSetting("report_sumflat_mor", "");
                    ReadEventFromString(_Format);
                }   
                else
                {
                    string _Format = Common.GetSetting("report_sumflat", "");
                    ReadEventFromString(_Format);

                }
               
            }
            else if (pType == EventType.Car)
            {
                string _Format = Common.GetSetting("report_sumcar", "");
                ReadEventFromString(_Format);
                
            }
        }
        /// <summary>
        /// Each non-empty line has the form "id,spec1,spec2,…". For example,
        /// "5,Inspection,#Rent|Monthly rent" maps 5 to ["Inspection", "#Rent|Monthly rent"]. Lines
        /// with fewer than two fields or a non-integer first field are skipped. A repeated ID
        /// replaces the earlier list.
        /// </summary>
        private void ReadEventFromString(string _Format)
        {
            if (!string.IsNullOrEmpty(_Format))
            {
                
                StringReader rdr = new StringReader(_Format);
                string s;

                while ((s = rdr.ReadLine()) != null)
                {
                    if (!string.IsNullOrEmpty(s))
                    {
                        // A plain comma split with no trimming, so spaces around a spec stay part
                        // of its name, and empty fields become empty specs.
                        string[] _Split = s.Split(",".ToCharArray());
                        if (_Split.Length >= 2)
                        {
                            int _EventID = -1;
                            if (int.TryParse(_Split[0], out _EventID))
                            {
                                // Everything after the ID is copied into the list, so one ID can
                                // define any number of columns.
                                string[] _NameArray = new string[_Split.Length - 1];
                                Array.Copy(_Split, 1, _NameArray, 0, _NameArray.Length);
                                _EventColumnList[_EventID] = new List<string>(_NameArray);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the report and its search panel, prepares the spreadsheet once, and puts all
        /// loading in the OnSearch handler. The handler clears and redraws the whole sheet on every
        /// search. The locals below are captured by that handler and reassigned on each run.
        /// </summary>
        public static void OnShowForm(string pCaption, EventType pEventType)
        {
            double _IncomeTotal = 0;
            double _ExpenseTotal = 0;
            double _MortgageTotal = 0;
            PivotSummaryReport _Grid = new PivotSummaryReport();
            PivotInOutReportSearch _Search = new PivotInOutReportSearch();
            // The report type comes from the caller's event type, and the owner picker is hidden.
            _Search.SetTypeAutoID((int)pEventType);
            _Search.HideOwner();
            DateTime _SystemStartDate = new DateTime(
                                    _Search.Year,
                                    _Search.Month,
                                    1);

            // The first fill happens inside one update bracket. It only sets up column keys and
            // layout; rows are added later by the search handler.
            _Grid.BeginSpreadSheetUpdate();
            _Grid.ClearSpreadSheet();
            _Grid.ResetRowIndex();
          
            long _OwnerAutoID = _Search.GetOwnerAutoID();
            string _OwnerName = _Search.GetOwnerName();

            // The owner filter always limits flats by type and adds the owner only when one is
            // chosen (ID above -1).
            string _OwnerWhere = string.Format(@" where flat_type = {0}"
                   , _Search.GetTypeAutoID());

            if (_OwnerAutoID > -1)
                _OwnerWhere += string.Format(@" and flat_own_auto_id = {0}"
                    , _OwnerAutoID);

            string _BuildingSql = @"select
                                    distinct Building.blg_name
                                    from Building
                                    left join Flat on Flat.flat_blg_auto_id = Building._auto_id
                                    " +  _OwnerWhere;


            DataTable _BuildingDataTable = Common.DBController.Fill(_BuildingSql);

            // Building names become spreadsheet column keys starting at index 4. With three
            // buildings, for example, they take keys 4, 5 and 6 in query order.
            int _Index = 4;
            _Grid.ClearSpreadSheetColumnKey();
            foreach (DataRow _BuildingRow in _BuildingDataTable.Rows)
            {
                _Grid.SetSpreadSheetColumnKey(_BuildingRow["blg_name"].ToString(), _Index++);
            }
            _Grid.HideShowSpreadSheetColumn(0,false);
            _Grid.AutoFitSpreadSheet();
            _Grid.EndSpreadSheetUpdate();

            
            // Runs for each search: it shows a wait cursor, clears the sheet, and writes three
            // labelled blocks from top to bottom. The cursor is only changed when the report is
            // already hosted in a form.
            _Search.OnSearch += delegate(object sender, EventArgs e)
            {
                if(_Grid.FindForm()!=null)
                {
                    _Grid.FindForm().Cursor = Cursors.WaitCursor;
                }
                _SystemStartDate = new DateTime(
                                        _Search.Year,
                                        _Search.Month,
                                        1);
                // Totals and row position are reset so that a second search starts from a blank
                // sheet.
                _IncomeTotal = 0;
                _ExpenseTotal = 0;
                _MortgageTotal = 0;
                _Grid.BeginSpreadSheetUpdate();
                _Grid.ClearSpreadSheet();
                _Grid.ResetRowIndex();

                _OwnerAutoID = _Search.GetOwnerAutoID();
                _OwnerName = _Search.GetOwnerName();

                _OwnerWhere = string.Format(@" where flat_type = {0}"
                       , _Search.GetTypeAutoID());

                if (_OwnerAutoID > -1)
                    _OwnerWhere += string.Format(@" and flat_own_auto_id = {0}"
                        , _OwnerAutoID);

                _BuildingSql = @"select
                                    distinct Building.blg_name
                                    from Building
                                    left join Flat on Flat.flat_blg_auto_id = Building._auto_id
                                    " + _OwnerWhere;

                // For a car search the keys come from distinct flat codes instead of building
                // names, reusing the "blg_name" alias so that the code below reads the same field.
                if (_Search.GetEventType() == EventType.Car)
                {
                    _BuildingSql = @"select
                                    distinct Flat.flat_code as blg_name
                                    from Flat
                                    " + _OwnerWhere;
                }

                _BuildingDataTable = Common.DBController.Fill(_BuildingSql);

                _Grid.GetGrid().DataSource = new DataView(_BuildingDataTable);

                GridView _GridView = _Grid.GetGridView();

                // The first block's caption goes in row 0, column 1. The following blocks place
                // theirs one row above the current row index that the previous AddMainGrid left.
                _Grid.SetCellInfo(0, 1, "有按揭物業", "rowfieldcaption");
                // LoadData rebuilds the grid's columns and data source each time, so each block
                // has to be added with AddMainGrid before the next LoadData replaces them. The
                // mortgaged-flat, non-mortgaged-flat and car order fixes the layout of the sheet.
                _Grid.LoadData(EventType.Flat, true, new DateTime(_Search.Year, _Search.Month, 1), _OwnerAutoID);
                _Grid.AddMainGrid(3);

                _Grid.SetCellInfo(_Grid.GetCurrentRowIndex() -1  , 1, "無按揭物業", "rowfieldcaption");
                _Grid.LoadData(EventType.Flat, false, new DateTime(_Search.Year, _Search.Month, 1), _OwnerAutoID);
                _Grid.AddMainGrid(3);

                _Grid.SetCellInfo(_Grid.GetCurrentRowIndex() - 1, 1, "中港車牌", "rowfieldcaption");
                _Grid.LoadData(EventType.Car, false, new DateTime(_Search.Year, _Search.Month, 1), _OwnerAutoID);
                _Grid.AddMainGrid(0);

                _Grid.AutoFitSpreadSheet();
                _Grid.EndSpreadSheetUpdate();
                if (_Grid.FindForm() != null)
                {
                    _Grid.FindForm().Cursor = Cursors.Default;
                }
            };

            
            // The handler is attached before PerformSearch, so a search started there already
            // fills the sheet before the form is shown.
            _Grid.UseSpreadSheet();

            _Search.PerformSearch();

            GridReport.OnShowForm(pCaption, _Grid, _Search, false,true,true);
        }

        /// <summary>
        /// Returns the amount of the single most recent matching FlatExpense row, not a sum, or 0
        /// when nothing matches or the amount is null. Each optional filter is added only when
        /// given: an account group above -1, a start and end date, and paid-only.
        /// </summary>
        public decimal GetExpense(long pFlatAutoID
            , DateTime? pStartDate = null
            , DateTime? pEndDate = null
            , int pAccountGroup = -1
            , bool pPaidOnly = false )
        {
            decimal _Current = 0;

            string _Sql = string.Format(@"select exp_amount as total from FlatExpense where exp_flat_auto_id = {0} ", pFlatAutoID);
            if (pAccountGroup > -1)
            {
                _Sql += string.Format(@" and exp_grp_auto_id = {0} ", pAccountGroup);
            }

            if(pStartDate.HasValue)
            {
                _Sql += string.Format(@" and exp_date >= '{0}' "
                    , pStartDate.Value.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture)
                    );
            }

            if (pEndDate.HasValue)
            {
                // The end bound is made exclusive one day later, so the whole end day is included.
                // An end date of the 30th becomes "exp_date < the 1st of the next month".
                _Sql += string.Format(@" and exp_date < '{0}' "
                    , pEndDate.Value.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture)
                    );
            }

            if (pPaidOnly)
            {
                // A row counts as paid when its invoice link is above -1.
                _Sql += " and exp_inv_auto_id > -1 ";
            }

            // Newest first, because only Rows[0] is read below.
            _Sql += " order by exp_date desc";

            DataTable _DataTable = Common.DBController.Fill(_Sql);
            if (_DataTable.Rows.Count > 0)
            {
                if (!_DataTable.Rows[0].IsNull("total"))
                {
                    _Current = Convert.ToDecimal(_DataTable.Rows[0]["total"]);
                }
            }
            return _Current;
        }

        /// <summary>
        /// Fills the grid with one block of flats or cars for the month of pDate. It selects rows
        /// by type, owner and mortgage state, builds the visible columns for that block, adds the
        /// configured event columns and computes the per-row figures. It ends with MainDataView set
        /// as the grid's data source.
        /// </summary>
        public void LoadData(EventType pType, bool pMortgage,DateTime pDate,long pOwnerAutoID = -1)
        {
            Mortgage _Mortgage = new Mortgage();
            // Loads the mortgage's chart-of-account ID, which the mortgage filters below use to
            // find mortgage payments.
            _Mortgage.LoadCOAAutoID();

            long _MainAccount = -1;
            long _OtherAccount = -1;

            string _MainAccountAutoIDString = "";
            string _OtherAccountAutoIDString = "";

            // Account IDs for the two extra expense columns come from settings as text and are
            // parsed below.
            _OtherAccountAutoIDString = Common.GetSetting("report_sumother", "");
            _MainAccountAutoIDString = Common.GetSetting("report_summain", "");

            Int64.TryParse(_OtherAccountAutoIDString, out _OtherAccount);
            Int64.TryParse(_MainAccountAutoIDString, out _MainAccount);

            string _SqlWhere = "";

            // Must run before PrepareEvent and LoadEvent, which both read _EventColumnList.
            InitEventList(pType,pMortgage);

            if (pOwnerAutoID > -1)
            {
                _SqlWhere += string.Format(@" and flat_own_auto_id = {0} ", pOwnerAutoID);
            }

            if (pType == EventType.Flat)
            {
                if (pMortgage)
                {
                    // A flat counts as mortgaged when it has a bank, at least one FlatPayment on
                    // the mortgage account, and is not marked as mortgage-done, with a null flag
                    // read as 0.
                    _SqlWhere += string.Format(@" and 
                                    mor_bank_auto_id > -1
                                    and
                                    (select count(_auto_id) as total from [FlatPayment] 
                                    where flp_coa_auto_id = {0}
                                    and flp_flat_auto_id = Flat._auto_id) > 0
                                    and isnull(flat_mortgage_done,0) != 1
                                    ", _Mortgage.COAAutoID);
                }
                else
                {
                    // The non-mortgaged block takes flats with no bank or no mortgage payments,
                    // plus every flat marked as mortgage-done.
                    _SqlWhere += string.Format(@" and 
                                    (
                                        (
                                        mor_bank_auto_id <= -1
                                        or
                                        (select count(_auto_id) as total from [FlatPayment] 
                                        where flp_coa_auto_id = {0}
                                        and flp_flat_auto_id = Flat._auto_id) <= 0
                                        )
                                        or isnull(flat_mortgage_done,0) = 1
                                    )
                                    
                                    ", _Mortgage.COAAutoID);
                }
                
            }

            // Only enabled flats of the requested type are selected, with the extra filters
            // appended. They are sorted by owner name and then code, which becomes the row order
            // in the grid and the sheet.
            string pSQL = string.Format(
                            @"select Flat.*, [mor_flat_auto_id]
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
                               , Customer.cus_name
                               , Customer.cus_othername
                               , Customer.cus_othername2
                               , Customer.cus_tel
                               , Customer.cus_email
                               , Customer.cus_address
                               , Customer.cus_remark
                               , Customer.cus_fax
                               , FlatRef.ref_remark1
                               , FlatRef.ref_remark2
                               , FlatRef.ref_remark3
                               , FlatRef.ref_remark4
                               , FlatRef.ref_remark5
                            from Flat
                            left join FlatMortgage on FlatMortgage.mor_flat_auto_id = Flat._auto_id
                            left join Owner on Owner._auto_id = Flat.flat_own_auto_id
                            left join Listings on Listings._auto_id = FlatMortgage.mor_bank_auto_id
                            left join Customer on Customer._auto_id = Flat.flat_cus_auto_id
                            left join FlatRef on FlatRef.ref_flat_auto_id = Flat._auto_id
                            where Flat.flat_enabled=1 and Flat.flat_type = {0} 
                            " + _SqlWhere + @"
                            order by Owner.own_name, flat_code"
                            , (int)pType);

            DataTable pResult = Common.DBController.Fill(pSQL);

            // Columns filled in code below. Most are typed decimal so the grid can format them as
            // numbers; rentdate and mortgageperiod hold text.
            pResult.Columns.Add("rentdate");
            pResult.Columns.Add("mortgageperiod");
            pResult.Columns.Add("mortgageenddate", typeof(DateTime));
            pResult.Columns.Add("mortgagebalance", typeof(decimal));
            pResult.Columns.Add("mortgagecapital", typeof(decimal));
            pResult.Columns.Add("mortgagecapitalremain", typeof(decimal));
            pResult.Columns.Add("mortgageinterest", typeof(decimal));
            pResult.Columns.Add("mortgagepaid", typeof(decimal));
            pResult.Columns.Add("mortgageyear", typeof(decimal));
            pResult.Columns.Add("mortgagemonthly", typeof(decimal));
            pResult.Columns.Add("monthlydeposit", typeof(decimal));
            pResult.Columns.Add("monthlyrent", typeof(decimal));
            pResult.Columns.Add("monthlyothers", typeof(decimal));
            pResult.Columns.Add("monthlyexpense", typeof(decimal));
            pResult.Columns.Add("monthlypayment", typeof(decimal));
            pResult.Columns.Add("paymentothers", typeof(decimal));
            pResult.Columns.Add("paymentmain", typeof(decimal));
            pResult.Columns.Add("grandexpense", typeof(decimal));
            pResult.Columns.Add("grandpayment", typeof(decimal));

            // The balance is computed by the DataTable whenever capital or interest is set, so it
            // is never assigned directly.
            pResult.Columns["mortgagebalance"].Expression = "mortgagecapital + mortgageinterest";

             GridView _GridView = GetGridView();

             // Columns are cleared because the same grid view is reused for every block, and each
             // block has its own column set.
             _GridView.Columns.Clear();
             Common.AddNewColumn(_GridView, "", ""
                , 100, FormatType.None, "", HorzAlignment.Near, false, false);
             Common.AddNewColumn(_GridView, "公司名", "own_name"
                 , 100, FormatType.None, "", HorzAlignment.Near, false, false);
             Common.AddNewColumn(_GridView,"編號","flat_code"
                 , 100, FormatType.None, "", HorzAlignment.Near, false, false);

             if (pType == EventType.Flat)
             {
                Common.AddNewColumn(_GridView, "地址", "flat_fulladdress"
                , 100, FormatType.None, "", HorzAlignment.Near, false, false);
             }

             // For cars, the field bound here is later overwritten from FlatRef with the monthly
             // cost.
             Common.AddNewColumn(_GridView, "租金", "flat_rental_size1"
               , 100, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);

             if (pType == EventType.Car)
             {
                 Common.AddNewColumn(_GridView, "買入價", "mor_loan"
                    , 180, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);
             }
             else if (pType == EventType.Flat)
             {//商業登記證日 (日/月)	核數日 (日/月)	
                 // The last argument differs only on these two day/month date columns.
                 Common.AddNewColumn(_GridView, "商業登記證日 (日/月)", "flat_register_date"
                , 100, FormatType.DateTime, "dd/MM", HorzAlignment.Center, false, true);
                 Common.AddNewColumn(_GridView, "核數日 (日/月)", "flat_audit_date"
                 , 100, FormatType.DateTime, "dd/MM", HorzAlignment.Center, false, true);

                 if (pMortgage)
                 {
                     Common.AddNewColumn(_GridView, "每月供款", "mortgagemonthly"
                        , 180, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);
                 }
                 else
                 {
                     Common.AddNewColumn(_GridView, "買入價", "mor_loan"
                    , 180, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);
                 }

             }

             // Only the mortgaged-flat block gets the loan breakdown columns. Their values come
             // from the mortgage summary loop further down.
             if (pType == EventType.Flat)
             {
                 if (pMortgage)
                 {
                     Common.AddNewColumn(_GridView, "買入價", "mor_loan"
                        , 180, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);
                     Common.AddNewColumn(_GridView, "貸款額", "mortgagebalance"
                        , 180, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);
                     Common.AddNewColumn(_GridView, "供款期", "mortgageperiod"
                        , 100, FormatType.None, "", HorzAlignment.Center, false, false);
                     Common.AddNewColumn(_GridView, "利息", "mortgageinterest"
                        , 180, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);
                     Common.AddNewColumn(_GridView, "本金", "mortgagecapital"
                        , 180, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);
                     Common.AddNewColumn(_GridView, "尚餘本金", "mortgagecapitalremain"
                        , 180, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);
                 }
             }
 
            // This income column is bound to "monthlyexpense", which is filled from COA income
            // below; "monthlypayment" holds the expenses.
            Common.AddNewColumn(_GridView, "收入", "monthlyexpense"
               , 120, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);


             Common.AddNewColumn(_GridView, "支出", "monthlypayment"
               , 120, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);

             Common.AddNewColumn(_GridView, "什項支出", "paymentothers"
               , 120, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);

             Common.AddNewColumn(_GridView, "維修支出", "paymentmain"
               , 120, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);

             Common.AddNewColumn(_GridView, "累積年收入", "grandexpense"
               , 120, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);

             Common.AddNewColumn(_GridView, "累積年支出", "grandpayment"
               , 120, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);

             Common.AddNewColumn(_GridView, "租戶名", "cus_name"
             , 120, FormatType.None, "", HorzAlignment.Near, false, false);
             Common.AddNewColumn(_GridView, "租戶電話", "cus_tel"
                 , 120, FormatType.None, "", HorzAlignment.Near, false, false);
             Common.AddNewColumn(_GridView, "租戶地址", "cus_address"
                 , 120, FormatType.None, "", HorzAlignment.Near, false, false);
             Common.AddNewColumn(_GridView, "租戶電郵", "cus_email"
                 , 120, FormatType.None, "", HorzAlignment.Near, false, false);
             Common.AddNewColumn(_GridView, "按金", "monthlydeposit"
               , 120, FormatType.Numeric, "n2", HorzAlignment.Far, false, false);

             if (pType == EventType.Flat)
             {
                 Common.AddNewColumn(_GridView, "起租日", "flat_startdate"
                    , 120, FormatType.DateTime, "yyyy/MM/dd", HorzAlignment.Center, false, false);
                 Common.AddNewColumn(_GridView, "完租日", "flat_enddate"
                    , 120, FormatType.DateTime, "yyyy/MM/dd", HorzAlignment.Center, false, false);
                 Common.AddNewColumn(_GridView, "備註1", "flat_remark"
                    , 120, FormatType.None, "", HorzAlignment.Near, false, false);
             }
             else if (pType == EventType.Car)
             {
                 Common.AddNewColumn(_GridView, "備註1", "flat_remark"
                    , 120, FormatType.None, "", HorzAlignment.Near, false, false);
                 Common.AddNewColumn(_GridView, "備註2", "ref_remark1"
                    , 120, FormatType.None, "", HorzAlignment.Near, false, false);
                
             }

             // The reporting window covers the whole month of pDate. For a 30-day month, the start
             // is the 1st and the end is the 1st of the next month minus one day, which is the
             // 30th.
             DateTime pCurrentDate = Common.DBController.GetSystemDateTime().Date;
             DateTime pCurrentStart = new DateTime(pDate.Year, pDate.Month, 1);
             DateTime pCurrentEnd = pCurrentStart.AddMonths(1).AddDays(-1);

             // Creates the col_N data and grid columns that LoadEvent writes to, so it must come
             // first.
             PrepareEvent(pResult, _GridView);

            
             // With no end date, each event column is read over the month from pCurrentStart to
             // its last day.
             LoadEvent(pResult, pCurrentStart, null, false);

             foreach (DataRow _DataRow in pResult.Rows)
             {
                 Int64 _FlatAutoID = Convert.ToInt64(_DataRow["_auto_id"]);

                 DataTable _MortgageSummary = _Mortgage.GetMortgageSummary(_FlatAutoID);
                 DataTable _MortgageSummaryMonth = _Mortgage.GetMortgageSummary(_FlatAutoID, pCurrentStart, pCurrentEnd);

                 // Group 1 is read with no date range, and groups 2 and 3 only within the month.
                 // Each call returns the latest paid row, not a total.
                 decimal _Deposit = GetExpense(_FlatAutoID, null, null, 1, true);
                 decimal _Rent = GetExpense(_FlatAutoID, pCurrentStart, pCurrentEnd, 2, true);
                 decimal _Others = GetExpense(_FlatAutoID, pCurrentStart, pCurrentEnd, 3, true);
                 _DataRow["monthlydeposit"] = _Deposit;
                 _DataRow["monthlyrent"] = _Rent;
                 _DataRow["monthlyothers"] = _Others;

                 // Month income over all accounts for this flat, kind Income.
                 _DataRow["monthlyexpense"] = COA.GetCOAIncome(
                        -1,
                        pCurrentStart,
                        pCurrentEnd,
                        _FlatAutoID,
                        -1,
                        ChartOfAccountKind.Income
                        );

                 _DataRow["monthlypayment"] = COA.GetCOAPayment(
                        -1,
                        pCurrentStart,
                        pCurrentEnd,
                        _FlatAutoID,
                        false,
                        ChartOfAccountKind.Expense
                        );

                 int _AccountSign = new COA(ChartOfAccountKind.Expense, 0).GetDRSide() ? 1 : (-1);

                 // The two extra expense columns are filled only when their account setting parsed
                 // to an ID above -1, and are 0 otherwise.
                 if (_OtherAccount > -1)
                 {
                     _DataRow["paymentothers"] = COA.GetCOAPayment(
                        _OtherAccount,
                         pCurrentStart,
                         pCurrentEnd,
                         _FlatAutoID,
                         true
                         );
                 }
                 else
                 {
                     _DataRow["paymentothers"] = 0;
                 }

                 if (_MainAccount > -1)
                 {
                     _DataRow["paymentmain"] = COA.GetCOAPayment(
                        _MainAccount,
                         pCurrentStart,
                         pCurrentEnd,
                         _FlatAutoID,
                        true
                         );
                 }
                 else
                 {
                     _DataRow["paymentmain"] = 0;
                 }

                 // The yearly totals span the full calendar year of pDate, January 1 to December
                 // 31, not just up to the report month.
                 _DataRow["grandexpense"] = COA.GetCOAIncome(
                        -1,
                        new DateTime(pDate.Year,1,1),
                        new DateTime(pDate.Year, 12, 31),
                        _FlatAutoID,
                        -1,
                        ChartOfAccountKind.Income
                        );

                 _DataRow["grandpayment"] = COA.GetCOAPayment(
                        -1,
                        new DateTime(pDate.Year, 1, 1),
                        new DateTime(pDate.Year, 12, 31),
                        _FlatAutoID,
                        false,
                        ChartOfAccountKind.Expense
                        );

                 decimal _TotalCount = 0;
                 decimal _TotalAmount = 0;
                 decimal _TotalInterest = 0;
                 decimal _SumCount = 0;
                 decimal _SumTotalAmount = 0;
                 decimal _SumTotalInterest = 0;

                 decimal _TotalAmountMonth = 0;

                 DateTime _SystemDate = pCurrentDate;

                 DataRow _LastDateRow;

                 // Summary rows with sumtype 1 add into the _Sum* totals and rows with sumtype 0
                 // into the _Total* totals; any other sumtype is ignored.
                 foreach (DataRow _SummaryRow in _MortgageSummary.Rows)
                 {

                     if (Convert.ToInt32(_SummaryRow["sumtype"]) == 1)
                     {
                         _SumTotalAmount += Convert.ToDecimal(_SummaryRow["totalamount"]);
                         _SumTotalInterest += Convert.ToDecimal(_SummaryRow["totalinterest"]);
                         _SumCount += Convert.ToDecimal(_SummaryRow["totalcount"]);
                     }
                     else if (Convert.ToInt32(_SummaryRow["sumtype"]) == 0)
                     {
                         _TotalAmount += Convert.ToDecimal(_SummaryRow["totalamount"]);
                         _TotalInterest += Convert.ToDecimal(_SummaryRow["totalinterest"]);
                         _TotalCount += Convert.ToDecimal(_SummaryRow["totalcount"]);
                     }

                 }
                 // The monthly figure adds amount and interest over every row in the month's
                 // summary, whatever its sumtype.
                 foreach (DataRow _SummaryRow in _MortgageSummaryMonth.Rows)
                 {
                     _TotalAmountMonth += Convert.ToDecimal(_SummaryRow["totalamount"]) + Convert.ToDecimal(_SummaryRow["totalinterest"]);
                 }
                 _DataRow["mortgagemonthly"] = _TotalAmountMonth;

                 // For example, with _TotalAmount 500000 and _SumTotalAmount 120000, capital is
                 // 500000 and remaining capital is 380000.
                 _DataRow["mortgagepaid"] = _SumTotalAmount + _SumTotalInterest;
                 _DataRow["mortgagecapital"] = _TotalAmount;
                 _DataRow["mortgagecapitalremain"] = _TotalAmount - _SumTotalAmount;
                 _DataRow["mortgageinterest"] = _TotalInterest;
                 // A count of 240 gives a mortgageyear of 20.
                 _DataRow["mortgageyear"] = _TotalCount / 12;
                 // Shown as "T / (S+T)". With T = 120 and S = 60 it reads "120 / 180".
                 _DataRow["mortgageperiod"] = String.Format(@"{0} / {1}",
                     _TotalCount, (_SumCount + _TotalCount));

                 _LastDateRow = _Mortgage.GetMortgageLastDate(
                                 _FlatAutoID,
                                 Mortgage.MortgageDateType.LastDate);

                 // The end date is set only when a last payment row exists; otherwise it stays
                 // null.
                 if (_LastDateRow != null)
                 {
                     _DataRow["mortgageenddate"] = _LastDateRow["flp_date"];
                 }

                 // The rental range text is built only when both dates are present, so a
                 // half-filled lease shows an empty cell.
                 if (!_DataRow.IsNull("flat_startdate") && !_DataRow.IsNull("flat_enddate"))
                 {
                     _DataRow["rentdate"] = string.Format(@"{0} - {1}"
                         , Convert.ToDateTime(_DataRow["flat_startdate"]).ToString("yyyy/MM/dd")
                         , Convert.ToDateTime(_DataRow["flat_enddate"]).ToString("yyyy/MM/dd")
                         );
                 }

                 // Car rows take tenant details and money figures from their first FlatRef row,
                 // replacing the values from the Customer join and the earlier calculations.
                 if (pType == EventType.Car)
                 {
                     DataTable _RefDataTableCar = Common.DBController.Fill(String.Format(
                             @"select * from FlatRef where ref_flat_auto_id = {0}", _FlatAutoID));
                     if (_RefDataTableCar.Rows.Count > 0) { 
                         _DataRow["cus_name"] = _RefDataTableCar.Rows[0]["ref_25"].ToString();
                         _DataRow["cus_tel"] = _RefDataTableCar.Rows[0]["ref_27"].ToString();
                         _DataRow["cus_address"] = _RefDataTableCar.Rows[0]["ref_28"].ToString();
                         _DataRow["cus_email"] = _RefDataTableCar.Rows[0]["ref_38"].ToString();
                         decimal _MonCost;
                         decimal _Deposit2;
                         decimal _Total;
                         // "$" and thousands commas are stripped before parsing with the current
                         // culture, so "$1,200.50" parses to 1200.50. Text that does not parse
                         // leaves 0 in the out value, and that 0 is written below.
                         if (decimal.TryParse(_RefDataTableCar.Rows[0]["ref_35"].ToString().Replace("$", "").Replace(",", ""), out _MonCost)) { }
                         if (decimal.TryParse(_RefDataTableCar.Rows[0]["ref_36"].ToString().Replace("$", "").Replace(",", ""), out _Deposit2)) { }
                         if (decimal.TryParse(_RefDataTableCar.Rows[0]["ref_39"].ToString().Replace("$", "").Replace(",", ""), out _Total)) { }
                             _DataRow["flat_rental_size1"] = _MonCost;
                             _DataRow["monthlydeposit"] = _Deposit2;
                             _DataRow["mor_loan"] = _Total;

                     }


                 }

                
             }

             // Kept in MainDataView as well as bound to the grid, so the base report works on the
             // same view of this block.
             MainDataView = new DataView(pResult);
            GetGrid().DataSource = MainDataView;
        }
        /// <summary>
        /// Strips every '!', '#' and '@' wherever it appears. If a '|' remains, it returns the part
        /// before the first '|', or the part after it when pReturnCaption is set. For example,
        /// "#Rent|Monthly rent" gives "Rent" or "Monthly rent". Index 1 always exists once a '|'
        /// was found. Without a '|', both modes return the same stripped text.
        /// </summary>
        private string CutPrefix(string pCaption, bool pReturnCaption = false)
        {
            string _Result = pCaption.Replace("#", "").Replace("@", "").Replace("!", "");
            if (_Result.IndexOf('|') >= 0)
            {
                string[] _NameSplit = _Result.Split("|".ToArray());
                _Result = _NameSplit[0];
                if (pReturnCaption)
                {
                    _Result = _NameSplit[1];
                }
            }
            return _Result;
        }
        /// <summary>
        /// Fills the col_N columns for every row from _EventColumnList, so PrepareEvent must have
        /// added those columns. The spec's prefix picks the source: '!' gives an expense date, '#'
        /// an expense amount, '@' a payment amount, and anything else an event date.
        /// </summary>
        public void LoadEvent(DataTable pDataTable, DateTime? pStartDate, DateTime? pEndDate,bool pUseLastDate)
        {
            foreach (DataRow _DataRow in pDataTable.Rows)
            {
                long _FlatAutoID = Convert.ToInt64(_DataRow["_auto_id"]);

                // Called for each flat before the lookups, because Event.GetEventDate below takes
                // no flat ID.
                Event.InitDataTable(_FlatAutoID);
                // The counter runs across all event IDs, as in PrepareEvent. For example,
                // {3:[a,b], 7:[c]} maps to col_0, col_1 and col_2.
                int _Index = 0;
                foreach (int _EventID in _EventColumnList.Keys)
                {
                    foreach (string _ColumnName in _EventColumnList[_EventID])
                    {
                        string _Key = "col_" + _Index.ToString();

                        DateTime? _EndDate;
                        // With no end date, pStartDate is required: pStartDate.Value throws when
                        // both are null.
                        if (pEndDate.HasValue)
                            _EndDate = pEndDate;
                        else
                            _EndDate = pStartDate.Value.AddMonths(1).AddDays(-1);

                        if(_ColumnName.StartsWith("!"))
                        {
                            DateTime? _Date = Common.GetExpenseDateByName(_FlatAutoID
                                        , CutPrefix(_ColumnName)
                                        , pStartDate
                                        , _EndDate
                                        );
                            if(_Date.HasValue)
                                _DataRow[_Key] = _Date.Value;
                            else
                                _DataRow[_Key] = DBNull.Value;
                        
                        }
                        else if(_ColumnName.StartsWith("#"))
                        {
                            decimal _Amount = Common.GetExpenseByName(_FlatAutoID
                                        , CutPrefix(_ColumnName)
                                        , pStartDate
                                        , _EndDate
                                        , true
                                        );
                            _DataRow[_Key] = _Amount;
                        }
                        else if (_ColumnName.StartsWith("@"))
                        {
                            decimal _Amount = Common.GetPaymentByName(_FlatAutoID
                                        , CutPrefix(_ColumnName)
                                        , pStartDate
                                        , _EndDate
                                        );
                            _DataRow[_Key] = _Amount;
                        }
                        else
                        {
                            // Unlike the other branches, the event lookup gets the raw pEndDate,
                            // which may be null, plus the last-date flag, instead of the computed
                            // month end.
                            DateTime? _Date = Event.GetEventDate(pStartDate,
                                        pEndDate,
                                        _ColumnName,
                                        pUseLastDate);
                            if (_Date.HasValue)
                            {
                                _DataRow[_Key] = _Date.Value;
                            }
                            else
                            {
                                _DataRow[_Key] = DBNull.Value;
                            }
                        }

                        _Index++;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the grid column and the DataTable column for each col_N key only if it is missing,
        /// so calling it again on the same view or table adds nothing new. Existing columns keep
        /// their type and position.
        /// </summary>
        public void PrepareEvent(DataTable pDataTable,GridView pView)
        {
            int _Index = 0;
            foreach (int _EventID in _EventColumnList.Keys)
            {
                
                // Grid positions start at the event ID and rise by one per spec. ID 5 with two
                // specs gives absolute indexes 5 and 6.
                int _AbsoluteIndex = _EventID;

                foreach (string _ColumnName in _EventColumnList[_EventID])
                {
                    string _Key = "col_" + _Index.ToString();

                    if (pView.Columns.ColumnByFieldName(_Key) == null)
                    {
                        // The caption is the text after '|', or the stripped name. Every event
                        // grid column uses a date format, even where the data column holds an
                        // amount.
                        GridColumn _Column = Common.AddNewColumn(pView, CutPrefix(_ColumnName, true), _Key
                            , -1, FormatType.DateTime, "yyyy/MM/dd", HorzAlignment.Center, false, false);

                        _Column.AbsoluteIndex = _AbsoluteIndex++;
                    }

                    if (!pDataTable.Columns.Contains(_Key))
                    {
                        // Amount specs get decimal columns that default to 0, while date specs
                        // ('!' or no prefix) get nullable DateTime columns.
                        if(_ColumnName.StartsWith("#") 
                            || _ColumnName.StartsWith("@"))
                        {
                            pDataTable.Columns.Add(_Key, typeof(decimal));
                            pDataTable.Columns[_Key].DefaultValue = 0;
                            pDataTable.Columns[_Key].AllowDBNull = true;
                        }
                        else if (_ColumnName.StartsWith("!"))
                        {
                            pDataTable.Columns.Add(_Key, typeof(DateTime));
                            pDataTable.Columns[_Key].AllowDBNull = true;
                        }
                        else
                        {
                            pDataTable.Columns.Add(_Key, typeof(DateTime));
                            pDataTable.Columns[_Key].AllowDBNull = true;
                        }
                    }

                    _Index++;
                }
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base report release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
