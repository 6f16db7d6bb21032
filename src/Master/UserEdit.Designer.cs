namespace rental.Master
{
    partial class UserEdit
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
            this.aLogin = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.aPassword = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.aName = new System.Windows.Forms.TextBox();
            this.aAdmin = new System.Windows.Forms.CheckBox();
            this.aEnabled = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.aSecurity = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 24);
            this.label1.Name = "label1";
            this.label1.Text = "登入名稱:";
            // 
            // aLogin
            // 
            this.aLogin.Location = new System.Drawing.Point(130, 20);
            this.aLogin.Name = "aLogin";
            this.aLogin.Size = new System.Drawing.Size(300, 28);
            this.aLogin.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 64);
            this.label2.Name = "label2";
            this.label2.Text = "密碼:";
            // 
            // aPassword
            // 
            this.aPassword.Location = new System.Drawing.Point(130, 60);
            this.aPassword.Name = "aPassword";
            this.aPassword.Size = new System.Drawing.Size(300, 28);
            this.aPassword.TabIndex = 1;
            this.aPassword.PasswordChar = '*';
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 104);
            this.label3.Name = "label3";
            this.label3.Text = "名稱:";
            // 
            // aName
            // 
            this.aName.Location = new System.Drawing.Point(130, 100);
            this.aName.Name = "aName";
            this.aName.Size = new System.Drawing.Size(300, 28);
            this.aName.TabIndex = 2;
            // 
            // aAdmin
            // 
            this.aAdmin.Location = new System.Drawing.Point(130, 140);
            this.aAdmin.Name = "aAdmin";
            this.aAdmin.Size = new System.Drawing.Size(200, 28);
            this.aAdmin.TabIndex = 3;
            this.aAdmin.Text = "管理員";
            // 
            // aEnabled
            // 
            this.aEnabled.Location = new System.Drawing.Point(130, 180);
            this.aEnabled.Name = "aEnabled";
            this.aEnabled.Size = new System.Drawing.Size(200, 28);
            this.aEnabled.TabIndex = 4;
            this.aEnabled.Text = "啟用";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 224);
            this.label4.Name = "label4";
            this.label4.Text = "權限:";
            // 
            // aSecurity
            // 
            this.aSecurity.Location = new System.Drawing.Point(130, 220);
            this.aSecurity.Name = "aSecurity";
            this.aSecurity.Size = new System.Drawing.Size(300, 200);
            this.aSecurity.TabIndex = 5;
            this.aSecurity.CheckOnClick = true;
            // 
            // UserEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.aLogin);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.aPassword);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.aName);
            this.Controls.Add(this.aAdmin);
            this.Controls.Add(this.aEnabled);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.aSecurity);
            this.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "UserEdit";
            this.Size = new System.Drawing.Size(480, 442);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox aLogin;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox aPassword;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox aName;
        private System.Windows.Forms.CheckBox aAdmin;
        private System.Windows.Forms.CheckBox aEnabled;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckedListBox aSecurity;
    }
}
