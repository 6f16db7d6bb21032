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
    }
}
