/*
 * Drives three reports opened from MainMenu through their windows. Each test seeds fixed March
 * 2024 data with Seed and opens a report through Open. It fills the search controls with Search
 * and reads the GridReport's spreadsheet back, either as joined lines through Lines or cell by
 * cell. Print and export buttons open further windows, and Open hands these, in order, to the
 * extra actions after the report window's one. Seed must run first, since the helpers and the
 * assertions read the ids it leaves in the static fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Spreadsheet;
using rental.Report;
using Xunit;

namespace rental.Tests
{
    public class PivotReportTests
    {
        /// <summary>
        /// Ids written by Seed; Fee and Payment read _Rent and _Expense, and tests read the flats.
        /// </summary>
        private static long _A1, _B1, _Car, _Income, _Expense, _Rent;

        /// <summary>
        /// Two owners with a flat each in A座 and B座, a car of the first, and their March 2024
        /// fees, ledger lines, payment lots and mortgage payments (lot 0).
        /// </summary>
        private static void Seed()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            long _Chan = TestDb.Insert("Owner", new { own_name = "陳氏", own_enabled = 1 });
            long _Lee = TestDb.Insert("Owner", new { own_name = "李氏", own_enabled = 1 });
            long _A = TestDb.Insert("Building", new { blg_name = "A座" });
            long _B = TestDb.Insert("Building", new { blg_name = "B座" });
            // The last argument is flat_enabled; B-1 is 0, which the yearly report marks as [已停租].
            _A1 = Flat("A-1", _A, 1, _Chan, 1);
            _B1 = Flat("B-1", _B, 1, _Lee, 0);
            // The car has no building (-1) and type 2, so the car search keys its column by code.
            _Car = Flat("AB123", -1, 2, _Chan, 1);
            _Income = TestDb.Insert("ChartOfAccount", new { coa_code = "4001", coa_name = "租金收入", coa_othername = "Rent", coa_kind = 4 });
            _Expense = TestDb.Insert("ChartOfAccount", new { coa_code = "5001", coa_name = "維修", coa_othername = "Repair", coa_kind = 5 });
            _Rent = TestDb.Insert("Account", new { acc_name = "租金", acc_coa_auto_id = _Income });

            // Worked: flat income for March is 5000 + 1000 + 3000 from fees plus the 200 ledger
            // credit, 9200. The car's 800 appears only in the car search, and the 9999 fee falls
            // in April.
            Fee(_A1, 5000m, 5, 6, "租金");
            Fee(_A1, 1000m, 2, 20, "管理費");
            Fee(_B1, 3000m, 6, 7, "租金");
            Fee(_Car, 800m, 7, 7, "車位");
            Fee(_A1, 9999m, 32, 32, "四月");
            Ledger(_A1, _Income, 200m, 8, "雜項");
            // The negative credit becomes a 300 debit, shown with the expenses under its remark
            // CHQ2.
            Ledger(_B1, _Expense, -300m, 11, "CHQ2");
            // Payments in this lot are expenses shown by cheque; those with lot 0 are the mortgage
            // payments, 4000 + 2000 for the flats.
            long _Lot = TestDb.Insert("PaymentLot", new { plot_date = new DateTime(2024, 3, 10) });
            Payment(_A1, 1000m, _Lot, 10, "CHQ1");
            Payment(_Car, 500m, _Lot, 10, "CHQ3");
            Payment(_A1, 4000m, 0, 15, "");
            Payment(_B1, 2000m, 0, 16, "");
            Payment(_Car, 700m, 0, 16, "");
        }

        private static long Flat(string pCode, long pBuilding, int pType, long pOwner, int pEnabled)
        {
            return TestDb.Insert("Flat", new { flat_code = pCode, flat_blg_auto_id = pBuilding, flat_type = pType, flat_own_auto_id = pOwner, flat_enabled = pEnabled,
                flat_rental_price = 5000m, flat_manage_price = 0m, flat_electric_price = 0m, flat_water_price = 0m });
        }

        /// <summary>
        /// An invoiced fee dated pDay of March 2024 (32 is 1 April), paid on pPayDay.
        /// </summary>
        private static void Fee(long pFlat, decimal pAmount, int pDay, int pPayDay, string pRemark)
        {
            // The pay date is pPayDay − 1 days after 1 March, so 25 gives 25 March, and the remark
            // reads back as 收據25.
            long _Invoice = TestDb.Insert("Invoice", new { inv_flat_auto_id = pFlat, inv_paydate = new DateTime(2024, 3, 1).AddDays(pPayDay - 1), inv_remark = "收據" + pPayDay });
            TestDb.Insert("FlatExpense", new { exp_flat_auto_id = pFlat, exp_acc_auto_id = _Rent, exp_date = new DateTime(2024, 3, 1).AddDays(pDay - 1), exp_amount = pAmount, exp_inv_auto_id = _Invoice, exp_remark = pRemark });
        }

        private static void Ledger(long pFlat, long pAccount, decimal pCredit, int pDay, string pRemark)
        {
            long _GL = TestDb.Insert("GLMaster", new { gl_date = new DateTime(2024, 3, pDay), gl_flat_auto_id = pFlat, gl_enabled = 1 });
            // The sign of pCredit picks the side: one of credit or debit is the amount, the other
            // 0.
            TestDb.Insert("GLDetails", new { gd_gl_auto_id = _GL, gd_coa_auto_id = pAccount, gd_cr = Math.Max(pCredit, 0), gd_dr = Math.Max(-pCredit, 0), gd_remark = pRemark });
        }

        private static void Payment(long pFlat, decimal pTotal, long pLot, int pDay, string pRemark)
        {
            // Every payment is booked to the expense account, so expense lines read "- Repair"
            // from its other name.
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = pFlat, flp_coa_auto_id = _Expense, flp_date = new DateTime(2024, 3, pDay), flp_total = pTotal, flp_pay_auto_id = pLot, flp_remark = pRemark });
        }

        /// <summary>
        /// The sheet's lines that hold a value, cells joined by "|" without trailing empties.
        /// </summary>
        private static List<string> Lines(Form pWindow, int pColumns = 7)
        {
            Worksheet _Sheet = Ui.All(pWindow).OfType<GridReport>().First().GetSpreadSheet().ActiveWorksheet;
            // Reads the first 80 rows. Each row joins its cells with "|", drops trailing
            // separators and is skipped when blank, so "|x" means column A is empty.
            return Enumerable.Range(0, 80).Select(r => string.Join("|", Enumerable.Range(0, pColumns).Select(c => _Sheet[r, c].Value.ToString())).TrimEnd('|')).Where(_Line => _Line != "").ToList();
        }

        private static void Search(Form pWindow, int pYear, int pMonth, string pOwner, string pType)
        {
            Ui.Find<NumericUpDown>(pWindow, "aYear").Value = pYear;
            Ui.Find<NumericUpDown>(pWindow, "aMonth").Value = pMonth;
            ComboBox _Owner = Ui.Find<ComboBox>(pWindow, "aOwner");
            // FindStringExact gives -1 when no item matches, which leaves nothing selected.
            _Owner.SelectedIndex = _Owner.FindStringExact(pOwner);
            ComboBox _Type = Ui.Find<ComboBox>(pWindow, "aType");
            _Type.SelectedIndex = _Type.FindStringExact(pType);
            Ui.Click(pWindow, "搜尋");
        }

        /// <summary>
        /// Opens the report through its MainMenu button; pWindow acts on the report window, each
        /// of pDialogs on the next window it opens.
        /// </summary>
        private static void Open(string pButton, Action<Form> pWindow, params Action<Form>[] pDialogs)
        {
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                // The report window's action goes ahead of pDialogs and closes the window once
                // pWindow has run.
                Ui.Run(() => Ui.Click(_Menu, pButton), new Action<Form>[] { _Window =>
                {
                    pWindow(_Window);
                    _Window.Close();
                } }.Concat(pDialogs).ToArray());
            }
        }

        [Fact]
        public void InOutShowsTheMonthsIncomeExpenseAndMortgageByBuilding()
        {
            Seed();
            Open("收入及支出", _Window =>
            {
                Search(_Window, 2024, 3, "全部", "物業");
                // Worked: A座 is 1000 + 5000 + 200 = 6200 and B座 is 3000; expenses are 1000 + 300 =
                // 1300 and mortgage 4000 + 2000 = 6000. 支出 adds 1300 + 6000 = 7300, leaving 9200 −
                // 7300 = 1900; the car is left out of 物業.
                Assert.Equal(new[]
                {
                    "|全部 收入及支出 03/2024",
                    "|03/2024|總收入|9200",
                    "|日期|物業|內容|A座|B座",
                    "|2024/03/02|A-1|管理費|1000",
                    "|2024/03/05|A-1|租金|5000",
                    "|2024/03/08|A-1|雜項|200",
                    "|2024/03/06|B-1|租金||3000",
                    "|||合計|6200|3000",
                    "|03/2024|總支出|1300",
                    "|日期|支票|內容|A座|B座",
                    "|2024/03/10|CHQ1|A-1 - Repair|1000",
                    "|2024/03/11|CHQ2|B-1 - Repair||300",
                    "|||合計|1000|300",
                    "|03/2024|總供款|6000",
                    "|||內容|A座|B座",
                    "|||供款|4000|2000",
                    "|||合計|4000|2000",
                    "|03/2024|收入|9200",
                    "||支出|7300",
                    "|||1900",
                }, Lines(_Window));
            });
        }

        [Fact]
        public void InOutFiltersByOwnerAndKeysCarsByCodeWithoutMortgage()
        {
            Seed();
            Open("收入及支出", _Window =>
            {
                // Only 李氏's B-1 remains, with 3000 income and its 2000 mortgage payment.
                Search(_Window, 2024, 3, "李氏", "物業");
                List<string> _Lines = Lines(_Window);
                Assert.Equal("|李氏 收入及支出 03/2024", _Lines[0]);
                Assert.Contains("|日期|物業|內容|B座", _Lines);
                Assert.Contains("|03/2024|收入|3000", _Lines);
                Assert.Contains("|||供款|2000", _Lines);

                // Cars have no mortgage section even with the car's 700 lot-0 payment; 800 − 500
                // leaves 300.
                Search(_Window, 2024, 3, "全部", "車牌");
                Assert.Equal(new[]
                {
                    "|全部 收入及支出 03/2024",
                    "|03/2024|總收入|800",
                    "|日期|車牌|內容|AB123",
                    "|2024/03/07|AB123|車位|800",
                    "|||合計|800",
                    "|03/2024|總支出|500",
                    "|日期|支票|內容|AB123",
                    "|2024/03/10|CHQ3|AB123 - Repair|500",
                    "|||合計|500",
                    "|03/2024|收入|800",
                    "||支出|500",
                    "|||300",
                }, Lines(_Window));
            });
        }

        [Fact]
        public void SummarySplitsMortgagedFlatsAndFillsTheEventColumns()
        {
            Seed();
            long _Mortgage = TestDb.Insert("ChartOfAccount", new { coa_code = "2001", coa_name = "按揭", coa_othername = "Mortgage", coa_kind = 2 });
            Common.SetSetting("coa_mortgage", _Mortgage.ToString());
            // The mortgage row and a payment on the mortgage account put A-1 under 有按揭物業, and
            // enabling every flat brings B-1 in.
            TestDb.Insert("FlatMortgage", new { mor_flat_auto_id = _A1, mor_bank_auto_id = 1L });
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = _A1, flp_coa_auto_id = _Mortgage, flp_date = new DateTime(2024, 3, 15), flp_total = 100m, flp_pay_auto_id = 0L });
            Common.DBController.ExecuteQuery("update Flat set flat_enabled = 1");
            Common.SetSetting("report_sumflat", "3,#租金,@維修,!租金,保險");
            TestDb.Insert("Event", new { eve_type_auto_id = _B1, eve_startdate = new DateTime(2024, 6, 1), eve_remark = "保險續期" });
            // An uninvoiced 50 fee for B-1: the row checked below still sums 3000, so it is not
            // counted as paid.
            TestDb.Insert("FlatExpense", new { exp_flat_auto_id = _B1, exp_acc_auto_id = _Rent, exp_date = new DateTime(2024, 3, 20), exp_amount = 50m, exp_inv_auto_id = -1L });

            Open("收支總結", _Window =>
            {
                Search(_Window, 2024, 3, "全部", "物業");
                List<string> _Lines = Lines(_Window, 7);
                int _Mortgaged = _Lines.IndexOf("|有按揭物業");
                int _Other = _Lines.IndexOf("|無按揭物業");
                int _Cars = _Lines.IndexOf("|中港車牌");
                Assert.True(_Mortgaged >= 0 && _Mortgaged < _Other && _Other < _Cars);
                // Skips the section title and header, leaving only A-1 in the mortgaged section.
                Assert.Equal(new[] { "|陳氏|A-1" }, _Lines.Skip(_Mortgaged + 2).Take(_Other - _Mortgaged - 2).Select(_L => string.Join("|", _L.Split('|').Take(3))));
                Assert.Equal("|公司名|編號|租金|維修|租金|保險", _Lines[_Other + 1]);
                // # sums the paid fees of the month, @ the payments, ! gives the first fee date in
                // the month and a plain name the first event from the month on.
                Assert.Equal("|李氏|B-1|3000|2000|" + new DateTime(2024, 3, 6) + "|" + new DateTime(2024, 6, 1), _Lines[_Other + 2]);
                Assert.StartsWith("|陳氏|AB123", _Lines[_Cars + 2]);
                // Printing opens the preview handled by the second action.
                Ui.Click(_Window, "列印");
            }, _Preview =>
            {
                // The columns past the page width come on further pages.
                Assert.True(Ui.All(_Preview).OfType<PictureBox>().Count() > 1);
                _Preview.Close();
            });
        }

        [Fact]
        public void YearShowsEachMonthsPaidIncomeWithTheLatestPayDate()
        {
            Seed();
            // A third A-1 fee of 2000 dated 10 March and paid on 25 March.
            Fee(_A1, 2000m, 10, 25, "租金");
            Open("全年收入", _Window =>
            {
                Search(_Window, 2024, 1, "全部", "物業");
                Worksheet _Sheet = Ui.All(_Window).OfType<GridReport>().First().GetSpreadSheet().ActiveWorksheet;
                Assert.Equal("全年收入 2024", _Sheet[0, 0].Value.ToString());
                Assert.Equal("2024年3月", _Sheet[1, 5].Value.ToString());
                Assert.Equal(new[] { "A-1", "", "" }, new[] { _Sheet[2, 0], _Sheet[3, 0], _Sheet[4, 0] }.Select(_C => _C.Value.ToString()));
                // Each flat takes three rows: latest pay date, amount and receipt. March sums 5000
                // + 1000 + 2000 = 8000 and shows the 25 March date of the latest payment.
                Assert.Equal(new[] { "2024/03/25", "$ 8,000", "收據25" }, new[] { _Sheet[2, 5], _Sheet[3, 5], _Sheet[4, 5] }.Select(_C => _C.Value.ToString()));
                Assert.Equal("$ 9,999", _Sheet[3, 6].Value.ToString());
                Assert.Equal(new[] { "B-1", "[已停租]", "$ 3,000" }, new[] { _Sheet[5, 0], _Sheet[6, 0], _Sheet[6, 5] }.Select(_C => _C.Value.ToString()));
            });
        }

        [Fact]
        public void PrintPreviewsAndExportWritesTheSheetThatReadsBack()
        {
            Seed();
            // A new file name per run, so runs do not collide.
            string _File = Path.Combine(Path.GetTempPath(), "rental-tests", Guid.NewGuid().ToString("N") + ".xlsx");
            Directory.CreateDirectory(Path.GetDirectoryName(_File));
            Open("收入及支出", _Window =>
            {
                Search(_Window, 2024, 3, "全部", "物業");
                Ui.Click(_Window, "列印");
                // Export opens the save dialog, which the third action answers with _File; the
                // file is then read back.
                Ui.Click(_Window, "匯出");

                DevExpress.XtraSpreadsheet.SpreadsheetControl _Read = new DevExpress.XtraSpreadsheet.SpreadsheetControl();
                _Read.LoadDocument(_File);
                Worksheet _Sheet = Ui.All(_Window).OfType<GridReport>().First().GetSpreadSheet().ActiveWorksheet;
                for (int r = 0; r < 30; r++)
                {
                    // Compares the first 30 rows over columns A to F by letter.
                    for (int c = 0; c < 6; c++) Assert.Equal(_Sheet[r, c].Value.ToString(), _Read.ActiveWorksheet.Rows[r][((char)('A' + c)).ToString()].Value.ToString());
                }
            }, _Preview =>
            {
                // This narrower report fits one page, unlike the summary report.
                Assert.Single(Ui.All(_Preview).OfType<PictureBox>());
                // With no printer installed this tells so instead of failing.
                Ui.Click(_Preview, "列印");
                _Preview.Close();
            }, _Dialog => Ui.SaveAs(_Dialog, _File));
        }
    }
}
