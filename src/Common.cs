using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using memdb;
using Microsoft.Win32;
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

        public class DatabaseInfo
        {
            public string Type = "";
        }

        /// <summary>
        /// The program always works on a SQL Server database.
        /// </summary>
        public static DatabaseInfo GetDatabaseInfo()
        {
            return new DatabaseInfo { Type = DBController != null ? DatabaseType.Server.ToString() : "" };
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
            _CI.AddParameter("@1", DbType.String, pKey);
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
            _CI.AddParameter("@1", DbType.String, pKey);
            _CI.AddParameter("@2", DbType.String, pValue ?? "");
            return DBController.Execute(_CI);
        }

        /// <summary>
        /// The accounting start date; today (server time) until one is set.
        /// </summary>
        public static DateTime GetSystemStartDate()
        {
            DateTime _Result;
            return DateTime.TryParse(GetSetting("system_startdate", ""), out _Result) ? _Result : DBController.GetSystemDateTime().Date;
        }

        /// <summary>
        /// The ChartOfAccountKind members by value (_auto_id) and description (kind_name).
        /// </summary>
        public static DataTable GetChartOfAccountKindTable()
        {
            DataTable _Result = new DataTable();
            _Result.Columns.Add("_auto_id", typeof(int));
            _Result.Columns.Add("kind_name", typeof(string));
            foreach (ChartOfAccountKind _Kind in Enum.GetValues(typeof(ChartOfAccountKind)))
            {
                EvlaViaCore.Attribute.EnumDescriptions _Description = (EvlaViaCore.Attribute.EnumDescriptions)Attribute.GetCustomAttribute(
                    typeof(ChartOfAccountKind).GetField(_Kind.ToString()), typeof(EvlaViaCore.Attribute.EnumDescriptions));
                _Result.Rows.Add((int)_Kind, _Description != null ? _Description.Text1 : _Kind.ToString());
            }
            return _Result;
        }

        /// <summary>
        /// Asks the user first, then refuses while any count query finds a row that uses the
        /// record, else deletes it.
        /// </summary>
        public static bool DeleteRecord(string pTable, long pAutoID, params string[] pCountSqls)
        {
            if (ShowMessage("是否刪除這筆記錄？", SeasonWorkshopCore.General.Message.MessageType.Question) != DialogResult.OK) return false;
            foreach (string _CountSql in pCountSqls)
            {
                if (DBController.ExecuteScalar<int>(_CountSql) > 0)
                {
                    ShowMessage("這筆記錄已被使用，不能刪除！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                    return false;
                }
            }
            CommandInfo _CI = new CommandInfo(string.Format("delete from [{0}] where _auto_id = @0", pTable), CommandType.Text, false);
            _CI.AddParameter("@0", DbType.Int64, pAutoID);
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

        /// <summary>
        /// The next member number without its "CH" prefix. It moves on only when the number is
        /// taken (pUseNext false: the save), never for a preview or a number only shown.
        /// </summary>
        public static string GetCustomerCode(bool pUseNext, bool pIsPreview)
        {
            return GetNextNumber("customer_nextnumber", pUseNext, pIsPreview);
        }

        /// <summary>
        /// The next donation number, as GetCustomerCode.
        /// </summary>
        public static string GetInvoiceCode(bool pUseNext, bool pIsPreview)
        {
            return GetNextNumber("invoice_nextnumber", pUseNext, pIsPreview);
        }

        /// <summary>
        /// The next number of an invoice series.
        /// </summary>
        public static string GetInvoiceCode(int pSeries, bool pUseNext, bool pIsPreview)
        {
            return GetNextNumber("invoice" + pSeries + "_nextnumber", pUseNext, pIsPreview);
        }

        private static string GetNextNumber(string pKey, bool pUseNext, bool pIsPreview)
        {
            int _Next = Math.Max(1, GetSetting<int>(pKey, 1));
            if (!pUseNext && !pIsPreview) SetSetting(pKey, (_Next + 1).ToString());
            return _Next.ToString("00000");
        }
        #endregion

        #region machine
        /// <summary>
        /// Values of this machine (printers, paths), kept in the registry of the user.
        /// </summary>
        public static string GetRegisterValue(string pSection, string pKey, string pDefault)
        {
            using (RegistryKey _Key = Registry.CurrentUser.OpenSubKey(@"Software\rental\" + pSection))
            {
                object _Value = _Key == null ? null : _Key.GetValue(pKey);
                return _Value == null ? pDefault : _Value.ToString();
            }
        }

        public static void SetRegisterValue(string pSection, string pKey, string pValue)
        {
            using (RegistryKey _Key = Registry.CurrentUser.CreateSubKey(@"Software\rental\" + pSection))
            {
                _Key.SetValue(pKey, pValue ?? "");
            }
        }
        #endregion

        #region appearance
        public static Font GetFont(float pSize, FontStyle pStyle)
        {
            return new Font("Microsoft JhengHei UI", pSize, pStyle);
        }

        public static string GetEventCaption(EventType pType)
        {
            return pType == EventType.Car ? "車牌" : "物業";
        }
        #endregion

        #region system setup
        public static void SetSystemStartDate(DateTime pDate)
        {
            SetSetting("system_startdate", pDate.ToString("yyyy/MM/dd"));
        }

        /// <summary>
        /// The selected value of a combo as a long, or pDefault when nothing is selected.
        /// </summary>
        public static long GetComboID(ComboBox pComboBox, long pDefault)
        {
            return pComboBox.SelectedValue == null || pComboBox.SelectedValue == DBNull.Value ? pDefault : Convert.ToInt64(pComboBox.SelectedValue);
        }
        #endregion

        #region calendar
        /// <summary>
        /// The program's Traditional Chinese culture, for month captions.
        /// </summary>
        public static System.Globalization.CultureInfo GetCulture()
        {
            return new System.Globalization.CultureInfo("zh-TW");
        }

        /// <summary>
        /// Centred both ways.
        /// </summary>
        public static StringFormat GetStringFormat()
        {
            return GetStringFormat((StringFormatFlags)0);
        }

        public static StringFormat GetStringFormat(StringFormatFlags pFlags)
        {
            return new StringFormat(pFlags) { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        }
        #endregion

        #region grid
        /// <summary>
        /// A grid in the program's look. pReadOnly makes it a listing: rows are picked whole and no
        /// cell is edited.
        /// </summary>
        public static DevExpress.XtraGrid.GridControl GetNewGridControl(Font pFont, bool pReadOnly)
        {
            DevExpress.XtraGrid.GridControl _Result = new DevExpress.XtraGrid.GridControl();
            _Result.Font = pFont;
            DevExpress.XtraGrid.Views.Grid.GridView _View = _Result.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
            SetApperance(_View, pFont);
            _View.OptionsBehavior.Editable = !pReadOnly;
            return _Result;
        }

        /// <summary>
        /// Adds a bound column: pWidth -1 takes the room left, pFormatString is a .NET format such as
        /// "n2" or "yyyy/MM/dd". No caller in the build reads pFlag1 and pFlag2 yet.
        /// </summary>
        public static DevExpress.XtraGrid.Columns.GridColumn AddNewColumn(DevExpress.XtraGrid.Views.Grid.GridView pView, string pCaption, string pFieldName, int pWidth,
            DevExpress.Utils.FormatType pFormatType, string pFormatString, DevExpress.Utils.HorzAlignment pAlignment, bool pFlag1 = false, bool pFlag2 = false)
        {
            DevExpress.XtraGrid.Columns.GridColumn _Column = new DevExpress.XtraGrid.Columns.GridColumn { FieldName = pFieldName, Caption = pCaption, Width = pWidth };
            _Column.DisplayFormat.FormatType = pFormatType;
            _Column.DisplayFormat.FormatString = pFormatString;
            _Column.AppearanceCell.TextOptions.HAlignment = pAlignment;
            _Column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            pView.Columns.Add(_Column);
            return _Column;
        }

        public static void SetApperance(DevExpress.XtraGrid.Views.Grid.GridView pView, Font pFont)
        {
            SetApperance(pView.Appearance.Row, pFont);
            SetApperance(pView.Appearance.HeaderPanel, pFont);
            SetApperance(pView.Appearance.FooterPanel, pFont);
            pView.LayoutChanged();
        }

        public static void SetApperance(DevExpress.Utils.AppearanceObject pAppearance, Font pFont)
        {
            pAppearance.Font = pFont;
        }
        #endregion

        #region donation
        /// <summary>
        /// The group number (組別編號) of a donation: its date and that date's own counter, which
        /// moves on as GetInvoiceCode's does.
        /// </summary>
        public static string GetInvoiceGroupCode(DateTime pDate, bool pUseNext, bool pIsPreview)
        {
            string _Date = pDate.ToString("yyyyMMdd");
            return _Date + "-" + GetNextNumber("invoicegroup_" + _Date, pUseNext, pIsPreview);
        }
        #endregion

        #region flats
        /// <summary>
        /// The display format of sizes and prices.
        /// </summary>
        public const string NumberFormat = "n2";

        public static long GetComboID(ListingCommand pListing, long pDefault)
        {
            return pListing.GetValue(pDefault);
        }

        public static void SetApperance(DevExpress.XtraTab.XtraTabControl pTabControl, Font pFont)
        {
            pTabControl.Font = pFont;
        }
        #endregion

        #region pivot report
        /// <summary>
        /// The sum of a flat's FlatExpense rows from pStartDate to pEndDate (both inclusive, either
        /// open) whose Account is named pName; with pPaidOnly only the invoiced (paid) ones.
        /// </summary>
        public static decimal GetExpenseByName(long pFlatAutoID, string pName, DateTime? pStartDate, DateTime? pEndDate, bool pPaidOnly)
        {
            DataTable _Result = FillByName(@"select sum(FlatExpense.exp_amount) from FlatExpense
                inner join Account on Account._auto_id = FlatExpense.exp_acc_auto_id
                where FlatExpense.exp_flat_auto_id = @0 and Account.acc_name = @1" + (pPaidOnly ? " and FlatExpense.exp_inv_auto_id > -1" : ""),
                "FlatExpense.exp_date", "", pFlatAutoID, pName, pStartDate, pEndDate);
            return _Result.Rows.Count > 0 && !_Result.Rows[0].IsNull(0) ? Convert.ToDecimal(_Result.Rows[0][0]) : 0;
        }

        /// <summary>
        /// The first date of the flat's FlatExpense rows in the range whose Account is named pName,
        /// or null when there is none.
        /// </summary>
        public static DateTime? GetExpenseDateByName(long pFlatAutoID, string pName, DateTime? pStartDate, DateTime? pEndDate)
        {
            DataTable _Result = FillByName(@"select FlatExpense.exp_date from FlatExpense
                inner join Account on Account._auto_id = FlatExpense.exp_acc_auto_id
                where FlatExpense.exp_flat_auto_id = @0 and Account.acc_name = @1",
                "FlatExpense.exp_date", " order by FlatExpense.exp_date", pFlatAutoID, pName, pStartDate, pEndDate);
            if (_Result.Rows.Count > 0 && !_Result.Rows[0].IsNull(0)) return Convert.ToDateTime(_Result.Rows[0][0]);
            return null;
        }

        /// <summary>
        /// The sum of flp_total of a flat's FlatPayment rows from pStartDate to pEndDate whose
        /// ChartOfAccount is named pName.
        /// </summary>
        public static decimal GetPaymentByName(long pFlatAutoID, string pName, DateTime? pStartDate, DateTime? pEndDate)
        {
            DataTable _Result = FillByName(@"select sum(FlatPayment.flp_total) from FlatPayment
                inner join ChartOfAccount on ChartOfAccount._auto_id = FlatPayment.flp_coa_auto_id
                where FlatPayment.flp_flat_auto_id = @0 and ChartOfAccount.coa_name = @1",
                "FlatPayment.flp_date", "", pFlatAutoID, pName, pStartDate, pEndDate);
            return _Result.Rows.Count > 0 && !_Result.Rows[0].IsNull(0) ? Convert.ToDecimal(_Result.Rows[0][0]) : 0;
        }

        /// <summary>
        /// Runs pSql (flat @0, name @1) limited to pDateField from pStartDate to the whole of
        /// pEndDate (@2, @3), then pOrder.
        /// </summary>
        private static DataTable FillByName(string pSql, string pDateField, string pOrder, long pFlatAutoID, string pName, DateTime? pStartDate, DateTime? pEndDate)
        {
            if (pStartDate.HasValue) pSql += " and " + pDateField + " >= @2";
            if (pEndDate.HasValue) pSql += " and " + pDateField + " < @3";
            CommandInfo _CI = new CommandInfo(pSql + pOrder, CommandType.Query, false);
            _CI.AddParameter("@0", DbType.Int64, pFlatAutoID);
            _CI.AddParameter("@1", DbType.String, pName);
            if (pStartDate.HasValue) _CI.AddParameter("@2", DbType.DateTime, pStartDate.Value.Date);
            if (pEndDate.HasValue) _CI.AddParameter("@3", DbType.DateTime, pEndDate.Value.Date.AddDays(1));
            return DBController.Execute(_CI) ? _CI.ResultDataTable : new DataTable();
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

        /// <summary>
        /// Seconds between two online pings of the logged-in user.
        /// </summary>
        public const int PingSeconds = 60;

        /// <summary>
        /// Every right asked for in this session, with its answer.
        /// </summary>
        public static Dictionary<string, bool> CheckedKeyList { get; } = new Dictionary<string, bool>();

        private static HashSet<string> _UserKeys = new HashSet<string>();
        private static bool _UserIsAdmin = false;

        public static bool IsAdmin()
        {
            if (LoginUser == null) return false;
            CommandInfo _CI = new CommandInfo("select usr_admin from [User] where _auto_id = @0", CommandType.Query, false);
            _CI.AddParameter("@0", DbType.Int64, LoginUser.ID);
            return DBController.Execute(_CI) && _CI.ResultDataTable.Rows.Count > 0 && Convert.ToInt32(_CI.ResultDataTable.Rows[0]["usr_admin"]) == 1;
        }

        /// <summary>
        /// Loads the rights the logged-in user holds, for CheckUserKey.
        /// </summary>
        public static void RefreshUserSecurity()
        {
            _UserKeys = new HashSet<string>();
            _UserIsAdmin = IsAdmin();
            if (LoginUser == null) return;
            CommandInfo _CI = new CommandInfo(@"select SecurityList.sec_key from UserSecurity
                                        inner join SecurityList on SecurityList._auto_id = UserSecurity.uss_sec_auto_id
                                        where UserSecurity.uss_usr_auto_id = @0", CommandType.Query, false);
            _CI.AddParameter("@0", DbType.Int64, LoginUser.ID);
            if (!DBController.Execute(_CI)) return;
            foreach (DataRow _DR in _CI.ResultDataTable.Rows) _UserKeys.Add(_DR["sec_key"].ToString());
        }

        /// <summary>
        /// Whether the logged-in user holds a right; an administrator holds every right. Each key
        /// asked for is recorded in CheckedKeyList.
        /// </summary>
        public static bool CheckUserKey(string pKey)
        {
            bool _Result = _UserIsAdmin || _UserKeys.Contains(pKey);
            CheckedKeyList[pKey] = _Result;
            return _Result;
        }
        #endregion

        #region program
        /// <summary>
        /// Set at start from the registration check.
        /// </summary>
        public static bool IsRegistered { get; set; }

        /// <summary>
        /// The number of users the registration allows online at once; 0 means no limit.
        /// </summary>
        public static int MaxUser { get; set; }

        /// <summary>
        /// This machine's key, shown when the server cannot be reached.
        /// </summary>
        public static string HDKey
        {
            get
            {
                using (MD5 _MD5 = MD5.Create())
                {
                    byte[] _Hash = _MD5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                    return string.Join("-", Enumerable.Range(0, 4).Select(i => BitConverter.ToString(_Hash, i * 2, 2).Replace("-", "")));
                }
            }
        }

        public static bool CheckSystemParameter(string pParameter)
        {
            return Environment.GetCommandLineArgs().Skip(1).Any(_Arg => string.Equals(_Arg, pParameter, StringComparison.OrdinalIgnoreCase));
        }

        public static FileVersionInfo GetCurrentFileInfo()
        {
            return FileVersionInfo.GetVersionInfo(typeof(Common).Assembly.Location);
        }

        public static string GetVersion()
        {
            return typeof(Common).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// A question: Yes gives OK.
        /// </summary>
        public static DialogResult ShowMessage(string pMessage)
        {
            return ShowMessage(pMessage, SeasonWorkshopCore.General.Message.MessageType.Question);
        }

        /// <summary>
        /// Question and YesNo ask with Yes and No, and give OK for Yes.
        /// </summary>
        public static DialogResult ShowMessage(string pMessage, SeasonWorkshopCore.General.Message.MessageType pType)
        {
            string _Caption = GetCurrentFileInfo().ProductName;
            switch (pType)
            {
                case SeasonWorkshopCore.General.Message.MessageType.Question:
                case SeasonWorkshopCore.General.Message.MessageType.YesNo:
                    return MessageBox.Show(pMessage, _Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes ? DialogResult.OK : DialogResult.Cancel;
                case SeasonWorkshopCore.General.Message.MessageType.Error:
                    return MessageBox.Show(pMessage, _Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                case SeasonWorkshopCore.General.Message.MessageType.Warning:
                case SeasonWorkshopCore.General.Message.MessageType.Hint:
                    return MessageBox.Show(pMessage, _Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                default:
                    return MessageBox.Show(pMessage, _Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion
    }
}
