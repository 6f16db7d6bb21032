/*
 * Drives the main menu's flat listing and the forms it opens, over a fresh database. FlatListing
 * keeps the setup rows in static fields: Setup must run before Flat, and Run opens the listing and
 * passes its handlers to Ui.Run. Select, Grid and Cells pick a row by flat code and read the
 * grid's shown text. The tests recalculate a mortgage schedule, check the order of the mortgage
 * button's refusals, and add, change and pay a charge from a group's record button. They then read
 * FlatPayment, FlatExpense and Invoice rows to confirm what was saved.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using rental.Master;
using Xunit;

namespace rental.Tests
{
    /// <summary>
    /// The flat listing of the main menu, with a building, an owner and a bank.
    /// </summary>
    public static class FlatListing
    {
        /// <summary>
        /// Ids of the Setup rows, which hold only after Setup has run in the current test; Flat
        /// needs Building and Owner.
        /// </summary>
        public static long Building, Owner, Bank;

        public static void Setup()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            Building = TestDb.Insert("Building", new { blg_name = "海景大廈", blg_enabled = 1 });
            Owner = TestDb.Insert("Owner", new { own_name = "陳大文", own_enabled = 1, own_type = 1 });
            // The bank is a BankAndCash listing; its id is later expected as the bank of new
            // mortgage instalments and of a paid invoice.
            Bank = Master.DB.Helper.AddListing("匯豐", "", 0, (int)ListingType.BankAndCash);
        }

        /// <summary>
        /// A flat of the Setup building and owner; a pEnabled of 0 gives a stopped flat, which the
        /// mortgage button refuses.
        /// </summary>
        public static long Flat(string pCode, int pEnabled = 1)
        {
            return TestDb.Insert("Flat", new { flat_code = pCode, flat_type = 1, flat_blg_auto_id = Building, flat_own_auto_id = Owner, flat_lst_auto_id = -1L, flat_autopay = 0, flat_enabled = pEnabled,
                flat_startdate = new DateTime(2024, 1, 1), flat_enddate = DateTime.Today.AddDays(30), flat_number = "1", flat_floor = "2", flat_block = "A" });
        }

        public static void Run(params Action<Form>[] pHandlers)
        {
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                Ui.Run(() => Ui.Click(_Menu, "物業資料"), pHandlers);
            }
        }

        public static DataGridView Grid(Control pForm)
        {
            return Ui.All(pForm).OfType<DataGridView>().First();
        }

        public static void Select(Form pListing, string pCode)
        {
            DataGridView _Grid = Grid(pListing);
            // Rows are bound to DataRowView, so the flat is found by its flat_code column, and
            // First throws if no row has that code. Setting CurrentCell makes it the row the
            // listing's buttons act on.
            _Grid.CurrentCell = _Grid.Rows.Cast<DataGridViewRow>().First(_R => ((DataRowView)_R.DataBoundItem)["flat_code"].ToString() == pCode).Cells[0];
        }

        public static string[] Cells(Control pForm, int pColumn)
        {
            // FormattedValue gives the text as shown, e.g. "1,032.80" or "2024/02/10", which is
            // what the asserts compare.
            return Grid(pForm).Rows.Cast<DataGridViewRow>().Select(_R => _R.Cells[pColumn].FormattedValue.ToString()).ToArray();
        }
    }

    public class FlatAccountTests
    {
        /// <summary>
        /// Ordered by date, so positions follow the schedule: the paid December row, the January
        /// row, then the new instalments.
        /// </summary>
        private static DataRow[] Payments(long pFlat)
        {
            return Common.DBController.Fill("select * from FlatPayment where flp_flat_auto_id = " + pFlat + " order by flp_date").Rows.Cast<DataRow>().ToArray();
        }

        [Fact]
        public void MortgageMarksDueInstalmentsPaidThenReplacesTheUnpaid()
        {
            FlatListing.Setup();
            // Both mortgage account settings are needed, and 7 is the account of the instalment
            // rows inserted below.
            Common.SetSetting("coa_mortgage", "7");
            Common.SetSetting("coa_mortgage_int", "8");
            long _Flat = FlatListing.Flat("A101");
            TestDb.Insert("FlatMortgage", new { mor_flat_auto_id = _Flat, mor_bank_auto_id = FlatListing.Bank, mor_price = 12000m, mor_interest = 6m, mor_period = 12m, mor_enddate = new DateTime(2024, 3, 1), mor_insur_enddate = new DateTime(2024, 3, 1), mor_fire_enddate = new DateTime(2024, 3, 1) });
            // Before the change: December is paid (pay id 5), January and June are unpaid, and an
            // unpaid row of flat 99 must survive.
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = _Flat, flp_coa_auto_id = 7L, flp_date = new DateTime(2023, 12, 1), flp_total = 900m, flp_pay_auto_id = 5L });
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = _Flat, flp_coa_auto_id = 7L, flp_date = new DateTime(2024, 1, 1), flp_total = 900m, flp_pay_auto_id = -1L });
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = _Flat, flp_coa_auto_id = 7L, flp_date = new DateTime(2024, 6, 1), flp_total = 900m, flp_pay_auto_id = -1L });
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = 99L, flp_coa_auto_id = 7L, flp_date = new DateTime(2024, 6, 1), flp_total = 900m, flp_pay_auto_id = -1L });

            FlatListing.Run(_Listing =>
                {
                    Ui.Click(_Listing, "按揭");
                    Ui.Click(_Listing, "更改");
                    _Listing.Close();
                },
                _Form =>
                {
                    Assert.Equal("物業號︰A101 , 銀行︰匯豐", Ui.Find<Label>(_Form, "aCaption").Text);
                    Assert.Equal("6.00", Ui.Find<TextBox>(_Form, "aRate").Text);
                    Assert.Equal(new[] { "已付", "未付", "未付" }, FlatListing.Cells(_Form, 4));
                    Ui.Click(_Form, "計算");
                    Assert.Equal(12, FlatListing.Grid(_Form).Rows.Count);
                    // 1,032.80 fits a level payment at 0.5 % a month: 12000 × 0.005 / (1 −
                    // 1.005^−12) ≈ 1032.80. The first payment falls on mor_enddate, 1 Mar 2024.
                    Assert.Equal("2024/03/01 1,032.80", FlatListing.Cells(_Form, 0)[0] + " " + FlatListing.Cells(_Form, 3)[0]);
                    Ui.Click(_Form, "儲存");
                },
                _Edit =>
                {
                    // 14 instalments: the two paid and the 12 new, unpaid ones.
                    Assert.Equal("12 / 14", Ui.Find<TextBox>(_Edit, "aMortgageMonthPeriod").Text);
                    // 12 × 1,032.80 = 12,393.60, plus the two kept 900.00 rows, gives 14,193.60.
                    Assert.Equal("14,193.60", Ui.Find<TextBox>(_Edit, "aMortgageMonthTotal").Text);
                    Assert.Equal(14, Ui.Find<PaymentGridControl>(_Edit, "aPaymentGrid").Controls.OfType<DataGridView>().Single().Rows.Count);
                    _Edit.Close();
                });

            DataRow[] _Rows = Payments(_Flat);
            // The paid instalment and the one due by the date stay, now paid with id 0.
            Assert.Equal(new[] { 5L, 0L }, _Rows.Take(2).Select(_R => (long)_R["flp_pay_auto_id"]));
            Assert.Equal(new DateTime(2024, 1, 1), _Rows[1]["flp_date"]);
            // The rate is a percentage: 6 % over 12 months of 12000 is 1032.80 a month.
            Assert.All(_Rows.Skip(2), _R => Assert.Equal(new object[] { 1032.80m, -1L, FlatListing.Bank }, new[] { _R["flp_total"], _R["flp_pay_auto_id"], _R["flp_bank_auto_id"] }));
            Assert.Equal(new DateTime(2024, 3, 1), _Rows[2]["flp_date"]);
            // With precision 0, the flp_amount of the 12 new rows adds up to the 12000 of
            // mor_price, rounded to whole units.
            Assert.Equal(12000m, _Rows.Skip(2).Sum(_R => (decimal)_R["flp_amount"]), 0);
            // UpdateMortgage reaches every flat under the account; other flats keep their rows.
            Assert.Single(Payments(99));
        }

        [Fact]
        public void MortgageRefusesWithoutAccountsMortgageOrBankAndWhenStopped()
        {
            FlatListing.Setup();
            FlatListing.Flat("A101");
            FlatListing.Flat("B202-001", 0);
            long _NoBank = FlatListing.Flat("C303");
            TestDb.Insert("FlatMortgage", new { mor_flat_auto_id = _NoBank, mor_bank_auto_id = -1L, mor_price = 1m, mor_interest = 1m, mor_period = 1m, mor_enddate = new DateTime(2024, 3, 1) });
            // Trace of the five clicks: with no settings, then with only coa_mortgage, the account
            // check fails both times. With both set, A101 has no mortgage row. B202-001 has none
            // either but is refused as stopped, so the stopped check comes first. C303 has a
            // mortgage whose bank is -1.
            FlatListing.Run(_Listing =>
            {
                FlatListing.Select(_Listing, "A101");
                Ui.Click(_Listing, "按揭");
                Common.SetSetting("coa_mortgage", "7");
                Ui.Click(_Listing, "按揭");
                Common.SetSetting("coa_mortgage_int", "8");
                Ui.Click(_Listing, "按揭");
                FlatListing.Select(_Listing, "B202-001");
                Ui.Click(_Listing, "按揭");
                FlatListing.Select(_Listing, "C303");
                Ui.Click(_Listing, "按揭");
                _Listing.Close();
            });
            // The messages are expected in the order shown; the stopped message names the flat as
            // B202, not its full code B202-001.
            Assert.Equal(new[] { "沒有設定按揭相關會計科目！請在系統設定內輸入相關資料。", "沒有設定按揭相關會計科目！請在系統設定內輸入相關資料。", "物業沒有按揭資料！請輸入按揭資料。",
                "物業狀態已「停租」，請選擇相關物業: B202！", "物業沒有按揭銀行資料！請輸入按揭銀行資料。" }, Ui.Messages);
        }

        [Fact]
        public void ChargesOfAGroupAreAddedChangedAndPaidFromItsRecordButton()
        {
            FlatListing.Setup();
            long _Flat = FlatListing.Flat("A101");
            long _Fee = Master.DB.Helper.GetExpenseAutoIDByName("管理費");
            // Another group, another type and another flat stay out of the listing.
            foreach (var _Other in new[] { new { Group = 2L, Type = 1, Flat = _Flat }, new { Group = 3L, Type = 2, Flat = _Flat }, new { Group = 3L, Type = 1, Flat = 99L } })
                TestDb.Insert("FlatExpense", new { exp_flat_auto_id = _Other.Flat, exp_grp_auto_id = _Other.Group, exp_acc_auto_id = _Fee, exp_type = _Other.Type, exp_date = new DateTime(2024, 1, 1), exp_amount = 1m, exp_inv_auto_id = -1L });

            FlatListing.Run(_Listing =>
                {
                    // 更改 opens the edit form of the current flat, the only flat added.
                    Ui.Click(_Listing, "更改");
                    _Listing.Close();
                },
                _Edit =>
                {
                    // A new database's three account groups, each with its button.
                    Assert.Equal(new[] { "按金記錄", "租金記錄", "其他記錄" }, Ui.All(_Edit).OfType<Button>().Select(_B => _B.Text).Where(_T => _T.Contains("記錄")));
                    // This button opens the flat's group 3, type 1 charges, as the saved row
                    // shows.
                    Ui.Click(_Edit, "其他記錄");
                    _Edit.Close();
                },
                _Charges =>
                {
                    Assert.Equal("物業 - 其他記錄", _Charges.Text);
                    Assert.Empty(FlatListing.Cells(_Charges, 0));
                    // 加入 opens the first charge dialog. Its first 儲存 with no account chosen is
                    // refused with 請選擇項目！, and the dialog stays open for the real entry.
                    Ui.Click(_Charges, "加入");
                    Assert.Equal(new[] { "請選擇項目！" }, Ui.Messages);
                    Assert.Equal(new[] { "管理費" }, FlatListing.Cells(_Charges, 0));
                    Ui.Click(_Charges, "更改");
                    Assert.Equal(new[] { "1,200.00" }, FlatListing.Cells(_Charges, 2));
                    // 付款 opens the pay dialog, and the row then shows the pay date. A second 付款 on
                    // the paid row is refused with 此記錄已付款！ and opens nothing.
                    Ui.Click(_Charges, "付款");
                    Assert.Equal("2024/02/10", FlatListing.Cells(_Charges, 4)[0]);
                    Ui.Click(_Charges, "付款");
                    Assert.Equal(new[] { "請選擇項目！", "此記錄已付款！" }, Ui.Messages);
                    _Charges.Close();
                },
                _Charge =>
                {
                    Ui.Click(_Charge, "儲存");
                    Assert.Equal(new[] { "差餉", "管理費", "維修費" }, Ui.Find<ComboBox>(_Charge, "aAccount").Items.Cast<DataRowView>().Select(_R => _R["acc_name"]));
                    // Index 1 of the list asserted above is 管理費, the account the saved row is
                    // checked against.
                    Ui.Find<ComboBox>(_Charge, "aAccount").SelectedIndex = 1;
                    Ui.Find<DateTimePicker>(_Charge, "aDate").Value = new DateTime(2024, 2, 1);
                    Ui.Find<TextBox>(_Charge, "aAmount").Text = "1000";
                    Ui.Click(_Charge, "儲存");
                },
                _Charge =>
                {
                    Assert.Equal("1,000.00", Ui.Find<TextBox>(_Charge, "aAmount").Text);
                    Ui.Find<TextBox>(_Charge, "aAmount").Text = "1200";
                    Ui.Click(_Charge, "儲存");
                },
                _Pay =>
                {
                    Ui.Find<DateTimePicker>(_Pay, "aPayDate").Value = new DateTime(2024, 2, 10);
                    Ui.Find<TextBox>(_Pay, "aPayRemark").Text = "支票";
                    Ui.Click(_Pay, "儲存");
                });

            DataRow _Charge2 = Common.DBController.Fill("select * from FlatExpense where exp_amount = 1200").Rows[0];
            Assert.Equal(new object[] { _Flat, 3L, _Fee, 1, -1L }, new[] { "exp_flat_auto_id", "exp_grp_auto_id", "exp_acc_auto_id", "exp_type", "exp_flr_auto_id" }.Select(_C => _Charge2[_C]));
            // Paying created exactly one Invoice, linked through exp_inv_auto_id. The test chose
            // no bank, yet the invoice carries the Setup bank along with the pay date and remark
            // entered.
            DataRow _Invoice = Common.DBController.Fill("select * from Invoice").Rows.Cast<DataRow>().Single();
            Assert.Equal(_Invoice["_auto_id"], _Charge2["exp_inv_auto_id"]);
            Assert.Equal(new object[] { _Flat, FlatListing.Bank, new DateTime(2024, 2, 10), "支票" }, new[] { "inv_flat_auto_id", "inv_bank_auto_id", "inv_paydate", "inv_remark" }.Select(_C => _Invoice[_C]));
        }
    }
}
