/*
 * Shows a flat's FlatPayment rows under one account (COAAutoID) and previews a schedule that
 * Mortgage calculates from the loan inputs. Saving writes that schedule in place of the flat's
 * unpaid rows. COAAutoID must be set, directly or through LoadCOAAutoID, before LoadData, because
 * NewCommand binds FlatAutoID and COAAutoID into every query. Both the stored rows and a preview
 * go through ShowPreview, which derives the paid or unpaid status column.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using memdb.controls;
using SeasonWorkshopCore.Database;
using CommandType = SeasonWorkshopCore.Database.CommandType;

namespace rental.Master
{
    /// <summary>
    /// A flat's mortgage instalments under the mortgage account, paid or not; 計算 previews a new
    /// schedule from the loan, the period, the yearly rate (a percentage) and the first date, and
    /// 儲存 keeps it in place of the instalments still unpaid.
    /// </summary>
    public class MortgageGenerateForm : Form
    {
        private Label aCaption;
        private numberinput aPrice;
        private numberinput aPeriod;
        private numberinput aRate;
        private DateTimePicker aDate;
        private grid aMainGrid;

        /// <summary>
        /// Stays -1 until set. Both the listing query and the delete filter on it, and Calculate
        /// and SaveData stamp it into the schedule.
        /// </summary>
        public long COAAutoID { get; set; } = -1;
        public long COAInterestAutoID { get; set; } = -1;
        /// <summary>
        /// Used only when SaveData inserts the new instalments.
        /// </summary>
        public long BankAutoID { get; set; } = -1;
        /// <summary>
        /// Set only by LoadData, so calculating or saving before LoadData uses a flat id of -1.
        /// </summary>
        public long FlatAutoID { get; private set; } = -1;

        public string Caption
        {
            get { return aCaption.Text; }
            set { aCaption.Text = value; }
        }

        public decimal Price
        {
            get { return aPrice.GetValue(); }
            // Shown with two decimals; the "f2" format carries no thousands separator.
            set { aPrice.SetValue(value.ToString(), "f2"); }
        }

        public decimal Period
        {
            get { return aPeriod.GetValue(); }
            // Shown as a whole number with "f0", and this input does not allow decimals.
            set { aPeriod.SetValue(value.ToString(), "f0"); }
        }

        /// <summary>
        /// The yearly rate in percent, as the mortgage tab shows it.
        /// </summary>
        public decimal Rate
        {
            get { return aRate.GetValue(); }
            set { aRate.SetValue(value.ToString(), "f2"); }
        }

        public DateTime Date
        {
            get { return aDate.Value.Date; }
            set { aDate.Value = value; }
        }

        public MortgageGenerateForm()
        {
            Text = "按揭";
            Font = new Font(Font.FontFamily, 12f);
            Size = new Size(760, 620);
            StartPosition = FormStartPosition.CenterParent;

            Panel lPanel = new Panel { Dock = DockStyle.Top, Height = 130 };
            aCaption = new Label { Name = "aCaption", Location = new Point(10, 10), AutoSize = true };
            aPrice = new numberinput { Name = "aPrice", AllowDecimal = true, Location = new Point(110, 45), Width = 150, TextAlign = HorizontalAlignment.Right };
            aPeriod = new numberinput { Name = "aPeriod", Location = new Point(390, 45), Width = 80, TextAlign = HorizontalAlignment.Right };
            aRate = new numberinput { Name = "aRate", AllowDecimal = true, Location = new Point(110, 85), Width = 150, TextAlign = HorizontalAlignment.Right };
            aDate = new DateTimePicker { Name = "aDate", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd", Location = new Point(390, 85), Width = 150 };
            lPanel.Controls.AddRange(new Control[] { aCaption,
                new Label { Text = "貸款金額", Location = new Point(10, 48), AutoSize = true }, aPrice,
                new Label { Text = "期數", Location = new Point(290, 48), AutoSize = true }, aPeriod,
                new Label { Text = "年利率(%)", Location = new Point(10, 88), AutoSize = true }, aRate,
                new Label { Text = "開始日期", Location = new Point(290, 88), AutoSize = true }, aDate });

            aMainGrid = new grid { Name = "aMainGrid", Dock = DockStyle.Fill };
            aMainGrid.StartAddColumn();
            aMainGrid.AddColumn("日期", "flp_date", 120, null, DataGridViewContentAlignment.MiddleLeft, "yyyy/MM/dd");
            aMainGrid.AddColumn("本金", "flp_amount", 120, null, DataGridViewContentAlignment.MiddleRight, "n2");
            aMainGrid.AddColumn("利息", "flp_interest", 120, null, DataGridViewContentAlignment.MiddleRight, "n2");
            aMainGrid.AddColumn("總額", "flp_total", 120, null, DataGridViewContentAlignment.MiddleRight, "n2");
            aMainGrid.AddColumn("狀態", "status", -1, null, DataGridViewContentAlignment.MiddleLeft, "");
            aMainGrid.EndAddColumn();

            FlowLayoutPanel lButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            // Each press calculates again from the current inputs and replaces the grid's table.
            lButtons.Controls.Add(NewButton("計算", (sender, e) => ShowPreview(Calculate())));
            lButtons.Controls.Add(NewButton("儲存", (sender, e) =>
            {
                // Save calculates again instead of reusing the preview, so the inputs as they are
                // when Save is pressed are what get stored. DialogResult OK closes the form when
                // it is shown modally.
                if (SaveData(Calculate())) DialogResult = DialogResult.OK;
            }));
            lButtons.Controls.Add(NewButton("關閉", (sender, e) => Close()));

            // The Fill grid is added before the top panel and the button row, so it takes only the
            // space those two docked controls leave.
            Controls.Add(aMainGrid);
            Controls.Add(lPanel);
            Controls.Add(lButtons);
        }

        private static Button NewButton(string pCaption, EventHandler pClick)
        {
            Button lButton = new Button { Text = pCaption, AutoSize = true, MinimumSize = new Size(90, 40) };
            lButton.Click += pClick;
            return lButton;
        }

        public void LoadCOAAutoID()
        {
            // Both settings fall back to -1 when they are missing.
            COAAutoID = Common.GetSetting<long>("coa_mortgage", -1);
            COAInterestAutoID = Common.GetSetting<long>("coa_mortgage_int", -1);
        }

        /// <summary>
        /// Lists the flat's stored instalments.
        /// </summary>
        public void LoadData(long pFlatAutoID)
        {
            FlatAutoID = pFlatAutoID;
            CommandInfo lInfo = NewCommand("select * from FlatPayment where flp_flat_auto_id = @0 and flp_coa_auto_id = @1 order by flp_date", CommandType.Query);
            Common.DBController.Execute(lInfo);
            ShowPreview(lInfo.ResultDataTable);
        }

        private CommandInfo NewCommand(string pSql, CommandType pType)
        {
            CommandInfo lInfo = new CommandInfo(pSql, pType, false);
            // Every command binds @0 and @1, and each SQL string here uses both.
            lInfo.AddParameter("@0", DbType.Int64, FlatAutoID);
            lInfo.AddParameter("@1", DbType.Int64, COAAutoID);
            return lInfo;
        }

        private void ShowPreview(DataTable pTable)
        {
            // Computed per row from flp_pay_auto_id: 0 or above shows 已付 and -1 shows 未付, so the
            // rows need that column.
            pTable.Columns.Add("status", typeof(string), "iif(flp_pay_auto_id > -1, '已付', '未付')");
            aMainGrid.SetDataTable(new DataView(pTable));
        }

        private DataTable Calculate()
        {
            // The percent rate is divided by 100 before use; for example, 5.25 becomes 0.0525.
            // Period and Price are passed as doubles.
            Mortgage lMortgage = new Mortgage((double)(Rate / 100), (double)Period, (double)Price, 2);
            lMortgage.COAAutoID = COAAutoID;
            return lMortgage.GenerateMortgageDataTable(FlatAutoID, Date);
        }

        /// <summary>
        /// In the order Mortgage numbers its steps: instalments due by the date become paid, then
        /// the flat's unpaid instalments are replaced by the new schedule; paid ones stay.
        /// </summary>
        public bool SaveData(DataTable pSchedule)
        {
            // This Mortgage is built without loan figures and carries only the account id.
            Mortgage lMortgage = new Mortgage();
            lMortgage.COAAutoID = COAAutoID;
            lMortgage.UpdateMortgage(Date);
            // Only rows whose flp_pay_auto_id is -1 or lower are deleted, so paid instalments of
            // this flat and account stay beside the new schedule.
            bool lResult = Common.DBController.Execute(NewCommand("delete from FlatPayment where flp_flat_auto_id = @0 and flp_coa_auto_id = @1 and flp_pay_auto_id <= -1", CommandType.Text));
            foreach (DataRow lRow in pSchedule.Rows)
            {
                // Once any step returns false, the && skips the remaining inserts. Rows already
                // inserted and the earlier delete stay in place.
                lResult = lResult && Mortgage.InsertMortgage(FlatAutoID, COAAutoID, BankAutoID, -1, Convert.ToDateTime(lRow["flp_date"]),
                                                             Convert.ToDecimal(lRow["flp_amount"]), Convert.ToDecimal(lRow["flp_interest"]), Convert.ToDecimal(lRow["flp_total"]));
            }
            return lResult;
        }
    }
}
