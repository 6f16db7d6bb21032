/*
 * Holds the month-navigation buttons and month caption of an event calendar, and turns their
 * clicks into events for the owner to handle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace rental.General
{
    /// <summary>
    /// The bar over the event calendar: the month shown, 上月 and 下月, and a button back to today's
    /// month. The calendar's owner loads the month in the handlers.
    /// </summary>
    public class EventCalendarSearch : UserControl
    {
        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public event EventHandler OnPreviousMonth = (sender, e) => { };
        public event EventHandler OnNextMonth = (sender, e) => { };
        public event EventHandler OnCurrentMonth = (sender, e) => { };

        /// <summary>
        /// This caption is the text of the back-to-today button itself.
        /// </summary>
        public string CurrentDateCaption
        {
            get { return aCurrent.Text; }
            set { aCurrent.Text = value; }
        }

        public string DateCaption
        {
            get { return aDate.Text; }
            set { aDate.Text = value; }
        }

        public EventCalendarSearch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised by the 上月 button and also callable from code; both paths reach the same handlers.
        /// </summary>
        public void DoPreviousMonth()
        {
            OnPreviousMonth(this, EventArgs.Empty);
        }

        public void DoNextMonth()
        {
            OnNextMonth(this, EventArgs.Empty);
        }

        #region 自動產生的程式碼

        private Button aPrevious;
        private Button aNext;
        private Button aCurrent;
        private Label aDate;

        private void InitializeComponent()
        {
            this.aPrevious = new Button();
            this.aNext = new Button();
            this.aCurrent = new Button();
            this.aDate = new Label();
            this.SuspendLayout();
            this.aPrevious.Location = new Point(5, 5);
            this.aPrevious.Name = "aPrevious";
            this.aPrevious.Size = new Size(80, 34);
            this.aPrevious.TabIndex = 0;
            this.aPrevious.Text = "上月";
            this.aPrevious.Click += (sender, e) => DoPreviousMonth();
            this.aNext.Location = new Point(90, 5);
            this.aNext.Name = "aNext";
            this.aNext.Size = new Size(80, 34);
            this.aNext.TabIndex = 1;
            this.aNext.Text = "下月";
            this.aNext.Click += (sender, e) => DoNextMonth();
            this.aCurrent.Location = new Point(175, 5);
            this.aCurrent.Name = "aCurrent";
            this.aCurrent.Size = new Size(200, 34);
            this.aCurrent.TabIndex = 2;
            this.aCurrent.Click += (sender, e) => OnCurrentMonth(this, EventArgs.Empty);
            this.aDate.Location = new Point(390, 5);
            this.aDate.Name = "aDate";
            this.aDate.Size = new Size(300, 34);
            this.aDate.TextAlign = ContentAlignment.MiddleLeft;
            this.aDate.Font = new Font("Microsoft JhengHei UI", 16F, FontStyle.Bold);
            this.Controls.AddRange(new Control[] { this.aPrevious, this.aNext, this.aCurrent, this.aDate });
            this.Font = new Font("Microsoft JhengHei UI", 12F);
            this.Size = new Size(700, 44);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
