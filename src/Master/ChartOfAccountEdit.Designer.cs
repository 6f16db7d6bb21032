namespace rental.Master
{
    partial class ChartOfAccountEdit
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChartOfAccountEdit));
            this.aKind = new System.Windows.Forms.ComboBox();
            this.aName = new System.Windows.Forms.TextBox();
            this.aCode = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.aOtherName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.aStartDateRemark = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.aBalance = new memdb.controls.numberinput();
            this.label5 = new System.Windows.Forms.Label();
            this.aCOAType = new ListingCommand();
            this.SuspendLayout();
            // 
            // aKind
            // 
            this.aKind.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.aKind.FormattingEnabled = true;
            this.aKind.Location = new System.Drawing.Point(96, 115);
            this.aKind.Name = "aKind";
            this.aKind.Size = new System.Drawing.Size(140, 28);
            this.aKind.TabIndex = 3;
            // 
            // aName
            // 
            this.aName.Location = new System.Drawing.Point(96, 47);
            this.aName.Name = "aName";
            this.aName.Size = new System.Drawing.Size(356, 28);
            this.aName.TabIndex = 1;
            // 
            // aCode
            // 
            this.aCode.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.aCode.Location = new System.Drawing.Point(96, 13);
            this.aCode.Name = "aCode";
            this.aCode.Size = new System.Drawing.Size(134, 28);
            this.aCode.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(41, 118);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(45, 20);
            this.label4.TabIndex = 15;
            this.label4.Text = "類別:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(41, 51);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 20);
            this.label3.TabIndex = 16;
            this.label3.Text = "名稱:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(41, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 20);
            this.label2.TabIndex = 14;
            this.label2.Text = "編號:";
            // 
            // aOtherName
            // 
            this.aOtherName.Location = new System.Drawing.Point(96, 81);
            this.aOtherName.Name = "aOtherName";
            this.aOtherName.Size = new System.Drawing.Size(356, 28);
            this.aOtherName.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 85);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 20);
            this.label1.TabIndex = 18;
            this.label1.Text = "其他名稱:";
            // 
            // aStartDateRemark
            // 
            this.aStartDateRemark.Font = new System.Drawing.Font("Microsoft JhengHei UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.aStartDateRemark.ForeColor = System.Drawing.Color.Red;
            this.aStartDateRemark.Location = new System.Drawing.Point(335, 225);
            this.aStartDateRemark.Name = "aStartDateRemark";
            this.aStartDateRemark.Size = new System.Drawing.Size(140, 42);
            this.aStartDateRemark.TabIndex = 52;
            this.aStartDateRemark.Text = "-";
            this.aStartDateRemark.Visible = false;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(250, 198);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 20);
            this.label9.TabIndex = 51;
            this.label9.Text = "初始金額:";
            this.label9.Visible = false;
            // 
            // aBalance
            // 
            this.aBalance.AllowDecimal = true;
            this.aBalance.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.aBalance.Location = new System.Drawing.Point(335, 194);
            this.aBalance.Name = "aBalance";
            this.aBalance.Size = new System.Drawing.Size(140, 28);
            this.aBalance.TabIndex = 5;
            this.aBalance.Text = "0";
            this.aBalance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.aBalance.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(41, 152);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(45, 20);
            this.label5.TabIndex = 53;
            this.label5.Text = "分類:";
            // 
            // aCOAType
            // 
            this.aCOAType.Caption = "";
            this.aCOAType.CheckSql = "";
            this.aCOAType.CheckSqlList = ((System.Collections.Generic.List<string>)(resources.GetObject("aCOAType.CheckSqlList")));
            this.aCOAType.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.aCOAType.Location = new System.Drawing.Point(93, 146);
            this.aCOAType.Margin = new System.Windows.Forms.Padding(5, 4, 5, 4);
            this.aCOAType.Name = "aCOAType";
            this.aCOAType.SelectedValue = null;
            this.aCOAType.ShowAmount = false;
            this.aCOAType.Size = new System.Drawing.Size(382, 42);
            this.aCOAType.TabIndex = 4;
            this.aCOAType.Type = ListingType.Area;
            // 
            // ChartOfAccountEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.aStartDateRemark);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.aBalance);
            this.Controls.Add(this.aOtherName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.aKind);
            this.Controls.Add(this.aName);
            this.Controls.Add(this.aCode);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.aCOAType);
            this.Controls.Add(this.label5);
            this.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "ChartOfAccountEdit";
            this.Size = new System.Drawing.Size(488, 286);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox aKind;
        private System.Windows.Forms.TextBox aName;
        private System.Windows.Forms.TextBox aCode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox aOtherName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label aStartDateRemark;
        private System.Windows.Forms.Label label9;
        private memdb.controls.numberinput aBalance;
        private System.Windows.Forms.Label label5;
        private ListingCommand aCOAType;
    }
}
