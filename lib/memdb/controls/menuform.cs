/*
 * Shows a modal window of buttons under a bold title, laid out in a grid. AddButton and
 * AddButtonSpace only append items to a list, and nothing appears until RefreshButton rebuilds the
 * table panel from that list. Items added after a layout therefore need another RefreshButton
 * call. ShowForm sets the column count, lays the items out and opens the window. Key presses reach
 * the form first and are handed, with every button, to button.PerformShortcut.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace memdb.controls
{
    /// <summary>
    /// A window of menu buttons under a title. Buttons are laid out in rows of ColumnCount cells
    /// when RefreshButton runs, and fire on a click or on their shortcut key.
    /// </summary>
    public class menuform : Form
    {
        /// <summary>
        /// The order of buttons and spacer panels here is their layout order, and the panel is
        /// cleared and refilled from it on each refresh.
        /// </summary>
        private readonly List<Control> _Items = new List<Control>();
        private readonly Label aTitle;
        private readonly TableLayoutPanel aButtonPanel;

        public int ColumnCount { get; set; } = 2;

        public string Title
        {
            get { return aTitle.Text; }
            set { aTitle.Text = value; }
        }

        public menuform()
        {
            aTitle = new Label { Dock = DockStyle.Top, Height = 60, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(Font.FontFamily, 18f, FontStyle.Bold) };
            aButtonPanel = new TableLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, Padding = new Padding(10) };
            // The Fill panel is added before the Top title so the title docks first and the panel
            // fills only the space below it.
            Controls.Add(aButtonPanel);
            Controls.Add(aTitle);
            Font = new Font(Font.FontFamily, 12f);
            StartPosition = FormStartPosition.CenterScreen;
            KeyPreview = true;
            KeyDown += (sender, e) => button.PerformShortcut(_Items.OfType<button>(), e);
        }

        /// <summary>
        /// pEnabled is the user's right to the button, decided here once; pArgs comes back to the
        /// handler as ButtonClickArgs.Args.
        /// </summary>
        public button AddButton(string pCaption, string pKey, Keys pShortcutKey, int pWidthCount, EventHandler<ButtonClickArgs> pClick, object pArgs = null, bool pEnabled = true, string pToolTip = "")
        {
            button _Button = new button { Caption = pCaption, Key = pKey, ShortcutKey = pShortcutKey, WidthCount = pWidthCount, Enabled = pEnabled };
            if (!string.IsNullOrEmpty(pToolTip)) new ToolTip().SetToolTip(_Button, pToolTip);
            _Button.Click += (sender, e) =>
            {
                // The handler's sender is the button itself; the third argument is always null.
                if (pClick != null) pClick(_Button, new ButtonClickArgs(_Button, this, null, pArgs));
            };
            _Items.Add(_Button);
            return _Button;
        }

        /// <summary>
        /// Leaves pCount empty cells.
        /// </summary>
        public void AddButtonSpace(int pCount)
        {
            for (int i = 0; i < pCount; i++) _Items.Add(new Panel());
        }

        public void RefreshButton()
        {
            aButtonPanel.SuspendLayout();
            aButtonPanel.Controls.Clear();
            aButtonPanel.ColumnStyles.Clear();
            aButtonPanel.ColumnCount = ColumnCount;
            for (int i = 0; i < ColumnCount; i++) aButtonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200));
            int _Cell = 0;
            foreach (Control _Item in _Items)
            {
                // Spacers count as width 1, and widths are clamped to 1..ColumnCount, so
                // WidthCount 0 gives 1 and 5 with two columns gives 2.
                int _Width = Math.Min(Math.Max((_Item as button)?.WidthCount ?? 1, 1), ColumnCount);
                // An item that would overrun the row starts the next row: with 3 columns, _Cell 4
                // (column 1) and width 3, 1+3 > 3, so _Cell becomes 6, row 2 column 0.
                if (_Cell % ColumnCount + _Width > ColumnCount) _Cell += ColumnCount - _Cell % ColumnCount;
                // 200 per column less the 5-pixel margin on each side.
                _Item.Size = new Size(200 * _Width - 10, 60);
                _Item.Margin = new Padding(5);
                aButtonPanel.Controls.Add(_Item, _Cell % ColumnCount, _Cell / ColumnCount);
                aButtonPanel.SetColumnSpan(_Item, _Width);
                _Cell += _Width;
            }
            aButtonPanel.ResumeLayout();
            // Rows are _Cell divided by ColumnCount, rounded up, at 70 each (60 plus margins): 5
            // cells in 2 columns give 3 rows, so the size is 440 by 310.
            ClientSize = new Size(200 * ColumnCount + 40, aTitle.Height + 70 * ((_Cell + ColumnCount - 1) / ColumnCount) + 40);
        }

        /// <summary>
        /// Opens this menu over pOwner with pColumnCount buttons to a row.
        /// </summary>
        public DialogResult ShowForm(Form pOwner, string pCaption, string pColumnCount)
        {
            int _ColumnCount;
            // A column count that is not a positive integer leaves the current one, 2 by default.
            if (int.TryParse(pColumnCount, out _ColumnCount) && _ColumnCount > 0) ColumnCount = _ColumnCount;
            Text = pCaption;
            RefreshButton();
            return ShowDialog(pOwner);
        }
    }
}
