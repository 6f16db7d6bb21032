/*
 * Shows the product, version and machine key as fixed details and lets the user edit the stored
 * company name and serial.
 */
using System;
using System.Windows.Forms;

namespace rental.General
{
    /// <summary>
    /// Shows the product, its version and this machine's key, and takes the registration: the
    /// company and serial are saved on OK, for Program.IsPasswordOk to check on the next start.
    /// </summary>
    public class AboutForm : Form
    {
        public AboutForm()
        {
            InitializeComponent();
            aProduct.Text = Common.GetCurrentFileInfo().ProductName;
            aVersion.Text = Common.GetVersion();
            aHDKey.Text = Common.HDKey;
            aCompany.Text = Common.GetSetting("company", "");
            aSerial.Text = Common.GetSetting("serial", "");
        }

        private void aOK_Click(object sender, EventArgs e)
        {
            // Both values are trimmed before saving; Cancel saves nothing, because it only closes
            // the form through its DialogResult.
            Common.SetSetting("company", aCompany.Text.Trim());
            Common.SetSetting("serial", aSerial.Text.Trim());
            // Setting DialogResult closes the modal form and tells the caller the values were
            // saved.
            DialogResult = DialogResult.OK;
        }

        #region 自動產生的程式碼

        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label aProduct;
        private Label aVersion;
        /// <summary>
        /// A read-only text box rather than a label, so the key can still be selected.
        /// </summary>
        private TextBox aHDKey;
        private TextBox aCompany;
        private TextBox aSerial;
        private Button aOK;
        private Button aCancel;

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.aProduct = new Label();
            this.aVersion = new Label();
            this.aHDKey = new TextBox();
            this.aCompany = new TextBox();
            this.aSerial = new TextBox();
            this.aOK = new Button();
            this.aCancel = new Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(20, 20);
            this.label1.Size = new System.Drawing.Size(90, 24);
            this.label1.Text = "產品:";
            this.aProduct.Location = new System.Drawing.Point(115, 20);
            this.aProduct.Size = new System.Drawing.Size(300, 24);
            this.label2.Location = new System.Drawing.Point(20, 55);
            this.label2.Size = new System.Drawing.Size(90, 24);
            this.label2.Text = "版本:";
            this.aVersion.Location = new System.Drawing.Point(115, 55);
            this.aVersion.Size = new System.Drawing.Size(300, 24);
            this.label3.Location = new System.Drawing.Point(20, 90);
            this.label3.Size = new System.Drawing.Size(90, 24);
            this.label3.Text = "HD:";
            this.aHDKey.Location = new System.Drawing.Point(115, 87);
            this.aHDKey.ReadOnly = true;
            this.aHDKey.Size = new System.Drawing.Size(300, 28);
            this.aHDKey.TabStop = false;
            this.label4.Location = new System.Drawing.Point(20, 130);
            this.label4.Size = new System.Drawing.Size(90, 24);
            this.label4.Text = "公司名稱:";
            this.aCompany.Location = new System.Drawing.Point(115, 127);
            this.aCompany.Name = "aCompany";
            this.aCompany.Size = new System.Drawing.Size(300, 28);
            this.aCompany.TabIndex = 0;
            this.label5.Location = new System.Drawing.Point(20, 170);
            this.label5.Size = new System.Drawing.Size(90, 24);
            this.label5.Text = "註冊碼:";
            this.aSerial.Location = new System.Drawing.Point(115, 167);
            this.aSerial.Name = "aSerial";
            this.aSerial.Size = new System.Drawing.Size(300, 28);
            this.aSerial.TabIndex = 1;
            this.aOK.Location = new System.Drawing.Point(215, 215);
            this.aOK.Name = "aOK";
            this.aOK.Size = new System.Drawing.Size(95, 34);
            this.aOK.TabIndex = 2;
            this.aOK.Text = "確定";
            this.aOK.Click += new EventHandler(this.aOK_Click);
            this.aCancel.DialogResult = DialogResult.Cancel;
            this.aCancel.Location = new System.Drawing.Point(320, 215);
            this.aCancel.Name = "aCancel";
            this.aCancel.Size = new System.Drawing.Size(95, 34);
            this.aCancel.TabIndex = 3;
            this.aCancel.Text = "取消";
            this.AcceptButton = this.aOK;
            this.CancelButton = this.aCancel;
            this.ClientSize = new System.Drawing.Size(440, 270);
            this.Controls.AddRange(new Control[] { this.label1, this.aProduct, this.label2, this.aVersion, this.label3, this.aHDKey,
                this.label4, this.aCompany, this.label5, this.aSerial, this.aOK, this.aCancel });
            this.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "關於 / 註冊";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
