using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace memdb
{
    /// <summary>
    /// The library's shared entry points: the INI settings beside the exe, data-row helpers and
    /// input highlighting.
    /// </summary>
    public static partial class main
    {
        private static string _ProductKey = "";

        /// <summary>
        /// Starts the library for the program with the product key it is built for.
        /// </summary>
        public static void Update(string pProductKey)
        {
            _ProductKey = pProductKey ?? "";
        }

        /// <summary>
        /// The program's INI file: rental.ini beside the exe, plain key=value lines.
        /// </summary>
        public static IniFile INIFile { get; } = new IniFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "rental.ini"));

        /// <summary>
        /// Reads a column, giving the default when the column is missing or holds no value.
        /// </summary>
        public static object GetValue(DataRow pRow, string pColumn, object pDefault)
        {
            if (pRow == null || !pRow.Table.Columns.Contains(pColumn) || pRow.IsNull(pColumn)) return pDefault;
            return pRow[pColumn];
        }

        /// <summary>
        /// Marks the focused input among pControls (and their children) with a light yellow back.
        /// Applying it again to the same controls does not add a second mark.
        /// </summary>
        public static void AddHighlight(Form pForm, Control.ControlCollection pControls)
        {
            foreach (Control _Control in pControls)
            {
                if (_Control is TextBoxBase || _Control is ListControl || _Control is UpDownBase)
                {
                    _Control.Enter -= Highlight_Enter;
                    _Control.Leave -= Highlight_Leave;
                    _Control.Enter += Highlight_Enter;
                    _Control.Leave += Highlight_Leave;
                    if (pForm != null && pForm.ActiveControl == _Control) Highlight_Enter(_Control, EventArgs.Empty);
                }
                AddHighlight(pForm, _Control.Controls);
            }
        }

        private static void Highlight_Enter(object sender, EventArgs e)
        {
            ((Control)sender).BackColor = Color.LightYellow;
        }

        private static void Highlight_Leave(object sender, EventArgs e)
        {
            ((Control)sender).ResetBackColor();
        }
    }

    public class IniFile
    {
        private readonly string _Path;

        public IniFile(string pPath)
        {
            _Path = pPath;
        }

        /// <summary>
        /// An unknown key reads as an empty string; setting a key rewrites the file.
        /// </summary>
        public string this[string pKey]
        {
            get
            {
                string _Value;
                return Load().TryGetValue(pKey, out _Value) ? _Value : "";
            }
            set
            {
                Dictionary<string, string> _Values = Load();
                _Values[pKey] = value ?? "";
                File.WriteAllLines(_Path, _Values.Select(_Pair => _Pair.Key + "=" + _Pair.Value).ToArray());
            }
        }

        private Dictionary<string, string> Load()
        {
            Dictionary<string, string> _Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(_Path)) return _Values;
            foreach (string _Line in File.ReadAllLines(_Path))
            {
                int _Index = _Line.IndexOf('=');
                if (_Index > 0) _Values[_Line.Substring(0, _Index).Trim()] = _Line.Substring(_Index + 1).Trim();
            }
            return _Values;
        }
    }
}
