/*
 * Edits one CustomerDonation row, which links a member to a donation method, type, credit card
 * type and chart-of-account item. It also writes the member's online and credit card
 * standing-donation fields on the Customer row. The constructor configures three listing pickers
 * and two browse pickers and then clears the form. LoadData fills the form from a row of the
 * listing's joined query. SaveData writes the CustomerDonation row first and then updates the
 * chosen member.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using memdb;
using memdb.controls;
using SeasonWorkshopCore.Database;

namespace rental.Master.Donation
{
    /// <summary>
    /// A member's standing donation: the CustomerDonation row (method, type, card type and income
    /// item) with the member's online and credit card standing-donation fields of Customer.
    /// </summary>
    public class CustomerDonation : UserControl
    {
        /// <summary>
        /// Null means a new setting. SaveData reads its _auto_id to choose update over insert.
        /// </summary>
        public DataRow CurrentDataRow = null;

        public CustomerDonation()
        {
            InitializeComponent();
            // The same listings and in-use checks as the donation editor.
            aMethod.Caption = "捐款方法";
            aMethod.Type = ListingType.DonationMethod;
            aMethod.CheckSql = "select * from [Donation] where don_method_auto_id = {0}";
            aMethod.CheckSqlList.Add("select * from [CustomerDonation] where cud_method_auto_id = {0}");
            // Each picker gets its caption, listing type and check queries before its LoadData
            // call.
            aMethod.LoadData(false);
            aType.Caption = "捐款類別";
            aType.Type = ListingType.DonationType;
            aType.CheckSql = "select * from [Donation] where don_type_auto_id = {0}";
            aType.CheckSqlList.Add("select * from [CustomerDonation] where cud_type_auto_id = {0}");
            aType.LoadData(false);
            aCardType.Caption = "信用卡類別";
            aCardType.Type = ListingType.CreditCardType;
            aCardType.CheckSql = "select * from [Donation] where don_cardtype_auto_id = {0}";
            aCardType.CheckSqlList.Add("select * from [CustomerDonation] where cud_cardtype_auto_id = {0}");
            aCardType.LoadData(false);

            aCustomer.BrowseClick += delegate
            {
                // pMultiSelect must be true here, because only then does the member listing offer
                // 選擇, the one way it returns a row. Cancelling leaves the current member
                // unchanged.
                DataRow dataRow = Customer.OnShowListing("選擇會員", pMultiSelect: true, pEnableAdd: true);
                if (dataRow != null)
                {
                    aCustomer.AutoID = Convert.ToInt64(dataRow["_auto_id"]);
                    aCustomer.ItemName = dataRow["cus_name"].ToString();
                    aCustomerCode.Text = dataRow["cus_code"].ToString();
                }
            };
            // Keeps the read-only code box in step when the member is cleared.
            aCustomer.ClearClick += delegate { aCustomerCode.Text = ""; };
            aCOA.BrowseClick += delegate
            {
                // Cancelling the item listing returns null and leaves the current item unchanged.
                DataRow dataRow = ChartOfAccountEdit.OnShowListing("選擇收款項目", -1L, pForSelection: true);
                if (dataRow != null)
                {
                    aCOA.AutoID = Convert.ToInt64(dataRow["_auto_id"]);
                    aCOA.ItemName = dataRow["coa_name"].ToString();
                }
            };
            // Starts in the new-setting state. ShowEditForm calls LoadData afterwards for an
            // existing row.
            ClearData();
        }

        public void LoadData(DataRow pDataRow)
        {
            // Expects a row from OnShowListing's query, which joins in cus_code, cus_name,
            // coa_name and the member's standing-donation columns. There is no ClearData call
            // here, so every field is overwritten from the row.
            CurrentDataRow = pDataRow;
            // Ids missing from the row become -1, the same value ClearData gives the three listing
            // pickers.
            aCustomer.AutoID = Convert.ToInt64(main.GetValue(pDataRow, "cud_cus_auto_id", -1));
            aCustomer.ItemName = pDataRow["cus_name"].ToString();
            aCustomerCode.Text = pDataRow["cus_code"].ToString();
            aCOA.AutoID = Convert.ToInt64(main.GetValue(pDataRow, "cud_coa_auto_id", -1));
            aCOA.ItemName = pDataRow["coa_name"].ToString();
            aMethod.SetValue(Convert.ToInt64(main.GetValue(pDataRow, "cud_method_auto_id", -1)));
            aType.SetValue(Convert.ToInt64(main.GetValue(pDataRow, "cud_type_auto_id", -1)));
            aCardType.SetValue(Convert.ToInt64(main.GetValue(pDataRow, "cud_cardtype_auto_id", -1)));
            // A flag counts as ticked only when it is 1. Amounts default to 0 and are shown with
            // two decimals.
            aAutoOnline.Checked = Convert.ToInt32(main.GetValue(pDataRow, "cus_auto_online", 0)) == 1;
            aOnlineName.Text = pDataRow["cus_auto_online_name"].ToString();
            aOnlineNo.Text = pDataRow["cus_auto_online_no"].ToString();
            aOnlineAmount.SetValue(main.GetValue(pDataRow, "cus_auto_online_amount", 0).ToString(), "n2");
            aAutoVisa.Checked = Convert.ToInt32(main.GetValue(pDataRow, "cus_auto_visa", 0)) == 1;
            aVisaName.Text = pDataRow["cus_auto_visa_name"].ToString();
            aVisaNo.Text = pDataRow["cus_auto_visa_no"].ToString();
            aVisaAmount.SetValue(main.GetValue(pDataRow, "cus_auto_visa_amount", 0).ToString(), "n2");
        }

        public void ClearData()
        {
            CurrentDataRow = null;
            aCustomer.Clear();
            aCustomerCode.Text = "";
            aCOA.Clear();
            aMethod.SetValue(-1L);
            aType.SetValue(-1L);
            aCardType.SetValue(-1L);
            aAutoOnline.Checked = false;
            aOnlineName.Text = "";
            aOnlineNo.Text = "";
            aOnlineAmount.SetValue("0", "n2");
            aAutoVisa.Checked = false;
            aVisaName.Text = "";
            aVisaNo.Text = "";
            aVisaAmount.SetValue("0", "n2");
        }

        /// <summary>
        /// Only the member is required; the method, type, card type and item pickers may be left
        /// unset.
        /// </summary>
        public bool IsValid()
        {
            if (aCustomer.AutoID <= 0)
            {
                Common.ShowMessage("請選擇會員！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                return false;
            }
            return true;
        }

        public bool SaveData(ref long pNewAutoID)
        {
            // -1 selects the insert. The third CommandInfo argument is true only then, the only
            // case whose ResultAutoID is read.
            long auto_id = CurrentDataRow != null ? Convert.ToInt64(CurrentDataRow["_auto_id"]) : -1;
            string cmd_text = auto_id == -1
                ? @"INSERT INTO [CustomerDonation] ([cud_cus_auto_id], [cud_method_auto_id], [cud_type_auto_id], [cud_cardtype_auto_id], [cud_coa_auto_id])
                    VALUES (@1, @2, @3, @4, @5)"
                : @"UPDATE [CustomerDonation] SET [cud_cus_auto_id] = @1, [cud_method_auto_id] = @2, [cud_type_auto_id] = @3,
                    [cud_cardtype_auto_id] = @4, [cud_coa_auto_id] = @5 WHERE _auto_id = @0";
            var pi = new CommandInfo(cmd_text, SeasonWorkshopCore.Database.CommandType.Text, auto_id == -1);
            pi.AddParameter("@0", DbType.Int64, auto_id);
            pi.AddParameter("@1", DbType.Int64, aCustomer.AutoID);
            // Listing pickers that are left unset are stored as -1.
            pi.AddParameter("@2", DbType.Int64, aMethod.GetValue(-1L));
            pi.AddParameter("@3", DbType.Int64, aType.GetValue(-1L));
            pi.AddParameter("@4", DbType.Int64, aCardType.GetValue(-1L));
            pi.AddParameter("@5", DbType.Int64, aCOA.AutoID);
            // If the CustomerDonation write fails, the member row is left alone and pNewAutoID
            // keeps the caller's value.
            if (!Common.DBController.Execute(pi)) return false;
            // pNewAutoID is set before the member update, so it holds the setting's id even if
            // that update fails and the method returns false.
            pNewAutoID = auto_id == -1 ? pi.ResultAutoID : auto_id;

            // The standing-donation fields live on the chosen member's Customer row, so each save
            // overwrites them for that member. A member switched away from keeps its earlier
            // values.
            var _Customer = new CommandInfo(@"UPDATE [Customer] SET [cus_auto_online] = @1, [cus_auto_online_name] = @2, [cus_auto_online_no] = @3,
                    [cus_auto_online_amount] = @4, [cus_auto_visa] = @5, [cus_auto_visa_name] = @6, [cus_auto_visa_no] = @7,
                    [cus_auto_visa_amount] = @8 WHERE _auto_id = @0", SeasonWorkshopCore.Database.CommandType.Text, false);
            _Customer.AddParameter("@0", DbType.Int64, aCustomer.AutoID);
            _Customer.AddParameter("@1", DbType.Int32, aAutoOnline.Checked ? 1 : 0);
            // Names and numbers are stored as typed, without trimming.
            _Customer.AddParameter("@2", DbType.String, aOnlineName.Text);
            _Customer.AddParameter("@3", DbType.String, aOnlineNo.Text);
            _Customer.AddParameter("@4", DbType.Decimal, aOnlineAmount.GetValue());
            _Customer.AddParameter("@5", DbType.Int32, aAutoVisa.Checked ? 1 : 0);
            _Customer.AddParameter("@6", DbType.String, aVisaName.Text);
            _Customer.AddParameter("@7", DbType.String, aVisaNo.Text);
            _Customer.AddParameter("@8", DbType.Decimal, aVisaAmount.GetValue());
            return Common.DBController.Execute(_Customer);
        }

        public static void OnShowListing(string pCaption)
        {
            var _Grid = new grid();
            _Grid.ReloadDataRequest += (sender2, e2) =>
            {
                // Left joins keep a setting listed even when its member, listing entries or item
                // row is missing, with those columns empty. Rows are sorted by member code.
                _Grid.SetDataTable(new DataView(Common.DBController.Fill(@"select CustomerDonation.*, Customer.cus_code, Customer.cus_name
                                        , Customer.cus_auto_online, Customer.cus_auto_online_name, Customer.cus_auto_online_no, Customer.cus_auto_online_amount
                                        , Customer.cus_auto_visa, Customer.cus_auto_visa_name, Customer.cus_auto_visa_no, Customer.cus_auto_visa_amount
                                        , Method.lst_name as method_name, Type.lst_name as type_name, CardType.lst_name as cardtype_name
                                        , ChartOfAccount.coa_code, ChartOfAccount.coa_name
                                        from CustomerDonation
                                        left join Customer on Customer._auto_id = CustomerDonation.cud_cus_auto_id
                                        left join Listings Method on Method._auto_id = CustomerDonation.cud_method_auto_id
                                        left join Listings Type on Type._auto_id = CustomerDonation.cud_type_auto_id
                                        left join Listings CardType on CardType._auto_id = CustomerDonation.cud_cardtype_auto_id
                                        left join ChartOfAccount on ChartOfAccount._auto_id = CustomerDonation.cud_coa_auto_id
                                        order by Customer.cus_code")));
            };
            _Grid.ReloadData();
            _Grid.StartAddColumn();
            _Grid.AddColumn("統一編號", "cus_code", 110, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("會員名稱", "cus_name", 150, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("捐款方法", "method_name", 110, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("捐款類別", "type_name", 110, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("信用卡類別", "cardtype_name", 110, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("收款項目", "coa_name", -1, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("網上金額", "cus_auto_online_amount", 110, null, DataGridViewContentAlignment.MiddleRight, "n2");
            _Grid.AddColumn("信用卡金額", "cus_auto_visa_amount", 110, null, DataGridViewContentAlignment.MiddleRight, "n2");
            _Grid.EndAddColumn();
            // A row click opens the editor for that row. The grid reloads only after a successful
            // save.
            _Grid.DataRowClicked += (sender2, e2) =>
            {
                if (_Grid.GetDataRow() != null && ShowEditForm(_Grid.GetDataRow())) _Grid.ReloadData();
            };

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Top;
                _ListForm.Width = 1000;
                _ListForm.Height = 600;
                _ListForm.Text = pCaption;
                _ListForm.AddButton("加入", "add", Keys.F2, true, OnAdd);
                _ListForm.AddButton("更改", "edit", Keys.F3, true, OnEdit);
                _ListForm.AddButton("刪除", "delete", Keys.F4, true, OnDelete);
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("關閉", "cancel", Keys.F12, true, (sender2, e2) =>
                {
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                _ListForm.AddContent(_Grid, false);
                // The dialog's result is not used; this listing only manages settings and returns
                // nothing.
                _ListForm.ShowDialog();
            }
        }

        public static void OnAdd(object sender, ButtonClickArgs e)
        {
            // These handlers reach the grid through the button's ContentControl and do nothing
            // when it is not a grid.
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null && ShowEditForm(null)) _Grid.ReloadData();
        }

        public static void OnEdit(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null && _Grid.GetDataRow() != null && ShowEditForm(_Grid.GetDataRow())) _Grid.ReloadData();
        }

        public static void OnDelete(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid == null || _Grid.GetDataRow() == null) return;
            long auto_id = Convert.ToInt64(_Grid.GetDataRow()["_auto_id"]);
            // Common.DeleteRecord gets a count query on donations whose don_cud_auto_id is this
            // setting. The grid reloads only when it returns true.
            if (Common.DeleteRecord("CustomerDonation", auto_id, string.Format("select count(*) from Donation where don_cud_auto_id = {0}", auto_id)))
            {
                _Grid.ReloadData();
            }
        }

        public static bool ShowEditForm(DataRow pDataRow)
        {
            CustomerDonation _EditControl = new CustomerDonation();
            // A null row keeps the constructor's cleared state, so saving inserts.
            if (pDataRow != null) _EditControl.LoadData(pDataRow);
            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _ListForm.Text = "會員捐款設定";
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("儲存", "save", Keys.F4, false, OnSaveData);
                _ListForm.AddButton("關閉", "cancel", Keys.F12, false, (sender2, e2) =>
                {
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                _ListForm.AddContent(_EditControl, true);
                // True only when OnSaveData set OK, which needs both writes to succeed. 關閉 gives
                // Cancel.
                return _ListForm.ShowDialog() == DialogResult.OK;
            }
        }

        public static void OnSaveData(object sender, ButtonClickArgs e)
        {
            CustomerDonation _EditControl = e.ContentControl as CustomerDonation;
            long new_auto_id = -1;
            // The && chain stops at the first failure and leaves the form open. When IsValid
            // fails, it has already shown its hint.
            if (_EditControl != null && _EditControl.IsValid() && _EditControl.SaveData(ref new_auto_id))
            {
                e.MainForm.DialogResult = DialogResult.OK;
            }
        }

        #region 自動產生的程式碼

        private TextBox aCustomerCode;
        private BrowseEdit aCustomer;
        private ListingCommand aMethod;
        private ListingCommand aType;
        private ListingCommand aCardType;
        private BrowseEdit aCOA;
        private CheckBox aAutoOnline;
        private TextBox aOnlineName;
        private TextBox aOnlineNo;
        private numberinput aOnlineAmount;
        private CheckBox aAutoVisa;
        private TextBox aVisaName;
        private TextBox aVisaNo;
        private numberinput aVisaAmount;

        private void InitializeComponent()
        {
            this.aCustomerCode = new TextBox { Name = "aCustomerCode", ReadOnly = true, TabStop = false, Location = new Point(120, 10), Size = new Size(130, 28) };
            this.aCustomer = new BrowseEdit { Name = "aCustomer", BrowseCaption = "搜尋會員", Location = new Point(260, 7), Size = new Size(468, 36) };
            this.aMethod = new ListingCommand { Name = "aMethod", Location = new Point(120, 48), Size = new Size(382, 42) };
            this.aType = new ListingCommand { Name = "aType", Location = new Point(120, 92), Size = new Size(382, 42) };
            this.aCardType = new ListingCommand { Name = "aCardType", Location = new Point(120, 136), Size = new Size(382, 42) };
            this.aCOA = new BrowseEdit { Name = "aCOA", BrowseCaption = "搜尋項目", Location = new Point(120, 182), Size = new Size(468, 36) };
            this.aAutoOnline = new CheckBox { Name = "aAutoOnline", Text = "網上定期捐款", AutoSize = true, Location = new Point(10, 232) };
            this.aOnlineName = new TextBox { Name = "aOnlineName", Location = new Point(120, 262), Size = new Size(250, 28) };
            this.aOnlineNo = new TextBox { Name = "aOnlineNo", Location = new Point(380, 262), Size = new Size(180, 28) };
            this.aOnlineAmount = new numberinput { Name = "aOnlineAmount", AllowDecimal = true, TextAlign = HorizontalAlignment.Right, Location = new Point(570, 262), Size = new Size(150, 28) };
            this.aAutoVisa = new CheckBox { Name = "aAutoVisa", Text = "信用卡定期捐款", AutoSize = true, Location = new Point(10, 302) };
            this.aVisaName = new TextBox { Name = "aVisaName", Location = new Point(120, 332), Size = new Size(250, 28) };
            this.aVisaNo = new TextBox { Name = "aVisaNo", Location = new Point(380, 332), Size = new Size(180, 28) };
            this.aVisaAmount = new numberinput { Name = "aVisaAmount", AllowDecimal = true, TextAlign = HorizontalAlignment.Right, Location = new Point(570, 332), Size = new Size(150, 28) };
            this.Controls.Add(new Label { Text = "會員:", AutoSize = true, Location = new Point(10, 13) });
            this.Controls.Add(new Label { Text = "捐款方法:", AutoSize = true, Location = new Point(10, 56) });
            this.Controls.Add(new Label { Text = "捐款類別:", AutoSize = true, Location = new Point(10, 100) });
            this.Controls.Add(new Label { Text = "信用卡類別:", AutoSize = true, Location = new Point(10, 144) });
            this.Controls.Add(new Label { Text = "收款項目:", AutoSize = true, Location = new Point(10, 188) });
            this.Controls.Add(new Label { Text = "名稱 / 編號 / 金額:", AutoSize = true, Location = new Point(260, 234) });
            this.Controls.AddRange(new Control[] { this.aCustomerCode, this.aCustomer, this.aMethod, this.aType, this.aCardType, this.aCOA,
                this.aAutoOnline, this.aOnlineName, this.aOnlineNo, this.aOnlineAmount, this.aAutoVisa, this.aVisaName, this.aVisaNo, this.aVisaAmount });
            this.Font = new Font("Microsoft JhengHei UI", 12F);
            this.Name = "CustomerDonation";
            this.Size = new Size(740, 375);
        }

        #endregion
    }
}
