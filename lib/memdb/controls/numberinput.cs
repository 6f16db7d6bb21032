using System;
using System.Globalization;
using System.Windows.Forms;

namespace memdb.controls
{
    /// <summary>
    /// A text box for a number: it takes digits and a minus sign, and a decimal point when
    /// AllowDecimal is set.
    /// </summary>
    public class numberinput : TextBox
    {
        public bool AllowDecimal { get; set; }

        public numberinput()
        {
            KeyPress += (sender, e) =>
            {
                if (char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar) || e.KeyChar == '-' || e.KeyChar == ',') return;
                if (e.KeyChar == '.' && AllowDecimal && !Text.Contains(".")) return;
                e.Handled = true;
            };
        }

        /// <summary>
        /// Shows the value in the given format, such as "n2"; text that is no number shows as 0.
        /// </summary>
        public void SetValue(string pValue, string pFormat)
        {
            decimal _Value;
            decimal.TryParse(pValue, NumberStyles.Number, CultureInfo.CurrentCulture, out _Value);
            Text = _Value.ToString(pFormat, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The number shown, or 0.
        /// </summary>
        public decimal GetValue()
        {
            decimal _Value;
            return decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out _Value) ? _Value : 0;
        }
    }
}
