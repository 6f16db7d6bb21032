/*
 * Exercises the member editor, its membership items, its donee grid and the member listing against
 * a fresh test database. The helpers enter grid cells as a user would, raise a cell content click
 * through reflection, and create, save and read back members. The tests check how member codes are
 * numbered and when a save is refused without a name or code. They also check how membership rows
 * are written and disabled, how donees are renumbered and deleted, and that members referenced by
 * a donation or a standing donation survive a delete in the listing.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using rental.Master.Donation;
using Xunit;

namespace rental.Tests
{
    public class CustomerTests
    {
        private static DataGridView Grid(Control pParent)
        {
            return Ui.All(pParent).OfType<DataGridView>().First();
        }

        /// <summary>
        /// Types or picks a value in a cell as a user does; pRow -1 is the new-item row (the grid
        /// below the rows), which adds a row.
        /// </summary>
        private static void SetCell(Control pEdit, int pRow, string pColumn, object pValue)
        {
            // The editor holds two grids: index 0 lists the existing donees and index 1 is the
            // new-item grid. A negative pRow therefore picks the second grid.
            DataGridView _Grid = Ui.All(pEdit).OfType<DataGridView>().ElementAt(pRow < 0 ? 1 : 0);
            // Math.Max turns -1 into row 0, the only row of the new-item grid.
            _Grid.CurrentCell = _Grid.Rows[Math.Max(pRow, 0)].Cells[pColumn];
            _Grid.BeginEdit(true);
            // A combo column takes an id through SelectedValue, such as a listing's auto id, while
            // a text column takes the value's string.
            ComboBox _Combo = _Grid.EditingControl as ComboBox;
            if (_Combo != null) _Combo.SelectedValue = pValue;
            else _Grid.EditingControl.Text = pValue.ToString();
            // Marking the cell dirty and ending the edit commits the value to the bound row, and
            // DoEvents lets posted messages run before the next step reads the grids.
            _Grid.NotifyCurrentCellDirty(true);
            _Grid.EndEdit();
            Application.DoEvents();
        }

        private static void ClickCell(DataGridView pGrid, int pRow, string pColumn)
        {
            pGrid.CurrentCell = pGrid.Rows[pRow].Cells[pColumn];
            // OnCellContentClick is protected, so it is called through reflection with the column
            // index and row, as a click on a button cell would raise it.
            typeof(DataGridView).GetMethod("OnCellContentClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(pGrid, new object[] { new DataGridViewCellEventArgs(pGrid.Columns[pColumn].Index, pRow) });
        }

        [Fact]
        public void MainMenuAddsAndEditsMembers()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            long _Sick = Master.DB.Helper.AddListing("內科", "", 0, (int)ListingType.SickType);
            long _Hospital = Master.DB.Helper.AddListing("瑪麗醫院", "", 0, (int)ListingType.Hospital);
            TestDb.Insert("Customer", new { cus_code = "CH00099", cus_name = "陳大文" });

            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                // The handlers take the listing, then the editor for a new member opened by 加入,
                // then the editor for the first row opened by 更改.
                Ui.Run(() => Ui.Click(_Menu, "會員資料"),
                    _Listing =>
                    {
                        Assert.Equal("會員資料", _Listing.Text);
                        Ui.Click(_Listing, "加入");
                        // The new member gets CH00001 and is listed before the inserted CH00099.
                        // The fifth cell of the first row shows the aTel2 value 2345, not aTel1.
                        Assert.Equal(new[] { "CH00001", "CH00099" }, Grid(_Listing).Rows.Cast<DataGridViewRow>().Select(_R => _R.Cells[0].FormattedValue.ToString()));
                        Assert.Equal("2345", Grid(_Listing).Rows[0].Cells[4].FormattedValue);
                        Ui.Click(_Listing, "更改");
                        _Listing.Close();
                    },
                    _Edit =>
                    {
                        Assert.Equal("CH00001", Ui.Find<TextBox>(_Edit, "aCode").Text);
                        Ui.Click(_Edit, "儲存");
                        // The first save is refused for the missing name, and only that message
                        // appears.
                        Assert.Equal(new[] { "請輸入姓名！" }, Ui.Messages);
                        Ui.Find<TextBox>(_Edit, "aName").Text = "李小明";
                        Ui.Find<TextBox>(_Edit, "aTel1").Text = "1234";
                        Ui.Find<TextBox>(_Edit, "aTel2").Text = "2345";
                        // The membership item is found by its caption. Checking it and typing a
                        // code are saved with the member.
                        CustomerMembershipItem _Item = Ui.All(_Edit).OfType<CustomerMembershipItem>().First(_I => _I.Caption == "泰山之友");
                        _Item.Checked = true;
                        _Item.Code = "T-1";
                        // The first call adds a donee through the new-item grid with the sick type
                        // id. The next two fill that donee, which is now row 0 of the upper grid,
                        // and the last adds a second donee with only a remark.
                        SetCell(_Edit, -1, "doe_sick_auto_id", _Sick);
                        SetCell(_Edit, 0, "doe_hos_auto_id", _Hospital);
                        SetCell(_Edit, 0, "doe_startdate", "2023/05/06");
                        SetCell(_Edit, -1, "doe_remark", "第二");
                        Ui.Click(_Edit, "儲存");
                    },
                    _Edit =>
                    {
                        Assert.Equal("李小明", Ui.Find<TextBox>(_Edit, "aName").Text);
                        Assert.Equal("2345", Ui.Find<TextBox>(_Edit, "aTel2").Text);
                        CustomerMembershipItem[] _Items = Ui.All(_Edit).OfType<CustomerMembershipItem>().ToArray();
                        // Only the first membership was checked, so the second loads unchecked.
                        Assert.Equal(new[] { true, false }, _Items.Select(_I => _I.Checked));
                        Assert.Equal("T-1", _Items[0].Code);
                        DataGridView _Grid = Grid(_Edit);
                        Assert.Equal(new[] { "2023/05/06", "內科", "瑪麗醫院" }, new[] { "doe_startdate", "doe_sick_auto_id", "doe_hos_auto_id" }.Select(_C => _Grid.Rows[0].Cells[_C].FormattedValue.ToString()));
                        Assert.Equal("第二", _Grid.Rows[1].Cells["doe_remark"].FormattedValue);
                        // Clicking the delete cell asks for confirmation. After the save, only the
                        // second donee is left, and its index has been renumbered to 1.
                        ClickCell(_Grid, 0, "delete");
                        Assert.Equal("是否確定刪除？", Ui.Messages.Last());
                        Ui.Click(_Edit, "儲存");
                    });
            }
            DataTable _Donees = Common.DBController.Fill("select * from Donee order by doe_index");
            Assert.Equal(new object[] { "第二", 1 }, new object[] { _Donees.Rows.Cast<DataRow>().Single()["doe_remark"], Convert.ToInt32(_Donees.Rows[0]["doe_index"]) });
            // Only one member took an automatic code, so the counter now gives 00002, without the
            // CH prefix the editor shows.
            Assert.Equal("00002", Common.GetCustomerCode(true, false));
        }

        private static Customer NewMember(string pName)
        {
            Customer _Edit = new Customer();
            Ui.Find<TextBox>(_Edit, "aName").Text = pName;
            return _Edit;
        }

        private static long Save(Customer pEdit)
        {
            // SaveData fills _AutoID through ref with the saved row's id. The value -1 is what it
            // starts from.
            long _AutoID = -1;
            bool _Saved = false;
            // A refusal's message is answered, so a broken save fails instead of waiting.
            Ui.Run(() => _Saved = pEdit.IsValid() && pEdit.SaveData(ref _AutoID));
            // IsValid short-circuits, so SaveData runs only when validation passes. Otherwise
            // _Saved stays false and the assertion fails.
            Assert.True(_Saved);
            return _AutoID;
        }

        private static DataRow Member(long pAutoID)
        {
            // Rows[0] throws an IndexOutOfRangeException when no member has that id.
            return Common.DBController.Fill("select * from Customer where _auto_id = " + pAutoID).Rows[0];
        }

        [Fact]
        public void NewMembersTakeTheNextCodeAndAreRefusedWithoutCodeOrName()
        {
            TestDb.Create();
            Customer _First = NewMember("甲");
            Assert.Equal("CH00001", Ui.Find<TextBox>(_First, "aCode").Text);
            // A second editor opened before any save still shows CH00001, so opening an editor
            // takes no number. Only saving with the suggested code does.
            Assert.Equal("CH00001", new Customer().Controls.Find("aCode", true)[0].Text);
            Assert.Equal("CH00001", Member(Save(_First))["cus_code"]);
            // A code the user typed instead leaves the counter where it is.
            Customer _Typed = NewMember("乙");
            Assert.Equal("CH00002", Ui.Find<TextBox>(_Typed, "aCode").Text);
            Ui.Find<TextBox>(_Typed, "aCode").Text = "VIP1";
            long _TypedID = Save(_Typed);
            // Saving under the typed code VIP1 leaves the next suggestion at CH00002.
            Assert.Equal("CH00002", Ui.Find<TextBox>(NewMember("丙"), "aCode").Text);
            // Editing a member keeps its code and moves nothing.
            Customer _Edit = new Customer();
            // Loading an existing row and saving it keeps VIP1, writes the new tel3, and leaves
            // the counter at 00002.
            _Edit.LoadData(Member(_TypedID));
            Ui.Find<TextBox>(_Edit, "aTel3").Text = "999";
            Save(_Edit);
            Assert.Equal(new object[] { "VIP1", "999", "00002" }, new object[] { Member(_TypedID)["cus_code"], Member(_TypedID)["cus_tel3"], Common.GetCustomerCode(true, false) });

            // Both refusals happen inside one Ui.Run, so their messages are collected in order:
            // name first, then code.
            Ui.Run(() =>
            {
                Customer _Empty = NewMember("");
                Assert.False(_Empty.IsValid());
                Ui.Find<TextBox>(_Empty, "aName").Text = "丁";
                // A code of a single space is refused like an empty one.
                Ui.Find<TextBox>(_Empty, "aCode").Text = " ";
                Assert.False(_Empty.IsValid());
            });
            Assert.Equal(new[] { "請輸入姓名！", "請輸入編號！" }, Ui.Messages);
        }

        [Fact]
        public void MembershipRowsAreWrittenAndCleared()
        {
            TestDb.Create();
            // After this update the second membership reports CodeVisible false. Once checked, it
            // takes S- as its code without any typing.
            Common.DBController.ExecuteQuery("update Membership set mem_autocode = 'S-', mem_nocode = 1 where mem_caption = '生命之光'");
            Customer _Edit = NewMember("甲");
            CustomerMembershipItem[] _Items = Ui.All(_Edit).OfType<CustomerMembershipItem>().ToArray();
            Assert.Equal(new[] { "泰山之友", "生命之光" }, _Items.Select(_I => _I.Caption));
            Assert.Equal(new[] { true, false }, _Items.Select(_I => _I.CodeVisible));
            _Items[0].Checked = true;
            _Items[0].Code = "T1";
            _Items[1].Checked = true;
            Assert.Equal("S-", _Items[1].Code);
            long _AutoID = Save(_Edit);
            // _Rows gives each of the member's membership rows as membership id, enabled and code,
            // ordered by membership id and joined with semicolons.
            Func<string> _Rows = () => string.Join(";", Common.DBController.Fill("select cme_mem_auto_id, cme_enabled, cme_code from CustomerMembership where cme_cus_auto_id = " + _AutoID + " order by cme_mem_auto_id")
                .Rows.Cast<DataRow>().Select(_R => string.Join(",", _R.ItemArray)));
            Assert.Equal("1,1,T1;2,1,S-", _Rows());

            _Edit = new Customer();
            _Edit.LoadData(Member(_AutoID));
            _Items = Ui.All(_Edit).OfType<CustomerMembershipItem>().ToArray();
            Assert.Equal(new object[] { true, "T1", true }, new object[] { _Items[0].Checked, _Items[0].Code, _Items[1].Checked });
            // Unchecking keeps the row and its code T1 but writes cme_enabled 0, and a reload
            // shows the item unchecked.
            _Items[0].Checked = false;
            Save(_Edit);
            Assert.Equal("1,0,T1;2,1,S-", _Rows());
            _Edit = new Customer();
            _Edit.LoadData(Member(_AutoID));
            Assert.False(Ui.All(_Edit).OfType<CustomerMembershipItem>().First().Checked);
        }

        [Fact]
        public void DoneeSaveRenumbersAndAppliesDeletions()
        {
            TestDb.Create();
            long _Hospital = Master.DB.Helper.AddListing("瑪麗醫院", "", 0, (int)ListingType.Hospital);
            // Customer 3's donees are inserted out of order as 9, 5 and 7. Customer 4's row must
            // come through the save untouched.
            foreach (int _Index in new[] { 9, 5, 7 })
            {
                TestDb.Insert("Donee", new { doe_cus_auto_id = 3L, doe_index = _Index, doe_remark = "r" + _Index, doe_hospital = "", doe_hos_auto_id = _Hospital, doe_sick_auto_id = -1L, doe_period_auto_id = -1L, doe_can_auto_id = -1L });
            }
            TestDb.Insert("Donee", new { doe_cus_auto_id = 4L, doe_index = 1, doe_remark = "other" });
            using (Form _Form = new Form())
            {
                CustomerDoneeGrid _Donees = new CustomerDoneeGrid();
                _Form.Controls.Add(_Donees);
                // Init runs after the grid is placed on the form and before Show and LoadData.
                _Donees.Init();
                _Form.Show();
                _Donees.LoadData(3);
                DataGridView _Grid = Ui.All(_Donees).OfType<DataGridView>().First();
                // The joined hospital name comes back as a further column; the row's own columns keep their values.
                DataRowView _First = (DataRowView)_Grid.Rows[0].DataBoundItem;
                // Row 0 is the index-5 donee, so the grid loads in doe_index order. The row's own
                // doe_hospital stays empty, while the joined name arrives as doe_hospital1 and the
                // combo shows the name from the hospital id.
                Assert.Equal(new object[] { "r5", "", "瑪麗醫院", "瑪麗醫院" }, new object[] { _First["doe_remark"], _First["doe_hospital"], _First["doe_hospital1"], _Grid.Rows[0].Cells["doe_hos_auto_id"].FormattedValue });
                // The first delete, on row 1 (index 7), is accepted with Ui's standing answer.
                // After MessageAnswer is set to No, the delete on row 0 is declined, leaving two
                // rows.
                Ui.Run(() => ClickCell(_Grid, 1, "delete"));
                Ui.MessageAnswer = DialogResult.No;
                Ui.Run(() => ClickCell(_Grid, 0, "delete"));
                Assert.Equal(2, _Grid.Rows.Count);
                SetCell(_Donees, -1, "doe_remark", "new");
                // SaveData renumbers customer 3's donees from 1 in grid order: r5 becomes 1, r9
                // becomes 2 and the new row becomes 3. The deleted r7 is gone and customer 4 keeps
                // index 1.
                Assert.True(_Donees.SaveData(3));
            }
            Assert.Equal(new[] { "4:1:other", "3:1:r5", "3:2:r9", "3:3:new" }, Common.DBController.Fill("select * from Donee order by doe_cus_auto_id desc, doe_index").Rows.Cast<DataRow>()
                .Select(_R => _R["doe_cus_auto_id"] + ":" + _R["doe_index"] + ":" + _R["doe_remark"]));
        }

        [Fact]
        public void MembersInUseAreNotDeleted()
        {
            TestDb.Create();
            // There are three members: one referenced by a Donation, one by a CustomerDonation,
            // and one referenced by neither.
            long _Donor = TestDb.Insert("Customer", new { cus_code = "CH00001", cus_name = "捐款人" });
            long _Setting = TestDb.Insert("Customer", new { cus_code = "CH00002", cus_name = "定額" });
            TestDb.Insert("Customer", new { cus_code = "CH00003", cus_name = "新人" });
            TestDb.Insert("Donation", new { don_code = "D1", don_cus_auto_id = _Donor });
            TestDb.Insert("CustomerDonation", new { cud_cus_auto_id = _Setting });
            DataRow _Picked = null;
            Ui.Run(() => _Picked = Customer.OnShowListing("選擇會員", true, true),
                _Listing =>
                {
                    DataGridView _Grid = Grid(_Listing);
                    // Each of the three rows is selected and deleted in turn. The first two are
                    // refused and stay, so row 2 still exists when reached, and only the
                    // unreferenced member is removed.
                    foreach (int _Row in new[] { 0, 1, 2 })
                    {
                        _Grid.CurrentCell = _Grid.Rows[_Row].Cells[0];
                        Ui.Click(_Listing, "刪除");
                    }
                    Assert.Equal(new[] { "CH00001", "CH00002" }, _Grid.Rows.Cast<DataGridViewRow>().Select(_R => _R.Cells[0].FormattedValue.ToString()));
                    _Grid.CurrentCell = _Grid.Rows[1].Cells[0];
                    Ui.Click(_Listing, "選擇");
                });
            // Each refusal comes after a confirmation, so the question is asked before the in-use
            // check.
            Assert.Equal(new[] { "是否刪除這筆記錄？", "這筆記錄已被使用，不能刪除！", "是否刪除這筆記錄？", "這筆記錄已被使用，不能刪除！", "是否刪除這筆記錄？" }, Ui.Messages);
            // Row 1 is CH00002 after the delete. OnShowListing returns the picked row with its id,
            // code and name.
            Assert.Equal(new object[] { _Setting, "CH00002", "定額" }, new[] { _Picked["_auto_id"], _Picked["cus_code"], _Picked["cus_name"] });
        }
    }
}
