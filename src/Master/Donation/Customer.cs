using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using memdb;
using memdb.controls;
using SeasonWorkshopCore.Database;

namespace rental.Master.Donation
{
    /// <summary>
    /// The member editor: the member's fields, one CustomerMembershipItem per Membership row and the
    /// grid of the member's donees.
    /// </summary>
    public partial class Customer : UserControl
    {
        public DataRow CurrentDataRow = null;
        // The code shown for a new member; saving it unchanged takes the number from the counter.
        private string _NewCode = "";

        public Customer()
        {
            InitializeComponent();

            LoadArea();
            LoadGender();
            LoadMembership();
            aDoneeGrid.Init();
            ClearData();
        }

        #region load
        private void LoadArea()
        {
            DataTable _Table = Common.DBController.Fill("select _auto_id, loc_name1 from LocationArea order by loc_code, loc_name1");
            _Table.Rows.InsertAt(_Table.NewRow(), 0);
            _Table.Rows[0]["_auto_id"] = -1;
            _Table.Rows[0]["loc_name1"] = "";
            aArea.DataSource = _Table;
            aArea.DisplayMember = "loc_name1";
            aArea.ValueMember = "_auto_id";
        }

        private void LoadGender()
        {
            DataTable _Table = new DataTable();
            _Table.Columns.Add("_auto_id", typeof(int));
            _Table.Columns.Add("gender_name", typeof(string));
            _Table.Rows.Add(-1, "");
            _Table.Rows.Add(1, "男");
            _Table.Rows.Add(0, "女");
            aGender.DataSource = _Table;
            aGender.DisplayMember = "gender_name";
            aGender.ValueMember = "_auto_id";
        }

        private void LoadMembership()
        {
            DataTable _Table = Common.DBController.Fill("select * from Membership where mem_enabled = 1 order by mem_index");
            foreach (DataRow _Row in _Table.Rows)
            {
                CustomerMembershipItem _Item = new CustomerMembershipItem();
                _Item.AutoID = Convert.ToInt64(_Row["_auto_id"]);
                _Item.Caption = _Row["mem_caption"].ToString();
                _Item.CodePrefix = _Row["mem_autocode"].ToString();
                _Item.CodeVisible = Convert.ToInt32(main.GetValue(_Row, "mem_nocode", 0)) != 1;
                _Item.Name = "aMembership" + _Item.AutoID;
                // A newly ticked membership starts its card number with the membership's prefix.
                _Item.CheckChanged += (sender, e) =>
                {
                    if (_Item.Checked && _Item.Code == "") _Item.Code = _Item.CodePrefix;
                };
                aMembershipPanel.Controls.Add(_Item);
            }
        }

        private IEnumerable<CustomerMembershipItem> MembershipItems
        {
            get { return aMembershipPanel.Controls.OfType<CustomerMembershipItem>(); }
        }

        public void LoadData(DataRow pDataRow)
        {
            ClearData();
            if (pDataRow == null) return;
            CurrentDataRow = pDataRow;
            long _AutoID = Convert.ToInt64(pDataRow["_auto_id"]);
            aCode.Text = pDataRow["cus_code"].ToString();
            aName.Text = pDataRow["cus_name"].ToString();
            aOtherName.Text = pDataRow["cus_othername"].ToString();
            aHKID.Text = pDataRow["cus_hkid"].ToString();
            aArea.SelectedValue = Convert.ToInt64(main.GetValue(pDataRow, "cus_area_auto_id", -1L));
            if (aArea.SelectedIndex < 0) aArea.SelectedIndex = 0;
            aPostCode.Text = pDataRow["cus_postcode"].ToString();
            aAddress1.Text = pDataRow["cus_address1"].ToString();
            aAddress2.Text = pDataRow["cus_address2"].ToString();
            aGender.SelectedValue = Convert.ToInt32(main.GetValue(pDataRow, "cus_gender", -1));
            SetDate(aDOB, pDataRow, "cus_dob");
            SetDate(aJoinDate, pDataRow, "cus_joindate");
            aTel1.Text = pDataRow["cus_tel"].ToString();
            aTel2.Text = pDataRow["cus_tel2"].ToString();
            aTel3.Text = pDataRow["cus_tel3"].ToString();
            aFax.Text = pDataRow["cus_fax"].ToString();
            aEmail.Text = pDataRow["cus_email"].ToString();
            aRemark.Text = main.GetValue(pDataRow, "cus_remark", "").ToString();

            CommandInfo _CI = new CommandInfo("select * from CustomerMembership where cme_cus_auto_id = @0", SeasonWorkshopCore.Database.CommandType.Query, false);
            _CI.AddParameter("@0", DbType.Int64, _AutoID);
            if (Common.DBController.Execute(_CI))
            {
                foreach (DataRow _Row in _CI.ResultDataTable.Rows)
                {
                    CustomerMembershipItem _Item = MembershipItems.FirstOrDefault(_I => _I.AutoID == Convert.ToInt64(_Row["cme_mem_auto_id"]));
                    if (_Item == null) continue;
                    _Item.Checked = Convert.ToInt32(_Row["cme_enabled"]) == 1;
                    _Item.Code = _Row["cme_code"].ToString();
                }
            }
            aDoneeGrid.LoadData(_AutoID);
        }

