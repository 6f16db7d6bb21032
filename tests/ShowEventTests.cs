/*
 * Checks ShowEvent.ShowEventFormToday. It returns a host form whose title counts today's open
 * events, and it opens one pinned DevExpress AlertForm per counted event. The test seeds seven
 * events for flat A-101 and car HK1234; several must be left out, among them a done one and ones
 * dated yesterday and tomorrow. It reads the alerts from Application.OpenForms and checks their
 * captions, text and 32×32 images. It then closes them one by one to see the host hide after the
 * last.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Alerter;
using rental.Master.DB;
using Xunit;

namespace rental.Tests
{
    public class ShowEventTests
    {
        /// <summary>
        /// Alerts are found by type among all open forms, so the final checks also prove that none
        /// are left behind.
        /// </summary>
        private static AlertForm[] Alerts()
        {
            return Application.OpenForms.OfType<AlertForm>().ToArray();
        }

        [Fact]
        public void TodaysOpenEventsShowAsPinnedAlertsUntilTheLastCloses()
        {
            TestDb.Create();
            long _A = TestDb.Insert("Flat", new { flat_code = "A-101" });
            long _Car = TestDb.Insert("Flat", new { flat_code = "HK1234" });
            DateTime _Today = Common.DBController.GetSystemDateTime().Date;
            Helper.AddEvent(_A, EventType.Flat, _Today, "收租", Color.Yellow, Color.DarkGreen);
            // Both colours are Color.FromArgb(-1), and the image check expects this event to be
            // drawn in royal blue with white.
            Helper.AddEvent(_Car, EventType.Car, _Today, "驗車", Color.FromArgb(-1), Color.FromArgb(-1));
            Helper.AddEvent(_A, EventType.Flat, _Today, "", Color.Black, Color.Gold);
            long _Done = Helper.AddEvent(_A, EventType.Flat, _Today, "已完成", Color.Black, Color.Gold);
            // Marked done by its _auto_id, so it must not be counted.
            Common.DBController.ExecuteQuery("update Event set eve_done = 1 where _auto_id = " + _Done);
            Helper.AddEvent(_A, EventType.Flat, _Today.AddDays(-1), "昨天", Color.Black, Color.Gold);
            Helper.AddEvent(_A, EventType.Flat, _Today.AddDays(1), "明天", Color.Black, Color.Gold);
            // Inserted directly with a 23:00 start on today's date and a numeric eve_type.
            TestDb.Insert("Event", new { eve_type_auto_id = _A, eve_startdate = _Today.AddHours(23), eve_remark = "晚上", eve_type = 1, eve_done = 0 });

            Form _Host = ShowEvent.ShowEventFormToday();
            _Host.Show();
            Assert.Equal(_Today.ToString("yyyy/MM/dd") + "，共有 3 個事件。", _Host.Text);
            AlertForm[] _Alerts = Alerts();
            // The caption is the flat code. The list is sorted so the check does not depend on the
            // order the alerts opened.
            Assert.Equal(new[] { "A-101", "A-101", "HK1234" }, _Alerts.Select(_F => _F.Text).OrderBy(_T => _T));
            // The body starts with a line break, then the date, then the remark, each on its own
            // line.
            Assert.Equal("\r\n" + _Today.ToString("yyyy/MM/dd") + "\r\n驗車", _Alerts.Single(_F => _F.Text == "HK1234").Controls["aText"].Text);
            Assert.All(_Alerts, _F => Assert.True(_F.Buttons.PinButton.Down));

            // The image: the back colour with the type's first letter in the fore colour; a
            // colourless event keeps white on royal blue.
            Func<string, Bitmap> _Image = _Remark => (Bitmap)((PictureBox)_Alerts.Single(_F => _F.Controls["aText"].Text.EndsWith(_Remark)).Controls["aImage"]).Image;
            Bitmap _Car32 = _Image("驗車");
            Assert.Equal(new Size(32, 32), _Car32.Size);
            // The corner pixel shows the back colour, and the search below finds the fore colour
            // somewhere among the 1024 pixels.
            Assert.Equal(Color.RoyalBlue.ToArgb(), _Car32.GetPixel(0, 0).ToArgb());
            Assert.Contains(Color.White.ToArgb(), Enumerable.Range(0, 32 * 32).Select(i => _Car32.GetPixel(i % 32, i / 32).ToArgb()));
            Assert.Equal(Color.DarkGreen.ToArgb(), _Image("收租").GetPixel(0, 0).ToArgb());

            _Alerts[0].Close();
            _Alerts[1].Close();
            // DoEvents lets the close run before checking that the host stays visible while one
            // alert remains.
            Application.DoEvents();
            Assert.True(_Host.Visible);
            _Alerts[2].Close();
            Application.DoEvents();
            Assert.False(_Host.Visible);
            Assert.Empty(Alerts());

            // With no open event for the day there is no host and no alert.
            Common.DBController.ExecuteQuery("update Event set eve_done = 1");
            // Once every event is done, no host is returned and no alert opens.
            Assert.Null(ShowEvent.ShowEventFormToday());
            Assert.Empty(Alerts());
        }
    }
}
