/*
 * Shows one flat's payments, each joined with its account name, in a read-only grid, with a hidden
 * top panel whose account combo narrows the rows in place. LoadData queries by flat id and keeps
 * the result as a DataView in _View. ApplyFilter sets that view's RowFilter from the combo after
 * each load and on each change of selection. LoadChartOfAccount fills the combo, whose first item
 * -1 means no filter, and FilterVisible shows or hides the panel.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SeasonWorkshopCore.Database;
using CommandType = SeasonWorkshopCore.Database.CommandType;

namespace rental.Master
{
    /// <summary>
    /// A flat's payments (FlatPayment), which may be narrowed to one account.
    /// </summary>
    public class PaymentGridControl : UserControl
    {
        private DataGridView aGrid;
        private Panel aFilterPanel;
        private ComboBox aCOA;
        /// <summary>
        /// Holds the current flat's rows. It stays null until LoadData runs, and ApplyFilter checks
        /// for that, so changes to the combo before any load do nothing.
        /// </summary>
        private DataView _View = null;

        public bool FilterVisible
        {
            get { return aFilterPanel.Visible; }
            set { aFilterPanel.Visible = value; }
        }

        public PaymentGridControl()
        {
            // AutoGenerateColumns is off, so only the six columns added below appear, bound by
            // DataPropertyName, even though the query returns every FlatPayment column.
            aGrid = new DataGridView { Name = "aGrid", Dock = DockStyle.Fill, ReadOnly = true, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            AddColumn("日期", "flp_date", 100, "yyyy/MM/dd");
            AddColumn("會計科目", "coa_name", 150, "");
            AddColumn("本金", "flp_amount", 100, "n2");
            AddColumn("利息", "flp_interest", 100, "n2");
            AddColumn("總額", "flp_total", 100, "n2");
            AddColumn("備註", "flp_remark", 200, "");
            aFilterPanel = new Panel { Dock = DockStyle.Top, Height = 34, Visible = false };
            aFilterPanel.Controls.Add(new Label { Text = "會計科目", Location = new Point(3, 7), AutoSize = true });
            aCOA = new ComboBox { Name = "aCOA", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(90, 3), Width = 250 };
            aCOA.SelectedIndexChanged += (sender, e) => ApplyFilter();
            aFilterPanel.Controls.Add(aCOA);
            Controls.Add(aGrid);
            // The panel is added after the grid, so it docks first and takes the top strip; the
            // Fill grid gets the rest.
            Controls.Add(aFilterPanel);
        }

        private void AddColumn(string pCaption, string pField, int pWidth, string pFormat)
        {
            DataGridViewTextBoxColumn _Column = new DataGridViewTextBoxColumn { HeaderText = pCaption, DataPropertyName = pField, Name = pField, Width = pWidth };
            // These are .NET format strings: "yyyy/MM/dd" for dates, and "n2" for group separators
            // with two decimals, so 1234.5 shows as 1,234.50 in a culture that uses commas.
            _Column.DefaultCellStyle.Format = pFormat;
            aGrid.Columns.Add(_Column);
        }

        /// <summary>
        /// The accounts of the filter, after 全部 (-1).
        /// </summary>
        public void LoadChartOfAccount()
        {
            DataTable _DT = Common.DBController.Fill("select _auto_id, coa_code, coa_name from ChartOfAccount order by coa_code");
            DataRow _All = _DT.NewRow();
            _All["_auto_id"] = -1L;
            _All["coa_name"] = "全部";
            // Inserting at index 0 makes 全部 the combo's first item. Its coa_code is left null.
            _DT.Rows.InsertAt(_All, 0);
            aCOA.DisplayMember = "coa_name";
            // The display and value members are set before DataSource, so the items bind with
            // these members from the start.
            aCOA.ValueMember = "_auto_id";
            aCOA.DataSource = _DT;
        }

        public void LoadData(long pFlatAutoID)
        {
            CommandInfo _CI = new CommandInfo(@"select FlatPayment.*, ChartOfAccount.coa_name from FlatPayment
                                                left join ChartOfAccount on ChartOfAccount._auto_id = FlatPayment.flp_coa_auto_id
                                                where flp_flat_auto_id = @0 order by flp_date", CommandType.Query, false);
            _CI.AddParameter("@0", DbType.Int64, pFlatAutoID);
            Common.DBController.Execute(_CI);
            _View = new DataView(_CI.ResultDataTable);
            // The filter is applied before binding, so the grid shows the narrowed rows at once.
            // An account chosen earlier also stays in effect when a new flat is loaded.
            ApplyFilter();
            aGrid.DataSource = _View;
        }

        private void ApplyFilter()
        {
            if (_View == null) return;
            // SelectedValue is null while the combo has no items and is then read as -1. For
            // example, account 12 gives the filter "flp_coa_auto_id = 12", while -1 gives "",
            // which shows all rows.
            long _COAAutoID = aCOA.SelectedValue == null ? -1 : Convert.ToInt64(aCOA.SelectedValue);
            _View.RowFilter = _COAAutoID > -1 ? "flp_coa_auto_id = " + _COAAutoID : "";
        }
    }
}
