/*
 * Shows the rental contracts of one car, joined to their customer, in a read-only grid, and lets
 * the owning form change them only in memory. LoadData fills _Table and binds it to the grid.
 * GetNewRow then AddRow append rows, while GetRow and RefreshGrid serve edits in place. DeleteRow
 * removes rows and records the ids of stored ones in DeletedList, and GetDataSource hands the
 * caller that same table to save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SeasonWorkshopCore.Database;
using CommandType = SeasonWorkshopCore.Database.CommandType;

namespace rental.Master
{
    /// <summary>
    /// A car's rental contracts (FlatCarContract with its customer's columns). Rows are added,
    /// changed and removed in memory; the ids of removed stored rows wait in DeletedList for the
    /// save.
    /// </summary>
    public class FlatCarContractGridControl : UserControl
    {
        private DataGridView aGrid;
        /// <summary>
        /// Null until LoadData runs; GetNewRow returns null before then, and AddRow needs a loaded
        /// table.
        /// </summary>
        private DataTable _Table = null;

        public event EventHandler RowDoubleClicked;
        /// <summary>
        /// Ids come from _auto_id, so rows added since the load, which have none, never enter it;
        /// LoadData empties it.
        /// </summary>
        public List<long> DeletedList { get; } = new List<long>();

        public FlatCarContractGridControl()
        {
            // AutoGenerateColumns is off, so of all the joined columns the query returns, only the
            // seven added below are shown.
            aGrid = new DataGridView { Name = "aGrid", Dock = DockStyle.Fill, ReadOnly = true, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, MultiSelect = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            AddColumn("租客名稱", "cus_name", 160, "");
            AddColumn("開始日期", "fcc_startdate", 100, "yyyy/MM/dd");
            AddColumn("結束日期", "fcc_enddate", 100, "yyyy/MM/dd");
            AddColumn("司機", "fcc_driver", 100, "");
            AddColumn("副司機", "fcc_subdriver1", 100, "");
            AddColumn("副司機", "fcc_subdriver2", 100, "");
            AddColumn("聯絡電話", "cus_tel", 100, "");
            // RowIndex is -1 for a double-click on the header, which is ignored.
            aGrid.CellDoubleClick += (sender, e) =>
            {
                if (e.RowIndex >= 0 && RowDoubleClicked != null) RowDoubleClicked(this, EventArgs.Empty);
            };
            Controls.Add(aGrid);
        }

        private void AddColumn(string pCaption, string pField, int pWidth, string pFormat)
        {
            // Name is set to the field name as well, so a column can be looked up by the field it
            // binds.
            DataGridViewTextBoxColumn _Column = new DataGridViewTextBoxColumn { HeaderText = pCaption, DataPropertyName = pField, Name = pField, Width = pWidth };
            _Column.DefaultCellStyle.Format = pFormat;
            aGrid.Columns.Add(_Column);
        }

        public void LoadData(long pFlatAutoID)
        {
            // The left join keeps contracts whose customer row is missing, with null customer
            // columns. Rows arrive ordered by start date, and rows added later follow them.
            CommandInfo _CI = new CommandInfo(@"select FlatCarContract.*, Customer.cus_name, Customer.cus_othername, Customer.cus_othername2, Customer.cus_tel,
                                                    Customer.cus_fax, Customer.cus_email, Customer.cus_address, Customer.cus_remark
                                                from FlatCarContract
                                                left join Customer on Customer._auto_id = FlatCarContract.fcc_cus_auto_id
                                                where fcc_flat_auto_id = @0 order by fcc_startdate", CommandType.Query, false);
            _CI.AddParameter("@0", DbType.Int64, pFlatAutoID);
            Common.DBController.Execute(_CI);
            _Table = _CI.ResultDataTable;
            // Ids queued from a previous load no longer apply to the new table.
            DeletedList.Clear();
            aGrid.DataSource = _Table;
        }

        public DataRow GetNewRow()
        {
            // The new row has the table's columns but stays outside the table until AddRow.
            return _Table == null ? null : _Table.NewRow();
        }

        public void AddRow(DataRow pRow)
        {
            _Table.Rows.Add(pRow);
        }

        public DataRow GetRow()
        {
            return aGrid.GetDataRow();
        }

        public void RefreshGrid()
        {
            aGrid.Refresh();
        }

        public void DeleteRow()
        {
            DataRow _Row = GetRow();
            if (_Row == null) return;
            if (!_Row.IsNull("_auto_id")) DeletedList.Add(Convert.ToInt64(_Row["_auto_id"]));
            // Rows.Remove drops the row from the table outright instead of marking it deleted, so
            // DeletedList is the only record of the removal.
            _Table.Rows.Remove(_Row);
        }

        public DataTable GetDataSource()
        {
            return _Table;
        }
    }
}
