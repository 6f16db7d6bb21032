/*
 * Builds a flat's receipt rows from its expense lines that were paid through an invoice, then
 * hands them with a new Receipt to DebitNote.PrintFlatReport for layout and output.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraReports.UI;

namespace rental.Report
{
    /// <summary>
    /// A flat's receipt: its charges paid through an invoice whose pay date is in the range.
    /// </summary>
    public class Receipt : XtraReport
    {
        public static void PrintReportByFlat(long pFlatAutoID, DateTime pStartDate, DateTime pEndDate, string pTitle, string pSubTitle, IWin32Window pOwner, bool pPreview)
        {
            // The end date is exclusive (pay date >= start and < end). The inner join drops
            // expenses with no invoice, and the left join keeps expenses with no account, with a
            // null acc_name.
            DataTable lRows = DebitNote.GetRows(@"select inv_paydate as row_date, acc_name, exp_remark, exp_amount from FlatExpense
                                                  inner join Invoice on Invoice._auto_id = FlatExpense.exp_inv_auto_id
                                                  left join Account on Account._auto_id = FlatExpense.exp_acc_auto_id
                                                  where exp_flat_auto_id = @0 and inv_paydate >= @1 and inv_paydate < @2
                                                  order by inv_paydate", pFlatAutoID, pStartDate, pEndDate);
            // The footer text comes from the comp_rec_footer setting, with an empty string as its
            // default.
            DebitNote.PrintFlatReport(new Receipt(), pFlatAutoID, pStartDate, pEndDate, pTitle, pSubTitle, pOwner, pPreview, lRows, "付款日期",
                                      Common.GetSetting("comp_rec_footer", ""));
        }
    }
}
