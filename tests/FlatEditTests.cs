/*
 * Drives the flat and car edit form and its listing through the Ui test helper against a fresh
 * test database, then checks both what the forms show and what the tables hold. Each test first
 * calls Setup, which seeds a building, two owners and a sales-type listing and keeps their ids in
 * fields that the helpers reuse. InsertFlat writes flats straight to the database without going
 * through the form. The lambdas passed to Ui.Run are written in the order their forms open, and
 * the test asserts message boxes through Ui.Messages. GetListingTable is reached by reflection, so
 * LoadData receives the same row the listing would pass it.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using rental.General;
using rental.Master;
using Xunit;

namespace rental.Tests
{
    public class FlatEditTests
    {
        /// <summary>
        /// Ids of the rows Setup seeds. xUnit builds a new instance for each test, so every test
        /// has to call Setup before it uses these ids.
        /// </summary>
        private long _Building, _Owner, _CarOwner, _SalesType;

        private void Setup()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            _Building = TestDb.Insert("Building", new { blg_name = "海景大廈", blg_enabled = 1 });
            _Owner = TestDb.Insert("Owner", new { own_name = "陳大文", own_enabled = 1, own_type = 1 });
            // This second owner has own_type 2. The car test picks it in aOwner2, and the flats
            // use _Owner.
            _CarOwner = TestDb.Insert("Owner", new { own_name = "車主甲", own_enabled = 1, own_type = 2 });
            // The id returned by AddListing serves as the sales type of every flat, whether the
            // form or InsertFlat creates it.
            _SalesType = Master.DB.Helper.AddListing("出租", "", 0, (int)ListingType.SalesType);
        }

        /// <summary>
        /// Shorthand for Ui.Find. It is typed to the control looked up by name under the parent.
        /// </summary>
        private static T F<T>(Control pParent, string pName) where T : Control
        {
            return Ui.Find<T>(pParent, pName);
        }

        private static DataGridView Grid(Control pParent)
        {
            // When a form holds several grids, this takes the first DataGridView that Ui.All
            // yields.
            return Ui.All(pParent).OfType<DataGridView>().First();
        }

        private static string[] Rows(Form pListing, params string[] pFields)
        {
            // Turns each grid row into the chosen fields of its bound DataRowView, joined with
            // spaces. For example, the fields flat_code, status and days_diff give "A1 已租 20". A
            // null field becomes an empty string, so "A3 未租 " keeps its trailing space.
            return Grid(pListing).Rows.Cast<DataGridViewRow>().Select(_R => string.Join(" ", pFields.Select(_F => ((DataRowView)_R.DataBoundItem)[_F].ToString()))).ToArray();
        }

        private static void Select(Form pListing, string pCode)
        {
            DataGridView _Grid = Grid(pListing);
            // Setting CurrentCell selects the matching row for the next button click. First throws
            // if no row carries the code.
            _Grid.CurrentCell = _Grid.Rows.Cast<DataGridViewRow>().First(_R => ((DataRowView)_R.DataBoundItem)["flat_code"].ToString() == pCode).Cells[0];
        }

        private void FillFlat(Control pEdit, string pCode, string pContract)
        {
            F<ComboBox>(pEdit, "aArea").SelectedValue = _Building;
            F<ComboBox>(pEdit, "aOwner").SelectedValue = _Owner;
            F<TextBox>(pEdit, "aCode").Text = pCode;
            F<TextBox>(pEdit, "aContract").Text = pContract;
            // The sales type is a ListingCommand, so it is set through SetValue rather than
            // SelectedValue.
            F<ListingCommand>(pEdit, "aSalesType").SetValue(_SalesType);
        }

        private long InsertFlat(string pCode, string pContract, EventType pType, bool pRented = false, int pEnabled = 1)
        {
            // Fills the required columns and the seeded building, sales type and owner, so the row
            // looks like a form-made flat. pEnabled 0 gives a record that the listing shows as 停租.
            long _ID = TestDb.Insert("Flat", new { flat_code = pCode, flat_contract = pContract, flat_type = (int)pType, flat_blg_auto_id = _Building, flat_lst_auto_id = _SalesType, flat_own_auto_id = _Owner, flat_autopay = 0, flat_enabled = pEnabled, flat_number = "1", flat_floor = "2", flat_block = "A" });
            // A rented flat gets a start date 10 days back and an end date 20 days ahead. The
            // listing therefore shows days_diff 20 for it, as the listing test asserts.
            if (pRented) Common.DBController.ExecuteQuery(string.Format("update Flat set flat_startdate = '{0:yyyy/MM/dd}', flat_enddate = '{1:yyyy/MM/dd}' where _auto_id = {2}", DateTime.Today.AddDays(-10), DateTime.Today.AddDays(20), _ID));
            return _ID;
        }

        private static int Count(string pSql)
        {
            return Common.DBController.ExecuteScalar<int>(pSql);
        }

        private static FlatEdit Show(FlatEdit pEdit)
        {
            // FlatEdit is a control, so it is hosted in a plain form and shown to create its child
            // controls before the tests read them.
            Form _Form = new Form { Width = 1200, Height = 900 };
            _Form.Controls.Add(pEdit);
            _Form.Show();
            F<TabControl>(pEdit, "tabControl1").SelectedIndex = 1;
            return pEdit;
        }

        private static DataRow ListingRow(EventType pType, string pCode)
        {
            // Calls the private static GetListingTable for the type and picks the row with the
            // code. That row is what LoadData receives, as if it came from the listing. First
            // throws when the code is absent.
            DataTable _Table = (DataTable)typeof(FlatEdit).GetMethod("GetListingTable", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { pType });
            return _Table.Rows.Cast<DataRow>().First(_R => _R["flat_code"].ToString() == pCode);
        }

        private static DataTable Fill(string pSql)
        {
            return Common.DBController.Fill(pSql);
        }

        [Fact]
        public void MainMenuAddsAFlatAndShowsItAgain()
        {
            Setup();
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                // The click opens the listing. The lambdas then handle the listing, the edit form,
                // the contact dialog opened from it, and the edit form again after 更改.
                Ui.Run(() => Ui.Click(_Menu, "物業資料"),
                    _Listing =>
                    {
                        Assert.Equal("物業資料", _Listing.Text);
                        // 加入 opens the edit form, and the next two lambdas fill and save it before
                        // this click returns. That is why the very next assertion already sees the
                        // saved flat, its tenant and the status 已租.
                        Ui.Click(_Listing, "加入");
                        Assert.Equal(new[] { "A101 海景大廈 陳大文 李小明 已租 0" }, Rows(_Listing, "flat_code", "blg_name", "own_name", "cus_name", "status", "days_diff"));
                        Select(_Listing, "A101");
                        Ui.Click(_Listing, "更改");
                        _Listing.Close();
                    },
                    _Edit =>
                    {
                        Assert.Equal("物業資料", _Edit.Text);
                        FillFlat(_Edit, "A101", "C-1");
                        F<TextBox>(_Edit, "aCustomerName").Text = "李小明";
                        F<TextBox>(_Edit, "aMortgageNo").Text = "M-9";
                        // The click is scoped to panel1 so that it reaches the panel's 加入 button,
                        // which opens the contact dialog, and not another button with the same
                        // text.
                        Ui.Click(F<Panel>(_Edit, "panel1"), "加入");
                        Ui.Click(_Edit, "儲存");
                    },
                    _Contact =>
                    {
                        Assert.Equal("加入聯絡人列表", _Contact.Text);
                        F<TextBox>(_Contact, "aContact").Text = "王經理";
                        F<TextBox>(_Contact, "aTel1").Text = "2345 6789";
                        Ui.Click(_Contact, "儲存");
                    },
                    _Edit =>
                    {
                        Assert.Equal("李小明", F<TextBox>(_Edit, "aCustomerName").Text);
                        Assert.Equal("已租", F<Label>(_Edit, "aStatus").Text);
                        // Joins the non-empty formatted cells of the first contact row, so blank
                        // columns don't add spaces.
                        Assert.Equal("王經理 2345 6789", string.Join(" ", F<DataGridView>(_Edit, "aContact").Rows[0].Cells.Cast<DataGridViewCell>().Select(_C => _C.FormattedValue).Where(_V => _V.ToString() != "")));
                        Assert.Equal("M-9", F<TextBox>(_Edit, "aMortgageNo").Text);
                        // A flat's edit form carries no car tab page.
                        Assert.DoesNotContain(Ui.All(_Edit).OfType<TabPage>(), _P => _P.Name == "aCarTabPage");
                        _Edit.Close();
                    });
                Assert.Empty(Ui.Messages);
            }
        }

        [Fact]
        public void MainMenuAddsACarWithItsContractAndRemarks()
        {
            Setup();
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                Ui.Run(() => Ui.Click(_Menu, "車牌資料"),
                    _Listing =>
                    {
                        Ui.Click(_Listing, "加入");
                        // Each row's text is zipped with its status_end date in yyyy/MM/dd, giving
                        // one string per row.
                        Assert.Equal(new[] { "AB1234 車主甲 已租 2030/01/31" }, Rows(_Listing, "flat_code", "own_name", "status").Zip(
                            Grid(_Listing).Rows.Cast<DataGridViewRow>().Select(_R => Convert.ToDateTime(((DataRowView)_R.DataBoundItem)["status_end"]).ToString("yyyy/MM/dd")), (a, b) => a + " " + b));
                        Select(_Listing, "AB1234");
                        Ui.Click(_Listing, "更改");
                        _Listing.Close();
                    },
                    _Edit =>
                    {
                        Assert.Equal("車牌資料", _Edit.Text);
                        // The car form has four remark pages. The one at index 2 is edited below
                        // and checked after reopening.
                        Assert.Equal(new[] { "備註", "備註 2", "備註 3", "備註 4" }, F<TabControl>(_Edit, "aExtraTab").TabPages.Cast<TabPage>().Select(_P => _P.Text));
                        F<TextBox>(_Edit, "aCode2").Text = "AB1234";
                        F<ComboBox>(_Edit, "aOwner2").SelectedValue = _CarOwner;
                        F<TextBox>(_Edit, "6").Text = "甲公司";
                        // Setting this picker is what produces the eve_type 2 event dated
                        // 2030/01/31 that the last assertion counts.
                        F<DateTimePicker>(_Edit, "37").Value = new DateTime(2030, 1, 31);
                        F<TabControl>(_Edit, "aExtraTab").TabPages[2].Controls[0].Text = "備註三";
                        // The contract button is clicked only after aCarMainTab is switched to
                        // index 1.
                        F<TabControl>(_Edit, "aCarMainTab").SelectedIndex = 1;
                        Ui.Click(_Edit, "新增租約");
                        Ui.Click(_Edit, "儲存");
                    },
                    _Contract =>
                    {
                        Assert.Equal("新增租約", _Contract.Text);
                        F<TextBox>(_Contract, "aRentName").Text = "租客乙";
                        F<TextBox>(_Contract, "aSubDriver1").Text = "副一";
                        F<TextBox>(_Contract, "aSubDriver2").Text = "副二";
                        Ui.Click(_Contract, "儲存");
                    },
                    _Edit =>
                    {
                        Assert.Equal("AB1234", F<TextBox>(_Edit, "aCode2").Text);
                        Assert.Equal("甲公司", F<TextBox>(_Edit, "6").Text);
                        Assert.Equal("備註三", F<TabControl>(_Edit, "aExtraTab").TabPages[2].Controls[0].Text);
                        Assert.Equal("租客乙", F<DataGridView>(F<Panel>(_Edit, "panel2"), "aGrid").Rows[0].Cells[0].FormattedValue);
                        _Edit.Close();
                    });
                Assert.Empty(Ui.Messages);
            }
            // The contract row is joined to its customer, so the tenant name typed in the dialog
            // is read back together with both sub-driver fields.
            DataRow _Contract2 = Fill("select cus_name, fcc_subdriver1, fcc_subdriver2 from FlatCarContract inner join Customer on Customer._auto_id = fcc_cus_auto_id").Rows[0];
            Assert.Equal("租客乙 副一 副二", _Contract2["cus_name"] + " " + _Contract2["fcc_subdriver1"] + " " + _Contract2["fcc_subdriver2"]);
            Assert.Equal(1, Fill("select * from Event where eve_remark = '租約到期日' and eve_type = 2 and eve_startdate = '2030/01/31'").Rows.Count);
        }

        [Fact]
        public void IsValidReportsTheFirstMissingFieldPerType()
        {
            Setup();
            InsertFlat("A1", "C1", EventType.Flat);
            FlatEdit _Edit = Show(new FlatEdit());
            Ui.Run(() =>
            {
                // Each IsValid call reports only the first problem it finds. Filling one field at
                // a time therefore yields the next message, and the five calls give the five
                // messages in order.
                Assert.False(_Edit.IsValid());
                F<TextBox>(_Edit, "aCode").Text = "A1";
                Assert.False(_Edit.IsValid());
                F<ComboBox>(_Edit, "aArea").SelectedValue = _Building;
                Assert.False(_Edit.IsValid());
                F<ListingCommand>(_Edit, "aSalesType").SetValue(_SalesType);
                Assert.False(_Edit.IsValid());
                // The code A2 is new, but the contract C1 already belongs to A1. The duplicate
                // contract only asks whether to continue, and the No answer makes IsValid fail.
                FillFlat(_Edit, "A2", "C1");
                Ui.MessageAnswer = DialogResult.No;
                Assert.False(_Edit.IsValid());
            });
            Assert.Equal(new[] { "請輸入物業號！", "請選擇大廈！", "請選擇銷售類別！", "物業號已存在！", "租約號碼已存在！是否繼續？" }, Ui.Messages);
            Ui.Run(() => Assert.True(_Edit.IsValid()));

            // With Type set to Car, validation checks the plate field aCode2 instead. The plate
            // "A1" collides with the flat code A1, so plates and flat codes meet in one duplicate
            // check.
            _Edit.Type = EventType.Car;
            Ui.Run(() =>
            {
                Assert.False(_Edit.IsValid());
                F<TextBox>(_Edit, "aCode2").Text = "A1";
                Assert.False(_Edit.IsValid());
            });
            // Only the messages from the latest Ui.Run are expected here, not those asserted
            // earlier.
            Assert.Equal(new[] { "請輸入車牌！", "車牌已存在！" }, Ui.Messages);
            // An edited record may keep its own code and contract.
            _Edit.Type = EventType.Flat;
            // After LoadData of A1's own row, its code A1 and contract C1 no longer count as
            // duplicates.
            _Edit.LoadData(ListingRow(EventType.Flat, "A1"));
            FillFlat(_Edit, "A1", "C1");
            Ui.Run(() => Assert.True(_Edit.IsValid()));
            Assert.Empty(Ui.Messages);
        }

        [Fact]
        public void SaveDataInsertsThenUpdatesTheFlatAndItsParts()
        {
            Setup();
            long _Rent = Master.DB.Helper.GetExpenseAutoIDByName("租金");
            long _Fee = Master.DB.Helper.GetExpenseAutoIDByName("管理費");
            FlatEdit _Edit = Show(new FlatEdit());
            FillFlat(_Edit, "A1", "C1");
            F<TextBox>(_Edit, "aCustomerName").Text = "李小明";
            F<TextBox>(_Edit, "aAddress1").Text = "九龍";
            F<TextBox>(_Edit, "aAddress2").Text = "彌敦道 1 號";
            F<DateTimePicker>(_Edit, "aDateRegister").Checked = true;
            F<DateTimePicker>(_Edit, "aDateRegister").Value = new DateTime(2019, 3, 15);
            F<TextBox>(_Edit, "aMortgageLoan").Text = "500000";
            // The contact grid is bound through a DataView, so rows are added to its underlying
            // table directly.
            DataTable _Contacts = (F<DataGridView>(_Edit, "aContact").DataSource as DataView).Table;
            foreach (string _Name in new[] { "甲", "乙" }) { DataRow _C = _Contacts.NewRow(); _C["flc_contact"] = _Name; _Contacts.Rows.Add(_C); }
            RulesGridControl _Rules = F<RulesGridControl>(_Edit, "aRules");
            Ui.Click(_Rules, "加入");
            DataRow _Rule = _Rules.GetDataSource().Table.Rows[0];
            _Rule["flr_acc_auto_id"] = _Rent;
            _Rule["flr_name"] = "租金";
            _Rule["flr_amount"] = 100m;
            // SaveData gets -1 by ref for a new record and hands back the new id, which the next
            // check compares with Flat._auto_id.
            long _ID = -1;
            Assert.True(_Edit.SaveData(ref _ID));

            DataRow _Flat = Fill("select Flat._auto_id, flat_code, flat_type, cus_name, cus_address, flat_register_date, flat_audit_date from Flat inner join Customer on Customer._auto_id = flat_cus_auto_id").Rows.Cast<DataRow>().Single();
            Assert.Equal(_ID, _Flat["_auto_id"]);
            // flat_type is 1 for a flat, and the two address lines are stored joined by CRLF in
            // cus_address.
            Assert.Equal("A1 1 李小明 九龍\r\n彌敦道 1 號 2019/03/15", string.Format("{0} {1} {2} {3} {4:yyyy/MM/dd}", _Flat["flat_code"], _Flat["flat_type"], _Flat["cus_name"], _Flat["cus_address"], _Flat["flat_register_date"]));
            Assert.True(_Flat.IsNull("flat_audit_date"));
            // Saving a new flat creates one FlatRef row and one FlatMortgage row holding the loan
            // of 500000.
            Assert.Equal(1, Fill("select * from FlatRef").Rows.Count);
            Assert.Equal(500000m, Fill("select mor_price from FlatMortgage").Rows.Cast<DataRow>().Single()[0]);

            // Loaded again: register date in the year 2000, the unset audit date unchecked.
            FlatEdit _Update = Show(new FlatEdit());
            _Update.LoadData(ListingRow(EventType.Flat, "A1"));
            Assert.Equal(new DateTime(2000, 3, 15), F<DateTimePicker>(_Update, "aDateRegister").Value);
            Assert.True(F<DateTimePicker>(_Update, "aDateRegister").Checked);
            Assert.False(F<DateTimePicker>(_Update, "aDateAudit").Checked);
            F<TextBox>(_Update, "aCustomerName").Text = "李大明";
            DataTable _Loaded = (F<DataGridView>(_Update, "aContact").DataSource as DataView).Table;
            // Removing the first contact leaves 乙. After saving, its flc_index is 0, so the
            // indexes are renumbered.
            _Loaded.Rows.RemoveAt(0);
            _Rules = F<RulesGridControl>(_Update, "aRules");
            _Rules.GetDataSource().Table.Rows[0]["flr_amount"] = 120m;
            Ui.Click(_Rules, "加入");
            DataRow _New = _Rules.GetDataSource().Table.Rows[1];
            _New["flr_name"] = "管理費";
            // Through the cells as a user picks them: a list opened and left keeps its value.
            DataGridView _Cells = F<DataGridView>(_Rules, "aGrid");
            // Each tuple gives a row, a column and the item text to pick, where "" means the list
            // is only opened and left. Row 0 keeps day 1. Row 1 gets the 管理費 account and day -1
            // for 最後一日, as the rule assertion after the save expects.
            foreach (var _Pick in new[] { Tuple.Create(0, "flr_day", ""), Tuple.Create(1, "flr_acc_auto_id", "管理費"), Tuple.Create(1, "flr_day", "最後一日") })
            {
                _Cells.CurrentCell = _Cells.Rows[_Pick.Item1].Cells[_Pick.Item2];
                _Cells.BeginEdit(true);
                // FindStringExact finds the item index by its shown text, as a user's pick would.
                if (_Pick.Item3 != "") ((ComboBox)_Cells.EditingControl).SelectedIndex = ((ComboBox)_Cells.EditingControl).FindStringExact(_Pick.Item3);
                // EndEdit must succeed so that the cell value is committed before the save.
                Assert.True(_Cells.EndEdit());
            }
            long _SameID = -1;
            // Saving a loaded record updates it in place. The tests see one Flat, one Customer
            // renamed rather than added, and one FlatRef and FlatMortgage each.
            Assert.True(_Update.SaveData(ref _SameID));
            Assert.Equal("A1 李大明", string.Join(" ", Fill("select flat_code, cus_name from Flat inner join Customer on Customer._auto_id = flat_cus_auto_id").Rows.Cast<DataRow>().Single().ItemArray));
            Assert.Equal(1, Fill("select * from Customer").Rows.Count);
            Assert.Equal(new[] { "0 乙" }, Fill("select flc_index, flc_contact from FlatContact").Rows.Cast<DataRow>().Select(_R => _R[0] + " " + _R[1]));
            // The new rule never had an amount set and is saved with 0. Rules come back ordered by
            // flr_index 0 and 1.
            Assert.Equal(new[] { "0 租金 120 1 " + _Rent, "1 管理費 0 -1 " + _Fee }, Fill("select flr_index, flr_name, flr_amount, flr_day, flr_acc_auto_id from FlatRules order by flr_index").Rows.Cast<DataRow>().Select(_R => string.Join(" ", _R.ItemArray)));
            Assert.Equal(1, Fill("select * from FlatRef").Rows.Count);
            Assert.Equal(1, Fill("select * from FlatMortgage").Rows.Count);

            // A removed rule goes on the next save.
            FlatEdit _Third = Show(new FlatEdit());
            _Third.LoadData(ListingRow(EventType.Flat, "A1"));
            _Rules = F<RulesGridControl>(_Third, "aRules");
            // The current cell in row 0 chooses the rule that 刪除 removes, so only 管理費 remains
            // after the save.
            F<DataGridView>(_Rules, "aGrid").CurrentCell = F<DataGridView>(_Rules, "aGrid").Rows[0].Cells[1];
            Ui.Click(_Rules, "刪除");
            Assert.True(_Third.SaveData(ref _SameID));
            Assert.Equal(new[] { "管理費" }, Fill("select flr_name from FlatRules").Rows.Cast<DataRow>().Select(_R => _R[0].ToString()));
        }

        [Fact]
        public void AChangedDateFieldReplacesItsEvent()
        {
            Setup();
            FlatEdit _Car = Show(new FlatEdit { Type = EventType.Car });
            F<TextBox>(_Car, "aCode2").Text = "CAR1";
            long _ID = -1;
            // Saving a new car with only a plate already creates 10 events of eve_type 2 for it.
            Assert.True(_Car.SaveData(ref _ID));
            Assert.Equal(10, Count("select count(*) from Event where eve_type = 2"));

            FlatEdit _Update = Show(new FlatEdit { Type = EventType.Car });
            _Update.LoadData(ListingRow(EventType.Car, "CAR1"));
            // A new date in picker "37" replaces its event with one dated 2031/06/30, and the car
            // still has 10 events in total.
            F<DateTimePicker>(_Update, "37").Value = new DateTime(2031, 6, 30);
            // Unchecking picker "8" stores an empty string in ref_8 of FlatRef.
            F<DateTimePicker>(_Update, "8").Checked = false;
            long _SameID = -1;
            Assert.True(_Update.SaveData(ref _SameID));
            Assert.Equal(new[] { "2031/06/30" }, Fill("select eve_startdate from Event where eve_remark = '租約到期日'").Rows.Cast<DataRow>().Select(_R => Convert.ToDateTime(_R[0]).ToString("yyyy/MM/dd")));
            Assert.Equal(10, Count("select count(*) from Event where eve_type_auto_id = " + _ID));
            Assert.Equal("", Fill("select ref_8 from FlatRef").Rows[0][0]);
        }

        [Fact]
        public void CostsListTheUnitsEarlierRecordsAsHistory()
        {
            Setup();
            long _Repair = TestDb.Insert("Account", new { acc_name = "維修" });
            long _Other = TestDb.Insert("Account", new { acc_name = "雜項" });
            // The maintenance setting names the repair account, which chooses the expenses that
            // the cost grid lists.
            Common.SetSetting("maintenance", _Repair.ToString());
            // A1-001 is disabled, and its code is A1 with a suffix. The cost grid lists its
            // expense beside A1's own expense and marks it with * in is_history_result.
            long _Old = InsertFlat("A1-001", "", EventType.Flat, false, 0);
            long _New = InsertFlat("A1", "", EventType.Flat);
            long _Elsewhere = TestDb.Insert("Flat", new { flat_code = "B1", flat_blg_auto_id = _Building, flat_number = "9", flat_floor = "2", flat_block = "A" });
            // Only the 100 and 50 entries show. The 70 belongs to B1, the 30 uses another account
            // and the 20 has exp_type 2.
            foreach (var _E in new[] { new { f = _New, a = _Repair, t = 1, m = 100m }, new { f = _Old, a = _Repair, t = 1, m = 50m },
                new { f = _Elsewhere, a = _Repair, t = 1, m = 70m }, new { f = _New, a = _Other, t = 1, m = 30m }, new { f = _New, a = _Repair, t = 2, m = 20m } })
                TestDb.Insert("FlatExpense", new { exp_flat_auto_id = _E.f, exp_acc_auto_id = _E.a, exp_type = _E.t, exp_amount = _E.m, exp_date = DateTime.Today });

            FlatEdit _Edit = Show(new FlatEdit());
            _Edit.LoadData(ListingRow(EventType.Flat, "A1"));
            Assert.Equal(new[] { "A1 100 ", "A1-001 50 *" }, F<CostGridControl>(_Edit, "aCost").GetDataSource().Cast<DataRowView>()
                .Select(_R => string.Format("{0} {1:0} {2}", _R["flat_code"], _R["exp_amount"], _R["is_history_result"])));
        }

        [Fact]
        public void ListingShowsStatusAndDeletesOnlyAnUnusedFlatWithItsParts()
        {
            Setup();
            InsertFlat("A1", "", EventType.Flat, true);
            InsertFlat("A2", "", EventType.Flat, true, 0);
            long _Vacant = InsertFlat("A3", "", EventType.Flat);
            long _Invoiced = InsertFlat("A4", "", EventType.Flat, true);
            InsertFlat("C1", "", EventType.Car, true);
            // The invoice ties A4 to other data, so deleting it is refused with the second
            // message.
            TestDb.Insert("Invoice", new { inv_flat_auto_id = _Invoiced });
            // A3 has a row in each of four part tables. Deleting A3 removes them all, and the
            // final count proves it.
            TestDb.Insert("FlatRules", new { flr_flat_auto_id = _Vacant });
            TestDb.Insert("FlatRef", new { ref_flat_auto_id = _Vacant });
            TestDb.Insert("FlatMortgage", new { mor_flat_auto_id = _Vacant });
            TestDb.Insert("FlatExpense", new { exp_flat_auto_id = _Vacant });

            Ui.Run(() => FlatEdit.OnShowListing("物業資料", EventType.Flat),
                _Listing =>
                {
                    // The car C1 is left out of the flat listing. Vacant A3 has no end date, so
                    // its days_diff is empty.
                    Assert.Equal(new[] { "A1 已租 20", "A2 停租 20", "A3 未租 ", "A4 已租 20" }, Rows(_Listing, "flat_code", "status", "days_diff"));
                    Select(_Listing, "A4");
                    Ui.Click(_Listing, "刪除");
                    Select(_Listing, "A3");
                    Ui.Click(_Listing, "刪除");
                    Assert.Equal(new[] { "A1", "A2", "A4" }, Rows(_Listing, "flat_code"));
                    _Listing.Close();
                });
            Assert.Equal(new[] { "是否刪除這筆記錄？", "這筆記錄已被使用，不能刪除！", "是否刪除這筆記錄？" }, Ui.Messages);
            Assert.Equal(0, Count("select count(*) from FlatRules") + Count("select count(*) from FlatRef") + Count("select count(*) from FlatMortgage") + Count("select count(*) from FlatExpense"));
        }

        [Fact]
        public void StopRentCopiesARentedRecordAndResumesAStoppedOne()
        {
            Setup();
            // coa_mortgage is set to 7, so only the FlatPayment with coa 7 moves to the copy,
            // while the one with coa 8 stays on A1.
            Common.SetSetting("coa_mortgage", "7");
            long _A1 = InsertFlat("A1", "C1", EventType.Flat, true);
            // A1-004 already exists, so stopping A1 renames the old record to the next free
            // suffix, A1-005.
            InsertFlat("A1-004", "", EventType.Flat, false, 0);
            InsertFlat("A2", "", EventType.Flat);
            TestDb.Insert("FlatMortgage", new { mor_flat_auto_id = _A1, mor_price = 1000m });
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = _A1, flp_coa_auto_id = 7L });
            TestDb.Insert("FlatPayment", new { flp_flat_auto_id = _A1, flp_coa_auto_id = 8L });
            TestDb.Insert("FlatRef", new { ref_flat_auto_id = _A1 });
            long _Car = InsertFlat("CAR", "", EventType.Car, true);
            TestDb.Insert("FlatRef", new { ref_flat_auto_id = _Car, ref_6 = "甲公司" });
            TestDb.Insert("Event", new { eve_type_auto_id = _Car, eve_type = 2, eve_remark = "行駛證", eve_startdate = DateTime.Today });

            Ui.Run(() => FlatEdit.OnShowListing("物業資料", EventType.Flat),
                _Listing =>
                {
                    Select(_Listing, "A2");
                    // A2 is vacant, so stopping it is refused with the first message.
                    Ui.Click(_Listing, "停租");
                    Select(_Listing, "A1");
                    // Stopping rented A1 makes a copy that takes the code A1 and its mortgage. The
                    // old record becomes A1-005 and is shown as 停租.
                    Ui.Click(_Listing, "停租");
                    Assert.Equal(new[] { "A1 未租", "A1-004 停租", "A1-005 停租", "A2 未租" }, Rows(_Listing, "flat_code", "status"));
                    Select(_Listing, "A1-005");
                    // Clicking 停租 on a stopped record asks to resume it, which is why flat_enabled
                    // of the old record is 1 again below.
                    Ui.Click(_Listing, "停租");
                    _Listing.Close();
                });
            Assert.Equal(new[] { "只有物業狀態是「已租」才可停租！",
                "是否確定停租？\r\n此物業 A1 將會停租，並複製至新的物業，按揭資料將轉移至新的記錄。\r\n此物業編號將會改為: A1-xxx 。",
                "新物業已複製，舊物業編號是 A1-005。", "此物業已停租，是否確定取消停租？" }, Ui.Messages);
            // Count returns the first column of the first row, so this reads the copy's id rather
            // than a count.
            long _Copy = Count("select _auto_id from Flat where flat_code = 'A1'");
            Assert.Equal(1, Count("select flat_enabled from Flat where _auto_id = " + _A1));
            // The copy points back at the old record through flat_base_auto_id.
            Assert.Equal(_A1, Count("select flat_base_auto_id from Flat where _auto_id = " + _Copy));
            Assert.Equal(1000, Count("select mor_price from FlatMortgage where mor_flat_auto_id = " + _Copy));
            Assert.Equal(new long[] { _Copy, _A1 }, Fill("select flp_flat_auto_id from FlatPayment order by flp_coa_auto_id").Rows.Cast<DataRow>().Select(_R => Convert.ToInt64(_R[0])));
            // A flat's copy gets no FlatRef row, whereas the car's copy below takes its FlatRef
            // and events.
            Assert.Equal(0, Count("select count(*) from FlatRef where ref_flat_auto_id = " + _Copy));

            // Resumed, A1-005 is the base of a copy, so it is only stopped again.
            Ui.Run(() => FlatEdit.OnShowListing("物業資料", EventType.Flat),
                _Listing =>
                {
                    Select(_Listing, "A1-005");
                    Ui.Click(_Listing, "停租");
                    Assert.Equal(new[] { "A1 未租", "A1-004 停租", "A1-005 停租", "A2 未租" }, Rows(_Listing, "flat_code", "status"));
                    _Listing.Close();
                });
            Assert.Equal(new[] { "是否確定停租？\r\n此物業 A1-005 將會停租。", "物業已停租 A1-005。" }, Ui.Messages);
            // The second stop made no new copy, so there are still four flats: A1, A1-004, A1-005
            // and A2.
            Assert.Equal(4, Count("select count(*) from Flat where flat_type = 1"));

            // A car's copy takes its FlatRef and events.
            Ui.Run(() => FlatEdit.OnShowListing("車牌資料", EventType.Car),
                _Listing =>
                {
                    Select(_Listing, "CAR");
                    Ui.Click(_Listing, "停租");
                    _Listing.Close();
                });
            Assert.Equal("新車牌已複製，舊車牌編號是 CAR-001。", Ui.Messages.Last());
            long _CarCopy = Count("select _auto_id from Flat where flat_code = 'CAR'");
            Assert.Equal("甲公司", Fill("select ref_6 from FlatRef where ref_flat_auto_id = " + _CarCopy).Rows[0][0]);
            Assert.Equal(1, Count("select count(*) from Event where eve_remark = '行駛證' and eve_type_auto_id = " + _CarCopy));
        }
    }
}
