using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;
using SeasonWorkshopCore.Database;

namespace rental.Report
{
    /// <summary>
    /// A flat's debit note: its charges not yet paid through an invoice, dated in the range.
    /// </summary>
    public class DebitNote : XtraReport
    {
        public static void PrintReportByFlat(long pFlatAutoID, DateTime pStartDate, DateTime pEndDate, string pTitle, string pSubTitle, IWin32Window pOwner, bool pPreview)
        {
            DataTable lRows = GetRows(@"select exp_date as row_date, acc_name, exp_remark, exp_amount from FlatExpense
                                        left join Account on Account._auto_id = FlatExpense.exp_acc_auto_id
                                        where exp_flat_auto_id = @0 and exp_inv_auto_id <= -1 and exp_date >= @1 and exp_date < @2
                                        order by exp_date", pFlatAutoID, pStartDate, pEndDate);
            PrintFlatReport(new DebitNote(), pFlatAutoID, pStartDate, pEndDate, pTitle, pSubTitle, pOwner, pPreview, lRows, "日期",
                            Common.GetSetting("comp_dn_details", ""), Common.GetSetting("comp_dn_footer", ""));
        }

        /// <summary>
        /// The rows of one flat in the range: both ends count.
        /// </summary>
        internal static DataTable GetRows(string pSql, long pFlatAutoID, DateTime pStartDate, DateTime pEndDate)
        {
            CommandInfo lInfo = new CommandInfo(pSql, SeasonWorkshopCore.Database.CommandType.Query, false);
            lInfo.AddParameter("@0", DbType.Int64, pFlatAutoID);
            lInfo.AddParameter("@1", DbType.DateTime, pStartDate.Date);
            lInfo.AddParameter("@2", DbType.DateTime, pEndDate.Date.AddDays(1));
            Common.DBController.Execute(lInfo);
            return lInfo.ResultDataTable;
        }

        /// <summary>
        /// Lays out the company header, the flat and its tenant, the rows with their total and
        /// the footer texts, then previews or prints on the report printer.
        /// </summary>
        internal static void PrintFlatReport(XtraReport pReport, long pFlatAutoID, DateTime pStartDate, DateTime pEndDate, string pTitle, string pSubTitle, IWin32Window pOwner, bool pPreview, DataTable pRows, string pDateCaption, params string[] pFooters)
        {
            DataTable lFlat = GetRows(@"select flat_code, cus_name from Flat
                                        left join Customer on Customer._auto_id = Flat.flat_cus_auto_id
                                        where Flat._auto_id = @0", pFlatAutoID, pStartDate, pEndDate);
            pReport.Name = pTitle;
            pReport.PrinterName = Common.GetRegisterValue("Printer", "reportprinter", "");
            pReport.HeaderLines.Add(Common.GetSetting("comp_name", "DEMO Company"));
            pReport.HeaderLines.Add(Common.GetSetting("comp_address", ""));
            pReport.HeaderLines.Add(string.Format("電話: {0}  傳真: {1}  電郵: {2}", Common.GetSetting("comp_tel", ""), Common.GetSetting("comp_fax", ""), Common.GetSetting("comp_email", "")));
            pReport.HeaderLines.Add(pTitle);
            if (!string.IsNullOrEmpty(pSubTitle)) pReport.HeaderLines.Add(pSubTitle);
            if (lFlat.Rows.Count > 0)
            {
                pReport.HeaderLines.Add("物業號: " + lFlat.Rows[0]["flat_code"]);
                pReport.HeaderLines.Add("租客: " + lFlat.Rows[0]["cus_name"]);
            }
            pReport.HeaderLines.Add(string.Format("日期: {0:yyyy/MM/dd} - {1:yyyy/MM/dd}", pStartDate, pEndDate));

            pReport.Columns.Add(new XRColumn { FieldName = "row_date", Caption = pDateCaption, Width = 100, Format = "yyyy/MM/dd" });
            pReport.Columns.Add(new XRColumn { FieldName = "acc_name", Caption = "項目", Width = 200 });
            pReport.Columns.Add(new XRColumn { FieldName = "exp_remark", Caption = "備註", Width = 250 });
            pReport.Columns.Add(new XRColumn { FieldName = "exp_amount", Caption = "金額", Width = 100, Format = "n2" });
            pReport.DataSource = pRows;
            decimal lTotal = pRows.Rows.Cast<DataRow>().Sum(lRow => Convert.ToDecimal(lRow.GetValue("exp_amount", 0)));
            pReport.FooterLines.Add(string.Format("總計: {0:n2}", lTotal));
            pReport.FooterLines.AddRange(pFooters.Where(lText => !string.IsNullOrEmpty(lText)));

            if (pPreview)
            {
                using (ReportViewer lViewer = new ReportViewer())
                {
                    lViewer.Text = pTitle;
                    lViewer.ShowReport(pReport, "");
                    lViewer.ShowDialog(pOwner);
                }
            }
            else
            {
                using (ReportPrintTool lTool = new ReportPrintTool(pReport))
                {
                    lTool.Print();
                }
            }
        }
    }
}
