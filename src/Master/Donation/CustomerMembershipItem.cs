/*
 * Combines a check box and a code text box into one membership row. Ticking the box enables code
 * entry, and both changes are re-raised as this control's own CheckChanged and CodeChanged events.
 * Layout is driven by the check box: RefreshCodeSize places the text box after it. The code box
 * starts disabled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace rental.Master.Donation
{
    public partial class CustomerMembershipItem : UserControl
    {
        /// <summary>
        /// 会员ID
        /// </summary>
        public long AutoID { get; set; } = -1;
        /// <summary>
        /// 会员卡号前缀
        /// </summary>
        public string CodePrefix { get; set; } = "";

        /// <summary>
        /// 会员是否勾选
        /// </summary>
        public bool Checked {
            get {
                return aCheck.Checked;
            }
            set {
                aCheck.Checked = value;
            }
        }
        /// <summary>
        /// 会员的标题
        /// </summary>
        public string Caption
        {
            get
            {
                return aCheck.Text;
            }
            set
            {
                aCheck.Text = value;
            }
        }

        public int CaptionWidth
        {
            get
            {
                return aCheck.Width;
            }
            // Resizing the caption moves the check box's right edge, so the text box is re-placed
            // to avoid overlap or a gap.
            set {
                aCheck.Width = value;
                RefreshCodeSize();
            }
        }
        public bool CaptionAutoWidth
        {
            get { return aCheck.AutoSize; }
            // Unlike CaptionWidth, this does not call RefreshCodeSize, so call it after the check
            // box has resized.
            set { aCheck.AutoSize = value; }
        }
        public int GetCaptionWidth()
        {
            // Adds Right and Left, which repeats the left margin on the right side. With the
            // designer's Left of 3 and Width of 92, Right is 95 and the result is 98.
            return aCheck.Right + aCheck.Left;
        }

        /// <summary>
        /// The empty initial handler lets the event be raised without a null check when nothing has
        /// subscribed.
        /// </summary>
        public event EventHandler CheckChanged = new EventHandler((object sender, EventArgs e) =>
        {
                
        });

 public event EventHandler CodeChanged = new EventHandler((object sender, EventArgs e) =>
        {
                
        });
            /// <summary>
            /// 会员卡号
            /// </summary>
            public string Code
        {
            get
            {
                return aCode.Text;
            }
            set
            {
                aCode.Text = value;
            }
        }
        /// <summary>
        /// 会员卡号是否可见
        /// </summary>
        public bool CodeVisible
        {
            get
            {
                return aCode.Visible;
            }
            set
            {
                aCode.Visible = value;
            }
        }
        /// <summary>
        /// 会员卡号是否只读
        /// </summary>
        public bool CodeReadonly
        {
            get
            {
                return aCode.ReadOnly;
            }
            set
            {
                aCode.ReadOnly = value;
            }
        }
        public CustomerMembershipItem()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 刷新文本框尺寸
        /// </summary>
        public void RefreshCodeSize()
        {
            // Leaves a 5-pixel gap after the check box and 5 pixels at the right edge. At the
            // designer sizes, Left becomes 100 and Width becomes 264 - 100 - 5 = 159.
            aCode.Left = aCheck.Right + 5;
            aCode.Width = this.Width - aCode.Left - 5;
        }

        private void aCheck_CheckedChanged(object sender, EventArgs e)
        {
            // Code entry follows the check state, so unticking disables the box but keeps its
            // text.
            aCode.Enabled= aCheck.Checked;
			memdb.main.AddHighlight(this.FindForm(), this.Controls);
            CheckChanged(this, new EventArgs());
        }

        private void aCode_TextChanged(object sender, EventArgs e)
        {
            CodeChanged(this, new EventArgs());
        }

    }
}
