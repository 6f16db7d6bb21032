/*
 * Exercises the event calendar in two ways. The first test goes through the main menu's listing,
 * where key presses and clicks on event cells turn the month and switch an event between done and
 * open in the database. The second uses a bare control of fixed size, where painting lays out
 * whole weeks and hit tests must match what was drawn. Input is simulated by calling Control's
 * protected mouse, paint and window-procedure methods through reflection. Cell areas and DateCell
 * are filled by painting, so the hit tests here come after a Refresh or a paint.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using rental.General;
using rental.Master.DB;
using Xunit;

namespace rental.Tests
{
    public class EventCalendarTests
    {
        private static long AddEvent(long pFlat, DateTime pDate, string pRemark)
        {
            return Helper.AddEvent(pFlat, EventType.Flat, pDate, pRemark, Color.White, Color.DarkGreen);
        }

        /// <summary>
        /// Rounds the middle of a cell area to a whole pixel, e.g. X 10 and width 101.5 give 60.75,
        /// rounded to 61, so a click lands inside the cell rather than on its edge.
        /// </summary>
        private static Point Centre(RectangleF pArea)
        {
            return Point.Round(new PointF(pArea.X + pArea.Width / 2, pArea.Y + pArea.Height / 2));
        }

        /// <summary>
        /// OnMouseDown is protected, so reflection calls it with a single left-button press; no
        /// mouse-up follows, so what is asserted after each call comes from mouse-down handling
        /// alone.
        /// </summary>
        private static void ClickAt(EventCalendar pCalendar, Point pPoint)
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pCalendar, new object[] { new MouseEventArgs(MouseButtons.Left, 1, pPoint.X, pPoint.Y, 0) });
        }

        /// <summary>
        /// A key pressed in the focused control, through the message loop's steps: the dialog-key
        /// check first, then the control's window procedure.
        /// </summary>
        private static void Press(Control pControl, Keys pKey)
        {
            Message _Message = Message.Create(pControl.Handle, 0x100, (IntPtr)pKey, IntPtr.Zero);
            // As in the message loop, a key that pre-processing reports as processed is not passed
            // on to WndProc, so no key is handled twice; WndProc is protected, hence the
            // reflective call.
            if (pControl.PreProcessControlMessage(ref _Message) != PreProcessControlState.MessageProcessed)
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pControl, new object[] { _Message });
        }

        /// <summary>
        /// Reads eve_done from the database rather than from the calendar's CellInfo, so the
        /// asserts see what was saved.
        /// </summary>
        private static int Done(long pEvent)
        {
            return Common.DBController.ExecuteScalar<int>("select eve_done from Event where _auto_id = " + pEvent);
        }

        [Fact]
        public void MainMenuShowsTheMonthAndMarksAnEventDoneAndOpenAgain()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);
            // Dated today, so the event falls in the month the calendar opens on and is the single
            // cell found after returning to it.
            long _Event = AddEvent(TestDb.Insert("Flat", new { flat_code = "A-101" }), DateTime.Today, "收租");
            System.Globalization.CultureInfo _Culture = new System.Globalization.CultureInfo("zh-TW");

            using (MainMenu _Menu = new MainMenu())
            {
                _Menu.Show();
                EventCalendar _Calendar = null;
                EventCalendar.CellInfo _Cell = null;
                // The handlers are written in the order the forms open: the listing, then one
                // event dialog for each of the three cell clicks, each handled before ClickAt
                // returns. The first click saves 完成 and sets eve_done to 1. With done events
                // shown, the second saves 未完成 and sets it back to 0. The third is closed with 關閉.
                Ui.Run(() => Ui.Click(_Menu, "事件日曆"),
                    _Listing =>
                    {
                        Assert.Equal("事件日曆", _Listing.Text);
                        _Calendar = Ui.All(_Listing).OfType<EventCalendar>().Single();
                        EventCalendarSearch _Search = Ui.All(_Listing).OfType<EventCalendarSearch>().Single();
                        Assert.Equal(DateTime.Today.ToString("yyyy/MM/dd") + " [今天]", _Search.CurrentDateCaption);
                        // The arrow keys turn the month, at once and after a month button.
                        Press(_Calendar, Keys.Right);
                        Assert.Equal(DateTime.Today.AddMonths(1).ToString("MMM yyyy", _Culture), _Search.DateCaption);
                        Assert.Empty(_Calendar.EventCellList);
                        // Trace with today in month M: Right gave M+1, 上月 goes back to M, and Left
                        // then reaches M−1, which the next assert checks.
                        Ui.Click(_Listing, "上月");
                        Press(_Calendar, Keys.Left);
                        Assert.Equal(DateTime.Today.AddMonths(-1).Month, _Calendar.Date.Month);
                        Ui.Click(_Listing, DateTime.Today.ToString("yyyy/MM/dd"));
                        Assert.Equal(DateTime.Today.ToString("MMM yyyy", _Culture), _Search.DateCaption);

                        // Refresh paints at once, giving the cell an Area to click at.
                        _Calendar.Refresh();
                        _Cell = _Calendar.EventCellList.Single();
                        ClickAt(_Calendar, Centre(_Cell.Area));
                        Assert.Equal(1, Done(_Event));
                        Assert.True(_Cell.IsDone);
                        Assert.Null(_Calendar.HitTestCellInfo(Centre(_Cell.Area)));

                        Ui.Click(_Listing, "切換 [未完成]");
                        Assert.True(_Calendar.ShowIsDone);
                        _Calendar.Refresh();
                        ClickAt(_Calendar, Centre(_Cell.Area));
                        Assert.Equal(0, Done(_Event));
                        _Calendar.Refresh();
                        ClickAt(_Calendar, Centre(_Cell.Area));
                        // A click on a day takes the focus, so the arrow keys reach the calendar.
                        Ui.All(_Listing).OfType<Button>().First(_Button => _Button.Text == "上月").Focus();
                        // Keys.Max is the last day of the grid, and the point lies 5 px inside its
                        // bottom-left corner. Focus was first moved to 上月, so the Focused assert
                        // shows that this click took it.
                        RectangleF _Day = _Calendar.DateCell[_Calendar.DateCell.Keys.Max()];
                        ClickAt(_Calendar, Point.Round(new PointF(_Day.X + 5, _Day.Bottom - 5)));
                        Assert.True(_Calendar.Focused);
                        _Listing.Close();
                    },
                    _Show =>
                    {
                        Assert.Equal("收租", Ui.Find<TextBox>(_Show, "aRemark").Text);
                        Assert.Equal("A-101", Ui.Find<TextBox>(_Show, "aCode").Text);
                        Ui.Click(_Show, "完成");
                    },
                    _Show => Ui.Click(_Show, "未完成"),
                    _Show => Ui.Click(_Show, "關閉"));
                // 關閉 leaves the event as it is.
                Assert.Equal(0, Done(_Event));
            }
        }

        [Fact]
        public void MonthSpansWholeWeeksAndHitTestsWhatWasPainted()
        {
            TestDb.Create();
            long _Flat = TestDb.Insert("Flat", new { flat_code = "A-101" });
            // The March 2024 grid runs from 25 Feb to 6 Apr, so 24 Feb and 7 Apr fall outside
            // while 25 Feb and the 23:00 event of 6 Apr fall inside. 13 Mar gets one done and one
            // open event, and 20 Mar gets four.
            foreach (var _Day in new[] { 24, 25 }) AddEvent(_Flat, new DateTime(2024, 2, _Day), "2/" + _Day);
            AddEvent(_Flat, new DateTime(2024, 4, 7), "4/7");
            TestDb.Insert("Event", new { eve_type_auto_id = _Flat, eve_startdate = new DateTime(2024, 4, 6, 23, 0, 0), eve_remark = "4/6", eve_forecolor = -1, eve_backcolor = -1, eve_done = 0 });
            long _DoneID = AddEvent(_Flat, new DateTime(2024, 3, 13), "完");
            Common.DBController.ExecuteQuery("update Event set eve_done = 1 where _auto_id = " + _DoneID);
            AddEvent(_Flat, new DateTime(2024, 3, 13), "開");
            // Four events on one day overflow the day cell at this size: three are drawn and the
            // day gets a "more" area.
            for (int i = 0; i < 4; i++) AddEvent(_Flat, new DateTime(2024, 3, 20), "多");

            // March 2024 runs from Friday the 1st to Sunday the 31st: Sunday 25 Feb to Saturday 6 Apr.
            EventCalendar _Calendar = new EventCalendar { Size = new Size(701, 626) };
            _Calendar.LoadEvent(new DateTime(2024, 3, 5));
            Assert.Equal(new[] { "2/25", "4/6", "多", "完", "開" }, _Calendar.EventCellList.Select(_C => _C.Remark).Distinct().OrderBy(_R => _R, StringComparer.Ordinal));
            // DrawToBitmap paints the control off-screen, which fills DateCell and the drawn
            // cells' Areas without the control being shown.
            Action _Paint = () => _Calendar.DrawToBitmap(new Bitmap(701, 626), new Rectangle(0, 0, 701, 626));
            _Paint();
            // 42 days: 25–29 Feb (5), all of March (31) and 1–6 Apr (6), six weeks of seven.
            Assert.Equal(42, _Calendar.DateCell.Count);
            // The last week ends inside the control, below the day names.
            Assert.Equal(625f, _Calendar.DateCell[new DateTime(2024, 4, 6)].Bottom, 2);
            // The grid starts on the Sunday on or before the 1st: Friday 1 Mar goes back to 25
            // Feb.
            Assert.Equal(new DateTime(2024, 2, 25), _Calendar.DateCell.Keys.Min());

            EventCalendar.CellInfo _Open = _Calendar.EventCellList.Single(_C => _C.Remark == "開");
            EventCalendar.CellInfo _Done = _Calendar.EventCellList.Single(_C => _C.Remark == "完");
            Assert.Same(_Open, _Calendar.HitTestCellInfo(Centre(_Open.Area)));
            // A paint of part of the control keeps the whole month's hit areas.
            RectangleF _Area = _Open.Area;
            // OnPaint is protected, so reflection calls it with a 150×100 clip at (200, 200). The
            // layout still covers the whole month, so the Areas keep the values from the full
            // paint.
            using (Graphics _Graphics = Graphics.FromImage(new Bitmap(701, 626)))
                typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_Calendar, new object[] { new PaintEventArgs(_Graphics, new Rectangle(200, 200, 150, 100)) });
            Assert.Equal(_Area, _Open.Area);
            Assert.True(_Done.Area.IsEmpty);
            // 5 px in from the open cell's left edge and 40 px below it is still inside 13 March's
            // day but on no event, so HitTestDate gives that day.
            Assert.Equal(new DateTime(2024, 3, 13), _Calendar.HitTestDate(Point.Round(new PointF(_Open.Area.X + 5, _Open.Area.Bottom + 40))));
            Assert.Equal(new DateTime(2024, 3, 20), _Calendar.HitTestMore(Centre(_Calendar.EventMoreList.Single().Value)));
            Assert.Equal(3, _Calendar.EventCellList.Count(_C => _C.Remark == "多" && !_C.Area.IsEmpty));

            // Shown done events come after the open ones of their day.
            _Calendar.ShowIsDone = true;
            _Paint();
            Assert.Same(_Done, _Calendar.HitTestCellInfo(Centre(_Done.Area)));
            Assert.True(_Done.Area.Top > _Open.Area.Top);
            // Hidden again, it is no longer hit where it was drawn.
            Point _DonePoint = Centre(_Done.Area);
            _Calendar.ShowIsDone = false;
            _Paint();
            Assert.Null(_Calendar.HitTestCellInfo(_DonePoint));

            // February 2015 starts on a Sunday and ends on a Saturday: four weeks.
            _Calendar.LoadEvent(new DateTime(2015, 2, 10));
            _Paint();
            // The February 2015 paint replaces March's 42 day cells: 1–28 Feb, Sunday to Saturday,
            // make 28.
            Assert.Equal(28, _Calendar.DateCell.Count);
        }
    }
}
