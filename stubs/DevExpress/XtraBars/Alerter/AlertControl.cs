// Stand-in for DevExpress's alert windows (DevExpress.XtraBars.Alerter), which cannot be had here.
// Each Show opens a small window at the lower right of the screen, stacked above the open ones:
// the image at the left, the caption over the text, a pin and a close button. An alert that is
// not pinned closes itself after seven seconds; a pinned one stays until it is closed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Alerter
{
    public enum AlertFormShowingEffect
    {
        None,
        FadeIn
    }

    public class AlertAppearance
    {
        public Font Font { get; set; }
    }

    public class AlertInfo
    {
        public string Caption { get; set; }
        public string Text { get; set; }
        public Image Image { get; set; }

        public AlertInfo(string pCaption, string pText)
        {
            Caption = pCaption;
            Text = pText;
        }
    }

    public class AlertEventArgs : EventArgs
    {
        public AlertForm AlertForm { get; private set; }

        public AlertEventArgs(AlertForm pForm)
        {
            AlertForm = pForm;
        }
    }

    public class AlertClickEventArgs : AlertEventArgs
    {
        public AlertClickEventArgs(AlertForm pForm) : base(pForm) { }
    }

    public class AlertFormLoadEventArgs : AlertEventArgs
    {
        public AlertButtons Buttons { get { return AlertForm.Buttons; } }

        public AlertFormLoadEventArgs(AlertForm pForm) : base(pForm) { }
    }

    public class AlertFormClosingEventArgs : AlertEventArgs
    {
        public AlertFormClosingEventArgs(AlertForm pForm) : base(pForm) { }
    }

    /// <summary>
    /// A pin or close button of an alert; a pin button stays down once pressed.
    /// </summary>
    public class AlertButton : CheckBox
    {
        public bool Down
        {
            get { return Checked; }
        }

        public void SetDown(bool pDown)
        {
            Checked = pDown;
        }
    }

    public class AlertButtons
    {
        public AlertButton PinButton { get; private set; }

        public AlertButtons(AlertButton pPin)
        {
            PinButton = pPin;
        }
    }

    public class AlertControl : Component
    {
        private static readonly List<AlertForm> _OpenForms = new List<AlertForm>();

        public AlertFormShowingEffect FormShowingEffect { get; set; }
        public AlertAppearance AppearanceCaption { get; } = new AlertAppearance();
        public AlertAppearance AppearanceText { get; } = new AlertAppearance();
        public AlertAppearance AppearanceHotTrackedText { get; } = new AlertAppearance();
        /// <summary>
        /// Milliseconds an alert that is not pinned stays open.
        /// </summary>
        private const int AutoFormDelay = 7000;

        public event EventHandler<AlertClickEventArgs> AlertClick;
        public event EventHandler<AlertEventArgs> BeforeFormShow;
        public event EventHandler<AlertFormLoadEventArgs> FormLoad;
        public event EventHandler<AlertFormClosingEventArgs> FormClosing;

        public AlertControl()
        {
        }

        public AlertControl(IContainer pContainer)
        {
            pContainer.Add(this);
        }

        public void Show(Form pOwner, AlertInfo pInfo)
        {
            AlertForm _Form = new AlertForm(pInfo, AppearanceCaption.Font, AppearanceText.Font, AppearanceHotTrackedText.Font);
            _Form.TextClick += (sender, e) => AlertClick?.Invoke(this, new AlertClickEventArgs(_Form));
            _Form.Load += (sender, e) => FormLoad?.Invoke(this, new AlertFormLoadEventArgs(_Form));
            // FormClosing is raised here from FormClosed, so handlers run only once the window has
            // already closed; DevExpress raises it while the alert is still closing.
            _Form.FormClosed += (sender, e) =>
            {
                _OpenForms.Remove(_Form);
                FormClosing?.Invoke(this, new AlertFormClosingEventArgs(_Form));
            };
            BeforeFormShow?.Invoke(this, new AlertEventArgs(_Form));

            // Stacked above the alerts still open, from the lower right of the screen.
            Rectangle _Area = Screen.PrimaryScreen.WorkingArea;
            int _Bottom = _OpenForms.Count == 0 ? _Area.Bottom : _OpenForms.Min(_Item => _Item.Top);
            _Form.Location = new Point(_Area.Right - _Form.Width - 10, Math.Max(_Area.Top, _Bottom - _Form.Height - 10));
            _OpenForms.Add(_Form);

            if (FormShowingEffect == AlertFormShowingEffect.FadeIn)
            {
                _Form.Opacity = 0;
                Timer _Fade = new Timer { Interval = 30 };
                _Fade.Tick += (sender, e) =>
                {
                    if (_Form.IsDisposed || _Form.Opacity >= 1)
                    {
                        _Fade.Dispose();
                        return;
                    }
                    _Form.Opacity = Math.Min(1, _Form.Opacity + 0.1);
                };
                _Fade.Start();
            }

            Timer _Delay = new Timer { Interval = AutoFormDelay };
            _Delay.Tick += (sender, e) =>
            {
                _Delay.Dispose();
                // The delay here runs once from the moment the alert is shown, so an alert that is
                // not pinned closes even with the mouse over it; DevExpress keeps an alert open
                // while the pointer hovers over it.
                if (!_Form.IsDisposed && !_Form.Buttons.PinButton.Down) _Form.Close();
            };
            _Form.Show(pOwner);
            _Delay.Start();
        }
    }

    /// <summary>
    /// The window of one alert.
    /// </summary>
    public class AlertForm : Form
    {
        public AlertButtons Buttons { get; private set; }
        internal event EventHandler TextClick;

        public AlertForm(AlertInfo pInfo, Font pCaptionFont, Font pTextFont, Font pHotTrackedFont)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.WhiteSmoke;
            Size = new Size(300, 80);
            Text = pInfo.Caption;

            PictureBox _Image = new PictureBox { Image = pInfo.Image, Location = new Point(8, 8), Size = pInfo.Image?.Size ?? Size.Empty, Name = "aImage" };
            Label _Caption = new Label { Text = pInfo.Caption, Location = new Point(48, 6), Size = new Size(190, 22), Name = "aCaption" };
            if (pCaptionFont != null) _Caption.Font = pCaptionFont;
            Label _Text = new Label { Text = pInfo.Text, Location = new Point(48, 28), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, Size = new Size(244, 46), Name = "aText", Cursor = Cursors.Hand };
            if (pTextFont != null) _Text.Font = pTextFont;
            _Text.MouseEnter += (sender, e) => { if (pHotTrackedFont != null) _Text.Font = pHotTrackedFont; _Text.ForeColor = Color.Blue; };
            _Text.MouseLeave += (sender, e) => { if (pTextFont != null) _Text.Font = pTextFont; _Text.ForeColor = ForeColor; };
            _Text.Click += (sender, e) => TextClick?.Invoke(this, EventArgs.Empty);

            AlertButton _Pin = new AlertButton { Appearance = Appearance.Button, Text = "釘", Location = new Point(242, 4), Size = new Size(24, 22), Name = "aPin" };
            AlertButton _Close = new AlertButton { Appearance = Appearance.Button, AutoCheck = false, Text = "×", Location = new Point(270, 4), Size = new Size(24, 22), Name = "aClose" };
            _Close.Click += (sender, e) => Close();
            Buttons = new AlertButtons(_Pin);
            Controls.AddRange(new Control[] { _Image, _Caption, _Text, _Pin, _Close });
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
        }
    }
}
