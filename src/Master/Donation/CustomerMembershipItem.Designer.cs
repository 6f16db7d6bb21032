namespace rental.Master.Donation
{
    partial class CustomerMembershipItem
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
            this.aCheck = new System.Windows.Forms.CheckBox();
            this.aCode = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // aCheck
            // 
            this.aCheck.Location = new System.Drawing.Point(3, 4);
            this.aCheck.Name = "aCheck";
            this.aCheck.Size = new System.Drawing.Size(92, 24);
            this.aCheck.TabIndex = 2;
            this.aCheck.TabStop = false;
            this.aCheck.Text = "泰山之友";
            this.aCheck.UseVisualStyleBackColor = true;
            this.aCheck.CheckedChanged += new System.EventHandler(this.aCheck_CheckedChanged);
            // 
            // aCode
            // 
            this.aCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.aCode.Enabled = false;
            this.aCode.Location = new System.Drawing.Point(101, 2);
            this.aCode.Name = "aCode";
            this.aCode.Size = new System.Drawing.Size(160, 28);
            this.aCode.TabIndex = 3;
            this.aCode.TextChanged += new System.EventHandler(this.aCode_TextChanged);
            // 
            // CustomerMembershipItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.aCode);
            this.Controls.Add(this.aCheck);
            this.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "CustomerMembershipItem";
            this.Size = new System.Drawing.Size(264, 32);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox aCheck;
        private System.Windows.Forms.TextBox aCode;
    }
}
