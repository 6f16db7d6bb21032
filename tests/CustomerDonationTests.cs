/*
 * Drives the standing-donation setup through the forms against a fresh test database. One test
 * goes from the main menu through the listing, the editor and its pickers to create a setting,
 * checks its row, and deletes it. The other checks that a donation method still referenced by a
 * setting is refused on delete. The helpers find a listing's grid, press the add button inside a
 * named ListingCommand, and fill and confirm a name dialog, which keeps the handlers passed to
 * Ui.Run short.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using memdb.controls;
using rental.Master.Donation;
using Xunit;

namespace rental.Tests
{
    public class CustomerDonationTests
    {
        private static DataGridView Grid(Form pListing)
        {
            return Ui.All(pListing).OfType<DataGridView>().First();
        }

        private static void Add(Form pEdit, string pCommand)
        {
            // Pressing aAdd inside the named ListingCommand opens that list's entry dialog, which
            // the matching handler below fills through Name.
            Ui.Find<Button>(Ui.Find<ListingCommand>(pEdit, pCommand), "aAdd").PerformClick();
        }

        private static void Name(Form pInput, string pName)
        {
            Ui.Find<TextBox>(pInput, "aName").Text = pName;
            Ui.Click(pInput, "確定");
        }

        [Fact]
        public void StandingDonationJobThroughTheMainMenu()
        {
            TestDb.Create();
            TestDb.ClearBooks();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            TestDb.Insert("Customer", new { cus_code = "CH00001", cus_name = "陳大文" });
            TestDb.Insert("ChartOfAccount", new { coa_code = "4001", coa_name = "捐款", coa_othername = "Donation", coa_kind = 4 });
            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                // The handlers after the click take the forms it opens in turn: the listing, the
                // editor opened by 加入, the member picker, the method and type entry dialogs, and
                // the item picker.
                Ui.Run(() => Ui.Click(_Menu, "會員捐款設定"),
                    _Listing =>
                    {
                        Ui.Click(_Listing, "加入");
                        DataGridViewRow _Row = Grid(_Listing).Rows.Cast<DataGridViewRow>().Single();
                        // The single saved setting's eight formatted cells are compared in column
                        // order, with one column left empty.
                        Assert.Equal(new[] { "CH00001", "陳大文", "現金", "月捐", "", "捐款", "200.00", "0.00" }, _Row.Cells.Cast<DataGridViewCell>().Select(_C => _C.FormattedValue.ToString()));
                        Grid(_Listing).CurrentCell = _Row.Cells[0];
                        // The grid is empty after this delete, yet the final assertion still reads
                        // 200 from Customer, so the online amount is kept on the customer row.
                        Ui.Click(_Listing, "刪除");
                        Assert.Empty(Grid(_Listing).Rows);
                        _Listing.Close();
                    },
                    _Edit =>
                    {
                        Ui.Click(_Edit, "儲存");
                        // Saving before a member is picked is refused with exactly one message.
                        Assert.Equal(new[] { "請選擇會員！" }, Ui.Messages);
                        Ui.Click(_Edit, "搜尋會員");
                        Add(_Edit, "aMethod");
                        Add(_Edit, "aType");
                        Ui.Click(_Edit, "搜尋項目");
                        Ui.Find<TextBox>(_Edit, "aOnlineAmount").Text = "200";
                        Ui.Click(_Edit, "儲存");
                    },
                    _Members => Ui.Click(_Members, "選擇"),
                    _Method => Name(_Method, "現金"),
                    _Type => Name(_Type, "月捐"),
                    _Items => Ui.Click(_Items, "選擇"));
            }
            Assert.Equal(200m, Common.DBController.Fill("select cus_auto_online_amount from Customer").Rows[0][0]);
        }

        [Fact]
        public void AListingEntryAStandingDonationUsesCannotBeDeleted()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            long _Method = Master.DB.Helper.AddListing("現金", "現金", 0, (int)ListingType.DonationMethod);
            // Storing the new entry's id on a CustomerDonation row makes that method count as in
            // use.
            TestDb.Insert("CustomerDonation", new { cud_method_auto_id = _Method });
            // The donation editor's designer hides its lists, so the standing-donation editor's
            // list (with the same checks) is used.
            CustomerDonation _Edit = new CustomerDonation();
            Form _Form = new Form();
            _Form.Controls.Add(_Edit);
            _Form.Show();
            ListingCommand _Methods = Ui.Find<ListingCommand>(_Edit, "aMethod");
            // SetValue selects the entry so aDelete acts on it, and Ui.Run wraps the click so the
            // refusal shows up in Ui.Messages.
            _Methods.SetValue(_Method);
            Ui.Run(() => Ui.Find<Button>(_Methods, "aDelete").PerformClick());
            Assert.Equal(new[] { "「現金」已被使用，不能刪除！" }, Ui.Messages);
            _Form.Close();
        }
    }
}
