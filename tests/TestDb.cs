using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using SeasonWorkshopCore.Database;

// The program keeps one connection and one logged-in user in static members, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace rental.Tests
{
    public static class TestDb
    {
        /// <summary>
        /// A fresh database from db/schema.sql, in its own temporary folder, as the program's
        /// connection, upgraded as Program.Main does unless pUpgrade is false.
        /// </summary>
        public static DBController Create(bool pUpgrade = true)
        {
            string _Folder = Path.Combine(Path.GetTempPath(), "rental-tests", Guid.NewGuid().ToString("N"));
            Common.LoginUser = null;
            Common.DBController = new DBController("localhost", "test", _Folder);
            if (pUpgrade) Upgrade();
            return Common.DBController;
        }

        public static void Upgrade()
        {
            typeof(Program).GetMethod("Upgrade", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>
        /// Empties the new database's chart of accounts, account groups and items, for a test that
        /// builds its own books.
        /// </summary>
        public static void ClearBooks()
        {
            foreach (string _Table in new[] { "Account", "AccountGroup", "ChartOfAccount" }) Common.DBController.ExecuteQuery("delete from [" + _Table + "]");
        }

        /// <summary>
        /// Logs the seeded administrator in, as LoginForm does.
        /// </summary>
        public static void LoginAdmin()
        {
            Common.LoginUser = new Common.User { ID = 1, Name = "管理員" };
            Common.RefreshUserSecurity();
        }

        /// <summary>
        /// Inserts one row from an object's properties and gives its _auto_id.
        /// </summary>
        public static long Insert(string pTable, object pValues)
        {
            var _Properties = pValues.GetType().GetProperties();
            var _CI = new CommandInfo(string.Format("insert into [{0}] ({1}) values ({2})", pTable,
                string.Join(", ", _Properties.Select(_P => _P.Name)),
                string.Join(", ", _Properties.Select((_P, i) => "@" + i))));
            for (int i = 0; i < _Properties.Length; i++)
            {
                object _Value = _Properties[i].GetValue(pValues);
                DbType _Type = _Value is long ? DbType.Int64 : _Value is int ? DbType.Int32 : _Value is decimal ? DbType.Decimal
                    : _Value is DateTime ? DbType.DateTime : DbType.String;
                _CI.AddParameter("@" + i, _Type, _Value);
            }
            if (!Common.DBController.Execute(_CI)) throw new Exception("insert into " + pTable + " failed");
            return _CI.ResultAutoID;
        }
    }
}
