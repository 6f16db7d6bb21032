using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace memdb.controls
{
    /// <summary>
    /// A menu or dialog button: its caption, image key, shortcut key and width in button cells.
    /// </summary>
    public class button : Button
    {
        public string Caption
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Key { get; set; }
        public Keys ShortcutKey { get; set; }
        public int WidthCount { get; set; } = 1;

        /// <summary>
        /// Clicks the enabled button of pButtons whose shortcut key was pressed.
        /// </summary>
        public static void PerformShortcut(IEnumerable<button> pButtons, KeyEventArgs e)
        {
            button _Button = pButtons.FirstOrDefault(_Item => _Item.ShortcutKey != Keys.None && _Item.ShortcutKey == e.KeyData);
            if (_Button != null && _Button.Enabled)
            {
                e.Handled = true;
                _Button.PerformClick();
            }
        }
    }
}
