/*
 * Edits one [User] row together with the SecurityList entries granted to it, and holds the static
 * handlers that build the user listing and the edit dialog. LoadSecurity fills aSecurity, and
 * _SecurityIDs keeps each entry's id at the same index, which LoadData, ClearData and SaveData all
 * rely on. The listing's buttons call OnAdd, OnEdit and OnDelete. The first two open ShowEditForm,
 * whose save button runs OnSaveData: IsValid, then SaveData, and DialogResult OK only on success,
 * which tells the listing to reload. SaveData inserts or updates the user row and then rewrites
 * that user's UserSecurity rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using memdb.controls;
using SeasonWorkshopCore.Database;

namespace rental.Master
{
    /// <summary>
    /// 員工管理: the listing and editor of the [User] table and of each user's rights, the
    /// SecurityList keys ticked for the user and stored in UserSecurity. The rights take effect at
    /// the user's next login (Common.RefreshUserSecurity).
    /// </summary>
    public partial class UserEdit : UserControl
    {
        /// <summary>
        /// A null value means a new user, so SaveData inserts. LoadData sets it and ClearData
        /// resets it.
        /// </summary>
        public DataRow CurrentDataRow = null;

        // The SecurityList _auto_id of each entry of aSecurity, in the same order.
        private List<long> _SecurityIDs = new List<long>();

        public UserEdit()
        {
            InitializeComponent();

            // InitializeComponent must create aSecurity before it is filled. ClearData runs last
            // so a new user starts with every right unticked and aEnabled ticked.
            LoadSecurity();
            ClearData();
        }

        private void LoadSecurity()
        {
            DataTable dt = Common.DBController.Fill("select * from SecurityList order by sec_key");
            aSecurity.Items.Clear();
            _SecurityIDs.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                string name = dr.GetValue("sec_name", "").ToString();
                // The item text is the key alone when sec_name is empty, and "key name" otherwise.
                aSecurity.Items.Add(string.IsNullOrEmpty(name) ? dr["sec_key"].ToString() : dr["sec_key"] + " " + name);
                _SecurityIDs.Add(Convert.ToInt64(dr["_auto_id"]));
            }
        }

        public void LoadData(DataRow pDataRow)
        {
            CurrentDataRow = pDataRow;
            if (pDataRow != null)
            {
                aLogin.Text = pDataRow.GetValue("usr_login", "").ToString();
                aPassword.Text = pDataRow.GetValue("usr_password", "").ToString();
                aName.Text = pDataRow.GetValue("usr_name", "").ToString();
                // A box is ticked only for exactly 1; any other number, such as 2, shows unticked.
                aAdmin.Checked = Convert.ToInt32(pDataRow.GetValue("usr_admin", 0)) == 1;
                aEnabled.Checked = Convert.ToInt32(pDataRow.GetValue("usr_enabled", 0)) == 1;

                var ci = new CommandInfo("select uss_sec_auto_id from UserSecurity where uss_usr_auto_id = @0", SeasonWorkshopCore.Database.CommandType.Query, false);
                ci.AddParameter("@0", DbType.Int64, Convert.ToInt64(pDataRow["_auto_id"]));
                Common.DBController.Execute(ci);
                DataTable dt = ci.ResultDataTable;
                HashSet<long> held = new HashSet<long>();
                foreach (DataRow dr in dt.Rows) held.Add(Convert.ToInt64(dr["uss_sec_auto_id"]));
                // Each entry is ticked when its id is in the user's set. Granted ids that match no
                // listed entry are ignored.
                for (int i = 0; i < _SecurityIDs.Count; i++) aSecurity.SetItemChecked(i, held.Contains(_SecurityIDs[i]));
            }
            else
            {
                // A null row resets the control to a blank new user.
                ClearData();
            }
        }

        public void ClearData()
        {
            CurrentDataRow = null;
            aLogin.Text = "";
            aPassword.Text = "";
            aName.Text = "";
            aAdmin.Checked = false;
            aEnabled.Checked = true;
            for (int i = 0; i < aSecurity.Items.Count; i++) aSecurity.SetItemChecked(i, false);
        }

        /// <summary>
        /// Only the first failing field is reported.
        /// </summary>
        public bool IsValid()
        {
            bool result = true;
            // Only an empty string fails, so a login made only of spaces passes. The name is
            // checked only when the login passes.
            if (string.IsNullOrEmpty(aLogin.Text))
            {
                Common.ShowMessage("請輸入登入名稱！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                result = false;
            }
            else if (string.IsNullOrEmpty(aName.Text))
            {
                Common.ShowMessage("請輸入名稱！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                result = false;
            }
            return result;
        }

        public bool SaveData(ref long pNewAutoID)
        {
            // -1 marks a new user, which selects the INSERT and asks CommandInfo for the new id.
            long auto_id = -1;
            if (CurrentDataRow != null)
                auto_id = Convert.ToInt64(CurrentDataRow["_auto_id"]);

            string cmd_text = "";
            if (auto_id == -1)
            {
                cmd_text = @"INSERT INTO [User]
                               ([usr_login]
                               ,[usr_password]
                               ,[usr_name]
                               ,[usr_admin]
                               ,[usr_enabled]
                               ,[usr_ip]
                               ,[usr_isin])
                         VALUES
                               (@1
                               ,@2
                               ,@3
                               ,@4
                               ,@5
                               ,''
                               ,0)";
            }
            else
            {
                cmd_text = @"UPDATE [User]
                               SET [usr_login] = @1
                                  ,[usr_password] = @2
                                  ,[usr_name] = @3
                                  ,[usr_admin] = @4
                                  ,[usr_enabled] = @5
                            WHERE _auto_id = @0";
            }

            var pi = new CommandInfo(cmd_text, SeasonWorkshopCore.Database.CommandType.Text, auto_id == -1);
            // @0 is added for both statements but used only by the UPDATE.
            pi.AddParameter("@0", DbType.Int64, auto_id);
            pi.AddParameter("@1", DbType.String, aLogin.Text);
            pi.AddParameter("@2", DbType.String, aPassword.Text);
            pi.AddParameter("@3", DbType.String, aName.Text);
            pi.AddParameter("@4", DbType.Int32, aAdmin.Checked ? 1 : 0);
            pi.AddParameter("@5", DbType.Int32, aEnabled.Checked ? 1 : 0);
            bool result = Common.DBController.Execute(pi);
            if (result)
            {
                // For an insert, the id comes from ResultAutoID. pNewAutoID is set only when the
                // user row was saved.
                if (auto_id == -1) auto_id = pi.ResultAutoID;
                pNewAutoID = auto_id;

                // The rights are written again as a whole: the ticked keys only.
                result = DeleteSecurity(auto_id);
                // All of the user's old rows are deleted first, then each ticked entry is
                // inserted; with entries 0 and 2 ticked, that is two inserts with _SecurityIDs[0]
                // and _SecurityIDs[2]. The loop stops at the first failure and returns false, and
                // rows already written stay.
                for (int i = 0; result && i < _SecurityIDs.Count; i++)
                {
                    if (!aSecurity.GetItemChecked(i)) continue;
                    var si = new CommandInfo("insert into UserSecurity (uss_usr_auto_id, uss_sec_auto_id) values (@1, @2)", SeasonWorkshopCore.Database.CommandType.Text, false);
                    si.AddParameter("@1", DbType.Int64, auto_id);
                    si.AddParameter("@2", DbType.Int64, _SecurityIDs[i]);
                    result = Common.DBController.Execute(si);
                }
            }
            return result;
        }

        private static bool DeleteSecurity(long pUserAutoID)
        {
            var ci = new CommandInfo("delete from UserSecurity where uss_usr_auto_id = @0", SeasonWorkshopCore.Database.CommandType.Text, false);
            ci.AddParameter("@0", DbType.Int64, pUserAutoID);
            return Common.DBController.Execute(ci);
        }

        public static void OnShowListing(object sender, ButtonClickArgs e)
        {
            // The reload handler is attached before the first ReloadData, so the grid has rows
            // before its columns are added.
            var _Grid = new grid();
            _Grid.ReloadDataRequest += (sender2, e2) =>
            {
                DataTable dt = Common.DBController.Fill("select * from [User] order by usr_login");
                dt.Columns.Add("admin_name", typeof(string));
                dt.Columns.Add("enabled_name", typeof(string));
                foreach (DataRow dr in dt.Rows)
                {
                    // Both flags become text for the grid: 是 for 1, and empty for anything else.
                    dr["admin_name"] = Convert.ToInt32(dr.GetValue("usr_admin", 0)) == 1 ? "是" : "";
                    dr["enabled_name"] = Convert.ToInt32(dr.GetValue("usr_enabled", 0)) == 1 ? "是" : "";
                }
                _Grid.SetDataTable(new DataView(dt));
            };
            _Grid.ReloadData();
            _Grid.StartAddColumn();
            _Grid.AddColumn("登入名稱", "usr_login", 150, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("名稱", "usr_name", 200, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("管理員", "admin_name", 100, null, DataGridViewContentAlignment.MiddleCenter, "");
            _Grid.AddColumn("啟用", "enabled_name", 100, null, DataGridViewContentAlignment.MiddleCenter, "");
            _Grid.EndAddColumn();

            _Grid.DataRowClicked += (sender2, e2) =>
            {
                // A row click opens the editor, and the list reloads only after a successful save.
                if (_Grid.GetDataRow() != null)
                {
                    if (ShowEditForm(_Grid.GetDataRow()))
                    {
                        _Grid.ReloadData();
                    }
                }
            };

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Top;
                _ListForm.Width = 960;
                _ListForm.Height = 600;
                // The title is taken from the clicked button's Caption, so sender must be a
                // button, or the cast throws.
                _ListForm.Text = ((button)sender).Caption;
                _ListForm.AddButton("加入", "add", Keys.F2, true, OnAdd, null, true, "");
                _ListForm.AddButton("更改", "edit", Keys.F3, true, OnEdit, null, true, "");
                _ListForm.AddButton("刪除", "delete", Keys.F4, true, OnDelete, null, true, "");
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("關閉", "cancel", Keys.F12, true, (sender2, e2) =>
                {
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                _ListForm.AddContent(_Grid, false);
                _ListForm.ShowDialog();
            }
        }

        public static void OnEdit(object sender, ButtonClickArgs e)
        {
            // Each handler takes the listing grid from e.ContentControl and does nothing when that
            // is not a grid or when no row is selected.
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                DataRow dr = _Grid.GetDataRow();
                if (dr != null)
                {
                    if (ShowEditForm(dr)) _Grid.ReloadData();
                }
            }
        }

        public static void OnAdd(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                if (ShowEditForm(null)) _Grid.ReloadData();
            }
        }

        public static void OnDelete(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                DataRow dr = _Grid.GetDataRow();
                if (dr != null)
                {
                    long auto_id = Convert.ToInt64(dr["_auto_id"]);
                    // The rights are removed only after the user record's delete succeeds.
                    // DeleteSecurity's result is ignored, and the list reloads either way.
                    if (Common.DeleteRecord("User", auto_id))
                    {
                        DeleteSecurity(auto_id);
                        _Grid.ReloadData();
                    }
                }
            }
        }

        public static bool ShowEditForm(DataRow pDataRow)
        {
            bool result = false;
            UserEdit _EditControl = new UserEdit();
            // With a null row, the control keeps the blank state the constructor gave it, so
            // saving inserts a new user.
            if (pDataRow != null) _EditControl.LoadData(pDataRow);

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _ListForm.Text = "員工資料";
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("儲存", "save", Keys.F4, false, OnSaveData);
                _ListForm.AddButton("關閉", "cancel", Keys.F12, false, (sender2, e2) =>
                {
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                _ListForm.AddContent(_EditControl, true);
                // This returns true only when OnSaveData set OK. Closing with 關閉 returns false.
                if (_ListForm.ShowDialog() == DialogResult.OK)
                {
                    result = true;
                }
            }
            return result;
        }

        public static void OnSaveData(object sender, ButtonClickArgs e)
        {
            UserEdit _EditControl = e.ContentControl as UserEdit;
            if (_EditControl != null)
            {
                // On a failed check or save, the dialog stays open with the entered data.
                if (_EditControl.IsValid())
                {
                    long new_auto_id = -1;
                    if (_EditControl.SaveData(ref new_auto_id))
                    {
                        e.MainForm.DialogResult = DialogResult.OK;
                    }
                }
            }
        }
    }
}
