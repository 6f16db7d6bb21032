using System.Data;
using System.Drawing;
using System.Linq;

namespace BaseGround.Report
{
    /// <summary>
    /// The printed balance sheet: the accounts under their kind, each kind with its total.
    /// </summary>
    public class BSReport : TableReport
    {
        public string OwnerName { get; set; }

        public BSReport(string pTitle, string pSubTitle, string pOwnerName) : base(pTitle, pSubTitle)
        {
            OwnerName = pOwnerName ?? "";
            // The owner name (the caller gives the year) heads the page under the sub-title.
            if (OwnerName != "") SubTitle = SubTitle + "\r\n" + OwnerName;
            AddColumn("編號", "coa_code", 100);
            AddColumn("名稱", "coa_name", 200);
            AddColumn("其他名稱", "coa_othername", 200);
            AddColumn("金額", "balance", 130, "n2", StringAlignment.Far);
        }

        /// <summary>
        /// The rows go in the view's order; a new kindname starts a group.
        /// </summary>
        public static void PrintReport(string pTitle, string pSubTitle, string pOwnerName, DataView pData, bool pPreview)
        {
            BSReport _Report = new BSReport(pTitle, pSubTitle, pOwnerName);
            DataRowView[] _Rows = pData.Cast<DataRowView>().ToArray();
            int _Start = 0;
            while (_Start < _Rows.Length)
            {
                string _Kind = _Rows[_Start]["kindname"].ToString();
                DataRowView[] _Group = _Rows.Skip(_Start).TakeWhile(_Row => _Row["kindname"].ToString() == _Kind).ToArray();
                _Report.AddLine(LineKind.Group, _Kind);
                foreach (DataRowView _Row in _Group) _Report.AddRow(_Row);
                _Report.AddLine(LineKind.Total, "", _Kind + " 總計", "", Sum(_Group, "balance").ToString("n2"));
                _Start += _Group.Length;
            }
            _Report.Show(pPreview);
        }
    }
}
