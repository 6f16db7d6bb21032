/*
 * Tests the balance and per-account helpers of COA against one set of books: a bank account linked
 * to a bank listing, a rent income account, a mortgage account, and an interest account set as
 * coa_mortgage_int. CreateBooks adds three mortgage payments, a rent expense settled by an
 * invoice, and one journal. Each test asserts figures for March 2024 that are worked from those
 * rows.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Xunit;

namespace rental.Tests
{
    public class COATests
    {
        private long _Bank, _Rent, _Mortgage, _Interest, _Flat;

        private void CreateBooks()
        {
            TestDb.Create();
            TestDb.ClearBooks();
            _Bank = TestDb.Insert("ChartOfAccount", new { coa_code = "1001", coa_name = "Bank", coa_kind = 1, coa_balance = 1000m });
            _Rent = TestDb.Insert("ChartOfAccount", new { coa_code = "4001", coa_name = "Rent", coa_kind = 4, coa_balance = 0m });
            _Mortgage = TestDb.Insert("ChartOfAccount", new { coa_code = "2001", coa_name = "Mortgage", coa_kind = 2, coa_balance = 0m });
            _Interest = TestDb.Insert("ChartOfAccount", new { coa_code = "5001", coa_name = "Interest", coa_kind = 5, coa_balance = 0m });
            // coa_mortgage_int names the interest account, which takes the interest part of the
            // mortgage payments, as the 70 below shows.
            Common.SetSetting("coa_mortgage_int", _Interest.ToString());

            long _BankListing = TestDb.Insert("Listings", new { lst_name = "HSBC", lst_type = (int)ListingType.BankAndCash });
            // ListingsBank links the bank listing to account 1001, so the payments and the invoice
            // that name the listing move the bank account.
            TestDb.Insert("ListingsBank", new { lst_auto_id = _BankListing, lst_coa_auto_id = _Bank });
            _Flat = TestDb.Insert("Flat", new { flat_code = "A-1", flat_type = 1 });

            // A paid instalment in March, a paid one on 0 (not a payment lot) and one outside the range.
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = _Flat, flp_coa_auto_id = _Mortgage, flp_bank_auto_id = _BankListing, flp_pay_auto_id = 5L, flp_date = new DateTime(2024, 3, 10), flp_amount = 300m, flp_interest = 50m });
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = _Flat, flp_coa_auto_id = _Mortgage, flp_bank_auto_id = _BankListing, flp_pay_auto_id = 0L, flp_date = new DateTime(2024, 3, 31), flp_amount = 40m, flp_interest = 0m });
            // The April payment of 999 falls after the March range and appears in no figure below.
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = _Flat, flp_coa_auto_id = _Mortgage, flp_bank_auto_id = _BankListing, flp_pay_auto_id = 6L, flp_date = new DateTime(2024, 4, 1), flp_amount = 999m, flp_interest = 1m });

            long _Account = TestDb.Insert("Account", new { acc_name = "租金", acc_coa_auto_id = _Rent });
            // The expense is dated February, but its invoice is paid on 15 March. The 500 still
            // counts in March, so income follows the invoice pay date.
            long _Invoice = TestDb.Insert("Invoice", new { inv_flat_auto_id = _Flat, inv_bank_auto_id = _BankListing, inv_paydate = new DateTime(2024, 3, 15) });
            TestDb.Insert("FlatExpense", new { exp_flat_auto_id = _Flat, exp_acc_auto_id = _Account, exp_inv_auto_id = _Invoice, exp_date = new DateTime(2024, 2, 1), exp_amount = 500m });

            long _GL = TestDb.Insert("GLMaster", new { gl_enabled = 1, gl_posted = 0, gl_date = new DateTime(2024, 3, 20), gl_flat_auto_id = _Flat });
            TestDb.Insert("GLDetails", new { gd_gl_auto_id = _GL, gd_coa_auto_id = _Interest, gd_dr = 20m, gd_cr = 0m });
            TestDb.Insert("GLDetails", new { gd_gl_auto_id = _GL, gd_coa_auto_id = _Bank, gd_dr = 0m, gd_cr = 20m });
        }

        [Fact]
        public void LoadCOABalancePostsGLPaymentsAndIncomeOnEachSide()
        {
            CreateBooks();
            // The dates in the SQL keep their slashes where the culture separates dates otherwise.
            CultureInfo _Culture = Thread.CurrentThread.CurrentCulture;
            // The original culture is restored in finally so that later tests do not run under
            // de-DE.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            DataTable _Balance;
            try { _Balance = COA.LoadCOABalance(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)); }
            finally { Thread.CurrentThread.CurrentCulture = _Culture; }
            // Finds an account's row by _auto_id and reads its dr or cr column as a decimal.
            Func<long, string, decimal> _Get = (_ID, _Side) => Convert.ToDecimal(_Balance.Select("_auto_id = " + _ID)[0][_Side]);

            // Rows come sorted by code, not in insert order.
            Assert.Equal(new[] { "1001", "2001", "4001", "5001" }, _Balance.Rows.Cast<DataRow>().Select(_Row => _Row["coa_code"].ToString()));
            // 1000 - 20 (GL) - 300 - 50 - 40 (payments) + 500 (rent received)
            Assert.Equal(1090m, _Get(_Bank, "dr"));
            Assert.Equal(0m, _Get(_Bank, "cr"));
            Assert.Equal(500m, _Get(_Rent, "cr"));
            // Mortgage debit: the payment amounts in range, 300 + 40 = 340. Interest debit: 50
            // from the March payment plus the 20 journal = 70.
            Assert.Equal(340m, _Get(_Mortgage, "dr"));
            Assert.Equal(70m, _Get(_Interest, "dr"));
        }

        [Fact]
        public void COAIncomeAndPaymentFollowTheirFilters()
        {
            CreateBooks();
            DateTime _From = new DateTime(2024, 3, 1), _To = new DateTime(2024, 3, 31);
            // Both March payments on the flat count: 300 + 40 = 340.
            Assert.Equal(340m, COA.GetCOAPayment(_Mortgage, _From, _To, _Flat, false));
            // Without mortgage rows only payment lots above 0 count.
            Assert.Equal(300m, COA.GetCOAPayment(_Mortgage, _From, _To, _Flat, true));
            // Another flat's id matches none of the payments.
            Assert.Equal(0m, COA.GetCOAPayment(_Mortgage, _From, _To, _Flat + 1, false));
            // The February expense counts through its March invoice pay date.
            Assert.Equal(500m, COA.GetCOAIncome(_Rent, _From, _To, _Flat, -1));
            // GL debits reduce income.
            Assert.Equal(-20m, COA.GetCOAIncome(_Interest, _From, _To, _Flat, -1));
        }
    }
}
