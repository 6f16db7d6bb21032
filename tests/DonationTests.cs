/*
 * Exercises donation entry, search, numbering, receipt printing, and spreadsheet import of
 * donations and members through the forms. Seed fills a fresh test database with one member
 * holding one of two memberships, one income item and one donation method. Sheet writes an .xlsx
 * from column-letter cells. Import loads such a file into an open import dialog, checks the button
 * layout, imports, and returns each row's status and message. Press raises a key on a control. The
 * tests compare the listing's DevExpress data view, the saved Donation and Customer rows, and the
 * codes the counters give next.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClosedXML.Excel;
using memdb.controls;
using rental.Master.Donation;
using Xunit;

namespace rental.Tests
{
    public class DonationTests
    {
        /// <summary>
        /// An .xlsx whose rows hold the given cells by column letter.
        /// </summary>
        private static string Sheet(params (string Column, object Value)[][] pRows)
        {
            // Each sheet gets a unique name in a rental-tests folder under temp. CreateDirectory
            // does nothing when the folder already exists.
            string _File = Path.Combine(Path.GetTempPath(), "rental-tests", Guid.NewGuid().ToString("N") + ".xlsx");
            Directory.CreateDirectory(Path.GetDirectoryName(_File));
            using (XLWorkbook _Book = new XLWorkbook())
            {
                IXLWorksheet _Sheet = _Book.AddWorksheet("Sheet1");
                // r is zero-based, so the first array becomes worksheet row 1. For example, ("E",
                // 300) in the second array lands in E2.
                for (int r = 0; r < pRows.Length; r++)
                {
                    foreach (var _Cell in pRows[r])
                    {
                        // Strings go through SetValue and other values, such as numbers and
                        // DateTime, through Value.
                        if (_Cell.Value is string) _Sheet.Cell(_Cell.Column + (r + 1)).SetValue((string)_Cell.Value);
                        else _Sheet.Cell(_Cell.Column + (r + 1)).Value = _Cell.Value;
                    }
                }
                _Book.SaveAs(_File);
            }
            return _File;
        }

        /// <summary>
        /// Reads the file into an open import dialog, imports it and gives the rows' status and
        /// message.
        /// </summary>
        private static string[] Import(Form pImport, string pFile)
        {
            TextBox _File = Ui.Find<TextBox>(pImport, "aFile");
            foreach (Button _Button in new[] { Ui.Find<Button>(pImport, "aBrowse"), Ui.Find<Button>(pImport, "aLoad") })
            {
                // Each button's bounds are mapped into the dialog's client coordinates and must
                // lie wholly inside it. The file box must end to the left of each button, so an
                // overlapping layout fails the import tests.
                Rectangle _Bounds = pImport.RectangleToClient(_Button.RectangleToScreen(_Button.ClientRectangle));
                Assert.True(pImport.ClientRectangle.Contains(_Bounds), _Button.Text + " lies outside the dialog");
                Assert.True(_File.Right < _Button.Left, "the file box runs into " + _Button.Text);
            }
            _File.Text = pFile;
            // 讀取 loads the sheet and 匯入 writes the rows. The per-row status and error are then
            // read from the DevExpress grid's DataView table before the dialog closes.
            Ui.Click(pImport, "讀取");
            Ui.Click(pImport, "匯入");
            DataTable _Rows = ((DataView)Ui.Find<DevExpress.XtraGrid.GridControl>(pImport, "DevGrid").DataSource).Table;
            pImport.Close();
            return _Rows.Rows.Cast<DataRow>().Select(_R => _R["status"] + " " + _R["error"]).ToArray();
        }

        /// <summary>
        /// A key pressed in a control, as the keyboard would raise it.
        /// </summary>
        private static void Press(Control pControl, Keys pKey)
        {
            // OnKeyDown is protected, so it is called through reflection. This lets the Return
            // handlers of the code boxes look up the member or the item as a real key press would.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pControl, new object[] { new KeyEventArgs(pKey) });
        }

        private static DataView Rows(Form pListing)
        {
            // The first DevExpress grid's DataSource is the listing's DataView, which the tests
            // count and read.
            return (DataView)Ui.All(pListing).OfType<DevExpress.XtraGrid.GridControl>().First().DataSource;
        }

        /// <summary>
        /// A member with a membership, an item and a method, for a donation.
        /// </summary>
        private static void Seed()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            long _Member = TestDb.Insert("Customer", new { cus_code = "CH00001", cus_name = "陳大文", cus_gender = 1 });
            long _Gold = TestDb.Insert("Membership", new { mem_caption = "金卡", mem_index = 1, mem_enabled = 1, mem_autocode = "", mem_remark = "" });
            TestDb.Insert("Membership", new { mem_caption = "銀卡", mem_index = 2, mem_enabled = 1, mem_autocode = "", mem_remark = "" });
            TestDb.Insert("CustomerMembership", new { cme_cus_auto_id = _Member, cme_mem_auto_id = _Gold, cme_index = 0, cme_enabled = 1, cme_code = "", cme_remark = "" });
            TestDb.Insert("ChartOfAccount", new { coa_code = "4001", coa_name = "捐款", coa_othername = "Donation", coa_kind = 4 });
            Master.DB.Helper.AddListing("現金", "現金", 0, (int)ListingType.DonationMethod);
        }

        [Fact]
        public void DonationJobThroughTheMainMenu()
        {
            Seed();
            DateTime _Today = DateTime.Now.Date;
            // The donation dated two months back is outside the listing's starting range, so the
            // listing starts empty. It is also the only row left once the new donation is deleted.
            TestDb.Insert("Donation", new { don_code = "OLD", don_date = _Today.AddMonths(-2), don_amount = 10m });
            Report.Donation.DonationReceipt _Receipt = null;
            int _Bands = 0;
            string _Printer = Common.GetRegisterValue("Printer", "generalprinter", "");
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                Ui.Run(() => Ui.Click(_Menu, "捐款資料"),
                    _Listing =>
                    {
                        Assert.Empty(Rows(_Listing));
                        Ui.Click(_Listing, "加入");
                        // Without a printer the preview may also tell so; the question comes first.
                        Assert.Equal("是否列印收據？", Ui.Messages.First());
                        DataView _Rows = Rows(_Listing);
                        // The new donation takes code 00001, and the seeded donation coded OLD has
                        // no effect on the counter.
                        Assert.Equal("00001", _Rows.Cast<DataRowView>().Single()["don_code"]);
                        Assert.Equal("陳大文", _Rows[0]["cus_name"]);
                        var _View = (DevExpress.XtraGrid.Views.Grid.GridView)Ui.All(_Listing).OfType<DevExpress.XtraGrid.GridControl>().First().MainView;
                        // The don_code column's summary counts the rows and shows 1.
                        Assert.Equal("1", _View.Columns["don_code"].Summary[0].GetDisplayText(_Rows));

                        Func<string, int> _Search = pName =>
                        {
                            Ui.Find<TextBox>(_Listing, "aCustomerName").Text = pName;
                            Ui.Click(_Listing, "搜尋");
                            return Rows(_Listing).Count;
                        };
                        Assert.Equal(1, _Search("大文"));
                        Assert.Equal(0, _Search("李"));
                        // With only 銀卡 checked the member, who holds 金卡, is filtered out. With 金卡
                        // also checked it is found again, so a member holding one of the checked
                        // memberships matches.
                        Ui.All(_Listing).OfType<CheckBox>().First(_Box => _Box.Text == "銀卡").Checked = true;
                        Assert.Equal(0, _Search(""));
                        Ui.All(_Listing).OfType<CheckBox>().First(_Box => _Box.Text == "金卡").Checked = true;
                        Assert.Equal(1, _Search(""));

                        Ui.Click(_Listing, "刪除");
                        Assert.Equal("是否刪除這筆記錄？", Ui.Messages.Last());
                        Assert.Empty(Rows(_Listing));
                        _Listing.Close();
                    },
                    _Edit =>
                    {
                        Assert.Equal("00001", Ui.Find<TextBox>(_Edit, "aCode").Text);
                        // aNumber1 combines the date as yyyyMMdd and a five-digit group number,
                        // such as 20250101-00001 for that day.
                        Assert.Equal(_Today.ToString("yyyyMMdd") + "-00001", Ui.Find<TextBox>(_Edit, "aNumber1").Text);
                        Ui.Find<TextBox>(_Edit, "aCustomerCode").Text = "CH00001";
                        // Return in the code boxes resolves the member and the item, and aCOA then
                        // shows the item's name.
                        Press(Ui.Find<TextBox>(_Edit, "aCustomerCode"), Keys.Return);
                        Ui.Find<TextBox>(_Edit, "aCOACode").Text = "4001";
                        Press(Ui.Find<TextBox>(_Edit, "aCOACode"), Keys.Return);
                        Assert.Equal("捐款", Ui.Find<BrowseEdit>(_Edit, "aCOA").ItemName);
                        ListingCommand _Method = Ui.Find<ListingCommand>(_Edit, "aMethod");
                        // A Listings id is read for the method box. Seed added the donation method
                        // entry.
                        _Method.SetValue(Common.DBController.ExecuteScalar<long>("select _auto_id from Listings"));
                        Ui.Find<TextBox>(_Edit, "aAmount").Text = "500";
                        Ui.Click(_Edit, "儲存");
                    },
                    _Preview =>
                    {
                        var _Form = (BaseGround.Report.TableReport.PreviewForm)_Preview;
                        _Receipt = (Report.Donation.DonationReceipt)_Form.Report;
                        // One band of ink a line: the heading's, 收據 and the receipt's own.
                        Bitmap _Page = _Form.Pages.Single();
                        // The single rendered page is scanned row by row. A row counts as ink when
                        // any pixel's brightness is below 0.5, and each change from a blank row to
                        // an ink row starts a new band.
                        bool _Ink = false;
                        for (int _Y = 0; _Y < _Page.Height; _Y++)
                        {
                            bool _Row = Enumerable.Range(0, _Page.Width).Any(_X => _Page.GetPixel(_X, _Y).GetBrightness() < 0.5f);
                            if (_Row && !_Ink) _Bands++;
                            _Ink = _Row;
                        }
                        // An unreachable general printer leaves the default one, and there is none here.
                        Common.SetRegisterValue("Printer", "generalprinter", "P" + Guid.NewGuid().ToString("N"));
                        Ui.Click(_Preview, "列印");
                        // The saved printer setting is restored right after the print attempt so
                        // that later tests read the original value.
                        Common.SetRegisterValue("Printer", "generalprinter", _Printer);
                        // Neither the preview nor a print that failed counts as printed.
                        Assert.Equal(0, Common.DBController.ExecuteScalar<int>("select don_print_count from Donation where don_code = '00001'"));
                        _Preview.Close();
                    });
            }
            // The failed print leaves this error message in Ui.Messages.
            Assert.Contains("列印發生錯誤！No printers are installed.", Ui.Messages);
            Assert.Contains("會員: CH00001 陳大文", _Receipt.ReceiptLines);
            Assert.Contains("金額: 500.00", _Receipt.ReceiptLines);
            Assert.Contains("捐款方法: 現金", _Receipt.ReceiptLines);
            // The band count must equal the header lines plus the 收據 line plus the receipt lines,
            // so any blank line dropped or merged changes it.
            Assert.Equal(_Receipt.HeaderLines.Count + 1 + _Receipt.ReceiptLines.Count, _Bands);
            Assert.Equal(new[] { "OLD" }, Common.DBController.Fill("select don_code from Donation").Rows.Cast<DataRow>().Select(_R => _R[0]));
        }

        [Fact]
        public void SearchConditionsFilterByMemberFieldsGenderAndCount()
        {
            Seed();
            long _Lee = TestDb.Insert("Customer", new { cus_code = "CH00002", cus_name = "李小美", cus_gender = 0, cus_tel2 = "98765432", cus_email = "lee@example.com", cus_hkid = "A1234567" });
            // Lee gets donation 00001 and Chan 00002.
            long _Chan = Common.DBController.ExecuteScalar<long>("select _auto_id from Customer where cus_code = 'CH00001'");
            TestDb.Insert("Donation", new { don_code = "00001", don_date = DateTime.Now.Date, don_amount = 10m, don_cus_auto_id = _Lee });
            TestDb.Insert("Donation", new { don_code = "00002", don_date = DateTime.Now.Date, don_amount = 20m, don_cus_auto_id = _Chan });
            Ui.Run(() => DonationEdit.OnShowListing("捐款資料"), _Listing =>
            {
                Func<Action, string> _Search = pSet =>
                {
                    // Each search clears every text box, sets gender to -99 and the count to 0,
                    // then applies pSet. With these settings the first search returns both
                    // members, so each later call tests one condition alone.
                    foreach (string _Box in new[] { "aCustomerCode", "aCustomerName", "aTel", "aEmail", "aHKID" }) Ui.Find<TextBox>(_Listing, _Box).Text = "";
                    Ui.Find<ComboBox>(_Listing, "aGender").SelectedValue = -99;
                    Ui.Find<NumericUpDown>(_Listing, "aRecordCount").Value = 0;
                    pSet();
                    Ui.Click(_Listing, "搜尋");
                    return string.Join(",", Rows(_Listing).Cast<DataRowView>().Select(_R => _R["cus_code"]));
                };
                Assert.Equal("CH00002,CH00001", _Search(() => { }));
                // The code box matches part of a code, so 00002 finds CH00002. The tel, email and
                // HKID boxes below likewise match fragments.
                Assert.Equal("CH00002", _Search(() => Ui.Find<TextBox>(_Listing, "aCustomerCode").Text = "00002"));
                Assert.Equal("CH00002", _Search(() => Ui.Find<TextBox>(_Listing, "aTel").Text = "8765"));
                Assert.Equal("CH00002", _Search(() => Ui.Find<TextBox>(_Listing, "aEmail").Text = "lee@"));
                Assert.Equal("CH00002", _Search(() => Ui.Find<TextBox>(_Listing, "aHKID").Text = "A123"));
                Assert.Equal("", _Search(() => Ui.Find<TextBox>(_Listing, "aHKID").Text = "Z9"));
                Assert.Equal("CH00002", _Search(() => Ui.Find<ComboBox>(_Listing, "aGender").SelectedValue = 0));
                Assert.Equal("CH00001", _Search(() => Ui.Find<ComboBox>(_Listing, "aGender").SelectedValue = 1));
                // A count of 1 leaves only the first row of the unfiltered order.
                Assert.Equal("CH00002", _Search(() => Ui.Find<NumericUpDown>(_Listing, "aRecordCount").Value = 1));
                _Listing.Close();
            });
        }

        [Fact]
        public void SaveDataTakesTheNumberAgainOnInsertAndKeepsPrintStampsOnUpdate()
        {
            Seed();
            DonationEdit _Edit = new DonationEdit();
            // ClearData prepares a new record and shows the next code, 00001.
            _Edit.ClearData();
            Assert.Equal("00001", Ui.Find<TextBox>(_Edit, "aCode").Text);
            DateTime _Date = new DateTime(2024, 3, 5);
            // Setting the date rebuilds aNumber1 from it, giving 20240305-00001.
            Ui.Find<DevExpress.XtraEditors.DateEdit>(_Edit, "aDate").DateTime = _Date;
            Assert.Equal("20240305-00001", Ui.Find<TextBox>(_Edit, "aNumber1").Text);
            // Another user takes numbers meanwhile: the insert takes the next free ones.
            Common.GetInvoiceCode(false, false);
            Common.GetInvoiceGroupCode(_Date, false, false);
            Ui.Find<TextBox>(_Edit, "aCOACode").Text = "4001";
            Press(Ui.Find<TextBox>(_Edit, "aCOACode"), Keys.Return);
            long _ID = -1;
            Assert.True(_Edit.SaveData(ref _ID));
            DataRow _Row = Common.DBController.Fill("select * from Donation").Rows[0];
            // The editor showed 00001, but the save draws again and writes 00002 for the code and
            // the group number. The counter then gives 00003.
            Assert.Equal(new object[] { _ID, "00002", "20240305-00002", "00002", "4001" }, new[] { _Row["_auto_id"], _Row["don_code"], _Row["don_number1"], _Row["don_number2"], _Row["don_coa_code"] });
            Assert.Equal("00003", Common.GetInvoiceCode(true, false));

            // An existing donation keeps its numbers and group number when its date changes, and
            // its print stamps when saved.
            Common.DBController.ExecuteQuery("update Donation set don_print_count = 2, don_print_datetime = '2024/03/06'");
            DonationEdit _Update = new DonationEdit();
            // The query adds empty joined columns alongside Donation's, for LoadData to read.
            _Update.LoadData(Common.DBController.Fill("select Donation.*, '' as cus_name, '' as cus_code, '' as coa_name, '' as coa_code, '' as comp_name1, '' as doe_name1 from Donation").Rows[0]);
            // The print time is shown as yyyy/MM/dd HH:mm.
            Assert.Equal("2024/03/06 00:00", Ui.Find<TextBox>(_Update, "aPrintDate").Text);
            Ui.Find<DevExpress.XtraEditors.DateEdit>(_Update, "aDate").DateTime = _Date.AddDays(1);
            // For an existing donation, changing the date does not rebuild the group number.
            Assert.Equal("20240305-00002", Ui.Find<TextBox>(_Update, "aNumber1").Text);
            Assert.True(_Update.SaveData(ref _ID));
            _Row = Common.DBController.Fill("select * from Donation").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "00002", "20240305-00002", 2, _Date.AddDays(1) }, new[] { _Row["don_code"], _Row["don_number1"], _Row["don_print_count"], _Row["don_date"] });
            Assert.Equal(new DateTime(2024, 3, 6), _Row["don_print_datetime"]);

            Ui.Find<TextBox>(_Update, "aCode").Text = "";
            // A blank code is refused with one message.
            Ui.Run(() => Assert.False(_Update.IsValid()));
            Assert.Equal(new[] { "請輸入編號！" }, Ui.Messages);
        }

        [Fact]
        public void DonationImportSkipsUnknownMembersAndResetsTheNumber()
        {
            Seed();
            // A header row is followed by two data rows. The second row names member CH09999,
            // which Seed did not create.
            string _File = Sheet(
                new[] { ("A", (object)"編號"), ("B", "日期"), ("C", "會員"), ("D", "項目"), ("E", "金額") },
                new[] { ("A", (object)"00020"), ("B", "2024/01/31"), ("C", "CH00001"), ("D", "4001"), ("E", 300) },
                new[] { ("A", (object)"00021"), ("B", "2024/01/31"), ("C", "CH09999"), ("D", "4001"), ("E", 100) });
            string[] _Result = null;
            Ui.Run(() => DonationEdit.OnShowListing("捐款資料"),
                _Listing => { Ui.Click(_Listing, "匯入"); _Listing.Close(); },
                _Import => _Result = Import(_Import, _File));

            // The row with the unknown member is reported as failed and not written, so Donation
            // holds one row.
            Assert.Equal(new[] { "成功 成功匯入。", "失敗 找不到會員資料，未能匯入。" }, _Result);
            DataRow _Row = Common.DBController.Fill("select * from Donation").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "00020", 300m, new DateTime(2024, 1, 31), "4001" }, new[] { _Row["don_code"], _Row["don_amount"], _Row["don_date"], _Row["don_coa_code"] });
            // The counter moves on from the imported code: after 00020 it gives 00021.
            Assert.Equal("00021", Common.GetInvoiceCode(true, false));
        }

        [Fact]
        public void MemberImportAddsMembersAndMovesTheMemberNumberOn()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            // Cells are placed by column letter, including gender M in BA and a date of birth in
            // BF. The third row has a name but no member code.
            string _File = Sheet(
                new[] { ("A", (object)"會員編號"), ("G", "中文名稱") },
                new[] { ("A", (object)"CH00007"), ("G", "陳大文"), ("N", "Chan Tai Man"), ("BA", "M"), ("BF", new DateTime(1980, 5, 6)), ("AS", "tm@example.com"), ("K", "九龍"), ("L", "旺角") },
                new[] { ("G", (object)"無編號") });
            string[] _Result = null;
            Ui.Run(() => Customer.OnShowListing("會員資料", false, true),
                _Listing => { Ui.Click(_Listing, "匯入"); _Listing.Close(); },
                _Import => _Result = Import(_Import, _File));

            Assert.Equal(new[] { "成功 成功匯入。", "失敗 沒有會員編號，未能匯入。" }, _Result);
            DataRow _Member = Common.DBController.Fill("select * from Customer").Rows.Cast<DataRow>().Single();
            Assert.Equal("陳大文", _Member["cus_name"]);
            // The M in the gender column is stored as gender 1.
            Assert.Equal(1, Convert.ToInt32(_Member["cus_gender"]));
            Assert.Equal(new DateTime(1980, 5, 6), Convert.ToDateTime(_Member["cus_dob"]));
            // The counter moves on from the imported CH00007 and gives 00008.
            Assert.Equal("00008", Common.GetCustomerCode(true, true));
        }

        [Fact]
        public void GetDateTimeReadsDateTextOrGivesNull()
        {
            // The method accepts year-first dates with slashes, day-first dates with surrounding
            // spaces, compact yyyyMMdd, and DateTime.ToString output. Empty or non-date text gives
            // null.
            Assert.Equal(new DateTime(2024, 1, 31), ImportDonationForm.GetDateTime("2024/01/31"));
            Assert.Equal(new DateTime(2024, 1, 31), ImportDonationForm.GetDateTime(" 31/1/2024 "));
            Assert.Equal(new DateTime(2024, 1, 31), ImportDonationForm.GetDateTime("20240131"));
            Assert.Equal(new DateTime(2024, 1, 31, 0, 0, 0), ImportDonationForm.GetDateTime(new DateTime(2024, 1, 31).ToString()));
            Assert.Null(ImportDonationForm.GetDateTime(""));
            Assert.Null(ImportDonationForm.GetDateTime("abc"));
        }
    }
}
