/*
 * Wraps a read-only DataGridView over a DataView that the owner supplies. ReloadData only raises
 * ReloadDataRequest; the owner's handler loads the rows and passes them in through SetDataTable.
 * Columns are set up between StartAddColumn and EndAddColumn, and since AutoGenerateColumns is
 * off, only the added columns show. A double click on a data row, or Enter while a row is current,
 * raises DataRowClicked, and the handler reads that row with GetDataRow.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace memdb.controls
{
    /// <summary>
    /// A read-only listing of a DataView. Its owner loads the rows in ReloadDataRequest, so every
    /// ReloadData runs the owner's query again; a double click or Enter on a row raises
    /// DataRowClicked.
    /// </summary>
    public class grid : UserControl
    {
        private readonly DataGridView aGrid;
        private DataView _DataView = null;

        public event EventHandler ReloadDataRequest;
        public event EventHandler DataRowClicked;

        public grid()
        {
            aGrid = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoGenerateColumns = false,
                MultiSelect = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect
            };
            aGrid.CellDoubleClick += (sender, e) =>
            {
                // RowIndex is -1 when the column header is double-clicked, so that click does not
                // count as choosing a row.
                if (e.RowIndex >= 0 && DataRowClicked != null) DataRowClicked(this, EventArgs.Empty);
            };
            aGrid.KeyDown += (sender, e) =>
            {
                // Fires only when a row is current, so a DataRowClicked handler reached through
                // Enter gets a row from GetDataRow.
                if (e.KeyCode == Keys.Enter && GetDataRow() != null && DataRowClicked != null)
                {
                    e.Handled = true;
                    DataRowClicked(this, EventArgs.Empty);
                }
            };
            Controls.Add(aGrid);
        }

        public void ReloadData()
        {
            if (ReloadDataRequest != null) ReloadDataRequest(this, EventArgs.Empty);
        }

        public void SetDataTable(DataView pDataView)
        {
            _DataView = pDataView;
            aGrid.DataSource = pDataView;
        }

        public DataView GetDataView()
        {
            return _DataView;
        }

        /// <summary>
        /// The current row, or null.
        /// </summary>
        public DataRow GetDataRow()
        {
            // CurrentRow is null on an empty grid. DataBoundItem is not a DataRowView when the
            // source is not a DataView, and either case gives null.
            DataRowView _Row = aGrid.CurrentRow == null ? null : aGrid.CurrentRow.DataBoundItem as DataRowView;
            return _Row == null ? null : _Row.Row;
        }

        public void StartAddColumn()
        {
            aGrid.Columns.Clear();
        }

        /// <summary>
        /// A width of -1 fills the room left; pFormat is the cell format, such as "n2".
        /// </summary>
        public void AddColumn(string pCaption, string pField, int pWidth, Type pType, DataGridViewContentAlignment pAlignment, string pFormat = "")
        {
            DataGridViewTextBoxColumn _Column = new DataGridViewTextBoxColumn { HeaderText = pCaption, DataPropertyName = pField, Name = pField };
            if (pType != null) _Column.ValueType = pType;
            // A Fill column takes the room left after the fixed-width columns; for example, widths
            // 100 and -1 in a grid about 500 wide give the second column roughly 400.
            if (pWidth < 0) _Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            else _Column.Width = pWidth;
            _Column.DefaultCellStyle.Alignment = pAlignment;
            _Column.DefaultCellStyle.Format = pFormat;
            aGrid.Columns.Add(_Column);
        }

        public void EndAddColumn()
        {
            // Setting the source to null first forces the grid to bind again, so the columns added
            // since StartAddColumn take up the view's data. Assigning the same view again on its
            // own would not rebind.
            aGrid.DataSource = null;
            aGrid.DataSource = _DataView;
        }
    }
}
