/*
 * A WinForms user control edits one ChartOfAccount record, and static helpers host it in dialogs.
 * OnShowListing fills a grid with accounts joined to Listings and either returns the picked row
 * (selection mode) or wires the add, edit and delete buttons. OnAdd and OnEdit call ShowEditForm,
 * which puts a new control in a dialog whose save button runs OnSaveData. OnSaveData calls
 * IsValid, then SaveData, and sets DialogResult OK, so the caller knows to reload the grid.
 * CurrentDataRow is the state that decides between INSERT and UPDATE.
 */
using System;
using System.Windows.Forms;
using memdb;
using memdb.controls;
using System.Data;
using SeasonWorkshopCore.General;
using SeasonWorkshopCore.Database;

namespace rental.Master
{
    public partial class ChartOfAccountEdit : UserControl
    {
        /// <summary>
        /// Null means the control holds a new record. SaveData reads `_auto_id` from this row to
        /// choose UPDATE over INSERT. LoadData and ClearData are the only places that set it.
        /// </summary>
        public DataRow CurrentDataRow = null;

        public ChartOfAccountEdit()
        {
            InitializeComponent();

            // LoadGroup runs before ClearData so that the kind combo is already bound when
            // ClearData resets its SelectedValue to -1.
            LoadGroup();
            ClearData();
            // This remark label, like the balance input and its label, is hidden in the designer,
            // so the text only shows if something makes it visible.
            aStartDateRemark.Text = string.Format("**「初始金額」是會計科目在 {0} 系統初始日期的金額。", Common.GetSystemStartDate().ToString("yyyy/MM/dd"));

            aCOAType.Caption = "會計科目分類";
            // The designer sets Type to Area; this line replaces it with COAType before LoadData
            // fills the list. The CheckSql template takes the type id in place of {0}.
            aCOAType.Type = ListingType.COAType;
            aCOAType.CheckSql = "select * from ChartOfAccount where coa_type_auto_id = {0}";
            aCOAType.LoadData(false);
        }

        /// <summary>
        /// ValueMember is `_auto_id`, so aKind.SelectedValue is the kind id that LoadData reads
        /// from and SaveData writes to `coa_kind`.
        /// </summary>
        private void LoadGroup()
        {
            DataTable dt = Common.GetChartOfAccountKindTable();
            aKind.DataSource = dt;
            aKind.DisplayMember = "kind_name";
            aKind.ValueMember = "_auto_id";
        }

        /// <summary>
        /// A non-null row fills every field and sets CurrentDataRow, so a later save updates that
        /// record. A null row clears the form, which makes the next save an insert.
        /// </summary>
        public void LoadData(DataRow pDataRow)
        {
            CurrentDataRow = pDataRow;
            if (pDataRow != null)
            {
                aCode.Text = pDataRow["coa_code"].ToString();
                aName.Text = pDataRow["coa_name"].ToString();
                aOtherName.Text = pDataRow["coa_othername"].ToString();
                // main.GetValue returns the given default (-1, or "0" for balance and type) when
                // the column gives no value, so missing data falls back to an empty kind, a zero
                // balance or type 0.
                aKind.SelectedValue = main.GetValue(pDataRow, "coa_kind", -1);
                aBalance.SetValue(main.GetValue(pDataRow, "coa_balance", "0").ToString(), "n2");
                aCOAType.SetValue(Convert.ToInt64(main.GetValue(pDataRow, "coa_type_auto_id", "0")));

                // The kind is locked for existing records and can only be chosen when adding one.
                aKind.Enabled = false;
            }
            else
            {
                aKind.Enabled = true;
                ClearData();
            }
        }

