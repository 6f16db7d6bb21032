/*
 * Builds and prints a trial balance: the constructor lays out six columns with DR and CR
 * right-aligned in n2, and PrintReport adds each row of the view, then a total line, then passes
 * pPreview to Show.
 */
using System.Data;
using System.Drawing;
using System.Linq;
using BaseGround.Report;

namespace rental.Report
{
    /// <summary>
    /// The printed trial balance: the accounts with their DR and CR, then the two totals.
    /// </summary>
    public class TBReport : TableReport
    {
        public TBReport(string pTitle, string pSubTitle) : base(pTitle, pSubTitle)
        {
            AddColumn("編號", "coa_code", 90);
            AddColumn("名稱", "coa_name", 160);
            AddColumn("其他名稱", "coa_othername", 160);
            AddColumn("類別名稱", "kindname", 80);
            AddColumn("借項 (DR)", "dr", 110, "n2", StringAlignment.Far);
            AddColumn("貸項 (CR)", "cr", 110, "n2", StringAlignment.Far);
        }

        public static void PrintReport(string pTitle, string pSubTitle, DataView pData, bool pPreview)
        {
            TBReport _Report = new TBReport(pTitle, pSubTitle);
            DataRowView[] _Rows = pData.Cast<DataRowView>().ToArray();
            foreach (DataRowView _Row in _Rows) _Report.AddRow(_Row);
            // The three empty strings leave the other text columns blank so both sums sit under DR
            // and CR.
            _Report.AddLine(LineKind.Total, "總計", "", "", "", Sum(_Rows, "dr").ToString("n2"), Sum(_Rows, "cr").ToString("n2"));
            _Report.Show(pPreview);
        }
    }
}
