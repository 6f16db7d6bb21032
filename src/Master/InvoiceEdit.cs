/*
 * Lists, edits and pays a flat's charges, kept as FlatExpense rows and filtered by flat, account
 * group and expense type. OnShowListing takes its InvoiceArgs from the clicked button, queries the
 * charges into a grid and opens the editor or pay form for the selected row. ShowEditForm hosts an
 * InvoiceEdit control, and OnSaveData validates it and calls SaveData. SaveData inserts or updates
 * depending on whether LoadData set CurrentDataRow. ShowPayForm inserts an Invoice row and then
 * points the charge's exp_inv_auto_id at the new id. The listing reloads only when a dialog or
 * delete reports success.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using memdb.controls;
using SeasonWorkshopCore.Database;
using Message = SeasonWorkshopCore.General.Message;

namespace rental.Master
{
    /// <summary>
    /// A flat's charges of one account group and expense type, each paid through an Invoice row
    /// (exp_inv_auto_id; -1 while unpaid), and the editor of one charge.
    /// </summary>
    public class InvoiceEdit : UserControl
    {
        /// <summary>
        /// Arrives as ButtonClickArgs.Args. OnShowListing shows nothing when Args is not an
        /// InvoiceArgs.
        /// </summary>
        public class InvoiceArgs : EventArgs
        {
            /// <summary>The listing's caption; empty takes the clicked button's.</summary>
            public string Text { get; set; }
            /// <summary>
            /// Filters both the listed charges and the accounts offered in the editor's combo box,
            /// and is written into every saved charge.
            /// </summary>
            public long GroupAutoID { get; set; }
            /// <summary>
            /// Written into every saved charge as exp_flat_auto_id.
            /// </summary>
            public long FlatAutoID { get; set; }
            /// <summary>Lists the charges without changing them.</summary>
            public bool ReadOnly { get; set; }
            /// <summary>
            /// Filters the listing and becomes exp_type on new charges only; an update leaves
            /// exp_type as it is.
            /// </summary>
            public ExpenseType Type { get; set; }

            public InvoiceArgs(string pText, long pGroupAutoID, long pFlatAutoID, bool pReadOnly, ExpenseType pType)
            {
                Text = pText;
                GroupAutoID = pGroupAutoID;
                FlatAutoID = pFlatAutoID;
                ReadOnly = pReadOnly;
                Type = pType;
            }
        }

        /// <summary>
        /// Null means the editor holds a new charge. LoadData sets it and ClearData clears it, and
        /// SaveData reads it to choose between insert and update.
        /// </summary>
        public DataRow CurrentDataRow = null;
        private InvoiceArgs _Args;
        private ComboBox aAccount;
        private DateTimePicker aDate;
        private numberinput aAmount;
        private TextBox aRemark;

        public InvoiceEdit(InvoiceArgs pArgs)
        {
            _Args = pArgs;
            Font = new Font(Font.FontFamily, 12f);
            Size = new Size(420, 200);
            aAccount = new ComboBox { Name = "aAccount", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(90, 10), Width = 300 };
            aDate = new DateTimePicker { Name = "aDate", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd", Location = new Point(90, 50), Width = 150 };
            aAmount = new numberinput { Name = "aAmount", AllowDecimal = true, Location = new Point(90, 90), Width = 150, TextAlign = HorizontalAlignment.Right };
            aRemark = new TextBox { Name = "aRemark", Location = new Point(90, 130), Width = 300 };
            Controls.AddRange(new Control[] {
                new Label { Text = "項目", Location = new Point(10, 13), AutoSize = true }, aAccount,
                new Label { Text = "日期", Location = new Point(10, 53), AutoSize = true }, aDate,
                new Label { Text = "金額", Location = new Point(10, 93), AutoSize = true }, aAmount,
                new Label { Text = "備註", Location = new Point(10, 133), AutoSize = true }, aRemark });

            // The DataSource is set before ClearData. Binding selects the first account, and
            // ClearData's SelectedIndex of -1 then undoes that, so the user must pick an account,
            // which IsValid checks.
            aAccount.DataSource = Query("select _auto_id, acc_name from Account where acc_grp_auto_id = @0 order by acc_name", pArgs.GroupAutoID);
            aAccount.DisplayMember = "acc_name";
            aAccount.ValueMember = "_auto_id";
            ClearData();
        }

        private static DataTable Query(string pSql, params object[] pValues)
        {
            CommandInfo lInfo = new CommandInfo(pSql, SeasonWorkshopCore.Database.CommandType.Query, false);
            for (int i = 0; i < pValues.Length; i++) lInfo.AddParameter("@" + i, DbType.Int64, pValues[i]);
            Common.DBController.Execute(lInfo);
            return lInfo.ResultDataTable;
        }

        public void LoadData(DataRow pDataRow)
        {
            CurrentDataRow = pDataRow;
            // Reads the exp_* columns that the listing's FlatExpense.* brings along with each grid
            // row.
            aAccount.SelectedValue = pDataRow["exp_acc_auto_id"];
            aDate.Value = Convert.ToDateTime(pDataRow["exp_date"]);
            aAmount.SetValue(pDataRow["exp_amount"].ToString(), "n2");
            aRemark.Text = pDataRow["exp_remark"].ToString();
        }

        public void ClearData()
        {
            CurrentDataRow = null;
            aAccount.SelectedIndex = -1;
            // The default date is the server's date, not the local clock's.
            aDate.Value = Common.DBController.GetSystemDateTime().Date;
            aAmount.SetValue("0", "n2");
            aRemark.Text = "";
        }

        public bool IsValid()
        {
            // Only the account is required; an amount of 0 and an empty remark both pass.
            if (aAccount.SelectedValue == null)
            {
                Common.ShowMessage("請選擇項目！", Message.MessageType.Hint);
                return false;
            }
            return true;
        }

        public bool SaveData()
        {
            // The where 1=0 clause returns no rows but keeps the FlatExpense columns, so NewRow
            // has every column that AddExpenseParameters reads.
            DataTable lTable = Query("select * from FlatExpense where 1=0");
            DataRow lRow = lTable.NewRow();
            lRow["exp_flat_auto_id"] = _Args.FlatAutoID;
            lRow["exp_grp_auto_id"] = _Args.GroupAutoID;
            // Both the insert and the update write this -1, so a charge saved here ends with
            // exp_flr_auto_id set to -1.
            lRow["exp_flr_auto_id"] = -1;
            lRow["exp_acc_auto_id"] = aAccount.SelectedValue;
            lRow["exp_date"] = aDate.Value.Date;
            lRow["exp_amount"] = aAmount.GetValue();
            lRow["exp_remark"] = aRemark.Text;
            // A new charge starts unpaid (invoice -1) with the listing's type. An update goes by
            // the loaded row's _auto_id.
            if (CurrentDataRow == null) return AddExpense(lRow, -1, _Args.Type);
            return UpdateExpense(lRow, Convert.ToInt64(CurrentDataRow["_auto_id"]));
        }

        /// <summary>
        /// Stores a new charge of the row's flat, group, floor rule, account, date, amount and
        /// remark, as pType, paid through invoice pInvoiceAutoID (-1: unpaid).
        /// </summary>
        public static bool AddExpense(DataRow pDataRow, long pInvoiceAutoID, ExpenseType pType)
        {
            CommandInfo lInfo = new CommandInfo(@"INSERT INTO [FlatExpense]
                                                    ([exp_flat_auto_id], [exp_grp_auto_id], [exp_flr_auto_id], [exp_acc_auto_id], [exp_date], [exp_amount], [exp_remark], [exp_type], [exp_inv_auto_id])
                                                  VALUES (@1, @2, @3, @4, @5, @6, @7, @8, @9)");
            // Fills @1 to @7, the placeholders shared with UpdateExpense; the type and invoice
            // parameters @8 and @9 exist only on insert.
            AddExpenseParameters(lInfo, pDataRow);
            lInfo.AddParameter("@8", DbType.Int32, (int)pType);
            lInfo.AddParameter("@9", DbType.Int64, pInvoiceAutoID);
            // Returns Execute's result, which SaveData and OnSaveData use to decide whether the
            // dialog closes.
            return Common.DBController.Execute(lInfo);
        }

        /// <summary>
        /// Writes the row's fields over charge pAutoID; its type and invoice stay.
        /// </summary>
        public static bool UpdateExpense(DataRow pDataRow, long pAutoID)
        {
            CommandInfo lInfo = new CommandInfo(@"UPDATE [FlatExpense]
                                                  SET [exp_flat_auto_id] = @1, [exp_grp_auto_id] = @2, [exp_flr_auto_id] = @3, [exp_acc_auto_id] = @4,
                                                      [exp_date] = @5, [exp_amount] = @6, [exp_remark] = @7
                                                  WHERE _auto_id = @0", SeasonWorkshopCore.Database.CommandType.Text, false);
            // @0 picks the charge to overwrite. @1 to @7 come from the same helper as the insert,
            // so both statements write the same seven columns.
            lInfo.AddParameter("@0", DbType.Int64, pAutoID);
            AddExpenseParameters(lInfo, pDataRow);
            return Common.DBController.Execute(lInfo);
        }

        private static void AddExpenseParameters(CommandInfo pInfo, DataRow pDataRow)
        {
            // Binds the seven shared columns in the order the SQL names them. Floor rule and
            // remark go through GetValue with fallbacks of -1 and an empty string, and the other
            // columns are read directly.
            pInfo.AddParameter("@1", DbType.Int64, pDataRow["exp_flat_auto_id"]);
            pInfo.AddParameter("@2", DbType.Int64, pDataRow["exp_grp_auto_id"]);
            pInfo.AddParameter("@3", DbType.Int64, pDataRow.GetValue("exp_flr_auto_id", -1));
            pInfo.AddParameter("@4", DbType.Int64, pDataRow["exp_acc_auto_id"]);
            pInfo.AddParameter("@5", DbType.DateTime, pDataRow["exp_date"]);
            pInfo.AddParameter("@6", DbType.Decimal, pDataRow["exp_amount"]);
            pInfo.AddParameter("@7", DbType.String, pDataRow.GetValue("exp_remark", ""));
        }

        public static void OnShowListing(object sender, ButtonClickArgs e, EventType pType)
        {
            InvoiceArgs lArgs = e.Args as InvoiceArgs;
            // Without InvoiceArgs there is no flat, group or type to filter by, so the listing is
            // not shown.
            if (lArgs == null) return;

            var _Grid = new grid();
            _Grid.ReloadDataRequest += (sender2, e2) =>
            {
                // The left joins keep charges whose account or invoice does not match a row.
                // inv_paydate stays null when no Invoice row matches, which leaves 付款日期 blank.
                // Newest charges come first.
                _Grid.SetDataTable(new DataView(Query(@"select FlatExpense.*, Account.acc_name, Invoice.inv_paydate from FlatExpense
                                                        left join Account on Account._auto_id = FlatExpense.exp_acc_auto_id
                                                        left join Invoice on Invoice._auto_id = FlatExpense.exp_inv_auto_id
                                                        where exp_flat_auto_id = @0 and exp_grp_auto_id = @1 and exp_type = @2
                                                        order by exp_date desc", lArgs.FlatAutoID, lArgs.GroupAutoID, (int)lArgs.Type)));
            };
            _Grid.ReloadData();
            _Grid.StartAddColumn();
            _Grid.AddColumn("項目", "acc_name", 200, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("日期", "exp_date", 110, null, DataGridViewContentAlignment.MiddleLeft, "yyyy/MM/dd");
            _Grid.AddColumn("金額", "exp_amount", 120, null, DataGridViewContentAlignment.MiddleRight, "n2");
            _Grid.AddColumn("備註", "exp_remark", -1, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("付款日期", "inv_paydate", 110, null, DataGridViewContentAlignment.MiddleLeft, "yyyy/MM/dd");
            _Grid.EndAddColumn();

            _Grid.DataRowClicked += (sender2, e2) =>
            {
                // In a read-only listing, clicks do not open the editor.
                if (!lArgs.ReadOnly && _Grid.GetDataRow() != null && ShowEditForm(_Grid.GetDataRow(), lArgs)) _Grid.ReloadData();
            };

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Top;
                _ListForm.Width = 860;
                _ListForm.Height = 500;
                // Example: with an empty Text, the caption is GetEventCaption(pType), then " - ",
                // then the caption of the clicked button.
                _ListForm.Text = String.IsNullOrEmpty(lArgs.Text) ? Common.GetEventCaption(pType) + " - " + e.ClickButton.Caption : lArgs.Text;

                // A read-only listing gets only the help and close buttons.
                if (!lArgs.ReadOnly)
                {
                    _ListForm.AddButton("加入", "add", Keys.F2, true, (sender2, e2) =>
                    {
                        if (ShowEditForm(null, lArgs)) _Grid.ReloadData();
                    });
                    _ListForm.AddButton("更改", "edit", Keys.F3, true, (sender2, e2) =>
                    {
                        if (_Grid.GetDataRow() != null && ShowEditForm(_Grid.GetDataRow(), lArgs)) _Grid.ReloadData();
                    });
                    _ListForm.AddButton("刪除", "delete", Keys.F4, true, (sender2, e2) =>
                    {
                        // The grid reloads only when DeleteRecord reports the row removed.
                        if (_Grid.GetDataRow() != null && Common.DeleteRecord("FlatExpense", Convert.ToInt64(_Grid.GetDataRow()["_auto_id"]))) _Grid.ReloadData();
                    });
                    _ListForm.AddButton("付款", "money", Keys.F5, true, (sender2, e2) =>
                    {
                        // The grid reloads only when ShowPayForm reports the payment stored, so an
                        // already-paid row or a cancelled form leaves it as it is.
                        if (_Grid.GetDataRow() != null && ShowPayForm(_Grid.GetDataRow())) _Grid.ReloadData();
                    });
                }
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

        /// <summary>
        /// A null row opens an empty editor for a new charge. The result is true only when
        /// OnSaveData set DialogResult to OK, and closing any other way gives false.
        /// </summary>
        public static bool ShowEditForm(DataRow pDataRow, InvoiceArgs pArgs)
        {
            InvoiceEdit _EditControl = new InvoiceEdit(pArgs);
            if (pDataRow != null) _EditControl.LoadData(pDataRow);

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _ListForm.Text = "收費記錄";
                // Save does not close the form itself. OnSaveData sets DialogResult, which ends
                // the modal dialog only after a successful save.
                _ListForm.AddButton("儲存", "save", Keys.F4, false, OnSaveData);
                _ListForm.AddButton("關閉", "cancel", Keys.F12, false, (sender2, e2) =>
                {
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                _ListForm.AddContent(_EditControl, true);
                return _ListForm.ShowDialog() == DialogResult.OK;
            }
        }

        public static void OnSaveData(object sender, ButtonClickArgs e)
        {
            InvoiceEdit _EditControl = e.ContentControl as InvoiceEdit;
            // The && chain runs SaveData only after IsValid passes. A failed check or a failed
            // save leaves the dialog open with its inputs kept.
            if (_EditControl != null && _EditControl.IsValid() && _EditControl.SaveData())
            {
                e.MainForm.DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Pays an unpaid charge: a new Invoice row of the flat with the bank, pay date and
        /// remark, whose id goes into the charge.
        /// </summary>
        public static bool ShowPayForm(DataRow pDataRow)
        {
            // Any exp_inv_auto_id above -1 counts as paid, even 0. A missing value falls back to
            // -1 and counts as unpaid.
            if (Convert.ToInt64(pDataRow.GetValue("exp_inv_auto_id", -1)) > -1)
            {
                Common.ShowMessage("此記錄已付款！", Message.MessageType.Information);
                return false;
            }

            Panel lPanel = new Panel { Size = new Size(420, 140) };
            ComboBox aBank = new ComboBox { Name = "aBank", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(90, 10), Width = 300 };
            DateTimePicker aPayDate = new DateTimePicker { Name = "aPayDate", Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd", Location = new Point(90, 50), Width = 150, Value = Common.DBController.GetSystemDateTime().Date };
            TextBox aPayRemark = new TextBox { Name = "aPayRemark", Location = new Point(90, 90), Width = 300 };
            lPanel.Controls.AddRange(new Control[] {
                new Label { Text = "銀行", Location = new Point(10, 13), AutoSize = true }, aBank,
                new Label { Text = "付款日期", Location = new Point(10, 53), AutoSize = true }, aPayDate,
                new Label { Text = "備註", Location = new Point(10, 93), AutoSize = true }, aPayRemark });
            // Offers the Listings rows of type BankAndCash, in lst_index order. Query binds the
            // enum's integer as Int64.
            aBank.DataSource = Query("select _auto_id, lst_name from Listings where lst_type = @0 order by lst_index", (int)ListingType.BankAndCash);
            aBank.DisplayMember = "lst_name";
            aBank.ValueMember = "_auto_id";

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _ListForm.Text = "付款";
                _ListForm.AddButton("儲存", "save", Keys.F4, false, (sender2, e2) =>
                {
                    if (aBank.SelectedValue == null)
                    {
                        Common.ShowMessage("請選擇銀行！", Message.MessageType.Hint);
                        return;
                    }
                    // The Invoice row is inserted first because the charge needs its new id. If
                    // this insert fails, the handler returns before the update, and the charge
                    // stays unpaid with the form still open.
                    CommandInfo lInfo = new CommandInfo("INSERT INTO [Invoice] ([inv_flat_auto_id], [inv_bank_auto_id], [inv_paydate], [inv_remark]) VALUES (@1, @2, @3, @4)");
                    lInfo.AddParameter("@1", DbType.Int64, pDataRow["exp_flat_auto_id"]);
                    lInfo.AddParameter("@2", DbType.Int64, aBank.SelectedValue);
                    lInfo.AddParameter("@3", DbType.DateTime, aPayDate.Value.Date);
                    lInfo.AddParameter("@4", DbType.String, aPayRemark.Text);
                    if (!Common.DBController.Execute(lInfo)) return;
                    CommandInfo lUpdate = new CommandInfo("UPDATE [FlatExpense] SET exp_inv_auto_id = @1 WHERE _auto_id = @0", SeasonWorkshopCore.Database.CommandType.Text, false);
                    lUpdate.AddParameter("@0", DbType.Int64, pDataRow["_auto_id"]);
                    // ResultAutoID is the id of the Invoice row just inserted by lInfo.
                    lUpdate.AddParameter("@1", DbType.Int64, lInfo.ResultAutoID);
                    // DialogResult becomes OK only after both the insert and the update succeed,
                    // which tells the listing to reload.
                    if (Common.DBController.Execute(lUpdate)) _ListForm.DialogResult = DialogResult.OK;
                });
                _ListForm.AddButton("關閉", "cancel", Keys.F12, false, (sender2, e2) =>
                {
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                _ListForm.AddContent(lPanel, true);
                return _ListForm.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
