/*
 * Tests the chart of accounts screens: the listing opened from the main menu, the edit form's
 * validation and save, deletion from the listing, and the ListingCommand that manages account-type
 * entries. Grid, Select and Fill drive the forms through the Ui helper. The tests check both what
 * the forms show and the rows left in the database.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using memdb.controls;
using rental.Master;
using Xunit;

namespace rental.Tests
{
    public class ChartOfAccountEditTests
    {
        private static DataGridView Grid(Form pListing)
        {
            return Ui.All(pListing).OfType<DataGridView>().First();
        }

        /// <summary>
        /// Makes the row with the given code the grid's current row, which is the row the listing's
        /// delete then acts on.
        /// </summary>
        private static void Select(Form pListing, string pCode)
        {
            DataGridView _Grid = Grid(pListing);
            DataGridViewRow _Row = _Grid.Rows.Cast<DataGridViewRow>().First(_R => ((DataRowView)_R.DataBoundItem)["coa_code"].ToString() == pCode);
            _Grid.CurrentCell = _Row.Cells[0];
        }

        /// <summary>
        /// Sets code, name and other name. The kind combo is set only when a kind is given, so null
        /// leaves the kind unchosen for the validation test.
        /// </summary>
        private static void Fill(Control pEdit, string pCode, string pName, string pOtherName, ChartOfAccountKind? pKind)
        {
            Ui.Find<TextBox>(pEdit, "aCode").Text = pCode;
            Ui.Find<TextBox>(pEdit, "aName").Text = pName;
            Ui.Find<TextBox>(pEdit, "aOtherName").Text = pOtherName;
            if (pKind.HasValue) Ui.Find<ComboBox>(pEdit, "aKind").SelectedValue = (int)pKind.Value;
        }

        [Fact]
        public void MainMenuListsAndAddsAccounts()
        {
            TestDb.Create();
            TestDb.ClearBooks();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            TestDb.Insert("ChartOfAccount", new { coa_code = "5001", coa_name = "雜費", coa_othername = "Sundry", coa_kind = 5 });
            TestDb.Insert("ChartOfAccount", new { coa_code = "1001", coa_name = "銀行", coa_othername = "Bank", coa_kind = 1 });
            // An account-type entry that the new account receives through the edit form's
            // ListingCommand.
            long _Type = Master.DB.Helper.AddListing("捐款收入", "", 0, (int)ListingType.COAType);

            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                Ui.Run(() => Ui.Click(_Menu, "會計科目"),
                    _Listing =>
                    {
                        Assert.Equal("會計科目", _Listing.Text);
                        DataGridView _Grid = Grid(_Listing);
                        Assert.Equal(new[] { "編號", "名稱", "其他名稱", "分類", "類別名稱" }, _Grid.Columns.Cast<DataGridViewColumn>().Select(_C => _C.HeaderText));
                        // Rows are sorted by code, although 5001 was inserted first.
                        Assert.Equal(new[] { "1001", "5001" }, _Grid.Rows.Cast<DataGridViewRow>().Select(_R => _R.Cells[0].FormattedValue.ToString()));
                        // Kind 1 shows as Asset in the last column.
                        Assert.Equal("Asset", _Grid.Rows[0].Cells[4].FormattedValue);

                        Ui.Click(_Listing, "加入");
                        // After the save the listing refreshes. The new 4001 sits between the two
                        // older codes, with its type name and the kind Income.
                        Assert.Equal(new[] { "1001", "4001", "5001" }, Grid(_Listing).Rows.Cast<DataGridViewRow>().Select(_R => _R.Cells[0].FormattedValue.ToString()));
                        Assert.Equal("捐款收入", Grid(_Listing).Rows[1].Cells[3].FormattedValue);
                        Assert.Equal("Income", Grid(_Listing).Rows[1].Cells[4].FormattedValue);
                        _Listing.Close();
                    },
                    _Edit =>
                    {
                        Assert.Equal("會計科目", _Edit.Text);
                        Fill(_Edit, "4001", "捐款", "Donation", ChartOfAccountKind.Income);
                        // Picks the type entry created above by its id.
                        Ui.All(_Edit).OfType<ListingCommand>().First().SetValue(_Type);
                        Ui.Click(_Edit, "儲存");
                    });
                // Saving raised no message.
                Assert.Empty(Ui.Messages);
            }
        }

        [Fact]
        public void EditorValidatesThenInsertsOrUpdates()
        {
            TestDb.Create();
            TestDb.ClearBooks();
            ChartOfAccountEdit _Edit = new ChartOfAccountEdit();
            Ui.Run(() =>
            {
                // Validation stops at the first empty field, in the order code, name, other name,
                // then kind, with one message per call.
                Assert.False(_Edit.IsValid());
                Fill(_Edit, "1001", "", "", null);
                Assert.False(_Edit.IsValid());
                Fill(_Edit, "1001", "銀行", "", null);
                Assert.False(_Edit.IsValid());
                Fill(_Edit, "1001", "銀行", "Bank", null);
                Assert.False(_Edit.IsValid());
            });
            Assert.Equal(new[] { "請輸入編號！", "請輸入名稱！", "請輸入其他名稱！", "請選擇類別！" }, Ui.Messages);

            Fill(_Edit, "1001", "銀行", "Bank", ChartOfAccountKind.Asset);
            Assert.True(_Edit.IsValid());
            long _NewID = -1;
            // A new record is inserted, and its id comes back through the ref argument.
            Assert.True(_Edit.SaveData(ref _NewID));
            DataRow _Row = Common.DBController.Fill("select * from ChartOfAccount").Rows.Cast<DataRow>().Single();
            Assert.Equal(_NewID, _Row["_auto_id"]);
            // No type was chosen, so coa_type_auto_id is stored as -1.
            Assert.Equal(-1L, _Row["coa_type_auto_id"]);

            // A loaded row is updated in place, and its kind cannot change.
            ChartOfAccountEdit _Update = new ChartOfAccountEdit();
            // LoadData switches the form to editing this row. The kind is locked, and saving
            // updates the same row instead of inserting a new one.
            _Update.LoadData(_Row);
            Assert.False(Ui.Find<ComboBox>(_Update, "aKind").Enabled);
            Assert.Equal((int)ChartOfAccountKind.Asset, Ui.Find<ComboBox>(_Update, "aKind").SelectedValue);
            Ui.Find<TextBox>(_Update, "aName").Text = "現金";
            long _SameID = -1;
            Assert.True(_Update.SaveData(ref _SameID));
            // There is still one row, now renamed.
            Assert.Equal("現金", Common.DBController.Fill("select coa_name from ChartOfAccount").Rows.Cast<DataRow>().Single()[0]);
        }

        [Fact]
        public void DeleteAsksThenRefusesAnAccountInUse()
        {
            TestDb.Create();
            TestDb.ClearBooks();
            TestDb.LoginAdmin();
            long _Used = TestDb.Insert("ChartOfAccount", new { coa_code = "4001", coa_name = "捐款", coa_othername = "Donation", coa_kind = 4 });
            TestDb.Insert("ChartOfAccount", new { coa_code = "4002", coa_name = "利息", coa_othername = "Interest", coa_kind = 4 });
            // A donation that points at 4001 puts that account in use.
            TestDb.Insert("Donation", new { don_code = "1", don_coa_auto_id = _Used });

            Func<int> _Count = () => Common.DBController.ExecuteScalar<int>("select count(*) from ChartOfAccount");
            Ui.Run(() => ChartOfAccountEdit.OnShowListing("會計科目", -1),
                _Listing =>
                {
                    Select(_Listing, "4001");
                    // Deleting 4001 asks first and then refuses because of the donation.
                    Ui.Click(_Listing, "刪除");
                    Assert.Equal(new[] { "是否刪除這筆記錄？", "這筆記錄已被使用，不能刪除！" }, Ui.Messages);
                    Ui.MessageAnswer = DialogResult.No;
                    Select(_Listing, "4002");
                    // Answering No keeps both accounts.
                    Ui.Click(_Listing, "刪除");
                    Assert.Equal(2, _Count());
                    Ui.MessageAnswer = DialogResult.Yes;
                    // Answering Yes removes 4002, which is still the current row, and leaves 4001
                    // in the grid.
                    Ui.Click(_Listing, "刪除");
                    Assert.Equal(new[] { "4001" }, Grid(_Listing).Rows.Cast<DataGridViewRow>().Select(_R => _R.Cells[0].FormattedValue.ToString()));
                    _Listing.Close();
                });
            Assert.Equal(1, _Count());
        }

        [Fact]
        public void ListingCommandAddsAndRefusesToDeleteAnEntryInUse()
        {
            TestDb.Create();
            TestDb.ClearBooks();
            ChartOfAccountEdit _Edit = new ChartOfAccountEdit();
            // The type picker inside a new edit form, driven by its aAdd and aDelete buttons.
            ListingCommand _Types = Ui.All(_Edit).OfType<ListingCommand>().First();
            Func<string, Button> _Button = _Name => Ui.Find<Button>(_Types, _Name);

            // Adding opens an input form. Its name box and OK button create a COAType listing
            // entry, which becomes the command's value.
            Ui.Run(() => _Button("aAdd").PerformClick(), _Input =>
            {
                Ui.Find<TextBox>(_Input, "aName").Text = "一般";
                Ui.Click(_Input, "確定");
            });
            // GetValue returns the chosen entry's id, or the given -1 once no entry is chosen.
            long _Type = _Types.GetValue(-1);
            Assert.Equal("一般", Common.DBController.Fill("select lst_name from Listings where lst_type = " + (int)ListingType.COAType).Rows[0][0]);

            // An account that uses the type makes the delete refuse.
            TestDb.Insert("ChartOfAccount", new { coa_code = "1", coa_type_auto_id = _Type });
            Ui.Run(() => _Button("aDelete").PerformClick());
            Assert.Equal(new[] { "「一般」已被使用，不能刪除！" }, Ui.Messages);

            // With no account left, the delete asks, removes the entry, and leaves the command
            // with no value.
            Common.DBController.ExecuteQuery("delete from ChartOfAccount");
            Ui.Run(() => _Button("aDelete").PerformClick());
            Assert.Equal(new[] { "是否刪除「一般」？" }, Ui.Messages);
            Assert.Equal(0, Common.DBController.ExecuteScalar<int>("select count(*) from Listings"));
            Assert.Equal(-1, _Types.GetValue(-1));
        }
    }
}
