// Stand-in for the DevExpress DateEdit editor (DevExpress.XtraEditors.DateEdit and the properties
// its designer code sets), which cannot be had here. It wraps a WinForms DateTimePicker that shows
// the display format of its Properties.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// The settings of a DateEdit; its owner shows them once the designer's EndInit runs.
    /// </summary>
    public class DateEditProperties : RepositoryItemDateEdit, ISupportInitialize
    {
        internal event EventHandler Changed;

        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public string NullText { get; set; } = "";
        public CalendarTimeProperties CalendarTimeProperties { get; } = new CalendarTimeProperties();

        public void BeginInit() { }

        public void EndInit()
        {
            if (Changed != null) Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The time part of the calendar, which the date-only picker does not show.
    /// </summary>
    public class CalendarTimeProperties : RepositoryItemButtonEdit, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.XtraEditors
{
    public class DateEdit : UserControl
    {
        private readonly DateTimePicker aPicker;
        private object _EditValue = null;

        public DateEditProperties Properties { get; } = new DateEditProperties();

        public event EventHandler EditValueChanged;

        public DateEdit()
        {
            aPicker = new DateTimePicker { Dock = DockStyle.Fill, Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd" };
            aPicker.ValueChanged += (sender, e) => SetEditValue(aPicker.Value);
            Controls.Add(aPicker);
            Properties.Changed += (sender, e) => ShowValue();
        }

        /// <summary>
        /// A DateTime, or null when empty.
        /// </summary>
        public object EditValue
        {
            get { return _EditValue; }
            set { SetEditValue(value is DateTime ? value : null); }
        }

        /// <summary>
        /// The value, or DateTime.MinValue when empty.
        /// </summary>
        public DateTime DateTime
        {
            get { return _EditValue is DateTime ? (DateTime)_EditValue : DateTime.MinValue; }
            set { SetEditValue(value); }
        }

        private void SetEditValue(object pValue)
        {
            if (Equals(pValue, _EditValue)) return;
            _EditValue = pValue;
            ShowValue();
            if (EditValueChanged != null) EditValueChanged(this, EventArgs.Empty);
        }

        private void ShowValue()
        {
            string _Format = !string.IsNullOrEmpty(Properties.DisplayFormat.FormatString) ? Properties.DisplayFormat.FormatString : "yyyy/MM/dd";
            if (Properties.Appearance.Font != null) aPicker.Font = Properties.Appearance.Font;
            if (_EditValue is DateTime)
            {
                aPicker.CustomFormat = _Format;
                DateTime _Value = (DateTime)_EditValue;
                if (_Value >= aPicker.MinDate && _Value <= aPicker.MaxDate && aPicker.Value != _Value) aPicker.Value = _Value;
            }
            else
            {
                aPicker.CustomFormat = string.IsNullOrEmpty(Properties.NullText) ? " " : "'" + Properties.NullText + "'";
            }
        }
    }
}
