using System.Drawing;
using System.Windows.Forms;
using memdb.controls;

namespace rental.Master
{
    partial class FlatEdit
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.aStopRent = new CheckBox();
            this.aStatus = new Label();
            this.aMainTab = new DevExpress.XtraTab.XtraTabControl();
            this.aFlatTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.aCarTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.aMortgageTabPage = new DevExpress.XtraTab.XtraTabPage();
            this.aCarMainTab = new TabControl();
            this.aCarInfoTabPage = new TabPage();
            this.aCarContractTabPage = new TabPage();
            this.panel2 = new Panel();
            this.aInsuranceTab = new TabControl();
            this.aInsuranceGeneral = new TabPage();
            this.aInsuranceFire = new TabPage();
            this.aMortgageMonthlyPaymentGroup = new GroupBox();
            this.tabControl1 = new TabControl();
            this.aContactTabPage = new TabPage();
            this.aAutoPaidTabPage = new TabPage();
            this.aCostTabPage = new TabPage();
            this.aFileTabPage = new TabPage();
            this.aPaymentTabPage = new TabPage();
            this.panel1 = new Panel();
            this.aExtraTab = new TabControl();
            this.aRemarkTabPage = new TabPage();
            this.aFullAddressTabPage = new TabPage();
            this.SuspendLayout();

            // aStopRent, aStatus
            this.aStopRent.Name = "aStopRent";
            this.aStopRent.Text = "停租";
            this.aStopRent.Location = new Point(10, 6);
            this.aStopRent.AutoSize = true;
            this.aStatus.Name = "aStatus";
            this.aStatus.Location = new Point(110, 6);
            this.aStatus.AutoSize = true;
            this.aStatus.Padding = new Padding(4, 2, 4, 2);
            this.aStatus.Font = new Font(this.Font.FontFamily, 12f, FontStyle.Bold);
            this.aStatus.TextChanged += new System.EventHandler(this.aStatus_TextChanged);

            // aMainTab
            this.aMainTab.Name = "aMainTab";
            this.aMainTab.Location = new Point(5, 38);
            this.aMainTab.Size = new Size(1110, 450);
            this.aMainTab.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.aMainTab.TabPages.Add(this.aFlatTabPage);
            this.aMainTab.TabPages.Add(this.aCarTabPage);
            this.aMainTab.TabPages.Add(this.aMortgageTabPage);

            // aFlatTabPage: building and unit, lease and size, rent, tenant
            this.aFlatTabPage.Name = "aFlatTabPage";
            this.aFlatTabPage.Text = "物業資料";
            this.aArea = AddField(this.aFlatTabPage, "大廈", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, "aArea", 0, 0);
            this.aOwner = AddField(this.aFlatTabPage, "業主", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, "aOwner", 0, 1);
            this.aCode = AddField(this.aFlatTabPage, "物業號", new TextBox(), "aCode", 0, 2);
            this.aContract = AddField(this.aFlatTabPage, "租約號碼", new TextBox(), "aContract", 0, 3);
            this.aBlock = AddField(this.aFlatTabPage, "座數", new TextBox(), "aBlock", 0, 4);
            this.aFloor = AddField(this.aFlatTabPage, "樓層", new TextBox(), "aFloor", 0, 5);
            this.aNumber = AddField(this.aFlatTabPage, "單位", new TextBox(), "aNumber", 0, 6);
            this.aDateRegister = AddField(this.aFlatTabPage, "註冊日期", NewAnniversaryPicker(), "aDateRegister", 0, 7);
            this.aDateRegister.ValueChanged += new System.EventHandler(this.aDateRegister_ValueChanged);
            this.aDateAudit = AddField(this.aFlatTabPage, "審計日期", NewAnniversaryPicker(), "aDateAudit", 0, 8);
            this.aDateAudit.ValueChanged += new System.EventHandler(this.aDateAudit_ValueChanged);
            this.aSalesType = AddField(this.aFlatTabPage, "銷售類別", new ListingCommand(), "aSalesType", 0, 9);

