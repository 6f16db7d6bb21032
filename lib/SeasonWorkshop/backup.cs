using System;
using System.IO;

namespace SeasonWorkshop
{
    public static class backup
    {
        /// <summary>
        /// Writes a dated copy of the program's database into the backup folder beside the exe;
        /// a second backup on the same day replaces the first.
        /// </summary>
        public static bool Backup()
        {
            string _Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backup");
            Directory.CreateDirectory(_Folder);
            string _Database = rental.Common.DBController.Database;
            string _File = Path.Combine(_Folder, string.Format("{0}_{1:yyyyMMdd}.bak", _Database, DateTime.Now));
            return rental.Common.DBController.ExecuteQuery(string.Format("BACKUP DATABASE [{0}] TO DISK = '{1}'", _Database, _File.Replace("'", "''")));
        }
    }
}
