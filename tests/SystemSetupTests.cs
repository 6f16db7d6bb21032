/*
 * UI tests for the 系統設定 screen, opened from MainMenu and driven through the Ui helper, with each
 * result then checked in the database, settings or machine values. Ui.Run runs an action and
 * passes the windows it opens, in turn, to the handlers given. Setup puts its own handler first:
 * it presses the requested button on SystemSetupForm and closes it, so the caller's handlers
 * receive the windows that button opens. Ui.Messages gathers the message-box texts, and tests
 * assert on them. The tests cover banks, areas, other settings, ledger links, a
 * non-administrator's limits, choice lists, staff rights and customer number counters.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using rental.General;
using rental.Menu;
using Xunit;

namespace rental.Tests
{
    public class SystemSetupTests
    {
        /// <summary>
        /// Opens 系統設定 from the main menu, presses one of its buttons and hands the windows that
        /// button opens to the handlers.
        /// </summary>
        private static void Setup(string pButton, params Action<Form>[] pHandlers)
        {
            // The licence is set before MainMenu is built.
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                Action<Form> _Setup = _Form =>
                {
                    Assert.IsType<SystemSetupForm>(_Form);
                    Ui.Click(_Form, pButton);
                    _Form.Close();
                };
                // The order of handlers must match the order in which the windows open, with the
                // setup form first.
                Ui.Run(() => Ui.Click(_Menu, "系統設定"), new[] { _Setup }.Concat(pHandlers).ToArray());
            }
        }

        private static string[] Column(Form pListing, int pColumn)
        {
            // FormattedValue compares cells as displayed text, taken from the listing's first
            // grid.
            return Ui.All(pListing).OfType<DataGridView>().First().Rows.Cast<DataGridViewRow>().Select(_R => _R.Cells[pColumn].FormattedValue.ToString()).ToArray();
        }

        private static void SelectLast(Form pListing)
        {
            DataGridView _Grid = Ui.All(pListing).OfType<DataGridView>().First();
            _Grid.CurrentCell = _Grid.Rows[_Grid.Rows.Count - 1].Cells[0];
        }

        private static void Text(Control pParent, string pName, string pText)
        {
            Ui.Find<TextBox>(pParent, pName).Text = pText;
        }

        /// <summary>
        /// Login runs under Ui.Run so a refused login's message box is answered. The assertion then
        /// reports the collected messages. Afterwards the user's rights are refreshed before the ID
        /// is returned.
        /// </summary>
        private static long Login(string pLogin, string pPassword)
        {
            using (LoginForm _Form = new LoginForm())
            {
                Text(_Form, "aLogin", pLogin);
                Text(_Form, "aPassword", pPassword);
                // A refused login shows a message box, answered here rather than left waiting.
                bool _Ok = false;
                Ui.Run(() => _Ok = _Form.Login());
                Assert.True(_Ok, string.Join(" ", Ui.Messages));
            }
            Common.RefreshUserSecurity();
            return Common.LoginUser.ID;
        }

        [Fact]
        public void BanksAreListedAddedEditedAndDeletedUnlessInUse()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            long _Asset = TestDb.Insert("ChartOfAccount", new { coa_code = "1001", coa_name = "銀行", coa_othername = "Bank", coa_kind = 1 });
            Setup("銀行資料",
                _Listing =>
                {
                    Assert.Equal("銀行資料", _Listing.Text);
                    Ui.Click(_Listing, "加入");
                    Assert.Equal(new[] { "匯豐" }, Column(_Listing, 0));
                    // Column 2 shows the linked account's other name, Bank, picked in the edit
                    // window.
                    Assert.Equal(new[] { "Bank" }, Column(_Listing, 2));
                    Ui.Click(_Listing, "更改");
                    Assert.Equal(new[] { "恒生" }, Column(_Listing, 0));
                    // The bank is taken as the first Listings row.
                    long _Bank = Convert.ToInt64(Common.DBController.Fill("select _auto_id from Listings").Rows[0][0]);
                    long _Mortgage = TestDb.Insert("FlatMortgage", new { mor_bank_auto_id = _Bank });
                    Ui.Click(_Listing, "刪除");
                    // Messages build up across the whole Setup. First comes the empty-name warning
                    // from the first save, then the delete confirmation, then the refusal while a
                    // mortgage uses the bank.
                    Assert.Equal(new[] { "請輸入名稱！", "是否刪除這筆記錄？", "這筆記錄已被使用，不能刪除！" }, Ui.Messages);
                    Common.DBController.ExecuteQuery("delete from FlatMortgage");
                    Ui.Click(_Listing, "刪除");
                    Assert.Empty(Column(_Listing, 0));
                    _Listing.Close();
                },
                _Edit =>
                {
                    // Saving before any name is typed must be refused, which gives the first
                    // message.
                    Ui.Click(_Edit, "儲存");
                    Text(_Edit, "aName", "匯豐");
                    Text(_Edit, "aAccount", "123-456");
                    Ui.Find<ComboBox>(_Edit, "aChartOfAccount").SelectedValue = _Asset;
                    Ui.Click(_Edit, "儲存");
                },
                _Edit =>
                {
                    // The edit window opened by 更改 shows the saved account number.
                    Assert.Equal("123-456", Ui.Find<TextBox>(_Edit, "aAccount").Text);
                    Text(_Edit, "aName", "恒生");
                    Ui.Click(_Edit, "儲存");
                });
            Assert.Equal(0, Common.DBController.ExecuteScalar<int>("select count(*) from ListingsBank where lst_auto_id in (select _auto_id from Listings)"));
        }

        [Fact]
        public void AreasAreAddedAndKeptWhileAMemberUsesThem()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            // The district is a CustomerLocationArea listing, so the area edit window's
            // ListingCommand can be set to it.
            long _District = Master.DB.Helper.AddListing("九龍", "九龍", 0, (int)ListingType.CustomerLocationArea);
            Setup("地區資料",
                _Listing =>
                {
                    Ui.Click(_Listing, "加入");
                    Assert.Equal(new[] { "K01" }, Column(_Listing, 0));
                    // Column 0 shows the typed code, and column 3 shows the district chosen in the
                    // edit window.
                    Assert.Equal(new[] { "九龍" }, Column(_Listing, 3));
                    long _Area = Convert.ToInt64(Common.DBController.Fill("select _auto_id from LocationArea").Rows[0][0]);
                    TestDb.Insert("Customer", new { cus_code = "CH00001", cus_area_auto_id = _Area });
                    Ui.Click(_Listing, "刪除");
                    Assert.Equal("這筆記錄已被使用，不能刪除！", Ui.Messages.Last());
                    Common.DBController.ExecuteQuery("delete from Customer");
                    Ui.Click(_Listing, "刪除");
                    Assert.Empty(Column(_Listing, 0));
                    _Listing.Close();
                },
                _Edit =>
                {
                    Text(_Edit, "aName1", "旺角");
                    Ui.Click(_Edit, "儲存");
                    // With a name but no code, the only message is 請輸入編號！.
                    Assert.Equal(new[] { "請輸入編號！" }, Ui.Messages);
                    Text(_Edit, "aCode", "K01");
                    Ui.All(_Edit).OfType<ListingCommand>().First().SetValue(_District);
                    Ui.Click(_Edit, "儲存");
                });
        }

        [Fact]
        public void OtherSettingsShowAndSaveOnlyOnSave()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            Common.SetSetting("comp_name", "舊公司");
            Setup("其他設定", _Form =>
            {
                Assert.DoesNotContain("選擇設定", Ui.All(_Form).OfType<TabPage>().Select(_P => _P.Text));
                Assert.Equal("舊公司", Ui.Find<TextBox>(_Form, "aCompanyFullName").Text);
                Assert.Equal("00001", Ui.Find<TextBox>(_Form, "aNextNumberCustomer").Text);
                Text(_Form, "aCompanyFullName", "新公司");
                Text(_Form, "aNextNumberCustomer", "42");
                Ui.Click(_Form, "儲存");
            });
            Assert.Equal("新公司", Common.GetSetting("comp_name", ""));
            // 42 typed as the next customer number reads back padded to five digits, 00042. The
            // invoice counter stays at 00001.
            Assert.Equal("00042", Common.GetCustomerCode(true, true));
            Assert.Equal("00001", Common.GetInvoiceCode(true, true));

            Setup("其他設定", _Form =>
            {
                Text(_Form, "aCompanyFullName", "不要");
                Text(_Form, "aNextNumberCustomer", "7");
                // Cancel discards both edits, so the earlier saved values remain.
                Ui.Click(_Form, "取消");
            });
            Assert.Equal("新公司", Common.GetSetting("comp_name", ""));
            Assert.Equal("00042", Common.GetCustomerCode(true, true));
        }

        [Fact]
        public void LedgerLinksAndStartDateAreSavedOnlyWhenChanged()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            long _Loan = TestDb.Insert("ChartOfAccount", new { coa_code = "2001", coa_name = "按揭", coa_othername = "Loan", coa_kind = 2 });
            Common.SetSystemStartDate(new DateTime(2020, 4, 1));

            // The values filled in while loading are not changes.
            Setup("其他設定", _Form => Ui.Click(_Form, "儲存"));
            Assert.Null(Common.GetSetting("coa_mortgage", (string)null));

            Setup("其他設定", _Form =>
            {
                Assert.Equal(new DateTime(2020, 4, 1), Ui.Find<DateTimePicker>(_Form, "aSystemInitDate").Value);
                Ui.Find<ComboBox>(_Form, "aCOAMortgage").SelectedValue = _Loan;
                Ui.Find<DateTimePicker>(_Form, "aSystemInitDate").Value = new DateTime(2021, 1, 1);
                Ui.Click(_Form, "儲存");
            });
            Assert.Equal(_Loan, Common.GetSetting<long>("coa_mortgage", -1));
            // coa_land now reads -1 instead of the default 0, so this save wrote it as well.
            Assert.Equal(-1, Common.GetSetting<long>("coa_land", 0));
            Assert.Equal(new DateTime(2021, 1, 1), Common.GetSystemStartDate());

            Setup("其他設定", _Form =>
            {
                // Reopening shows the saved mortgage account, and saving again keeps it.
                Assert.Equal(_Loan, Ui.Find<ComboBox>(_Form, "aCOAMortgage").SelectedValue);
                Ui.Click(_Form, "儲存");
            });
            Assert.Equal(_Loan, Common.GetSetting<long>("coa_mortgage", -1));
        }

        [Fact]
        public void NonAdministratorSavesOnlyYearsNumbersAndMachineValues()
        {
            TestDb.Create();
            // The user holds only the setup-other right and logs in by setting Common.LoginUser
            // directly.
            long _User = TestDb.Insert("User", new { usr_login = "amy", usr_password = "1", usr_name = "Amy", usr_admin = 0, usr_enabled = 1 });
            long _Key = TestDb.Insert("SecurityList", new { sec_key = "setup-other" });
            TestDb.Insert("UserSecurity", new { uss_usr_auto_id = _User, uss_sec_auto_id = _Key });
            Common.LoginUser = new Common.User { ID = _User, Name = "Amy" };
            Common.RefreshUserSecurity();
            // A GUID-based printer name cannot match a leftover value. The earlier value is kept
            // and restored afterwards.
            string _Printer = "P" + Guid.NewGuid().ToString("N");
            string _Before = Common.GetRegisterValue("Printer", "generalprinter", "");

            using (SystemSetupForm _Setup = new SystemSetupForm())
            {
                _Setup.Show();
                // Without its right, the bank button is disabled.
                Assert.False(Ui.All(_Setup).OfType<Button>().First(_B => _B.Text == "銀行資料").Enabled);
                Ui.Run(() => Ui.Click(_Setup, "其他設定"), _Form =>
                {
                    Text(_Form, "aYearBefore", "7");
                    Text(_Form, "aNextNumberCustomer", "9");
                    Text(_Form, "aGeneralPrinter", _Printer);
                    Text(_Form, "aCompanyFullName", "新公司");
                    Ui.Click(_Form, "儲存");
                });
            }
            Assert.Equal("7", Common.GetSetting("passyears", ""));
            Assert.Equal("00009", Common.GetCustomerCode(true, true));
            Assert.Equal(_Printer, Common.GetRegisterValue("Printer", "generalprinter", ""));
            Common.SetRegisterValue("Printer", "generalprinter", _Before);
            // The company name is left unsaved for a non-administrator.
            Assert.Null(Common.GetSetting("comp_name", (string)null));
        }

        [Fact]
        public void ChoiceListAddsAndKeepsAnEntryInUse()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            Setup("選擇設定",
                _Form =>
                {
                    Assert.Equal("選擇設定", _Form.Text);
                    Assert.Single(Ui.All(_Form).OfType<TabPage>());
                    // Only one tab is shown and the save button is hidden when this window opens
                    // from the setup screen.
                    Assert.False(Ui.Find<Button>(_Form, "aSave").Visible);
                    Control _Methods = Ui.Find<ListingCommand>(_Form, "aDonationMethod");
                    Ui.Find<Button>(_Methods, "aAdd").PerformClick();
                    DataTable _Rows = Common.DBController.Fill("select * from Listings");
                    Assert.Equal("現金", _Rows.Rows.Cast<DataRow>().Single()["lst_name"]);
                    Assert.Equal((int)ListingType.DonationMethod, Convert.ToInt32(_Rows.Rows[0]["lst_type"]));
                    TestDb.Insert("Donation", new { don_code = "1", don_method_auto_id = Convert.ToInt64(_Rows.Rows[0]["_auto_id"]) });
                    Ui.Find<Button>(_Methods, "aDelete").PerformClick();
                    // The refusal names the entry in use, because a Donation refers to it.
                    Assert.Equal("「現金」已被使用，不能刪除！", Ui.Messages.Last());
                    Ui.Click(_Form, "關閉");
                },
                _Input =>
                {
                    Text(_Input, "aName", "現金");
                    Ui.Click(_Input, "確定");
                });
            Assert.Equal(1, Common.DBController.ExecuteScalar<int>("select count(*) from Listings"));
        }

        [Fact]
        public void StaffAddedWithARightLogsInHoldingExactlyThatRight()
        {
            TestDb.Create();
            // Unregistered with MaxUser 0, then GetStartDate runs, before logging in as
            // admin/admin.
            Common.IsRegistered = false;
            Common.MaxUser = 0;
            Program.GetStartDate();
            Login("admin", "admin");
            // The administrator passes any key, even an arbitrary one.
            Assert.True(Common.CheckUserKey("setup-user") && Common.CheckUserKey("anything"));
            // The keys the menus asked for are recorded, as at the end of a session.
            Setup("關於我們", _About =>
            {
                Assert.IsType<AboutForm>(_About);
                _About.Close();
            });
            // Keys are recorded before the staff editor opens, and the test expects the editor's
            // aSecurity list to contain setup-bank.
            Program.UpdateCheckedKey();

            Setup("員工管理",
                _Listing =>
                {
                    Ui.Click(_Listing, "加入");
                    Assert.Equal(new[] { "admin", "amy" }, Column(_Listing, 0));
                    _Listing.Close();
                },
                _Edit =>
                {
                    Ui.Click(_Edit, "儲存");
                    Text(_Edit, "aLogin", "amy");
                    Ui.Click(_Edit, "儲存");
                    // The first empty save asks for a login; the second, with only a login, asks
                    // for a name.
                    Assert.Equal(new[] { "請輸入登入名稱！", "請輸入名稱！" }, Ui.Messages);
                    Text(_Edit, "aPassword", "pw");
                    Text(_Edit, "aName", "Amy");
                    CheckedListBox _Rights = Ui.Find<CheckedListBox>(_Edit, "aSecurity");
                    _Rights.SetItemChecked(_Rights.Items.IndexOf("setup-bank"), true);
                    Ui.Click(_Edit, "儲存");
                });

            Login("amy", "pw");
            Assert.False(Common.IsAdmin());
            Assert.True(Common.CheckUserKey("setup-bank"));
            Assert.False(Common.CheckUserKey("setup-user"));
            // Amy holds setup-bank only; neither setup-user nor the shorter setup passes, so keys
            // must match exactly.
            Assert.False(Common.CheckUserKey("setup"));
        }

        [Fact]
        public void NumberCountersMoveOnlyWhenTaken()
        {
            TestDb.Create();
            Assert.Equal("00001", Common.GetCustomerCode(true, false));
            Assert.Equal("00001", Common.GetCustomerCode(false, true));
            Assert.Equal("00001", Common.GetCustomerCode(false, false));
            // The three calls before this all return 00001, and this one returns 00002.
            Assert.Equal("00002", Common.GetCustomerCode(true, true));

            TestDb.Insert("Customer", new { cus_code = "CH00012" });
            TestDb.Insert("Customer", new { cus_code = "CH00007" });
            Master.DB.Helper.ResetCustomerNo();
            // The reset takes the highest existing code, 00012, even though it was inserted before
            // 00007, and continues at 00013.
            Assert.Equal("00013", Common.GetCustomerCode(true, true));
        }
    }
}
