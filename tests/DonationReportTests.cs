/*
 * Checks the daily and monthly donation reports opened from the main menu. CreateDonations seeds
 * two income items under one account type and four donations. Search sets the date range and runs
 * the query. Rows reads chosen grid columns as comma-joined strings sorted so the assertions do
 * not depend on grid order. The daily test also exports to Excel and reads the file back, checking
 * its titles, headings, rows and number formats.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace rental.Tests
{
    public class DonationReportTests
    {
        /// <summary>
        /// Three donations on two days of September 2025 and one in October, under two items.
        /// </summary>
        private static void CreateDonations()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            long _Type = TestDb.Insert("Listings", new { lst_name = "捐款收入", lst_type = (int)ListingType.COAType });
            long _Fund = TestDb.Insert("ChartOfAccount", new { coa_code = "4001", coa_name = "經常費", coa_othername = "Fund", coa_kind = 4, coa_type_auto_id = _Type });
            long _Build = TestDb.Insert("ChartOfAccount", new { coa_code = "4002", coa_name = "建堂", coa_othername = "Building", coa_kind = 4, coa_type_auto_id = _Type });
            // The two donations on 2025/09/03 add up to 150 under 經常費 in both reports. The
            // 2025/09/20 donation gives 200 under 建堂, and the October one gives 300.
            TestDb.Insert("Donation", new { don_coa_auto_id = _Fund, don_date = new DateTime(2025, 9, 3), don_amount = 100m });
            TestDb.Insert("Donation", new { don_coa_auto_id = _Fund, don_date = new DateTime(2025, 9, 3), don_amount = 50m });
            TestDb.Insert("Donation", new { don_coa_auto_id = _Build, don_date = new DateTime(2025, 9, 20), don_amount = 200m });
            TestDb.Insert("Donation", new { don_coa_auto_id = _Fund, don_date = new DateTime(2025, 10, 31), don_amount = 300m });
        }

        private static string[] Rows(Form pForm, params string[] pFields)
        {
            return Ui.All(pForm).OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>()
                .Select(_Row => string.Join(",", pFields.Select(_Field => _Row.Cells[_Field].FormattedValue))).OrderBy(_Row => _Row).ToArray();
        }

        private static void Search(Form pForm, DateTime pStart, DateTime pEnd)
        {
            Ui.Find<DateTimePicker>(pForm, "aStartDate").Value = pStart;
            Ui.Find<DateTimePicker>(pForm, "aEndDate").Value = pEnd;
            Ui.Click(pForm, "搜尋");
        }

        [Fact]
        public void DayReportButtonTotalsEachItemAndDayAndExports()
        {
            CreateDonations();
            string _File = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                Ui.Run(() => Ui.Click(_Menu, "捐款日計報表"),
                    _Report =>
                    {
                        // Before any search, the subtitle shows today as both ends of the range
                        // and the grid is empty.
                        string _Today = DateTime.Today.ToString("yyyy/MM/dd");
                        Assert.Equal(_Today + " - " + _Today, Ui.Find<Label>(_Report, "aSubTitle").Text);
                        Assert.Empty(Rows(_Report, "coa_name"));

                        Search(_Report, new DateTime(2025, 9, 1), new DateTime(2025, 10, 31));
                        Assert.Equal("捐款日計報表 2025/09/01 - 2025/10/31", Ui.Find<Label>(_Report, "aTitle").Text);
                        Assert.Equal("2025/09/01 - 2025/10/31", Ui.Find<Label>(_Report, "aSubTitle").Text);
                        // There is one row per item and day, and the two same-day 經常費 donations
                        // are merged into 150.00.
                        Assert.Equal(new[] { "建堂,2025/09/20,200.00", "經常費,2025/09/03,150.00", "經常費,2025/10/31,300.00" }, Rows(_Report, "coa_name", "cur_date", "total"));
                        Ui.Click(_Report, "匯出 Excel");
                        _Report.Close();
                    },
                    _Save => Ui.SaveAs(_Save, _File));
            }
            // Read gives each worksheet row as cell texts. The title, subtitle and headings are
            // checked at indexes 0, 1 and 3, and data starts at index 4.
            string[][] _Cells = AccountReportTests.Read(_File);
            Assert.Equal(new[] { "捐款日計報表 2025/09/01 - 2025/10/31" }, _Cells[0]);
            Assert.Equal(new[] { "2025/09/01 - 2025/10/31" }, _Cells[1]);
            Assert.Equal(new[] { "分類", "其他名稱", "收款項目", "日期", "金額" }, _Cells[3]);
            // The file adds the account type and other-name columns that the grid check skips, and
            // amounts read back as plain numbers such as 200.
            Assert.Equal(new[] { "捐款收入,Building,建堂,2025/09/20,200", "捐款收入,Fund,經常費,2025/09/03,150", "捐款收入,Fund,經常費,2025/10/31,300" },
                _Cells.Skip(4).Select(_Row => string.Join(",", _Row)).OrderBy(_Row => _Row));
            using (ClosedXML.Excel.XLWorkbook _Book = new ClosedXML.Excel.XLWorkbook(_File))
            {
                // Worksheet row 5 is the first data row. Column 4 holds its date and column 5 its
                // amount.
                Assert.Equal("yyyy/mm/dd", _Book.Worksheet(1).Cell(5, 4).Style.NumberFormat.Format);
                Assert.Equal("#,##0.00", _Book.Worksheet(1).Cell(5, 5).Style.NumberFormat.Format);
            }
        }

        [Fact]
        public void MonthReportButtonTotalsEachItemAndMonth()
        {
            CreateDonations();
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                Ui.Run(() => Ui.Click(_Menu, "捐款月計報表"),
                    _Report =>
                    {
                        Search(_Report, new DateTime(2025, 9, 1), new DateTime(2025, 10, 31));
                        // There is one row per item and month, so September's two 經常費 donations
                        // merge into 150.00.
                        Assert.Equal(new[] { "建堂,2025/09,200.00", "經常費,2025/09,150.00", "經常費,2025/10,300.00" }, Rows(_Report, "coa_name", "year_month", "total"));
                        Search(_Report, new DateTime(2025, 11, 1), new DateTime(2025, 11, 30));
                        // A range with no donations empties the grid, so each search replaces the
                        // previous rows.
                        Assert.Empty(Rows(_Report, "coa_name"));
                        _Report.Close();
                    });
            }
        }
    }
}
