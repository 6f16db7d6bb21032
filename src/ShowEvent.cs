/*
 * Shows undone events from the Event table as stacked DevExpress alert popups. ShowEventForm
 * either uses the caller's form or builds a small host window, then lets CheckEvent query the date
 * range and show one alert per event with a remark. EventCount goes up for each alert shown and
 * down for each one closed, and the host form is closed when it reaches zero. The host caption
 * reports the count, and null is returned when nothing was shown. TestForm is a designer-style
 * form holding an AlertControl.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Alerter;

namespace rental
{
    public class ShowEvent
    {
        /// <summary>
        /// Shared between CheckEvent's loop, which increments it, and the alert FormClosing
        /// handler, which decrements it.
        /// </summary>
        public int EventCount = 0;

        /// <summary>
        /// Show today event.
        /// </summary>
        /// <param name="pParentForm"></param>
        /// <returns></returns>
        public static Form ShowEventFormToday(Form pParentForm = null, bool pAdjustCaption = true)
        {
            // Uses the database server's date with the time cut off, so start and end are equal
            // and the caption takes its single-date form.
            DateTime _Now = Common.DBController.GetSystemDateTime().Date;
            return ShowEventForm(_Now, _Now, pParentForm, pAdjustCaption);
        }

        /// <summary>
        /// Show Event Form.
        /// </summary>
        /// <param name="pParentForm"></param>
        /// <returns></returns>
        public static Form ShowEventForm(DateTime pStartDate, DateTime pEndDate, Form pParentForm = null, bool pAdjustCaption = true)
        {
            Form _Form;
            //check parent form is null, create new form to support alert form.
            if (pParentForm == null)
            {
                // Alerts need an owner form, so a small fixed window is built. It is shown in the
                // taskbar so the user can close it, and closing it dismisses every alert.
                _Form = new Form();
                _Form.Size = new Size(400, 100);
                _Form.StartPosition = FormStartPosition.CenterScreen;
                _Form.FormBorderStyle = FormBorderStyle.FixedSingle;
                _Form.MinimizeBox = false;
                _Form.MaximizeBox = false;
                _Form.ShowIcon = false;
                _Form.ShowInTaskbar = true;
                Label _Label = new Label();
                _Label.AutoSize = false;
                _Label.TextAlign = ContentAlignment.MiddleCenter;
                _Label.Text = "關閉此視窗，關閉所有事件訊息。";
                _Form.Controls.Add(_Label);
                _Label.Dock = DockStyle.Fill;

                _Form.Shown += (sender, e) =>
                {
                    // Pushed behind other windows once shown, leaving the alert popups on top.
                    _Form.SendToBack();
                };
            }
            else
            {
                _Form = pParentForm;
            }

            ShowEvent _Show = new ShowEvent();
            _Show.CheckEvent(_Form, pStartDate, pEndDate);
            if (pAdjustCaption)
            {
                // DateTime equality compares the full value including time, so equal dates with
                // different times get the range caption. For example, a single day with three
                // events reads "yyyy/MM/dd，共有 3 個事件。".
                if (pStartDate == pEndDate)
                {
                    _Form.Text = string.Format("{1}，共有 {0} 個事件。", _Show.EventCount, pStartDate.ToString("yyyy/MM/dd"));
                }
                else
                {
                    _Form.Text = string.Format("{1} - {2}，共有 {0} 個事件。", _Show.EventCount, pStartDate.ToString("yyyy/MM/dd"), pEndDate.ToString("yyyy/MM/dd"));
                }
            }

            // Returns null when there are no events, after the caption has already been set; a
            // host built here is then released.
            if (_Show.EventCount <= 0)
            {
                if (pParentForm == null) _Form.Dispose();
                return null;
            }

            return _Form;
        }

        /// <summary>
        /// 產生背景圖。
        /// </summary>
        /// <param name="pText"></param>
        /// <param name="pForeColor"></param>
        /// <param name="pBackColor"></param>
        /// <param name="pSize"></param>
        public Bitmap GetBackImage(string pText, Color pForeColor, Color pBackColor, Size pSize)
        {
            // The caller owns the returned bitmap. An empty text gives a plain square filled with
            // the background colour.
            Bitmap _Result = new Bitmap(pSize.Width, pSize.Height);
            using (Graphics _Graphics = Graphics.FromImage(_Result))
            {
                _Graphics.Clear(pBackColor);
                if (!string.IsNullOrEmpty(pText))
                {
                    using (StringFormat _Format = new StringFormat())
                    using (Font _Font = Common.GetFont(12, FontStyle.Regular))
                    using (SolidBrush _Brush = new SolidBrush(pForeColor))
                    {
                        _Format.Alignment = StringAlignment.Center;
                        _Format.LineAlignment = StringAlignment.Center;

                        // The text is centred both ways within the full bitmap rectangle.
                        _Graphics.DrawString(pText,
                            _Font,
                            _Brush,
                            new RectangleF(0, 0, pSize.Width, pSize.Height),
                            _Format);
                    }
                }
            }
            return _Result;
        }

        /// <summary>
        /// 檢查事件。
        /// </summary>
        /// <param name="pForm"></param>
        public void CheckEvent(Form pForm, DateTime pStartDateTime, DateTime pEndDateTime)
        {
            Font _EditFont = Common.GetFont(10, FontStyle.Regular);
            Font _boldFont = Common.GetFont(10, FontStyle.Bold);

            //初始化AlertControl
            AlertControl _Alert = new AlertControl();
            _Alert.FormShowingEffect = AlertFormShowingEffect.FadeIn;
            _Alert.AppearanceCaption.Font = _boldFont;
            _Alert.AppearanceText.Font = _EditFont;
            _Alert.AppearanceHotTrackedText.Font = _EditFont;

            //點擊事件。
            _Alert.AlertClick += (sender, e) =>
            {
                // Clicking an alert closes it, which raises FormClosing and lowers EventCount.
                e.AlertForm.Close();
            };

            //設定訊息視窗的高度。
            _Alert.BeforeFormShow += (sender, e) =>
            {
                ((AlertEventArgs)e).AlertForm.Height += 40;
            };

            //設定訊息按鈕屬性
            _Alert.FormLoad += (sender, e) =>
            {
                // Presses the pin button on each alert as it loads.
                e.Buttons.PinButton.SetDown(true);
            };

            _Alert.FormClosing += (sender, e) =>
            {
                EventCount--;
                if (EventCount <= 0)
                {
                    // Closing the last alert closes the host. In the /event process this ends
                    // Application.Run; when a parent form was passed, that form is closed too.
                    pForm.Close();
                }
            };

            string _DateStr = "";
            // The range is half-open, covering the start day through the whole end day. For
            // example, start = end = D selects eve_startdate >= D and < D+1. InvariantCulture
            // keeps "/" as the date separator whatever the machine's culture.
            _DateStr = string.Format(" and (eve_startdate >= '{0}' and eve_startdate < '{1}') ", pStartDateTime.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture),
                pEndDateTime.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
            // Only events with eve_done <= 0 are listed, newest first and then by flat code. Flat,
            // owner and building fields come through eve_type_auto_id.
            string _SqlCmd = string.Format(@"select Event.*
                                                , Flat.flat_code, flat_contract, flat_number, flat_floor, flat_block, flat_enabled, flat_contract
                                                , Owner.own_name, Owner.own_contact, Owner.own_tel
                                                , Building.blg_name
                                                from [Event]
                                                left join [Flat] on Flat._auto_id = Event.eve_type_auto_id
                                                left join [Owner] on Owner._auto_id = Flat.flat_own_auto_id
                                                left join [Building] on Building._auto_id = Flat.flat_blg_auto_id
                                                where Event.eve_done <= 0
                                                {0}
                                                order by eve_startdate desc, Flat.flat_code", _DateStr);
            DataTable _Dt = Common.DBController.Fill(_SqlCmd);
            foreach (DataRow _Row in _Dt.Rows)
            {
                string _Text = _Row["eve_remark"].ToString();
                string _Flat = _Row["flat_code"].ToString();
                string _Title = "";
                Color _ForeColor = Color.White;
                Color _BackColor = Color.RoyalBlue;
                // Both colour columns must be non-null before either is used, and -1 in one keeps
                // that colour's default of white text on royal blue. The stored integer is read as
                // a packed ARGB value.
                if (!_Row.IsNull("eve_forecolor") && !_Row.IsNull("eve_backcolor"))
                {
                    if (Convert.ToInt32(_Row["eve_forecolor"]) != -1)
                    {
                        _ForeColor = Color.FromArgb(Convert.ToInt32(_Row["eve_forecolor"]));
                    }
                    if (Convert.ToInt32(_Row["eve_backcolor"]) != -1)
                    {
                        _BackColor = Color.FromArgb(Convert.ToInt32(_Row["eve_backcolor"]));
                    }
                }

                DateTime _EventDate = Convert.ToDateTime(_Row["eve_startdate"]);
                EventType _EventType = EventType.Flat;
                // Rows with an empty remark get no alert and are not counted.
                if (!string.IsNullOrEmpty(_Text))
                {
                    // Enum.TryParse accepts either the member name or its numeric text. On failure
                    // the title stays empty.
                    if (Enum.TryParse(_Row["eve_type"].ToString(), out _EventType))
                    {
                        _Title = Common.GetEventCaption(_EventType);
                    }

                    // A single space keeps _Title[0] valid for the icon letter when the event type
                    // does not parse or has no caption.
                    if (string.IsNullOrEmpty(_Title))
                        _Title = " ";
                    // Only the second argument, the flat code, appears in the caption.
                    string _CaptionStr = string.Format("{1}", _Title, _Flat);
                    // The body starts with a line break, then the event date, then the remark.
                    _Text = string.Format("\r\n{0}\r\n{1}", _EventDate.ToString("yyyy/MM/dd"), _Text);
                    AlertInfo _Info = new AlertInfo(_CaptionStr, _Text);
                    //设置自定义图片：
                    _Info.Image = GetBackImage(_Title[0].ToString(), _ForeColor, _BackColor, new Size(32, 32));
                    // Counted before Show, so the count already includes this alert when its close
                    // handler later runs.
                    EventCount++;
                    _Alert.Show(pForm, _Info);
                }
            }
        }
    }

    /// <summary>
    /// Designer-style form whose AlertControl is registered in the components container, so
    /// disposing the form also releases it.
    /// </summary>
    public class TestForm : System.Windows.Forms.Form
    {
        private global::DevExpress.XtraBars.Alerter.AlertControl aAlert;
        private global::System.ComponentModel.IContainer components = null;
        public TestForm()
        {
            InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the container; base.Dispose runs in both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            this.aAlert = new global::DevExpress.XtraBars.Alerter.AlertControl(this.components);
            this.SuspendLayout();
            //
            // TestForm
            //
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new global::System.Drawing.Size(214, 87);
            this.Name = "TestForm";
            this.ShowInTaskbar = false;
            this.Text = "TestForm";
            this.ResumeLayout(false);
        }
    }
}
