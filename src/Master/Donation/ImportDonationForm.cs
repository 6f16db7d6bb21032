/*
 * Turns spreadsheet rows into donation records. InitGrid lays out one grid column per field, plus
 * status and error columns. ImportRow handles one row: it looks up the member and item codes,
 * parses the date and amount, and calls Helper.AddDonation. When a check fails, it returns false
 * with a message for the first problem found. ImportFinish resets the number sequence after the
 * import, and GetDateTime supplies the date parsing ImportRow needs.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using rental.Master.DB;

namespace rental.Master.Donation
{
    /// <summary>
    /// Imports donations from rows of number, date, member code, item code and amount. A row whose
    /// member or item is not found is reported and skipped.
    /// </summary>
    public class ImportDonationForm : ImportForm
    {
        public ImportDonationForm()
        {
            UseSpreadsheet = true;
        }

        public override void InitGrid()
        {
            aMainGrid.StartAddColumn();
            aMainGrid.AddColumn("", "fld_index", 50, typeof(string), DataGridViewContentAlignment.MiddleCenter);
            aMainGrid.AddColumn("捐款編號", "code", 120, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("日期", "date", 120, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("統一編號", "customer", 120, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("項目編號", "coa", 120, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("金額", "amount", 100, null, DataGridViewContentAlignment.MiddleRight);
            aMainGrid.AddColumn("匯入狀態", "status", 100, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("錯誤", "error", 220, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.EndAddColumn();
            ConvertToDevGrid();
        }

        /// <summary>
        /// All lookups and the date parse run up front, but failures are reported in a fixed order:
        /// code, member, item, date, amount. For example, a row with an empty code and an unknown
        /// member reports only the missing code.
        /// </summary>
        protected override bool ImportRow(object pRow, DataRow pDataRow, ref string pMessage)
        {
            // Codes are trimmed before lookup. A result of zero or below counts as not found in
            // the checks below.
            long _CustomerAutoID = Helper.GetCustomerAutoIDByCode(pDataRow["customer"].ToString().Trim());
            long _COAAutoID = Helper.GetCOAAutoIDByCode(pDataRow["coa"].ToString().Trim());
            DateTime? _Date = GetDateTime(pDataRow["date"].ToString());
            decimal _Amount;
            if (string.IsNullOrEmpty(pDataRow["code"].ToString().Trim()))
            {
                pMessage = "沒有捐款編號，未能匯入。";
                return false;
            }
            if (_CustomerAutoID <= 0)
            {
                pMessage = "找不到會員資料，未能匯入。";
                return false;
            }
            if (_COAAutoID <= 0)
            {
                pMessage = "找不到收款項目，未能匯入。";
                return false;
            }
            if (!_Date.HasValue)
            {
                pMessage = "日期不正確，未能匯入。";
                return false;
            }
            // NumberStyles.Number allows thousands separators, a decimal point and a sign under
            // the current culture. Under a culture using comma grouping, "1,200.50" reads as
            // 1200.50, while text with a currency symbol is rejected.
            if (!decimal.TryParse(pDataRow["amount"].ToString(), NumberStyles.Number, CultureInfo.CurrentCulture, out _Amount))
            {
                pMessage = "金額不正確，未能匯入。";
                return false;
            }
            // Passes both the item ID and its trimmed code, plus the time from
            // Common.DBController.GetSystemDateTime. A returned value of zero or below is treated
            // as a failed insert.
            if (Helper.AddDonation(pDataRow["code"].ToString().Trim(), _Date.Value, _CustomerAutoID, _COAAutoID, pDataRow["coa"].ToString().Trim(), _Amount, Common.DBController.GetSystemDateTime()) <= 0)
            {
                pMessage = "匯入發生錯誤！";
                return false;
            }
            pMessage = "成功匯入。";
            return true;
        }

        /// <summary>
        /// The next donation number follows the highest number now stored.
        /// </summary>
        public override void ImportFinish()
        {
            Helper.ResetInvoiceNo();
        }

        /// <summary>
        /// The date in a cell's text (yyyy/MM/dd, yyyy-MM-dd, d/M/yyyy, yyyyMMdd or as this
        /// machine writes dates), or null when it is no date.
        /// </summary>
        public static DateTime? GetDateTime(string pText)
        {
            DateTime _Date;
            // Null becomes empty text, which fails both parses and yields null.
            string _Text = (pText ?? "").Trim();
            // The fixed formats are tried first with the invariant culture, so slash dates in
            // d/M/yyyy order read day first whatever the machine's settings. Single-digit day and
            // month parts are accepted, while yyyyMMdd needs exactly eight digits. Only text
            // matching none of them falls back to the current culture's rules.
            if (DateTime.TryParseExact(_Text, new[] { "yyyy/M/d", "yyyy-M-d", "d/M/yyyy", "yyyyMMdd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out _Date)
                || DateTime.TryParse(_Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out _Date))
            {
                return _Date;
            }
            return null;
        }
    }
}
