// Stand-in for DevExpress XtraGrid (GridControl, GridView, GridColumn and the column summaries),
// which cannot be had here. A GridControl hosts a WinForms DataGridView bound to its DataSource (a
// DataView); its GridView turns the columns, options and repository editors into DataGridView
// columns, edits the bound DataRows (the new-item row adds one), keeps the focused row and draws
// the column summaries in a footer.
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
            aFooter = new Panel { Dock = DockStyle.Bottom, Height = 28, Visible = false };
            Controls.Add(aGrid);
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
    /// DataView (sorting a column sorts the DataView itself).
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

        internal virtual void OnDataSourceChanged(DataView pView) { }

        public int FocusedRowHandle
        {
            get
            {
                if (Grid == null || Grid.CurrentCell == null) return GridControl.InvalidRowHandle;
                return ToRowHandle(Grid.CurrentCell.RowIndex);
            }
            set
            {
                int _Index = value == GridControl.NewItemRowHandle ? Grid.NewRowIndex : value;
                if (Grid == null || _Index < 0 || _Index >= Grid.Rows.Count) return;
                DataGridViewColumn _Column = Grid.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
                if (_Column != null) Grid.CurrentCell = Grid.Rows[_Index].Cells[_Column.Index];
            }
        }

        protected int ToRowHandle(int pRowIndex)
        {
            if (pRowIndex < 0) return GridControl.InvalidRowHandle;
            return Grid.Rows[pRowIndex].IsNewRow ? GridControl.NewItemRowHandle : pRowIndex;
        }

        /// <summary>
        /// The DataRow of a data row; null for the new-item row or an invalid handle.
        /// </summary>
        public DataRow GetDataRow(int pRowHandle)
        {
            if (Grid == null || pRowHandle < 0 || pRowHandle >= Grid.Rows.Count || Grid.Rows[pRowHandle].IsNewRow) return null;
            DataRowView _Row = Grid.Rows[pRowHandle].DataBoundItem as DataRowView;
            return _Row == null ? null : _Row.Row;
        }

        public int GetDataSourceRowIndex(int pRowHandle)
        {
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
            if (Grid.IsCurrentCellInEditMode) Grid.EndEdit();
            if (Grid.BindingContext != null)
            {
                CurrencyManager _Manager = Grid.BindingContext[Grid.DataSource] as CurrencyManager;
                if (_Manager != null) _Manager.EndCurrentEdit();
            }
        }

        protected void RaiseCellValueChanged(int pRowIndex, GridColumn pColumn, object pValue)
        {
            if (CellValueChanged != null) CellValueChanged(this, new CellValueChangedEventArgs(ToRowHandle(pRowIndex), pColumn, pValue));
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
        /// Top is shown at the bottom as well: the DataGridView's new row is always the last.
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
            Grid.DataError += (sender, e) =>
            {
                // A lookup cell whose value is not in its list shows the editor's NullText.
                if (GetColumn(e.ColumnIndex) != null && GetColumn(e.ColumnIndex).ColumnEdit is XtraEditors.Repository.RepositoryItemGridLookUpEdit) e.ThrowException = false;
            };
            Grid.CellFormatting += (sender, e) =>
            {
                GridColumn _Column = GetColumn(e.ColumnIndex);
                if (_Column != null && _Column.ColumnEdit != null) _Column.ColumnEdit.FormatCell(e);
            };
            Grid.CellParsing += (sender, e) =>
            {
                GridColumn _Column = GetColumn(e.ColumnIndex);
                if (_Column != null && _Column.ColumnEdit != null) _Column.ColumnEdit.ParseCell(e);
            };
            Grid.CurrentCellDirtyStateChanged += (sender, e) =>
            {
                // A choice from a list is a whole value: it goes to the row at once.
                if (Grid.IsCurrentCellDirty && Grid.CurrentCell is DataGridViewComboBoxCell) Grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            Grid.CellValueChanged += (sender, e) =>
            {
                if (e.RowIndex >= 0 && GetColumn(e.ColumnIndex) != null) RaiseCellValueChanged(e.RowIndex, GetColumn(e.ColumnIndex), Grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
            };
            Grid.CellContentClick += (sender, e) =>
            {
                GridColumn _Column = GetColumn(e.ColumnIndex);
                if (e.RowIndex >= 0 && _Column != null && _Column.ColumnEdit != null) _Column.ColumnEdit.ContentClick(this);
            };
            Grid.CellDoubleClick += (sender, e) =>
            {
                if (e.RowIndex >= 0) RaiseDoubleClick();
            };
            Grid.ColumnWidthChanged += (sender, e) => GridControl.aFooter.Invalidate();
            Grid.Scroll += (sender, e) => GridControl.aFooter.Invalidate();
            GridControl.aFooter.Paint += (sender, e) => PaintFooter(e.Graphics);
        }

        private GridColumn GetColumn(int pGridColumnIndex)
        {
            if (pGridColumnIndex < 0 || pGridColumnIndex >= Grid.Columns.Count) return null;
            return Grid.Columns[pGridColumnIndex].Tag as GridColumn;
        }

        internal override void OnDataSourceChanged(DataView pView)
        {
            if (_DataView != null) _DataView.ListChanged -= DataView_ListChanged;
            _DataView = pView;
            SortGroups(pView);
            if (_DataView != null) _DataView.ListChanged += DataView_ListChanged;
            GridControl.aFooter.Invalidate();
        }

        private void DataView_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            GridControl.aFooter.Invalidate();
        }

        private void ApplyOptions()
        {
            if (Grid == null) return;
            bool _AddRows = OptionsBehavior.Editable && OptionsView.NewItemRowPosition != NewItemRowPosition.None && OptionsBehavior.AllowAddRows != DefaultBoolean.False;
            Grid.ReadOnly = !OptionsBehavior.Editable;
            Grid.AllowUserToAddRows = _AddRows;
            Grid.SelectionMode = OptionsBehavior.Editable ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            Grid.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
            Grid.RowHeadersVisible = OptionsView.ShowIndicator;
            if (Appearance.Row.Font != null) Grid.DefaultCellStyle.Font = Appearance.Row.Font;
            if (Appearance.HeaderPanel.Font != null) Grid.ColumnHeadersDefaultCellStyle.Font = Appearance.HeaderPanel.Font;
            GridControl.aFooter.Font = Appearance.FooterPanel.Font ?? GridControl.Font;
            GridControl.aFooter.Visible = OptionsView.ShowFooter;
            LayoutColumns();
        }

        public override void LayoutChanged()
        {
            if (Grid == null || IsLocked) return;
            ApplyOptions();
            Grid.Columns.Clear();
            foreach (GridColumn _Column in Columns.Where(_C => _C.Visible && _C.GroupIndex < 0))
            {
                DataGridViewColumn _GridColumn = _Column.ColumnEdit != null ? _Column.ColumnEdit.CreateGridColumn() : new DataGridViewTextBoxColumn();
                _GridColumn.Tag = _Column;
                _GridColumn.Name = _Column.FieldName;
                _GridColumn.DataPropertyName = _Column.FieldName;
                _GridColumn.HeaderText = _Column.Caption;
                if (_Column.Width < 0) _GridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                else _GridColumn.Width = Math.Max(_Column.Width, 5);
                if (string.IsNullOrEmpty(_GridColumn.DefaultCellStyle.Format)) _GridColumn.DefaultCellStyle.Format = _Column.DisplayFormat.FormatString;
                _GridColumn.DefaultCellStyle.Alignment = ToAlignment(_Column.AppearanceCell.TextOptions.HAlignment);
                _GridColumn.HeaderCell.Style.Alignment = ToAlignment(_Column.AppearanceHeader.TextOptions.HAlignment);
                if (_Column.AppearanceCell.Font != null) _GridColumn.DefaultCellStyle.Font = _Column.AppearanceCell.Font;
                Grid.Columns.Add(_GridColumn);
                LayoutColumn(_Column, _GridColumn);
            }
            LayoutGroups();
            GridControl.aFooter.Invalidate();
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
