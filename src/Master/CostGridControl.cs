/*
 * Read-only grid bound to a DataView passed in through SetDataSource. The view is kept so that
 * GetDataSource returns that same object. DeletedList is emptied every time a new source is set,
 * and nothing in this control adds to it.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace rental.Master
{
    /// <summary>
    /// A flat's maintenance costs, read only; a cost of an earlier record of the same unit is
    /// marked "*".
    /// </summary>
    public class CostGridControl : UserControl
    {
        private DataGridView aGrid;
        private DataView _View = null;

        public List<long> DeletedList { get; } = new List<long>();

        public CostGridControl()
        {
            // AutoGenerateColumns is off, so only the columns added by AddColumn appear and any
            // other view columns stay hidden.
            aGrid = new DataGridView { Name = "aGrid", Dock = DockStyle.Fill, ReadOnly = true, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            AddColumn("日期", "exp_date", 100, "yyyy/MM/dd");
            AddColumn("項目", "acc_name", 150, "");
            AddColumn("物業號", "flat_code", 100, "");
            AddColumn("金額", "exp_amount", 100, "n2");
            AddColumn("備註", "exp_remark", 200, "");
            AddColumn("舊記錄", "is_history_result", 60, "");
            Controls.Add(aGrid);
        }

        /// <summary>
        /// The column Name equals the bound field, so a column can be found by field name. "n2"
        /// shows two decimals with group separators, "yyyy/MM/dd" formats dates, and an empty
        /// format leaves the value as it is.
        /// </summary>
        private void AddColumn(string pCaption, string pField, int pWidth, string pFormat)
        {
            DataGridViewTextBoxColumn _Column = new DataGridViewTextBoxColumn { HeaderText = pCaption, DataPropertyName = pField, Name = pField, Width = pWidth };
            _Column.DefaultCellStyle.Format = pFormat;
            aGrid.Columns.Add(_Column);
        }

        public void SetDataSource(DataView pView)
        {
            _View = pView;
            DeletedList.Clear();
            aGrid.DataSource = pView;
        }

        public DataView GetDataSource()
        {
            return _View;
        }
    }
}
