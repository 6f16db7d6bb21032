/*
 * Logs a user in from the login and password boxes. GetUser looks up an enabled [User] row that
 * matches both values. If one is found, Login stores the user in Common.LoginUser and marks the
 * row online with this machine's IPv4 address. It then checks the user limit and, on an
 * unregistered copy, the trial; if either refuses, it logs the user out again. The OK button
 * closes the dialog with OK only when Login succeeds, while Cancel closes it with Cancel.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using SeasonWorkshopCore.Database;
using CommandType = SeasonWorkshopCore.Database.CommandType;

namespace rental.General
{
    /// <summary>
    /// Checks a user's login and password against [User]. OK logs the user in and marks them
    /// online; a wrong pair, too many users online or, on an unregistered copy, the end of the
    /// trial keeps the form open.
    /// </summary>
    public class LoginForm : Form
    {
        public LoginForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives the enabled user with this login and password, or null.
        /// </summary>
        public static DataRow GetUser(string pLogin, string pPassword)
        {
            // The values go in as parameters, not into the SQL text. If several rows match, only
            // the first is used.
            CommandInfo _CI = new CommandInfo("select * from [User] where usr_login = @1 and usr_password = @2 and usr_enabled = 1", CommandType.Query, false);
            _CI.AddParameter("@1", DbType.String, pLogin);
            _CI.AddParameter("@2", DbType.String, pPassword);
            if (Common.DBController.Execute(_CI) && _CI.ResultDataTable.Rows.Count > 0) return _CI.ResultDataTable.Rows[0];
            return null;
        }

        public bool Login()
        {
            // Only the login is trimmed, so the password must match exactly, including any spaces.
            DataRow _User = GetUser(aLogin.Text.Trim(), aPassword.Text);
            if (_User == null)
            {
                Common.ShowMessage("登入名稱或密碼錯誤！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                return false;
            }

            // LoginUser is set before the update because the update reads its ID.
            Common.LoginUser = new Common.User { ID = Convert.ToInt64(_User["_auto_id"]), Name = _User["usr_name"].ToString() };
            CommandInfo _CI = new CommandInfo("update [User] set usr_isin = 1, usr_ip = @1 where _auto_id = @0", CommandType.Text, false);
            _CI.AddParameter("@0", DbType.Int64, Common.LoginUser.ID);
            _CI.AddParameter("@1", DbType.String, GetAddress());
            Common.DBController.Execute(_CI);

            // The user now counts as online, so the limit is passed only while the count is
            // within it.
            string _Refused = "";
            // The limit is checked first, so a user who is over the limit on an expired trial sees
            // only the limit message.
            if (Program.IsExceedMaxUser()) _Refused = string.Format("已超過使用人數上限 ({0})！", Common.MaxUser);
            else if (!Common.IsRegistered && Program.IsDateExpired()) _Refused = "試用期已過，請註冊！";
            if (_Refused != "")
            {
                // Logout runs while LoginUser still holds the user; LoginUser is cleared only
                // afterwards.
                Program.Logout();
                Common.LoginUser = null;
                Common.ShowMessage(_Refused, SeasonWorkshopCore.General.Message.MessageType.Error);
                return false;
            }
            return true;
        }

        private static string GetAddress()
        {
            try
            {
                // IPv6 addresses are skipped. If there is no IPv4 address or the DNS call throws,
                // the result is "".
                IPAddress _Address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(_IP => _IP.AddressFamily == AddressFamily.InterNetwork);
                return _Address == null ? "" : _Address.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        private void aOK_Click(object sender, EventArgs e)
        {
            // DialogResult is set only on success, so a failed login leaves the form open for
            // another try.
            if (Login()) DialogResult = DialogResult.OK;
        }

        #region 自動產生的程式碼

        private Label label1;
        private Label label2;
        private TextBox aLogin;
        private TextBox aPassword;
        private Button aOK;
        private Button aCancel;

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.aLogin = new TextBox();
            this.aPassword = new TextBox();
            this.aOK = new Button();
            this.aCancel = new Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(20, 23);
            this.label1.Size = new System.Drawing.Size(90, 24);
            this.label1.Text = "登入名稱:";
            this.label2.Location = new System.Drawing.Point(20, 63);
            this.label2.Size = new System.Drawing.Size(90, 24);
            this.label2.Text = "密碼:";
            this.aLogin.Location = new System.Drawing.Point(115, 20);
            this.aLogin.Name = "aLogin";
            this.aLogin.Size = new System.Drawing.Size(200, 28);
            this.aLogin.TabIndex = 0;
            this.aPassword.Location = new System.Drawing.Point(115, 60);
            this.aPassword.Name = "aPassword";
            this.aPassword.PasswordChar = '*';
            this.aPassword.Size = new System.Drawing.Size(200, 28);
            this.aPassword.TabIndex = 1;
            this.aOK.Location = new System.Drawing.Point(115, 105);
            this.aOK.Name = "aOK";
            this.aOK.Size = new System.Drawing.Size(95, 34);
            this.aOK.TabIndex = 2;
            this.aOK.Text = "登入";
            this.aOK.Click += new EventHandler(this.aOK_Click);
            this.aCancel.DialogResult = DialogResult.Cancel;
            this.aCancel.Location = new System.Drawing.Point(220, 105);
            this.aCancel.Name = "aCancel";
            this.aCancel.Size = new System.Drawing.Size(95, 34);
            this.aCancel.TabIndex = 3;
            this.aCancel.Text = "取消";
            this.AcceptButton = this.aOK;
            this.CancelButton = this.aCancel;
            this.ClientSize = new System.Drawing.Size(340, 160);
            this.Controls.AddRange(new Control[] { this.label1, this.label2, this.aLogin, this.aPassword, this.aOK, this.aCancel });
            this.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "登入";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
