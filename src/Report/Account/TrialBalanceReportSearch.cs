using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace rental.Report.Account
{
    /// <summary>
    /// The filters of the trial balance and the balance sheet: the as-of date, owner, flat and
    /// type. 全部 gives -1 for owner and flat and 0 for the type.
    /// </summary>
    public class TrialBalanceReportSearch : UserControl
    {
        public event EventHandler OnSearch;

        public TrialBalanceReportSearch()
        {
            InitializeComponent();

            DataTable _Types = new DataTable();
            _Types.Columns.Add("_auto_id", typeof(int));
            _Types.Columns.Add("name", typeof(string));
            _Types.Rows.Add(0, "全部");
            foreach (EventType _Type in Enum.GetValues(typeof(EventType))) _Types.Rows.Add((int)_Type, Common.GetEventCaption(_Type));
            aType.DataSource = _Types;
            aType.ValueMember = "_auto_id";
            aType.DisplayMember = "name";

            aOwner.DataSource = LoadList("select _auto_id, own_name as name from [Owner] where own_enabled=1 order by own_name");
            aOwner.ValueMember = "_auto_id";
            aOwner.DisplayMember = "name";

            aFlat.DataSource = LoadList("select _auto_id, flat_code as name from [Flat] order by flat_code");
            aFlat.ValueMember = "_auto_id";
            aFlat.DisplayMember = "name";
        }

        /// <summary>
        /// The rows of pSql after a first row 全部 with id -1.
        /// </summary>
        private DataTable LoadList(string pSql)
        {
            DataTable _Result = new DataTable();
            _Result.Columns.Add("_auto_id", typeof(long));
            _Result.Columns.Add("name", typeof(string));
            _Result.Rows.Add(-1L, "全部");
            foreach (DataRow _Row in Common.DBController.Fill(pSql).Rows) _Result.Rows.Add(Convert.ToInt64(_Row["_auto_id"]), _Row["name"].ToString());
            return _Result;
        }

        public DateTime Date
        {
            get { return aDate.Value.Date; }
            set { aDate.Value = value.Date; }
        }

        public long GetOwnerAutoID()
        {
            return aOwner.SelectedValue == null ? -1 : Convert.ToInt64(aOwner.SelectedValue);
        }

        public long GetFlatAutoID()
        {
            return aFlat.SelectedValue == null ? -1 : Convert.ToInt64(aFlat.SelectedValue);
        }

        public EventType GetEventType()
        {
            return aType.SelectedValue == null ? 0 : (EventType)Convert.ToInt32(aType.SelectedValue);
        }

        /// <summary>
        /// The chosen filters after pLineBreak, or "" when every filter is 全部.
        /// </summary>
        public string GetFilterTitle(string pLineBreak)
        {
            List<string> _Filters = new List<string>();
            if (GetOwnerAutoID() > -1) _Filters.Add("業主：" + aOwner.Text);
            if (GetFlatAutoID() > -1) _Filters.Add("物業：" + aFlat.Text);
            if (GetEventType() > 0) _Filters.Add("類別：" + aType.Text);
            return _Filters.Count == 0 ? "" : pLineBreak + string.Join("  ", _Filters);
        }

        private void aSearch_Click(object sender, EventArgs e)
        {
            if (OnSearch != null) OnSearch(this, EventArgs.Empty);
        }

        #region designer
        private Label aDateLabel;
        private DateTimePicker aDate;
        private Label aOwnerLabel;
        private ComboBox aOwner;
        private Label aFlatLabel;
        private ComboBox aFlat;
        private Label aTypeLabel;
        private ComboBox aType;
        private Button aSearch;

        private void InitializeComponent()
        {
            aDateLabel = new Label { Text = "截至", Location = new Point(10, 12), AutoSize = true };
            aDate = new DateTimePicker { Name = "aDate", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd", Location = new Point(60, 8), Width = 130 };
            aOwnerLabel = new Label { Text = "業主", Location = new Point(205, 12), AutoSize = true };
            aOwner = new ComboBox { Name = "aOwner", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(255, 8), Width = 160 };
            aFlatLabel = new Label { Text = "物業", Location = new Point(430, 12), AutoSize = true };
            aFlat = new ComboBox { Name = "aFlat", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(480, 8), Width = 120 };
            aTypeLabel = new Label { Text = "類別", Location = new Point(615, 12), AutoSize = true };
            aType = new ComboBox { Name = "aType", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(665, 8), Width = 90 };
            aSearch = new Button { Name = "aSearch", Text = "搜尋", Location = new Point(770, 5), Size = new Size(90, 34) };
            aSearch.Click += aSearch_Click;

            Controls.AddRange(new Control[] { aDateLabel, aDate, aOwnerLabel, aOwner, aFlatLabel, aFlat, aTypeLabel, aType, aSearch });
            Font = new Font(Font.FontFamily, 12f);
            Size = new Size(880, 45);
        }
        #endregion
    }
}