        private static void SetDate(DateTimePicker pPicker, DataRow pDataRow, string pField)
        {
            object _Value = main.GetValue(pDataRow, pField, null);
            pPicker.Checked = _Value != null;
            if (_Value != null) pPicker.Value = Convert.ToDateTime(_Value);
        }

        public void ClearData()
        {
            CurrentDataRow = null;
            _NewCode = "CH" + Common.GetCustomerCode(true, false);
            aCode.Text = _NewCode;
            aName.Text = "";
            aOtherName.Text = "";
            aHKID.Text = "";
            aArea.SelectedIndex = 0;
            aPostCode.Text = "";
            aAddress1.Text = "";
            aAddress2.Text = "";
            aGender.SelectedValue = -1;
            aDOB.Value = DateTime.Today;
            aDOB.Checked = false;
            aJoinDate.Value = Common.DBController.GetSystemDateTime().Date;
            aJoinDate.Checked = true;
            aTel1.Text = "";
            aTel2.Text = "";
            aTel3.Text = "";
            aFax.Text = "";
            aEmail.Text = "";
            aRemark.Text = "";
            foreach (CustomerMembershipItem _Item in MembershipItems)
            {
                _Item.Checked = false;
                _Item.Code = "";
            }
            aDoneeGrid.LoadData(-1);
        }
        #endregion

