/*
 * Displays one calendar cell's date, code and remark read-only, with a single OK button whose
 * caption names the status change it offers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace rental.General
{
    /// <summary>
    /// Shows one calendar event. OK marks an open event done (完成) or a done event open again
    /// (未完成); the caller writes the change.
    /// </summary>
    public class EventShowForm : Form
    {
        public EventShowForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Call this before showing the form; the OK caption depends on the cell's IsDone and
        /// replaces the form's default 完成.
        /// </summary>
        public void LoadEvent(EventCalendar.CellInfo pCell)
        {
            aDate.Text = pCell.Date.ToString("yyyy/MM/dd");
            aCode.Text = pCell.Code;
            aRemark.Text = pCell.Remark;
            aOK.Text = pCell.IsDone ? "未完成" : "完成";
        }

        #region 自動產生的程式碼

        private Label label1;
        private Label label2;
        private Label label3;
        private TextBox aDate;
        private TextBox aCode;
        private TextBox aRemark;
        private Button aOK;
        private Button aCancel;

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.aDate = new TextBox();
            this.aCode = new TextBox();
            this.aRemark = new TextBox();
            this.aOK = new Button();
            this.aCancel = new Button();
            this.SuspendLayout();
            this.label1.Location = new Point(20, 23);
            this.label1.Size = new Size(70, 24);
            this.label1.Text = "日期:";
            this.label2.Location = new Point(20, 63);
            this.label2.Size = new Size(70, 24);
            this.label2.Text = "編號:";
            this.label3.Location = new Point(20, 103);
            this.label3.Size = new Size(70, 24);
            this.label3.Text = "備註:";
            this.aDate.Location = new Point(95, 20);
            this.aDate.Name = "aDate";
            this.aDate.ReadOnly = true;
            this.aDate.Size = new Size(150, 28);
            this.aDate.TabIndex = 0;
            this.aCode.Location = new Point(95, 60);
            this.aCode.Name = "aCode";
            this.aCode.ReadOnly = true;
            this.aCode.Size = new Size(250, 28);
            this.aCode.TabIndex = 1;
            this.aRemark.Location = new Point(95, 100);
            this.aRemark.Multiline = true;
            this.aRemark.Name = "aRemark";
            this.aRemark.ReadOnly = true;
            this.aRemark.ScrollBars = ScrollBars.Vertical;
            this.aRemark.Size = new Size(330, 100);
            this.aRemark.TabIndex = 2;
            this.aOK.DialogResult = DialogResult.OK;
            this.aOK.Location = new Point(230, 215);
            this.aOK.Name = "aOK";
            this.aOK.Size = new Size(95, 34);
            this.aOK.TabIndex = 3;
            this.aOK.Text = "完成";
            this.aCancel.DialogResult = DialogResult.Cancel;
            this.aCancel.Location = new Point(330, 215);
            this.aCancel.Name = "aCancel";
            this.aCancel.Size = new Size(95, 34);
            this.aCancel.TabIndex = 4;
            this.aCancel.Text = "關閉";
            this.AcceptButton = this.aOK;
            this.CancelButton = this.aCancel;
            this.ClientSize = new Size(450, 270);
            this.Controls.AddRange(new Control[] { this.label1, this.label2, this.label3, this.aDate, this.aCode, this.aRemark, this.aOK, this.aCancel });
            this.Font = new Font("Microsoft JhengHei UI", 12F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "事件";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
