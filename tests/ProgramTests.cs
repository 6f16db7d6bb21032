/*
 * Tests start-up and session logic: schema upgrade, licence and trial checks, user limits, login,
 * menu session and logout. The tests set statics on Common such as MaxUser, IsRegistered and
 * LoginUser, which outlive a test, so each test sets what it relies on after TestDb.Create.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using rental.General;
using Xunit;

namespace rental.Tests
{
    public class ProgramTests
    {
        private static int ColumnCount(string pTable)
        {
            // "where 1=0" returns no rows, only the columns; the brackets allow names such as
            // User.
            return Common.DBController.Fill("select * from [" + pTable + "] where 1=0").Columns.Count;
        }

        [Fact]
        public void UpgradeAddsColumnsAndTablesOnce()
        {
            // Create(false) leaves the schema un-upgraded, so DonationPage is absent and Fill
            // returns null.
            TestDb.Create(false);
            TestDb.Insert("Donation", new { don_code = "1", don_amount = 5m });
            Assert.Null(Common.DBController.Fill("select * from [DonationPage] where 1=0"));

            TestDb.Upgrade();
            DataTable _Donation = Common.DBController.Fill("select * from Donation");
            // Existing rows are backfilled: -1 for references, '' for text.
            Assert.Equal(-1L, _Donation.Rows[0]["don_coa_auto_id"]);
            Assert.Equal("", _Donation.Rows[0]["don_payment_ref"]);
            Assert.NotNull(Common.DBController.Fill("select * from [DonationPage] where 1=0"));
            int _Customer = ColumnCount("Customer"), _Membership = ColumnCount("Membership");
            Assert.Equal(typeof(decimal), Common.DBController.Fill("select cus_auto_visa_amount from Customer where 1=0").Columns[0].DataType);

            // A second upgrade adds nothing, so the column counts stay the same.
            TestDb.Upgrade();
            Assert.Equal(_Customer, ColumnCount("Customer"));
            Assert.Equal(_Membership, ColumnCount("Membership"));
            // A new table's identity counts on.
            Assert.True(Common.DBController.ExecuteQuery("insert into DonationPage (page_code, page_from, page_to, page_enabled, page_remark) values ('A', 1, 2, 1, '')"));
            // Worked: the first row gets id 1, and 'a' matches 'A', so the lookup ignores case.
            Assert.Equal(1, Common.DBController.ExecuteScalar<int>("select _auto_id from DonationPage where page_code = 'a'"));
        }

        [Fact]
        public void RegistrationAndTrialRules()
        {
            TestDb.Create();
            // The licence refuses every serial, and the user count stays as it was.
            Common.MaxUser = 3;
            Common.SetSetting("company", "Charity");
            Common.SetSetting("serial", "ABCD-EFGH-IJKL");
            Assert.False(Program.IsPasswordOk());
            Assert.Equal(3, Common.MaxUser);

            // A fresh start records today, and the trial runs 30 days.
            DateTime _Today = Common.DBController.GetSystemDateTime().Date;
            // With no start date stored, GetStartDate saves today as yyyy/MM/dd.
            Assert.Equal(_Today, Program.GetStartDate());
            Assert.Equal(_Today.ToString("yyyy/MM/dd"), Common.GetSetting("startdate", ""));
            Assert.False(Program.IsDateExpired());
            Common.SetSetting("startdate", _Today.AddDays(-29).ToString("yyyy/MM/dd"));
            Assert.False(Program.IsDateExpired());
            Common.SetSetting("startdate", _Today.AddDays(-30).ToString("yyyy/MM/dd"));
            // Worked: 29 days back is still in the trial and 30 days back is expired.
            Assert.True(Program.IsDateExpired());
        }

        [Fact]
        public void MaxUserCountsUsersOnline()
        {
            TestDb.Create();
            TestDb.Insert("User", new { usr_login = "amy", usr_password = "1", usr_name = "Amy", usr_enabled = 1, usr_isin = 1 });
            TestDb.Insert("User", new { usr_login = "bob", usr_password = "1", usr_name = "Bob", usr_enabled = 1, usr_isin = 1 });
            Common.MaxUser = 2;
            // Two users are online: a limit of 2 passes, 1 is exceeded and 0 sets no limit.
            Assert.False(Program.IsExceedMaxUser());
            Common.MaxUser = 1;
            Assert.True(Program.IsExceedMaxUser());
            Common.MaxUser = 0;
            Assert.False(Program.IsExceedMaxUser());
        }

        private static bool Login(string pLogin, string pPassword)
        {
            bool _Result = false;
            using (LoginForm _Form = new LoginForm())
            {
                Ui.Find<TextBox>(_Form, "aLogin").Text = pLogin;
                Ui.Find<TextBox>(_Form, "aPassword").Text = pPassword;
                // Login runs inside Ui.Run, and the messages it shows are collected in
                // Ui.Messages.
                Ui.Run(() => _Result = _Form.Login());
            }
            return _Result;
        }

        [Fact]
        public void LoginChecksPasswordUsersAndTrial()
        {
            TestDb.Create();
            Common.IsRegistered = false;
            Common.MaxUser = 0;
            // Unregistered with no user limit, and today recorded as the start, so the trial is
            // running.
            Program.GetStartDate();

            Assert.False(Login("admin", "wrong"));
            Assert.Equal(new[] { "登入名稱或密碼錯誤！" }, Ui.Messages);
            Assert.Null(Common.LoginUser);

            // The login name ignores case; a good login marks the user online.
            Assert.True(Login("ADMIN", "admin"));
            Assert.Empty(Ui.Messages);
            Assert.Equal("管理員", Common.LoginUser.Name);
            Assert.Equal(1, Common.DBController.ExecuteScalar<int>("select usr_isin from [User] where _auto_id = 1"));

            // Too many users online: the login is undone.
            TestDb.Insert("User", new { usr_login = "amy", usr_password = "1", usr_name = "Amy", usr_enabled = 1, usr_isin = 0 });
            // Admin is still online, so amy would be the second user over a limit of 1.
            Common.MaxUser = 1;
            Assert.False(Login("amy", "1"));
            Assert.StartsWith("已超過使用人數上限", Ui.Messages.Single());
            Assert.Null(Common.LoginUser);
            Assert.Equal(0, Common.DBController.ExecuteScalar<int>("select usr_isin from [User] where usr_login = 'amy'"));

            // The trial's end refuses an unregistered copy.
            Common.MaxUser = 0;
            // 40 days back is past the 30-day trial.
            Common.SetSetting("startdate", DateTime.Today.AddDays(-40).ToString("yyyy/MM/dd"));
            Assert.False(Login("amy", "1"));
            Assert.Equal(new[] { "試用期已過，請註冊！" }, Ui.Messages);
        }

        [Fact]
        public void MainMenuSessionRecordsKeysAndLogsOut()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            // Marks admin online so the test can see Logout clear the flag.
            Common.DBController.ExecuteQuery("update [User] set usr_isin = 1 where _auto_id = 1");
            SeasonWorkshop.lic.Licence = new SeasonWorkshop.lic(true);

            using (MainMenu _Menu = new MainMenu())
            {
                Assert.Equal("rental - 管理員 - Server - v" + Common.GetVersion(), _Menu.Text);
                _Menu.Show();
                Ui.Click(_Menu, "退出");
                Assert.False(_Menu.Visible);
            }

            Common.CheckedKeyList.Clear();
            Assert.True(Common.CheckUserKey("acc"));
            Common.CheckUserKey("setup");
            Program.UpdateCheckedKey();
            Program.UpdateCheckedKey();
            // Keys checked through CheckUserKey are written once each, even after two updates.
            Assert.Equal(new[] { "acc", "setup" }, Common.DBController.Fill("select sec_key from SecurityList order by sec_key").Rows.Cast<DataRow>().Select(_R => _R[0].ToString()));

            Program.UserPing();
            DateTime _Ping = Convert.ToDateTime(Common.DBController.Fill("select usr_ping from [User] where _auto_id = 1").Rows[0][0]);
            // The ping is stored within a minute of the database's own time.
            Assert.True(Math.Abs((Common.DBController.GetSystemDateTime() - _Ping).TotalMinutes) < 1);
            Assert.True(Program.Logout());

            // The start's backup is a dated copy of the database.
            Assert.True(SeasonWorkshop.backup.Backup());
            Assert.True(System.IO.File.Exists(Common.GetAppPath(string.Format("backup/test_{0:yyyyMMdd}.bak", DateTime.Now))));
            // Logout cleared admin's online flag.
            Assert.Equal(0, Common.DBController.ExecuteScalar<int>("select usr_isin from [User] where _auto_id = 1"));
        }
    }
}