        #region save
        public bool IsValid()
        {
            bool _Result = true;
            if (string.IsNullOrEmpty(aCode.Text.Trim()))
            {
                Common.ShowMessage("請輸入編號！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                _Result = false;
            }
            else if (string.IsNullOrEmpty(aName.Text.Trim()))
            {
                Common.ShowMessage("請輸入姓名！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                _Result = false;
            }
            return _Result;
        }

        public bool SaveData(ref long pNewAutoID)
        {
            long _AutoID = CurrentDataRow == null ? -1 : Convert.ToInt64(CurrentDataRow["_auto_id"]);
            DateTime _Now = Common.DBController.GetSystemDateTime();
            // A new member keeping the shown code takes it from the counter, which moves it on.
            if (_AutoID == -1 && aCode.Text == _NewCode) aCode.Text = "CH" + Common.GetCustomerCode(false, false);

            string _SQL;
            if (_AutoID == -1)
            {
                _SQL = @"INSERT INTO [Customer]
                               ([cus_code], [cus_name], [cus_othername], [cus_hkid], [cus_area_auto_id], [cus_postcode]
                               ,[cus_address1], [cus_address2], [cus_gender], [cus_dob], [cus_tel], [cus_tel2], [cus_tel3]
                               ,[cus_fax], [cus_email], [cus_joindate], [cus_remark], [cus_updatedate]
                               ,[cus_adddate], [cus_enabled], [cus_type_auto_id], [cus_commtype], [cus_don_auto_id])
                         VALUES
                               (@1, @2, @3, @4, @5, @6, @7, @8, @9, @10, @11, @12, @13, @14, @15, @16, @17, @18
                               ,@18, 1, -1, 0, -1)";
            }
            else
            {
                _SQL = @"UPDATE [Customer]
                            SET [cus_code] = @1, [cus_name] = @2, [cus_othername] = @3, [cus_hkid] = @4
                               ,[cus_area_auto_id] = @5, [cus_postcode] = @6, [cus_address1] = @7, [cus_address2] = @8
                               ,[cus_gender] = @9, [cus_dob] = @10, [cus_tel] = @11, [cus_tel2] = @12, [cus_tel3] = @13
                               ,[cus_fax] = @14, [cus_email] = @15, [cus_joindate] = @16, [cus_remark] = @17, [cus_updatedate] = @18
                          WHERE _auto_id = @0";
            }
            CommandInfo _CI = new CommandInfo(_SQL, SeasonWorkshopCore.Database.CommandType.Text, _AutoID == -1);
            _CI.AddParameter("@0", DbType.Int64, _AutoID);
            _CI.AddParameter("@1", DbType.String, aCode.Text.Trim());
            _CI.AddParameter("@2", DbType.String, aName.Text.Trim());
            _CI.AddParameter("@3", DbType.String, aOtherName.Text.Trim());
            _CI.AddParameter("@4", DbType.String, aHKID.Text.Trim());
            _CI.AddParameter("@5", DbType.Int64, aArea.SelectedValue == null ? -1 : Convert.ToInt64(aArea.SelectedValue));
            _CI.AddParameter("@6", DbType.String, aPostCode.Text.Trim());
            _CI.AddParameter("@7", DbType.String, aAddress1.Text.Trim());
            _CI.AddParameter("@8", DbType.String, aAddress2.Text.Trim());
            _CI.AddParameter("@9", DbType.Int32, aGender.SelectedValue == null ? -1 : Convert.ToInt32(aGender.SelectedValue));
            _CI.AddParameter("@10", DbType.DateTime, aDOB.Checked ? (object)aDOB.Value.Date : DBNull.Value);
            _CI.AddParameter("@11", DbType.String, aTel1.Text.Trim());
            _CI.AddParameter("@12", DbType.String, aTel2.Text.Trim());
            _CI.AddParameter("@13", DbType.String, aTel3.Text.Trim());
            _CI.AddParameter("@14", DbType.String, aFax.Text.Trim());
            _CI.AddParameter("@15", DbType.String, aEmail.Text.Trim());
            _CI.AddParameter("@16", DbType.DateTime, aJoinDate.Checked ? (object)aJoinDate.Value.Date : DBNull.Value);
            _CI.AddParameter("@17", DbType.String, aRemark.Text);
            _CI.AddParameter("@18", DbType.DateTime, _Now);
            bool _Result = Common.DBController.Execute(_CI);
            if (!_Result) return false;
            if (_AutoID == -1) _AutoID = _CI.ResultAutoID;
            pNewAutoID = _AutoID;

            _Result = SaveMembership(_AutoID);
            aDoneeGrid.SaveData(_AutoID);
            return _Result;
        }

        /// <summary>
        /// A ticked membership is an enabled row with its card number; unticking keeps the row,
        /// disabled.
        /// </summary>
        private bool SaveMembership(long pCustomerAutoID)
        {
            bool _Result = true;
            CommandInfo _Query = new CommandInfo("select _auto_id, cme_mem_auto_id from CustomerMembership where cme_cus_auto_id = @0", SeasonWorkshopCore.Database.CommandType.Query, false);
            _Query.AddParameter("@0", DbType.Int64, pCustomerAutoID);
            if (!Common.DBController.Execute(_Query)) return false;
            int _Index = 0;
            foreach (CustomerMembershipItem _Item in MembershipItems)
            {
                DataRow _Row = _Query.ResultDataTable.Rows.Cast<DataRow>().FirstOrDefault(_R => Convert.ToInt64(_R["cme_mem_auto_id"]) == _Item.AutoID);
                if (_Row == null && !_Item.Checked) continue;
                CommandInfo _CI = new CommandInfo(_Row == null
                    ? @"INSERT INTO [CustomerMembership] ([cme_cus_auto_id], [cme_mem_auto_id], [cme_index], [cme_enabled], [cme_code], [cme_remark])
                        VALUES (@1, @2, @3, @4, @5, '')"
                    : @"UPDATE [CustomerMembership] SET [cme_index] = @3, [cme_enabled] = @4, [cme_code] = @5 WHERE _auto_id = @0",
                    SeasonWorkshopCore.Database.CommandType.Text, false);
                _CI.AddParameter("@0", DbType.Int64, _Row == null ? -1 : Convert.ToInt64(_Row["_auto_id"]));
                _CI.AddParameter("@1", DbType.Int64, pCustomerAutoID);
                _CI.AddParameter("@2", DbType.Int64, _Item.AutoID);
                _CI.AddParameter("@3", DbType.Int32, _Index++);
                _CI.AddParameter("@4", DbType.Int32, _Item.Checked ? 1 : 0);
                _CI.AddParameter("@5", DbType.String, _Item.Code.Trim());
                _Result = Common.DBController.Execute(_CI) && _Result;
            }
            return _Result;
        }
        #endregion

        #region listing
        public static DataRow OnShowListing(string pCaption, bool pMultiSelect, bool pEnableAdd)
        {
            DataRow _Result = null;
            grid _Grid = new grid();
            _Grid.ReloadDataRequest += (sender, e) =>
            {
                _Grid.SetDataTable(new DataView(Common.DBController.Fill("select Customer.* from Customer order by Customer.cus_code")));
            };
            _Grid.ReloadData();
            _Grid.StartAddColumn();
            _Grid.AddColumn("編號", "cus_code", 100, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("姓名", "cus_name", 150, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("英文姓名", "cus_othername", 180, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("電話", "cus_tel", 120, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("電話2", "cus_tel2", 120, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.AddColumn("電郵", "cus_email", -1, null, DataGridViewContentAlignment.MiddleLeft, "");
            _Grid.EndAddColumn();
            _Grid.DataRowClicked += (sender, e) =>
            {
                if (_Grid.GetDataRow() != null && ShowEditForm(_Grid.GetDataRow())) _Grid.ReloadData();
            };

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Top;
                _ListForm.Width = 1000;
                _ListForm.Height = 650;
                _ListForm.Text = pCaption;
                if (pMultiSelect)
                {
                    _ListForm.AddButton("選擇", "setup", Keys.F5, true, (sender, e) =>
                    {
                        if (_Grid.GetDataRow() != null) _ListForm.DialogResult = DialogResult.OK;
                    });
                }
                if (pEnableAdd) _ListForm.AddButton("加入", "add", Keys.F2, true, OnAdd);
                _ListForm.AddButton("更改", "edit", Keys.F3, true, OnEdit);
                _ListForm.AddButton("刪除", "delete", Keys.F4, true, OnDelete);
                _ListForm.AddButton("匯入", "save", Keys.None, true, (sender, e) =>
                {
                    using (ImportDonationAllForm _ImportForm = new ImportDonationAllForm())
                    {
                        _ImportForm.Text = "匯入會員";
                        _ImportForm.ShowDialog();
                    }
                    _Grid.ReloadData();
                });
                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _ListForm.AddButton("關閉", "cancel", Keys.F12, true, (sender, e) =>
                {
                    _ListForm.Close();
                });
                _ListForm.RefreshButton();
                _ListForm.AddContent(_Grid, false);
                if (_ListForm.ShowDialog() == DialogResult.OK) _Result = _Grid.GetDataRow();
            }
            return _Result;
        }

        public static void OnAdd(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null && ShowEditForm(null)) _Grid.ReloadData();
        }

        public static void OnEdit(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid != null && _Grid.GetDataRow() != null && ShowEditForm(_Grid.GetDataRow())) _Grid.ReloadData();
        }

        /// <summary>
        /// A member that a donation or a member donation setting uses is kept.
        /// </summary>
        public static void OnDelete(object sender, ButtonClickArgs e)
        {
            grid _Grid = e.ContentControl as grid;
            if (_Grid == null || _Grid.GetDataRow() == null) return;
            long _AutoID = Convert.ToInt64(_Grid.GetDataRow()["_auto_id"]);
            if (Common.DeleteRecord("Customer", _AutoID,
                string.Format("select count(*) from Donation where don_cus_auto_id = {0}", _AutoID),
                string.Format("select count(*) from CustomerDonation where cud_cus_auto_id = {0}", _AutoID)))
            {
                _Grid.ReloadData();
            }
        }

        public static bool ShowEditForm(DataRow pDataRow)
        {
            bool _Result = false;
            Customer _EditControl = new Customer();
            if (pDataRow != null) _EditControl.LoadData(pDataRow);

            using (editform _EditForm = new editform())
            {
                _EditForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _EditForm.Text = "會員資料";
                _EditForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");
                _EditForm.AddButton("儲存", "save", Keys.F4, false, OnSaveData);
                _EditForm.AddButton("關閉", "cancel", Keys.F12, false, (sender, e) =>
                {
                    _EditForm.Close();
                });
                _EditForm.RefreshButton();
                _EditForm.AddContent(_EditControl, true);
                if (_EditForm.ShowDialog() == DialogResult.OK) _Result = true;
            }
            return _Result;
        }

        public static void OnSaveData(object sender, ButtonClickArgs e)
        {
            Customer _EditControl = e.ContentControl as Customer;
            if (_EditControl != null && _EditControl.IsValid())
            {
                long _NewAutoID = -1;
                if (_EditControl.SaveData(ref _NewAutoID)) e.MainForm.DialogResult = DialogResult.OK;
            }
        }
        #endregion
    }
}
