using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using SeasonWorkshopCore.Database;

namespace rental.Report.Donation
{
    /// <summary>
    /// One donation receipt on one page: the receipt settings of 其他設定 as its heading, then the
    /// donation's lines. It previews and prints as the table reports do; printing it to a printer
    /// stamps the donation's print count and time.
    /// </summary>
    public class DonationReceipt : BaseGround.Report.TableReport
    {
        private readonly long _DonationAutoID;

        /// <summary>
        /// The heading lines, then the receipt's own lines, as printed.
        /// </summary>
        public List<string> HeaderLines = new List<string>();
        public List<string> ReceiptLines = new List<string>();

        private DonationReceipt(long pDonationAutoID, DataRow pRow, string pTitle) : base(pTitle, "")
        {
            _DonationAutoID = pDonationAutoID;
            DocumentName = "收據 " + pRow["don_code"];
            foreach (string _Key in new[] { "rece_comp1", "rece_comp2", "rece_address1", "rece_address2" })
            {
                string _Value = Common.GetSetting(_Key, "");
                if (!string.IsNullOrEmpty(_Value)) HeaderLines.Add(_Value);
            }
            List<string> _Contact = new List<string>();
            if (!string.IsNullOrEmpty(Common.GetSetting("rece_tel", ""))) _Contact.Add("電話: " + Common.GetSetting("rece_tel", ""));
            if (!string.IsNullOrEmpty(Common.GetSetting("rece_fax", ""))) _Contact.Add("傳真: " + Common.GetSetting("rece_fax", ""));
            if (!string.IsNullOrEmpty(Common.GetSetting("rece_email", ""))) _Contact.Add("電郵: " + Common.GetSetting("rece_email", ""));
            if (_Contact.Count > 0) HeaderLines.Add(string.Join("  ", _Contact));

            ReceiptLines.Add("收據編號: " + pRow["don_code"]);
            ReceiptLines.Add("日期: " + (pRow.IsNull("don_date") ? "" : Convert.ToDateTime(pRow["don_date"]).ToString("yyyy/MM/dd")));
            ReceiptLines.Add("會員: " + pRow["cus_code"] + " " + pRow["cus_name"]);
            ReceiptLines.Add("收據抬頭: " + pRow["don_name"]);
            ReceiptLines.Add("項目: " + pRow["coa_name"]);
            ReceiptLines.Add("金額: " + Convert.ToDecimal(pRow.IsNull("don_amount") ? 0m : pRow["don_amount"]).ToString("n2"));
            ReceiptLines.Add("捐款方法: " + pRow["method_name"]);
            string _Footer = Common.GetSetting("rece_footer", "");
            if (!string.IsNullOrEmpty(_Footer)) ReceiptLines.Add(_Footer);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            float _Y = e.MarginBounds.Top;
            StringFormat _Center = new StringFormat { Alignment = StringAlignment.Center };
            using (Font _Heading = Common.GetFont(14f, FontStyle.Bold))
            using (Font _Title = Common.GetFont(18f, FontStyle.Bold))
            using (Font _Text = Common.GetFont(12f, FontStyle.Regular))
            {
                foreach (string _Line in HeaderLines)
                {
                    SizeF _Size = e.Graphics.MeasureString(_Line, _Heading, e.MarginBounds.Width);
                    e.Graphics.DrawString(_Line, _Heading, Brushes.Black, new RectangleF(e.MarginBounds.Left, _Y, e.MarginBounds.Width, _Size.Height), _Center);
                    _Y += _Size.Height + 4;
                }
                _Y += 10;
                SizeF _TitleSize = e.Graphics.MeasureString("收據", _Title, e.MarginBounds.Width);
                e.Graphics.DrawString("收據", _Title, Brushes.Black, new RectangleF(e.MarginBounds.Left, _Y, e.MarginBounds.Width, _TitleSize.Height), _Center);
                _Y += _TitleSize.Height + 20;
                foreach (string _Line in ReceiptLines)
                {
                    e.Graphics.DrawString(_Line, _Text, Brushes.Black, e.MarginBounds.Left, _Y);
                    _Y += _Text.GetHeight(e.Graphics) + 8;
                }
            }
            e.HasMorePages = false;
        }

        protected override void OnEndPrint(PrintEventArgs e)
        {
            base.OnEndPrint(e);
            // Mono gives every print the default action (PrintToFile), so only a preview is left out.
            if (e.PrintAction == PrintAction.PrintToPreview || e.Cancel) return;
            var _CI = new CommandInfo("update [Donation] set don_print_count = isnull(don_print_count, 0) + 1, don_print_datetime = @1 where _auto_id = @0", SeasonWorkshopCore.Database.CommandType.Text, false);
            _CI.AddParameter("@0", DbType.Int64, _DonationAutoID);
            _CI.AddParameter("@1", DbType.DateTime, Common.DBController.GetSystemDateTime());
            Common.DBController.Execute(_CI);
        }

        /// <summary>
        /// The receipt goes to the general printer of this machine.
        /// </summary>
        public override void PrintToPrinter()
        {
            SetPrinter("generalprinter");
            // A printer this machine cannot reach leaves the default printer.
            if (!PrinterSettings.IsValid) PrinterSettings.PrinterName = new PrinterSettings().PrinterName;
            try
            {
                Print();
            }
            catch (Exception ex)
            {
                Common.ShowMessage("列印發生錯誤！" + ex.Message, SeasonWorkshopCore.General.Message.MessageType.Error);
            }
        }

        /// <summary>
        /// Shows the receipt in a preview (from which it prints), or prints it to the general
        /// printer of this machine.
        /// </summary>
        public static void PrintReport(long pDonationAutoID, string pTitle, bool pPreview)
        {
            var _Query = new CommandInfo(@"select Donation.*, Method.lst_name as method_name, Customer.cus_code, Customer.cus_name, ChartOfAccount.coa_name
                                                                    from Donation
                                                                    left join Listings Method on Method._auto_id = Donation.don_method_auto_id
                                                                    left join Customer on Customer._auto_id = Donation.don_cus_auto_id
                                                                    left join ChartOfAccount on ChartOfAccount._auto_id = Donation.don_coa_auto_id
                                                                    where Donation._auto_id = @0", SeasonWorkshopCore.Database.CommandType.Query, false);
            _Query.AddParameter("@0", DbType.Int64, pDonationAutoID);
            if (!Common.DBController.Execute(_Query) || _Query.ResultDataTable.Rows.Count == 0) return;
            DataTable _DT = _Query.ResultDataTable;
            using (DonationReceipt _Receipt = new DonationReceipt(pDonationAutoID, _DT.Rows[0], pTitle))
            {
                _Receipt.Show(pPreview);
            }
        }
    }
}
