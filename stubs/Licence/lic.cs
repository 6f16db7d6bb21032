// Stand-in for the maker's licence service, which cannot be had here. It always refuses: no form
// is shown and no company is licensed, so the program ends in its registration form.
using System;

namespace SeasonWorkshop
{
    public class lic : IDisposable
    {
        public static lic Licence { get; set; }

        public lic(bool pShowForm)
        {
        }

        public string Company
        {
            get { return ""; }
        }

        public bool CheckShowForm()
        {
            return false;
        }

        public void Dispose()
        {
        }
    }
}
