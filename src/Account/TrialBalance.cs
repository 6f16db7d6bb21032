using SeasonWorkshopCore.Database;
using SeasonWorkshopCore.General;

using DevExpress.XtraSpreadsheet;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraEditors;
using DevExpress.Spreadsheet;

namespace rental.Account
{
    /// <summary>
    /// Empty class with only a constructor; it holds no data or behaviour.
    /// </summary>
    public class TrialBalance
    {
        public TrialBalance()
        {
        }
    }
}
