/*
 * Draws a month as a Sunday-to-Saturday grid of day cells, with each day's event records from the
 * Event table shown as coloured bars, and raises events when the user hovers over or clicks an
 * event, a day or an overflow marker. LoadEvent sets the month, calls RefreshMonthInfo to work out
 * the visible week range, queries events for that range and invalidates. The paint handler then
 * lays out the cells and records every drawn rectangle in DateCell, EventMoreList and each
 * CellInfo.Area. The mouse handlers hit-test against those rectangles. The static OnShowForm puts
 * a calendar and a month-navigation search panel into a dialog and wires keys, the mouse wheel and
 * event toggling between them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Linq;
using memdb.controls;

namespace rental.General
{
    public partial class EventCalendar : UserControl
    {
        /// <summary>
        /// Event payload for hover and click on an event bar; the hover event is also raised with
        /// null args instead of this when nothing is under the mouse.
        /// </summary>
        public class CellInfoArgs : EventArgs
        {
            public CellInfo Cell = null;

            public CellInfoArgs(CellInfo pCell)
            {
                Cell = pCell;
            }
        }

        /// <summary>
        /// Event payload for clicks on a day cell or on a day's overflow marker.
        /// </summary>
        public class DateArgs : EventArgs
        {
            public DateTime Date = DateTime.MinValue;

            public DateArgs(DateTime pDate)
            {
                Date = pDate;
            }
        }

        /// <summary>
        /// Month bounds (_FirstDate, _LastDate) and the padded grid bounds (_FirstWeekDate on a
        /// Sunday, _LastWeekDate on a Saturday), all set by RefreshMonthInfo.
        /// </summary>
        private DateTime _FirstDate;
        private DateTime _LastDate;
        private DateTime _FirstWeekDate;
        private DateTime _LastWeekDate;

        /// <summary>
        /// Setting Date alone does not move the grid; RefreshMonthInfo (called by LoadEvent) must
        /// run before the next paint.
        /// </summary>
        public DateTime Date { set; get; }
        /// <summary>
        /// Compared with each cell's date, so it must have no time part to ever match.
        /// </summary>
        public DateTime Today { set; get; }
        /// <summary>
        /// When false, events marked done are left out of the drawing and so cannot be hit or
        /// clicked.
        /// </summary>
        public bool ShowIsDone { set; get; }

        /// <summary>
        /// Each event starts with an empty handler, so raising it never needs a null check.
        /// </summary>
        public event EventHandler<CellInfoArgs> OnEventMouseHover = (sender, e) => { };
        public event EventHandler<CellInfoArgs> OnEventMouseClick = (sender, e) => { };
        public event EventHandler<DateArgs> OnDateMouseClick = (sender, e) => { };
        public event EventHandler<DateArgs> OnMoreMouseClick = (sender, e) => { };

        /// <summary>
        /// While true, the paint handler clears its hit maps and returns without drawing.
        /// </summary>
        private bool _Loading = false;
        /// <summary>
        /// Filled on each paint: day to cell rectangle, event list with their drawn areas, and day
        /// to overflow-marker rectangle; the hit tests read only these.
        /// </summary>
        public Dictionary<DateTime, RectangleF> DateCell = new Dictionary<DateTime, RectangleF>();
        public List<CellInfo> EventCellList = new List<CellInfo>();
        public Dictionary<DateTime, RectangleF> EventMoreList = new Dictionary<DateTime, RectangleF>();

        public EventCalendar()
        {
            // The flag covers construction so no paint happens before the week bounds are computed
            // by RefreshMonthInfo below.
            _Loading = true;
            InitializeComponent();
            ShowIsDone = false;
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.Selectable, false);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            Date = DateTime.Today;
            Today = DateTime.Today;
            RefreshMonthInfo();
            _Loading = false;
        }

        // Left and Right turn the month (OnShowForm), so they are not taken for focus moves.
        protected override bool IsInputKey(Keys keyData)
        {
            // The base check still decides for every other key.
            return keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        }

        public void LoadEvent(DateTime pDate)
        {
            // Old events are dropped before the query, so a failed or empty result leaves an empty
            // grid.
            EventCellList.Clear();
            Date = pDate;
            RefreshMonthInfo();
            // The range covers the whole visible grid, including the neighbouring months' days,
            // with an exclusive upper bound one day past the last Saturday; invariant culture
            // keeps the slashes whatever the UI culture is.
            string _SQL = string.Format(@"select Event.*, Flat.flat_code 
                                            from Event 
                                            left join Flat on Flat._auto_id = eve_type_auto_id
                                            where eve_startdate >= '{0}' and eve_startdate < '{1}'",
                _FirstWeekDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), _LastWeekDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
            DataTable _Table = Common.DBController.Fill(_SQL);
            foreach (DataRow _Row in _Table.Rows)
            {
                // Only the date part of the start is kept, so the paint handler's equality test
                // with the cell date can match; colours are stored as packed ARGB integers and
                // eve_done 1 means done. The area stays empty until painted.
                CellInfo _Cell = new CellInfo(
                    Convert.ToInt64(_Row["_auto_id"]),
                    Convert.ToDateTime(_Row["eve_startdate"]).Date,
                    _Row["eve_remark"].ToString(),
                    _Row["flat_code"].ToString(),
                    new RectangleF(),
                    Color.FromArgb(Convert.ToInt32(_Row["eve_forecolor"])),
                    Color.FromArgb(Convert.ToInt32(_Row["eve_backcolor"])),
                    Convert.ToInt32(_Row["eve_done"]) == 1);
                EventCellList.Add(_Cell);
            }
            // Triggers the paint handler, which assigns each visible event its area.
            Invalidate();
        }

        public void RefreshMonthInfo()
        {
            // The last day of the month is the 1st of the next month minus one day, which is
            // correct for any month length.
            _FirstDate = new DateTime(Date.Year, Date.Month, 1);
            _LastDate = _FirstDate.AddMonths(1).AddDays(-1);
            _FirstWeekDate = _FirstDate;
            _LastWeekDate = _LastDate;
            // Walks back to the Sunday on or before the 1st; for example, a 1st on a Wednesday
            // moves back three days. The next loop walks forward to the Saturday on or after the
            // last day, so the span is always whole weeks.
            while (_FirstWeekDate.DayOfWeek != DayOfWeek.Sunday)
            {
                _FirstWeekDate = _FirstWeekDate.AddDays(-1);
            }
            while (_LastWeekDate.DayOfWeek != DayOfWeek.Saturday)
            {
                _LastWeekDate = _LastWeekDate.AddDays(1);
            }
        }

        private void EventCalendar_Paint(object sender, PaintEventArgs e)
        {
            DateCell.Clear();
            EventMoreList.Clear();
            EventCellList.ForEach(_Item => _Item.Area = new RectangleF());
            // The hit-test maps and the events' areas are cleared before the loading check, so a
            // skipped paint or a hidden event leaves no old target behind.
            if (_Loading) return;
            // Whole weeks in the grid: a span of 34 days gives (34 + 1) / 7 = 5 rows.
            int _RowCount = (Convert.ToInt32(_LastWeekDate.Subtract(_FirstWeekDate).TotalDays) + 1) / 7;
            DateTime _CurrentDate = _FirstWeekDate;
            float _Top = 0;
            float _Left = 0;
            // One pixel is taken off so the right and bottom borders stay inside the drawn area, and
            // the rows share the height below the 25 px day-name header.
            float _Width = (ClientRectangle.Width - 1f) / 7f;
            // With the default 541 x 406 size and 5 rows, each cell is 540 / 7 ≈ 77.1 px wide and
            // (405 − 25) / 5 = 76 px high.
            float _Height = (ClientRectangle.Height - 1f - 25) / _RowCount;
            // Column 0 is Sunday because the grid starts on a Sunday; its header text is red.
            for (int i = 0; i < 7; i++)
            {
                RectangleF _HeaderRect = new RectangleF(_Left + _Width * i, _Top, _Width, 25);
                e.Graphics.DrawRectangle(new Pen(Color.Black), _HeaderRect.X, _HeaderRect.Y, _HeaderRect.Width, _HeaderRect.Height);
                string _DayName = "";
                if (i == 0) _DayName = "星期日";
                else if (i == 1) _DayName = "星期一";
                else if (i == 2) _DayName = "星期二";
                else if (i == 3) _DayName = "星期三";
                else if (i == 4) _DayName = "星期四";
                else if (i == 5) _DayName = "星期五";
                else if (i == 6) _DayName = "星期六";
                if (i == 0) e.Graphics.DrawString(_DayName, Font, new SolidBrush(Color.Red), _HeaderRect, Common.GetStringFormat());
                else e.Graphics.DrawString(_DayName, Font, new SolidBrush(Color.Black), _HeaderRect, Common.GetStringFormat());
            }
            _Top += 25;
            while (_CurrentDate <= _LastWeekDate)
            {
                // The 25 px day-number box sits in the cell's top-right corner.
                RectangleF _DateRect = new RectangleF(_Left + _Width - 25, _Top, 25, 25);
                RectangleF _CellRect = new RectangleF(_Left, _Top, _Width, _Height);
                Color _ForeColor = Color.Black;
                Color _BackColor = Color.Gray;
                Color _BorderColor = Color.Black;
                Color _HighlightColor = Color.Black;
                if (_CurrentDate.DayOfWeek == DayOfWeek.Sunday)
                {
                    e.Graphics.FillRectangle(new SolidBrush(Color.Red), _DateRect);
                    _ForeColor = Color.WhiteSmoke;
                }
                // Checked after the Sunday fill, so today's blue box is drawn over the red.
                if (_CurrentDate.Date == Today)
                {
                    e.Graphics.FillRectangle(new SolidBrush(Color.RoyalBlue), _DateRect);
                    _ForeColor = Color.WhiteSmoke;
                }
                // Days from the neighbouring months get grey numbers, except on Sundays, where
                // they stay light on the red box.
                if (_CurrentDate.Month != Date.Month)
                {
                    if (_CurrentDate.DayOfWeek == DayOfWeek.Sunday) e.Graphics.DrawString(_CurrentDate.Day.ToString(), Font, new SolidBrush(Color.WhiteSmoke), _DateRect, Common.GetStringFormat());
                    else e.Graphics.DrawString(_CurrentDate.Day.ToString(), Font, new SolidBrush(_BackColor), _DateRect, Common.GetStringFormat());
                }
                else
                {
                    e.Graphics.DrawString(_CurrentDate.Day.ToString(), Font, new SolidBrush(_ForeColor), _DateRect, Common.GetStringFormat());
                }
                e.Graphics.DrawRectangle(new Pen(_HighlightColor), _DateRect.X, _DateRect.Y, _DateRect.Width, _DateRect.Height);
                e.Graphics.DrawRectangle(new Pen(_HighlightColor), _CellRect.X, _CellRect.Y, _CellRect.Width, _CellRect.Height);
                DateCell[_CurrentDate.Date] = _CellRect;

                // Done events are included only when ShowIsDone is set; open ones come first
                // (false sorts before true), then by record id, so the overflow marker hides the
                // later or done ones.
                var _CurrentEventList =
                        EventCellList
                       .Where(_Item => _Item.Date == _CurrentDate && (ShowIsDone || (!_Item.IsDone)))
                       .OrderBy(_Item => _Item.IsDone)
                       .ThenBy(_Item => _Item.AutoID);
                float _EventTop = _Top + 5;
                float _EventLeft = _Left + 5;
                // The width leaves 30 px free on the right so the bars stay clear of the 25 px
                // day-number box and the overflow marker below it.
                float _EventWidth = _Width - 30 - 5;
                float _EventHeight = 20;
                StringFormat _Format = Common.GetStringFormat(StringFormatFlags.NoWrap);
                _Format.Trimming = StringTrimming.EllipsisCharacter;
                _Format.Alignment = StringAlignment.Near;

                int _Count = _CurrentEventList.Count();
                bool _More = false;
                _CurrentEventList.ToList().ForEach(_Event =>
                {
                    // A bar is drawn only if it and a 5 px gap fit above the cell bottom: in a 76
                    // px cell bars sit at +5 and +30, and a third at +55 would end at 80, so it
                    // sets _More. Returning only skips this item inside ForEach, so the remaining
                    // items are skipped too.
                    if ((_EventTop + _EventHeight + 5) > (_Top+_Height))
                    {
                        _More = true;
                        return;
                    }
                    Font _CurrentFont = Font;
                    // A done event gets its own italic struck-out font, and only that font is
                    // disposed after drawing; the control's Font is not.
                    if (_Event.IsDone) _CurrentFont = new Font(_CurrentFont.FontFamily, _CurrentFont.Size, FontStyle.Italic | FontStyle.Strikeout);
                    RectangleF _EventRect = new RectangleF(_EventLeft, _EventTop, _EventWidth, _EventHeight);
                    e.Graphics.FillRectangle(new SolidBrush(_Event.BackColor), _EventLeft, _EventTop, _EventWidth, _EventHeight);
                    e.Graphics.DrawString(string.Format("[{0}] {1}", _Event.Code, _Event.Remark), _CurrentFont, new SolidBrush(_Event.ForeColor), _EventRect, _Format);
                    if (_Event.IsDone) _CurrentFont.Dispose();
                    // Only drawn events get an area; hidden or overflowing ones keep the empty
                    // rectangle set at the top of the handler.
                    _Event.Area = _EventRect;
                    _EventTop += _EventHeight + 5;
                });
                _Format.Dispose();
                if (_More)
                {
                    // The marker is the day-number box moved 4 px right and 35 px down and shrunk
                    // by 8, giving a 17 px square under the number.
                    RectangleF _MoreRect = _DateRect;
                    _MoreRect.Offset(4, 35);
                    _MoreRect.Width -= 8;
                    _MoreRect.Height -= 8;
                    e.Graphics.FillRectangle(new SolidBrush(Color.Orange), _MoreRect.Left, _MoreRect.Top, _MoreRect.Width, _MoreRect.Height);
                    e.Graphics.DrawString("...", Font, new SolidBrush(Color.Black), _MoreRect, Common.GetStringFormat());
                    e.Graphics.DrawRectangle(new Pen(Color.Black), _MoreRect.Left, _MoreRect.Top, _MoreRect.Width, _MoreRect.Height);
                    EventMoreList[_CurrentDate.Date] = _MoreRect;
                }
                
                // After Saturday the next day starts a new row at the left edge.
                if (_CurrentDate.DayOfWeek == DayOfWeek.Saturday)
                {
                    _Top += _Height;
                    _Left = 0;
                }
                else
                {
                    _Left += _Width;
                }
                _CurrentDate = _CurrentDate.AddDays(1);
            }
        }

        /// <summary>
        /// Hit areas come from the last paint; an empty area at the origin never intersects a 1 px
        /// probe at non-negative coordinates, so hidden events cannot be hit.
        /// </summary>
        public CellInfo HitTestCellInfo(Point pPoint)
        {
            var _List = EventCellList.Where(_Item => _Item.Area.IntersectsWith(new RectangleF(pPoint.X, pPoint.Y, 1, 1)));
            if (_List.Count() > 0)
            {
                return _List.First();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// DateTime.MinValue means no cell was hit; HitTestMore uses the same sentinel.
        /// </summary>
        public DateTime HitTestDate(Point pPoint)
        {
            var _List = DateCell.Where(_Item => _Item.Value.IntersectsWith(new RectangleF(pPoint.X, pPoint.Y, 1, 1)));
            if (_List.Count() > 0)
            {
                return _List.First().Key;
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        public DateTime HitTestMore(Point pPoint)
        {
            var _List = EventMoreList.Where(_Item => _Item.Value.IntersectsWith(new RectangleF(pPoint.X, pPoint.Y, 1, 1)));
            if (_List.Count() > 0)
            {
                return _List.First().Key;
            }
            else
            {
                return DateTime.MinValue;
            }
        }

        private void EventCalendar_MouseMove(object sender, MouseEventArgs e)
        {
            // The cursor is set on the containing form, so nothing happens before the control is
            // placed on one.
            if (FindForm() == null) return;
            CellInfo _Cell = HitTestCellInfo(e.Location);
            if (_Cell != null) {
                FindForm().Cursor = Cursors.Hand;
                OnEventMouseHover(this, new CellInfoArgs(_Cell));
            } else {
                FindForm().Cursor = Cursors.Default;
                OnEventMouseHover(this, null);
            }
            // A marker under the mouse is checked only when no event bar is, and only changes the
            // cursor; no hover event is raised for it.
            if (FindForm().Cursor == Cursors.Default) {
                DateTime _More = HitTestMore(e.Location);
                if (_More != DateTime.MinValue) FindForm().Cursor = Cursors.Hand;
            }
        }

        private void EventCalendar_MouseDown(object sender, MouseEventArgs e)
        {
            // Mono's UserControl does not take the focus on a click; ← and → need it.
            Focus();
            // Order matters: the overflow marker lies inside a day cell, so it is tested before
            // the day, and an event bar wins over both.
            CellInfo _Cell = HitTestCellInfo(e.Location);
            if (_Cell != null)
            {
                OnEventMouseClick(this,new CellInfoArgs(_Cell));
            } else {
                DateTime _Date = HitTestMore(e.Location);
                if (_Date != DateTime.MinValue)
                {
                    OnMoreMouseClick(this, new DateArgs(_Date));
                }
                else
                {
                    _Date = HitTestDate(e.Location);
                    if (_Date != DateTime.MinValue) OnDateMouseClick(this, new DateArgs(_Date));
                }
            }
        }

        /// <summary>
        /// Holds one event row plus Area, the rectangle where it was last drawn, which the paint
        /// handler resets and sets on each paint.
        /// </summary>
        public class CellInfo
        {
            public DateTime Date;
            public long AutoID = -1;
            public string Remark = "";
            public string Code = "";
            public RectangleF Area = new RectangleF();
            public Color ForeColor = Color.Black;
            public Color BackColor = Color.White;
            public bool IsDone = false;

            public CellInfo(long pAutoID, DateTime pDate, string pRemark, string pCode, RectangleF pArea, Color pForeColor, Color pBackColor, bool pIsDone)
            {
                AutoID = pAutoID;
                Date = pDate;
                Remark = pRemark;
                Code = pCode;
                Area = pArea;
                ForeColor = pForeColor;
                BackColor = pBackColor;
                IsDone = pIsDone;
            }
        }

        /// <summary>
        /// Builds a navigation panel and a calendar, wires them together and shows them in a modal
        /// dialog; sender must be a button, whose caption becomes the dialog title.
        /// </summary>
        public static void OnShowForm(object sender, ButtonClickArgs e)
        {
            EventCalendarSearch _Search = new EventCalendarSearch();
            EventCalendar _Calendar = new EventCalendar();
            _Calendar.LoadEvent(DateTime.Today);
            // The current-date caption is fixed at open time, while DateCaption follows each month
            // change.
            _Search.CurrentDateCaption = string.Format("{0} [{1}]", _Calendar.Date.ToString("yyyy/MM/dd", Common.GetCulture()), "今天");
            _Search.DateCaption = string.Format("{0}", _Calendar.Date.ToString("MMM yyyy", Common.GetCulture()));
            // Each navigation handler changes Date, reloads events for the new grid, updates the
            // month caption and refocuses the calendar so the arrow keys keep working.
            _Search.OnPreviousMonth += (sender2, e2) =>
            {
                _Calendar.Date = _Calendar.Date.AddMonths(-1);
                _Calendar.LoadEvent(_Calendar.Date);
                _Search.DateCaption = string.Format("{0}", _Calendar.Date.ToString("MMM yyyy", Common.GetCulture()));
                _Calendar.Focus();
            };
            _Search.OnNextMonth += (sender2, e2) =>
            {
                _Calendar.Date = _Calendar.Date.AddMonths(1);
                _Calendar.LoadEvent(_Calendar.Date);
                _Search.DateCaption = string.Format("{0}", _Calendar.Date.ToString("MMM yyyy", Common.GetCulture()));
                _Calendar.Focus();
            };
            _Search.OnCurrentMonth += (sender2, e2) =>
            {
                _Calendar.Date = DateTime.Today;
                _Calendar.LoadEvent(_Calendar.Date);
                _Search.DateCaption = string.Format("{0}", _Calendar.Date.ToString("MMM yyyy", Common.GetCulture()));
                _Calendar.Focus();
            };
            _Calendar.MouseWheel += (sender2, e2) =>
            {
                // Wheel up moves to the previous month and wheel down to the next, going through
                // the panel so its own handlers run.
                if (e2.Delta > 0)
                {
                    _Search.DoPreviousMonth();
                }
                else if (e2.Delta < 0)
                {
                    _Search.DoNextMonth();
                }
            };
            _Calendar.OnEventMouseClick += (sender2, e2) =>
            {
                // Confirming the dialog with OK flips the event's done flag in the database.
                using (EventShowForm _EventForm = new EventShowForm())
                {
                    _EventForm.LoadEvent(e2.Cell);
                    _EventForm.Shown += (sender3, e3) => {
                        memdb.main.AddHighlight(_EventForm, _EventForm.Controls);
                    };
                    if (_EventForm.ShowDialog() == DialogResult.OK)
                    {
                        string _SQL = @"update Event set eve_done = {1} where _auto_id = {0}";
                        int _IsDone = 0;
                        bool _Result = false;
                        if (e2.Cell.IsDone) _IsDone = 0;
                        else _IsDone = 1;
                        _Result = Common.DBController.ExecuteQuery(string.Format(_SQL, e2.Cell.AutoID, _IsDone));
                        // The in-memory flag is changed only after a successful update, and its
                        // area is cleared so a now-hidden event cannot be clicked before the
                        // repaint.
                        if (_Result)
                        {
                            e2.Cell.IsDone = !e2.Cell.IsDone;
                            e2.Cell.Area = new RectangleF();
                            _Calendar.Invalidate();
                        }
                    }
                }
            };
            using (memdb.controls.editform _ListForm = new memdb.controls.editform())
            {
                _ListForm.Shown += (sender2, e2)=> {
                    _ListForm.WindowState = FormWindowState.Maximized;
                };
                _ListForm.ButtonPanelDockStyle = DockStyle.Top;
                _ListForm.Width = 960;
                _ListForm.Height = 600;
                _ListForm.Text = (sender as button).Caption;
                // KeyPreview lets the form see the arrow keys first; Handled stops the same key
                // from reaching the calendar.
                _ListForm.KeyPreview = true;
                _ListForm.KeyDown += (sender2, e2) =>
                {
                    if (e2.KeyCode == Keys.Left)
                    {
                        _Search.DoPreviousMonth();
                        e2.Handled = true;
                    }
                    else if (e2.KeyCode == Keys.Right)
                    {
                        _Search.DoNextMonth();
                        e2.Handled = true;
                    }
                };
                // Flips whether done events are shown, repaints, and swaps the button caption
                // between the two toggle labels.
                _ListForm.AddButton("切換 [未完成]", "cycle", Keys.F2, true, (sender2, e2) =>
                {
                    _Calendar.ShowIsDone = !_Calendar.ShowIsDone;
                    _Calendar.Invalidate();
                    if (_Calendar.ShowIsDone) (sender2 as button).Caption = "切換 [已完成]";
                    else (sender2 as button).Caption = "切換 [未完成]";
                    (sender2 as button).Refresh();
                }, null, true, "");
                // The help button is added with no click handler.
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("關閉", "cancel", Keys.F12, true, (sender2, e2) =>
                {
                    _ListForm.Close();
                }, null, true, "");
                // Buttons are refreshed after all are added and before the calendar and search
                // panel go in.
                _ListForm.RefreshButton();
                _ListForm.AddContent(_Calendar, false);
                _ListForm.AddSearch(_Search);
                // The dialog blocks until closed; the using block then disposes the form.
                _ListForm.ShowDialog();
            }
        }
    }
}
