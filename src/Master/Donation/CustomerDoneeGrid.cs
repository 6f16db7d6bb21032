/*
 * Hosts an editable DevExpress grid for the donee rows of one customer, each row picking its
 * subject, period, cancer type and hospital from Listings lookups. Init builds the columns and
 * editors, LoadData fills the grid for a customer id, and SaveData writes it back: first the
 * deletes gathered in DeleteList, then an insert or update for every remaining row. DeleteList is
 * shared by the delete button, LoadData (which clears it) and SaveData (which reads it). SaveData
 * needs LoadData to have set the grid's DataView first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using SeasonWorkshopCore.Database;
using memdb;

namespace rental.Master.Donation
{
    /// <summary>
    /// Embeds a grid control. All data lives in the DataTable behind the grid's DataView, not in
    /// fields.
    /// </summary>
    public class CustomerDoneeGrid : UserControl
    {
        DevExpress.XtraGrid.GridControl _GridControl;
        DevExpress.XtraGrid.Views.Grid.GridView _GridView;
        /// <summary>
        /// Ids of rows the user removed with the delete button, kept until SaveData turns them into
        /// DELETE statements. The button handler skips duplicates.
        /// </summary>
        public List<long> DeleteList = new List<long>();
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first so that this.Font is already set when it is passed to
        /// GetNewGridControl.
        /// </summary>
        public CustomerDoneeGrid()
        {
            InitializeComponent();
            _GridControl = Common.GetNewGridControl(this.Font, false);
            _GridView = _GridControl.MainView as DevExpress.XtraGrid.Views.Grid.GridView;
            this.Controls.Add(_GridControl);
            _GridControl.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Clearing DeleteList first keeps deletions queued against an earlier customer from being
        /// applied on the next save. The query adds each lookup's lst_name through left joins, so
        /// rows with an id that has no match still load.
        /// </summary>
        public void LoadData(long pCustomerAutoID)
        {
            DeleteList.Clear();
            string _SQL = string.Format(@"select Donee.* 
                                            , Sick.lst_name as doe_sick
                                            , Period.lst_name as doe_period
                                            , Cancer.lst_name as doe_cancer
                                            , Hospital.lst_name as doe_hospital
                                            from Donee 
                                            left join Listings Sick on Sick._auto_id = Donee.doe_sick_auto_id
                                            left join Listings Period on Period._auto_id = Donee.doe_period_auto_id
                                            left join Listings Cancer on Cancer._auto_id = Donee.doe_can_auto_id
                                            left join Listings Hospital on Hospital._auto_id = Donee.doe_hos_auto_id

                                            where Donee.doe_cus_auto_id = {0}
                                            order by Donee.doe_index", pCustomerAutoID);
            DataTable _Result = Common.DBController.Fill(_SQL);
            // New rows added through the grid's new-item row pick up these defaults. An _auto_id
            // of -1 is what SaveData later reads as "not yet in the database", and -1 in a lookup
            // id means "nothing chosen".
            _Result.Columns["_auto_id"].DefaultValue = -1;
            // Only the date part of the server's current time is kept, so a new row starts with
            // today's date at midnight.
            _Result.Columns["doe_startdate"].DefaultValue = Common.DBController.GetSystemDateTime().Date;
            _Result.Columns["doe_sick_auto_id"].DefaultValue = -1;
            _Result.Columns["doe_period_auto_id"].DefaultValue = -1;
            _Result.Columns["doe_can_auto_id"].DefaultValue = -1;
            _Result.Columns["doe_hos_auto_id"].DefaultValue = -1;
            _GridControl.DataSource = new DataView(_Result);

        }

        /// <summary>
        /// Returns the result of the last statement it executed, so earlier results are
        /// overwritten. With no deletes and no rows it returns false.
        /// </summary>
        public bool SaveData(long pCustomerAutoID)
        {
            // Commits any edit still pending in the focused row to its DataRow, so the loop below
            // sees it.
            _GridView.UpdateCurrentRow();
            bool _Result = false;
            string _SQL = "";
            string _InsertString = "";
            string _UpdateString = "";
            DateTime _SysDate = Common.DBController.GetSystemDateTime();

            //delete List
            DeleteList.ForEach(_ID =>
            {
                // Each queued id is formatted into its own DELETE statement, run before any insert
                // or update.
                _Result = Common.DBController.ExecuteQuery(string.Format(@"delete from Donee where _auto_id = {0}", _ID));
            });

            //Insert
            _InsertString = @"INSERT INTO [Donee]
                               ([doe_code]
                               ,[doe_name1]
                               ,[doe_name2]
                               ,[doe_sick_auto_id]
                               ,[doe_startdate]
                               ,[doe_cancer_type]
                               ,[doe_hospital]
                               ,[doe_period_auto_id]
                               ,[doe_isfriend]
                               ,[doe_decease]
                               ,[doe_remark]
                                ,[doe_enabled]
                                ,[doe_type_auto_id]
                                ,[doe_cus_auto_id]
                                ,[doe_hos_auto_id]
                                ,[doe_can_auto_id]
                                ,[doe_index])
                         VALUES
                               (@1
                               ,@2
                               ,@3
                               ,@4
                               ,@5
                               ,@6
                               ,@7
                               ,@8
                               ,@9
                               ,@10
                               ,@11
                                ,@12
                                ,@13
                                ,@14
                                ,@15
                                ,@16
                                ,@17)";

            _UpdateString = @"update [Donee]
                            set [doe_code] = @1
                            ,[doe_name1] = @2
                            ,[doe_name2] = @3
                            ,[doe_sick_auto_id] = @4
                            ,[doe_startdate] = @5
                            ,[doe_cancer_type] = @6
                            ,[doe_hospital] = @7
                            ,[doe_period_auto_id] = @8
                            ,[doe_isfriend] = @9
                            ,[doe_decease] = @10
                            ,[doe_remark] = @11
                            ,[doe_enabled] = @12
                            ,[doe_type_auto_id] = @13
                            ,[doe_cus_auto_id] = @14
                            ,[doe_hos_auto_id] = @15
                            ,[doe_can_auto_id] = @16
                            ,[doe_index] = @17

                            where _auto_id = @0
                            ";


            // Rows removed with the delete button were taken out of the table with Rows.Remove, so
            // they do not appear in this loop.
            DataTable _Table = (_GridControl.DataSource as DataView).Table;
            // Gives rows their position in current table order, starting at 1. For three remaining
            // rows, doe_index is written as 1, 2 and 3 whether they are inserted or updated.
            int _Index = 1;
            foreach (DataRow _Row in _Table.Rows)
            {
                // Rows without a value fall back to -1. Any id above zero picks the UPDATE text,
                // while the default -1 picks INSERT.
                long _AutoID = Convert.ToInt64(_Row.GetValue("_auto_id", -1));
                if (_AutoID > 0)
                    _SQL = _UpdateString;
                else
                    _SQL = _InsertString;


                // The third argument is true exactly when the row is going to be inserted.
                CommandInfo _CommandInfo = new CommandInfo(_SQL, SeasonWorkshopCore.Database.CommandType.Text, _AutoID <= 0);
                // @0 is added for both statements but only the UPDATE text refers to it.
                _CommandInfo.AddParameter("@0", DbType.Int64, _AutoID);
                // Only the lookup ids, start date, remark, customer id and position come from the
                // row or the arguments. The other columns are written with fixed values on both
                // insert and update.
                _CommandInfo.AddParameter("@1", DbType.String, "");
                _CommandInfo.AddParameter("@2", DbType.String, "");
                _CommandInfo.AddParameter("@3", DbType.String, "");
                _CommandInfo.AddParameter("@4", DbType.Int64, Convert.ToInt64(_Row.GetValue("doe_sick_auto_id", -1)));
                // An emptied date cell is written as DBNull rather than converted.
                if ((_Row.IsNull("doe_startdate") == false))
                    _CommandInfo.AddParameter("@5", DbType.DateTime, Convert.ToDateTime(_Row["doe_startdate"]));
                else
                    _CommandInfo.AddParameter("@5", DbType.DateTime, DBNull.Value);
                _CommandInfo.AddParameter("@6", DbType.String, "");
                _CommandInfo.AddParameter("@7", DbType.String, "");
                _CommandInfo.AddParameter("@8", DbType.Int64, Convert.ToInt64(_Row.GetValue("doe_period_auto_id", -1)));
                _CommandInfo.AddParameter("@9", DbType.String, 0);
                _CommandInfo.AddParameter("@10", DbType.Int32, 0);
                _CommandInfo.AddParameter("@11", DbType.String, _Row.GetValue("doe_remark", "").ToString());
                _CommandInfo.AddParameter("@12", DbType.Int32, 1);
                _CommandInfo.AddParameter("@13", DbType.Int64, -1);
                _CommandInfo.AddParameter("@14", DbType.Int64, pCustomerAutoID);
                _CommandInfo.AddParameter("@15", DbType.Int64, Convert.ToInt64(_Row.GetValue("doe_hos_auto_id", -1)));
                _CommandInfo.AddParameter("@16", DbType.Int64, Convert.ToInt64(_Row.GetValue("doe_can_auto_id", -1)));
                _CommandInfo.AddParameter("@17", DbType.Int32, _Index++);

                _Result = Common.DBController.Execute(_CommandInfo);
            }

            return _Result;
        }

        /// <summary>
        /// Must run before the grid is used for editing, since the delete button and lookup editors
        /// are attached here. Columns are bound by field name, so they match the names LoadData's
        /// query returns.
        /// </summary>
        public void Init()
        {
            _GridView.OptionsBehavior.Editable = true;
            _GridView.OptionsBehavior.AllowAddRows = DefaultBoolean.True;
            _GridView.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
            _GridView.BeginInit();
            Common.AddNewColumn(_GridView, "發病日期", "doe_startdate", 120, DevExpress.Utils.FormatType.DateTime, "yyyy/MM/dd", HorzAlignment.Center, false, false);
            Common.AddNewColumn(_GridView, "科目", "doe_sick_auto_id", 120, DevExpress.Utils.FormatType.None, "", HorzAlignment.Near, false, false);
            Common.AddNewColumn(_GridView, "就診期數", "doe_period_auto_id", 120, DevExpress.Utils.FormatType.None, "", HorzAlignment.Near, false, false);
            Common.AddNewColumn(_GridView, "癌症種類", "doe_can_auto_id", 120, DevExpress.Utils.FormatType.None, "", HorzAlignment.Near, false, false);
            Common.AddNewColumn(_GridView, "覆診醫院", "doe_hos_auto_id", 120, DevExpress.Utils.FormatType.None, "", HorzAlignment.Near, false, false);
            Common.AddNewColumn(_GridView, "備註", "doe_remark", 300, DevExpress.Utils.FormatType.None, "", HorzAlignment.Near, false, false);
            // "delete" is not a column of the query, so this column only carries the button editor
            // below.
            Common.AddNewColumn(_GridView, " ", "delete", 80, DevExpress.Utils.FormatType.None, "", HorzAlignment.Near, false, false);
            // Each lookup editor stores the Listings _auto_id in the cell and shows the matching
            // lst_name.
            _GridView.Columns["doe_sick_auto_id"].ColumnEdit = GetComboBox(ListingType.SickType);
            _GridView.Columns["doe_period_auto_id"].ColumnEdit = GetComboBox(ListingType.SickPeriod);
            _GridView.Columns["doe_hos_auto_id"].ColumnEdit = GetComboBox(ListingType.Hospital);
            _GridView.Columns["doe_can_auto_id"].ColumnEdit = GetComboBox(ListingType.CancerType);
            RepositoryItemDateEdit _StartDate = new RepositoryItemDateEdit();
            _StartDate.DisplayFormat.FormatString = "yyyy/MM/dd";
            _StartDate.Mask.EditMask = "yyyy/MM/dd";
            _StartDate.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.DateTime;
            _GridView.Columns["doe_startdate"].ColumnEdit = _StartDate;

            //Column delete
            RepositoryItemButtonEdit _Delete = new RepositoryItemButtonEdit();
            _Delete.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            _Delete.Buttons[0].Caption = "刪除";
            _Delete.Buttons[0].ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            _Delete.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
            // Acts on the focused row, which is the row whose button was pressed, since clicking a
            // cell focuses it.
            _Delete.ButtonClick += (object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e) =>
            {
                DataRow _SelectRow = _GridView.GetDataRow(_GridView.FocusedRowHandle);
                if (_SelectRow != null)
                {
                    // The row is removed only when ShowMessage returns OK.
                    if (Common.ShowMessage("是否確定刪除？", SeasonWorkshopCore.General.Message.MessageType.YesNo) == DialogResult.OK)
                    {
                        long _AutoID = Convert.ToInt64(_SelectRow["_auto_id"]);
                        if (!DeleteList.Contains(_AutoID))
                            DeleteList.Add(_AutoID);
                        // Removing the row drops it from the table right away, while the queued id
                        // keeps the database delete for SaveData.
                        _SelectRow.Table.Rows.Remove(_SelectRow);
                    }
                }
            };
            _GridView.Columns["delete"].ColumnEdit = _Delete;
            _GridView.EndInit();
            // Pushes each edited cell into its DataRow as soon as the value changes.
            _GridView.CellValueChanged += (object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e) =>
            {
                _GridView.UpdateCurrentRow();
            };
        }

        /// <summary>
        /// Runs one Listings query per call, filtered by the enum's integer value and sorted by
        /// lst_index and then name, so Init issues four queries.
        /// </summary>
        public RepositoryItemGridLookUpEdit GetComboBox(ListingType pType)
        {
            RepositoryItemGridLookUpEdit _Result = new RepositoryItemGridLookUpEdit();
            _Result.DisplayMember = "lst_name";
            _Result.ValueMember = "_auto_id";
            // A single space makes an empty or unmatched value show as a blank cell.
            _Result.NullText = " ";
            // A width of -1 is passed for the single name column, and headers and the row
            // indicator are hidden, so the dropdown shows only a plain list of names.
            Common.AddNewColumn(_Result.View, "名稱", "lst_name", -1, DevExpress.Utils.FormatType.None, "", HorzAlignment.Near, false, false);
            _Result.View.OptionsView.ShowColumnHeaders = false;
            _Result.View.OptionsView.ShowIndicator = false;

            DataTable _ComboBoxData = Common.DBController.Fill(string.Format(@"select Listings.* from Listings where lst_type = {0} order by lst_index, lst_name", (int)pType));
            _Result.DataSource = new DataView(_ComboBoxData);

            // Applies the control's font to the dropdown view and each editor state.
            Common.SetApperance(_Result.View, this.Font);
            Common.SetApperance(_Result.Appearance, this.Font);
            Common.SetApperance(_Result.AppearanceDropDown, this.Font);
            Common.SetApperance(_Result.AppearanceFocused, this.Font);
            Common.SetApperance(_Result.AppearanceReadOnly, this.Font);

            return _Result;
        }

        /// <summary>
        /// Lets a containing form attach further settings or events to the same view this control
        /// edits.
        /// </summary>
        public DevExpress.XtraGrid.Views.Grid.GridView GetMainGridView()
        {
            return _GridView;
        }

        /// <summary>
        /// components is never assigned in the code shown here, so the null check leaves only the
        /// base disposal running.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The font set here is the one the constructor and GetComboBox pass on to the grid and
        /// lookups.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Microsoft JhengHei UI", 12F);
            this.Margin = new Padding(5, 5, 5, 5);
            this.Name = "CustomerDonee";
            this.Size = new System.Drawing.Size(457, 158);
            this.ResumeLayout(false);
        }
    }
}
