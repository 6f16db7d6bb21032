using System;
using System.Drawing;
using System.Windows.Forms;

namespace rental.Report.Account
{
    /// <summary>
    /// The flat-code filter of the mortgage overview.
    /// </summary>
    public class MortgageDetailReportSearch : UserControl
    {
        public event EventHandler OnSearch;

        public MortgageDetailReportSearch()
        {
            InitializeComponent();
        }

        public string Code
        {
            get { return aCode.Text.Trim(); }
            set { aCode.Text = value; }
        }

        private void aSearch_Click(object sender, EventArgs e)
        {
            if (OnSearch != null) OnSearch(this, EventArgs.Empty);
        }

        #region designer
        private Label aCodeLabel;
        private TextBox aCode;
        private Button aSearch;

        private void InitializeComponent()
        {
            aCodeLabel = new Label { Text = "物業編號", Location = new Point(10, 12), AutoSize = true };
            aCode = new TextBox { Name = "aCode", Location = new Point(95, 8), Width = 160 };
            aSearch = new Button { Name = "aSearch", Text = "搜尋", Location = new Point(270, 5), Size = new Size(90, 34) };
            aSearch.Click += aSearch_Click;

            Controls.AddRange(new Control[] { aCodeLabel, aCode, aSearch });
            Font = new Font(Font.FontFamily, 12f);
            Size = new Size(380, 45);
        }
        #endregion
    }
}
