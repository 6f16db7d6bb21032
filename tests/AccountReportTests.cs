/*
 * Tests the account reports by driving the main menu through the Ui helper against a fresh test
 * database. CreateBooks builds one set of accounts, owners, a flat, a car and three ledger
 * entries. The trial balance, balance sheet and profit-posting tests assert figures worked from
 * that set, while the mortgage test seeds its own data. Grid and Column read the rows a report
 * window binds, Search applies its filters, and Preview checks each print preview and closes it.
 * Read turns an exported workbook into text rows for comparison.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BaseGround.Report;
using rental.Report.Account;
using Xunit;

namespace rental.Tests
{
    public class AccountReportTests
    {
        /// <summary>
        /// Ids returned by TestDb.Insert for the rows CreateBooks makes. The tests pass them as
        /// filters and settings, so CreateBooks must run before they are read.
        /// </summary>
        private long _Bank, _Loan, _Equity, _Rent, _Expense, _Owner, _Flat, _Car;

        /// <summary>
        /// Books from 2024/01/01: a bank with 1000 opening, rent of 300 on the flat in March and 100 on
        /// the car in May, an expense of 50 on the flat in June.
        /// </summary>
        private void CreateBooks()
        {
            // Setup order: create and clear the database, log in, set the licence, then fix the
            // start date that the first print shows as the beginning of its range.
            TestDb.Create();
            TestDb.ClearBooks();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            Common.SetSetting("system_startdate", "2024/01/01");
            // Opening balances: the bank's 1000 shows as a debit, while the loan's 400 and the
            // equity's 600 show as credits. The books therefore balance before any entry: 1000 =
            // 400 + 600.
            _Bank = TestDb.Insert("ChartOfAccount", new { coa_code = "1001", coa_name = "銀行", coa_othername = "Bank", coa_kind = 1, coa_balance = 1000m });
            _Loan = TestDb.Insert("ChartOfAccount", new { coa_code = "2001", coa_name = "貸款", coa_kind = 2, coa_balance = 400m });
            _Equity = TestDb.Insert("ChartOfAccount", new { coa_code = "3001", coa_name = "本年利潤", coa_kind = 3, coa_balance = 600m });
            _Rent = TestDb.Insert("ChartOfAccount", new { coa_code = "4001", coa_name = "租金", coa_kind = 4, coa_balance = 0m });
            _Expense = TestDb.Insert("ChartOfAccount", new { coa_code = "5001", coa_name = "雜費", coa_kind = 5, coa_balance = 0m });
            _Owner = TestDb.Insert("Owner", new { own_name = "陳大文", own_enabled = 1, own_type = 1 });
            // The car has an owner of its own, so filtering by the flat's owner leaves the car's
            // rent out.
            long _CarOwner = TestDb.Insert("Owner", new { own_name = "李小明", own_enabled = 1, own_type = 2 });
            _Flat = TestDb.Insert("Flat", new { flat_code = "A-1", flat_type = 1, flat_enabled = 1, flat_own_auto_id = _Owner });
            _Car = TestDb.Insert("Flat", new { flat_code = "C-1", flat_type = 2, flat_enabled = 1, flat_own_auto_id = _CarOwner });
            // Net effect of the three entries: the bank moves +300 +100 -50 to 1350, rent is
            // credited 400 and the expense is debited 50.
            Ledger(_Flat, new DateTime(2024, 3, 10), _Bank, _Rent, 300m);
            Ledger(_Car, new DateTime(2024, 5, 10), _Bank, _Rent, 100m);
            Ledger(_Flat, new DateTime(2024, 6, 10), _Expense, _Bank, 50m);
        }

        /// <summary>
        /// Writes one enabled, unposted journal: a master row tied to the flat and the date, then
        /// one detail debiting pDR and one crediting pCR with the same amount, so every journal
        /// balances.
        /// </summary>
        private static void Ledger(long pFlat, DateTime pDate, long pDR, long pCR, decimal pAmount)
        {
            long _GL = TestDb.Insert("GLMaster", new { gl_enabled = 1, gl_posted = 0, gl_date = pDate, gl_flat_auto_id = pFlat });
            TestDb.Insert("GLDetails", new { gd_gl_auto_id = _GL, gd_coa_auto_id = pDR, gd_dr = pAmount, gd_cr = 0m });
            TestDb.Insert("GLDetails", new { gd_gl_auto_id = _GL, gd_coa_auto_id = pCR, gd_dr = 0m, gd_cr = pAmount });
        }

        /// <summary>
        /// Takes the first DataGridView that Ui.All finds on the form, which the tests treat as the
        /// report's data grid.
        /// </summary>
        private static DataGridView Grid(Form pForm)
        {
            return Ui.All(pForm).OfType<DataGridView>().First();
        }

        private static string[] Column(Form pForm, string pField, string pFormat = "")
        {
            // Reads one field from each row's bound DataRowView in the grid's display order. Each
            // value goes through TableReport.FormatValue with the given format, so "f2" turns 1350
            // into "1350.00".
            return Grid(pForm).Rows.Cast<DataGridViewRow>().Select(_Row => TableReport.FormatValue(((DataRowView)_Row.DataBoundItem)[pField], pFormat)).ToArray();
        }

        /// <summary>
        /// The used cells of each row of the first sheet, as text (dates as yyyy/MM/dd).
        /// </summary>
        public static string[][] Read(string pFile)
        {
            using (ClosedXML.Excel.XLWorkbook _Book = new ClosedXML.Excel.XLWorkbook(pFile))
            {
                var _Sheet = _Book.Worksheet(1);
                // Rows run from 1 to the last used row. A row with no used cell yields an empty
                // array, so result index 0 is sheet row 1 and the indexes stay aligned with the
                // sheet.
                return Enumerable.Range(1, _Sheet.LastRowUsed().RowNumber()).Select(_Row =>
                {
                    var _Last = _Sheet.Row(_Row).LastCellUsed();
                    // Each kept row spans columns 1 to its last used cell. Blank cells before that
                    // cell come back as empty strings, as in ",,,1350".
                    return _Last == null ? new string[0] : Enumerable.Range(1, _Last.Address.ColumnNumber).Select(_Col => Text(_Sheet.Cell(_Row, _Col))).ToArray();
                }).ToArray();
            }
        }

        private static string Text(ClosedXML.Excel.IXLCell pCell)
        {
            // Date cells are written as yyyy/MM/dd so the text does not depend on the current
            // culture. Every other cell uses its string value.
            return pCell.DataType == ClosedXML.Excel.XLDataType.DateTime ? pCell.GetDateTime().ToString("yyyy/MM/dd") : pCell.GetString();
        }

        /// <summary>
        /// Builds a handler for a print preview window. The handler checks the previewed report's
        /// title and subtitle, requires at least one page, and then closes the window.
        /// </summary>
        private static Action<Form> Preview(string pTitle, string pSubTitle)
        {
            return _Preview =>
            {
                TableReport _Report = ((TableReport.PreviewForm)_Preview).Report;
                Assert.Equal(pTitle, _Report.Title);
                Assert.Equal(pSubTitle, _Report.SubTitle);
                Assert.NotEmpty(((TableReport.PreviewForm)_Preview).Pages);
                _Preview.Close();
            };
        }

        /// <summary>
        /// Sets the date, owner, flat and type filters, then clicks the search button. The defaults
        /// of -1 for owner or flat and 0 for type are the same values that LoadData gets for the
        /// unfiltered run in the profit-posting test.
        /// </summary>
        private static void Search(Form pForm, DateTime pDate, long pOwner = -1, long pFlat = -1, int pType = 0)
        {
            Ui.Find<DateTimePicker>(pForm, "aDate").Value = pDate;
            Ui.Find<ComboBox>(pForm, "aOwner").SelectedValue = pOwner;
            Ui.Find<ComboBox>(pForm, "aFlat").SelectedValue = pFlat;
            Ui.Find<ComboBox>(pForm, "aType").SelectedValue = pType;
            Ui.Click(pForm, "搜尋");
        }

        [Fact]
        public void PrintingToAReportPrinterThisMachineCannotReachTellsSo()
        {
            // Keeps the current report printer setting so that the finally block can restore it
            // whatever the assertion does.
            string _Before = Common.GetRegisterValue("Printer", "reportprinter", "");
            // A fresh GUID-based name that no printer on the machine carries, so the print cannot
            // reach it.
            string _Printer = "P" + Guid.NewGuid().ToString("N");
            Common.SetRegisterValue("Printer", "reportprinter", _Printer);
            try
            {
                Ui.Run(() => new TableReport("試算表", "").PrintToPrinter());
                // Exactly one message must appear, and it must name the unreachable printer.
                Assert.Contains(_Printer, Ui.Messages.Single());
            }
            finally
            {
                Common.SetRegisterValue("Printer", "reportprinter", _Before);
            }
        }

        [Fact]
        public void TrialBalanceButtonFiltersByDateOwnerFlatAndTypeAndPrints()
        {
            CreateBooks();
            // The first print ends its range at today's date, so its expected subtitle is computed
            // at run time.
            string _Today = DateTime.Today.ToString("yyyy/MM/dd");
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                // The lambdas after the click handle, in order, the report window and then the two
                // print previews that its two print clicks open.
                Ui.Run(() => Ui.Click(_Menu, "試算表"),
                    _Report =>
                    {
                        Assert.Equal(new[] { "編號", "名稱", "其他名稱", "類別名稱", "借項 (DR)", "貸項 (CR)" }, Grid(_Report).Columns.Cast<DataGridViewColumn>().Select(_C => _C.HeaderText));
                        Assert.Equal(new[] { "1001", "2001", "3001", "4001", "5001" }, Column(_Report, "coa_code"));
                        // Full-range totals: the bank debit is 1000 + 300 + 100 - 50 = 1350 and
                        // the expense debit is 50. The credits are the loan's 400, the equity's
                        // 600 and rent of 300 + 100 = 400.
                        Assert.Equal(new[] { "1350.00", "0.00", "0.00", "0.00", "50.00" }, Column(_Report, "dr", "f2"));
                        Assert.Equal(new[] { "0.00", "400.00", "600.00", "400.00", "0.00" }, Column(_Report, "cr", "f2"));
                        Ui.Click(_Report, "列印");

                        // The end date leaves out the car's rent and the expense.
                        Search(_Report, new DateTime(2024, 4, 30));
                        // Debits up to April: 1000 opening + 300 March rent = 1300.
                        Assert.Equal(new[] { "1300.00", "0.00", "0.00", "0.00", "0.00" }, Column(_Report, "dr", "f2"));
                        // The owner filter keeps only the flat's entries plus the opening balance.
                        // That gives a bank debit of 1000 + 300 - 50 = 1250, an expense of 50 and
                        // a rent credit of 300.
                        Search(_Report, new DateTime(2024, 12, 31), pOwner: _Owner);
                        Assert.Equal(new[] { "1250.00", "0.00", "0.00", "0.00", "50.00" }, Column(_Report, "dr", "f2"));
                        Assert.Equal("300.00", Column(_Report, "cr", "f2")[3]);
                        // The flat filter on the car keeps only its 100 of May rent.
                        Search(_Report, new DateTime(2024, 12, 31), pFlat: _Car);
                        Assert.Equal("100.00", Column(_Report, "cr", "f2")[3]);
                        // This owner's only flat is type 1, so adding the car type leaves no rent.
                        Search(_Report, new DateTime(2024, 12, 31), pOwner: _Owner, pType: (int)EventType.Car);
                        Assert.Equal("0.00", Column(_Report, "cr", "f2")[3]);
                        // This second print should carry the owner and the type in its subtitle,
                        // as the last Preview handler expects.
                        Ui.Click(_Report, "列印");
                        _Report.Close();
                    },
                    Preview("試算表", "2024/01/01 - " + _Today),
                    Preview("試算表", "業主：陳大文  類別：車牌\r\n2024/01/01 - 2024/12/31"));
            }
        }

        [Fact]
        public void BalanceSheetButtonGroupsKindsAndExportsSubtotals()
        {
            CreateBooks();
            // Names the equity account as the one that takes the year's profit. The profit-posting
            // test shows what other values of this setting do.
            Common.SetSetting("coa_pl", _Equity.ToString());
            // A unique temp path for the exported workbook, which is read back after the menu is
            // disposed.
            string _File = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                // No is the answer to the export question. The workbook read below then holds the
                // title, the headers, and a caption and subtotal row for each kind.
                Ui.MessageAnswer = DialogResult.No;
                Ui.Run(() => Ui.Click(_Menu, "資產負債表"),
                    _Report =>
                    {
                        // The grouped 類別名稱 column is not among the cells.
                        Assert.Equal(new[] { "編號", "名稱", "其他名稱", "金額" }, Grid(_Report).Columns.Cast<DataGridViewColumn>().Select(_C => _C.HeaderText));
                        // Only kinds 1 to 3 appear, one account each. The rent and expense
                        // accounts are not rows of the balance sheet.
                        Assert.Equal(new[] { "Asset", "Liability", "Equity" }, Column(_Report, "kindname"));
                        Ui.Click(_Report, "匯出 Excel");
                        Ui.Click(_Report, "列印");
                        _Report.Close();
                    },
                    _Save => Ui.SaveAs(_Save, _File),
                    Preview("資產負債表", "2024/01/01 - 2024/12/31\r\n2024"));
                // The export question is the only message of the whole run.
                Assert.Equal(new[] { "是否只匯出資料？" }, Ui.Messages);
            }
            string[][] _Cells = Read(_File);
            // Row 1 holds the title and row 4 the headers. Rows 2 and 3 are not checked.
            Assert.Equal(new[] { "資產負債表" }, _Cells[0]);
            Assert.Equal(new[] { "編號", "名稱", "其他名稱", "金額" }, _Cells[3]);
            // Profit 400 - 50 goes to the equity account's credit: 600 + 350.
            Assert.Equal(new[] { "類別名稱: Asset", "1001,銀行,Bank,1350", ",,,1350", "類別名稱: Liability", "2001,貸款,,-400", ",,,-400", "類別名稱: Equity", "3001,本年利潤,,-950", ",,,-950" },
                _Cells.Skip(4).Select(_Row => string.Join(",", _Row)));
        }

        [Fact]
        public void BalanceSheetPostsProfitOnlyToTheSetEquityAccount()
        {
            CreateBooks();
            // Sets coa_pl when one is given, loads the full-year unfiltered balance sheet, and
            // returns the balance of account 3001, where credits are negative.
            Func<string, decimal> _Balance = (pSetting) =>
            {
                if (pSetting != null) Common.SetSetting("coa_pl", pSetting);
                BalanceSheetReport _Report = new BalanceSheetReport();
                _Report.LoadData("資產負債表", new DateTime(2024, 1, 1), new DateTime(2024, 12, 31), -1, -1, 0);
                return Convert.ToDecimal(_Report.MainDataView.Cast<DataRowView>().Single(_Row => (string)_Row["coa_code"] == "3001")["balance"]);
            };
            // With no setting, with "999" and with the rent account's id, equity keeps only its
            // 600 opening credit.
            Assert.Equal(-600m, _Balance(null));
            Assert.Equal(-600m, _Balance("999"));
            // The rent account exists but is not among the sheet's rows.
            Assert.Equal(-600m, _Balance(_Rent.ToString()));
            // Only the equity account's own id moves the 350 profit in: -(600 + 350) = -950.
            Assert.Equal(-950m, _Balance(_Equity.ToString()));
        }

        [Fact]
        public void MortgageDetailButtonShowsInstalmentFiguresAndFiltersByCode()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            long _Mortgage = TestDb.Insert("ChartOfAccount", new { coa_code = "2001", coa_name = "按揭", coa_kind = 2 });
            // coa_mortgage names the account that the instalments below are booked to.
            Common.SetSetting("coa_mortgage", _Mortgage.ToString());
            long _Bank = TestDb.Insert("Listings", new { lst_name = "匯豐", lst_type = (int)ListingType.Bank });
            long _Owner = TestDb.Insert("Owner", new { own_name = "陳大文", own_enabled = 1, own_type = 1 });
            long _Flat = TestDb.Insert("Flat", new { flat_code = "A-1", flat_type = 1, flat_enabled = 1, flat_own_auto_id = _Owner, flat_startdate = new DateTime(2024, 1, 1), flat_enddate = new DateTime(2025, 12, 31) });
            // Of the three extra flats only B-2 is listed. A-9 is disabled and C-1 is type 2.
            TestDb.Insert("Flat", new { flat_code = "B-2", flat_type = 1, flat_enabled = 1 });
            TestDb.Insert("Flat", new { flat_code = "A-9", flat_type = 1, flat_enabled = 0 });
            TestDb.Insert("Flat", new { flat_code = "C-1", flat_type = 2, flat_enabled = 1 });
            TestDb.Insert("FlatMortgage", new { mor_flat_auto_id = _Flat, mor_bank_auto_id = _Bank, mor_loan = 1000000m, mor_interest = 2.5m });
            // Two paid instalments and 18 outstanding ones.
            for (int i = 0; i < 20; i++)
            {
                // Instalments run monthly from 2024/01/01 at 110 each. Lot 1 marks the first two
                // as paid and -1 marks the rest as open.
                TestDb.Insert("FlatPayment", new { flp_flat_auto_id = _Flat, flp_coa_auto_id = _Mortgage, flp_pay_auto_id = i < 2 ? 1L : -1L, flp_date = new DateTime(2024, 1, 1).AddMonths(i), flp_amount = 100m, flp_interest = 10m, flp_total = 110m });
            }
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                Ui.Run(() => Ui.Click(_Menu, "按揭明細"),
                    _Report =>
                    {
                        DataGridView _Grid = Grid(_Report);
                        Assert.Equal(27, _Grid.Columns.Count);
                        Assert.True(_Grid.Columns[2].Frozen && !_Grid.Columns[3].Frozen);
                        // The column named mor_load is widened to 120.
                        Assert.Equal(120, _Grid.Columns["mor_load"].Width);
                        Assert.Equal(new[] { "A-1", "B-2" }, Column(_Report, "flat_code"));
                        Assert.Equal(new[] { "陳大文", "" }, Column(_Report, "own_name"));
                        Assert.Equal(new[] { "匯豐", "" }, Column(_Report, "lst_name"));
                        // 18 of the 20 instalments are open, and 18 months are 1.50 years. Paid is
                        // 2 x 110 = 220, the balance is 18 x 110 = 1980, and the last instalment
                        // falls on 2024/01/01 plus 19 months = 2025/08/01.
                        Assert.Equal(new[] { "18 / 20", "0 / 0" }, Column(_Report, "mortgageperiod"));
                        Assert.Equal(new[] { "1.50", "0.00" }, Column(_Report, "mortgageyear", "f2"));
                        Assert.Equal(new[] { "220.00", "0.00" }, Column(_Report, "mortgagepaid", "f2"));
                        Assert.Equal(new[] { "1980.00", "0.00" }, Column(_Report, "mortgagebalance", "f2"));
                        Assert.Equal(new[] { "2025/08/01", "" }, Column(_Report, "mortgageenddate", "yyyy/MM/dd"));
                        // rentdate shows the flat's start and end dates. B-2 has none, and all its
                        // figures are zero or empty.
                        Assert.Equal(new[] { "2024/01/01 - 2025/12/31", "" }, Column(_Report, "rentdate"));

                        // The code filter matches regardless of case, so "b-" finds B-2.
                        Ui.Find<TextBox>(_Report, "aCode").Text = "b-";
                        Ui.Click(_Report, "搜尋");
                        Assert.Equal(new[] { "B-2" }, Column(_Report, "flat_code"));
                        // An empty code clears the filter, and both flats return.
                        Ui.Find<TextBox>(_Report, "aCode").Text = "";
                        Ui.Click(_Report, "搜尋");
                        Assert.Equal(2, Grid(_Report).Rows.Count);
                        _Report.Close();
                    });
            }
        }
    }
}
