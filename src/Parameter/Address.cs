using System;
using System.Linq;
using System.Windows.Forms;

namespace rental.Parameter
{
    /// <summary>
    /// A stored address is one text of lines; on screen each line has its own box.
    /// </summary>
    public static class Address
    {
        /// <summary>
        /// One line per box; the last box takes the lines left over.
        /// </summary>
        public static void LoadToAddress(string pAddress, Control[] pBoxes)
        {
            string[] _Lines = (pAddress ?? "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            for (int i = 0; i < pBoxes.Length; i++)
            {
                if (i == pBoxes.Length - 1) pBoxes[i].Text = string.Join(" ", _Lines.Skip(i).ToArray());
                else pBoxes[i].Text = i < _Lines.Length ? _Lines[i] : "";
            }
        }

        public static string GetAddress(Control[] pBoxes)
        {
            return string.Join("\r\n", pBoxes.Select(_Box => _Box.Text).ToArray()).TrimEnd('\r', '\n');
        }
    }
}
