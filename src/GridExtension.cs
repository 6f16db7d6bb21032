using System.Data;
using System.Windows.Forms;

namespace rental
{
    public static class GridExtension
    {
        /// <summary>
        /// The DataRow behind the current row of a bound grid, or null.
        /// </summary>
        public static DataRow GetDataRow(this DataGridView pGrid)
        {
            DataRowView _Row = pGrid.CurrentRow == null ? null : pGrid.CurrentRow.DataBoundItem as DataRowView;
            return _Row == null ? null : _Row.Row;
        }

        /// <summary>
        /// Whether the mouse is over a cell (not a header or the empty area).
        /// </summary>
        public static bool IsCursorCell(this DataGridView pGrid)
        {
            return pGrid.HitTest(pGrid.PointToClient(Cursor.Position).X, pGrid.PointToClient(Cursor.Position).Y).Type == DataGridViewHitTestType.Cell;
        }
    }
}
