using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace memdb.controls
{
    /// <summary>
    /// A modal window that hosts one content control (a listing grid or an edit control), a row of
    /// buttons and an optional search panel. Buttons fire on a click or on their shortcut key and
    /// hand the content control to their handler.
    /// </summary>
    public class editform : Form
    {
        private readonly List<button> _Buttons = new List<button>();
        private readonly FlowLayoutPanel aButtonPanel;
        private Control _Content = null;

        public DockStyle ButtonPanelDockStyle
        {
            get { return aButtonPanel.Dock; }
            set { aButtonPanel.Dock = value; }
        }

        public editform()
        {
            aButtonPanel = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(5) };
            Controls.Add(aButtonPanel);
            Font = new Font(Font.FontFamily, 12f);
            StartPosition = FormStartPosition.CenterParent;
            KeyPreview = true;
            KeyDown += (sender, e) => button.PerformShortcut(_Buttons, e);
        }

        /// <summary>
        /// With pImmediateClose the click acts at once; without it the content is validated first,
        /// so a field still being edited commits its value, and the handler runs only if that
        /// passes. Closing is always up to the handler (Close or MainForm.DialogResult).
        /// </summary>
        public button AddButton(string pCaption, string pKey, Keys pShortcutKey, bool pImmediateClose, EventHandler<ButtonClickArgs> pClick = null, object pArgs = null, bool pEnabled = true, string pToolTip = "")
        {
            button _Button = new button { Caption = pCaption, Key = pKey, ShortcutKey = pShortcutKey, Enabled = pEnabled, AutoSize = true, MinimumSize = new Size(90, 40), CausesValidation = !pImmediateClose };
            if (!string.IsNullOrEmpty(pToolTip)) new ToolTip().SetToolTip(_Button, pToolTip);
            _Button.Click += (sender, e) =>
            {
                if (!pImmediateClose && !ValidateChildren()) return;
                if (pClick != null) pClick(_Button, new ButtonClickArgs(_Button, this, _Content, pArgs));
            };
            _Buttons.Add(_Button);
            return _Button;
        }

        public void RefreshButton()
        {
            aButtonPanel.Controls.Clear();
            aButtonPanel.Controls.AddRange(_Buttons.ToArray());
        }

        /// <summary>
        /// An edit control is shown whole (scrolling if it must); a grid fills the window.
        /// </summary>
        public void AddContent(Control pContent, bool pScrollable)
        {
            _Content = pContent;
            if (pScrollable)
            {
                Panel _Panel = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
                _Panel.Controls.Add(pContent);
                Controls.Add(_Panel);
                _Panel.BringToFront();
                ClientSize = new Size(Math.Max(pContent.Width, aButtonPanel.PreferredSize.Width) + 20, pContent.Height + aButtonPanel.PreferredSize.Height + 20);
            }
            else
            {
                pContent.Dock = DockStyle.Fill;
                Controls.Add(pContent);
                pContent.BringToFront();
            }
        }

        /// <summary>
        /// A content that draws itself and cannot be selected (the event calendar) gets the focus
        /// once the window is up, as its screen gives it after each change, so the wheel reaches
        /// it (Mono sends the wheel to the focused control).
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (_Content != null && !_Content.CanSelect && _Content.Controls.Count == 0) BeginInvoke(new Action(() => _Content.Focus()));
        }

        public void AddSearch(Control pSearch)
        {
            pSearch.Dock = DockStyle.Top;
            Controls.Add(pSearch);
            aButtonPanel.SendToBack();
        }
    }
}
