// Stand-in for DevExpress XtraGrid (GridControl, GridView, GridColumn and the column summaries),
// which cannot be had here. A GridControl hosts a WinForms DataGridView bound to its DataSource (a
// DataView); its GridView turns the columns, options and repository editors into DataGridView
// columns, edits the bound DataRows, keeps the focused row and draws the column summaries in a
// footer. The new-item row is a second one-row DataGridView below the rows (Mono's DataGridView
// does not add rows to a DataView soundly); a row begun there is added to the table when it is
// updated (UpdateCurrentRow) or left.
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class GridControl : UserControl
    {
        public const int InvalidRowHandle = int.MinValue;
        public const int NewItemRowHandle = int.MinValue + 1;

        internal readonly DataGridView aGrid;
        internal readonly DataGridView aNewItemGrid;
        internal readonly Panel aFooter;
        private object _DataSource = null;

        public BaseView MainView { get; private set; }

        public GridControl()
        {
            aGrid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AutoGenerateColumns = false,
                MultiSelect = false,
                AllowUserToDeleteRows = false,
                BackgroundColor = SystemColors.Window
            };
            aNewItemGrid = new DataGridView
            {
                Dock = DockStyle.Bottom,
                AutoGenerateColumns = false,
                MultiSelect = false,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ColumnHeadersVisible = false,
                ScrollBars = ScrollBars.None,
                Visible = false,
                BackgroundColor = SystemColors.Window
            };
            aFooter = new Panel { Dock = DockStyle.Bottom, Height = 28, Visible = false };
            Controls.Add(aGrid);
            Controls.Add(aNewItemGrid);
            Controls.Add(aFooter);
            MainView = new GridView(this);
        }

        /// <summary>
        /// A DataView (or a DataTable, shown through its default view).
        /// </summary>
        public object DataSource
        {
            get { return _DataSource; }
            set
            {
                _DataSource = value;
                // Any source other than a DataTable or a DataView reaches the DataGridView as null
                // here, so the grid shows no rows; XtraGrid also binds lists and other IList
                // sources.
                DataView _View = value is DataTable ? ((DataTable)value).DefaultView : value as DataView;
                aGrid.DataSource = _View;
                ((ColumnView)MainView).OnDataSourceChanged(_View);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public object Value { get; private set; }

        public CellValueChangedEventArgs(int pRowHandle, GridColumn pColumn, object pValue)
        {
            RowHandle = pRowHandle;
            Column = pColumn;
            Value = pValue;
        }
    }

    public abstract class BaseView
    {
        private int _LockCount = 0;

        /// <summary>
        /// Null for a view that only describes columns, such as a lookup editor's popup view.
        /// </summary>
        public GridControl GridControl { get; private set; }

        public event EventHandler DoubleClick;

        protected BaseView(GridControl pGridControl)
        {
            GridControl = pGridControl;
        }

        protected bool IsLocked { get { return _LockCount > 0; } }

        public void BeginUpdate() { _LockCount++; }

        public void EndUpdate()
        {
            if (_LockCount > 0) _LockCount--;
            LayoutChanged();
        }

        public void BeginInit() { BeginUpdate(); }

        public void EndInit() { EndUpdate(); }

        /// <summary>
        /// Brings the grid in line with the view's columns and options (held back while updating).
        /// </summary>
        public abstract void LayoutChanged();

        protected void RaiseDoubleClick()
        {
            if (DoubleClick != null) DoubleClick(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Row handles are the rows' positions in the grid, which are the positions in the bound
    /// DataView (sorting a column sorts the DataView itself); the new-item row has its own handle.
    /// </summary>
    public abstract class ColumnView : BaseView
    {
        public GridColumnCollection Columns { get; private set; }

        public event CellValueChangedEventHandler CellValueChanged;

        protected ColumnView(GridControl pGridControl) : base(pGridControl)
        {
            Columns = new GridColumnCollection(this);
        }

        protected DataGridView Grid { get { return GridControl == null ? null : GridControl.aGrid; } }
        protected DataGridView NewItemGrid { get { return GridControl == null ? null : GridControl.aNewItemGrid; } }

        /// <summary>
        /// Whether the user is in the new-item row rather than in the rows.
        /// </summary>
        protected bool InNewItemRow { get; set; }

        internal virtual void OnDataSourceChanged(DataView pView) { }

        public int FocusedRowHandle
        {
            get
            {
                if (Grid == null) return GridControl.InvalidRowHandle;
                if (InNewItemRow) return GridControl.NewItemRowHandle;
                return Grid.CurrentCell == null ? GridControl.InvalidRowHandle : Grid.CurrentCell.RowIndex;
            }
            set
            {
                if (Grid == null) return;
                DataGridView _Target = value == GridControl.NewItemRowHandle ? NewItemGrid : Grid;
                int _Index = value == GridControl.NewItemRowHandle ? 0 : value;
                if (_Index < 0 || _Index >= _Target.Rows.Count) return;
                DataGridViewColumn _Column = _Target.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                if (_Column != null) _Target.CurrentCell = _Target.Rows[_Index].Cells[_Column.Index];
                InNewItemRow = _Target == NewItemGrid;
            }
        }

        /// <summary>
        /// The DataRow of a data row; null for the new-item row or an invalid handle.
        /// </summary>
        public DataRow GetDataRow(int pRowHandle)
        {
            if (Grid == null || pRowHandle < 0 || pRowHandle >= Grid.Rows.Count) return null;
            DataRowView _Row = Grid.Rows[pRowHandle].DataBoundItem as DataRowView;
            return _Row == null ? null : _Row.Row;
        }

        public int GetDataSourceRowIndex(int pRowHandle)
        {
            // A row handle and its data source index are the same number here, because sorting a
            // column reorders the bound DataView itself; XtraGrid sorts and groups its own rows,
            // so there the two can differ.
            return GetDataRow(pRowHandle) == null ? GridControl.InvalidRowHandle : pRowHandle;
        }

        public int GetRowHandle(int pDataSourceIndex)
        {
            DataView _View = Grid == null ? null : Grid.DataSource as DataView;
            return _View != null && pDataSourceIndex >= 0 && pDataSourceIndex < _View.Count ? pDataSourceIndex : GridControl.InvalidRowHandle;
        }

        /// <summary>
        /// Ends the edit of the focused row: the value in the cell editor goes to the DataRow, and a
        /// row begun in the new-item row is added to the table.
        /// </summary>
        public void UpdateCurrentRow()
        {
            if (Grid == null || Grid.DataSource == null) return;
            DataGridView _Target = InNewItemRow ? NewItemGrid : Grid;
            // Inside CellValueChanged the cell's value is already in the row.
            if (_Target.IsCurrentCellInEditMode && !InCellValueChanged) _Target.EndEdit();
            if (_Target.DataSource != null && _Target.BindingContext != null)
            {
                CurrencyManager _Manager = _Target.BindingContext[_Target.DataSource] as CurrencyManager;
                if (_Manager != null && _Manager.Count > 0) _Manager.EndCurrentEdit();
            }
            if (InNewItemRow) PostNewItemRow();
        }

        internal virtual void PostNewItemRow() { }

        protected bool InCellValueChanged { get; private set; }

        protected void RaiseCellValueChanged(int pRowHandle, GridColumn pColumn, object pValue)
        {
            if (CellValueChanged == null || InCellValueChanged) return;
            InCellValueChanged = true;
            try
            {
                CellValueChanged(this, new CellValueChangedEventArgs(pRowHandle, pColumn, pValue));
            }
            finally
            {
                InCellValueChanged = false;
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum NewItemRowPosition
    {
        None,
        Top,
        Bottom
    }

    public partial class GridOptionsView
    {
        private readonly Action _Changed;
        private bool _ShowFooter = false;
        private bool _ShowColumnHeaders = true;
        private bool _ShowIndicator = true;
        private NewItemRowPosition _NewItemRowPosition = NewItemRowPosition.None;

        internal GridOptionsView(Action pChanged) { _Changed = pChanged; }

        public bool ShowFooter { get { return _ShowFooter; } set { _ShowFooter = value; _Changed(); } }
        public bool ShowColumnHeaders { get { return _ShowColumnHeaders; } set { _ShowColumnHeaders = value; _Changed(); } }
        public bool ShowIndicator { get { return _ShowIndicator; } set { _ShowIndicator = value; _Changed(); } }

        /// <summary>
        /// Top is shown at the bottom as well.
        /// </summary>
        public NewItemRowPosition NewItemRowPosition { get { return _NewItemRowPosition; } set { _NewItemRowPosition = value; _Changed(); } }
    }

    public class GridOptionsBehavior
    {
        private readonly Action _Changed;
        private bool _Editable = true;
        private DefaultBoolean _AllowAddRows = DefaultBoolean.Default;

        internal GridOptionsBehavior(Action pChanged) { _Changed = pChanged; }

        public bool Editable { get { return _Editable; } set { _Editable = value; _Changed(); } }
        public DefaultBoolean AllowAddRows { get { return _AllowAddRows; } set { _AllowAddRows = value; _Changed(); } }
    }

    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject();
        public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
        public AppearanceObject FooterPanel { get; } = new AppearanceObject();
    }

    public partial class GridView : ColumnView
    {
        private DataView _DataView = null;
        // The new-item row's one row, in a table shaped as the bound one (with its defaults).
        private DataTable _NewItemTable = null;
        private bool _NewItemChanged = false;
        private bool _PostPending = false;

        public GridOptionsView OptionsView { get; private set; }
        public GridOptionsBehavior OptionsBehavior { get; private set; }
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();

        /// <summary>
        /// A view with no grid, such as a lookup editor's popup view.
        /// </summary>
        public GridView() : this(null) { }

        public GridView(GridControl pGridControl) : base(pGridControl)
        {
            OptionsView = new GridOptionsView(ApplyOptions);
            OptionsBehavior = new GridOptionsBehavior(ApplyOptions);
            if (Grid == null) return;
            HookGrid(Grid, false);
            HookGrid(NewItemGrid, true);
            Grid.CellDoubleClick += (sender, e) =>
            {
                // Only a double click on a cell of a data row raises DoubleClick here; XtraGrid
                // raises it for a double click anywhere in the view, including the column headers
                // and the empty area.
                if (e.RowIndex >= 0) RaiseDoubleClick();
            };
            Grid.Enter += (sender, e) =>
            {
                if (InNewItemRow) UpdateCurrentRow();
                InNewItemRow = false;
            };
            NewItemGrid.Enter += (sender, e) => InNewItemRow = true;
            NewItemGrid.Leave += (sender, e) =>
            {
                if (InNewItemRow) UpdateCurrentRow();
            };
            Grid.ColumnWidthChanged += (sender, e) =>
            {
                if (e.Column.Index < NewItemGrid.Columns.Count) NewItemGrid.Columns[e.Column.Index].Width = e.Column.Width;
                GridControl.aFooter.Invalidate();
            };
            Grid.Scroll += (sender, e) =>
            {
                if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll) NewItemGrid.HorizontalScrollingOffset = Grid.HorizontalScrollingOffset;
                GridControl.aFooter.Invalidate();
            };
            GridControl.aFooter.Paint += (sender, e) => PaintFooter(e.Graphics);
        }

        private void HookGrid(DataGridView pGrid, bool pNewItem)
        {
            pGrid.DataError += (sender, e) =>
            {
                // A lookup cell whose value is not in its list shows the editor's NullText.
                if (GetColumn(pGrid, e.ColumnIndex) != null && GetColumn(pGrid, e.ColumnIndex).ColumnEdit is XtraEditors.Repository.RepositoryItemGridLookUpEdit) e.ThrowException = false;
            };
            pGrid.CellFormatting += (sender, e) =>
            {
                GridColumn _Column = GetColumn(pGrid, e.ColumnIndex);
                if (_Column != null && _Column.ColumnEdit != null) _Column.ColumnEdit.FormatCell(e);
            };
            pGrid.CurrentCellDirtyStateChanged += (sender, e) =>
            {
                // A choice from a list is a whole value: it goes to the row at once.
                if (pGrid.IsCurrentCellDirty && pGrid.CurrentCell is DataGridViewComboBoxCell) pGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            pGrid.CellValueChanged += (sender, e) =>
            {
                GridColumn _Column = GetColumn(pGrid, e.ColumnIndex);
                if (e.RowIndex < 0 || _Column == null) return;
                if (pNewItem) _NewItemChanged = true;
                RaiseCellValueChanged(pNewItem ? GridControl.NewItemRowHandle : e.RowIndex, _Column, pGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            };
            pGrid.CellBeginEdit += (sender, e) =>
            {
                if (pNewItem || !InNewItemRow) InNewItemRow = pNewItem;
            };
            pGrid.CellContentClick += (sender, e) =>
            {
                GridColumn _Column = GetColumn(pGrid, e.ColumnIndex);
                InNewItemRow = pNewItem;
                if (e.RowIndex >= 0 && _Column != null && _Column.ColumnEdit != null) _Column.ColumnEdit.ContentClick(this);
            };
        }

        private static GridColumn GetColumn(DataGridView pGrid, int pGridColumnIndex)
        {
            if (pGridColumnIndex < 0 || pGridColumnIndex >= pGrid.Columns.Count) return null;
            return pGrid.Columns[pGridColumnIndex].Tag as GridColumn;
        }

        internal override void OnDataSourceChanged(DataView pView)
        {
            if (_DataView != null) _DataView.ListChanged -= DataView_ListChanged;
            _DataView = pView;
            SortGroups(pView);
            if (_DataView != null) _DataView.ListChanged += DataView_ListChanged;
            InNewItemRow = false;
            _NewItemTable = _DataView == null ? null : _DataView.Table.Clone();
            ResetNewItemRow();
            NewItemGrid.DataSource = _NewItemTable == null ? null : _NewItemTable.DefaultView;
            GridControl.aFooter.Invalidate();
        }

        private void ResetNewItemRow()
        {
            _NewItemChanged = false;
            if (_NewItemTable == null) return;
            if (_NewItemTable.Rows.Count == 0) _NewItemTable.Rows.Add(_NewItemTable.NewRow());
            else
            {
                foreach (DataColumn _Column in _NewItemTable.Columns)
                {
                    if (!_Column.ReadOnly && _Column.Expression == "") _NewItemTable.Rows[0][_Column] = _Column.DefaultValue;
                }
            }
            _NewItemTable.AcceptChanges();
        }

        /// <summary>
        /// Adds the row begun in the new-item row to the bound table, focuses it among the rows in
        /// the same column and starts a fresh new-item row.
        /// </summary>
        internal override void PostNewItemRow()
        {
            if (!_NewItemChanged || _DataView == null) return;
            // Mono's grid is still committing the cell: the row goes to the table once it is done.
            if (InCellValueChanged && GridControl.IsHandleCreated)
            {
                if (!_PostPending) GridControl.BeginInvoke(new Action(() =>
                {
                    _PostPending = false;
                    PostNewItemRow();
                }));
                _PostPending = true;
                return;
            }
            DataRow _Row = _DataView.Table.NewRow();
            foreach (DataColumn _Column in _NewItemTable.Columns)
            {
                if (!_Column.ReadOnly && _Column.Expression == "") _Row[_Column.ColumnName] = _NewItemTable.Rows[0][_Column];
            }
            int _ColumnIndex = NewItemGrid.CurrentCell == null ? 0 : NewItemGrid.CurrentCell.ColumnIndex;
            ResetNewItemRow();
            _DataView.Table.Rows.Add(_Row);
            InNewItemRow = false;
            foreach (DataGridViewRow _GridRow in Grid.Rows)
            {
                DataRowView _Bound = _GridRow.DataBoundItem as DataRowView;
                if (_Bound != null && _Bound.Row == _Row && _ColumnIndex < Grid.Columns.Count) Grid.CurrentCell = _GridRow.Cells[_ColumnIndex];
            }
        }

        private void DataView_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            GridControl.aFooter.Invalidate();
        }

        private void ApplyOptions()
        {
            if (Grid == null) return;
            Grid.ReadOnly = !OptionsBehavior.Editable;
            Grid.AllowUserToAddRows = false;
            NewItemGrid.Visible = OptionsBehavior.Editable && OptionsView.NewItemRowPosition != NewItemRowPosition.None && OptionsBehavior.AllowAddRows != DefaultBoolean.False;
            Grid.SelectionMode = OptionsBehavior.Editable ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            Grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            Grid.RowHeadersVisible = OptionsView.ShowIndicator;
            NewItemGrid.RowHeadersVisible = OptionsView.ShowIndicator;
            if (Appearance.Row.Font != null)
            {
                Grid.DefaultCellStyle.Font = Appearance.Row.Font;
                NewItemGrid.DefaultCellStyle.Font = Appearance.Row.Font;
            }
            NewItemGrid.RowTemplate.Height = Grid.RowTemplate.Height;
            NewItemGrid.Height = Grid.RowTemplate.Height + 3;
            if (Appearance.HeaderPanel.Font != null) Grid.ColumnHeadersDefaultCellStyle.Font = Appearance.HeaderPanel.Font;
            // The headers are as tall as their font needs.
            Grid.ColumnHeadersHeight = Math.Max(Grid.ColumnHeadersHeight, (Grid.ColumnHeadersDefaultCellStyle.Font ?? Grid.Font).Height + 10);
            GridControl.aFooter.Font = Appearance.FooterPanel.Font ?? GridControl.Font;
            GridControl.aFooter.Visible = OptionsView.ShowFooter;
            LayoutColumns();
        }

        public override void LayoutChanged()
        {
            if (Grid == null || IsLocked) return;
            ApplyOptions();
            BuildColumns(Grid);
            BuildColumns(NewItemGrid);
            LayoutGroups();
            GridControl.aFooter.Invalidate();
        }

        private void BuildColumns(DataGridView pGrid)
        {
            pGrid.Columns.Clear();
            foreach (GridColumn _Column in Columns.Where(_C => _C.Visible && _C.GroupIndex < 0))
            {
                DataGridViewColumn _GridColumn = _Column.ColumnEdit != null ? _Column.ColumnEdit.CreateGridColumn() : new DataGridViewTextBoxColumn();
                _GridColumn.Tag = _Column;
                _GridColumn.Name = _Column.FieldName;
                _GridColumn.DataPropertyName = _Column.FieldName;
                _GridColumn.HeaderText = _Column.Caption;
                _GridColumn.SortMode = pGrid == Grid ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
                if (_Column.Width < 0) _GridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                else _GridColumn.Width = Math.Max(_Column.Width, 5);
                if (string.IsNullOrEmpty(_GridColumn.DefaultCellStyle.Format)) _GridColumn.DefaultCellStyle.Format = _Column.DisplayFormat.FormatString;
                _GridColumn.DefaultCellStyle.Alignment = ToAlignment(_Column.AppearanceCell.TextOptions.HAlignment);
                _GridColumn.HeaderCell.Style.Alignment = ToAlignment(_Column.AppearanceHeader.TextOptions.HAlignment);
                if (_Column.AppearanceCell.Font != null) _GridColumn.DefaultCellStyle.Font = _Column.AppearanceCell.Font;
                pGrid.Columns.Add(_GridColumn);
                if (pGrid == Grid) LayoutColumn(_Column, _GridColumn);
            }
        }

        internal static DataGridViewContentAlignment ToAlignment(HorzAlignment pAlignment)
        {
            switch (pAlignment)
            {
                case HorzAlignment.Center: return DataGridViewContentAlignment.MiddleCenter;
                case HorzAlignment.Far: return DataGridViewContentAlignment.MiddleRight;
                default: return DataGridViewContentAlignment.MiddleLeft;
            }
        }

        private void PaintFooter(Graphics pGraphics)
        {
            if (_DataView == null) return;
            foreach (DataGridViewColumn _GridColumn in Grid.Columns)
            {
                GridColumn _Column = _GridColumn.Tag as GridColumn;
                if (_Column == null || _Column.Summary.Count == 0) continue;
                Rectangle _Cell = Grid.GetColumnDisplayRectangle(_GridColumn.Index, false);
                if (_Cell.Width <= 0) continue;
                string _Text = string.Join(" ", _Column.Summary.Select(_Item => _Item.GetDisplayText(_DataView)));
                Rectangle _Bounds = new Rectangle(_Cell.X, 0, _Cell.Width, GridControl.aFooter.Height);
                TextFormatFlags _Flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
                    | (_GridColumn.DefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleRight ? TextFormatFlags.Right
                    : _GridColumn.DefaultCellStyle.Alignment == DataGridViewContentAlignment.MiddleCenter ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
                TextRenderer.DrawText(pGraphics, _Text, GridControl.aFooter.Font, _Bounds, SystemColors.ControlText, _Flags);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public partial class GridColumn
    {
        private string _FieldName = "";
        private string _Caption = "";
        private int _Width = 75;
        /// <summary>
        /// A new column is shown from the start here; a new XtraGrid column stays hidden until its
        /// Visible property is set.
        /// </summary>
        private bool _Visible = true;
        private XtraEditors.Repository.RepositoryItem _ColumnEdit = null;

        public GridColumn()
        {
            Summary = new GridColumnSummaryItemCollection(this);
        }

        public ColumnView View { get; internal set; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public GridColumnSummaryItemCollection Summary { get; private set; }

        public string FieldName { get { return _FieldName; } set { _FieldName = value ?? ""; Changed(); } }
        public string Caption { get { return _Caption; } set { _Caption = value ?? ""; Changed(); } }

        /// <summary>
        /// Below zero the column takes the room that is left.
        /// </summary>
        public int Width { get { return _Width; } set { _Width = value; Changed(); } }
        public bool Visible { get { return _Visible; } set { _Visible = value; Changed(); } }
        public XtraEditors.Repository.RepositoryItem ColumnEdit { get { return _ColumnEdit; } set { _ColumnEdit = value; Changed(); } }

        internal void Changed()
        {
            if (View != null) View.LayoutChanged();
        }
    }

    /// <summary>
    /// The view's columns; the indexer finds one by its field name (null when there is none).
    /// </summary>
    public partial class GridColumnCollection : Collection<GridColumn>
    {
        private readonly ColumnView _View;

        internal GridColumnCollection(ColumnView pView) { _View = pView; }

        public GridColumn this[string pFieldName]
        {
            get { return this.FirstOrDefault(_Column => string.Equals(_Column.FieldName, pFieldName, StringComparison.OrdinalIgnoreCase)); }
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.View = _View;
            _View.LayoutChanged();
        }

        protected override void RemoveItem(int index)
        {
            this[index].View = null;
            base.RemoveItem(index);
            _View.LayoutChanged();
        }

        protected override void ClearItems()
        {
            foreach (GridColumn _Column in this) _Column.View = null;
            base.ClearItems();
            _View.LayoutChanged();
        }
    }

    public class GridColumnSummaryItem
    {
        public SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; } = "";
        public string DisplayFormat { get; set; } = "";

        /// <summary>
        /// The summary over the rows of the view: Count counts them, Sum adds the field's values.
        /// </summary>
        public object GetValue(DataView pView)
        {
            if (SummaryType == SummaryItemType.Count) return pView.Count;
            decimal _Sum = 0;
            foreach (DataRowView _Row in pView)
            {
                if (_Row.Row.RowState != DataRowState.Detached && pView.Table.Columns.Contains(FieldName) && !(_Row[FieldName] is DBNull)) _Sum += Convert.ToDecimal(_Row[FieldName]);
            }
            return _Sum;
        }

        public string GetDisplayText(DataView pView)
        {
            return string.IsNullOrEmpty(DisplayFormat) ? Convert.ToString(GetValue(pView)) : string.Format(DisplayFormat, GetValue(pView));
        }
    }

    public class GridColumnSummaryItemCollection : Collection<GridColumnSummaryItem>
    {
        private readonly GridColumn _Column;

        internal GridColumnSummaryItemCollection(GridColumn pColumn) { _Column = pColumn; }

        public GridColumnSummaryItem Add(SummaryItemType pType, string pFieldName, string pDisplayFormat)
        {
            GridColumnSummaryItem _Item = new GridColumnSummaryItem { SummaryType = pType, FieldName = pFieldName, DisplayFormat = pDisplayFormat };
            Add(_Item);
            _Column.Changed();
            return _Item;
        }
    }
}
