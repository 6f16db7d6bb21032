// Stand-in for DevExpress.XtraGrid.Columns (a column's place in its view's columns and the
// look-up by field name), which cannot be had here.
using System;
using System.Linq;

namespace DevExpress.XtraGrid.Columns
{
    public partial class GridColumn
    {
        /// <summary>
        /// The column's place in its view's Columns; setting it moves the column there.
        /// </summary>
        public int AbsoluteIndex
        {
            get { return View == null ? -1 : View.Columns.IndexOf(this); }
            set
            {
                if (View == null) return;
                GridColumnCollection _Columns = View.Columns;
                _Columns.Remove(this);
                _Columns.Insert(Math.Max(0, Math.Min(value, _Columns.Count)), this);
            }
        }
    }

    public partial class GridColumnCollection
    {
        /// <summary>
        /// The column bound to the field, or null when there is none.
        /// </summary>
        public GridColumn ColumnByFieldName(string pFieldName)
        {
            return this.FirstOrDefault(_Column => _Column.FieldName == pFieldName);
        }
    }
}
