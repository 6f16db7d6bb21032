/*
 * Builds the application's main menu window. The constructor first composes the window caption
 * from the product name, the login user and the database type. It then registers one button per
 * module, each with a label, an optional shortcut key and a handler that opens a listing, report
 * or setup form. Gated entries pass the result of Common.CheckUserKey with a key string, where the
 * others pass true. RefreshButton runs once, after every button has been registered.
 */
using rental.Master.Donation;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace rental
{
    public class MainMenu : memdb.controls.menuform
    {
        public MainMenu()
        {
            // InitializeComponent runs right after these assignments and puts a new container in
            // components, so this null lasts only until the next line.
            _EventForm = null;
            components = null;
            InitializeComponent();

            // This replaces the placeholder caption that InitializeComponent set, so it must come
            // after that call, and the lines below append to it in order. For example, with
            // product P and logged-in user U on a server database, the caption reads "P - U -
            // Server - v" followed by the version.
            this.Text = Common.GetCurrentFileInfo().ProductName;
            var info = Common.GetDatabaseInfo();

            // Title is separate from the window caption and is replaced only when the licence
            // carries a non-empty company name.
            if (!string.IsNullOrEmpty(SeasonWorkshop.lic.Licence.Company)) Title = SeasonWorkshop.lic.Licence.Company;
            if (Common.LoginUser != null) this.Text += " - " + Common.LoginUser.Name;
            // The database type is compared as a string against the enum's name, so any other
            // value, including an unrecognised one, is labelled Database.
            if (info.Type == SeasonWorkshopCore.Database.DatabaseType.Server.ToString()) this.Text += " - Server";
            else this.Text += " - Database";
            this.Text = this.Text + " - v" + Common.GetVersion();

            // The arguments are the label, icon key, shortcut key, a number, the click handler,
            // null, a flag and an empty string. The number is 1 for every entry except the exit
            // button's 2. The flag is either a Common.CheckUserKey result or true.
            AddButton("捐款資料", "card", Keys.F1, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Master.Donation.DonationEdit.OnShowListing("捐款資料");
            }, null, Common.CheckUserKey("customer-menu"), "");

            AddButton("會員資料", "card", Keys.F2, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Master.Donation.Customer.OnShowListing("會員資料", false, true);
            }, null, Common.CheckUserKey("member-menu"), "");

            AddButton("物業資料", "card", Keys.F3, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                // The flat and car plate buttons open the same FlatEdit listing and differ only in
                // their caption and EventType argument.
                rental.Master.FlatEdit.OnShowListing("物業資料", EventType.Flat);
            }, null, true, "");

            AddButton("車牌資料", "card", Keys.F4, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Master.FlatEdit.OnShowListing("車牌資料", EventType.Car);
            }, null, true, "");

            AddButton("會員捐款設定", "card", Keys.F5, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Master.Donation.CustomerDonation.OnShowListing("會員捐款設定");
            }, null, Common.CheckUserKey("customer-donate-menu"), "");

            AddButton("會計科目", "card", Keys.F6, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Master.ChartOfAccountEdit.OnShowListing("會計科目", -1, false);
            }, null, Common.CheckUserKey("acc"), "");

            // The three pivot reports all receive EventType.Flat and use Keys.None, so they have
            // no shortcut key.
            AddButton("收入及支出", "card", Keys.None, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Report.Account.PivotInOutReport.OnShowForm("收入及支出", EventType.Flat);
            }, null, true, "");

            AddButton("收支總結", "card", Keys.None, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Report.Account.PivotSummaryReport.OnShowForm("收支總結", EventType.Flat);
            }, null, true, "");

            AddButton("全年收入", "card", Keys.None, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Report.Account.PivotYearReport.OnShowForm("全年收入", EventType.Flat);
            }, null, true, "");

            AddButton("捐款日計報表", "card", Keys.None, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Report.Donation.DonationDayReport.OnShowForm("捐款日計報表");
            }, null, Common.CheckUserKey("report-daily"), "");

            AddButton("捐款月計報表", "card", Keys.None, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Report.Donation.DonationMonthReport.OnShowForm("捐款月計報表");
            }, null, Common.CheckUserKey("report-monthly"), "");

            AddButton("試算表", "card", Keys.None, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Report.Account.TrialBalanceReport.OnShowForm("試算表");
            }, null, true, "");

            AddButton("資產負債表", "card", Keys.None, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Report.Account.BalanceSheetReport.OnShowForm("資產負債表");
            }, null, true, "");

            AddButton("按揭明細", "card", Keys.None, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                rental.Report.Account.MortgageDetailReport.OnShowForm("按揭明細");
            }, null, true, "");

            // EventCalendar.OnShowForm is passed as a method group instead of through a wrapper
            // delegate, so its signature must match the click handler type that AddButton expects.
            AddButton("事件日曆", "card", Keys.None, 1, rental.General.EventCalendar.OnShowForm, null, true, "");

            AddButton("系統設定", "master", Keys.F9, 1, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                new rental.Menu.SystemSetupForm().ShowForm(this, "系統設定", "4");
            }, null, Common.CheckUserKey("setup"), "");

            // Escape closes this menu form through Close, which leads to Dispose below.
            AddButton("退出", "cancel", Keys.Escape, 2, delegate (object sender, memdb.controls.ButtonClickArgs e)
            {
                Close();
            }, null, true, "");

            // This is called once, after the full list of buttons has been added.
            RefreshButton();
        }

        /// <summary>
        /// The designer container is released only when disposing is true, meaning a Dispose call
        /// rather than a finalizer; the base form then releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 自動產生的程式碼

        private Form _EventForm;
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "MainMenu";
        }

        #endregion
    }
}
