/*
 * Edits a flat's recurring-charge rules in a grid bound to a DataView that the caller hands to
 * SetDataSource and reads back through GetDataSource and DeletedList. Adding, editing and removing
 * rules changes only that view's DataTable; the only database access here is loading the Account
 * lookup. The account and day columns store numbers but show names, and the 暫停 column stores a
 * number but shows a tick. ComboCell, CheckCell and the CellFormatting handler convert between the
 * two in each direction. SetDataSource must run before the add button does anything, because
 * AddRule needs _View.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace rental.Master
{
    /// <summary>
    /// A flat's recurring charges (FlatRules), edited in place: account, name, amount, day of the
    /// month (-1 the last day), interval, repeat and 暫停 (flr_enabled 0). Rules are added and
    /// removed in memory; the ids of removed stored rules wait in DeletedList for the save.
    /// </summary>
    public class RulesGridControl : UserControl
    {
        private DataGridView aGrid;
        private DataGridViewComboBoxColumn aAccount;
        private FlowLayoutPanel aButtonPanel;
        private DataView _View = null;

        /// <summary>
        /// DeleteRule adds to this list and SetDataSource clears it. Only rows that already had an
        /// _auto_id are listed, so a row added and then removed before saving leaves no trace.
        /// </summary>
        public List<long> DeletedList { get; } = new List<long>();

        public RulesGridControl()
        {
            aGrid = new DataGridView { Name = "aGrid", Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
            // This column gets no DataSource here. SetDataSource sets it each time it is called.
            aAccount = new DataGridViewComboBoxColumn { CellTemplate = new ComboCell(), HeaderText = "項目", DataPropertyName = "flr_acc_auto_id", Name = "flr_acc_auto_id", Width = 150, ValueMember = "_auto_id", DisplayMember = "acc_name" };
            aGrid.Columns.Add(aAccount);
            AddTextColumn("名稱", "flr_name", 150, "");
            AddTextColumn("金額", "flr_amount", 90, "n2");
            DataTable _Days = new DataTable();
            _Days.Columns.Add("day", typeof(int));
            _Days.Columns.Add("day_display", typeof(string));
            _Days.Rows.Add(-1, "最後一日");
            // The day list starts with -1, shown as 最後一日, followed by 1 to 31. These values are
            // stored in flr_day.
            for (int i = 1; i <= 31; i++) _Days.Rows.Add(i, i.ToString());
            aGrid.Columns.Add(new DataGridViewComboBoxColumn { CellTemplate = new ComboCell(), HeaderText = "日", DataPropertyName = "flr_day", Name = "flr_day", Width = 90, DataSource = _Days, ValueMember = "day", DisplayMember = "day_display" });
            AddTextColumn("間隔(月)", "flr_interval", 70, "");
            AddTextColumn("重複", "flr_repeat", 60, "");
            // The values are inverted: ticking 暫停 stores flr_enabled 0, and clearing it stores 1.
            // CheckCell applies this mapping in both directions.
            aGrid.Columns.Add(new DataGridViewCheckBoxColumn { CellTemplate = new CheckCell(), HeaderText = "暫停", DataPropertyName = "flr_enabled", Name = "flr_enabled", Width = 50, TrueValue = 0, FalseValue = 1 });
            // totalcount is only shown and never edited, so the caller's table must supply it.
            AddTextColumn("已產生", "totalcount", 60, "").ReadOnly = true;
            // The combo cells show the name of their value (Mono's cells would show the value).
            aGrid.CellFormatting += (sender, e) =>
            {
                DataGridViewComboBoxColumn _Column = aGrid.Columns[e.ColumnIndex] as DataGridViewComboBoxColumn;
                DataTable _Items = _Column == null ? null : _Column.DataSource as DataTable;
                // Columns that are not combos, and empty values, leave formatting to the grid.
                if (_Items == null || e.Value == null || e.Value == DBNull.Value) return;
                // Both sides go through Convert.ToInt64 because a boxed int and a boxed long never
                // compare equal. This way an int day and a long account id both match.
                DataRow _Item = _Items.Rows.Cast<DataRow>().FirstOrDefault(_Row => Convert.ToInt64(_Row[_Column.ValueMember]) == Convert.ToInt64(e.Value));
                // A value with no item, such as an account id missing from Account, is shown as
                // the raw number. For example, flr_day -1 shows 最後一日.
                if (_Item == null) return;
                e.Value = _Item[_Column.DisplayMember];
                e.FormattingApplied = true;
            };

            // The button panel is added after the grid, so it docks to the right first and the
            // grid fills what is left.
            aButtonPanel = new FlowLayoutPanel { Dock = DockStyle.Right, FlowDirection = FlowDirection.TopDown, Width = 90 };
            Button _Add = new Button { Name = "aAdd", Text = "加入", Size = new System.Drawing.Size(80, 32) };
            _Add.Click += (sender, e) => AddRule();
            Button _Delete = new Button { Name = "aDelete", Text = "刪除", Size = new System.Drawing.Size(80, 32) };
            _Delete.Click += (sender, e) => DeleteRule();
            aButtonPanel.Controls.Add(_Add);
            aButtonPanel.Controls.Add(_Delete);
            Controls.Add(aGrid);
            Controls.Add(aButtonPanel);
        }

        /// <summary>
        /// A combo cell that saves the value of the chosen name (Mono's cells would parse the name itself).
        /// </summary>
        private class ComboCell : DataGridViewComboBoxCell
        {
            public override object ParseFormattedValue(object pFormattedValue, DataGridViewCellStyle pCellStyle, System.ComponentModel.TypeConverter pFormattedValueTypeConverter, System.ComponentModel.TypeConverter pValueTypeConverter)
            {
                DataGridViewComboBoxColumn _Column = (DataGridViewComboBoxColumn)OwningColumn;
                DataTable _Items = _Column.DataSource as DataTable;
                // The match is made on display text, so two items with the same name resolve to
                // the first one. For example, choosing 最後一日 stores -1.
                DataRow _Item = _Items == null ? null : _Items.Rows.Cast<DataRow>().FirstOrDefault(_Row => _Row[_Column.DisplayMember].ToString() == Convert.ToString(pFormattedValue));
                // If no item has that text, the base cell parses the value.
                return _Item != null ? _Item[_Column.ValueMember] : base.ParseFormattedValue(pFormattedValue, pCellStyle, pFormattedValueTypeConverter, pValueTypeConverter);
            }

            public override void InitializeEditingControl(int pRowIndex, object pInitialFormattedValue, DataGridViewCellStyle pCellStyle)
            {
                // The base setup runs first; the selected index set below then overrides its
                // choice.
                base.InitializeEditingControl(pRowIndex, pInitialFormattedValue, pCellStyle);
                DataGridViewComboBoxColumn _Column = (DataGridViewComboBoxColumn)OwningColumn;
                DataTable _Items = _Column.DataSource as DataTable;
                object _Value = GetValue(pRowIndex);
                // An empty cell, such as the account of a newly added rule, keeps the base
                // selection.
                if (_Items == null || _Value == null || _Value == DBNull.Value) return;
                // The list opens on the cell's value (Mono's would open on the first item).
                DataRow _Item = _Items.Rows.Cast<DataRow>().FirstOrDefault(_Row => Convert.ToInt64(_Row[_Column.ValueMember]) == Convert.ToInt64(_Value));
                // The row's position in the table is used as the combo index, so the editing combo
                // must list the table's rows in the same order.
                if (_Item != null) ((ComboBox)DataGridView.EditingControl).SelectedIndex = _Items.Rows.IndexOf(_Item);
            }
        }

        /// <summary>
        /// A check cell that shows and saves flr_enabled through TrueValue (Mono's cells would take the number as it is, and paint a number unchecked).
        /// </summary>
        private class CheckCell : DataGridViewCheckBoxCell
        {
            protected override object GetFormattedValue(object pValue, int pRowIndex, ref DataGridViewCellStyle pCellStyle, System.ComponentModel.TypeConverter pValueTypeConverter, System.ComponentModel.TypeConverter pFormattedValueTypeConverter, DataGridViewDataErrorContexts pContext)
            {
                // A cell is ticked only when the stored number equals TrueValue; null and DBNull
                // show as unticked. So flr_enabled 0 shows ticked and 1 shows unticked.
                return pValue != null && pValue != DBNull.Value && Convert.ToInt32(pValue) == Convert.ToInt32(TrueValue);
            }

            public override object ParseFormattedValue(object pFormattedValue, DataGridViewCellStyle pCellStyle, System.ComponentModel.TypeConverter pFormattedValueTypeConverter, System.ComponentModel.TypeConverter pValueTypeConverter)
            {
                // This reverses GetFormattedValue: a tick stores TrueValue (0) and no tick stores
                // FalseValue (1).
                return Convert.ToBoolean(pFormattedValue) ? TrueValue : FalseValue;
            }

            protected override void Paint(System.Drawing.Graphics pGraphics, System.Drawing.Rectangle pClipBounds, System.Drawing.Rectangle pCellBounds, int pRowIndex, DataGridViewElementStates pCellState, object pValue, object pFormattedValue, string pErrorText, DataGridViewCellStyle pCellStyle, DataGridViewAdvancedBorderStyle pBorderStyle, DataGridViewPaintParts pPaintParts)
            {
                // The base cell paints everything except the content foreground, and the box is
                // drawn below instead.
                base.Paint(pGraphics, pClipBounds, pCellBounds, pRowIndex, pCellState, pValue, pFormattedValue, pErrorText, pCellStyle, pBorderStyle, pPaintParts & ~DataGridViewPaintParts.ContentForeground);
                // While an edit is pending, the uncommitted formatted value is drawn, so a click
                // shows before the value is committed.
                bool _Checked = Convert.ToBoolean(EditingCellValueChanged ? EditingCellFormattedValue : GetFormattedValue(pValue, pRowIndex, ref pCellStyle, null, null, DataGridViewDataErrorContexts.Display));
                // A 13-pixel box is centred in the cell. For a cell 50 wide and 24 high, it sits
                // at X+18, Y+5.
                ControlPaint.DrawCheckBox(pGraphics, pCellBounds.X + (pCellBounds.Width - 13) / 2, pCellBounds.Y + (pCellBounds.Height - 13) / 2, 13, 13, _Checked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
            }
        }

        private DataGridViewTextBoxColumn AddTextColumn(string pCaption, string pField, int pWidth, string pFormat)
        {
            DataGridViewTextBoxColumn _Column = new DataGridViewTextBoxColumn { HeaderText = pCaption, DataPropertyName = pField, Name = pField, Width = pWidth };
            _Column.DefaultCellStyle.Format = pFormat;
            aGrid.Columns.Add(_Column);
            // The column is returned so the caller can adjust it, as the totalcount column does
            // with ReadOnly.
            return _Column;
        }

        public void SetDataSource(DataView pView)
        {
            // The account list is queried again on every call.
            aAccount.DataSource = Common.DBController.Fill("select _auto_id, acc_name from Account order by acc_name");
            DataTable _Table = pView.Table;
            // These defaults fill rows from AddRule: amount 0, day 1, interval 1, repeat 0 and
            // flr_enabled 1 (not paused). If any named column is missing, Columns[...] returns
            // null and the assignment throws.
            _Table.Columns["flr_amount"].DefaultValue = 0m;
            _Table.Columns["flr_day"].DefaultValue = 1;
            _Table.Columns["flr_interval"].DefaultValue = 1;
            _Table.Columns["flr_repeat"].DefaultValue = 0;
            _Table.Columns["flr_enabled"].DefaultValue = 1;
            _View = pView;
            // A new data source drops any deletions still pending.
            DeletedList.Clear();
            aGrid.DataSource = pView;
        }

        public DataView GetDataSource()
        {
            return _View;
        }

        private void AddRule()
        {
            // The row is added to the table, not the view, and takes the column defaults. Its
            // _auto_id stays null, which marks it as new.
            if (_View != null) _View.Table.Rows.Add(_View.Table.NewRow());
        }

        private void DeleteRule()
        {
            DataRow _Row = aGrid.GetDataRow();
            if (_Row == null) return;
            // The id is recorded only for a row that was stored before.
            if (!_Row.IsNull("_auto_id")) DeletedList.Add(Convert.ToInt64(_Row["_auto_id"]));
            // Rows.Remove takes the row out of the table instead of marking it Deleted, so the
            // table keeps no record of the removal; DeletedList is the only record.
            _View.Table.Rows.Remove(_Row);
        }
    }
}
