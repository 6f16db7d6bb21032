// Stand-in for DevExpress XtraGrid's fixed columns, automatic column widths and grouping (group
// rows, group summaries in group footers), which cannot be had here. It adds to the grid stand-in
// of XtraGrid.cs: grouped data is sorted by the group field, the first row of each group shows the
// group's caption above its cells and the last row the group summaries below them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Columns
{
    public enum FixedStyle
    {
        None,
        Left,
        Right
    }

    public partial class GridColumn
    {
        private FixedStyle _Fixed = FixedStyle.None;
        private int _GroupIndex = -1;

        /// <summary>
        /// Left keeps the column in view while the others scroll sideways; it must be among the
        /// first columns.
        /// </summary>
        public FixedStyle Fixed { get { return _Fixed; } set { _Fixed = value; Changed(); } }

        /// <summary>
        /// Below zero the column is not grouped; a grouped column is not shown among the cells.
        /// </summary>
        public int GroupIndex { get { return _GroupIndex; } set { _GroupIndex = value; Changed(); } }

        /// <summary>
        /// The field the groups are ordered by; empty orders them by the column's own field.
        /// </summary>
        public string FieldNameSortGroup { get; set; } = "";

        public void Group()
        {
            GroupIndex = View == null ? 0 : View.Columns.Max(_Column => _Column.GroupIndex) + 1;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GroupFooterShowMode
    {
        Hidden,
        VisibleIfExpanded,
        VisibleAlways
    }

    public partial class GridOptionsView
    {
        private bool _ColumnAutoWidth = true;
        private GroupFooterShowMode _GroupFooterShowMode = GroupFooterShowMode.VisibleIfExpanded;

        /// <summary>
        /// True stretches the columns to fill the grid's width in the ratio of their widths; false
        /// keeps the widths and scrolls sideways.
        /// </summary>
        public bool ColumnAutoWidth { get { return _ColumnAutoWidth; } set { _ColumnAutoWidth = value; _Changed(); } }

        public GroupFooterShowMode GroupFooterShowMode { get { return _GroupFooterShowMode; } set { _GroupFooterShowMode = value; _Changed(); } }
    }

    public class GridGroupSummaryItem
    {
        public SummaryItemType SummaryType { get; set; }
        public string FieldName { get; set; } = "";
        public GridColumn ShowInGroupColumnFooter { get; set; }
        public string DisplayFormat { get; set; } = "";

        /// <summary>
        /// The summary over one group's rows: Count counts them, Sum adds the field's values.
        /// </summary>
        public object GetValue(IList<DataRowView> pRows)
        {
            if (SummaryType == SummaryItemType.Count) return pRows.Count;
            decimal _Sum = 0;
            foreach (DataRowView _Row in pRows)
            {
                if (_Row.Row.Table.Columns.Contains(FieldName) && !(_Row[FieldName] is DBNull)) _Sum += Convert.ToDecimal(_Row[FieldName]);
            }
            return _Sum;
        }

        public string GetDisplayText(IList<DataRowView> pRows)
        {
            return string.IsNullOrEmpty(DisplayFormat) ? Convert.ToString(GetValue(pRows)) : string.Format(DisplayFormat, GetValue(pRows));
        }
    }

    public class GridGroupSummaryItemCollection : Collection<GridGroupSummaryItem>
    {
        public GridGroupSummaryItem Add(SummaryItemType pType, string pFieldName, GridColumn pShowInGroupColumnFooter, string pDisplayFormat)
        {
            GridGroupSummaryItem _Item = new GridGroupSummaryItem { SummaryType = pType, FieldName = pFieldName, ShowInGroupColumnFooter = pShowInGroupColumnFooter, DisplayFormat = pDisplayFormat };
            Add(_Item);
            return _Item;
        }
    }

    public partial class GridView
    {
        private bool _GroupEventsAdded = false;

        public GridGroupSummaryItemCollection GroupSummary { get; } = new GridGroupSummaryItemCollection();

        /// <summary>
        /// Groups are always shown expanded, so this only lays them out again.
        /// </summary>
        public void ExpandAllGroups()
        {
            LayoutGroups();
        }

        internal GridColumn GroupColumn
        {
            get { return Columns.Where(_Column => _Column.GroupIndex >= 0).OrderBy(_Column => _Column.GroupIndex).FirstOrDefault(); }
        }

        internal bool GroupFooterVisible
        {
            get { return OptionsView.GroupFooterShowMode != GroupFooterShowMode.Hidden && GroupSummary.Any(_Item => _Item.ShowInGroupColumnFooter != null); }
        }

        /// <summary>
        /// The rows of the grid in its order, cut into runs of one group value (one run when the
        /// view is not grouped).
        /// </summary>
        internal List<List<DataRowView>> GetGroupRows()
        {
            List<List<DataRowView>> _Result = new List<List<DataRowView>>();
            DataView _View = Grid == null ? null : Grid.DataSource as DataView;
            if (_View == null) return _Result;
            GridColumn _Group = GroupColumn;
            foreach (DataRowView _Row in _View)
            {
                if (_Result.Count == 0 || (_Group != null && !Equals(_Result.Last()[0][_Group.FieldName], _Row[_Group.FieldName]))) _Result.Add(new List<DataRowView>());
                _Result.Last().Add(_Row);
            }
            return _Result;
        }

        internal string GetGroupCaption(List<DataRowView> pRows)
        {
            return string.Format("{0}: {1}", GroupColumn.Caption, pRows[0][GroupColumn.FieldName]);
        }

        private void LayoutColumn(GridColumn pColumn, DataGridViewColumn pGridColumn)
        {
            if (pColumn.Width >= 0)
            {
                pGridColumn.AutoSizeMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.NotSet;
                pGridColumn.FillWeight = Math.Max(pColumn.Width, 5);
                pGridColumn.Width = Math.Max(pColumn.Width, 5);
            }
            pGridColumn.Frozen = pColumn.Fixed == FixedStyle.Left;
        }

        private void LayoutColumns()
        {
            if (Grid == null) return;
            foreach (DataGridViewColumn _GridColumn in Grid.Columns)
            {
                if (_GridColumn.Tag is GridColumn) LayoutColumn((GridColumn)_GridColumn.Tag, _GridColumn);
            }
        }

        /// <summary>
        /// Grouped data is ordered by the group's sort field first.
        /// </summary>
        private void SortGroups(DataView pView)
        {
            GridColumn _Group = GroupColumn;
            if (_Group == null || pView == null) return;
            string _Field = string.IsNullOrEmpty(_Group.FieldNameSortGroup) ? _Group.FieldName : _Group.FieldNameSortGroup;
            if (pView.Table.Columns.Contains(_Field) && !pView.Sort.StartsWith(_Field, StringComparison.OrdinalIgnoreCase))
                pView.Sort = _Field + (pView.Sort == "" ? "" : ", " + pView.Sort);
        }

        /// <summary>
        /// Rows are made high enough for the row font (CJK text has tall lines). The first row of a
        /// group is made taller to hold the group's caption above its cells, the last one to hold
        /// the group footer below them.
        /// </summary>
        private void LayoutGroups()
        {
            if (Grid == null) return;
            if (!_GroupEventsAdded)
            {
                _GroupEventsAdded = true;
                Grid.DataBindingComplete += (sender, e) => LayoutGroups();
                Grid.RowPostPaint += Grid_RowPostPaint;
                Grid.CellPainting += Grid_CellPainting;
            }
            Grid.RowTemplate.Height = Math.Max(Grid.RowTemplate.Height, TextRenderer.MeasureText("國Ag", Grid.DefaultCellStyle.Font ?? Grid.Font).Height + 6);
            Grid.ColumnHeadersHeight = Math.Max(Grid.ColumnHeadersHeight, TextRenderer.MeasureText("國Ag", Grid.ColumnHeadersDefaultCellStyle.Font ?? Grid.Font).Height + 8);
            int _Band = Grid.RowTemplate.Height;
            bool _Grouped = GroupColumn != null;
            foreach (List<DataRowView> _Rows in GetGroupRows())
            {
                int _First = Grid.Rows.Cast<DataGridViewRow>().TakeWhile(_Row => _Row.DataBoundItem != _Rows[0]).Count();
                for (int i = _First; i < _First + _Rows.Count && i < Grid.Rows.Count; i++)
                {
                    int _Top = _Grouped && i == _First ? _Band : 0;
                    int _Bottom = _Grouped && GroupFooterVisible && i == _First + _Rows.Count - 1 ? _Band : 0;
                    Grid.Rows[i].Height = _Band + _Top + _Bottom;
                    Grid.Rows[i].Tag = new Padding(0, _Top, 0, _Bottom);
                }
            }
            Grid.Invalidate();
        }

        /// <summary>
        /// A cell of a row that holds a group band draws its value in the row's own part.
        /// </summary>
        private void Grid_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || !(Grid.Rows[e.RowIndex].Tag is Padding)) return;
            Padding _Band = (Padding)Grid.Rows[e.RowIndex].Tag;
            if (_Band.Vertical == 0) return;
            bool _Selected = (e.State & DataGridViewElementStates.Selected) != 0;
            using (SolidBrush _Back = new SolidBrush(_Selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor)) e.Graphics.FillRectangle(_Back, e.CellBounds);
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Border);
            Rectangle _Bounds = new Rectangle(e.CellBounds.X + 2, e.CellBounds.Y + _Band.Top, e.CellBounds.Width - 4, e.CellBounds.Height - _Band.Vertical);
            DataGridViewContentAlignment _Alignment = e.CellStyle.Alignment;
            TextFormatFlags _Flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix
                | (_Alignment == DataGridViewContentAlignment.MiddleRight ? TextFormatFlags.Right : _Alignment == DataGridViewContentAlignment.MiddleCenter ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left);
            Color _Color = _Selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
            TextRenderer.DrawText(e.Graphics, Convert.ToString(e.FormattedValue), e.CellStyle.Font, _Bounds, _Color, _Flags);
            e.Handled = true;
        }

        private void Grid_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            GridColumn _Group = GroupColumn;
            if (_Group == null) return;
            DataRowView _Current = Grid.Rows[e.RowIndex].DataBoundItem as DataRowView;
            List<DataRowView> _Rows = GetGroupRows().FirstOrDefault(_Item => _Item.Contains(_Current));
            if (_Rows == null) return;
            int _Band = Grid.RowTemplate.Height;
            Rectangle _Bounds = e.RowBounds;
            using (Font _Bold = new Font(Grid.Font, FontStyle.Bold))
            {
                if (_Rows[0] == _Current)
                {
                    Rectangle _Header = new Rectangle(_Bounds.X, _Bounds.Y, _Bounds.Width, _Band);
                    e.Graphics.FillRectangle(SystemBrushes.Control, _Header);
                    TextRenderer.DrawText(e.Graphics, GetGroupCaption(_Rows), _Bold, _Header, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
                }
                if (GroupFooterVisible && _Rows.Last() == _Current)
                {
                    Rectangle _Footer = new Rectangle(_Bounds.X, _Bounds.Bottom - _Band, _Bounds.Width, _Band);
                    e.Graphics.FillRectangle(SystemBrushes.Control, _Footer);
                    foreach (GridGroupSummaryItem _Item in GroupSummary.Where(_I => _I.ShowInGroupColumnFooter != null))
                    {
                        DataGridViewColumn _GridColumn = Grid.Columns.Cast<DataGridViewColumn>().FirstOrDefault(_C => _C.Tag == _Item.ShowInGroupColumnFooter);
                        if (_GridColumn == null) continue;
                        Rectangle _Cell = Grid.GetColumnDisplayRectangle(_GridColumn.Index, false);
                        if (_Cell.Width <= 0) continue;
                        TextRenderer.DrawText(e.Graphics, _Item.GetDisplayText(_Rows), _Bold, new Rectangle(_Cell.X, _Footer.Y, _Cell.Width - 2, _Band),
                            SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
                    }
                }
            }
        }
    }
}
