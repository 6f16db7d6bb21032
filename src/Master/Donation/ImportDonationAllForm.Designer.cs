namespace rental.Master.Donation
{
    partial class ImportDonationAllForm
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗體設計工具產生的程式碼

        /// <summary>
        /// 設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // aImportType
            // 
            this.aImportType.Size = new System.Drawing.Size(90, 28);
            // 
            // aDelimiter
            // 
            this.aDelimiter.Size = new System.Drawing.Size(62, 28);
            // 
            // ImportDonationAllForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(863, 450);
            this.Name = "ImportDonationAllForm";
            this.Text = "ImportDonationAllForm";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


    }
}
