/*
 * Imports flats and charging rules through the listing's import buttons, feeding the import dialog
 * with CSV and xlsx files written to the temp folder. Afterwards the tests check the error message
 * for each row and the rows that reached the tables. FlatListing supplies setup, seeded ids and
 * listing helpers. Import returns a handler for the dialog that stores the grid's error column in
 * the static Errors field, and the listing lambda reads that field once its click returns.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using rental.Master.DB;
using Xunit;

namespace rental.Tests
{
    public class FlatImportTests
    {
        /// <summary>
        /// Loads the file into the open import dialog, imports it and gives each row's message.
        /// </summary>
        private static Action<Form> Import(string pFile, bool pExcel = false)
        {
            return _Form =>
            {
                ImportForm _Import = (ImportForm)_Form;
                // The flag picks the loader: LoadDataByExcel for xlsx and LoadDataByCSV otherwise.
                if (pExcel) _Import.LoadDataByExcel(pFile);
                else _Import.LoadDataByCSV(pFile);
                _Import.RefreshImportButton();
                Ui.Click(_Form, "匯入");
                // Reads the error column from the DevExpress grid's DataView. An empty string
                // marks a row that was imported, and a message marks one that was rejected.
                Errors = ((DataView)Ui.Find<DevExpress.XtraGrid.GridControl>(_Form, "DevGrid").DataSource).Cast<DataRowView>().Select(_R => _R["error"].ToString()).ToArray();
                _Form.Close();
            };
        }

        /// <summary>
        /// Static so that the dialog handler and the listing lambda share it. Each import
        /// overwrites it.
        /// </summary>
        private static string[] Errors;

        private static string Csv(params string[] pLines)
        {
            // A new Guid name each call keeps test files from clashing in the temp folder.
            string _File = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(_File, pLines);
            return _File;
        }

        [Fact]
        public void FlatsAreImportedFromCsvAndXlsxWithTheirBuildingOwnerAndTenant()
        {
            FlatListing.Setup();
            FlatListing.Flat("A101");
            // A header row and three data rows. A101 already exists and should be rejected. B202
            // names an existing building and owner, and B201 names new ones.
            string _Csv = Csv("物業號,大廈,座,樓,室,租約號碼,業主,租客,電話,電郵,地址,租約開始,租約結束,租金,管理費",
                              "B201,新大廈,B,2,1,C-9,新業主,張三,2222,z@x.com,九龍,2024/01/01,2099/12/31,12000,800",
                              "A101,海景大廈,A,1,1,,,,,,,,,,",
                              "B202,海景大廈,B,2,2,,陳大文,,,,,,,,");
            // The sheet fills only some cells, at the CSV header's column positions: column 12 is
            // the start date and column 14 the rent. C301 names the building created by the CSV
            // import.
            string _Xlsx = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            using (var _Book = new ClosedXML.Excel.XLWorkbook())
            {
                var _Sheet = _Book.AddWorksheet("flats");
                _Sheet.Cell(1, 1).Value = "物業號";
                _Sheet.Cell(2, 1).Value = "C301";
                _Sheet.Cell(2, 2).Value = "新大廈";
                _Sheet.Cell(2, 12).Value = new DateTime(2024, 5, 1);
                _Sheet.Cell(2, 14).Value = 9000;
                _Book.SaveAs(_Xlsx);
            }

            // The handlers after the listing lambda serve, in order, the CSV dialog, the xlsx
            // dialog and the edit form opened by 更改.
            FlatListing.Run(_Listing =>
                {
                    Ui.Click(_Listing, "匯入");
                    Assert.Equal(new[] { "", "物業號已存在，未能匯入。", "" }, Errors);
                    Assert.Equal(new[] { "A101", "B201", "B202" }, FlatListing.Cells(_Listing, 0));
                    Ui.Click(_Listing, "匯入");
                    Assert.Equal(new[] { "" }, Errors);
                    FlatListing.Select(_Listing, "B201");
                    Ui.Click(_Listing, "更改");
                    _Listing.Close();
                },
                Import(_Csv), Import(_Xlsx, true),
                _Edit =>
                {
                    Assert.Equal("新大廈", Ui.Find<ComboBox>(_Edit, "aArea").Text);
                    Assert.Equal("新業主", Ui.Find<ComboBox>(_Edit, "aOwner").Text);
                    Assert.Equal("張三", Ui.Find<TextBox>(_Edit, "aCustomerName").Text);
                    _Edit.Close();
                });

            DataRow[] _Flats = Common.DBController.Fill("select Flat.*, blg_name, own_name, own_type, cus_name, cus_tel, cus_email, cus_address from Flat left join Building on Building._auto_id = flat_blg_auto_id left join Owner on Owner._auto_id = flat_own_auto_id left join Customer on Customer._auto_id = flat_cus_auto_id order by flat_code").Rows.Cast<DataRow>().ToArray();
            // Row 1 is B201. It got a new building and an owner of type 1, a tenant with contact
            // fields, end date, rent and fee, flat_type 1, enabled 1 and no base record (-1).
            Assert.Equal(new object[] { "B201", "新大廈", "新業主", 1, "張三", "2222", "z@x.com", "九龍", new DateTime(2099, 12, 31), 12000m, 800m, 1, 1, -1L },
                new[] { "flat_code", "blg_name", "own_name", "own_type", "cus_name", "cus_tel", "cus_email", "cus_address", "flat_enddate", "flat_rental_price", "flat_manage_price", "flat_type", "flat_enabled", "flat_base_auto_id" }.Select(_C => _Flats[1][_C]));
            // A building and an owner that exist are found by name; a row without a tenant has none.
            Assert.Equal(new object[] { FlatListing.Building, FlatListing.Owner, -1L, 0, DBNull.Value }, new[] { "flat_blg_auto_id", "flat_own_auto_id", "flat_cus_auto_id", "flat_autopay", "flat_startdate" }.Select(_C => _Flats[2][_C]));
            // C301 reuses the building id that B201 created rather than adding another, so only
            // two buildings exist.
            Assert.Equal(new object[] { "C301", _Flats[1]["flat_blg_auto_id"], new DateTime(2024, 5, 1), 9000m }, new[] { "flat_code", "flat_blg_auto_id", "flat_startdate", "flat_rental_price" }.Select(_C => _Flats[3][_C]));
            Assert.Equal(2, Common.DBController.ExecuteScalar<int>("select count(*) from Building"));
        }

        [Fact]
        public void RulesAreImportedForKnownFlatsAndAccounts()
        {
            FlatListing.Setup();
            long _Flat = FlatListing.Flat("A101");
            long _Fee = Master.DB.Helper.GetExpenseAutoIDByName("管理費");
            // 最後一日 becomes flr_day -1. X999 is not a flat and 水費 is not an item, so those two rows
            // are rejected.
            string _Csv = Csv("物業號,項目,名稱,金額,日,間隔,次數",
                              "A101,管理費,月費,800,最後一日,1,12",
                              "A101,管理費,季費,300,15,3,4",
                              "X999,管理費,月費,1,1,1,1",
                              "A101,水費,月費,1,1,1,1");
            FlatListing.Run(_Listing =>
                {
                    Ui.Click(_Listing, "匯入自動收費");
                    _Listing.Close();
                },
                Import(_Csv));
            Assert.Equal(new[] { "", "", "沒有此物業號，未能匯入。", "沒有此項目，未能匯入。" }, Errors);
            // Imported rules get flr_index from 0 in file order, and flr_enabled is 1.
            Assert.Equal(new[] { "0 月費 800 -1 1 12 1", "1 季費 300 15 3 4 1" },
                Common.DBController.Fill("select * from FlatRules order by flr_index").Rows.Cast<DataRow>().Select(_R => string.Join(" ",
                    new[] { "flr_index", "flr_displayname", "flr_amount", "flr_day", "flr_interval", "flr_repeat", "flr_enabled" }.Select(_C => _R[_C]))));
            // The item name 管理費 resolves to the account id of that name for every imported rule.
            Assert.All(Common.DBController.Fill("select * from FlatRules").Rows.Cast<DataRow>(), _R => Assert.Equal(new object[] { _Flat, _Fee }, new[] { _R["flr_flat_auto_id"], _R["flr_acc_auto_id"] }));
        }
    }
}
