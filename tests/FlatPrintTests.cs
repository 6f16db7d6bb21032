using System;
using System.Data;
using System.Drawing.Printing;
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
        public static XtraReport Shown(Form pViewer, out int pPages)
        {
            XtraReport _Report = (XtraReport)typeof(ReportViewer).GetField("_Report", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pViewer);
            pPages = Ui.All(pViewer).OfType<PictureBox>().Count();
            return _Report;
        }

        [Fact]
        public void DebitNoteTakesUnpaidChargesAndReceiptThePaidInTheRange()
        {
            TestDb.Create();
            Common.SetSetting("comp_name", "好房產");
            Common.SetSetting("comp_dn_footer", "請於月底前付款");
            Common.SetSetting("comp_rec_footer", "多謝惠顧");
            long _Tenant = Master.DB.Helper.AddCustomer("陳大文", "", "", "", "", "", "");
            long _Flat = TestDb.Insert("Flat", new { flat_code = "A101", flat_cus_auto_id = _Tenant });
            long _Fee = TestDb.Insert("Account", new { acc_name = "管理費", acc_grp_auto_id = 1L });
            long _Paid = TestDb.Insert("Invoice", new { inv_flat_auto_id = _Flat, inv_bank_auto_id = 1L, inv_paydate = new DateTime(2024, 3, 31) });
            long _Early = TestDb.Insert("Invoice", new { inv_flat_auto_id = _Flat, inv_bank_auto_id = 1L, inv_paydate = new DateTime(2024, 2, 29) });
            Action<string, int, long, long> _Charge = (pDate, pAmount, pInvoice, pFlat) => TestDb.Insert("FlatExpense", new { exp_flat_auto_id = pFlat, exp_acc_auto_id = _Fee, exp_date = DateTime.Parse(pDate), exp_amount = (decimal)pAmount, exp_inv_auto_id = pInvoice, exp_remark = "" });
            _Charge("2024-03-01", 100, -1, _Flat);
            _Charge("2024-03-31", 200, -1, _Flat);
            _Charge("2024-04-01", 400, -1, _Flat);
            _Charge("2024-03-15", 800, -1, _Flat + 1);
            _Charge("2024-01-01", 1600, _Paid, _Flat);
            _Charge("2024-03-10", 3200, _Early, _Flat);

            int _Pages;
            Ui.Run(() => DebitNote.PrintReportByFlat(_Flat, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), "Debit Note", "", null, true), _Viewer =>
            {
                XtraReport _Report = Shown(_Viewer, out _Pages);
                Assert.Equal(1, _Pages);
                Assert.Equal(new[] { 100m, 200m }, _Report.GetRows().Cast<DataRowView>().Select(_R => (decimal)_R["exp_amount"]));
                Assert.Equal(new[] { "好房產", "Debit Note", "物業號: A101", "租客: 陳大文" }, _Report.HeaderLines.Where(_L => _L.Contains("A101") || _L.Contains("陳") || _L.Contains("房") || _L == "Debit Note"));
                Assert.Equal(new[] { "總計: 300.00", "請於月底前付款" }, _Report.FooterLines);
                _Viewer.Close();
            });
            Ui.Run(() => Receipt.PrintReportByFlat(_Flat, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), "收據", "三月", null, true), _Viewer =>
            {
                XtraReport _Report = Shown(_Viewer, out _Pages);
                Assert.Equal(new[] { 1600m }, _Report.GetRows().Cast<DataRowView>().Select(_R => (decimal)_R["exp_amount"]));
                Assert.Contains("三月", _Report.HeaderLines);
                Assert.Equal(new[] { "總計: 1,600.00", "多謝惠顧" }, _Report.FooterLines);
                _Viewer.Close();
            });
        }
    }
}
