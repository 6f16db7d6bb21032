namespace rental.General
{
    partial class SettingsForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.aTabControl = new System.Windows.Forms.TabControl();
            this.aListingTabPage = new System.Windows.Forms.TabPage();
            this.label1 = new System.Windows.Forms.Label();
            this.aDonationMethod = new ListingCommand();
            this.label2 = new System.Windows.Forms.Label();
            this.aDonationType = new ListingCommand();
            this.label3 = new System.Windows.Forms.Label();
            this.aCreditCardType = new ListingCommand();
            this.label4 = new System.Windows.Forms.Label();
            this.aCOAType = new ListingCommand();
            this.label5 = new System.Windows.Forms.Label();
            this.aSalesType = new ListingCommand();
            this.label6 = new System.Windows.Forms.Label();
            this.aLocationArea = new ListingCommand();
            this.label7 = new System.Windows.Forms.Label();
            this.aSickType = new ListingCommand();
            this.label8 = new System.Windows.Forms.Label();
            this.aSickPeriod = new ListingCommand();
            this.label9 = new System.Windows.Forms.Label();
            this.aCancerType = new ListingCommand();
            this.label10 = new System.Windows.Forms.Label();
            this.aHospital = new ListingCommand();
            this.aGeneralTabPage = new System.Windows.Forms.TabPage();
            this.label11 = new System.Windows.Forms.Label();
            this.aYearBefore = new memdb.controls.numberinput();
            this.label12 = new System.Windows.Forms.Label();
            this.aYearAfter = new memdb.controls.numberinput();
            this.label13 = new System.Windows.Forms.Label();
            this.aNextNumber1 = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.aNextNumber2 = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.aNextNumber3 = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.aNextNumberCustomer = new memdb.controls.numberinput();
            this.aCustomerPrefix = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.aNextNumberDonation = new memdb.controls.numberinput();
            this.aDonationPrefix = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.aGeneralPrinter = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.aReportPrinter = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.aReportDesigner = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.aImagePath = new System.Windows.Forms.TextBox();
            this.aGroupTabPage = new System.Windows.Forms.TabPage();
            this.label22 = new System.Windows.Forms.Label();
            this.aGroupGrid = new System.Windows.Forms.DataGridView();
            this.label23 = new System.Windows.Forms.Label();
            this.aGroupBalanceCode = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.aGroupBalanceName = new System.Windows.Forms.TextBox();
            this.aCOATabPage = new System.Windows.Forms.TabPage();
            this.label25 = new System.Windows.Forms.Label();
            this.aCOAMortgage = new System.Windows.Forms.ComboBox();
            this.label26 = new System.Windows.Forms.Label();
            this.aCOAMortgageInterest = new System.Windows.Forms.ComboBox();
            this.label27 = new System.Windows.Forms.Label();
            this.aCOALand = new System.Windows.Forms.ComboBox();
            this.label28 = new System.Windows.Forms.Label();
            this.aCOARate = new System.Windows.Forms.ComboBox();
            this.label29 = new System.Windows.Forms.Label();
            this.aCOAFee = new System.Windows.Forms.ComboBox();
            this.label30 = new System.Windows.Forms.Label();
            this.aCOAInsurance = new System.Windows.Forms.ComboBox();
            this.label31 = new System.Windows.Forms.Label();
            this.aCOAWater = new System.Windows.Forms.ComboBox();
            this.label32 = new System.Windows.Forms.Label();
            this.aCOAElectric = new System.Windows.Forms.ComboBox();
            this.label33 = new System.Windows.Forms.Label();
            this.aCOAProfitLoss = new System.Windows.Forms.ComboBox();
            this.label34 = new System.Windows.Forms.Label();
            this.aCOARetainedProfitLoss = new System.Windows.Forms.ComboBox();
            this.label35 = new System.Windows.Forms.Label();
            this.aSystemInitDate = new System.Windows.Forms.DateTimePicker();
            this.aCompanyTabPage = new System.Windows.Forms.TabPage();
            this.label36 = new System.Windows.Forms.Label();
            this.aCompanyFullName = new System.Windows.Forms.TextBox();
            this.label37 = new System.Windows.Forms.Label();
            this.aCompanyAddress = new System.Windows.Forms.TextBox();
            this.label38 = new System.Windows.Forms.Label();
            this.aCompanyTel = new System.Windows.Forms.TextBox();
            this.label39 = new System.Windows.Forms.Label();
            this.aCompanyFax = new System.Windows.Forms.TextBox();
            this.label40 = new System.Windows.Forms.Label();
            this.aCompanyEmail = new System.Windows.Forms.TextBox();
            this.label41 = new System.Windows.Forms.Label();
            this.aReceiptFooter = new System.Windows.Forms.TextBox();
            this.label42 = new System.Windows.Forms.Label();
            this.aDebitNoteFooter = new System.Windows.Forms.TextBox();
            this.label43 = new System.Windows.Forms.Label();
            this.aDebitNoteDetails = new System.Windows.Forms.TextBox();
            this.aReceiptTabPage = new System.Windows.Forms.TabPage();
            this.label44 = new System.Windows.Forms.Label();
            this.aReceptCompany1 = new System.Windows.Forms.TextBox();
            this.label45 = new System.Windows.Forms.Label();
            this.aReceptCompany2 = new System.Windows.Forms.TextBox();
            this.label46 = new System.Windows.Forms.Label();
            this.aReceptTel = new System.Windows.Forms.TextBox();
            this.label47 = new System.Windows.Forms.Label();
            this.aReceptFax = new System.Windows.Forms.TextBox();
            this.label48 = new System.Windows.Forms.Label();
            this.aReceptEmail = new System.Windows.Forms.TextBox();
            this.label49 = new System.Windows.Forms.Label();
            this.aReceptAddress1 = new System.Windows.Forms.TextBox();
            this.label50 = new System.Windows.Forms.Label();
            this.aReceptAddress2 = new System.Windows.Forms.TextBox();
            this.label51 = new System.Windows.Forms.Label();
            this.aReceptFooter = new System.Windows.Forms.TextBox();
            this.aReportTabPage = new System.Windows.Forms.TabPage();
            this.label52 = new System.Windows.Forms.Label();
            this.aReportSumFlatMortgage = new System.Windows.Forms.TextBox();
            this.label53 = new System.Windows.Forms.Label();
            this.aReportSumFlat = new System.Windows.Forms.TextBox();
            this.label54 = new System.Windows.Forms.Label();
            this.aReportSumCar = new System.Windows.Forms.TextBox();
            this.label55 = new System.Windows.Forms.Label();
            this.aReportSumCOAOthers = new System.Windows.Forms.ComboBox();
            this.label56 = new System.Windows.Forms.Label();
            this.aReportSumCOAMaintenance = new System.Windows.Forms.ComboBox();
            this.aSave = new System.Windows.Forms.Button();
            this.aCancel = new System.Windows.Forms.Button();
            this.aClose = new System.Windows.Forms.Button();
            this.aButtonPanel = new System.Windows.Forms.Panel();
            this.aTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 19);
            this.label1.Name = "label1";
            this.label1.Text = "捐款方法:";
            // 
            // aDonationMethod
            // 
            this.aDonationMethod.Location = new System.Drawing.Point(180, 15);
            this.aDonationMethod.Name = "aDonationMethod";
            this.aDonationMethod.Size = new System.Drawing.Size(382, 42);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 71);
            this.label2.Name = "label2";
            this.label2.Text = "捐款類別:";
            // 
            // aDonationType
            // 
            this.aDonationType.Location = new System.Drawing.Point(180, 67);
            this.aDonationType.Name = "aDonationType";
            this.aDonationType.Size = new System.Drawing.Size(382, 42);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 123);
            this.label3.Name = "label3";
            this.label3.Text = "信用卡類別:";
            // 
            // aCreditCardType
            // 
            this.aCreditCardType.Location = new System.Drawing.Point(180, 119);
            this.aCreditCardType.Name = "aCreditCardType";
            this.aCreditCardType.Size = new System.Drawing.Size(382, 42);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(15, 175);
            this.label4.Name = "label4";
            this.label4.Text = "會計科目分類:";
            // 
            // aCOAType
            // 
            this.aCOAType.Location = new System.Drawing.Point(180, 171);
            this.aCOAType.Name = "aCOAType";
            this.aCOAType.Size = new System.Drawing.Size(382, 42);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 227);
            this.label5.Name = "label5";
            this.label5.Text = "銷售類別:";
            // 
            // aSalesType
            // 
            this.aSalesType.Location = new System.Drawing.Point(180, 223);
            this.aSalesType.Name = "aSalesType";
            this.aSalesType.Size = new System.Drawing.Size(382, 42);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(15, 279);
            this.label6.Name = "label6";
            this.label6.Text = "地區:";
            // 
            // aLocationArea
            // 
            this.aLocationArea.Location = new System.Drawing.Point(180, 275);
            this.aLocationArea.Name = "aLocationArea";
            this.aLocationArea.Size = new System.Drawing.Size(382, 42);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(15, 331);
            this.label7.Name = "label7";
            this.label7.Text = "科目:";
            // 
            // aSickType
            // 
            this.aSickType.Location = new System.Drawing.Point(180, 327);
            this.aSickType.Name = "aSickType";
            this.aSickType.Size = new System.Drawing.Size(382, 42);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(15, 383);
            this.label8.Name = "label8";
            this.label8.Text = "就診期數:";
            // 
            // aSickPeriod
            // 
            this.aSickPeriod.Location = new System.Drawing.Point(180, 379);
            this.aSickPeriod.Name = "aSickPeriod";
            this.aSickPeriod.Size = new System.Drawing.Size(382, 42);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(15, 435);
            this.label9.Name = "label9";
            this.label9.Text = "癌症種類:";
            // 
            // aCancerType
            // 
            this.aCancerType.Location = new System.Drawing.Point(180, 431);
            this.aCancerType.Name = "aCancerType";
            this.aCancerType.Size = new System.Drawing.Size(382, 42);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(15, 487);
            this.label10.Name = "label10";
            this.label10.Text = "覆診醫院:";
            // 
            // aHospital
            // 
            this.aHospital.Location = new System.Drawing.Point(180, 483);
            this.aHospital.Name = "aHospital";
            this.aHospital.Size = new System.Drawing.Size(382, 42);
            // 
            // aListingTabPage
            // 
            this.aListingTabPage.Controls.Add(this.label1);
            this.aListingTabPage.Controls.Add(this.aDonationMethod);
            this.aListingTabPage.Controls.Add(this.label2);
            this.aListingTabPage.Controls.Add(this.aDonationType);
            this.aListingTabPage.Controls.Add(this.label3);
            this.aListingTabPage.Controls.Add(this.aCreditCardType);
            this.aListingTabPage.Controls.Add(this.label4);
            this.aListingTabPage.Controls.Add(this.aCOAType);
            this.aListingTabPage.Controls.Add(this.label5);
            this.aListingTabPage.Controls.Add(this.aSalesType);
            this.aListingTabPage.Controls.Add(this.label6);
            this.aListingTabPage.Controls.Add(this.aLocationArea);
            this.aListingTabPage.Controls.Add(this.label7);
            this.aListingTabPage.Controls.Add(this.aSickType);
            this.aListingTabPage.Controls.Add(this.label8);
            this.aListingTabPage.Controls.Add(this.aSickPeriod);
            this.aListingTabPage.Controls.Add(this.label9);
            this.aListingTabPage.Controls.Add(this.aCancerType);
            this.aListingTabPage.Controls.Add(this.label10);
            this.aListingTabPage.Controls.Add(this.aHospital);
            this.aListingTabPage.AutoScroll = true;
            this.aListingTabPage.Name = "aListingTabPage";
            this.aListingTabPage.Text = "選擇設定";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(15, 19);
            this.label11.Name = "label11";
            this.label11.Text = "過去年數:";
            // 
            // aYearBefore
            // 
            this.aYearBefore.Location = new System.Drawing.Point(180, 15);
            this.aYearBefore.Name = "aYearBefore";
            this.aYearBefore.Size = new System.Drawing.Size(120, 28);
            this.aYearBefore.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(15, 57);
            this.label12.Name = "label12";
            this.label12.Text = "預測年數:";
            // 
            // aYearAfter
            // 
            this.aYearAfter.Location = new System.Drawing.Point(180, 53);
            this.aYearAfter.Name = "aYearAfter";
            this.aYearAfter.Size = new System.Drawing.Size(120, 28);
            this.aYearAfter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(15, 95);
            this.label13.Name = "label13";
            this.label13.Text = "單據編號 1:";
            // 
            // aNextNumber1
            // 
            this.aNextNumber1.Location = new System.Drawing.Point(180, 91);
            this.aNextNumber1.Name = "aNextNumber1";
            this.aNextNumber1.Size = new System.Drawing.Size(400, 28);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(15, 133);
            this.label14.Name = "label14";
            this.label14.Text = "單據編號 2:";
            // 
            // aNextNumber2
            // 
            this.aNextNumber2.Location = new System.Drawing.Point(180, 129);
            this.aNextNumber2.Name = "aNextNumber2";
            this.aNextNumber2.Size = new System.Drawing.Size(400, 28);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(15, 171);
            this.label15.Name = "label15";
            this.label15.Text = "單據編號 3:";
            // 
            // aNextNumber3
            // 
            this.aNextNumber3.Location = new System.Drawing.Point(180, 167);
            this.aNextNumber3.Name = "aNextNumber3";
            this.aNextNumber3.Size = new System.Drawing.Size(400, 28);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(15, 209);
            this.label16.Name = "label16";
            this.label16.Text = "下一個會員編號:";
            // 
            // aNextNumberCustomer
            // 
            this.aCustomerPrefix.Location = new System.Drawing.Point(180, 205);
            this.aCustomerPrefix.Name = "aCustomerPrefix";
            this.aCustomerPrefix.Size = new System.Drawing.Size(40, 28);
            this.aCustomerPrefix.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.aNextNumberCustomer.Location = new System.Drawing.Point(222, 205);
            this.aNextNumberCustomer.Name = "aNextNumberCustomer";
            this.aNextNumberCustomer.Size = new System.Drawing.Size(120, 28);
            this.aNextNumberCustomer.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(15, 247);
            this.label17.Name = "label17";
            this.label17.Text = "下一個捐款編號:";
            // 
            // aNextNumberDonation
            // 
            this.aDonationPrefix.Location = new System.Drawing.Point(180, 243);
            this.aDonationPrefix.Name = "aDonationPrefix";
            this.aDonationPrefix.Size = new System.Drawing.Size(40, 28);
            this.aDonationPrefix.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.aNextNumberDonation.Location = new System.Drawing.Point(222, 243);
            this.aNextNumberDonation.Name = "aNextNumberDonation";
            this.aNextNumberDonation.Size = new System.Drawing.Size(120, 28);
            this.aNextNumberDonation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(15, 285);
            this.label18.Name = "label18";
            this.label18.Text = "一般印表機:";
            // 
            // aGeneralPrinter
            // 
            this.aGeneralPrinter.Location = new System.Drawing.Point(180, 281);
            this.aGeneralPrinter.Name = "aGeneralPrinter";
            this.aGeneralPrinter.Size = new System.Drawing.Size(400, 28);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(15, 323);
            this.label19.Name = "label19";
            this.label19.Text = "報表印表機:";
            // 
            // aReportPrinter
            // 
            this.aReportPrinter.Location = new System.Drawing.Point(180, 319);
            this.aReportPrinter.Name = "aReportPrinter";
            this.aReportPrinter.Size = new System.Drawing.Size(400, 28);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(15, 361);
            this.label20.Name = "label20";
            this.label20.Text = "報表設計:";
            // 
            // aReportDesigner
            // 
            this.aReportDesigner.Location = new System.Drawing.Point(180, 357);
            this.aReportDesigner.Name = "aReportDesigner";
            this.aReportDesigner.Size = new System.Drawing.Size(400, 28);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(15, 399);
            this.label21.Name = "label21";
            this.label21.Text = "圖片路徑:";
            // 
            // aImagePath
            // 
            this.aImagePath.Location = new System.Drawing.Point(180, 395);
            this.aImagePath.Name = "aImagePath";
            this.aImagePath.Size = new System.Drawing.Size(400, 28);
            // 
            // aGeneralTabPage
            // 
            this.aGeneralTabPage.Controls.Add(this.label11);
            this.aGeneralTabPage.Controls.Add(this.aYearBefore);
            this.aGeneralTabPage.Controls.Add(this.label12);
            this.aGeneralTabPage.Controls.Add(this.aYearAfter);
            this.aGeneralTabPage.Controls.Add(this.label13);
            this.aGeneralTabPage.Controls.Add(this.aNextNumber1);
            this.aGeneralTabPage.Controls.Add(this.label14);
            this.aGeneralTabPage.Controls.Add(this.aNextNumber2);
            this.aGeneralTabPage.Controls.Add(this.label15);
            this.aGeneralTabPage.Controls.Add(this.aNextNumber3);
            this.aGeneralTabPage.Controls.Add(this.aCustomerPrefix);
            this.aGeneralTabPage.Controls.Add(this.label16);
            this.aGeneralTabPage.Controls.Add(this.aNextNumberCustomer);
            this.aGeneralTabPage.Controls.Add(this.aDonationPrefix);
            this.aGeneralTabPage.Controls.Add(this.label17);
            this.aGeneralTabPage.Controls.Add(this.aNextNumberDonation);
            this.aGeneralTabPage.Controls.Add(this.label18);
            this.aGeneralTabPage.Controls.Add(this.aGeneralPrinter);
            this.aGeneralTabPage.Controls.Add(this.label19);
            this.aGeneralTabPage.Controls.Add(this.aReportPrinter);
            this.aGeneralTabPage.Controls.Add(this.label20);
            this.aGeneralTabPage.Controls.Add(this.aReportDesigner);
            this.aGeneralTabPage.Controls.Add(this.label21);
            this.aGeneralTabPage.Controls.Add(this.aImagePath);
            this.aGeneralTabPage.AutoScroll = true;
            this.aGeneralTabPage.Name = "aGeneralTabPage";
            this.aGeneralTabPage.Text = "一般";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(15, 19);
            this.label22.Name = "label22";
            this.label22.Text = "組別:";
            // 
            // aGroupGrid
            // 
            this.aGroupGrid.Location = new System.Drawing.Point(180, 15);
            this.aGroupGrid.Name = "aGroupGrid";
            this.aGroupGrid.Size = new System.Drawing.Size(400, 160);
            this.aGroupGrid.AllowUserToAddRows = false;
            this.aGroupGrid.AllowUserToDeleteRows = false;
            this.aGroupGrid.RowHeadersVisible = false;
            this.aGroupGrid.Columns.Add("grp_code", "編號");
            this.aGroupGrid.Columns.Add("grp_accname", "名稱");
            this.aGroupGrid.Columns[0].Width = 150;
            this.aGroupGrid.Columns[1].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(15, 189);
            this.label23.Name = "label23";
            this.label23.Text = "結餘編號:";
            // 
            // aGroupBalanceCode
            // 
            this.aGroupBalanceCode.Location = new System.Drawing.Point(180, 185);
            this.aGroupBalanceCode.Name = "aGroupBalanceCode";
            this.aGroupBalanceCode.Size = new System.Drawing.Size(400, 28);
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(15, 227);
            this.label24.Name = "label24";
            this.label24.Text = "結餘名稱:";
            // 
            // aGroupBalanceName
            // 
            this.aGroupBalanceName.Location = new System.Drawing.Point(180, 223);
            this.aGroupBalanceName.Name = "aGroupBalanceName";
            this.aGroupBalanceName.Size = new System.Drawing.Size(400, 28);
            // 
            // aGroupTabPage
            // 
            this.aGroupTabPage.Controls.Add(this.label22);
            this.aGroupTabPage.Controls.Add(this.aGroupGrid);
            this.aGroupTabPage.Controls.Add(this.label23);
            this.aGroupTabPage.Controls.Add(this.aGroupBalanceCode);
            this.aGroupTabPage.Controls.Add(this.label24);
            this.aGroupTabPage.Controls.Add(this.aGroupBalanceName);
            this.aGroupTabPage.AutoScroll = true;
            this.aGroupTabPage.Name = "aGroupTabPage";
            this.aGroupTabPage.Text = "會計組別";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(15, 19);
            this.label25.Name = "label25";
            this.label25.Text = "按揭:";
            // 
            // aCOAMortgage
            // 
            this.aCOAMortgage.Location = new System.Drawing.Point(180, 15);
            this.aCOAMortgage.Name = "aCOAMortgage";
            this.aCOAMortgage.Size = new System.Drawing.Size(400, 28);
            this.aCOAMortgage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(15, 57);
            this.label26.Name = "label26";
            this.label26.Text = "按揭利息:";
            // 
            // aCOAMortgageInterest
            // 
            this.aCOAMortgageInterest.Location = new System.Drawing.Point(180, 53);
            this.aCOAMortgageInterest.Name = "aCOAMortgageInterest";
            this.aCOAMortgageInterest.Size = new System.Drawing.Size(400, 28);
            this.aCOAMortgageInterest.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(15, 95);
            this.label27.Name = "label27";
            this.label27.Text = "地租:";
            // 
            // aCOALand
            // 
            this.aCOALand.Location = new System.Drawing.Point(180, 91);
            this.aCOALand.Name = "aCOALand";
            this.aCOALand.Size = new System.Drawing.Size(400, 28);
            this.aCOALand.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(15, 133);
            this.label28.Name = "label28";
            this.label28.Text = "差餉:";
            // 
            // aCOARate
            // 
            this.aCOARate.Location = new System.Drawing.Point(180, 129);
            this.aCOARate.Name = "aCOARate";
            this.aCOARate.Size = new System.Drawing.Size(400, 28);
            this.aCOARate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(15, 171);
            this.label29.Name = "label29";
            this.label29.Text = "管理費:";
            // 
            // aCOAFee
            // 
            this.aCOAFee.Location = new System.Drawing.Point(180, 167);
            this.aCOAFee.Name = "aCOAFee";
            this.aCOAFee.Size = new System.Drawing.Size(400, 28);
            this.aCOAFee.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(15, 209);
            this.label30.Name = "label30";
            this.label30.Text = "保險:";
            // 
            // aCOAInsurance
            // 
            this.aCOAInsurance.Location = new System.Drawing.Point(180, 205);
            this.aCOAInsurance.Name = "aCOAInsurance";
            this.aCOAInsurance.Size = new System.Drawing.Size(400, 28);
            this.aCOAInsurance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Location = new System.Drawing.Point(15, 247);
            this.label31.Name = "label31";
            this.label31.Text = "水費:";
            // 
            // aCOAWater
            // 
            this.aCOAWater.Location = new System.Drawing.Point(180, 243);
            this.aCOAWater.Name = "aCOAWater";
            this.aCOAWater.Size = new System.Drawing.Size(400, 28);
            this.aCOAWater.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(15, 285);
            this.label32.Name = "label32";
            this.label32.Text = "電費:";
            // 
            // aCOAElectric
            // 
            this.aCOAElectric.Location = new System.Drawing.Point(180, 281);
            this.aCOAElectric.Name = "aCOAElectric";
            this.aCOAElectric.Size = new System.Drawing.Size(400, 28);
            this.aCOAElectric.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(15, 323);
            this.label33.Name = "label33";
            this.label33.Text = "本年損益:";
            // 
            // aCOAProfitLoss
            // 
            this.aCOAProfitLoss.Location = new System.Drawing.Point(180, 319);
            this.aCOAProfitLoss.Name = "aCOAProfitLoss";
            this.aCOAProfitLoss.Size = new System.Drawing.Size(400, 28);
            this.aCOAProfitLoss.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(15, 361);
            this.label34.Name = "label34";
            this.label34.Text = "保留損益:";
            // 
            // aCOARetainedProfitLoss
            // 
            this.aCOARetainedProfitLoss.Location = new System.Drawing.Point(180, 357);
            this.aCOARetainedProfitLoss.Name = "aCOARetainedProfitLoss";
            this.aCOARetainedProfitLoss.Size = new System.Drawing.Size(400, 28);
            this.aCOARetainedProfitLoss.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(15, 399);
            this.label35.Name = "label35";
            this.label35.Text = "系統初始日期:";
            // 
            // aSystemInitDate
            // 
            this.aSystemInitDate.Location = new System.Drawing.Point(180, 395);
            this.aSystemInitDate.Name = "aSystemInitDate";
            this.aSystemInitDate.Size = new System.Drawing.Size(160, 28);
            this.aSystemInitDate.CustomFormat = "yyyy/MM/dd";
            this.aSystemInitDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            // 
            // aCOATabPage
            // 
            this.aCOATabPage.Controls.Add(this.label25);
            this.aCOATabPage.Controls.Add(this.aCOAMortgage);
            this.aCOATabPage.Controls.Add(this.label26);
            this.aCOATabPage.Controls.Add(this.aCOAMortgageInterest);
            this.aCOATabPage.Controls.Add(this.label27);
            this.aCOATabPage.Controls.Add(this.aCOALand);
            this.aCOATabPage.Controls.Add(this.label28);
            this.aCOATabPage.Controls.Add(this.aCOARate);
            this.aCOATabPage.Controls.Add(this.label29);
            this.aCOATabPage.Controls.Add(this.aCOAFee);
            this.aCOATabPage.Controls.Add(this.label30);
            this.aCOATabPage.Controls.Add(this.aCOAInsurance);
            this.aCOATabPage.Controls.Add(this.label31);
            this.aCOATabPage.Controls.Add(this.aCOAWater);
            this.aCOATabPage.Controls.Add(this.label32);
            this.aCOATabPage.Controls.Add(this.aCOAElectric);
            this.aCOATabPage.Controls.Add(this.label33);
            this.aCOATabPage.Controls.Add(this.aCOAProfitLoss);
            this.aCOATabPage.Controls.Add(this.label34);
            this.aCOATabPage.Controls.Add(this.aCOARetainedProfitLoss);
            this.aCOATabPage.Controls.Add(this.label35);
            this.aCOATabPage.Controls.Add(this.aSystemInitDate);
            this.aCOATabPage.AutoScroll = true;
            this.aCOATabPage.Name = "aCOATabPage";
            this.aCOATabPage.Text = "會計科目連結";
            // 
            // label36
            // 
            this.label36.AutoSize = true;
            this.label36.Location = new System.Drawing.Point(15, 19);
            this.label36.Name = "label36";
            this.label36.Text = "公司名稱:";
            // 
            // aCompanyFullName
            // 
            this.aCompanyFullName.Location = new System.Drawing.Point(180, 15);
            this.aCompanyFullName.Name = "aCompanyFullName";
            this.aCompanyFullName.Size = new System.Drawing.Size(400, 28);
            // 
            // label37
            // 
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(15, 57);
            this.label37.Name = "label37";
            this.label37.Text = "地址:";
            // 
            // aCompanyAddress
            // 
            this.aCompanyAddress.Location = new System.Drawing.Point(180, 53);
            this.aCompanyAddress.Name = "aCompanyAddress";
            this.aCompanyAddress.Size = new System.Drawing.Size(400, 28);
            // 
            // label38
            // 
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(15, 95);
            this.label38.Name = "label38";
            this.label38.Text = "電話:";
            // 
            // aCompanyTel
            // 
            this.aCompanyTel.Location = new System.Drawing.Point(180, 91);
            this.aCompanyTel.Name = "aCompanyTel";
            this.aCompanyTel.Size = new System.Drawing.Size(400, 28);
            // 
            // label39
            // 
            this.label39.AutoSize = true;
            this.label39.Location = new System.Drawing.Point(15, 133);
            this.label39.Name = "label39";
            this.label39.Text = "傳真:";
            // 
            // aCompanyFax
            // 
            this.aCompanyFax.Location = new System.Drawing.Point(180, 129);
            this.aCompanyFax.Name = "aCompanyFax";
            this.aCompanyFax.Size = new System.Drawing.Size(400, 28);
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(15, 171);
            this.label40.Name = "label40";
            this.label40.Text = "電郵:";
            // 
            // aCompanyEmail
            // 
            this.aCompanyEmail.Location = new System.Drawing.Point(180, 167);
            this.aCompanyEmail.Name = "aCompanyEmail";
            this.aCompanyEmail.Size = new System.Drawing.Size(400, 28);
            // 
            // label41
            // 
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(15, 209);
            this.label41.Name = "label41";
            this.label41.Text = "收據頁尾:";
            // 
            // aReceiptFooter
            // 
            this.aReceiptFooter.Location = new System.Drawing.Point(180, 205);
            this.aReceiptFooter.Name = "aReceiptFooter";
            this.aReceiptFooter.Size = new System.Drawing.Size(400, 90);
            this.aReceiptFooter.Multiline = true;
            this.aReceiptFooter.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(15, 309);
            this.label42.Name = "label42";
            this.label42.Text = "繳款通知頁尾:";
            // 
            // aDebitNoteFooter
            // 
            this.aDebitNoteFooter.Location = new System.Drawing.Point(180, 305);
            this.aDebitNoteFooter.Name = "aDebitNoteFooter";
            this.aDebitNoteFooter.Size = new System.Drawing.Size(400, 90);
            this.aDebitNoteFooter.Multiline = true;
            this.aDebitNoteFooter.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(15, 409);
            this.label43.Name = "label43";
            this.label43.Text = "繳款通知內容:";
            // 
            // aDebitNoteDetails
            // 
            this.aDebitNoteDetails.Location = new System.Drawing.Point(180, 405);
            this.aDebitNoteDetails.Name = "aDebitNoteDetails";
            this.aDebitNoteDetails.Size = new System.Drawing.Size(400, 90);
            this.aDebitNoteDetails.Multiline = true;
            this.aDebitNoteDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // aCompanyTabPage
            // 
            this.aCompanyTabPage.Controls.Add(this.label36);
            this.aCompanyTabPage.Controls.Add(this.aCompanyFullName);
            this.aCompanyTabPage.Controls.Add(this.label37);
            this.aCompanyTabPage.Controls.Add(this.aCompanyAddress);
            this.aCompanyTabPage.Controls.Add(this.label38);
            this.aCompanyTabPage.Controls.Add(this.aCompanyTel);
            this.aCompanyTabPage.Controls.Add(this.label39);
            this.aCompanyTabPage.Controls.Add(this.aCompanyFax);
            this.aCompanyTabPage.Controls.Add(this.label40);
            this.aCompanyTabPage.Controls.Add(this.aCompanyEmail);
            this.aCompanyTabPage.Controls.Add(this.label41);
            this.aCompanyTabPage.Controls.Add(this.aReceiptFooter);
            this.aCompanyTabPage.Controls.Add(this.label42);
            this.aCompanyTabPage.Controls.Add(this.aDebitNoteFooter);
            this.aCompanyTabPage.Controls.Add(this.label43);
            this.aCompanyTabPage.Controls.Add(this.aDebitNoteDetails);
            this.aCompanyTabPage.AutoScroll = true;
            this.aCompanyTabPage.Name = "aCompanyTabPage";
            this.aCompanyTabPage.Text = "公司資料";
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(15, 19);
            this.label44.Name = "label44";
            this.label44.Text = "機構名稱 1:";
            // 
            // aReceptCompany1
            // 
            this.aReceptCompany1.Location = new System.Drawing.Point(180, 15);
            this.aReceptCompany1.Name = "aReceptCompany1";
            this.aReceptCompany1.Size = new System.Drawing.Size(400, 28);
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Location = new System.Drawing.Point(15, 57);
            this.label45.Name = "label45";
            this.label45.Text = "機構名稱 2:";
            // 
            // aReceptCompany2
            // 
            this.aReceptCompany2.Location = new System.Drawing.Point(180, 53);
            this.aReceptCompany2.Name = "aReceptCompany2";
            this.aReceptCompany2.Size = new System.Drawing.Size(400, 28);
            // 
            // label46
            // 
            this.label46.AutoSize = true;
            this.label46.Location = new System.Drawing.Point(15, 95);
            this.label46.Name = "label46";
            this.label46.Text = "電話:";
            // 
            // aReceptTel
            // 
            this.aReceptTel.Location = new System.Drawing.Point(180, 91);
            this.aReceptTel.Name = "aReceptTel";
            this.aReceptTel.Size = new System.Drawing.Size(400, 28);
            // 
            // label47
            // 
            this.label47.AutoSize = true;
            this.label47.Location = new System.Drawing.Point(15, 133);
            this.label47.Name = "label47";
            this.label47.Text = "傳真:";
            // 
            // aReceptFax
            // 
            this.aReceptFax.Location = new System.Drawing.Point(180, 129);
            this.aReceptFax.Name = "aReceptFax";
            this.aReceptFax.Size = new System.Drawing.Size(400, 28);
            // 
            // label48
            // 
            this.label48.AutoSize = true;
            this.label48.Location = new System.Drawing.Point(15, 171);
            this.label48.Name = "label48";
            this.label48.Text = "電郵:";
            // 
            // aReceptEmail
            // 
            this.aReceptEmail.Location = new System.Drawing.Point(180, 167);
            this.aReceptEmail.Name = "aReceptEmail";
            this.aReceptEmail.Size = new System.Drawing.Size(400, 28);
            // 
            // label49
            // 
            this.label49.AutoSize = true;
            this.label49.Location = new System.Drawing.Point(15, 209);
            this.label49.Name = "label49";
            this.label49.Text = "地址 1:";
            // 
            // aReceptAddress1
            // 
            this.aReceptAddress1.Location = new System.Drawing.Point(180, 205);
            this.aReceptAddress1.Name = "aReceptAddress1";
            this.aReceptAddress1.Size = new System.Drawing.Size(400, 28);
            // 
            // label50
            // 
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(15, 247);
            this.label50.Name = "label50";
            this.label50.Text = "地址 2:";
            // 
            // aReceptAddress2
            // 
            this.aReceptAddress2.Location = new System.Drawing.Point(180, 243);
            this.aReceptAddress2.Name = "aReceptAddress2";
            this.aReceptAddress2.Size = new System.Drawing.Size(400, 28);
            // 
            // label51
            // 
            this.label51.AutoSize = true;
            this.label51.Location = new System.Drawing.Point(15, 285);
            this.label51.Name = "label51";
            this.label51.Text = "頁尾:";
            // 
            // aReceptFooter
            // 
            this.aReceptFooter.Location = new System.Drawing.Point(180, 281);
            this.aReceptFooter.Name = "aReceptFooter";
            this.aReceptFooter.Size = new System.Drawing.Size(400, 90);
            this.aReceptFooter.Multiline = true;
            this.aReceptFooter.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // aReceiptTabPage
            // 
            this.aReceiptTabPage.Controls.Add(this.label44);
            this.aReceiptTabPage.Controls.Add(this.aReceptCompany1);
            this.aReceiptTabPage.Controls.Add(this.label45);
            this.aReceiptTabPage.Controls.Add(this.aReceptCompany2);
            this.aReceiptTabPage.Controls.Add(this.label46);
            this.aReceiptTabPage.Controls.Add(this.aReceptTel);
            this.aReceiptTabPage.Controls.Add(this.label47);
            this.aReceiptTabPage.Controls.Add(this.aReceptFax);
            this.aReceiptTabPage.Controls.Add(this.label48);
            this.aReceiptTabPage.Controls.Add(this.aReceptEmail);
            this.aReceiptTabPage.Controls.Add(this.label49);
            this.aReceiptTabPage.Controls.Add(this.aReceptAddress1);
            this.aReceiptTabPage.Controls.Add(this.label50);
            this.aReceiptTabPage.Controls.Add(this.aReceptAddress2);
            this.aReceiptTabPage.Controls.Add(this.label51);
            this.aReceiptTabPage.Controls.Add(this.aReceptFooter);
            this.aReceiptTabPage.AutoScroll = true;
            this.aReceiptTabPage.Name = "aReceiptTabPage";
            this.aReceiptTabPage.Text = "收據";
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(15, 19);
            this.label52.Name = "label52";
            this.label52.Text = "物業按揭匯總:";
            // 
            // aReportSumFlatMortgage
            // 
            this.aReportSumFlatMortgage.Location = new System.Drawing.Point(180, 15);
            this.aReportSumFlatMortgage.Name = "aReportSumFlatMortgage";
            this.aReportSumFlatMortgage.Size = new System.Drawing.Size(400, 90);
            this.aReportSumFlatMortgage.Multiline = true;
            this.aReportSumFlatMortgage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // label53
            // 
            this.label53.AutoSize = true;
            this.label53.Location = new System.Drawing.Point(15, 119);
            this.label53.Name = "label53";
            this.label53.Text = "物業匯總:";
            // 
            // aReportSumFlat
            // 
            this.aReportSumFlat.Location = new System.Drawing.Point(180, 115);
            this.aReportSumFlat.Name = "aReportSumFlat";
            this.aReportSumFlat.Size = new System.Drawing.Size(400, 90);
            this.aReportSumFlat.Multiline = true;
            this.aReportSumFlat.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // label54
            // 
            this.label54.AutoSize = true;
            this.label54.Location = new System.Drawing.Point(15, 219);
            this.label54.Name = "label54";
            this.label54.Text = "車輛匯總:";
            // 
            // aReportSumCar
            // 
            this.aReportSumCar.Location = new System.Drawing.Point(180, 215);
            this.aReportSumCar.Name = "aReportSumCar";
            this.aReportSumCar.Size = new System.Drawing.Size(400, 90);
            this.aReportSumCar.Multiline = true;
            this.aReportSumCar.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // label55
            // 
            this.label55.AutoSize = true;
            this.label55.Location = new System.Drawing.Point(15, 319);
            this.label55.Name = "label55";
            this.label55.Text = "其他科目:";
            // 
            // aReportSumCOAOthers
            // 
            this.aReportSumCOAOthers.Location = new System.Drawing.Point(180, 315);
            this.aReportSumCOAOthers.Name = "aReportSumCOAOthers";
            this.aReportSumCOAOthers.Size = new System.Drawing.Size(400, 28);
            this.aReportSumCOAOthers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label56
            // 
            this.label56.AutoSize = true;
            this.label56.Location = new System.Drawing.Point(15, 357);
            this.label56.Name = "label56";
            this.label56.Text = "維修科目:";
            // 
            // aReportSumCOAMaintenance
            // 
            this.aReportSumCOAMaintenance.Location = new System.Drawing.Point(180, 353);
            this.aReportSumCOAMaintenance.Name = "aReportSumCOAMaintenance";
            this.aReportSumCOAMaintenance.Size = new System.Drawing.Size(400, 28);
            this.aReportSumCOAMaintenance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // aReportTabPage
            // 
            this.aReportTabPage.Controls.Add(this.label52);
            this.aReportTabPage.Controls.Add(this.aReportSumFlatMortgage);
            this.aReportTabPage.Controls.Add(this.label53);
            this.aReportTabPage.Controls.Add(this.aReportSumFlat);
            this.aReportTabPage.Controls.Add(this.label54);
            this.aReportTabPage.Controls.Add(this.aReportSumCar);
            this.aReportTabPage.Controls.Add(this.label55);
            this.aReportTabPage.Controls.Add(this.aReportSumCOAOthers);
            this.aReportTabPage.Controls.Add(this.label56);
            this.aReportTabPage.Controls.Add(this.aReportSumCOAMaintenance);
            this.aReportTabPage.AutoScroll = true;
            this.aReportTabPage.Name = "aReportTabPage";
            this.aReportTabPage.Text = "報表";
            // 
            // aTabControl
            // 
            this.aTabControl.Controls.Add(this.aListingTabPage);
            this.aTabControl.Controls.Add(this.aGeneralTabPage);
            this.aTabControl.Controls.Add(this.aGroupTabPage);
            this.aTabControl.Controls.Add(this.aCOATabPage);
            this.aTabControl.Controls.Add(this.aCompanyTabPage);
            this.aTabControl.Controls.Add(this.aReceiptTabPage);
            this.aTabControl.Controls.Add(this.aReportTabPage);
            this.aTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.aTabControl.Name = "aTabControl";
            // 
            // aSave
            // 
            this.aSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.aSave.Location = new System.Drawing.Point(458, 7);
            this.aSave.Name = "aSave";
            this.aSave.Size = new System.Drawing.Size(100, 36);
            this.aSave.Text = "儲存";
            this.aSave.Click += new System.EventHandler(this.aSave_Click);
            // 
            // aCancel
            // 
            this.aCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.aCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.aCancel.Location = new System.Drawing.Point(568, 7);
            this.aCancel.Name = "aCancel";
            this.aCancel.Size = new System.Drawing.Size(100, 36);
            this.aCancel.Text = "取消";
            // 
            // aClose
            // 
            this.aClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.aClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.aClose.Location = new System.Drawing.Point(568, 7);
            this.aClose.Name = "aClose";
            this.aClose.Size = new System.Drawing.Size(100, 36);
            this.aClose.Text = "關閉";
            this.aClose.Visible = false;
            // 
            // aButtonPanel
            // 
            this.aButtonPanel.Size = new System.Drawing.Size(680, 50);
            this.aButtonPanel.Controls.Add(this.aSave);
            this.aButtonPanel.Controls.Add(this.aCancel);
            this.aButtonPanel.Controls.Add(this.aClose);
            this.aButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            // 
            // SettingsForm
            // 
            this.AcceptButton = this.aSave;
            this.CancelButton = this.aCancel;
            this.ClientSize = new System.Drawing.Size(680, 650);
            this.Controls.Add(this.aTabControl);
            this.Controls.Add(this.aButtonPanel);
            this.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "其他設定";
            this.aTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TabControl aTabControl;
        private System.Windows.Forms.TabPage aListingTabPage;
        private System.Windows.Forms.Label label1;
        private ListingCommand aDonationMethod;
        private System.Windows.Forms.Label label2;
        private ListingCommand aDonationType;
        private System.Windows.Forms.Label label3;
        private ListingCommand aCreditCardType;
        private System.Windows.Forms.Label label4;
        private ListingCommand aCOAType;
        private System.Windows.Forms.Label label5;
        private ListingCommand aSalesType;
        private System.Windows.Forms.Label label6;
        private ListingCommand aLocationArea;
        private System.Windows.Forms.Label label7;
        private ListingCommand aSickType;
        private System.Windows.Forms.Label label8;
        private ListingCommand aSickPeriod;
        private System.Windows.Forms.Label label9;
        private ListingCommand aCancerType;
        private System.Windows.Forms.Label label10;
        private ListingCommand aHospital;
        private System.Windows.Forms.TabPage aGeneralTabPage;
        private System.Windows.Forms.Label label11;
        private memdb.controls.numberinput aYearBefore;
        private System.Windows.Forms.Label label12;
        private memdb.controls.numberinput aYearAfter;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox aNextNumber1;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox aNextNumber2;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox aNextNumber3;
        private System.Windows.Forms.Label label16;
        private memdb.controls.numberinput aNextNumberCustomer;
        private System.Windows.Forms.Label aCustomerPrefix;
        private System.Windows.Forms.Label label17;
        private memdb.controls.numberinput aNextNumberDonation;
        private System.Windows.Forms.Label aDonationPrefix;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox aGeneralPrinter;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox aReportPrinter;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox aReportDesigner;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox aImagePath;
        private System.Windows.Forms.TabPage aGroupTabPage;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.DataGridView aGroupGrid;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox aGroupBalanceCode;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TextBox aGroupBalanceName;
        private System.Windows.Forms.TabPage aCOATabPage;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.ComboBox aCOAMortgage;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.ComboBox aCOAMortgageInterest;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.ComboBox aCOALand;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.ComboBox aCOARate;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.ComboBox aCOAFee;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.ComboBox aCOAInsurance;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.ComboBox aCOAWater;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.ComboBox aCOAElectric;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.ComboBox aCOAProfitLoss;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.ComboBox aCOARetainedProfitLoss;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.DateTimePicker aSystemInitDate;
        private System.Windows.Forms.TabPage aCompanyTabPage;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.TextBox aCompanyFullName;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.TextBox aCompanyAddress;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.TextBox aCompanyTel;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.TextBox aCompanyFax;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.TextBox aCompanyEmail;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.TextBox aReceiptFooter;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.TextBox aDebitNoteFooter;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.TextBox aDebitNoteDetails;
        private System.Windows.Forms.TabPage aReceiptTabPage;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.TextBox aReceptCompany1;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.TextBox aReceptCompany2;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.TextBox aReceptTel;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.TextBox aReceptFax;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.TextBox aReceptEmail;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.TextBox aReceptAddress1;
        private System.Windows.Forms.Label label50;
        private System.Windows.Forms.TextBox aReceptAddress2;
        private System.Windows.Forms.Label label51;
        private System.Windows.Forms.TextBox aReceptFooter;
        private System.Windows.Forms.TabPage aReportTabPage;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.TextBox aReportSumFlatMortgage;
        private System.Windows.Forms.Label label53;
        private System.Windows.Forms.TextBox aReportSumFlat;
        private System.Windows.Forms.Label label54;
        private System.Windows.Forms.TextBox aReportSumCar;
        private System.Windows.Forms.Label label55;
        private System.Windows.Forms.ComboBox aReportSumCOAOthers;
        private System.Windows.Forms.Label label56;
        private System.Windows.Forms.ComboBox aReportSumCOAMaintenance;
        private System.Windows.Forms.Button aSave;
        private System.Windows.Forms.Button aCancel;
        private System.Windows.Forms.Button aClose;
        private System.Windows.Forms.Panel aButtonPanel;
    }
}
