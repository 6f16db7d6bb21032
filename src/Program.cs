/*
 * Starts the Windows Forms application. It puts the spreadsheet library in free mode, then
 * connects to the database, retrying once with a server address from updateip. It next adds any
 * missing tables and columns, then either handles a command-line switch or runs login, automatic
 * charge generation, the licence check and the main menu. It ends by marking the user logged out
 * and stopping the ping timer. The connection must succeed before Upgrade or any other database
 * call, and the ping timer only starts after login, so UserPing can rely on Common.LoginUser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using memdb;
using SeasonWorkshopCore.General;
using rental.General;
using rental.Master;
using System.Diagnostics;
using GemBox.Spreadsheet;
using SeasonWorkshop;
using System.Data;
using Message = SeasonWorkshopCore.General.Message;

namespace rental
{
    public static class Program
    {
        /// <summary>
        /// Raised from inside the spreadsheet library's free-limit handler with the same sender and
        /// args. It starts with an empty handler, so invoking it needs no null check even when
        /// nothing else has subscribed.
        /// </summary>
        public static event EventHandler FreeLimitReached = new EventHandler((sender, e) => { });

        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, so it sits ahead of every form and message
            // box in Main.
            Application.SetCompatibleTextRenderingDefault(false);
            main.Update("d4ab550-9846-0472-18d4-dbe30babf03a1");
            SeasonWorkshopCore.Main.Update("9023c55c-c64f-4a13-a72e-83e9baea0017");

            // A failure while setting up the spreadsheet license only shows an error; startup
            // carries on.
            try
            {
                //設為免費會員。
                SpreadsheetInfo.SetLicense("FREE-LIMITED-KEY");
                SpreadsheetInfo.FreeLimitReached += (sender, e) =>
                {
                    // ContinueAsTrial is set before forwarding, so subscribers of
                    // Program.FreeLimitReached receive args with that action already chosen and
                    // can still change it.
                    e.FreeLimitReachedAction = FreeLimitReachedAction.ContinueAsTrial;
                    FreeLimitReached(sender, e);
                };
            }
            catch (Exception ex)
            {
                Common.ShowMessage("Error: " + ex.Message, Message.MessageType.Error);
            }

            //check.
            if (!Common.InitConnection())
            {
                // Reached only when the first connection attempt fails. GetInfo returns an error
                // text prefixed with "err", or a server address, or nothing.
                string ip = updateip.GetInfo();
                if (!string.IsNullOrEmpty(ip))
                {
                    // The length check keeps Substring from throwing on strings shorter than three
                    // characters. For example, "errTimeout" becomes "Timeout" in the message, and
                    // the program exits.
                    if (ip.Length >= 3 && ip.Substring(0, 3) == "err")
                    {
                        ip = ip.Substring(3);
                        Common.ShowMessage(String.Format("沒法與伺服器連線!\r\n{0}\r\nHD:{1}", ip, Common.HDKey), Message.MessageType.Error);
                        return;
                    }
                    else
                    {
                        // The returned address replaces the "server" entry, and the connection is
                        // retried once; a second failure exits with the HD key shown.
                        main.INIFile["server"] = ip;
                        if (!Common.InitConnection())
                        {
                            Common.ShowMessage("沒法與伺服器連線!\r\nHD:" + Common.HDKey, Message.MessageType.Error);
                            return;
                        }
                    }
                }
                else
                {
                    // A null or empty reply from GetInfo ends the program without any retry.
                    Common.ShowMessage("沒法與伺服器連線!\r\nHD:" + Common.HDKey, Message.MessageType.Error);
                    return;
                }
            }

            // The schema is brought up to date right after connecting and before any switch is
            // handled, so every mode below sees the same tables and columns.
            Upgrade();

            //declare Log folder.
            try
            {
                // Any failure while creating the log folder is ignored, and startup continues
                // without it.
                string _LogFolder = Common.GetAppPath("log");
                if (!Directory.Exists(_LogFolder)) Directory.CreateDirectory(_LogFolder);
            }
            catch (Exception) { }

            #region check parameter
            // Help switches only print the switch list and exit before any form or login.
            if (Common.CheckSystemParameter("/?")||
                Common.CheckSystemParameter("/help"))
            {
                Common.ShowMessage("Parameters:\r\n /gen: 顯示生成費用畫面\r\n/auto: 開始自動生成費用", Message.MessageType.Normal);
                return;
            }
            #endregion

            #region check cmd parameter
            if (Common.CheckSystemParameter("/gen"))
            {
                // The /gen switch runs the generation form as the main window with no login, no
                // ping timer and no logout.
                Application.Run(new RulesGenerateForm());
                return;
            }

            // The /auto switch generates for today only, using the database server's date rather
            // than the local clock. MinForm is set before Start, and ShowDialog blocks until the
            // form is closed.
            if (Common.CheckSystemParameter("/auto"))
            {
                using (RulesGenerateForm _GenerateForm = new RulesGenerateForm())
                {
                    DateTime _Date = Common.DBController.GetSystemDateTime().Date;
                    _GenerateForm.MinForm = true;
                    _GenerateForm.Start(_Date, _Date);
                    _GenerateForm.ShowDialog();
                }
                return;
            }

            // The main path below launches this mode in a second process. ShowEventFormToday
            // returns null when there are no events, and then nothing runs.
            if (Common.CheckSystemParameter("/event"))
            {
                using (Form _Form = ShowEvent.ShowEventFormToday(null))
                {
                    if (_Form != null)
                        Application.Run(_Form);
                }
                return;
            }
            #endregion

            // Called only for its side effect of storing "startdate" when the setting is missing
            // or cannot be parsed; its return value is discarded. IsPasswordOk on the next line
            // also updates Common.MaxUser from the serial.
            GetStartDate();
            //register key.
            Common.IsRegistered = IsPasswordOk();

            #region Login
            //check login.
            using (LoginForm _LoginForm = new LoginForm())
            {
                // Any result other than OK ends the program here, so Logout and the timer stop at
                // the end of Main never run.
                if (_LoginForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
            }
            #endregion

            #region 產生款項
            // The form is created for every login but only used by AutoGenerate for admins.
            // AutoGenerate shows it modelessly, so it stays open beside the main menu and is
            // disposed when this block ends.
            using (RulesGenerateForm _RulesForm = new RulesGenerateForm())
            {
                //不是管理者，不做事。
                if (Common.IsAdmin())
                {
                    // Only admins trigger automatic generation.
                    AutoGenerate(_RulesForm);
                }

                //get user security.
                Common.RefreshUserSecurity();

                // Both due time and period are PingSeconds converted to milliseconds. For example,
                // 30 gives a first ping after 30000 ms and then one every 30000 ms.
                UserPingTimer.Change(Common.PingSeconds * 1000, Common.PingSeconds * 1000);
                
                #region show event
                using (SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true))
                {
                    // When CheckShowForm returns false, only ShowRegister's dialog appears and the
                    // main menu never opens.
                    if (lic.Licence.CheckShowForm())
                    {
                        //1.backup.
                        backup.Backup();
                        //2.show today event form.
                        string _path = System.Reflection.Assembly.GetEntryAssembly().Location;
                        // Starts a second copy of the same executable with /event, so today's
                        // events show in their own process. Process.Start returns without waiting,
                        // so the main menu opens right away.
                        Process.Start(_path, "/event");
                        //3.show main.
                        Application.Run(new MainMenu());
                    }
                    else
                    {
                        ShowRegister();
                    }
                }
                #endregion
            }
            #endregion

            // Runs after the main menu or the registration dialog closes, and stores any keys
            // collected in Common.CheckedKeyList.
            UpdateCheckedKey();

            #region 登出
            // Clears this user's usr_ip and usr_isin, which GetLoginCount relies on to count
            // active sessions.
            Logout();

            if (UserPingTimer != null)
            {
                // Setting both due time and period to Infinite stops further pings without
                // disposing the timer.
                UserPingTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            #endregion
        }

        #region private function
        /// <summary>
        /// Makes sure every key in Common.CheckedKeyList has a SecurityList row. Existing keys are
        /// left alone, and new ones get an empty name and a parent id of -1.
        /// </summary>
        public static void UpdateCheckedKey()
        {
            List<string> _CheckedKeys = Common.CheckedKeyList.Keys.ToList<string>();
            // Sorting with the default string comparer makes the inserts happen in a repeatable
            // order.
            _CheckedKeys.Sort();
            foreach (string _Key in _CheckedKeys)
            {
                // A null key becomes an empty string. Single quotes are doubled so the key stays
                // inside the SQL literal; for example, O'Neil becomes O''Neil.
                string _SafeKey = (_Key ?? "").Replace("'", "''");
                int _Count = Common.DBController.ExecuteScalar<int>(string.Format("select count(_auto_id) from [SecurityList] where sec_key = '{0}'", _SafeKey));
                // The insert happens only when the count query finds no row with this sec_key.
                if (_Count <= 0)
                {
                    string _Insert = @"INSERT INTO [SecurityList]
                                   ([sec_key]
                                   ,[sec_name]
                                   ,[sec_parent_auto_id])
                             VALUES
                                   ('{0}'
                                   ,''
                                   ,-1)";
                    Common.DBController.ExecuteQuery(string.Format(_Insert, _SafeKey));
                }
            }
        }
        /// <summary>
        /// Returns false without touching the database when nobody is logged in. Otherwise it
        /// returns ExecuteQuery's result.
        /// </summary>
        public static bool Logout()
        {
            bool _Result = false;
            if (Common.LoginUser != null)
            {
                _Result = Common.DBController.ExecuteQuery(string.Format("update [User] set usr_ip='', usr_isin=0 where _auto_id={0}", Common.LoginUser.ID));
            }

            return _Result;
        }
        public static int GetLoginCount()
        {
            int _Result = 0;
            // Counts every user flagged usr_isin=1, including the current one.
            _Result = Common.DBController.ExecuteScalar<int>("select count(*) from [User] where usr_isin=1");
            return _Result;
        }
        /// <summary>
        /// 檢查使用者人數
        /// </summary>
        /// <returns></returns>
        public static bool IsExceedMaxUser()
        {
            // A MaxUser of zero or less means no limit, and a login count of zero also returns
            // false. For example, with MaxUser 3, four sessions give true and three give false.
            int _UserLoginCount = GetLoginCount();
            if (Common.MaxUser > 0 && _UserLoginCount > 0)
            {
                return (_UserLoginCount > Common.MaxUser);
            }
            else
                return false;
        }
        public static bool IsDateExpired()
        {
            // The trial ends 30 days after the start date. Once today reaches start plus 30 days,
            // the day difference is zero or negative and the method returns true.
            DateTime _ExpiredDate = GetStartDate().AddDays(30);
            DateTime _ToDate = Common.DBController.GetSystemDateTime().Date;
            return _ExpiredDate.Subtract(_ToDate).Days <= 0;
        }
        public static DateTime GetStartDate()
        {
            // Both values come from the database server's date. The first is what gets stored, and
            // the second is returned when the setting is absent.
            DateTime _CreateDate = Common.DBController.GetSystemDateTime().Date;
            DateTime _Result = Common.DBController.GetSystemDateTime().Date;
            string _StartDate = Common.GetSetting("startdate", "");
            if (!string.IsNullOrEmpty(_StartDate))
            {
                if (DateTime.TryParse(_StartDate, out _Result))
                {
                }
                else
                {
                    // An unparsable stored value is overwritten with today's date in yyyy/MM/dd
                    // form.
                    Common.SetSetting("startdate", _CreateDate.ToString("yyyy/MM/dd"));
                }
            }
            else
            {
                // A missing setting is stored as today's date, and today is returned.
                Common.SetSetting("startdate", _CreateDate.ToString("yyyy/MM/dd"));
            }

            return _Result;
        }
        public static void ShowRegister()
        {
            using (AboutForm _AboutForm = new AboutForm())
            {
                // The dialog's result is not used; the caller only needs it shown modally.
                if (_AboutForm.ShowDialog() == DialogResult.OK)
                {
                }
            }
        }
        public static bool IsPasswordOk()
        {
            bool _IsRegistered = false;
            // Dashes are stripped before validation, so "ABCD-EFGH" is checked as "ABCDEFGH".
            string _Serial = Common.GetSetting("serial", "").Replace("-", "");
            string _Company = Common.GetSetting("company", "");
            if (!string.IsNullOrEmpty(_Serial) && main.IsValidKey(_Serial))
            {
                // The expected key is built from the company and the MaxUser value held before
                // this call. MaxUser is only replaced from the serial on the next lines.
                string _Key = main.GetKey(_Company, Common.MaxUser);
                _IsRegistered = main.CompareKey(_Serial, _Key);
                Common.MaxUser = main.GetUser(_Serial);
            }

            // Returns false and leaves MaxUser unchanged when the serial is empty or fails
            // main.IsValidKey.
            return _IsRegistered;
        }
        /// <summary>
        /// Runs on a thread-pool thread from UserPingTimer and writes the database server's time
        /// into usr_ping. Any exception, including one from a missing LoginUser, is swallowed so
        /// the timer thread never faults.
        /// </summary>
        public static void UserPing()
        {
            try
            {
                DateTime _Now = Common.DBController.GetSystemDateTime();
                bool _Retult = Common.DBController.ExecuteQuery(string.Format(
                    @"update [User] set usr_ping = '{1}' where _auto_id={0}",
                    Common.LoginUser.ID,
                    _Now.ToString("yyyy/MM/dd HH:mm:ss")));
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Generation runs at most once per calendar day for everyone sharing the "generate_date"
        /// setting.
        /// </summary>
        public static void AutoGenerate(RulesGenerateForm _RulesForm)
        {
            DateTime _Now = Common.DBController.GetSystemDateTime().Date;
            bool _Generate = false;
            string _LastGenerateDate = Common.GetSetting("generate_date", "");
            string _NowStr = _Now.ToString("yyyy/MM/dd");
            // An empty setting means generation has never run, so it runs now.
            if (string.IsNullOrEmpty(_LastGenerateDate))
            {
                _Generate = true;
            }
            else
            { 
                //timeout。
                if(string.Compare(_NowStr, _LastGenerateDate, true)>0)_Generate = true;
            }

            if (_Generate)
            {
                // The date is recorded before generation starts, so a failed run is not repeated
                // the same day.
                Common.SetSetting("generate_date", _NowStr);
                // auto generate.
                _RulesForm.CloseIfNoRecord = true;
                _RulesForm.MinForm = true;
                _RulesForm.Start(_Now, _Now);
                _RulesForm.DisableButton();
                // Shown modelessly, so Main continues to the main menu while generation runs.
                // DisableButton is applied after Start.
                _RulesForm.Show();
            }
        }
        /// <summary>
        /// Each call probes with a "where 1=0" query, which returns no rows but fails when the
        /// table or column is missing; the listed statements then run in order. Column additions
        /// are followed by a backfill of -1 for ids, 0 for numbers or '' for text, so existing rows
        /// get a value.
        /// </summary>
        private static void Upgrade()
        {
            UpgradeTryCatch("select don_cardtype_auto_id from Donation where 1=0",
                "alter table Donation Add don_cardtype_auto_id bigint",
                "update Donation set don_cardtype_auto_id=-1 where don_cardtype_auto_id is null");

            UpgradeTryCatch("select don_cud_auto_id from Donation where 1=0",
                "alter table Donation Add don_cud_auto_id bigint",
                "update Donation set don_cud_auto_id=-1 where don_cud_auto_id is null");

            UpgradeTryCatch("select don_payment_ref from Donation where 1=0",
                "alter table Donation Add don_payment_ref nvarchar(255)",
                "update Donation set don_payment_ref='' where don_payment_ref is null");

            // Whole tables are probed with select *, so their CREATE statement runs only when the
            // table is absent.
            UpgradeTryCatch("select * from [CustomerMembership] where 1=0",
                @"CREATE TABLE [CustomerMembership] (
	                                [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY, 
	                                [cme_cus_auto_id] bigint NOT NULL, 
	                                [cme_mem_auto_id] bigint NOT NULL,
	                                [cme_index] int NOT NULL,
	                                [cme_enabled] int NOT NULL, 
	                                [cme_code] nvarchar(50) NOT NULL,
	                                [cme_remark] nvarchar(MAX) NOT NULL
                                )");

            UpgradeTryCatch("select * from [Membership] where 1=0",
                @"CREATE TABLE [Membership] (
	                                [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY, 
	                                [mem_caption] nvarchar(50) NOT NULL,
	                                [mem_index] int NOT NULL,
	                                [mem_enabled] int NOT NULL, 
	                                [mem_autocode] nvarchar(50) NOT NULL,
	                                [mem_remark] nvarchar(MAX) NOT NULL
                                )");

            // Placed after the Membership creation, so a freshly created table also gets
            // mem_nocode.
            UpgradeTryCatch("select mem_nocode from Membership where 1=0",
                "alter table Membership Add mem_nocode int",
                "update Membership set mem_nocode=0 where mem_nocode is null");

            UpgradeTryCatch("select cus_commtype from Customer where 1=0",
                "alter table Customer Add cus_commtype int",
                "update Customer set cus_commtype=0 where cus_commtype is null");
            
            // This column and cus_joindate are added as nullable with no backfill, so existing
            // rows keep NULL.
            UpgradeTryCatch("select cus_receivedate from Customer where 1=0",
                "alter table Customer Add cus_receivedate datetime NULL");

            UpgradeTryCatch("select cus_don_auto_id from Customer where 1=0",
                "alter table Customer Add cus_don_auto_id int",
                "update Customer set cus_don_auto_id=-1 where cus_don_auto_id is null");

            UpgradeTryCatch("select doe_cus_auto_id from Donee where 1=0",
                "alter table Donee Add doe_cus_auto_id bigint",
                "update Donee set doe_cus_auto_id=-1 where doe_cus_auto_id is null");

            UpgradeTryCatch("select doe_hos_auto_id from Donee where 1=0",
                "alter table Donee Add doe_hos_auto_id bigint",
                "update Donee set doe_hos_auto_id=-1 where doe_hos_auto_id is null");

            UpgradeTryCatch("select doe_can_auto_id from Donee where 1=0",
                "alter table Donee Add doe_can_auto_id bigint",
                "update Donee set doe_can_auto_id=-1 where doe_can_auto_id is null");

            UpgradeTryCatch("select don_coa_auto_id from Donation where 1=0",
                "alter table Donation Add don_coa_auto_id bigint",
                "update Donation set don_coa_auto_id=-1 where don_coa_auto_id is null");
            
            UpgradeTryCatch("select don_coa_code from Donation where 1=0",
                "alter table Donation Add don_coa_code nvarchar(50)",
                "update Donation set don_coa_code='' where don_coa_code is null");

            UpgradeTryCatch("select * from [Hospital] where 1=0",
                @"CREATE TABLE [Hospital] (
	                                [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY, 
	                                [hos_code] nvarchar(50) NOT NULL,
	                                [hos_name1] nvarchar(255) NOT NULL,
	                                [hos_name2] nvarchar(255) NOT NULL,
	                                [hos_tel] nvarchar(50) NOT NULL,
	                                [hos_fax] nvarchar(50) NOT NULL,
	                                [hos_contact] nvarchar(255) NOT NULL,
	                                [hos_address1] nvarchar(MAX) NOT NULL,
	                                [hos_address2] nvarchar(MAX) NOT NULL,
	                                [hos_enabled] int NOT NULL, 
	                                [hos_remark] nvarchar(MAX) NOT NULL
                                )");

            UpgradeTryCatch("select cud_coa_auto_id from CustomerDonation where 1=0",
                "alter table CustomerDonation Add cud_coa_auto_id bigint",
                "update CustomerDonation set cud_coa_auto_id=-1 where cud_coa_auto_id is null");

            UpgradeTryCatch("select coa_type_auto_id from ChartOfAccount where 1=0",
                "alter table ChartOfAccount Add coa_type_auto_id bigint",
                "update ChartOfAccount set coa_type_auto_id=-1 where coa_type_auto_id is null");

            UpgradeTryCatch("select doe_index from Donee where 1=0",
                "alter table Donee Add doe_index int",
                "update Donee set doe_index=0 where doe_index is null");

            UpgradeTryCatch("select cus_joindate from Customer where 1=0",
                "alter table Customer Add cus_joindate DateTime");

            UpgradeTryCatch("select * from [DonationAutoPay] where 1=0",
                @"CREATE TABLE [DonationAutoPay] (
	                                [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY, 
	                                [dap_year] int NOT NULL, 
	                                [dap_month] int NOT NULL, 
	                                [dap_enabled] int NOT NULL, 
	                                [dap_remark] nvarchar(MAX) NOT NULL
                                )");

            UpgradeTryCatch("select * from [DonationAutoPayItems] where 1=0",
                @"CREATE TABLE [DonationAutoPayItems] (
	                                [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY, 
	                                [dai_dap_auto_id] bigint NOT NULL, 
	                                [dai_page_auto_id] bigint NOT NULL, 
	                                [dai_page_code] nvarchar(50) NOT NULL, 
	                                [dai_page_index] int NOT NULL, 
	                                [dai_cus_auto_id] int NOT NULL, 
	                                [dai_ac_name] nvarchar(255) NOT NULL, 
	                                [dai_ac_no] nvarchar(255) NOT NULL, 
	                                [dai_amount_order] decimal(18,4) NOT NULL, 
	                                [dai_amount_actual] decimal(18,4) NOT NULL, 
	                                [dai_date] datetime NULL, 
	                                [dai_done] datetime NOT NULL, 
	                                [dai_enabled] int NOT NULL, 
	                                [dai_remark] nvarchar(MAX) NOT NULL
                                )");

            UpgradeTryCatch("select * from [DonationPage] where 1=0",
                @"CREATE TABLE [DonationPage] (
	                                [_auto_id] bigint NOT NULL IDENTITY(1,1) PRIMARY KEY, 
	                                [page_code] nvarchar(50) NOT NULL, 
	                                [page_from] int NOT NULL, 
	                                [page_to] int NOT NULL, 
	                                [page_enabled] int NOT NULL, 
	                                [page_remark] nvarchar(MAX) NOT NULL
                                )");

            UpgradeTryCatch("select cus_auto_online from Customer where 1=0",
                "alter table Customer Add cus_auto_online int",
                "update Customer set cus_auto_online=0 where cus_auto_online is null");

            UpgradeTryCatch("select cus_auto_visa from Customer where 1=0",
                "alter table Customer Add cus_auto_visa int",
                "update Customer set cus_auto_visa=0 where cus_auto_visa is null");

            UpgradeTryCatch("select cus_auto_online_name from Customer where 1=0",
                "alter table Customer Add cus_auto_online_name nvarchar(255)",
                "update Customer set cus_auto_online_name='' where cus_auto_online_name is null");

            UpgradeTryCatch("select cus_auto_online_no from Customer where 1=0",
                "alter table Customer Add cus_auto_online_no nvarchar(255)",
                "update Customer set cus_auto_online_no='' where cus_auto_online_no is null");

            UpgradeTryCatch("select cus_auto_online_page from Customer where 1=0",
                "alter table Customer Add cus_auto_online_page bigint",
                "update Customer set cus_auto_online_page=-1 where cus_auto_online_page is null");

            UpgradeTryCatch("select cus_auto_online_index from Customer where 1=0",
                "alter table Customer Add cus_auto_online_index int",
                "update Customer set cus_auto_online_index=0 where cus_auto_online_index is null");

            UpgradeTryCatch("select cus_auto_online_amount from Customer where 1=0",
                "alter table Customer Add cus_auto_online_amount decimal(18,4)",
                "update Customer set cus_auto_online_amount=0 where cus_auto_online_amount is null");

            UpgradeTryCatch("select cus_auto_visa_name from Customer where 1=0",
                "alter table Customer Add cus_auto_visa_name nvarchar(255)",
                "update Customer set cus_auto_visa_name='' where cus_auto_visa_name is null");

            UpgradeTryCatch("select cus_auto_visa_no from Customer where 1=0",
                "alter table Customer Add cus_auto_visa_no nvarchar(255)",
                "update Customer set cus_auto_visa_no='' where cus_auto_visa_no is null");

            UpgradeTryCatch("select cus_auto_visa_amount from Customer where 1=0",
                "alter table Customer Add cus_auto_visa_amount decimal(18,4)",
                "update Customer set cus_auto_visa_amount=0 where cus_auto_visa_amount is null");
        }

        /// <summary>
        /// Treats an exception or a null DataTable from the probe as "missing". It runs the
        /// statements in order; a false result does not stop the loop, but the first exception
        /// skips the remaining statements and is swallowed.
        /// </summary>
        static void UpgradeTryCatch(string pTestSql, params string[] pUpdateSqlList)
        {
            try
            {
                DataTable _Dt = Common.DBController.Fill(pTestSql);
                if (_Dt == null)
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                try
                {
                    foreach (string _UpdateSql in pUpdateSqlList)
                    {
                        bool _Result = Common.DBController.ExecuteQuery(_UpdateSql);
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Same as UpgradeTryCatch, but an empty result also counts as missing, so the probe can
        /// test for a row of data rather than for schema.
        /// </summary>
        static void UpgradeTryCatchCount(string pTestSql, params string[] pUpdateSqlList)
        {
            try
            {
                DataTable _Dt = Common.DBController.Fill(pTestSql);
                if (_Dt == null)
                {
                    throw new Exception();
                }

                if(_Dt.Rows.Count<=0)
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                try 
	            {
                    foreach (string _UpdateSql in pUpdateSqlList)
                    {
                        Common.DBController.ExecuteQuery(_UpdateSql);
                    }
	            }
	            catch (Exception) {}
            }
        }
        #endregion

        #region variable
        //ping user online.
        public static System.Threading.Timer UserPingTimer = new System.Threading.Timer(_Object => {
            // Runs on a thread-pool thread. The timer is built with only a callback, so it does
            // not fire until Main calls Change after login.
            UserPing();
        });
        #endregion
    }

    public static class Extension
    {
        public static void AddParameter(this SeasonWorkshopCore.Database.CommandInfo pInfo, string pName, DbType pType, object pValue)
        {
            // The parameter is built by Common.DBController.GetParameter and appended to the
            // command's ParameterList.
            pInfo.ParameterList.Add(Common.DBController.GetParameter(pName, pType, pValue));
        }

        /// <summary>
        /// A column's value, or the default when the column is missing or empty.
        /// </summary>
        public static object GetValue(this DataRow pRow, string pColumn, object pDefault)
        {
            return memdb.main.GetValue(pRow, pColumn, pDefault);
        }
    }
}
