/*
 * Prints a debit note, a receipt and the expiry list from the flat listing, then inspects the
 * report each viewer shows. Range returns a handler that fills the date-range dialog and confirms
 * it. Shown counts the viewer's PictureBoxes as pages and reads the private _Report field by
 * reflection. The expiry test also saves a report design and sets a missing printer, and restores
 * the layout file and the printer registry value in finally.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using rental.Report;
using Xunit;

namespace rental.Tests
{
    public class FlatPrintTests
    {
        /// <summary>
        /// The report a viewer shows, and its number of pages.
        /// </summary>
        private static XtraReport Shown(Form pViewer, out int pPages)
        {
            // Pages are counted as PictureBox controls under the viewer.
            pPages = Ui.All(pViewer).OfType<PictureBox>().Count();
            return (XtraReport)typeof(ReportViewer).GetField("_Report", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pViewer);
        }

        private static Action<Form> Range(DateTime pStart, DateTime pEnd)
        {
            return _Form =>
            {
                Ui.Find<DateTimePicker>(_Form, "aStartDate").Value = pStart;
                Ui.Find<DateTimePicker>(_Form, "aEndDate").Value = pEnd;
                Ui.Click(_Form, "確定");
            };
        }

        [Fact]
        public void DebitNoteTakesUnpaidChargesAndReceiptThePaidInTheRange()
        {
            FlatListing.Setup();
            Common.SetSetting("comp_name", "好房產");
            Common.SetSetting("comp_dn_footer", "請於月底前付款");
            Common.SetSetting("comp_rec_footer", "多謝惠顧");
            long _Flat = FlatListing.Flat("A101");
            Common.DBController.ExecuteQuery("update Flat set flat_cus_auto_id = " + Master.DB.Helper.AddCustomer("李小明", "", "", "", "", "", ""));
            long _Fee = TestDb.Insert("Account", new { acc_name = "管理費", acc_grp_auto_id = 1L });
            long _Paid = TestDb.Insert("Invoice", new { inv_flat_auto_id = _Flat, inv_bank_auto_id = 1L, inv_paydate = new DateTime(2024, 3, 31) });
            long _Early = TestDb.Insert("Invoice", new { inv_flat_auto_id = _Flat, inv_bank_auto_id = 1L, inv_paydate = new DateTime(2024, 2, 29) });
            // Adds a charge on the fee account. An invoice id of -1 leaves the charge unpaid, and
            // a real invoice id ties it to that invoice's pay date.
            Action<string, int, long, long> _Charge = (pDate, pAmount, pInvoice, pFlat) => TestDb.Insert("FlatExpense", new { exp_flat_auto_id = pFlat, exp_acc_auto_id = _Fee, exp_date = DateTime.Parse(pDate), exp_amount = (decimal)pAmount, exp_inv_auto_id = pInvoice, exp_remark = "" });
            _Charge("2024-03-01", 100, -1, _Flat);
            _Charge("2024-03-31", 200, -1, _Flat);
            _Charge("2024-04-01", 400, -1, _Flat);
            // _Flat + 1 puts this charge on another flat, so the debit note for A101 must leave it
            // out.
            _Charge("2024-03-15", 800, -1, _Flat + 1);
            _Charge("2024-01-01", 1600, _Paid, _Flat);
            // The debit note takes unpaid charges dated in March (100 and 200), leaving out the
            // April 400 and the 800 on another flat. The receipt takes 1600, whose invoice was
            // paid on 2024/03/31 though the charge is dated January. It leaves out 3200, whose
            // invoice was paid in February.
            _Charge("2024-03-10", 3200, _Early, _Flat);

            int _Pages;
            FlatListing.Run(_Listing =>
                {
                    Ui.Click(_Listing, "Debit Note");
                    Ui.Click(_Listing, "收據");
                    Assert.Equal(new[] { "是否列印 Debit Note？", "是否列印收據？" }, Ui.Messages);
                    _Listing.Close();
                },
                Range(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)),
                _Viewer =>
                {
                    XtraReport _Report = Shown(_Viewer, out _Pages);
                    Assert.Equal(1, _Pages);
                    Assert.Equal(new[] { 100m, 200m }, _Report.GetRows().Cast<DataRowView>().Select(_R => (decimal)_R["exp_amount"]));
                    Assert.Equal(new[] { "好房產", "Debit Note", "物業號: A101", "租客: 李小明" }, _Report.HeaderLines.Where(_L => _L.Contains("A101") || _L.Contains("李") || _L.Contains("房") || _L == "Debit Note"));
                    // The total 300.00 is 100 plus 200, followed by the debit-note footer setting.
                    Assert.Equal(new[] { "總計: 300.00", "請於月底前付款" }, _Report.FooterLines);
                    _Viewer.Close();
                },
                Range(new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)),
                _Viewer =>
                {
                    XtraReport _Report = Shown(_Viewer, out _Pages);
                    Assert.Equal(new[] { 1600m }, _Report.GetRows().Cast<DataRowView>().Select(_R => (decimal)_R["exp_amount"]));
                    // The receipt total shows a thousands separator and uses the receipt footer
                    // instead.
                    Assert.Equal(new[] { "總計: 1,600.00", "多謝惠顧" }, _Report.FooterLines);
                    _Viewer.Close();
                });
        }

        [Fact]
        public void ExpiryListPreviewsOrPrintsAndFollowsTheDesignedLayout()
        {
            FlatListing.Setup();
            // Sixty flats are enough for the preview to run to two pages.
            for (int i = 1; i <= 60; i++) FlatListing.Flat("A" + i.ToString("000"));
            string _Layout = Path.Combine(Common.GetAppPath("report"), "FlatExpiryReport.layout");
            string _Printer = Common.GetRegisterValue("Printer", "reportprinter", "");
            // Deleting the layout file makes the first preview use the default layout. The later
            // check proves that saving the design writes the file.
            File.Delete(_Layout);
            // "Nowhere" is not installed, so 列印 ends in the message asserted below rather than a
            // print job.
            Common.SetRegisterValue("Printer", "reportprinter", "Nowhere");
            int _Pages;
            try
            {
                FlatListing.Run(_Listing =>
                    {
                        Ui.Click(_Listing, "預覽");
                        Ui.Click(_Listing, "列印");
                        Assert.Equal(new[] { "Printer 'Nowhere' is not installed." }, Ui.Messages);
                        Ui.Click(_Listing, "設計");
                        Ui.Click(_Listing, "預覽");
                        _Listing.Close();
                    },
                    _Viewer =>
                    {
                        FlatExpiryReport _Report = (FlatExpiryReport)Shown(_Viewer, out _Pages);
                        Assert.Equal(2, _Pages);
                        Assert.Equal("物業資料", _Report.Title);
                        DataRow _Row = _Report.aMainDataSet.Tables[0].Rows[0];
                        // The first row carries the seeded building, code, block, floor and
                        // number, the start 2024/01/01, an end 30 days from today, 30 days and the
                        // owner.
                        Assert.Equal(new object[] { "海景大廈", "A001", "A", "2", "1", new DateTime(2024, 1, 1), DateTime.Today.AddDays(30), 30, "陳大文" },
                            new[] { "blg_name", "flat_code", "flat_block", "flat_floor", "flat_number", "start_date", "end_date", "days", "own_name" }.Select(_C => _Row[_C]));
                        _Viewer.Close();
                    },
                    _Design =>
                    {
                        DataTable _Columns = (DataTable)Ui.Find<DataGridView>(_Design, "aColumns").DataSource;
                        // Renames column 1 and hides row 9. The next preview reads these changes
                        // back from the saved layout as the caption 單位編號 and a hidden own_name
                        // column.
                        _Columns.Rows[1]["caption"] = "單位編號";
                        _Columns.Rows[9]["visible"] = false;
                        Ui.Click(_Design, "儲存");
                    },
                    _Viewer =>
                    {
                        XtraReport _Report = Shown(_Viewer, out _Pages);
                        Assert.Equal("單位編號", _Report.Columns[1].Caption);
                        Assert.False(_Report.Columns.Single(_C => _C.FieldName == "own_name").Visible);
                        _Viewer.Close();
                    });
                Assert.True(File.Exists(_Layout));
            }
            finally
            {
                File.Delete(_Layout);
                Common.SetRegisterValue("Printer", "reportprinter", _Printer);
            }
        }
    }
}
