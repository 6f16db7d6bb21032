namespace rental.Master.Donation
{
    partial class LocationArea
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
            this.label1 = new System.Windows.Forms.Label();
            this.aCode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.aName1 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.aName2 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.aArea = new ListingCommand();
            this.label5 = new System.Windows.Forms.Label();
            this.aRemark = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 24);
            this.label1.Name = "label1";
            this.label1.Text = "編號:";
            // 
            // aCode
            // 
            this.aCode.Location = new System.Drawing.Point(130, 20);
            this.aCode.Name = "aCode";
            this.aCode.Size = new System.Drawing.Size(300, 28);
            this.aCode.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 64);
            this.label2.Name = "label2";
            this.label2.Text = "名稱:";
            // 
            // aName1
            // 
            this.aName1.Location = new System.Drawing.Point(130, 60);
            this.aName1.Name = "aName1";
            this.aName1.Size = new System.Drawing.Size(300, 28);
            this.aName1.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 104);
            this.label3.Name = "label3";
            this.label3.Text = "其他名稱:";
            // 
            // aName2
            // 
            this.aName2.Location = new System.Drawing.Point(130, 100);
            this.aName2.Name = "aName2";
            this.aName2.Size = new System.Drawing.Size(300, 28);
            this.aName2.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 144);
            this.label4.Name = "label4";
            this.label4.Text = "地區:";
            // 
            // aArea
            // 
            this.aArea.Location = new System.Drawing.Point(130, 140);
            this.aArea.Name = "aArea";
            this.aArea.Size = new System.Drawing.Size(382, 42);
            this.aArea.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 198);
            this.label5.Name = "label5";
            this.label5.Text = "備註:";
            // 
            // aRemark
            // 
            this.aRemark.Location = new System.Drawing.Point(130, 194);
            this.aRemark.Name = "aRemark";
            this.aRemark.Size = new System.Drawing.Size(300, 100);
            this.aRemark.TabIndex = 4;
            this.aRemark.Multiline = true;
            this.aRemark.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // LocationArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.aCode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.aName1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.aName2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.aArea);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.aRemark);
            this.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "LocationArea";
            this.Size = new System.Drawing.Size(560, 316);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox aCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox aName1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox aName2;
        private System.Windows.Forms.Label label4;
        private ListingCommand aArea;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox aRemark;
    }
}