        /// <summary>
        /// Resetting CurrentDataRow here makes the next SaveData an INSERT, even when the control
        /// was loaded before.
        /// </summary>
        public void ClearData()
        {
            CurrentDataRow = null;
            aCode.Text = "";
            aName.Text = "";
            aOtherName.Text = "";
            aKind.SelectedValue = -1;
            aBalance.SetValue("0", "n2");
            aCOAType.SetValue(-1);
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, so only one hint appears per
        /// call. Code, name, other name and kind are required. The account type and the balance are
        /// not checked.
        /// </summary>
        public bool IsValid()
        {
            bool result = true;

            if (string.IsNullOrEmpty(aCode.Text))
            {
                Common.ShowMessage("請輸入編號！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                result = false;
            }
            else if (string.IsNullOrEmpty(aName.Text))
            {
                Common.ShowMessage("請輸入名稱！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                result = false;
            }
            else if (string.IsNullOrEmpty(aOtherName.Text))
            {
                Common.ShowMessage("請輸入其他名稱！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                result = false;
            }
            else if (aKind.SelectedValue == null)
            {
                Common.ShowMessage("請選擇類別！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns the result of Common.DBController.Execute. pNewAutoID changes only on success,
        /// and is set from pi.ResultAutoID.
        /// </summary>
        public bool SaveData(ref long pNewAutoID)
        {
            long auto_id = -1;
            bool result = false;
            string cmd_text = "";

            // `_auto_id` must be convertible to Int64. An edited row without it throws here.
            if (CurrentDataRow != null)
                auto_id = Convert.ToInt64(CurrentDataRow["_auto_id"]);


            // -1 is the marker for a new record, which is the case when CurrentDataRow is null.
            if (auto_id == -1)
            {
                cmd_text = @"INSERT INTO [ChartOfAccount]
                               ([coa_code]
                               ,[coa_name]
                               ,[coa_othername]
                               ,[coa_kind]
                               ,[coa_parent_auto_id]
                               ,[coa_enabled]
                                ,[coa_balance]
                                ,[coa_type_auto_id])
                         VALUES
                               (@1
                               ,@2
                               ,@3
                               ,@4
                               ,@5
                               ,@6
                                ,@7
                                ,@8)";
            }
            else
            {
                cmd_text = @"UPDATE [ChartOfAccount]
                               SET [coa_code] = @1
                                  ,[coa_name] = @2
                                  ,[coa_othername] = @3
                                  ,[coa_kind] = @4
                                  ,[coa_parent_auto_id] = @5
                                  ,[coa_enabled] = @6
                                    ,[coa_balance] = @7
                                    ,[coa_type_auto_id] = @8
                            WHERE _auto_id = @0";
            }


            // The third argument is true only for inserts, which is also the case where
            // ResultAutoID is read back after a successful Execute.
            var pi = new CommandInfo(cmd_text, SeasonWorkshopCore.Database.CommandType.Text, auto_id == -1);
            // @0 is added in both cases, but only the UPDATE text refers to it.
            pi.AddParameter("@0", System.Data.DbType.Int64, auto_id);
            pi.AddParameter("@1", System.Data.DbType.String, aCode.Text);
            pi.AddParameter("@2", System.Data.DbType.String, aName.Text);
            pi.AddParameter("@3", System.Data.DbType.String, aOtherName.Text);
            // If no kind is selected, -1 is stored.
            if (aKind.SelectedValue != null)
                pi.AddParameter("@4", System.Data.DbType.Int32, Convert.ToInt64(aKind.SelectedValue));
            else
                pi.AddParameter("@4", System.Data.DbType.Int32, -1);

            // Parent and enabled are fixed values in both statements, so every update also writes
            // `coa_enabled` = 1 and `coa_parent_auto_id` = -1.
            pi.AddParameter("@5", System.Data.DbType.Int32, -1);
            pi.AddParameter("@6", System.Data.DbType.Int32, 1);
            pi.AddParameter("@7", System.Data.DbType.Decimal, aBalance.GetValue());
            // -1 is passed to GetValue as the fallback when no account type is selected.
            pi.AddParameter("@8", System.Data.DbType.Int64, aCOAType.GetValue(-1));

            result = Common.DBController.Execute(pi);
            if (result)
            {
                pNewAutoID = pi.ResultAutoID;
            }

            return result;
        }

        /// <summary>
        /// Builds and shows a modal list of accounts. It returns the grid's current row only when
        /// the dialog closes with OK, which in normal mode means null unless some other handler
        /// sets OK.
        /// </summary>
        public static DataRow OnShowListing(string pCaption, long pKindAutoID, bool pForSelection = false)
        {
            DataRow result = null;

            var _Grid = new grid();

            // The handler re-runs the query on every ReloadData, so the grid reloads after an add,
            // edit or delete.
            _Grid.ReloadDataRequest += (sender2, e2) =>
            {
                string where = "";
                // A kind id of 0 or less means no filter, so all accounts are listed.
                if (pKindAutoID > 0)
                {
                    where = string.Format(" where ChartOfAccount.coa_kind = {0} ", pKindAutoID);
                }

                // The left join keeps accounts that have no matching Listings row. Their
                // `lst_name` is DBNull and the "分類" column stays blank.
                DataTable dt = Common.DBController.Fill(string.Format(@"select ChartOfAccount.*, Listings.lst_name from ChartOfAccount
                                                                                left join Listings on Listings._auto_id = ChartOfAccount.coa_type_auto_id
                                                                                {0}
                                                                                order by ChartOfAccount.coa_code", where));

                // 增加 類別名稱 等欄位
                dt.Columns.Add("kindname", typeof(string));
                // `kindname` comes from casting `coa_kind` to ChartOfAccountKind. For example, a
                // value of 2 shows the name of the enum member equal to 2, or the text "2" if no
                // member has that value.
                foreach (DataRow dr in dt.Rows)
                {
                    int kind = Convert.ToInt32(dr["coa_kind"]);
                    dr["kindname"] = ((ChartOfAccountKind)kind).ToString();
                }

                _Grid.SetDataTable(new DataView(dt));
            };
            // This first reload runs before the columns are defined. The field names used by
            // AddColumn match the columns the query and the `kindname` column provide.
            _Grid.ReloadData();
            _Grid.StartAddColumn();
            _Grid.AddColumn("編號", "coa_code", 120, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("名稱", "coa_name", 200, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("其他名稱", "coa_othername", 200, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("分類", "lst_name", -1, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("類別名稱", "kindname", -1, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.EndAddColumn();

            // In selection mode a row click closes the dialog with OK, and the clicked row is
            // returned. Otherwise the click opens the editor, but only for users who hold the
            // acc-coa-edit key.
            _Grid.DataRowClicked += (sender2, e2) =>
            {
                if (pForSelection)
                {
                    _Grid.FindForm().DialogResult = System.Windows.Forms.DialogResult.OK;
                    return;
                }

                if (Common.CheckUserKey("acc-coa-edit") == false)
                    return;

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
                _ListForm.Text = pCaption;

                if (pForSelection)
                {
                    _ListForm.AddButton("選擇", "setup", System.Windows.Forms.Keys.F2, true, (sender2, e2) =>
                    {
                        _ListForm.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }, null, true, "");
                }
                else
                {
                    // The result of each user-key check is passed as the last argument to
                    // AddButton, next to the button's handler.
                    _ListForm.AddButton("加入", "add", System.Windows.Forms.Keys.F2, true, OnAdd, null, Common.CheckUserKey("acc-coa-add"));
                    _ListForm.AddButton("更改", "edit", System.Windows.Forms.Keys.F3, true, OnEdit, null, Common.CheckUserKey("acc-coa-edit"));
                    _ListForm.AddButton("刪除", "delete", System.Windows.Forms.Keys.F4, true, OnDelete, null, Common.CheckUserKey("acc-coa-delete"));
                    _ListForm.AddButton("列印", "print", Keys.F11, true, null, null, true, "");
                }
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("關閉", "cancel", Keys.F12, true, (sender2, e2) =>
                {
                    _ListForm.Close();
                });


                _ListForm.RefreshButton();
                _ListForm.AddContent(_Grid, false);
                // The grid's current row is read after ShowDialog returns and before the using
                // block disposes the form.
                if (_ListForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    result = _Grid.GetDataRow();
                }
            }
            return result;
        }

        /// <summary>
        /// These static handlers find the grid through e.ContentControl. They do nothing if the
        /// content is not a grid or if no row is selected.
        /// </summary>
        public static void OnEdit(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                DataRow dr = _Grid.GetDataRow();
                if (dr != null)
                {
                    Boolean result = ShowEditForm(dr);
                    if (result) _Grid.ReloadData();
                }
            }
        }

        public static void OnAdd(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                Boolean result = ShowEditForm(null);
                if (result) _Grid.ReloadData();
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
                    // The four count queries cover the tables that reference this account.
                    // Common.DeleteRecord receives them and makes the decision, and the grid
                    // reloads only when it returns true.
                    if (Common.DeleteRecord("ChartOfAccount", auto_id,
                                        new string[]{
                                        string.Format("select count(*) from Account where acc_coa_auto_id = {0}", auto_id),
                                        string.Format("select count(*) from FlatPayment where flp_coa_auto_id = {0}", auto_id),
                                        string.Format("select count(*) from CustomerDonation where cud_coa_auto_id = {0}", auto_id),
                                        string.Format("select count(*) from Donation where don_coa_auto_id = {0}", auto_id)
                                        }))
                    {
                        _Grid.ReloadData();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the dialog ends with OK, which OnSaveData sets after a successful
        /// save. The close button closes the dialog without OK. With a null row, the control keeps
        /// the cleared state from its constructor, so saving inserts a new record.
        /// </summary>
        public static bool ShowEditForm(DataRow pDataRow)
        {
            bool result = false;

            ChartOfAccountEdit _EditControl = new ChartOfAccountEdit();
            if (pDataRow != null) _EditControl.LoadData(pDataRow);

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _ListForm.Text = "會計科目";
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("儲存", "save", System.Windows.Forms.Keys.F4, false, OnSaveData);
                _ListForm.AddButton("關閉", "cancel", Keys.F12, false, (sender2, e2) =>
                {
                    _ListForm.Close();
                });

                _ListForm.RefreshButton();
                _ListForm.AddContent(_EditControl, true);
                if (_ListForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// If validation or saving fails, DialogResult is left alone and the edit dialog stays
        /// open. The new auto id is fetched but not used here.
        /// </summary>
        public static void OnSaveData(object sender, ButtonClickArgs e)
        {
            ChartOfAccountEdit _EditControl = e.ContentControl as ChartOfAccountEdit;
            if (_EditControl != null)
            {
                if (_EditControl.IsValid())
                {
                    long new_auto_id = -1;
                    if (_EditControl.SaveData(ref new_auto_id))
                    {
                        e.MainForm.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                }
            }
        }
    }
}
