/*
 * Edits one car rental contract as a fixed form. Each public property reads or writes its control
 * directly, so the values live only in the controls. Clear resets them to blanks and today's date.
 * InitializeComponent builds the form through AddField, with renter fields in a left column at x
 * 10 and dates and drivers in a right column at x 390.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace rental.Master
{
    /// <summary>
    /// The fields of one car rental contract: the renter and the contract's dates and drivers.
    /// </summary>
    public class FlatCarContractEdit : UserControl
    {
        public string RentName { get { return aRentName.Text; } set { aRentName.Text = value; } }
        public string Tel { get { return aTel.Text; } set { aTel.Text = value; } }
        public string Fax { get { return aFax.Text; } set { aFax.Text = value; } }
        public string Email { get { return aEmail.Text; } set { aEmail.Text = value; } }
        public string Address { get { return aAddress.Text; } set { aAddress.Text = value; } }
        public string Remark { get { return aRemark.Text; } set { aRemark.Text = value; } }
        public string Driver { get { return aDriver.Text; } set { aDriver.Text = value; } }
        public string SubDriver1 { get { return aSubDriver1.Text; } set { aSubDriver1.Text = value; } }
        public string SubDriver2 { get { return aSubDriver2.Text; } set { aSubDriver2.Text = value; } }
        public DateTime StartDate { get { return aStartDate.Value; } set { aStartDate.Value = value; } }
        public DateTime EndDate { get { return aEndDate.Value; } set { aEndDate.Value = value; } }

        public FlatCarContractEdit()
        {
            InitializeComponent();
        }

        public void Clear()
        {
            // The chained assignment runs right to left, so every text property ends up as the
            // empty string.
            RentName = Tel = Fax = Email = Address = Remark = Driver = SubDriver1 = SubDriver2 = "";
            // Both dates go back to today; nothing here keeps EndDate at or after StartDate.
            StartDate = DateTime.Today;
            EndDate = DateTime.Today;
        }

        #region 自動產生的程式碼

        private TextBox aRentName;
        private TextBox aTel;
        private TextBox aFax;
        private TextBox aEmail;
        private TextBox aAddress;
        private TextBox aRemark;
        private TextBox aDriver;
        private TextBox aSubDriver1;
        private TextBox aSubDriver2;
        private DateTimePicker aStartDate;
        private DateTimePicker aEndDate;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.aRentName = AddField("租客名稱", new TextBox(), "aRentName", 10, 10);
            this.aTel = AddField("聯絡電話", new TextBox(), "aTel", 10, 45);
            this.aFax = AddField("傳真", new TextBox(), "aFax", 10, 80);
            this.aEmail = AddField("電郵", new TextBox(), "aEmail", 10, 115);
            this.aAddress = AddField("地址", new TextBox { Multiline = true, Height = 60 }, "aAddress", 10, 150);
            this.aRemark = AddField("備註", new TextBox { Multiline = true, Height = 60 }, "aRemark", 10, 220);
            this.aStartDate = AddField("開始日期", new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd" }, "aStartDate", 390, 10);
            this.aEndDate = AddField("結束日期", new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd" }, "aEndDate", 390, 45);
            this.aDriver = AddField("司機", new TextBox(), "aDriver", 390, 80);
            this.aSubDriver1 = AddField("副司機", new TextBox(), "aSubDriver1", 390, 115);
            this.aSubDriver2 = AddField("副司機", new TextBox(), "aSubDriver2", 390, 150);
            this.Name = "FlatCarContractEdit";
            this.Size = new Size(770, 300);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Places the caption 4 px lower than the input so their text lines up, and the input 100
        /// px to the right at a fixed width of 250. The right column thus ends at 390 + 100 + 250 =
        /// 740, inside the 770 px control. Returns the input as its own type so the caller stores
        /// it without a cast.
        /// </summary>
        private T AddField<T>(string pCaption, T pInput, string pName, int pX, int pY) where T : Control
        {
            this.Controls.Add(new Label { Text = pCaption, Location = new Point(pX, pY + 4), Size = new Size(95, 24) });
            pInput.Name = pName;
            pInput.Location = new Point(pX + 100, pY);
            pInput.Width = 250;
            this.Controls.Add(pInput);
            return pInput;
        }

        #endregion
    }
}