            this.aStartDate = AddField(this.aFlatTabPage, "開始日期", new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd" }, "aStartDate", 1, 0);
            this.aStartDate.ValueChanged += new System.EventHandler(this.aStartDate_ValueChanged);
            this.aEndDate = AddField(this.aFlatTabPage, "結束日期", new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd" }, "aEndDate", 1, 1);
            this.aEndDate.ValueChanged += new System.EventHandler(this.aEndDate_ValueChanged);
            this.aYears = AddField(this.aFlatTabPage, "年期", new numberinput { AllowDecimal = true }, "aYears", 1, 2);
            this.aIncrease = AddField(this.aFlatTabPage, "加幅(%)", new numberinput { AllowDecimal = true }, "aIncrease", 1, 3);
            this.aSize1 = AddField(this.aFlatTabPage, "面積(一)", new numberinput { AllowDecimal = true }, "aSize1", 1, 4);
            this.aSize2 = AddField(this.aFlatTabPage, "面積(二)", new numberinput { AllowDecimal = true }, "aSize2", 1, 5);
            this.aLenght = AddField(this.aFlatTabPage, "長度", new numberinput { AllowDecimal = true }, "aLenght", 1, 6);
            this.aWidth = AddField(this.aFlatTabPage, "闊度", new numberinput { AllowDecimal = true }, "aWidth", 1, 7);

            this.aRentalSize1 = AddField(this.aFlatTabPage, "租金(一)", new numberinput { AllowDecimal = true }, "aRentalSize1", 2, 0);
            this.aRentalSize2 = AddField(this.aFlatTabPage, "租金(二)", new numberinput { AllowDecimal = true }, "aRentalSize2", 2, 1);
            this.aManageSize1 = AddField(this.aFlatTabPage, "管理費(一)", new numberinput { AllowDecimal = true }, "aManageSize1", 2, 2);
            this.aManageSize2 = AddField(this.aFlatTabPage, "管理費(二)", new numberinput { AllowDecimal = true }, "aManageSize2", 2, 3);
            this.aRental = AddField(this.aFlatTabPage, "租金總額", new numberinput { AllowDecimal = true }, "aRental", 2, 4);
            this.aManage = AddField(this.aFlatTabPage, "管理費總額", new numberinput { AllowDecimal = true }, "aManage", 2, 5);
            this.aAverageRent = AddField(this.aFlatTabPage, "平均租金", new numberinput { ReadOnly = true }, "aAverageRent", 2, 6);
            this.aAverageManage = AddField(this.aFlatTabPage, "平均管理費", new numberinput { ReadOnly = true }, "aAverageManage", 2, 7);
            this.aElectric = AddField(this.aFlatTabPage, "電費", new numberinput { AllowDecimal = true }, "aElectric", 2, 8);
            this.aAutopay = AddField(this.aFlatTabPage, "", new CheckBox { Text = "自動轉帳" }, "aAutopay", 2, 9);
            this.aAccount = AddField(this.aFlatTabPage, "轉帳戶口", new TextBox(), "aAccount", 2, 10);
            this.aMaxLimit = AddField(this.aFlatTabPage, "轉帳上限", new numberinput { AllowDecimal = true }, "aMaxLimit", 2, 11);
            foreach (numberinput _Input in new[] { this.aSize1, this.aSize2, this.aRentalSize1, this.aRentalSize2, this.aManageSize1, this.aManageSize2 })
                _Input.TextChanged += new System.EventHandler(this.OnRefreshTotal);

            this.aCustomerName = AddField(this.aFlatTabPage, "租客名稱", new TextBox(), "aCustomerName", 3, 0);
            this.aCustomeOtherName = AddField(this.aFlatTabPage, "其他名稱", new TextBox(), "aCustomeOtherName", 3, 1);
            this.aCustomeOtherName2 = AddField(this.aFlatTabPage, "其他名稱(二)", new TextBox(), "aCustomeOtherName2", 3, 2);
            this.aCompany = AddField(this.aFlatTabPage, "公司", new TextBox(), "aCompany", 3, 3);
            this.aTelephone = AddField(this.aFlatTabPage, "電話", new TextBox(), "aTelephone", 3, 4);
            this.aCompnayFax = AddField(this.aFlatTabPage, "傳真", new TextBox(), "aCompnayFax", 3, 5);
            this.aEmail = AddField(this.aFlatTabPage, "電郵", new TextBox(), "aEmail", 3, 6);
            this.aAddress1 = AddField(this.aFlatTabPage, "地址", new TextBox(), "aAddress1", 3, 7);
            this.aAddress2 = AddField(this.aFlatTabPage, "", new TextBox(), "aAddress2", 3, 8);
            this.aAddress3 = AddField(this.aFlatTabPage, "", new TextBox(), "aAddress3", 3, 9);

            // aCarTabPage: the plate and owner over the caption fields; the contracts
            this.aCarTabPage.Name = "aCarTabPage";
            this.aCarTabPage.Text = "車牌資料";
            this.aCarTabPage.Controls.Add(this.aCarMainTab);
            this.aCarMainTab.Name = "aCarMainTab";
            this.aCarMainTab.Dock = DockStyle.Fill;
            this.aCarMainTab.TabPages.Add(this.aCarInfoTabPage);
            this.aCarMainTab.TabPages.Add(this.aCarContractTabPage);
            this.aCarInfoTabPage.Name = "aCarInfoTabPage";
            this.aCarInfoTabPage.Text = "車牌資料";
            this.aCarInfoTabPage.Padding = new Padding(0, 44, 0, 0);
            this.aCode2 = AddField(this.aCarInfoTabPage, "車牌", new TextBox(), "aCode2", 0, 0);
            this.aOwner2 = AddField(this.aCarInfoTabPage, "車主", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, "aOwner2", 1, 0);
            this.aMainCaptionEdit = new rental.General.CaptionEdit { Name = "aMainCaptionEdit", Dock = DockStyle.Fill };
            this.aCarInfoTabPage.Controls.Add(this.aMainCaptionEdit);
            // The rental fields fill the page above panel2, which keeps the page's bottom padding.
            this.aCarContractTabPage.Name = "aCarContractTabPage";
            this.aCarContractTabPage.Text = "租約";
            this.aCarContractTabPage.Size = new Size(1090, 370);
            this.aCarContractTabPage.Padding = new Padding(0, 0, 0, 190);
            this.panel2.Name = "panel2";
            this.panel2.Location = new Point(0, 180);
            this.panel2.Size = new Size(1090, 190);
            this.panel2.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            this.panel2.Padding = new Padding(0, 42, 0, 0);
            this.aAddContract = AddButton(this.panel2, "新增租約", "aAddContract", 0, this.aAddContract_Click);
            this.aEditContract = AddButton(this.panel2, "修改租約", "aEditContract", 1, this.aEditContract_Click);
            this.aDeleteContract = AddButton(this.panel2, "刪除租約", "aDeleteContract", 2, this.aDeleteContract_Click);
            this.aCarContractTabPage.Controls.Add(this.panel2);

            // aMortgageTabPage: bank and loan; insurance and fire; monthly totals
            this.aMortgageTabPage.Name = "aMortgageTabPage";
            this.aMortgageTabPage.Text = "按揭資料";
            this.aBank = AddField(this.aMortgageTabPage, "按揭銀行", new ListingCommand(), "aBank", 0, 0);
            this.aMortgageNo = AddField(this.aMortgageTabPage, "按揭編號", new TextBox(), "aMortgageNo", 0, 2);
            this.aMortgageAccount = AddField(this.aMortgageTabPage, "按揭戶口", new TextBox(), "aMortgageAccount", 0, 3);
            this.aMortgagePrice = AddField(this.aMortgageTabPage, "樓價", new numberinput { AllowDecimal = true }, "aMortgagePrice", 0, 4);
            this.aMortgagePrice.TextChanged += new System.EventHandler(this.aMortgagePrice_TextChanged);
            this.aMortgageLoan = AddField(this.aMortgageTabPage, "貸款額", new numberinput { AllowDecimal = true }, "aMortgageLoan", 0, 5);
            this.aMortgagePeriod = AddField(this.aMortgageTabPage, "期數(月)", new numberinput(), "aMortgagePeriod", 0, 6);
            this.aMortgagePeriod.TextChanged += new System.EventHandler(this.aMortgagePeriod_TextChanged);
            this.aMortgageEndDate = AddField(this.aMortgageTabPage, "供款日期", new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd" }, "aMortgageEndDate", 0, 7);
            this.aMortgageInterest = AddField(this.aMortgageTabPage, "利率(%)", new numberinput { AllowDecimal = true }, "aMortgageInterest", 0, 8);
            this.aMortgageInterest.TextChanged += new System.EventHandler(this.aMortgageInterest_TextChanged);
            this.aMortgageRate = AddField(this.aMortgageTabPage, "差餉", new numberinput { AllowDecimal = true }, "aMortgageRate", 1, 4);
            this.aMortgageLand = AddField(this.aMortgageTabPage, "地租", new numberinput { AllowDecimal = true }, "aMortgageLand", 1, 5);
            this.aMortgageFee = AddField(this.aMortgageTabPage, "管理費", new numberinput { AllowDecimal = true }, "aMortgageFee", 1, 6);
            this.aMortgageDone = AddField(this.aMortgageTabPage, "", new CheckBox { Text = "按揭已完成" }, "aMortgageDone", 1, 7);

            this.aInsuranceTab.Name = "aInsuranceTab";
            this.aInsuranceTab.Location = new Point(560, 8);
            this.aInsuranceTab.Size = new Size(300, 200);
            this.aInsuranceTab.TabPages.Add(this.aInsuranceGeneral);
            this.aInsuranceTab.TabPages.Add(this.aInsuranceFire);
            this.aInsuranceGeneral.Name = "aInsuranceGeneral";
            this.aInsuranceGeneral.Text = "保險";
            this.aMortgageInsPolicy = AddField(this.aInsuranceGeneral, "保單號碼", new TextBox(), "aMortgageInsPolicy", 0, 0);
            this.aMortgageInsNo = AddField(this.aInsuranceGeneral, "保險編號", new TextBox(), "aMortgageInsNo", 0, 1);
            this.aMortgageInsPrice = AddField(this.aInsuranceGeneral, "保費", new numberinput { AllowDecimal = true }, "aMortgageInsPrice", 0, 2);
            this.aMortgageInsEndDate = AddField(this.aInsuranceGeneral, "到期日", new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd" }, "aMortgageInsEndDate", 0, 3);
            this.aInsuranceFire.Name = "aInsuranceFire";
            this.aInsuranceFire.Text = "火險";
            this.aFirePolicy = AddField(this.aInsuranceFire, "保單號碼", new TextBox(), "aFirePolicy", 0, 0);
            this.aFireNo = AddField(this.aInsuranceFire, "保險編號", new TextBox(), "aFireNo", 0, 1);
            this.aFirePrice = AddField(this.aInsuranceFire, "保費", new numberinput { AllowDecimal = true }, "aFirePrice", 0, 2);
            this.aFireEndDate = AddField(this.aInsuranceFire, "到期日", new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd" }, "aFireEndDate", 0, 3);
            this.aMortgageTabPage.Controls.Add(this.aInsuranceTab);

            this.aMortgageMonthlyPaymentGroup.Name = "aMortgageMonthlyPaymentGroup";
            this.aMortgageMonthlyPaymentGroup.Text = "每月供款";
            this.aMortgageMonthlyPaymentGroup.Location = new Point(560, 215);
            this.aMortgageMonthlyPaymentGroup.Size = new Size(300, 170);
            this.aMortgageMonthPaid = AddField(this.aMortgageMonthlyPaymentGroup, "已供款", new numberinput { ReadOnly = true }, "aMortgageMonthPaid", 0, 0);
            this.aMortgageMonthOutstanding = AddField(this.aMortgageMonthlyPaymentGroup, "未供款", new numberinput { ReadOnly = true }, "aMortgageMonthOutstanding", 0, 1);
            this.aMortgageMonthTotal = AddField(this.aMortgageMonthlyPaymentGroup, "總額", new numberinput { ReadOnly = true }, "aMortgageMonthTotal", 0, 2);
            this.aMortgageMonthPeriod = AddField(this.aMortgageMonthlyPaymentGroup, "期數", new TextBox { ReadOnly = true }, "aMortgageMonthPeriod", 0, 3);
            this.aMortgageTabPage.Controls.Add(this.aMortgageMonthlyPaymentGroup);

            // tabControl1: contacts, rules, costs, files, payments
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Location = new Point(5, 494);
            this.tabControl1.Size = new Size(720, 270);
            this.tabControl1.TabPages.AddRange(new TabPage[] { this.aContactTabPage, this.aAutoPaidTabPage, this.aCostTabPage, this.aFileTabPage, this.aPaymentTabPage });
            this.aContactTabPage.Name = "aContactTabPage";
            this.aContactTabPage.Text = "聯絡人";
            this.aContact = new DataGridView { Name = "aContact", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, MultiSelect = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            this.aContactName = new DataGridViewTextBoxColumn { HeaderText = "聯絡人", Name = "aContactName", Width = 200 };
            this.aContactDepartment = new DataGridViewTextBoxColumn { HeaderText = "部門", Name = "aContactDepartment", Width = 160 };
            this.aContactTel = new DataGridViewTextBoxColumn { HeaderText = "電話", Name = "aContactTel", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            this.aContact.Columns.AddRange(new DataGridViewColumn[] { this.aContactName, this.aContactDepartment, this.aContactTel });
            this.aContact.CellDoubleClick += new DataGridViewCellEventHandler(this.aContact_CellDoubleClick);
            this.panel1.Name = "panel1";
            this.panel1.Dock = DockStyle.Right;
            this.panel1.Width = 100;
            this.aContactAdd = AddButton(this.panel1, "加入", "aContactAdd", 0, this.aContactAdd_Click);
            this.aContactEdit = AddButton(this.panel1, "更改", "aContactEdit", 1, this.aContactEdit_Click);
            this.aContactDelete = AddButton(this.panel1, "刪除", "aContactDelete", 2, this.aContactDelete_Click);
            this.aContactTabPage.Controls.Add(this.aContact);
            this.aContactTabPage.Controls.Add(this.panel1);
            this.aAutoPaidTabPage.Name = "aAutoPaidTabPage";
            this.aAutoPaidTabPage.Text = "自動收費";
            this.aRules = new RulesGridControl { Name = "aRules", Dock = DockStyle.Fill };
            this.aAutoPaidTabPage.Controls.Add(this.aRules);
            this.aCostTabPage.Name = "aCostTabPage";
            this.aCostTabPage.Text = "維修費用";
            this.aCost = new CostGridControl { Name = "aCost", Dock = DockStyle.Fill };
            this.aCostTabPage.Controls.Add(this.aCost);
            this.aFileTabPage.Name = "aFileTabPage";
            this.aFileTabPage.Text = "檔案";
            this.aFileGrid = new rental.General.FileGridControl { Name = "aFileGrid", Dock = DockStyle.Fill };
            this.aFileTabPage.Controls.Add(this.aFileGrid);
            this.aPaymentTabPage.Name = "aPaymentTabPage";
            this.aPaymentTabPage.Text = "供款記錄";
            this.aPaymentGrid = new PaymentGridControl { Name = "aPaymentGrid", Dock = DockStyle.Fill };
            this.aPaymentTabPage.Controls.Add(this.aPaymentGrid);

            // aExtraTab: remark, full address
            this.aExtraTab.Name = "aExtraTab";
            this.aExtraTab.Location = new Point(730, 494);
            this.aExtraTab.Size = new Size(385, 270);
            this.aExtraTab.TabPages.Add(this.aRemarkTabPage);
            this.aExtraTab.TabPages.Add(this.aFullAddressTabPage);
            this.aRemarkTabPage.Name = "aRemarkTabPage";
            this.aRemarkTabPage.Text = "備註";
            this.aRemark = new TextBox { Name = "aRemark", Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
            this.aRemarkTabPage.Controls.Add(this.aRemark);
            this.aFullAddressTabPage.Name = "aFullAddressTabPage";
            this.aFullAddressTabPage.Text = "完整地址";
            this.aFullAddress = new TextBox { Name = "aFullAddress", Multiline = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
            this.aFullAddressTabPage.Controls.Add(this.aFullAddress);

            // FlatEdit
            this.Controls.Add(this.aStopRent);
            this.Controls.Add(this.aStatus);
            this.Controls.Add(this.aMainTab);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.aExtraTab);
            this.Name = "FlatEdit";
            this.Size = new Size(1120, 770);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// A caption and its input in column pColumn, row pRow of a page.
        /// </summary>
        private T AddField<T>(Control pParent, string pCaption, T pInput, string pName, int pColumn, int pRow) where T : Control
        {
            int _X = 8 + pColumn * 275;
            int _Y = 10 + pRow * 34;
            if (!string.IsNullOrEmpty(pCaption))
                pParent.Controls.Add(new Label { Text = pCaption, Location = new Point(_X, _Y + 4), Size = new Size(100, 24) });
            pInput.Name = pName;
            pInput.Location = new Point(_X + 102, _Y);
            if (!(pInput is ListingCommand)) pInput.Width = 165;
            pParent.Controls.Add(pInput);
            return pInput;
        }

        private button AddButton(Control pParent, string pCaption, string pName, int pIndex, System.EventHandler pClick)
        {
            button _Button = new button { Caption = pCaption, Name = pName, Location = new Point(pParent == this.panel1 ? 5 : 5 + pIndex * 110, pParent == this.panel1 ? 5 + pIndex * 40 : 3), Size = new Size(pParent == this.panel1 ? 90 : 105, 36) };
            _Button.Click += pClick;
            pParent.Controls.Add(_Button);
            return _Button;
        }

        /// <summary>
        /// A yearly date: day and month, blank while unchecked.
        /// </summary>
        private static DateTimePicker NewAnniversaryPicker()
        {
            return new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd/MM", ShowCheckBox = true };
        }

        #endregion
    }
}
