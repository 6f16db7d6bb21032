using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using memdb.controls;
using rental.Master;
using Xunit;

namespace rental.Tests
{
    public class FlatAccountTests
    {
        private static DataRow[] Payments()
        {
            return Common.DBController.Fill("select * from FlatPayment order by flp_date").Rows.Cast<DataRow>().ToArray();
        }

        [Fact]
        public void SaveMarksDueInstalmentsPaidThenReplacesTheUnpaid()
        {
            TestDb.Create();
            Common.SetSetting("coa_mortgage", "7");
            Common.SetSetting("coa_mortgage_int", "8");
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = 3L, flp_coa_auto_id = 7L, flp_date = new DateTime(2023, 12, 1), flp_total = 900m, flp_pay_auto_id = 5L });
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = 3L, flp_coa_auto_id = 7L, flp_date = new DateTime(2024, 1, 1), flp_total = 900m, flp_pay_auto_id = -1L });
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = 3L, flp_coa_auto_id = 7L, flp_date = new DateTime(2024, 6, 1), flp_total = 900m, flp_pay_auto_id = -1L });
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = 4L, flp_coa_auto_id = 7L, flp_date = new DateTime(2024, 6, 1), flp_total = 900m, flp_pay_auto_id = -1L });

            using (MortgageGenerateForm _Form = new MortgageGenerateForm())
            {
                _Form.LoadCOAAutoID();
                _Form.BankAutoID = 9;
                _Form.Price = 12000;
                _Form.Period = 12;
                _Form.Rate = 6;
                _Form.Date = new DateTime(2024, 3, 1);
                _Form.LoadData(3);
                Ui.Run(() => Assert.Equal(DialogResult.OK, _Form.ShowDialog()), _F =>
                {
                    Assert.Equal(new[] { "已付", "未付", "未付" }, Ui.All(_F).OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>().Select(_R => _R.Cells[4].FormattedValue));
                    Ui.Click(_F, "計算");
                    Assert.Equal(12, Ui.All(_F).OfType<DataGridView>().First().Rows.Count);
                    Ui.Click(_F, "儲存");
                });
            }
            DataRow[] _Flat3 = Payments().Where(_R => (long)_R["flp_flat_auto_id"] == 3).ToArray();
            // The paid instalment and the one due by the date stay, now paid with id 0.
            Assert.Equal(new[] { 5L, 0L }, _Flat3.Take(2).Select(_R => (long)_R["flp_pay_auto_id"]));
            Assert.Equal(new DateTime(2024, 1, 1), _Flat3[1]["flp_date"]);
            // The rate is a percentage: 6 % over 12 months of 12000 is 1032.80 a month.
            Assert.Equal(12, _Flat3.Skip(2).Count());
            Assert.All(_Flat3.Skip(2), _R =>
            {
                Assert.Equal(1032.80m, _R["flp_total"]);
                Assert.Equal(-1L, _R["flp_pay_auto_id"]);
                Assert.Equal(9L, _R["flp_bank_auto_id"]);
            });
            Assert.Equal(new DateTime(2024, 3, 1), _Flat3[2]["flp_date"]);
            Assert.Equal(12000m, _Flat3.Skip(2).Sum(_R => (decimal)_R["flp_amount"]), 0);
            // UpdateMortgage reaches every flat under the account; other flats keep their rows.
            Assert.Single(Payments(), _R => (long)_R["flp_flat_auto_id"] == 4);
        }
    
        private static string[] Cells(Form pForm, int pColumn)
        {
            return Ui.All(pForm).OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>().Select(_R => _R.Cells[pColumn].FormattedValue.ToString()).ToArray();
        }

        [Fact]
        public void ChargesOfAGroupAreAddedChangedAndPaid()
        {
            TestDb.Create();
            long _Fee = TestDb.Insert("Account", new { acc_name = "管理費", acc_grp_auto_id = 1L, acc_coa_auto_id = 4L });
            TestDb.Insert("Account", new { acc_name = "差餉", acc_grp_auto_id = 2L, acc_coa_auto_id = 5L });
            long _Bank = Master.DB.Helper.AddListing("匯豐", "", 0, (int)ListingType.BankAndCash);
            // Another group, another type and another flat stay out of the listing.
            TestDb.Insert("FlatExpense", new { exp_flat_auto_id = 3L, exp_grp_auto_id = 2L, exp_acc_auto_id = _Fee, exp_type = 1, exp_date = new DateTime(2024, 1, 1), exp_amount = 1m, exp_inv_auto_id = -1L });
            TestDb.Insert("FlatExpense", new { exp_flat_auto_id = 3L, exp_grp_auto_id = 1L, exp_acc_auto_id = _Fee, exp_type = 2, exp_date = new DateTime(2024, 1, 1), exp_amount = 2m, exp_inv_auto_id = -1L });
            TestDb.Insert("FlatExpense", new { exp_flat_auto_id = 4L, exp_grp_auto_id = 1L, exp_acc_auto_id = _Fee, exp_type = 1, exp_date = new DateTime(2024, 1, 1), exp_amount = 3m, exp_inv_auto_id = -1L });

            ButtonClickArgs _Args = new ButtonClickArgs(new button { Caption = "管理記錄" }, null, null, new InvoiceEdit.InvoiceArgs("", 1, 3, false, ExpenseType.Normal));
            Ui.Run(() => InvoiceEdit.OnShowListing(null, _Args, EventType.Flat),
                _Listing =>
                {
                    Assert.Equal("物業 - 管理記錄", _Listing.Text);
                    Assert.Empty(Cells(_Listing, 0));
                    Ui.Click(_Listing, "加入");
                    Assert.Equal(new[] { "請選擇項目！" }, Ui.Messages);
                    Assert.Equal(new[] { "管理費" }, Cells(_Listing, 0));
                    Ui.Click(_Listing, "更改");
                    Assert.Equal(new[] { "1,200.00" }, Cells(_Listing, 2));
                    Ui.Click(_Listing, "付款");
                    Assert.Equal("2024/02/10", Cells(_Listing, 4)[0]);
                    Ui.Click(_Listing, "付款");
                    Assert.Equal(new[] { "請選擇項目！", "此記錄已付款！" }, Ui.Messages);
                    _Listing.Close();
                },
                _Edit =>
                {
                    Ui.Click(_Edit, "儲存");
                    Assert.Equal(new[] { "管理費" }, Ui.Find<ComboBox>(_Edit, "aAccount").Items.Cast<DataRowView>().Select(_R => _R["acc_name"]));
                    Ui.Find<ComboBox>(_Edit, "aAccount").SelectedIndex = 0;
                    Ui.Find<DateTimePicker>(_Edit, "aDate").Value = new DateTime(2024, 2, 1);
                    Ui.Find<TextBox>(_Edit, "aAmount").Text = "1000";
                    Ui.Click(_Edit, "儲存");
                },
                _Edit =>
                {
                    Assert.Equal("1,000.00", Ui.Find<TextBox>(_Edit, "aAmount").Text);
                    Ui.Find<TextBox>(_Edit, "aAmount").Text = "1200";
                    Ui.Click(_Edit, "儲存");
                },
                _Pay =>
                {
                    Ui.Find<DateTimePicker>(_Pay, "aPayDate").Value = new DateTime(2024, 2, 10);
                    Ui.Find<TextBox>(_Pay, "aPayRemark").Text = "支票";
                    Ui.Click(_Pay, "儲存");
                });

            DataRow _Charge = Common.DBController.Fill("select * from FlatExpense where exp_amount = 1200").Rows[0];
            Assert.Equal(new object[] { 3L, 1L, _Fee, 1, -1L }, new[] { "exp_flat_auto_id", "exp_grp_auto_id", "exp_acc_auto_id", "exp_type", "exp_flr_auto_id" }.Select(_C => _Charge[_C]));
            DataRow _Invoice = Common.DBController.Fill("select * from Invoice").Rows.Cast<DataRow>().Single();
            Assert.Equal(_Invoice["_auto_id"], _Charge["exp_inv_auto_id"]);
            Assert.Equal(new object[] { 3L, _Bank, new DateTime(2024, 2, 10), "支票" }, new[] { "inv_flat_auto_id", "inv_bank_auto_id", "inv_paydate", "inv_remark" }.Select(_C => _Invoice[_C]));
        }
    }
}
