// Stand-in for the key functions of the maker's licence service, which cannot be had here: every
// serial is refused, so no copy is ever registered.
namespace memdb
{
    public static partial class main
    {
        public static bool IsValidKey(string pSerial)
        {
            return false;
        }

        public static string GetKey(string pCompany, int pMaxUser)
        {
            return null;
        }

        public static bool CompareKey(string pSerial, string pKey)
        {
            return false;
        }

        public static int GetUser(string pSerial)
        {
            return 0;
        }
    }
}
