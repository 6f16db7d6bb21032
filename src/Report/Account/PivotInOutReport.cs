/*
 * Builds a monthly income and expense spreadsheet for the flats or car spaces of one type, and
 * optionally of one owner, with amounts pivoted into columns keyed by building name. LoadData runs
 * up to two SQL queries for one month in one of three modes (mortgage payments, income or
 * expense). It merges the rows into one table and hands a sorted view to the pivot grid.
 * OnShowForm writes income, expense and mortgage blocks into the spreadsheet in that order, each
 * after its own LoadData call, then adds rows for income, combined outgoings and net. The same
 * rebuild runs again in the search form's OnSearch handler, with the mortgage block only for
 * flats, and PrintPreview prints the sheet in landscape on A4.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using GemBox.Spreadsheet;
using DevExpress.Spreadsheet;
using System.Drawing;
using System.Linq;
using DevExpress.XtraPrinting;
using System.Drawing.Printing;
using System.Globalization;

namespace rental.Report.Account
{
    /// <summary>
    /// Report control built on GridReport. Its instance state holds the month range and a building
    /// list, and the static OnShowForm creates and drives an instance.
    /// </summary>
    public class PivotInOutReport : GridReport
    {
        /// <summary>
        /// Start and end of the reported range, both inclusive days. The constructor sets them to
        /// the whole current year, and LoadData replaces them with one calendar month before every
        /// query.
        /// </summary>
        private DateTime _StartDate = DateTime.Now.Date;
        private DateTime _EndDate = DateTime.Now.Date;
        /// <summary>
        /// Building names from LoadBuilding, in name order. The field stays null until that runs,
        /// and in that case GetBuildingCount reports 0.
        /// </summary>
        private DataTable _BuildingDataTable = null;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first so the container exists. Then the range becomes the
        /// current year, the pivot fields are declared and the unfiltered building list is read.
        /// </summary>
        public PivotInOutReport()
        {
            InitializeComponent();

            _StartDate = new DateTime(_StartDate.Year, 1, 1);
            // The year is taken from the already adjusted _StartDate, so both ends fall in the
            // same year.
            _EndDate = new DateTime(_StartDate.Year, 12, 31);
            InitGrid();
            LoadBuilding();
        }

        /// <summary>
        /// Declares the pivot layout: date, property and content as row fields, building name as
        /// the column field and exp_amount as the summed data field. These field names must match
        /// the column names that LoadData puts into its table.
        /// </summary>
        public void InitGrid()
        {
            GetPivodFooterGrid().AddRow("exp_date", "日期", 100, "yyyy/MM/dd", typeof(DateTime));
            GetPivodFooterGrid().AddRow("flat_code", "物業", 100, "", null);
            GetPivodFooterGrid().AddRow("exp_remark", "內容", 100, "", null);
            GetPivodFooterGrid().AddColumn("blg_name", "大廈", 130, "-", null);
            GetPivodFooterGrid().AddCalculate("exp_amount", "金額", 100);
            UsePivotGrid();
        }

        /// <summary>
        /// Reads every building name with no type or owner filter. OnShowForm builds its own
        /// filtered lists instead of using this one.
        /// </summary>
        public void LoadBuilding()
        {
            string lSql = string.Format(@"select
                                        Building.blg_name
                                        from Building
                                        order by blg_name");

            _BuildingDataTable = Common.DBController.Fill(lSql);
        }

        public int GetBuildingCount()
        {
            if (_BuildingDataTable != null)
                return _BuildingDataTable.Rows.Count;
            return 0;
        }

        /// <summary>
        /// Passes through to the pivot grid. OnShowForm drops exp_date and flat_code before the
        /// mortgage block, because those rows carry no date or property.
        /// </summary>
        public void RemoveField(string pField)
        {
            GetPivodFooterGrid().RemoveField(pField);
        }

        /// <summary>
        /// Replaces MainDataView with one month of rows for one of three modes. pMortgage true
        /// selects the mortgage sums and ignores pIncome; otherwise pIncome picks income or
        /// expense. A pOwnerAutoID below 0 means all owners, and pEventType both filters
        /// Flat.flat_type and selects the car-space join.
        /// </summary>
        public void LoadData(string pCaption, DateTime pYearMonth, bool pIncome, bool pMortgage, long pOwnerAutoID, int pEventType)
        {
            _StartDate = new DateTime(pYearMonth.Year, pYearMonth.Month, 1);
            // The end is the last day of the month: AddMonths(1) moves to day 1 of the next month
            // and AddDays(-1) steps back, which gives day 29 for a leap-year February.
            _EndDate = _StartDate.AddMonths(1).AddDays(-1);
            // Line breaks inside the caption become spaces, so the caption stays on the first line
            // and the date range sits on the second.
            GridViewCaption = string.Format("{0}\r\n{1} - {2}", pCaption.Replace("\r\n", " "), _StartDate.ToString("yyyy/MM/dd"), _EndDate.ToString("yyyy/MM/dd"));

            // The seven typed columns give the table the field names the pivot grid expects. Merge
            // adds each query's rows into them by column name.
            DataTable lDataTable = new DataTable();
            lDataTable.Columns.Add("blg_name", typeof(string));
            lDataTable.Columns.Add("_auto_id", typeof(long));
            lDataTable.Columns.Add("flat_code", typeof(string));
            lDataTable.Columns.Add("exp_date", typeof(DateTime));
            lDataTable.Columns.Add("exp_remark", typeof(string));
            lDataTable.Columns.Add("inv_paydate", typeof(DateTime));
            lDataTable.Columns.Add("exp_amount", typeof(Decimal));

            // pEventType and pOwnerAutoID are formatted straight into the SQL text as numbers.
            string lWhere = string.Format(" and Flat.flat_type = {0} ", pEventType);

            if (pOwnerAutoID > -1)
                lWhere += string.Format(" and Flat.flat_own_auto_id = {0}", pOwnerAutoID);

            // By default each row's building is the Building row joined through
            // Flat.flat_blg_auto_id.
            string lOnSql = "Building on Building._auto_id = Flat.flat_blg_auto_id";
            string lBuildingField = "Building.blg_name";
            string lBuildingGroupField = "Building.blg_name";

            // For car spaces, Flat is joined to itself under the alias Building on its own
            // _auto_id. blg_name then becomes the row's own flat_code, so each car space becomes
            // its own pivot column.
            if (pEventType == (int)EventType.Car)
            {
                lOnSql = "Flat Building on Building._auto_id = Flat._auto_id";
                lBuildingField = "Building.flat_code as blg_name";
                // A group by cannot use the select alias, so this holds the same expression as
                // lBuildingField without "as blg_name".
                lBuildingGroupField = "Building.flat_code";
            }

            // Mortgage mode returns one row per building, summing FlatPayment.flp_total over rows
            // whose flp_pay_auto_id is 0. Date and property are null or empty and _auto_id is -1,
            // so only the remark and building set the rows apart.
            if (pMortgage == true)
            {
                // Every query here filters from _StartDate inclusive to the day after _EndDate
                // exclusive, so times during the last day still count. Dates are formatted with
                // the invariant culture so the separator stays a slash.
                string lSql1 = string.Format(@"select
                                                CONVERT(datetime, null) as exp_date
                                                , '供款' as exp_remark
                                                , CONVERT(datetime, null) as inv_paydate
                                                , " + lBuildingField + @"
                                                , CONVERT(bigint, -1) as _auto_id
                                                , '' as flat_code
                                                , sum(FlatPayment.flp_total) as exp_amount
                                                from FlatPayment
                                                inner join Flat on Flat._auto_id = FlatPayment.flp_flat_auto_id
                                                inner join " + lOnSql + @"
                                                inner join ChartOfAccount on ChartOfAccount._auto_id = FlatPayment.flp_coa_auto_id
                                        where FlatPayment.flp_date >= '{0}' and FlatPayment.flp_date < '{1}' 
                                        and FlatPayment.flp_pay_auto_id = 0
                                        " + lWhere + @"
                                        group by " + lBuildingGroupField,
                                        _StartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), _EndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));

                DataTable lDataTable1 = Common.DBController.Fill(lSql1);
                lDataTable.Merge(lDataTable1);
            }
            else
                if (pIncome)
                {
                    // First income source: invoice lines in FlatExpense, dated by exp_date, with
                    // the invoice's pay date kept in inv_paydate.
                    string lSql1 = string.Format(@"select
                                        FlatExpense.exp_date
                                        , FlatExpense.exp_remark
                                        , Invoice.inv_paydate
                                        , " + lBuildingField + @"
                                        , Flat._auto_id
                                        , Flat.flat_code
                                        , FlatExpense.exp_amount
                                        from FlatExpense
                                        inner join Invoice on Invoice._auto_id = FlatExpense.exp_inv_auto_id
                                        inner join Flat on Flat._auto_id = FlatExpense.exp_flat_auto_id
                                        inner join " + lOnSql + @"
                                        where FlatExpense.exp_date >= '{0}' and  FlatExpense.exp_date < '{1}' 
                                        " + lWhere,
                                        _StartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), _EndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));

                    DataTable lDataTable1 = Common.DBController.Fill(lSql1);
                    lDataTable.Merge(lDataTable1);

                    // Second income source: general ledger lines on Income accounts, dated by the
                    // journal date and valued as credit minus debit. A line with 500 credit and 0
                    // debit adds 500, and a debit-side line counts as negative.
                    string lSql2 = string.Format(@"select
                                GLDetails.gd_remark as exp_remark
                                , GLMaster.gl_date as exp_date
                                , GLMaster.gl_date as inv_paydate
                                , " + lBuildingField + @"
                                , Flat._auto_id
                                , Flat.flat_code
                                , (GLDetails.gd_cr - GLDetails.gd_dr) as exp_amount
                                from GLDetails
                                inner join GLMaster on GLMaster._auto_id = GLDetails.gd_gl_auto_id
                                inner join Flat on Flat._auto_id = GLMaster.gl_flat_auto_id
                                inner join " + lOnSql + @"
                                inner join ChartOfAccount on ChartOfAccount._auto_id = GLDetails.gd_coa_auto_id
                                where ChartOfAccount.coa_kind = " + (int)ChartOfAccountKind.Income + @"
                                and GLMaster.gl_date >= '{0}' and  GLMaster.gl_date < '{1}' 
                                " + lWhere,
                                                   _StartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), _EndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));

                    DataTable lDataTable2 = Common.DBController.Fill(lSql2);
                    lDataTable.Merge(lDataTable2);
                }
                else
                {
                    // First expense source: FlatPayment rows that belong to a PaymentLot, dated by
                    // the lot date. The remark column holds the flat code and account name, and
                    // the payment's own remark goes into the flat_code column, which appears under
                    // the expense block's second header.
                    string lSql1 = string.Format(@"select
                                        PaymentLot.plot_date as exp_date
                                        , Flat.flat_code + ' - ' + ChartOfAccount.coa_othername as exp_remark
                                        , PaymentLot.plot_date as inv_paydate
                                        , " + lBuildingField + @"
                                        , Flat._auto_id
                                        , FlatPayment.flp_remark as flat_code
                                        , FlatPayment.flp_total as exp_amount
                                        from FlatPayment
                                        inner join PaymentLot on PaymentLot._auto_id = FlatPayment.flp_pay_auto_id
                                        inner join Flat on Flat._auto_id = FlatPayment.flp_flat_auto_id
                                        inner join " + lOnSql + @"
                                        inner join ChartOfAccount on ChartOfAccount._auto_id = FlatPayment.flp_coa_auto_id
                                        where PaymentLot.plot_date >= '{0}' and PaymentLot.plot_date < '{1}' 
                                        " + lWhere,
                                        _StartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), _EndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));

                    DataTable lDataTable1 = Common.DBController.Fill(lSql1);
                    lDataTable.Merge(lDataTable1);

                    // Second expense source: ledger lines on Expense accounts, valued as debit
                    // minus credit so that debit postings come out positive. As above, the remark
                    // column holds flat code and account name, and flat_code holds the ledger
                    // remark.
                    string lSql2 = string.Format(@"select
                                 Flat.flat_code + ' - ' + ChartOfAccount.coa_othername as exp_remark
                                , GLMaster.gl_date as exp_date
                                , GLMaster.gl_date as inv_paydate
                                , " + lBuildingField + @"
                                , Flat._auto_id
                                , GLDetails.gd_remark as flat_code
                                , (GLDetails.gd_dr - GLDetails.gd_cr) as exp_amount
                                from GLDetails
                                inner join GLMaster on GLMaster._auto_id = GLDetails.gd_gl_auto_id
                                inner join Flat on Flat._auto_id = GLMaster.gl_flat_auto_id
                                inner join " + lOnSql + @"
                                inner join ChartOfAccount on ChartOfAccount._auto_id = GLDetails.gd_coa_auto_id
                                where ChartOfAccount.coa_kind = " + (int)ChartOfAccountKind.Expense + @"
                                and GLMaster.gl_date >= '{0}' and  GLMaster.gl_date < '{1}' 
                                " + lWhere,
                                                   _StartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), _EndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));

                    DataTable lDataTable2 = Common.DBController.Fill(lSql2);
                    lDataTable.Merge(lDataTable2);
                }

            // The view is ordered by building, property, date and then remark before the pivot
            // grid takes it. MainDataView is reassigned on every call, so only the latest mode's
            // rows reach the grid.
            MainDataView = new DataView(lDataTable);
            MainDataView.Sort = "blg_name, flat_code, exp_date, exp_remark";
            GetPivodFooterGrid().SetDataTable(MainDataView);
        }

        /// <summary>
        /// Supplies two ascending sort fields for the spreadsheet, with index 2 listed before index
        /// 1.
        /// </summary>
        public override List<SortField> GetSpreadSheetSortField()
        {
            List<SortField> lSortFields = new List<SortField>();
            lSortFields.Add(NewSortField(2, true));            
            lSortFields.Add(NewSortField(1, true));
            return lSortFields;
        }

        /// <summary>
        /// Cell formatter handed to AddSpreadSheet for the income and expense blocks. It changes
        /// only field index 0, and only when that holds a DateTime, which becomes a yyyy/MM/dd
        /// string; every other value is returned unchanged.
        /// </summary>
        private static object FormatFieldValue(int pIndex, object pValue)
        {
            object lValue = pValue;
            if (pIndex == 0)
            {
                if (lValue is DateTime)
                    lValue = Convert.ToDateTime(lValue).ToString("yyyy/MM/dd");
            }
            return lValue;
        }

        /// <summary>
        /// Creates the report and its search form, writes the selected month once, attaches
        /// OnSearch to rebuild everything on later searches and shows both. The three totals and
        /// the search settings are locals captured by the handler, so each search overwrites them.
        /// </summary>
        public static void OnShowForm(string pCaption, EventType pEventType)
        {
            double _IncomeTotal = 0;
            double _ExpenseTotal = 0;
            double _MortgageTotal = 0;
            PivotInOutReport lGrid = new PivotInOutReport();

            // The search form supplies the year, month, owner and type, and SetTypeAutoID sets the
            // type to the event type passed in.
            PivotInOutReportSearch lSearch = new PivotInOutReportSearch();
            lSearch.SetTypeAutoID((int)pEventType);

            DateTime _SystemStartDate = new DateTime(lSearch.Year, lSearch.Month, 1);

            // Each rebuild brackets its writes between BeginSpreadSheetUpdate and
            // EndSpreadSheetUpdate and starts from an empty sheet with the row index reset.
            lGrid.BeginSpreadSheetUpdate();
            lGrid.ClearSpreadSheet("");
            lGrid.ResetRowIndex();

            long lOwnerAutoID = lSearch.GetOwnerAutoID();
            string lOwnerName = lSearch.GetOwnerName();

            // The where clause tests Flat columns, so the left join below acts like an inner join.
            // A building with no flat of this type, or none for the chosen owner, has a null
            // flat_type and is dropped.
            string lOwnerWhere = string.Format(" where flat_type = {0}", lSearch.GetTypeAutoID());
            if (lOwnerAutoID > -1)
                lOwnerWhere += string.Format(" and flat_own_auto_id = {0}", lOwnerAutoID);

            string lBuildingSql = @"select
                                    distinct Building.blg_name
                                    from Building
                                    left join Flat on Flat.flat_blg_auto_id = Building._auto_id
                                    " + lOwnerWhere;

            // This is a local of the static method, separate from the instance field of the same
            // name.
            DataTable _BuildingDataTable = Common.DBController.Fill(lBuildingSql);

            // Building names map to spreadsheet columns from index 4 upward, in query order; three
            // buildings take columns 4, 5 and 6.
            int lColumnIndex = 4;
            lGrid.ClearSpreadSheetColumnKey();
            foreach (DataRow lRow in _BuildingDataTable.Rows)
            {
                lGrid.SetSpreadSheetColumnKey(lRow["blg_name"].ToString(), lColumnIndex++);
            }

            // Month-and-year label used in the title and block headers. Month 3 becomes 03,
            // followed by a slash and the year.
            string lDateFormat = string.Format("{0:00}/{1}", _SystemStartDate.Month, _SystemStartDate.Year);
            // The title spans the columns of the owner-filtered list queried just above.
            lGrid.AddSpreadSheetTitle(string.Format("{1} 收入及支出 {0}", lDateFormat, lOwnerName), _BuildingDataTable.Rows.Count, false, 1);
            // Income block: LoadData runs with pIncome true and pMortgage false, then
            // AddSpreadSheet writes the block and returns its total.
            lGrid.LoadData(pCaption, _SystemStartDate, true, false, lOwnerAutoID, (int)lSearch.GetTypeAutoID());
            _IncomeTotal = lGrid.AddSpreadSheet(3, 1, null, FormatFieldValue, 0,
                new List<string>() { lDateFormat, "總收入" },
                new List<string>() { "日期", "物業", "內容" });

            // Expense block with pIncome false. Its second row header differs from the one in the
            // income block.
            lGrid.LoadData(pCaption, _SystemStartDate, false, false, lOwnerAutoID, (int)lSearch.GetTypeAutoID());
            _ExpenseTotal = lGrid.AddSpreadSheet(3, 1, null, FormatFieldValue, 0,
                new List<string>() { lDateFormat, "總支出" },
                new List<string>() { "日期", "支票", "內容" });

            // Mortgage block, where pMortgage true makes pIncome irrelevant. The date and property
            // fields are removed because these rows have neither, and no formatter is passed since
            // no date field remains.
            lGrid.LoadData(pCaption, _SystemStartDate, true, true, lOwnerAutoID, (int)lSearch.GetTypeAutoID());
            lGrid.RemoveField("exp_date");
            lGrid.RemoveField("flat_code");
            _MortgageTotal = lGrid.AddSpreadSheet(1, 1, null, null, 2,
                new List<string>() { lDateFormat, "總供款" },
                null);
            // Summary rows show income, outgoings as expense plus mortgage, and the net. With
            // income 10000, expense 3000 and mortgage 4000, the rows read 10000, 7000 and 3000.
            lGrid.AddSpreadSheetSummaryTotal(lDateFormat, "收入", _IncomeTotal, false);
            lGrid.AddSpreadSheetSummaryTotal("", "支出", _ExpenseTotal + _MortgageTotal, false);
            lGrid.AddSpreadSheetSummaryTotal("", "", _IncomeTotal - (_ExpenseTotal + _MortgageTotal), true);

            // Column 0 is hidden after all blocks have been written.
            lGrid.HideShowSpreadSheetColumn(0, false);
            lGrid.AutoFitSpreadSheet();
            lGrid.DrawBorder(BorderLineStyle.Thin);
            lGrid.EndSpreadSheetUpdate();
            // Repeats the whole render for the search form's current values. The wait cursor is
            // set only when the control already sits on a form, and it is reset at the end.
            lSearch.OnSearch += delegate(object sender, EventArgs e)
            {
                if (lGrid.FindForm() != null)
                    lGrid.FindForm().Cursor = Cursors.WaitCursor;

                _SystemStartDate = new DateTime(lSearch.Year, lSearch.Month, 1);
                // Totals restart at zero. For types other than flats the mortgage block is
                // skipped, so _MortgageTotal stays 0 in the summary.
                _IncomeTotal = 0;
                _ExpenseTotal = 0;
                _MortgageTotal = 0;
                // Restores the date and property row fields that the previous mortgage block
                // removed, and puts the three row fields back in date, property, content order.
                lGrid.GetPivodFooterGrid().AddRow("exp_date", "日期", 100, "yyyy/MM/dd", typeof(DateTime));
                lGrid.GetPivodFooterGrid().AddRow("flat_code", "物業", 100, "", null);
                lGrid.GetPivodFooterGrid().SetFieldOrder("exp_date", 0);
                lGrid.GetPivodFooterGrid().SetFieldOrder("flat_code", 1);
                lGrid.GetPivodFooterGrid().SetFieldOrder("exp_remark", 2);

                lGrid.BeginSpreadSheetUpdate();
                lGrid.ClearSpreadSheet("");
                lGrid.ResetRowIndex();

                lOwnerAutoID = lSearch.GetOwnerAutoID();
                lOwnerName = lSearch.GetOwnerName();
                lOwnerWhere = string.Format(" where flat_type = {0}", lSearch.GetTypeAutoID());
                if (lOwnerAutoID > -1)
                    lOwnerWhere += string.Format(" and flat_own_auto_id = {0}", lOwnerAutoID);

                lBuildingSql = @"select
                                    distinct Building.blg_name
                                    from Building
                                    left join Flat on Flat.flat_blg_auto_id = Building._auto_id
                                    " + lOwnerWhere;

                // For car spaces the column list is the flat codes themselves, which matches
                // LoadData's self-join where blg_name is flat_code.
                if (lSearch.GetEventType() == EventType.Car)
                {
                    lBuildingSql = @"select
                                    distinct Flat.flat_code as blg_name
                                    from Flat
                                    " + lOwnerWhere;
                }

                _BuildingDataTable = Common.DBController.Fill(lBuildingSql);

                lColumnIndex = 4;
                lGrid.ClearSpreadSheetColumnKey();
                foreach (DataRow lRow in _BuildingDataTable.Rows)
                {
                    lGrid.SetSpreadSheetColumnKey(lRow["blg_name"].ToString(), lColumnIndex++);
                }

                lDateFormat = string.Format("{0:00}/{1}", _SystemStartDate.Month, _SystemStartDate.Year);
                lGrid.AddSpreadSheetTitle(string.Format("{1} 收入及支出 {0}", lDateFormat, lOwnerName), _BuildingDataTable.Rows.Count, false, 1);
                lGrid.LoadData(pCaption, _SystemStartDate, true, false, lOwnerAutoID, (int)lSearch.GetTypeAutoID());
                // Here the property header follows the event type's caption instead of a fixed
                // label.
                _IncomeTotal = lGrid.AddSpreadSheet(3, 1, null, FormatFieldValue, 0,
                    new List<string>() { lDateFormat, "總收入" },
                    new List<string>() { "日期", Common.GetEventCaption(lSearch.GetEventType()), "內容" });

                lGrid.LoadData(pCaption, _SystemStartDate, false, false, lOwnerAutoID, (int)lSearch.GetTypeAutoID());
                _ExpenseTotal = lGrid.AddSpreadSheet(3, 1, null, FormatFieldValue, 0,
                    new List<string>() { lDateFormat, "總支出" },
                    new List<string>() { "日期", "支票", "內容" });

                lGrid.LoadData(pCaption, _SystemStartDate, true, true, lOwnerAutoID, (int)lSearch.GetTypeAutoID());
                lGrid.RemoveField("exp_date");
                lGrid.RemoveField("flat_code");
                // The mortgage block is written only for flats.
                if (lSearch.GetEventType() == EventType.Flat)
                {
                    _MortgageTotal = lGrid.AddSpreadSheet(1, 1, null, null, 2,
                        new List<string>() { lDateFormat, "總供款" },
                        null);
                }
                lGrid.AddSpreadSheetSummaryTotal(lDateFormat, "收入", _IncomeTotal, false);
                lGrid.AddSpreadSheetSummaryTotal("", "支出", _ExpenseTotal + _MortgageTotal, false);
                lGrid.AddSpreadSheetSummaryTotal("", "", _IncomeTotal - (_ExpenseTotal + _MortgageTotal), true);
                

                lGrid.HideShowSpreadSheetColumn(0, false);
                lGrid.AutoFitSpreadSheet();
                lGrid.DrawBorder(BorderLineStyle.Thin);
                lGrid.EndSpreadSheetUpdate();
                
                if (lGrid.FindForm() != null)
                    lGrid.FindForm().Cursor = Cursors.Default;
            };

            // The first render always uses the building list and a fixed property header. For car
            // spaces, a search therefore runs at once to replace it with the car-space layout.
            if(lSearch.GetEventType() == EventType.Car)
                lSearch.PerformSearch();

            // Switches the control to spreadsheet display before it is shown together with the
            // search form.
            lGrid.UseSpreadSheet();
            OnShowForm(pCaption, lGrid, lSearch, false, true, true);
        }

        /// <summary>
        /// Prints the spreadsheet in landscape A4, either in a preview dialog or straight to the
        /// printer name stored in the registry under Printer and reportprinter. Margins are 80 left
        /// and right and 60 top and bottom, set on the worksheet view, on the print link and on its
        /// printing system.
        /// </summary>
        public override void PrintPreview(bool pPreview)
        {
            int lMargin = 60;
            string lPrinterName = Common.GetRegisterValue("Printer", "reportprinter", "");                
            GetSpreadSheet().Options.Print.ShowMarginsWarning = false;
            GetSpreadSheet().ActiveWorksheet.ActiveView.Orientation = DevExpress.Spreadsheet.PageOrientation.Landscape;
            GetSpreadSheet().ActiveWorksheet.ActiveView.PaperKind = System.Drawing.Printing.PaperKind.A4;
            GetSpreadSheet().ActiveWorksheet.ActiveView.Margins.Left = lMargin + 20;
            GetSpreadSheet().ActiveWorksheet.ActiveView.Margins.Right = lMargin + 20;
            GetSpreadSheet().ActiveWorksheet.ActiveView.Margins.Top = lMargin;
            GetSpreadSheet().ActiveWorksheet.ActiveView.Margins.Bottom = lMargin;
            // FitToWidth of 1 scales the sheet to one page across.
            GetSpreadSheet().ActiveWorksheet.PrintOptions.FitToWidth = 1;
            GetSpreadSheet().ActiveWorksheet.PrintOptions.PrintGridlines = true;


            // A new PrintingSystem is created on each call and wraps the spreadsheet control as
            // its component.
            PrintableComponentLink DxPrintLink = new PrintableComponentLink(new PrintingSystem());
            DxPrintLink.Component = GetSpreadSheet();
            DxPrintLink.Margins = new System.Drawing.Printing.Margins(lMargin + 20, lMargin + 20, lMargin, lMargin);
            DxPrintLink.PrintingSystem.PageSettings.PrinterName = lPrinterName;
            DxPrintLink.PaperKind = PaperKind.A4;
            DxPrintLink.Landscape = true;
            DxPrintLink.PrintingSystem.PageSettings.Landscape = true;
            DxPrintLink.PrintingSystem.PageMargins.Left = lMargin + 20;
            DxPrintLink.PrintingSystem.PageMargins.Right = lMargin + 20;
            DxPrintLink.PrintingSystem.PageMargins.Top = lMargin;
            DxPrintLink.PrintingSystem.PageMargins.Bottom = lMargin;
            
            if(pPreview)
                DxPrintLink.ShowPreviewDialog();
            else
                DxPrintLink.Print(lPrinterName);
        }

        /// <summary>
        /// Forwards the sheet name and export type to the base export unchanged.
        /// </summary>
        public override void ExportExcel(string pSheetName = "", DevExpress.Export.ExportType pType = DevExpress.Export.ExportType.Default)
        {
            base.ExportExcel(pSheetName, pType);
        }

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then lets the base class
        /// release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the component container that Dispose releases and sets font-based auto-scaling.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
