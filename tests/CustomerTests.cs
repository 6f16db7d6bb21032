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
            DataGridView _Grid = Ui.All(pEdit).OfType<DataGridView>().ElementAt(pRow < 0 ? 1 : 0);
            _Grid.CurrentCell = _Grid.Rows[Math.Max(pRow, 0)].Cells[pColumn];
            _Grid.BeginEdit(true);
            ComboBox _Combo = _Grid.EditingControl as ComboBox;
            if (_Combo != null) _Combo.SelectedValue = pValue;
            else _Grid.EditingControl.Text = pValue.ToString();
            _Grid.NotifyCurrentCellDirty(true);
            _Grid.EndEdit();
            Application.DoEvents();
        }

        private static void ClickCell(DataGridView pGrid, int pRow, string pColumn)
        {
            pGrid.CurrentCell = pGrid.Rows[pRow].Cells[pColumn];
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
                Ui.Run(() => Ui.Click(_Menu, "會員資料"),
                    _Listing =>
                    {
                        Assert.Equal("會員資料", _Listing.Text);
                        Ui.Click(_Listing, "加入");
                        Assert.Equal(new[] { "CH00001", "CH00099" }, Grid(_Listing).Rows.Cast<DataGridViewRow>().Select(_R => _R.Cells[0].FormattedValue.ToString()));
                        Assert.Equal("2345", Grid(_Listing).Rows[0].Cells[4].FormattedValue);
                        Ui.Click(_Listing, "更改");
                        _Listing.Close();
                    },
                    _Edit =>
                    {
                        Assert.Equal("CH00001", Ui.Find<TextBox>(_Edit, "aCode").Text);
                        Ui.Click(_Edit, "儲存");
                        Assert.Equal(new[] { "請輸入姓名！" }, Ui.Messages);
                        Ui.Find<TextBox>(_Edit, "aName").Text = "李小明";
                        Ui.Find<TextBox>(_Edit, "aTel1").Text = "1234";
                        Ui.Find<TextBox>(_Edit, "aTel2").Text = "2345";
                        CustomerMembershipItem _Item = Ui.All(_Edit).OfType<CustomerMembershipItem>().First(_I => _I.Caption == "泰山之友");
                        _Item.Checked = true;
                        _Item.Code = "T-1";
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
                        Assert.Equal(new[] { true, false }, _Items.Select(_I => _I.Checked));
                        Assert.Equal("T-1", _Items[0].Code);
                        DataGridView _Grid = Grid(_Edit);
                        Assert.Equal(new[] { "2023/05/06", "內科", "瑪麗醫院" }, new[] { "doe_startdate", "doe_sick_auto_id", "doe_hos_auto_id" }.Select(_C => _Grid.Rows[0].Cells[_C].FormattedValue.ToString()));
                        Assert.Equal("第二", _Grid.Rows[1].Cells["doe_remark"].FormattedValue);
                        ClickCell(_Grid, 0, "delete");
                        Assert.Equal("是否確定刪除？", Ui.Messages.Last());
                        Ui.Click(_Edit, "儲存");
                    });
            }
            DataTable _Donees = Common.DBController.Fill("select * from Donee order by doe_index");
            Assert.Equal(new object[] { "第二", 1 }, new object[] { _Donees.Rows.Cast<DataRow>().Single()["doe_remark"], Convert.ToInt32(_Donees.Rows[0]["doe_index"]) });
            Assert.Equal("00002", Common.GetCustomerCode(true, false));
        }
    }
}
