using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace rental.Tests
{
    /// <summary>
    /// Drives the program's modal windows as a user would: while an action runs, each new window
    /// goes to the next handler; a message box is recorded in Messages and answered.
    /// </summary>
    public static class Ui
    {
        public static readonly List<string> Messages = new List<string>();

        /// <summary>
        /// How message boxes are answered: Yes (or OK) unless set to No.
        /// </summary>
        public static DialogResult MessageAnswer = DialogResult.Yes;

        public static void Run(Action pAction, params Action<Form>[] pHandlers)
        {
            Messages.Clear();
            Exception _Error = null;
            Queue<Action<Form>> _Handlers = new Queue<Action<Form>>(pHandlers);
            HashSet<Form> _Before = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            HashSet<Form> _Seen = new HashSet<Form>(_Before);
            using (Timer _Timer = new Timer { Interval = 50 })
            {
                _Timer.Tick += (sender, e) =>
                {
                    foreach (Form _Form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!_Form.Visible || !_Seen.Add(_Form)) continue;
                        FieldInfo _Text = _Form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (_Text != null)
                        {
                            Messages.Add((string)_Text.GetValue(_Form));
                            Button[] _Buttons = ((Button[])_Form.GetType().GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_Form)).Where(_B => _B != null).ToArray();
                            Button _Answer = _Buttons.FirstOrDefault(_B => _B.Text.Replace("&", "") == MessageAnswer.ToString()) ?? _Buttons.First();
                            _Form.BeginInvoke(new Action(() => _Answer.PerformClick()));
                        }
                        else if (_Handlers.Count > 0)
                        {
                            Action<Form> _Handler = _Handlers.Dequeue();
                            _Form.BeginInvoke(new Action(() =>
                            {
                                try
                                {
                                    _Handler(_Form);
                                }
                                catch (Exception ex)
                                {
                                    // Unwinds every window this run opened, then fails the test.
                                    if (_Error == null) _Error = ex;
                                    foreach (Form _Open in Application.OpenForms.Cast<Form>().Where(_F => !_Before.Contains(_F)).Reverse().ToList()) _Open.Close();
                                }
                            }));
                        }
                        else _Form.BeginInvoke(new Action(() => _Form.Close()));
                    }
                };
                _Timer.Start();
                pAction();
            }
            MessageAnswer = DialogResult.Yes;
            if (_Error != null) throw new Exception("a window handler failed", _Error);
            if (_Handlers.Count > 0) throw new Exception(_Handlers.Count + " expected window(s) never opened");
        }

        /// <summary>
        /// The control of a type with this name anywhere on the form.
        /// </summary>
        public static T Find<T>(Control pParent, string pName) where T : Control
        {
            return pParent.Controls.Find(pName, true).OfType<T>().First();
        }

        /// <summary>
        /// The button whose text starts with this caption anywhere on the form.
        /// </summary>
        public static void Click(Control pParent, string pCaption)
        {
            All(pParent).OfType<Button>().First(_B => _B.Text.StartsWith(pCaption)).PerformClick();
        }

        /// <summary>
        /// Answers a save dialog with the file name.
        /// </summary>
        public static void SaveAs(Form pDialog, string pFile)
        {
            All(pDialog).OfType<ComboBox>().First(_Box => _Box.DropDownStyle == ComboBoxStyle.DropDown).Text = pFile;
            Click(pDialog, "Save");
        }

        public static IEnumerable<Control> All(Control pParent)
        {
            foreach (Control _Child in pParent.Controls)
            {
                yield return _Child;
                foreach (Control _Grand in All(_Child)) yield return _Grand;
            }
        }
    }
}
