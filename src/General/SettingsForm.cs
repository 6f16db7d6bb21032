/*
 * Edits the system settings through ten list editors, twelve ledger-account combos and many plain
 * fields, each exposed to the caller as a property or a Get/Set method. The constructor gives
 * every list editor its list type and the queries that block deleting an entry, then loads the
 * chart of accounts into the combos with a blank first entry worth -1. ChangeCOA and
 * _ChangeNextNumber are set only by user edits: the handlers ignore changes while the caller has
 * Loading set, so the caller sets Loading, fills the form, clears Loading, shows it and reads the
 * properties back after Save returns OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace rental.General
{
    /// <summary>
    /// The system settings: the lists to choose from, years, numbering, printers, account groups,
    /// ledger-account links, company, receipt and report fields. The caller fills it while Loading
    /// is true, so only the user's edits count as changes.
    /// </summary>
    public partial class SettingsForm : Form
    {
        /// <summary>
        /// True while the caller fills the form; edits made then are not changes.
        /// </summary>
        public bool Loading { get; set; }

        /// <summary>
        /// A ledger-account link or the system start date was changed by the user.
        /// </summary>
        public bool ChangeCOA { get; set; }

        /// <summary>
        /// Set only by the TextChanged handlers of the member and donation number boxes when
        /// Loading is false, and read through GetChangeNextNumber; the three invoice series boxes
        /// do not affect it.
        /// </summary>
        private bool _ChangeNextNumber = false;
        /// <summary>
        /// Maps each AccountGroup _auto_id to the grid row showing it, so GetGroupData can return
        /// the edited cells under the same keys; SetGroupData rebuilds it.
        /// </summary>
        private Dictionary<long, DataGridViewRow> _GroupRows = new Dictionary<long, DataGridViewRow>();

        public SettingsForm()
        {
            // Must run first, because every control used below is created here.
            InitializeComponent();

            // The first query is passed as CheckSql and the second lands in CheckSqlList, so an
            // entry can only be deleted when neither Donation nor CustomerDonation refers to it.
            InitListing(aDonationMethod, "捐款方法", ListingType.DonationMethod, "select * from [Donation] where don_method_auto_id = {0}", "select * from [CustomerDonation] where cud_method_auto_id = {0}");
            InitListing(aDonationType, "捐款類別", ListingType.DonationType, "select * from [Donation] where don_type_auto_id = {0}", "select * from [CustomerDonation] where cud_type_auto_id = {0}");
            InitListing(aCreditCardType, "信用卡類別", ListingType.CreditCardType, "select * from [Donation] where don_cardtype_auto_id = {0}", "select * from [CustomerDonation] where cud_cardtype_auto_id = {0}");
            // From here on each list has a single check query and an empty CheckSqlList.
            InitListing(aCOAType, "會計科目分類", ListingType.COAType, "select * from ChartOfAccount where coa_type_auto_id = {0}");
            InitListing(aSalesType, "銷售類別", ListingType.SalesType, "select * from Flat where flat_lst_auto_id = {0}");
            InitListing(aLocationArea, "地區", ListingType.CustomerLocationArea, "select * from LocationArea where loc_area_auto_id = {0}");
            InitListing(aSickType, "科目", ListingType.SickType, "select * from Donee where doe_sick_auto_id = {0}");
            InitListing(aSickPeriod, "就診期數", ListingType.SickPeriod, "select * from Donee where doe_period_auto_id = {0}");
            InitListing(aHospital, "覆診醫院", ListingType.Hospital, "select * from Donee where doe_hos_auto_id = {0}");
            InitListing(aCancerType, "癌症種類", ListingType.CancerType, "select * from Donee where doe_can_auto_id = {0}");

            // Read once, when the form is built; accounts added while the form is open do not
            // appear in the combos.
            DataTable _COA = Common.DBController.Fill("select _auto_id, coa_code, coa_othername from ChartOfAccount order by coa_code");
            _COA.Columns.Add("display", typeof(string));
            // An account with code 1001 and name Cash shows as "[1001] Cash".
            foreach (DataRow _Row in _COA.Rows) _Row["display"] = "[" + _Row["coa_code"] + "] " + _Row["coa_othername"];
            // The blank row at index 0 carries _auto_id -1; SetCOA falls back to it when an
            // account is not found.
            DataRow _Empty = _COA.NewRow();
            _Empty["_auto_id"] = -1L;
            _Empty["display"] = "";
            _COA.Rows.InsertAt(_Empty, 0);
            foreach (ComboBox _Combo in new ComboBox[] { aCOAMortgage, aCOAMortgageInterest, aCOALand, aCOARate, aCOAFee, aCOAInsurance, aCOAWater, aCOAElectric, aCOAProfitLoss, aCOARetainedProfitLoss, aReportSumCOAOthers, aReportSumCOAMaintenance })
            {
                // Each combo gets its own copy, else they would share one selection.
                _Combo.DataSource = _COA.Copy();
                _Combo.DisplayMember = "display";
                _Combo.ValueMember = "_auto_id";
            }
            // The two report-summary combos are left out of this list, so changing them never sets
            // ChangeCOA.
            foreach (ComboBox _Combo in new ComboBox[] { aCOAMortgage, aCOAMortgageInterest, aCOALand, aCOARate, aCOAFee, aCOAInsurance, aCOAWater, aCOAElectric, aCOAProfitLoss, aCOARetainedProfitLoss })
            {
                // The handlers are attached after the DataSource assignments above, so the
                // selection changes caused by binding do not count as edits; Loading is read when
                // each event fires.
                _Combo.SelectedIndexChanged += (sender, e) => { if (!Loading) ChangeCOA = true; };
            }
            aSystemInitDate.ValueChanged += (sender, e) => { if (!Loading) ChangeCOA = true; };
            // TextChanged also fires when SetNextNumberCustomer writes the text, which is why the
            // caller must have Loading set while filling.
            aNextNumberCustomer.TextChanged += (sender, e) => { if (!Loading) _ChangeNextNumber = true; };
            aNextNumberDonation.TextChanged += (sender, e) => { if (!Loading) _ChangeNextNumber = true; };
        }

        /// <summary>
        /// The first query becomes CheckSql and any further ones are appended to CheckSqlList; the
        /// list starts without a blank entry.
        /// </summary>
        private void InitListing(ListingCommand pListing, string pCaption, ListingType pType, string pCheckSql, params string[] pCheckSqlList)
        {
            pListing.Caption = pCaption;
            pListing.Type = pType;
            pListing.CheckSql = pCheckSql;
            pListing.CheckSqlList.AddRange(pCheckSqlList);
            pListing.LoadData(false);
        }

        #region pages and buttons
        /// <summary>
        /// Swaps Save and Cancel for a lone Close button.
        /// </summary>
        public void ShowCloseButtonOnly()
        {
            aSave.Visible = false;
            aCancel.Visible = false;
            aClose.Visible = true;
        }

        /// <summary>
        /// Removes the general, group, ledger-account, company, receipt and report pages, so the
        /// listing page is left.
        /// </summary>
        public void ShowListingOnly()
        {
            foreach (TabPage _Page in new TabPage[] { aGeneralTabPage, aGroupTabPage, aCOATabPage, aCompanyTabPage, aReceiptTabPage, aReportTabPage })
            {
                aTabControl.TabPages.Remove(_Page);
            }
        }

        public void HideListingTabPage()
        {
            aTabControl.TabPages.Remove(aListingTabPage);
        }

        /// <summary>
        /// Only sets DialogResult, which closes the modal form; storing the values is up to the
        /// caller, which reads the properties.
        /// </summary>
        private void aSave_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
        #endregion

        #region years, numbers and this machine
        public decimal YearBefore
        {
            get { return aYearBefore.GetValue(); }
            // The value is passed to the box as text together with the format "0.#".
            set { aYearBefore.SetValue(value.ToString(), "0.#"); }
        }

        public decimal YearAfter
        {
            get { return aYearAfter.GetValue(); }
            set { aYearAfter.SetValue(value.ToString(), "0.#"); }
        }

        /// <summary>
        /// Shows the next number of invoice series 1 to 3.
        /// </summary>
        public void SetNextNumber(int pSeries, string pNumber)
        {
            // pSeries counts from 1; a series of 0 or 4 is ignored without any message.
            TextBox[] _Boxes = new TextBox[] { aNextNumber1, aNextNumber2, aNextNumber3 };
            if (pSeries >= 1 && pSeries <= _Boxes.Length) _Boxes[pSeries - 1].Text = pNumber;
        }

        public void SetNextNumberCustomer(string pPrefix, string pNumber)
        {
            aCustomerPrefix.Text = pPrefix;
            aNextNumberCustomer.Text = pNumber;
        }

        public void SetNextNumberDonation(string pPrefix, string pNumber)
        {
            aDonationPrefix.Text = pPrefix;
            aNextNumberDonation.Text = pNumber;
        }

        /// <summary>
        /// Whether the user changed the next member or donation number.
        /// </summary>
        public bool GetChangeNextNumber()
        {
            return _ChangeNextNumber;
        }

        public int GetNextNumberCustomer()
        {
            // Casting the decimal to int drops any fraction (12.7 becomes 12) and throws
            // OverflowException for values beyond the range of int.
            return (int)aNextNumberCustomer.GetValue();
        }

        public int GetNextNumberDonation()
        {
            return (int)aNextNumberDonation.GetValue();
        }

        public string GeneralPrinter { get { return aGeneralPrinter.Text; } set { aGeneralPrinter.Text = value; } }
        public string ReportPrinter { get { return aReportPrinter.Text; } set { aReportPrinter.Text = value; } }
        public string ReportDesigner { get { return aReportDesigner.Text; } set { aReportDesigner.Text = value; } }
        public string ImagePath { get { return aImagePath.Text; } set { aImagePath.Text = value; } }
        #endregion

        #region account groups
        /// <summary>
        /// The AccountGroup rows by _auto_id: code and account name.
        /// </summary>
        public void SetGroupData(Dictionary<long, Tuple<string, string>> pData)
        {
            // Both are cleared so no key from an earlier call survives; rows are then added in the
            // dictionary's enumeration order.
            aGroupGrid.Rows.Clear();
            _GroupRows.Clear();
            foreach (long _Key in pData.Keys)
            {
                int _Index = aGroupGrid.Rows.Add(pData[_Key].Item1, pData[_Key].Item2);
                // Keeping the row object rather than its index keeps each key tied to the right
                // row even if the grid is re-sorted.
                _GroupRows[_Key] = aGroupGrid.Rows[_Index];
            }
        }

        public Dictionary<long, Tuple<string, string>> GetGroupData()
        {
            Dictionary<long, Tuple<string, string>> _Result = new Dictionary<long, Tuple<string, string>>();
            foreach (long _Key in _GroupRows.Keys)
            {
                DataGridViewRow _Row = _GroupRows[_Key];
                // Convert.ToString turns an empty cell (null value) into an empty string.
                _Result[_Key] = new Tuple<string, string>(Convert.ToString(_Row.Cells[0].Value), Convert.ToString(_Row.Cells[1].Value));
            }
            return _Result;
        }

        public string GroupBalanceCode { get { return aGroupBalanceCode.Text; } set { aGroupBalanceCode.Text = value; } }
        public string GroupBalanceName { get { return aGroupBalanceName.Text; } set { aGroupBalanceName.Text = value; } }
        #endregion

        #region ledger-account links
        private static long GetCOA(ComboBox pCombo)
        {
            // -1 is the default passed to Common.GetComboID, the same value the blank first entry
            // carries.
            return Common.GetComboID(pCombo, -1);
        }

        /// <summary>
        /// An account that is not in the list leaves the link empty (-1).
        /// </summary>
        private static void SetCOA(ComboBox pCombo, long pAutoID)
        {
            // Assigning a value that is not in the list does not select a matching row, so the
            // next line checks the result.
            pCombo.SelectedValue = pAutoID;
            // An unknown or deleted account, for example 57 when no row has _auto_id 57, shows the
            // blank entry at index 0 instead of leaving some other selection in place.
            if (pCombo.SelectedValue == null || Convert.ToInt64(pCombo.SelectedValue) != pAutoID) pCombo.SelectedIndex = 0;
        }

        public long COAMortgage { get { return GetCOA(aCOAMortgage); } set { SetCOA(aCOAMortgage, value); } }
        public long COAMortgageInterest { get { return GetCOA(aCOAMortgageInterest); } set { SetCOA(aCOAMortgageInterest, value); } }
        public long COALand { get { return GetCOA(aCOALand); } set { SetCOA(aCOALand, value); } }
        public long COARate { get { return GetCOA(aCOARate); } set { SetCOA(aCOARate, value); } }
        public long COAFee { get { return GetCOA(aCOAFee); } set { SetCOA(aCOAFee, value); } }
        public long COAInsurance { get { return GetCOA(aCOAInsurance); } set { SetCOA(aCOAInsurance, value); } }
        public long COAWater { get { return GetCOA(aCOAWater); } set { SetCOA(aCOAWater, value); } }
        public long COAElectric { get { return GetCOA(aCOAElectric); } set { SetCOA(aCOAElectric, value); } }
        public long COAProfitLoss { get { return GetCOA(aCOAProfitLoss); } set { SetCOA(aCOAProfitLoss, value); } }
        public long COARetainedProfitLoss { get { return GetCOA(aCOARetainedProfitLoss); } set { SetCOA(aCOARetainedProfitLoss, value); } }
        /// <summary>
        /// The getter drops the time of day, so the value read back is always at midnight; the
        /// setter keeps whatever time it is given.
        /// </summary>
        public DateTime SystemInitDate { get { return aSystemInitDate.Value.Date; } set { aSystemInitDate.Value = value; } }
        #endregion

        #region company, receipt and reports
        public string CompanyFullName { get { return aCompanyFullName.Text; } set { aCompanyFullName.Text = value; } }
        public string CompanyAddress { get { return aCompanyAddress.Text; } set { aCompanyAddress.Text = value; } }
        public string CompanyTel { get { return aCompanyTel.Text; } set { aCompanyTel.Text = value; } }
        public string CompanyFax { get { return aCompanyFax.Text; } set { aCompanyFax.Text = value; } }
        public string CompanyEmail { get { return aCompanyEmail.Text; } set { aCompanyEmail.Text = value; } }
        public string ReceiptFooter { get { return aReceiptFooter.Text; } set { aReceiptFooter.Text = value; } }
        public string DebitNoteFooter { get { return aDebitNoteFooter.Text; } set { aDebitNoteFooter.Text = value; } }
        public string DebitNoteDetails { get { return aDebitNoteDetails.Text; } set { aDebitNoteDetails.Text = value; } }

        public string ReceptCompany1 { get { return aReceptCompany1.Text; } set { aReceptCompany1.Text = value; } }
        public string ReceptCompany2 { get { return aReceptCompany2.Text; } set { aReceptCompany2.Text = value; } }
        public string ReceptTel { get { return aReceptTel.Text; } set { aReceptTel.Text = value; } }
        public string ReceptFax { get { return aReceptFax.Text; } set { aReceptFax.Text = value; } }
        public string ReceptEmail { get { return aReceptEmail.Text; } set { aReceptEmail.Text = value; } }
        public string ReceptAddress1 { get { return aReceptAddress1.Text; } set { aReceptAddress1.Text = value; } }
        public string ReceptAddress2 { get { return aReceptAddress2.Text; } set { aReceptAddress2.Text = value; } }
        public string ReceptFooter { get { return aReceptFooter.Text; } set { aReceptFooter.Text = value; } }

        public string ReportSumFlatMortgage { get { return aReportSumFlatMortgage.Text; } set { aReportSumFlatMortgage.Text = value; } }
        public string ReportSumFlat { get { return aReportSumFlat.Text; } set { aReportSumFlat.Text = value; } }
        public string ReportSumCar { get { return aReportSumCar.Text; } set { aReportSumCar.Text = value; } }
        /// <summary>
        /// These two use the same account list and the same fallback to the blank entry as the
        /// links above, but are not tracked by ChangeCOA.
        /// </summary>
        public long ReportSumCOAOthers { get { return GetCOA(aReportSumCOAOthers); } set { SetCOA(aReportSumCOAOthers, value); } }
        public long ReportSumCOAMaintenance { get { return GetCOA(aReportSumCOAMaintenance); } set { SetCOA(aReportSumCOAMaintenance, value); } }
        #endregion
    }
}
