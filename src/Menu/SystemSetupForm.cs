/*
 * Builds the system setup menu and runs the settings dialog behind two of its buttons. The
 * constructor registers each button with its hotkey, its handler and the result of
 * Common.CheckUserKey for a setup key, then calls RefreshButton once all are added. OnSetup fills
 * a SettingsForm from the settings store, from values read through Common.GetRegisterValue and
 * from the AccountGroup table. It shows the form modally and writes the values back only on OK.
 * Year spans, next numbers and printer paths are saved for any user, while groups,
 * chart-of-account links and company and receipt text are saved only when Common.IsAdmin returns
 * true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using rental.Master;

using memdb;
using SeasonWorkshopCore.Database;
using SeasonWorkshopCore.General;
using rental.Account;
using SeasonWorkshopCore;

namespace rental.Menu
{
    /// <summary>
    /// Menu form whose buttons open the bank, location and user listings, the settings dialog in
    /// two modes and the about box, and close the form.
    /// </summary>
    public class SystemSetupForm : memdb.controls.menuform
    {
        /// <summary>
        /// Created by InitializeComponent and disposed in Dispose; no components are added to it in
        /// the code here.
        /// </summary>
        private IContainer components = null;

        #region Constructor

        public SystemSetupForm()
        {
            components = null;
            InitializeComponent();

            // Each AddButton call passes a label, an icon name, a hotkey, a numeric value, the
            // click handler, an optional argument object that comes back through
            // ButtonClickArgs.Args, and the permission result for its setup key.
            AddButton("銀行資料", "card", Keys.F2, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                // The bank listing is opened through a delegate that forwards both arguments,
                // whereas the location entry passes its handler directly.
                BankEdit.OnShowListing(sender, e);
            }, null, Common.CheckUserKey("setup-bank"));
            AddButton("地區資料", "card", Keys.F3, 1, Master.Donation.LocationArea.OnShowListing, null, Common.CheckUserKey("setup-location"));
            // Both settings buttons share OnSetup. F6 passes ListingPage false to open the full
            // dialog without the listing tab, and F7 passes ListingPage true to open only the
            // listing with a close button.
            AddButton("其他設定", "setup", Keys.F6, 1, OnSetup, new OnSetupArgs(false, true), Common.CheckUserKey("setup-other"));
            AddButton("選擇設定", "setup", Keys.F7, 1, OnSetup, new OnSetupArgs(true, false), Common.CheckUserKey("setup-choose"));
            // Adds a button space of 2 before the user, about and exit buttons.
            AddButtonSpace(2);
            AddButton("員工管理", "key", Keys.None, 1, UserEdit.OnShowListing, null, Common.CheckUserKey("setup-user"));
            // The about and exit buttons pass no argument object or permission result, unlike the
            // setup entries above.
            AddButton("關於我們", "light", Keys.None, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                using (General.AboutForm form = new General.AboutForm())
                {
                    // The dialog result is not acted on; the using block makes sure the form is
                    // disposed after it closes.
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                    }
                }
            });
            AddButton("退出", "cancel", Keys.F12, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                this.Close();
            });
            // Called once, after every button has been registered.
            RefreshButton();
        }

        #endregion

        /// <summary>
        /// Carries the mode flags for OnSetup; the instance is stored with its button and returns
        /// as ButtonClickArgs.Args.
        /// </summary>
        private class OnSetupArgs : EventArgs
        {
            public bool ListingPage = true;
            public bool OtherPage = true;

            public OnSetupArgs(bool pListingPage, bool pOtherPage)
            {
                ListingPage = pListingPage;
                OtherPage = pOtherPage;
            }
        }

        /// <summary>
        /// Handles both setup buttons and expects e to be the ButtonClickArgs of a button
        /// registered with an OnSetupArgs object. The form is filled while Loading is true, shown
        /// modally, and written back only on DialogResult.OK.
        /// </summary>
        private void OnSetup(object sender, EventArgs e)
        {
            OnSetupArgs args = (e as memdb.controls.ButtonClickArgs).Args as OnSetupArgs;
            using (General.SettingsForm form = new General.SettingsForm())
            {
                // Loading stays true for the whole fill and is cleared just before ShowDialog.
                form.Loading = true;
                form.Icon = this.Icon;
                decimal passYears = 5, forecast = 3;
                string passYearsS = Common.GetSetting("passyears", "5");
                string forecastS = Common.GetSetting("forecastyears", "3");
                // TryParse sets the out value to 0 when parsing fails, so the initializers 5 and 3
                // are always overwritten. The working defaults are the "5" and "3" passed to
                // GetSetting, and a stored non-numeric text such as "abc" gives 0.
                decimal.TryParse(passYearsS, out passYears);
                decimal.TryParse(forecastS, out forecast);

                form.ImagePath = Common.GetRegisterValue("Path", "flat-image", "");

                // load value
                try
                {
                    // Only the assignments in this block are guarded; after an exception the
                    // message is shown, the remaining fields are still filled and the dialog still
                    // opens.
                    form.YearBefore = passYears;
                    form.YearAfter = forecast;

                    // invoice
                    form.SetNextNumber(1, Common.GetInvoiceCode(1, true, true));
                    form.SetNextNumber(2, Common.GetInvoiceCode(2, true, true));
                    form.SetNextNumber(3, Common.GetInvoiceCode(3, true, true));
                    form.GeneralPrinter = Common.GetRegisterValue("Printer", "generalprinter", "");
                    form.ReportPrinter = Common.GetRegisterValue("Printer", "reportprinter", "");
                    form.ReportDesigner = Common.GetRegisterValue("Design", "report", "");
                }
                catch (Exception exp)
                {
                    Common.ShowMessage("發生錯誤\r\n" + exp.Message, SeasonWorkshopCore.General.Message.MessageType.Error);
                }

                // Listing mode shows only the listing page with a close button and retitles the
                // dialog, while full mode removes the listing tab instead.
                if (args.ListingPage)
                {
                    form.ShowCloseButtonOnly();
                    form.ShowListingOnly();
                    form.Text = "選擇設定";
                }
                else
                {
                    form.HideListingTabPage();
                }

                // Group rows are read in _auto_id order and passed to the form only when there are
                // at least three; with fewer rows SetGroupData is not called.
                var ag = Common.DBController.Fill("select * from AccountGroup order by _auto_id");
                if (ag.Rows.Count >= 3)
                {
                    Dictionary<long, Tuple<string, string>> Data = new Dictionary<long, Tuple<string, string>>();
                    foreach (DataRow R in ag.Rows)
                    {
                        // Keyed by _auto_id, the same id used later in the WHERE clause when
                        // saving; a repeated id would overwrite the earlier entry.
                        Data[Convert.ToInt64(R["_auto_id"])] = new Tuple<string, string>(R["grp_code"].ToString(), R["grp_accname"].ToString());
                    }
                    form.SetGroupData(Data);
                }

                form.GroupBalanceCode = Common.GetSetting("group_balance_code", "");
                form.GroupBalanceName = Common.GetSetting("group_balance_name", "");

                // Chart-of-account links are read as long ids, with -1 when no value is stored.
                form.COAMortgage = Common.GetSetting<long>("coa_mortgage", -1);
                form.COAMortgageInterest = Common.GetSetting<long>("coa_mortgage_int", -1);
                form.COALand = Common.GetSetting<long>("coa_land", -1);
                form.COARate = Common.GetSetting<long>("coa_rate", -1);
                form.COAFee = Common.GetSetting<long>("coa_fee", -1);
                form.COAInsurance = Common.GetSetting<long>("coa_insurance", -1);
                form.COAWater = Common.GetSetting<long>("coa_water", -1);
                form.COAElectric = Common.GetSetting<long>("coa_electric", -1);
                form.COAProfitLoss = Common.GetSetting<long>("coa_pl", -1);
                form.COARetainedProfitLoss = Common.GetSetting<long>("coa_rpl", -1);
                // Only the date part of the system start date is passed to the form.
                form.SystemInitDate = Common.GetSystemStartDate().Date;


                // The company, receipt and report fields below are string settings that default to
                // empty, except the company name and the two report account ids.
                form.CompanyFullName = Common.GetSetting("comp_name", "DEMO Company");
                form.CompanyAddress = Common.GetSetting("comp_address", "");
                form.CompanyTel = Common.GetSetting("comp_tel", "");
                form.CompanyFax = Common.GetSetting("comp_fax", "");
                form.CompanyEmail = Common.GetSetting("comp_email", "");
                form.ReceiptFooter = Common.GetSetting("comp_rec_footer", "");
                form.DebitNoteFooter = Common.GetSetting("comp_dn_footer", "");
                form.DebitNoteDetails = Common.GetSetting("comp_dn_details", "");

                form.ReportSumFlatMortgage = Common.GetSetting("report_sumflat_mor", "");
                form.ReportSumFlat = Common.GetSetting("report_sumflat", "");
                form.ReportSumCar = Common.GetSetting("report_sumcar", "");
                form.ReportSumCOAOthers = Common.GetSetting<long>("report_sumother", -1);
                form.ReportSumCOAMaintenance = Common.GetSetting<long>("report_summain", -1);

                form.ReceptCompany1 = Common.GetSetting("rece_comp1", "");
                form.ReceptCompany2 = Common.GetSetting("rece_comp2", "");
                form.ReceptTel = Common.GetSetting("rece_tel", "");
                form.ReceptFax = Common.GetSetting("rece_fax", "");
                form.ReceptEmail = Common.GetSetting("rece_email", "");
                form.ReceptAddress1 = Common.GetSetting("rece_address1", "");
                form.ReceptAddress2 = Common.GetSetting("rece_address2", "");
                form.ReceptFooter = Common.GetSetting("rece_footer", "");


                // Customer next numbers use the prefix "CH", while donation numbers pass an empty
                // prefix.
                form.SetNextNumberCustomer("CH", Common.GetCustomerCode(true, true));
                form.SetNextNumberDonation("", Common.GetInvoiceCode(true, true));
                form.Loading = false;

                // Nothing is saved when the dialog returns anything other than OK.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    // "f0" stores whole numbers, so a value of 4.7 is saved as "5".
                    Common.SetSetting("passyears", form.YearBefore.ToString("f0"));
                    Common.SetSetting("forecastyears", form.YearAfter.ToString("f0"));
                    // The customer and donation counters are overwritten only when the form
                    // reports that a next number was changed.
                    if (form.GetChangeNextNumber())
                    {
                        Common.SetCustomerCode(form.GetNextNumberCustomer());
                        Common.SetInvoiceCode(form.GetNextNumberDonation());
                    }
                    // These values are written for every user who clicks OK, before the admin
                    // check.
                    Common.SetRegisterValue("Printer", "generalprinter", form.GeneralPrinter);
                    Common.SetRegisterValue("Printer", "reportprinter", form.ReportPrinter);
                    Common.SetRegisterValue("Design", "report", form.ReportDesigner);
                    Common.SetRegisterValue("Path", "flat-image", form.ImagePath);

                    // Everything from here on is skipped for non-admin users, so their edits to
                    // groups, accounts and company text are not saved.
                    if (Common.IsAdmin())
                    {
                        Dictionary<long, Tuple<string, string>> d = form.GetGroupData();

                        // The same three-row minimum as on load applies. Each group gets its own
                        // parameterized UPDATE by _auto_id, and no row is inserted or deleted.
                        if (d.Count >= 3)
                        {
                            foreach (long KEY in d.Keys)
                            {
                                string q = "update AccountGroup set grp_code = @1, grp_accname = @2 where _auto_id = @3";
                                CommandInfo c = new CommandInfo(q, SeasonWorkshopCore.Database.CommandType.Text, false);
                                c.AddParameter("@1", DbType.String, d[KEY].Item1);
                                c.AddParameter("@2", DbType.String, d[KEY].Item2);
                                c.AddParameter("@3", DbType.Int64, KEY);
                                bool o = Common.DBController.Execute(c);
                            }
                        }

                        Common.SetSetting("group_balance_code", form.GroupBalanceCode);
                        Common.SetSetting("group_balance_name", form.GroupBalanceName);
                        // The account ids and the system start date are saved only when ChangeCOA
                        // is set, so the other settings can be saved without touching them.
                        if (form.ChangeCOA)
                        {
                            Common.SetSetting("coa_mortgage", form.COAMortgage.ToString());
                            Common.SetSetting("coa_mortgage_int", form.COAMortgageInterest.ToString());
                            Common.SetSetting("coa_land", form.COALand.ToString());
                            Common.SetSetting("coa_rate", form.COARate.ToString());
                            Common.SetSetting("coa_fee", form.COAFee.ToString());
                            Common.SetSetting("coa_insurance", form.COAInsurance.ToString());
                            Common.SetSetting("coa_water", form.COAWater.ToString());
                            Common.SetSetting("coa_electric", form.COAElectric.ToString());
                            Common.SetSetting("coa_pl", form.COAProfitLoss.ToString());
                            Common.SetSetting("coa_rpl", form.COARetainedProfitLoss.ToString());

                            Common.SetSystemStartDate(form.SystemInitDate);
                        }

                        Common.SetSetting("comp_name", form.CompanyFullName);
                        Common.SetSetting("comp_address", form.CompanyAddress);
                        Common.SetSetting("comp_tel", form.CompanyTel);
                        Common.SetSetting("comp_fax", form.CompanyFax);
                        Common.SetSetting("comp_email", form.CompanyEmail);
                        Common.SetSetting("comp_rec_footer", form.ReceiptFooter);
                        Common.SetSetting("comp_dn_footer", form.DebitNoteFooter);
                        Common.SetSetting("comp_dn_details", form.DebitNoteDetails);

                        Common.SetSetting("report_sumflat_mor", form.ReportSumFlatMortgage);
                        Common.SetSetting("report_sumflat", form.ReportSumFlat);
                        Common.SetSetting("report_sumcar", form.ReportSumCar);
                        // The two report account ids are stored as their decimal text through
                        // ToString.
                        Common.SetSetting("report_sumother", form.ReportSumCOAOthers.ToString());
                        Common.SetSetting("report_summain", form.ReportSumCOAMaintenance.ToString());

                        Common.SetSetting("rece_comp1", form.ReceptCompany1);
                        Common.SetSetting("rece_comp2", form.ReceptCompany2);
                        Common.SetSetting("rece_tel", form.ReceptTel);
                        Common.SetSetting("rece_fax", form.ReceptFax);
                        Common.SetSetting("rece_email", form.ReceptEmail);
                        Common.SetSetting("rece_address1", form.ReceptAddress1);
                        Common.SetSetting("rece_address2", form.ReceptAddress2);
                        Common.SetSetting("rece_footer", form.ReceptFooter);
                    }
                }


            }
        }

        #region Clean up any resources being used.
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true, and the base form is disposed in
            // both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "SystemSetupForm";
        }
        /// <summary>
        /// Closes the form, the same action the exit button's delegate performs.
        /// </summary>
        private void CloseButton_Click(object sender, memdb.controls.ButtonClickArgs e)
        {
            this.Close();
        }

        #endregion

    }

}
