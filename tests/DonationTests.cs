using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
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
            string _File = Path.Combine(Path.GetTempPath(), "rental-tests", Guid.NewGuid().ToString("N") + ".xlsx");
            Directory.CreateDirectory(Path.GetDirectoryName(_File));
            using (XLWorkbook _Book = new XLWorkbook())
            {
                IXLWorksheet _Sheet = _Book.AddWorksheet("Sheet1");
                for (int r = 0; r < pRows.Length; r++)
                {
                    foreach (var _Cell in pRows[r]) _Sheet.Cell(_Cell.Column + (r + 1)).Value = _Cell.Value;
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
            Ui.Find<TextBox>(pImport, "aFile").Text = pFile;
            Ui.Click(pImport, "讀取");
            Ui.Click(pImport, "匯入");
            DataTable _Rows = ((DataView)Ui.Find<DevExpress.XtraGrid.GridControl>(pImport, "DevGrid").DataSource).Table;
            pImport.Close();
            return _Rows.Rows.Cast<DataRow>().Select(_R => _R["status"] + " " + _R["error"]).ToArray();
        }

        [Fact]
        public void MemberImportAddsMembersAndMovesTheMemberNumberOn()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            string _File = Sheet(
                new[] { ("A", (object)"會員編號"), ("G", "中文名稱") },
                new[] { ("A", (object)"CH00007"), ("G", "陳大文"), ("N", "Chan Tai Man"), ("BA", "M"), ("BF", new DateTime(1980, 5, 6)), ("AS", "tm@example.com"), ("K", "九龍"), ("L", "旺角") },
                new[] { ("G", (object)"無編號") });
            string[] _Result = null;
            Ui.Run(() => new ImportDonationAllForm { Text = "匯入會員" }.ShowDialog(), _Import => _Result = Import(_Import, _File));

            Assert.Equal(new[] { "成功 成功匯入。", "失敗 沒有會員編號，未能匯入。" }, _Result);
            DataRow _Member = Common.DBController.Fill("select * from Customer").Rows.Cast<DataRow>().Single();
            Assert.Equal("陳大文", _Member["cus_name"]);
            Assert.Equal(1, Convert.ToInt32(_Member["cus_gender"]));
            Assert.Equal(new DateTime(1980, 5, 6), Convert.ToDateTime(_Member["cus_dob"]));
            Assert.Equal("00008", Common.GetCustomerCode(true, true));
        }

        [Fact]
        public void GetDateTimeReadsDateTextOrGivesNull()
        {
            Assert.Equal(new DateTime(2024, 1, 31), ImportDonationForm.GetDateTime("2024/01/31"));
            Assert.Equal(new DateTime(2024, 1, 31), ImportDonationForm.GetDateTime(" 31/1/2024 "));
            Assert.Equal(new DateTime(2024, 1, 31), ImportDonationForm.GetDateTime("20240131"));
            Assert.Equal(new DateTime(2024, 1, 31, 0, 0, 0), ImportDonationForm.GetDateTime(new DateTime(2024, 1, 31).ToString()));
            Assert.Null(ImportDonationForm.GetDateTime(""));
            Assert.Null(ImportDonationForm.GetDateTime("abc"));
        }
    }
}
