// Stand-in for the maker's server-address lookup, which cannot be had here: it answers the address
// that the INI key updateip names, or "err" and a message when none is set.
using memdb;

namespace SeasonWorkshop
{
    public static class updateip
    {
        public static string GetInfo()
        {
            string _Address = main.INIFile["updateip"];
            return string.IsNullOrEmpty(_Address) ? "err找不到伺服器位址。" : _Address;
        }
    }
}
