/*
 * A lookup box that holds the chosen item's id in AutoID and its name in the text box. Picking an
 * item is left to the owner: it handles BrowseClick, raised by the browse button or by
 * PerformBrowse, and sets AutoID and ItemName itself. The clear button resets both through Clear
 * before it raises ClearClick, so the handlers already see the empty choice.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace memdb.controls
{
    /// <summary>
    /// A lookup box: the chosen item's name (read-only by default) and id, a browse button that
    /// raises BrowseClick for the owner to pick an item, and a clear button that empties the
    /// choice and raises ClearClick.
    /// </summary>
    public class BrowseEdit : UserControl
    {
        public event EventHandler BrowseClick;
        public event EventHandler ClearClick;

        /// <summary>
        /// -1 while nothing is chosen.
        /// </summary>
        public long AutoID { get; set; } = -1L;

        public string ItemName
        {
            get { return aName.Text; }
            set { aName.Text = value; }
        }

        public bool ItemNameReadonly
        {
            get { return aName.ReadOnly; }
            set { aName.ReadOnly = value; }
        }

        public string BrowseCaption
        {
            get { return aBrowse.Text; }
            set { aBrowse.Text = value; }
        }

        public BrowseEdit()
        {
            InitializeComponent();
        }

        public void Clear()
        {
            AutoID = -1L;
            ItemName = "";
        }

        /// <summary>
        /// Does nothing when no handler is attached. It lets the owner open the picker from code,
        /// just as the browse button does.
        /// </summary>
        public void PerformBrowse()
        {
            if (BrowseClick != null) BrowseClick(this, EventArgs.Empty);
        }

        private void aClear_Click(object sender, EventArgs e)
        {
            Clear();
            if (ClearClick != null) ClearClick(this, EventArgs.Empty);
        }

        #region 自動產生的程式碼

        private TextBox aName;
        private Button aBrowse;
        private Button aClear;

        private void InitializeComponent()
        {
            this.aName = new TextBox();
            this.aBrowse = new Button();
            this.aClear = new Button();
            this.SuspendLayout();
            this.aName.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.aName.Location = new Point(0, 3);
            this.aName.Name = "aName";
            this.aName.ReadOnly = true;
            this.aName.Size = new Size(300, 28);
            this.aName.TabStop = false;
            this.aBrowse.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.aBrowse.Location = new Point(304, 1);
            this.aBrowse.Name = "aBrowse";
            this.aBrowse.Size = new Size(112, 32);
            this.aBrowse.TabStop = false;
            this.aBrowse.Text = "搜尋";
            this.aBrowse.Click += (sender, e) => PerformBrowse();
            this.aClear.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.aClear.Location = new Point(420, 1);
            this.aClear.Name = "aClear";
            this.aClear.Size = new Size(44, 32);
            this.aClear.TabStop = false;
            this.aClear.Text = "X";
            this.aClear.Click += new EventHandler(this.aClear_Click);
            this.Controls.AddRange(new Control[] { this.aName, this.aBrowse, this.aClear });
            this.Name = "BrowseEdit";
            this.Size = new Size(468, 36);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
