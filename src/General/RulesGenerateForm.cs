/*
 * Turns the enabled rules of enabled flats into FlatExpense rows for each day of a date range.
 * Start walks the days in order and calls GenerateDay for each one. GenerateDay reloads the rules
 * together with each rule's existing expense count and last expense date, keeps the rules due that
 * day, and passes them to AddExpense. AddExpense inserts the row and adds it to _Generated, which
 * Start binds to aList after the loop. Because the rules are reloaded every day, a row inserted
 * for one day counts toward repeat and interval on the following days of the same run. OnShown
 * reads _Generated, so a caller can run Start before showing the form and have it close itself
 * when nothing was made.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using SeasonWorkshopCore.Database;
using CommandType = SeasonWorkshopCore.Database.CommandType;

namespace rental.General
{
    /// <summary>
    /// 生成費用: writes the fees of the flats' rules that fall due in a date range as FlatExpense
    /// rows and lists them.
    /// </summary>
    public class RulesGenerateForm : Form
    {
        /// <summary>
        /// Stays null until the first Start; OnShown treats null the same as an empty run.
        /// </summary>
        private DataTable _Generated = null;

        /// <summary>
        /// Shows the window minimized.
        /// </summary>
        public bool MinForm
        {
            get { return WindowState == FormWindowState.Minimized; }
            set { WindowState = value ? FormWindowState.Minimized : FormWindowState.Normal; }
        }

        /// <summary>
        /// Closes the window once shown when the last Start generated nothing.
        /// </summary>
        public bool CloseIfNoRecord { get; set; }

        public RulesGenerateForm()
        {
            InitializeComponent();
            // Both pickers default to the database server's date, not the local clock.
            DateTime _Today = Common.DBController.GetSystemDateTime().Date;
            aFrom.Value = _Today;
            aTo.Value = _Today;
            aList.StartAddColumn();
            aList.AddColumn("日期", "exp_date", 110, typeof(DateTime), DataGridViewContentAlignment.MiddleLeft, "yyyy/MM/dd");
            aList.AddColumn("物業", "flat_code", 120, typeof(string), DataGridViewContentAlignment.MiddleLeft);
            aList.AddColumn("項目", "exp_remark", -1, typeof(string), DataGridViewContentAlignment.MiddleLeft);
            aList.AddColumn("金額", "exp_amount", 120, typeof(decimal), DataGridViewContentAlignment.MiddleRight, "n2");
            aList.EndAddColumn();
        }

        #region generate
        /// <summary>
        /// Generates the fees due on each day from pFrom to pTo and lists them.
        /// </summary>
        public void Start(DateTime pFrom, DateTime pTo)
        {
            // A new table is built on each Start, so the list shows only the latest run; rows
            // inserted by earlier runs stay in the database.
            _Generated = new DataTable();
            _Generated.Columns.Add("exp_date", typeof(DateTime));
            _Generated.Columns.Add("flat_code", typeof(string));
            _Generated.Columns.Add("exp_remark", typeof(string));
            _Generated.Columns.Add("exp_amount", typeof(decimal));
            // If pFrom is after pTo, no day is processed and the list comes up empty.
            for (DateTime _Date = pFrom.Date; _Date <= pTo.Date; _Date = _Date.AddDays(1))
            {
                GenerateDay(_Date);
            }
            aList.SetDataTable(new DataView(_Generated));
        }

        private void GenerateDay(DateTime pDate)
        {
            // Because of the sort, inserts for one day go flat by flat, each flat's rules in
            // flr_index order.
            DataTable _Rules = Common.DBController.Fill(@"select FlatRules.*, Flat.flat_code, Account.acc_grp_auto_id
                                    , isnull((select count(_auto_id) from FlatExpense where FlatExpense.exp_flr_auto_id = FlatRules._auto_id),0) as totalcount
                                    , (select max(exp_date) from FlatExpense where FlatExpense.exp_flr_auto_id = FlatRules._auto_id) as lastdate
                                    from [FlatRules]
                                    inner join [Flat] on Flat._auto_id = FlatRules.flr_flat_auto_id
                                    inner join [Account] on Account._auto_id = FlatRules.flr_acc_auto_id
                                    where flr_enabled = 1 and flat_enabled = 1 order by flr_flat_auto_id, flr_index");
            // A failed load skips just this day, and the loop carries on with the next.
            if (_Rules == null) return;
            int _LastDay = DateTime.DaysInMonth(pDate.Year, pDate.Month);
            foreach (DataRow _Rule in _Rules.Rows)
            {
                // For example, a flr_day of 31 falls on the 28th in February 2023, and -1 falls on
                // the 30th in April. A value of 0 never matches any day.
                int _Day = Convert.ToInt32(_Rule.GetValue("flr_day", 0));
                // -1 is the last day; a day past the month's end falls on its last day.
                if (_Day == -1 || _Day > _LastDay) _Day = _LastDay;
                if (pDate.Day != _Day) continue;

                int _Repeat = Convert.ToInt32(_Rule.GetValue("flr_repeat", 0));
                // A repeat of 0 or less means no limit; a repeat of 12 stops once the rule has 12
                // expense rows.
                if (_Repeat > 0 && Convert.ToInt32(_Rule["totalcount"]) >= _Repeat) continue;

                if (!_Rule.IsNull("lastdate"))
                {
                    DateTime _Last = Convert.ToDateTime(_Rule["lastdate"], CultureInfo.InvariantCulture);
                    // Only calendar months count, not days. For example, a last date of 2023-11-15
                    // and pDate 2024-02-15 give 24290 - 24287 = 3, so an interval of 3 is met. An
                    // interval of 0 is treated as 1.
                    int _Months = (pDate.Year * 12 + pDate.Month) - (_Last.Year * 12 + _Last.Month);
                    // A rule falls due at most once a month.
                    if (_Months < Math.Max(1, Convert.ToInt32(_Rule.GetValue("flr_interval", 0)))) continue;
                }

                AddExpense(_Rule, pDate);
            }
        }

        private void AddExpense(DataRow pRule, DateTime pDate)
        {
            CommandInfo _CI = new CommandInfo(@"insert into [FlatExpense] (exp_flat_auto_id, exp_grp_auto_id, exp_flr_auto_id, exp_acc_auto_id, exp_type, exp_date, exp_amount, exp_inv_auto_id, exp_remark)
                                    values (@0, @1, @2, @3, @4, @5, @6, -1, @7)", CommandType.Text, false);
            _CI.AddParameter("@0", DbType.Int64, Convert.ToInt64(pRule["flr_flat_auto_id"]));
            // A rule whose account has no group is stored with group -1.
            _CI.AddParameter("@1", DbType.Int64, Convert.ToInt64(pRule.GetValue("acc_grp_auto_id", -1)));
            _CI.AddParameter("@2", DbType.Int64, Convert.ToInt64(pRule["_auto_id"]));
            _CI.AddParameter("@3", DbType.Int64, Convert.ToInt64(pRule["flr_acc_auto_id"]));
            _CI.AddParameter("@4", DbType.Int32, (int)ExpenseType.Normal);
            _CI.AddParameter("@5", DbType.DateTime, pDate);
            _CI.AddParameter("@6", DbType.Decimal, Convert.ToDecimal(pRule.GetValue("flr_amount", 0m)));
            _CI.AddParameter("@7", DbType.String, pRule["flr_name"].ToString());
            // The list only gets rows whose insert succeeded, so it matches what was written.
            if (Common.DBController.Execute(_CI))
            {
                _Generated.Rows.Add(pDate, pRule["flat_code"].ToString(), pRule["flr_name"].ToString(), Convert.ToDecimal(pRule.GetValue("flr_amount", 0m)));
            }
        }
        #endregion

        #region window
        /// <summary>
        /// Leaves only 關閉 enabled.
        /// </summary>
        public void DisableButton()
        {
            // aClose stays enabled so the window can still be closed.
            aFrom.Enabled = false;
            aTo.Enabled = false;
            aGenerate.Enabled = false;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // OnShown runs once, when the form is first shown, so a later empty Start does not
            // close an open window.
            if (CloseIfNoRecord && (_Generated == null || _Generated.Rows.Count == 0)) Close();
        }

        private void aGenerate_Click(object sender, EventArgs e)
        {
            // The dates come from the pickers; a From date after the To date generates nothing.
            Start(aFrom.Value.Date, aTo.Value.Date);
        }

        private void aClose_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        #region 自動產生的程式碼

        private Label label1;
        private Label label2;
        private DateTimePicker aFrom;
        private DateTimePicker aTo;
        private Button aGenerate;
        private Button aClose;
        private memdb.controls.grid aList;

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.aFrom = new DateTimePicker();
            this.aTo = new DateTimePicker();
            this.aGenerate = new Button();
            this.aClose = new Button();
            this.aList = new memdb.controls.grid();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(15, 18);
            this.label1.Size = new System.Drawing.Size(35, 24);
            this.label1.Text = "由:";
            this.aFrom.CustomFormat = "yyyy/MM/dd";
            this.aFrom.Format = DateTimePickerFormat.Custom;
            this.aFrom.Location = new System.Drawing.Point(50, 15);
            this.aFrom.Name = "aFrom";
            this.aFrom.Size = new System.Drawing.Size(140, 28);
            this.aFrom.TabIndex = 0;
            this.label2.Location = new System.Drawing.Point(205, 18);
            this.label2.Size = new System.Drawing.Size(35, 24);
            this.label2.Text = "至:";
            this.aTo.CustomFormat = "yyyy/MM/dd";
            this.aTo.Format = DateTimePickerFormat.Custom;
            this.aTo.Location = new System.Drawing.Point(240, 15);
            this.aTo.Name = "aTo";
            this.aTo.Size = new System.Drawing.Size(140, 28);
            this.aTo.TabIndex = 1;
            this.aGenerate.Location = new System.Drawing.Point(400, 12);
            this.aGenerate.Name = "aGenerate";
            this.aGenerate.Size = new System.Drawing.Size(90, 34);
            this.aGenerate.TabIndex = 2;
            this.aGenerate.Text = "生成";
            this.aGenerate.Click += new EventHandler(this.aGenerate_Click);
            this.aClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.aClose.Location = new System.Drawing.Point(535, 12);
            this.aClose.Name = "aClose";
            this.aClose.Size = new System.Drawing.Size(90, 34);
            this.aClose.TabIndex = 3;
            this.aClose.Text = "關閉";
            this.aClose.Click += new EventHandler(this.aClose_Click);
            this.aList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.aList.Location = new System.Drawing.Point(15, 58);
            this.aList.Name = "aList";
            this.aList.Size = new System.Drawing.Size(610, 330);
            this.aList.TabIndex = 4;
            this.CancelButton = this.aClose;
            this.ClientSize = new System.Drawing.Size(640, 425);
            this.Controls.AddRange(new Control[] { this.label1, this.aFrom, this.label2, this.aTo, this.aGenerate, this.aClose, this.aList });
            this.Font = Common.GetFont(12F, System.Drawing.FontStyle.Regular);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "生成費用";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
