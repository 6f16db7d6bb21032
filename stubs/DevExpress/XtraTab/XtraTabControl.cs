// Stands in for DevExpress's XtraTab (XtraTabControl, XtraTabPage), which cannot be had here: the
// tab control and its pages are plain WinForms tabs, with the members the program calls
// (TabPages.Add/Remove, the pages' Text and Controls).
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabControl : TabControl
    {
    }

    public class XtraTabPage : TabPage
    {
    }
}
