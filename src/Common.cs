using System;
using System.Data;
using System.IO;
using memdb;
using SeasonWorkshopCore.Database;
using CommandType = SeasonWorkshopCore.Database.CommandType;

namespace rental
{
    /// <summary>
    /// The program's shared services: the database connection, settings, the logged-in user and
    /// messages.
    /// </summary>
    public static class Common
    {
        #region database
        public static DBController DBController { get; set; }

        /// <summary>
        /// Connects to the server and database that the INI file names.
        /// </summary>
        public static bool InitConnection()
        {
            try
            {
                DBController = new DBController(main.INIFile["server"], main.INIFile["database"], GetAppPath("data"));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string GetAppPath(string pSubFolder)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pSubFolder);
        }

        /// <summary>
        /// Doubles single quotes, for a value written inside a SQL string literal.
        /// </summary>
        public static string ReplaceSqlQuote(object pValue)
        {
            return Convert.ToString(pValue).Replace("'", "''");
        }

        /// <summary>
        /// Escapes each text value, for string.Format arguments; other values pass as they are.
        /// </summary>
        public static object[] ReplaceSqlQuote(params object[] pValues)
        {
            object[] _Result = new object[pValues.Length];
            for (int i = 0; i < pValues.Length; i++)
            {
                _Result[i] = pValues[i] is string ? ReplaceSqlQuote(pValues[i]) : pValues[i];
            }
            return _Result;
        }
        #endregion

        #region settings
        public static string GetSetting(string pKey, string pDefault)
        {
            CommandInfo _CI = new CommandInfo("select set_value from [Setting] where set_key = @1", CommandType.Query, false);
            _CI.ParameterList.Add(DBController.GetParameter("@1", DbType.String, pKey));
            if (DBController.Execute(_CI) && _CI.ResultDataTable.Rows.Count > 0 && !_CI.ResultDataTable.Rows[0].IsNull("set_value"))
            {
                return _CI.ResultDataTable.Rows[0]["set_value"].ToString();
            }
            return pDefault;
        }

        /// <summary>
        /// A value that is missing or does not convert gives the default.
        /// </summary>
        public static T GetSetting<T>(string pKey, T pDefault)
        {
            string _Value = GetSetting(pKey, "");
            try
            {
                return string.IsNullOrEmpty(_Value) ? pDefault : (T)Convert.ChangeType(_Value, typeof(T));
            }
            catch (Exception)
            {
                return pDefault;
            }
        }

        public static bool SetSetting(string pKey, string pValue)
        {
            bool _Exists = GetSetting(pKey, (string)null) != null;
            CommandInfo _CI = new CommandInfo(_Exists ? "update [Setting] set set_value = @2 where set_key = @1"
                : "insert into [Setting] (set_key, set_value) values (@1, @2)", CommandType.Text, false);
            _CI.ParameterList.Add(DBController.GetParameter("@1", DbType.String, pKey));
            _CI.ParameterList.Add(DBController.GetParameter("@2", DbType.String, pValue ?? ""));
            return DBController.Execute(_CI);
        }

        /// <summary>
        /// The next member number.
        /// </summary>
        public static void SetCustomerCode(int pNext)
        {
            SetSetting("customer_nextnumber", pNext.ToString());
        }

        /// <summary>
        /// The next donation number.
        /// </summary>
        public static void SetInvoiceCode(int pNext)
        {
            SetSetting("invoice_nextnumber", pNext.ToString());
        }
        #endregion

        #region user
        public class User
        {
            public long ID = -1;
            public string Name = "";
        }

        /// <summary>
        /// Null until a user logs in.
        /// </summary>
        public static User LoginUser { get; set; }
        #endregion
    }
}
