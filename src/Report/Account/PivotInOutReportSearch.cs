using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace rental.Report.Account
{
    /// <summary>
    /// The filters of the income and expense reports: year and month (this month at first), owner
    /// (全部 gives -1) and type (物業 or 車牌). Its search button raises OnSearch.
    /// </summary>
    public class PivotInOutReportSearch : UserControl
    {
        public event EventHandler OnSearch;

        public PivotInOutReportSearch()
        {
            InitializeComponent();
            DateTime _Today = DateTime.Today;
            aYear.Value = _Today.Year;
            aMonth.Value = _Today.Month;

            aOwner.Items.Add(new KeyValue { AutoID = -1, Caption = "全部" });
            foreach (DataRow _Row in Common.DBController.Fill("select _auto_id, own_name from [Owner] order by own_name").Rows)
            {
                aOwner.Items.Add(new KeyValue { AutoID = Convert.ToInt64(_Row["_auto_id"]), Caption = _Row["own_name"].ToString() });
            }
            aOwner.SelectedIndex = 0;

            foreach (EventType _Type in Enum.GetValues(typeof(EventType)))
            {
                aType.Items.Add(new KeyValue { AutoID = (int)_Type, Caption = Common.GetEventCaption(_Type) });
            }
            aType.SelectedIndex = 0;
        }

        public int Year
        {
            get { return (int)aYear.Value; }
            set { aYear.Value = value; }
        }

        public int Month
        {
            get { return (int)aMonth.Value; }
            set { aMonth.Value = value; }
        }

        public long GetOwnerAutoID()
        {
            return ((KeyValue)aOwner.SelectedItem).AutoID;
        }

        public string GetOwnerName()
        {
            return ((KeyValue)aOwner.SelectedItem).Caption;
        }

        public void SetTypeAutoID(int pTypeAutoID)
        {
            for (int i = 0; i < aType.Items.Count; i++)
            {
                if (((KeyValue)aType.Items[i]).AutoID == pTypeAutoID) aType.SelectedIndex = i;
            }
        }

        public long GetTypeAutoID()
        {
            return ((KeyValue)aType.SelectedItem).AutoID;
        }

        public EventType GetEventType()
        {
            return (EventType)GetTypeAutoID();
        }

        public void HideOwner()
        {
            aOwnerLabel.Visible = false;
            aOwner.Visible = false;
        }

        public void HideMonth()
        {
            aMonthLabel.Visible = false;
            aMonth.Visible = false;
        }

        public void PerformSearch()
        {
            if (OnSearch != null) OnSearch(this, EventArgs.Empty);
        }

        private void aSearch_Click(object sender, EventArgs e)
        {
            PerformSearch();
        }

        #region designer
        private Label aYearLabel;
        private NumericUpDown aYear;
        private Label aMonthLabel;
        private NumericUpDown aMonth;
        private Label aOwnerLabel;
        private ComboBox aOwner;
        private Label aTypeLabel;
        private ComboBox aType;
        private Button aSearch;

        private void InitializeComponent()
        {
            aYearLabel = new Label { Text = "年", Location = new Point(10, 12), AutoSize = true };
            aYear = new NumericUpDown { Name = "aYear", Minimum = 1900, Maximum = 9999, Location = new Point(45, 8), Width = 80 };
            aMonthLabel = new Label { Text = "月", Location = new Point(140, 12), AutoSize = true };
            aMonth = new NumericUpDown { Name = "aMonth", Minimum = 1, Maximum = 12, Location = new Point(175, 8), Width = 60 };
            aOwnerLabel = new Label { Text = "業主", Location = new Point(250, 12), AutoSize = true };
            aOwner = new ComboBox { Name = "aOwner", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(300, 8), Width = 180 };
            aTypeLabel = new Label { Text = "類別", Location = new Point(495, 12), AutoSize = true };
            aType = new ComboBox { Name = "aType", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(545, 8), Width = 90 };
            aSearch = new Button { Name = "aSearch", Text = "搜尋", Location = new Point(650, 5), Size = new Size(90, 34) };
            aSearch.Click += aSearch_Click;

            Controls.AddRange(new Control[] { aYearLabel, aYear, aMonthLabel, aMonth, aOwnerLabel, aOwner, aTypeLabel, aType, aSearch });
            Font = new Font(Font.FontFamily, 12f);
            Size = new Size(760, 45);
        }
        #endregion
    }
}
