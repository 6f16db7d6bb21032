using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace memdb
{
    public static partial class main
    {
        private static readonly ConditionalWeakTable<Control, object> _Highlighted = new ConditionalWeakTable<Control, object>();
        private static readonly Color HighlightColor = Color.LightYellow;

        /// <summary>
        /// Gives the input fields among the controls (and inside them) a highlight while they hold
        /// the focus. Fields hooked before are left as they are, so it can run again after a field
        /// is enabled or added; the form's focused field is highlighted at once.
        /// </summary>
        public static void AddHighlight(Form pForm, Control.ControlCollection pControls)
        {
            foreach (Control _Control in pControls)
            {
                if (_Control is TextBoxBase || _Control is ComboBox)
                {
                    object _Hooked;
                    if (!_Highlighted.TryGetValue(_Control, out _Hooked))
                    {
                        _Highlighted.Add(_Control, null);
                        Color _Normal = _Control.BackColor;
                        _Control.Enter += (sender, e) => _Control.BackColor = HighlightColor;
                        _Control.Leave += (sender, e) => _Control.BackColor = _Normal;
                    }
                    if (pForm != null && pForm.ActiveControl == _Control && _Control.Enabled) _Control.BackColor = HighlightColor;
                }
                else if (_Control.HasChildren)
                {
                    AddHighlight(pForm, _Control.Controls);
                }
            }
        }
    }
}
