using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace rental
{
    /// <summary>
    /// The search panel of the donation listing and reports: a date range, member fields, gender,
    /// one tick per membership and a record count. Its search button raises OnSearch.
    /// </summary>
    public class DonationSearch : UserControl
    {
        public event EventHandler OnSearch;

        public DateTime StartDate
        {
            get { return aStartDate.Value.Date; }
            set { aStartDate.Value = value.Date; }
        }

        public DateTime EndDate
        {
            get { return aEndDate.Value.Date; }
            set { aEndDate.Value = value.Date; }
        }

        public string CustomerCode { get { return aCustomerCode.Text.Trim(); } set { aCustomerCode.Text = value; } }
        public string CustomerName { get { return aCustomerName.Text.Trim(); } set { aCustomerName.Text = value; } }
        public string Tel { get { return aTel.Text.Trim(); } set { aTel.Text = value; } }
        public string Email { get { return aEmail.Text.Trim(); } set { aEmail.Text = value; } }
        public string HKID { get { return aHKID.Text.Trim(); } set { aHKID.Text = value; } }

        public DonationSearch()
        {
            InitializeComponent();
            DataTable _Gender = new DataTable();
            _Gender.Columns.Add("_auto_id", typeof(int));
            _Gender.Columns.Add("name", typeof(string));
            _Gender.Rows.Add(-99, "不限");
            _Gender.Rows.Add(1, "男");
            _Gender.Rows.Add(0, "女");
            aGender.DisplayMember = "name";
            aGender.ValueMember = "_auto_id";
            aGender.DataSource = _Gender;
        }

        /// <summary>
        /// Puts one tick per membership on the panel.
        /// </summary>
        public void Init()
        {
            aMembership.Controls.Clear();
            DataTable _DT = Common.DBController.Fill("select _auto_id, mem_caption from Membership order by mem_index, _auto_id");
            foreach (DataRow _Row in _DT.Rows)
            {
                aMembership.Controls.Add(new CheckBox { Text = _Row["mem_caption"].ToString(), Tag = Convert.ToInt64(_Row["_auto_id"]), AutoSize = true });
            }
        }

        /// <summary>
        /// -99 when any gender is wanted.
        /// </summary>
        public int GetGenderAutoID()
        {
            return aGender.SelectedValue == null ? -99 : Convert.ToInt32(aGender.SelectedValue);
        }

        /// <summary>
        /// The ticked memberships' ids joined by commas; empty when none is ticked.
        /// </summary>
        public string GetMemberAutoID()
        {
            return string.Join(",", aMembership.Controls.OfType<CheckBox>().Where(_Box => _Box.Checked).Select(_Box => _Box.Tag.ToString()));
        }

        /// <summary>
        /// The most rows to list; 0 lists all.
        /// </summary>
        public int GetRecordCount()
        {
            return (int)aRecordCount.Value;
        }

        public string GetFilterTitle()
        {
            return string.Format("{0} - {1}", StartDate.ToString("yyyy/MM/dd"), EndDate.ToString("yyyy/MM/dd"));
        }

        #region 自動產生的程式碼

        private DateTimePicker aStartDate;
        private DateTimePicker aEndDate;
        private TextBox aCustomerCode;
        private TextBox aCustomerName;
        private TextBox aTel;
        private TextBox aEmail;
        private TextBox aHKID;
        private ComboBox aGender;
        private NumericUpDown aRecordCount;
        private FlowLayoutPanel aMembership;
        private Button aSearch;

        private void InitializeComponent()
        {
            this.aStartDate = new DateTimePicker { Name = "aStartDate", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd", Width = 130 };
            this.aEndDate = new DateTimePicker { Name = "aEndDate", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd", Width = 130 };
            this.aCustomerCode = new TextBox { Name = "aCustomerCode", Width = 110 };
            this.aCustomerName = new TextBox { Name = "aCustomerName", Width = 140 };
            this.aTel = new TextBox { Name = "aTel", Width = 120 };
            this.aEmail = new TextBox { Name = "aEmail", Width = 160 };
            this.aHKID = new TextBox { Name = "aHKID", Width = 110 };
            this.aGender = new ComboBox { Name = "aGender", DropDownStyle = ComboBoxStyle.DropDownList, Width = 70 };
            this.aRecordCount = new NumericUpDown { Name = "aRecordCount", Maximum = 100000, Width = 80 };
            this.aMembership = new FlowLayoutPanel { Name = "aMembership", AutoSize = true, WrapContents = false, Margin = new Padding(0) };
            this.aSearch = new Button { Name = "aSearch", Text = "搜尋", Size = new Size(90, 32) };
            this.aSearch.Click += (sender, e) => { if (OnSearch != null) OnSearch(this, EventArgs.Empty); };

            FlowLayoutPanel _Panel = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(3) };
            Action<string, Control> _Add = (pCaption, pControl) =>
            {
                if (!string.IsNullOrEmpty(pCaption)) _Panel.Controls.Add(new Label { Text = pCaption, AutoSize = true, Margin = new Padding(3, 7, 0, 0) });
                _Panel.Controls.Add(pControl);
            };
            _Add("日期:", aStartDate);
            _Add("至", aEndDate);
            _Add("統一編號:", aCustomerCode);
            _Add("名稱:", aCustomerName);
            _Add("電話:", aTel);
            _Add("電郵:", aEmail);
            _Add("身份證:", aHKID);
            _Add("性別:", aGender);
            _Add("會籍:", aMembership);
            _Add("記錄數目:", aRecordCount);
            _Add("", aSearch);
            this.Controls.Add(_Panel);
            this.Font = Common.GetFont(12f, FontStyle.Regular);
            this.Name = "DonationSearch";
            this.Size = new Size(1000, 84);
        }

        #endregion
    }
}
