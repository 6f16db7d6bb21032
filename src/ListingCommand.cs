/*
 * Shows one type of Listings rows in a drop-down list and edits them in the database: Add inserts
 * a named entry at the end, Change renames the selected one, and Delete removes it after the check
 * queries and a confirmation. Every edit reloads the list from the database and then reselects the
 * affected entry. The owner must set Type, and usually CheckSql and CheckSqlList, before calling
 * LoadData. Selection is read and written as an _auto_id, with -1 meaning none.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SeasonWorkshopCore.Database;
using CommandType = SeasonWorkshopCore.Database.CommandType;

namespace rental
{
    /// <summary>
    /// A combo of the Listings rows of one ListingType, with buttons to add, rename and delete an
    /// entry in place. An entry is not deleted while any of its check queries ({0} = the entry's
    /// _auto_id) finds rows.
    /// </summary>
    public class ListingCommand : UserControl
    {
        /// <summary>
        /// The name of the list, shown when an entry is added or renamed.
        /// </summary>
        public string Caption { get; set; } = "";
        /// <summary>
        /// Chooses which Listings rows LoadData reads and which lst_type Add writes; set it before
        /// calling LoadData.
        /// </summary>
        public ListingType Type { get; set; } = ListingType.Area;
        /// <summary>
        /// Each query is a format string whose {0} is replaced by the entry's _auto_id; CheckSql
        /// runs before those in CheckSqlList.
        /// </summary>
        public string CheckSql { get; set; } = "";
        public List<string> CheckSqlList { get; set; } = new List<string>();
        public bool ShowAmount { get; set; }

        public object SelectedValue
        {
            get { return aList.SelectedValue; }
            set
            {
                // Null or -1 clears the selection; any other value must convert to a number or
                // Convert.ToInt64 throws.
                if (value == null || Convert.ToInt64(value) == -1) aList.SelectedIndex = -1;
                else SetValue(Convert.ToInt64(value));
            }
        }

        public ListingCommand()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the entries in their order; pWithEmpty puts an empty entry (-1) first.
        /// </summary>
        public void LoadData(bool pWithEmpty)
        {
            // Ties on lst_index fall back to _auto_id, so entries with the same index keep their
            // insertion order.
            CommandInfo _CI = new CommandInfo("select _auto_id, lst_name from Listings where lst_type = @0 order by lst_index, _auto_id", CommandType.Query, false);
            _CI.AddParameter("@0", DbType.Int32, (int)Type);
            Common.DBController.Execute(_CI);
            DataTable _DT = _CI.ResultDataTable;
            if (pWithEmpty)
            {
                DataRow _Empty = _DT.NewRow();
                _Empty["_auto_id"] = -1L;
                _Empty["lst_name"] = "";
                _DT.Rows.InsertAt(_Empty, 0);
            }
            aList.DisplayMember = "lst_name";
            aList.ValueMember = "_auto_id";
            aList.DataSource = _DT;
            // Leaves nothing selected after every load; callers pick an entry with SetValue.
            aList.SelectedIndex = -1;
        }

        public void SetValue(long pAutoID)
        {
            // Clearing first means an id that is not in the list leaves nothing selected instead
            // of the previous entry.
            aList.SelectedIndex = -1;
            if (pAutoID != -1) aList.SelectedValue = pAutoID;
        }

        public long GetValue(long pDefault)
        {
            // Returns pDefault when nothing is selected.
            return aList.SelectedValue == null ? pDefault : Convert.ToInt64(aList.SelectedValue);
        }

        public void SetCommandVisible(bool pVisible)
        {
            aAdd.Visible = aEdit.Visible = aDelete.Visible = pVisible;
        }

        private void aAdd_Click(object sender, EventArgs e)
        {
            string _Name = InputName("新增" + Caption, "");
            if (string.IsNullOrEmpty(_Name)) return;
            // The item count is used as the new lst_index so the entry sorts last; the name is
            // stored both as the name and as the other name, as the rename does.
            long _AutoID = Master.DB.Helper.AddListing(_Name, _Name, aList.Items.Count, (int)Type);
            LoadData(false);
            SetValue(_AutoID);
        }

        private void aEdit_Click(object sender, EventArgs e)
        {
            // -1 means nothing is selected, so there is nothing to rename.
            long _AutoID = GetValue(-1);
            if (_AutoID == -1) return;
            string _Name = InputName("更改" + Caption, aList.Text);
            if (string.IsNullOrEmpty(_Name)) return;
            CommandInfo _CI = new CommandInfo("update [Listings] set lst_name = @1, lst_othername = @1 where _auto_id = @0", CommandType.Text, false);
            _CI.AddParameter("@0", DbType.Int64, _AutoID);
            _CI.AddParameter("@1", DbType.String, _Name);
            Common.DBController.Execute(_CI);
            LoadData(false);
            SetValue(_AutoID);
        }

        private void aDelete_Click(object sender, EventArgs e)
        {
            long _AutoID = GetValue(-1);
            if (_AutoID == -1) return;
            // Works on a copy, so inserting CheckSql does not change CheckSqlList; a null list
            // counts as empty.
            List<string> _Checks = new List<string>(CheckSqlList ?? new List<string>());
            if (!string.IsNullOrEmpty(CheckSql)) _Checks.Insert(0, CheckSql);
            foreach (string _Check in _Checks)
            {
                // For id 42, "... where doe_sick_auto_id = {0}" becomes "... = 42"; a null result
                // blocks the deletion in the same way as a row found.
                DataTable _DT = Common.DBController.Fill(string.Format(_Check, _AutoID));
                if (_DT == null || _DT.Rows.Count > 0)
                {
                    Common.ShowMessage("「" + aList.Text + "」已被使用，不能刪除！", SeasonWorkshopCore.General.Message.MessageType.Hint);
                    return;
                }
            }
            // Any answer other than OK leaves the entry in place.
            if (Common.ShowMessage("是否刪除「" + aList.Text + "」？", SeasonWorkshopCore.General.Message.MessageType.Question) != DialogResult.OK) return;
            CommandInfo _Delete = new CommandInfo("delete from [Listings] where _auto_id = @0", CommandType.Text, false);
            _Delete.AddParameter("@0", DbType.Int64, _AutoID);
            Common.DBController.Execute(_Delete);
            LoadData(false);
        }

        /// <summary>
        /// Asks for a name; empty when cancelled.
        /// </summary>
        private string InputName(string pTitle, string pName)
        {
            using (Form _Form = new Form { Text = pTitle, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(320, 90), Font = Font })
            {
                TextBox _Name = new TextBox { Name = "aName", Text = pName, Location = new Point(10, 10), Width = 300 };
                Button _OK = new Button { Text = "確定", DialogResult = DialogResult.OK, Location = new Point(130, 48), Size = new Size(85, 32) };
                Button _Cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(225, 48), Size = new Size(85, 32) };
                _Form.Controls.AddRange(new Control[] { _Name, _OK, _Cancel });
                _Form.AcceptButton = _OK;
                _Form.CancelButton = _Cancel;
                // The name is trimmed, so a name made only of spaces comes back empty, which the
                // callers treat like Cancel.
                return _Form.ShowDialog(FindForm()) == DialogResult.OK ? _Name.Text.Trim() : "";
            }
        }

        #region 自動產生的程式碼

        private ComboBox aList;
        private Button aAdd;
        private Button aEdit;
        private Button aDelete;

        private void InitializeComponent()
        {
            this.aList = new ComboBox();
            this.aAdd = new Button();
            this.aEdit = new Button();
            this.aDelete = new Button();
            this.SuspendLayout();
            this.aList.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.aList.DropDownStyle = ComboBoxStyle.DropDownList;
            this.aList.Location = new Point(3, 5);
            this.aList.Name = "aList";
            this.aList.Size = new Size(210, 28);
            this.aList.TabIndex = 0;
            this.aAdd.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.aAdd.Location = new Point(218, 3);
            this.aAdd.Name = "aAdd";
            this.aAdd.Size = new Size(52, 34);
            this.aAdd.TabStop = false;
            this.aAdd.Text = "加入";
            this.aAdd.Click += new EventHandler(this.aAdd_Click);
            this.aEdit.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.aEdit.Location = new Point(272, 3);
            this.aEdit.Name = "aEdit";
            this.aEdit.Size = new Size(52, 34);
            this.aEdit.TabStop = false;
            this.aEdit.Text = "更改";
            this.aEdit.Click += new EventHandler(this.aEdit_Click);
            this.aDelete.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.aDelete.Location = new Point(326, 3);
            this.aDelete.Name = "aDelete";
            this.aDelete.Size = new Size(52, 34);
            this.aDelete.TabStop = false;
            this.aDelete.Text = "刪除";
            this.aDelete.Click += new EventHandler(this.aDelete_Click);
            this.Controls.AddRange(new Control[] { this.aList, this.aAdd, this.aEdit, this.aDelete });
            this.Name = "ListingCommand";
            this.Size = new Size(382, 42);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
