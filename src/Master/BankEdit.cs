/*
 * Manages bank and cash records. A static listing dialog shows a grid of Listings joined with
 * ListingsBank and ChartOfAccount, and its add, edit and delete actions go through ShowEditForm,
 * which hosts a new BankEdit control in a modal form. Saving runs OnSaveData, then IsValid, then
 * SaveData. A successful save sets the dialog's result to OK, ShowEditForm returns true, and the
 * caller reloads the grid. CurrentDataRow decides whether SaveData inserts a new listing or
 * updates an existing one; in both cases the ListingsBank details are rewritten.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SeasonWorkshopCore.Database;
using memdb;
using memdb.controls;
using rental.Master.DB;

namespace rental.Master
{
    public partial class BankEdit : UserControl
    {
        /// <summary>
        /// The sender must be a button, because its Caption is cast and used as the dialog title.
        /// </summary>
        public static void OnShowListing(object sender, ButtonClickArgs e)
        {            
            var _Grid = new grid();
            // The reload handler is attached before the first ReloadData call, so the initial load
            // and every later reload after add, edit or delete run the same query.
            _Grid.ReloadDataRequest += (sender2, e2) =>
            {
                // Left joins keep listings that have no ListingsBank or ChartOfAccount row; their
                // bank and account columns come back null.
                string sql = string.Format(
                    @"select Listings.*
                                                , ListingsBank.lst_bank_account, ListingsBank.lst_bank_remark, ListingsBank.lst_coa_auto_id, ListingsBank.lst_bank_balance
                                                , ChartOfAccount.coa_name, ChartOfAccount.coa_othername, ChartOfAccount.coa_kind
                                                from Listings
                                                left join ListingsBank on ListingsBank.lst_auto_id = Listings._auto_id
                                                left join ChartOfAccount on ChartOfAccount._auto_id = ListingsBank.lst_coa_auto_id
                                                where lst_type = {0}
                                                order by lst_name", (int)ListingType.BankAndCash);
                var dt = Common.DBController.Fill(sql);
                // The added kindname column holds the enum name of coa_kind for display. A null
                // kind becomes an empty string. An integer not defined in ChartOfAccountKind would
                // show as its digits, because that is how enum ToString behaves.
                dt.Columns.Add("kindname", typeof(string));
                foreach (DataRow dr in dt.Rows)
                {
                    if (!dr.IsNull("coa_kind"))
                    {
                        int kind = Convert.ToInt32(dr["coa_kind"]);
                        dr["kindname"] = ((ChartOfAccountKind)kind).ToString();
                    }
                    else
                    {
                        dr["kindname"] = "";
                    }
                }
                _Grid.SetDataTable(new DataView(dt));
            };

            // Data is loaded before the columns are defined, so the column bindings refer to
            // fields that already exist in the DataView.
            _Grid.ReloadData();

            _Grid.StartAddColumn();
            _Grid.AddColumn("名稱", "lst_name", 150, null, DataGridViewContentAlignment.MiddleLeft);
            _Grid.AddColumn("戶口號碼", "lst_bank_account", 150, null, DataGridViewContentAlignment.MiddleLeft);
            _Grid.AddColumn("會計科目", "coa_othername", 150, null, DataGridViewContentAlignment.MiddleLeft);
            _Grid.AddColumn("類別名稱", "kindname", 100, null, DataGridViewContentAlignment.MiddleLeft);
            _Grid.AddColumn("備註", "lst_bank_remark", 300, null, DataGridViewContentAlignment.MiddleLeft);
            _Grid.EndAddColumn();

            // A row click checks the edit permission key each time it fires. The toolbar buttons
            // receive their permission results only once, when the form is built.
            _Grid.DataRowClicked += (sender2, e2) =>
                {
                    if (!Common.CheckUserKey("acc-bank-edit"))
                        return;
                    if (_Grid.GetDataRow() != null)
                    {                        
                        if (ShowEditForm(_Grid.GetDataRow()))
                        {
                            _Grid.ReloadData();
                        }
                    }
                };

            using (var _ListForm = new global::memdb.controls.editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Top;

                _ListForm.Width = 960;
                _ListForm.Height = 600;
                _ListForm.Text = ((button)sender).Caption;
                // Add, edit and delete pass the result of their permission key as the last
                // argument. Print, help and close pass true, and print and help have no handler.
                _ListForm.AddButton("加入", "add", Keys.F2, true, OnAdd, null, Common.CheckUserKey("acc-bank-add"));
                _ListForm.AddButton("更改", "edit", Keys.F3, true, OnEdit, null, Common.CheckUserKey("acc-bank-edit"));
                _ListForm.AddButton("刪除", "delete", Keys.F4, true, OnDelete, null, Common.CheckUserKey("acc-bank-delete"));
                _ListForm.AddButton("列印", "print", Keys.F11, true, null, null, true);
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true);                
                _ListForm.AddButton("關閉", "cancel", Keys.F12, true, (sender2, e2) =>
                {
                    _ListForm.Close();
                }, null, true);                
                _ListForm.RefreshButton();

                _ListForm.AddContent(_Grid, false);
                // ShowDialog blocks until the form closes. The using block then disposes the form
                // and the grid content.
                _ListForm.ShowDialog();
            }
        }

        /// <summary>
        /// e.ContentControl is the grid added to the listing form. If nothing is selected, the
        /// method does nothing.
        /// </summary>
        public static void OnEdit(object sender, ButtonClickArgs e)
        {
            var _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                var dr = _Grid.GetDataRow();
                if (dr != null)
                {
                    bool r = ShowEditForm(dr);
                    if (r) _Grid.ReloadData();
                }
            }            
        }

        public static void OnAdd(object sender, ButtonClickArgs e)
        {
            var _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                // Passing null opens an empty form, so the save creates a new listing.
                bool r = ShowEditForm(null);
                if (r) _Grid.ReloadData();
            }
        }

        public static void OnDelete(object sender, ButtonClickArgs e)
        {
            var _Grid = e.ContentControl as grid;
            if (_Grid != null)
            {
                var dr = _Grid.GetDataRow();
                if (dr != null)
                {
                    // The count queries over FlatPayment, PaymentLot and FlatMortgage all look for
                    // this bank id and go to DeleteRecord with the delete. The grid reloads only
                    // when DeleteRecord returns true.
                    long id = Convert.ToInt64(dr["_auto_id"]);
                    if (Common.DeleteRecord("Listings", id,
                        new string[]{
                            string.Format("select count(*) from FlatPayment where flp_bank_auto_id = {0}", id),
                            string.Format("select count(*) from PaymentLot where plot_bank_auto_id = {0}", id),
                            string.Format("select count(*) from FlatMortgage where mor_bank_auto_id = {0}", id),
                    }
                        ))
                    {
                        _Grid.ReloadData();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the dialog closes with OK, which OnSaveData sets after a
        /// successful save. Closing with the close button or F12 returns false.
        /// </summary>
        public static bool ShowEditForm(DataRow pDataRow)
        {
            bool result = false;
            var _bankEdit = new BankEdit();
            // A null row skips LoadData; the constructor has already cleared the fields.
            if (pDataRow != null)
                _bankEdit.LoadData(pDataRow);

            using (var _ListForm = new global::memdb.controls.editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _ListForm.Text = "銀行/現金資料";
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true);
                _ListForm.AddButton("儲存", "save", Keys.F4, false, OnSaveData, null, true);
                _ListForm.AddButton("關閉", "cancel", Keys.F12, false, (sender2, e2) =>
                {
                    _ListForm.Close();
                }, null, true);
                _ListForm.RefreshButton();

                _ListForm.AddContent(_bankEdit, true);
                if (_ListForm.ShowDialog() == DialogResult.OK)
                {
                    result = true;
                }                
            }
            return result;
        }

        /// <summary>
        /// If validation or the save fails, DialogResult is left unset, so the dialog stays open
        /// for the user to correct the input.
        /// </summary>
        public static void OnSaveData(object sender, ButtonClickArgs e)
        {
            var _EditControl = e.ContentControl as BankEdit;
            if (_EditControl != null)
            {                
                if (_EditControl.IsValid())
                {
                    long newid = -1;
                    if (_EditControl.SaveData(ref newid))
                    {
                        e.MainForm.DialogResult = System.Windows.Forms.DialogResult.OK;
                    }
                }
            }
        }

        /// <summary>
        /// Null means a new record. LoadData sets it, ClearData resets it, and SaveData reads its
        /// _auto_id to choose between update and insert.
        /// </summary>
        public DataRow CurrentDataRow = null;

        public BankEdit()
        {
            InitializeComponent();

            // The combo box is bound before ClearData runs, so setting SelectedValue to -1 acts on
            // a populated data source.
            LoadChartOfAccount();
            ClearData();

            // The date comes from Common.GetSystemStartDate and is formatted as yyyy/MM/dd.
            aStartDateRemark.Text = string.Format("**「初始金額」是銀行/現金在 {0} 系統初始日期的金額。", Common.GetSystemStartDate().ToString("yyyy/MM/dd"));
        }

        private void LoadChartOfAccount()
        {
            // Only accounts of the Asset kind can be chosen, ordered by coa_code.
            var dt = Common.DBController.Fill(string.Format("select * from ChartOfAccount where coa_kind = {0} order by coa_code", (int)ChartOfAccountKind.Asset));
            dt.Columns.Add("display", typeof(string));
            // The expression column builds the display text. For example, code 1001 and other name
            // Cash give "[1001] Cash".
            dt.Columns["display"].Expression = "'[' + coa_code + '] ' + coa_othername";
            aChartOfAccount.DataSource = dt;
            aChartOfAccount.DisplayMember = "display";
            aChartOfAccount.ValueMember = "_auto_id";
        }

        public void LoadData(DataRow pDataRow)
        {
            CurrentDataRow = pDataRow;
            if (pDataRow != null)
            {
                aName.Text = pDataRow["lst_name"].ToString();
                // The bank columns are read through main.GetValue with a fallback as the third
                // argument. Rows from the left join may have nulls in these columns.
                aAccount.Text = main.GetValue(pDataRow, "lst_bank_account", "").ToString();
                aRemark.Text = main.GetValue(pDataRow, "lst_bank_remark", "").ToString();
                aBalance.SetValue(main.GetValue(pDataRow, "lst_bank_balance", "0").ToString(), "n2");
                aChartOfAccount.SelectedValue = main.GetValue(pDataRow, "lst_coa_auto_id", -1);
            }
            else
            {
                ClearData();
            }
        }

        public void ClearData()
        {
            CurrentDataRow = null;
            aName.Text = "";
            aAccount.Text = "";
            aRemark.Text = "";
            aBalance.SetValue("0", "n2");
            aChartOfAccount.SelectedValue = -1;
        }

        /// <summary>
        /// Only the first failing check shows a message. A name made only of spaces passes, because
        /// only null or empty text is rejected.
        /// </summary>
        public bool IsValid()
        {            
            bool pass = true;
            if (string.IsNullOrEmpty(aName.Text))
            {
                Common.ShowMessage("請輸入名稱！",SeasonWorkshopCore.General.Message.MessageType.Error);
                pass = false;
            }
            else if (aChartOfAccount.SelectedValue == null)
            {
                Common.ShowMessage("請選擇會計科目！",SeasonWorkshopCore.General.Message.MessageType.Error);
                pass = false;
            }
            return pass;
        }

        public bool SaveData(ref long pNewAutoID)
        {
            // -1 marks a new record, and stays -1 when CurrentDataRow is null.
            long id = -1;
            bool blnResult = false;            
            string sql = "";
            if (this.CurrentDataRow != null)
                id = Convert.ToInt64(this.CurrentDataRow["_auto_id"]);

            if (id == -1)
            {                                
                // The name is passed twice, in the same places the update uses for lst_name and
                // lst_othername. Any positive id counts as success. sql stays empty on this path,
                // so the update block below is skipped.
                id = DB.Helper.AddListing(aName.Text, aName.Text, 0, (int)ListingType.BankAndCash);
                if (id > 0)
                    blnResult = true;
            }
            else
            {
                // Both name columns are set from the single parameter @1, keeping them identical
                // as the insert path does.
                sql = @"UPDATE [Listings]
                               SET [lst_name] = @1
                                  ,[lst_othername] = @1
                            WHERE _auto_id = @0";
            }
            if (!string.IsNullOrEmpty(sql))
            {
                var cmd = new CommandInfo(sql, SeasonWorkshopCore.Database.CommandType.Text, id == -1);
                cmd.AddParameter("@0", DbType.Int64, id);
                cmd.AddParameter("@1", DbType.String, aName.Text);
                blnResult = Common.DBController.Execute(cmd);
            }

            if (blnResult)
            {
                // The bank details are replaced by a delete followed by an insert. This also gives
                // a ListingsBank row to a listing that had none. If the insert fails after the
                // delete, SaveData returns false and the listing is left without a ListingsBank
                // row.
                blnResult = Common.DBController.ExecuteQuery(string.Format("delete from ListingsBank where lst_auto_id = {0}", id));
                if (blnResult)
                {
                    sql = @"INSERT INTO [ListingsBank]
                                   ([lst_auto_id]
                                   ,[lst_bank_account]
                                   ,[lst_coa_auto_id]
                                   ,[lst_bank_remark]
                                   ,[lst_bank_balance])
                             VALUES
                                   (@1
                                   ,@2
                                   ,@3
                                   ,@4
                                   ,@5)";
                    var cmd = new CommandInfo(sql, SeasonWorkshopCore.Database.CommandType.Text, true);
                    cmd.AddParameter("@1", DbType.Int64, id);
                    cmd.AddParameter("@2", DbType.String, aAccount.Text);
                    // Common.GetComboID is given -1 as the fallback for when no account is
                    // selected.
                    cmd.AddParameter("@3", DbType.Int64, Common.GetComboID(aChartOfAccount, -1));
                    cmd.AddParameter("@4", DbType.String, aRemark.Text);
                    cmd.AddParameter("@5", DbType.Decimal, aBalance.GetValue());
                    blnResult = Common.DBController.Execute(cmd);
                }
            }
            return blnResult;
        }
    }
}
