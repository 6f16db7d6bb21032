/*
 * Builds a read-only pivot grid from a DataView. Each public setter changes the shared state (the
 * row field list, ColumnField, DataField or the view) and then calls RefreshPivot, which clears
 * the grid and rebuilds every column and line from scratch. RefreshPivot takes its headers from
 * GetColumnValues and its lines from GetGroups. Both key the column sums by the same formatted
 * text, so headers and sums match. Nothing is shown until SetDataTable supplies a view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace rental.General
{
    /// <summary>
    /// A pivot of a DataView: its rows group the data by the row fields (in their order), its
    /// columns spread the column field's values, and each cell sums the data field, with a total
    /// column and a total line.
    /// </summary>
    public class GridFooterControl : UserControl
    {
        /// <summary>
        /// A field of the pivot: the data column, its caption, width and display format.
        /// </summary>
        public class PivotField
        {
            public string FieldName = "";
            public string Caption = "";
            public int Width = 100;
            public string Format = "";
            public Type FieldType = null;

            /// <summary>
            /// The value as the field shows it: formatted when it is a date or a number.
            /// </summary>
            public string GetText(object pValue)
            {
                if (pValue == null || pValue is DBNull) return "";
                IFormattable _Value = pValue as IFormattable;
                // A format is applied only to IFormattable values, with a null provider, so the
                // current culture decides separators; with an empty Format the plain ToString text
                // is used.
                return _Value != null && !string.IsNullOrEmpty(Format) ? _Value.ToString(Format, null) : pValue.ToString();
            }
        }

        /// <summary>
        /// One line of the pivot: the row fields' values and the data field's sum per column value.
        /// </summary>
        public class PivotGroup
        {
            public object[] Keys;
            public Dictionary<string, decimal> Sums = new Dictionary<string, decimal>();
            public decimal Total = 0;
        }

        private readonly List<PivotField> _RowFields = new List<PivotField>();
        private DataView _DataView = null;

        public PivotField ColumnField { get; private set; }
        public PivotField DataField { get; private set; }

        public IList<PivotField> RowFields
        {
            get { return _RowFields.AsReadOnly(); }
        }

        public GridFooterControl()
        {
            InitializeComponent();
        }

        public void AddRow(string pField, string pCaption, int pWidth, string pFormat = "", Type pType = null)
        {
            // Adding a field that is already present replaces it and moves it to the end of the
            // row order.
            _RowFields.RemoveAll(_Field => _Field.FieldName == pField);
            _RowFields.Add(new PivotField { FieldName = pField, Caption = pCaption, Width = pWidth, Format = pFormat, FieldType = pType });
            RefreshPivot();
        }

        public void AddColumn(string pField, string pCaption, int pWidth, string pFormat = "", Type pType = null)
        {
            ColumnField = new PivotField { FieldName = pField, Caption = pCaption, Width = pWidth, Format = pFormat, FieldType = pType };
            RefreshPivot();
        }

        public void AddCalculate(string pField, string pCaption, int pWidth)
        {
            // The data field is always treated as a decimal shown with "n2", whatever the column's
            // own type.
            DataField = new PivotField { FieldName = pField, Caption = pCaption, Width = pWidth, Format = "n2", FieldType = typeof(decimal) };
            RefreshPivot();
        }

        public void RemoveField(string pField)
        {
            _RowFields.RemoveAll(_Field => _Field.FieldName == pField);
            if (ColumnField != null && ColumnField.FieldName == pField) ColumnField = null;
            if (DataField != null && DataField.FieldName == pField) DataField = null;
            RefreshPivot();
        }

        /// <summary>
        /// Moves a row field to the position pIndex among the row fields.
        /// </summary>
        public void SetFieldOrder(string pField, int pIndex)
        {
            PivotField _Field = _RowFields.FirstOrDefault(_F => _F.FieldName == pField);
            if (_Field == null) return;
            _RowFields.Remove(_Field);
            // The index is clamped to the list after removal; for example, with three row fields
            // and pIndex 10 the field goes to position 2 (the end), and a negative pIndex puts it
            // first.
            _RowFields.Insert(Math.Max(0, Math.Min(pIndex, _RowFields.Count)), _Field);
            RefreshPivot();
        }

        public void SetDataTable(DataView pDataView)
        {
            _DataView = pDataView;
            RefreshPivot();
        }

        /// <summary>
        /// The column field's values (as text) in order.
        /// </summary>
        public List<string> GetColumnValues()
        {
            if (_DataView == null || ColumnField == null) return new List<string>();
            // Values are compared as formatted text and sorted as strings, so "10" comes before
            // "9"; DBNull and null both become "" and form their own column.
            return _DataView.Cast<DataRowView>().Select(_Row => ColumnField.GetText(_Row[ColumnField.FieldName])).Distinct().OrderBy(_Value => _Value, StringComparer.CurrentCulture).ToList();
        }

        /// <summary>
        /// The lines of the pivot, one per distinct set of row field values, in the order the view
        /// first shows them.
        /// </summary>
        public List<PivotGroup> GetGroups()
        {
            List<PivotGroup> _Result = new List<PivotGroup>();
            if (_DataView == null) return _Result;
            Dictionary<string, PivotGroup> _Groups = new Dictionary<string, PivotGroup>();
            foreach (DataRowView _Row in _DataView)
            {
                object[] _Keys = _RowFields.Select(_Field => _Row[_Field.FieldName]).ToArray();
                // The row values are joined with a separator character, and DBNull gets its own
                // marker so it stays apart from an empty string. With no row fields every key is
                // "", so all rows fall into one group.
                string _GroupKey = string.Join("\u0001", _Keys.Select(_Key => _Key is DBNull ? "\u0002" : Convert.ToString(_Key)));
                PivotGroup _Group;
                if (!_Groups.TryGetValue(_GroupKey, out _Group))
                {
                    _Group = new PivotGroup { Keys = _Keys };
                    _Groups.Add(_GroupKey, _Group);
                    _Result.Add(_Group);
                }
                // The group is created before this check, so rows with no amount still produce a
                // line, showing a total of 0.00.
                if (DataField == null || _Row[DataField.FieldName] is DBNull) continue;
                decimal _Amount = Convert.ToDecimal(_Row[DataField.FieldName]);
                // The column key uses the same GetText as the headers. Without a ColumnField every
                // amount goes under "" and only the total column shows.
                string _Column = ColumnField == null ? "" : ColumnField.GetText(_Row[ColumnField.FieldName]);
                decimal _Sum;
                // When the column has no sum yet, TryGetValue leaves _Sum at zero, so the first
                // amount starts the sum.
                _Group.Sums.TryGetValue(_Column, out _Sum);
                _Group.Sums[_Column] = _Sum + _Amount;
                _Group.Total += _Amount;
            }
            return _Result;
        }

        /// <summary>
        /// Shows the pivot: the row fields, a column per column value and 總計, a line per group
        /// and a total line.
        /// </summary>
        private void RefreshPivot()
        {
            aGrid.Columns.Clear();
            aGrid.Rows.Clear();
            if (_DataView == null) return;
            foreach (PivotField _Field in _RowFields) aGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = _Field.Caption, Width = _Field.Width });
            List<string> _Values = GetColumnValues();
            // The value columns take the column field's width, else the data field's, else 100.
            int _Width = ColumnField != null ? ColumnField.Width : (DataField != null ? DataField.Width : 100);
            // The inline DefaultCellStyle initializer sets the alignment on the column's existing
            // style object.
            foreach (string _Value in _Values) aGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = _Value, Width = _Width, DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight } });
            aGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "總計", Width = _Width, DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight } });

            Dictionary<string, decimal> _Totals = new Dictionary<string, decimal>();
            decimal _GrandTotal = 0;
            foreach (PivotGroup _Group in GetGroups())
            {
                // Keys were read in the same _RowFields order, so index i pairs each key with its
                // field's format.
                List<object> _Cells = _RowFields.Select((_Field, i) => (object)_Field.GetText(_Group.Keys[i])).ToList();
                foreach (string _Value in _Values)
                {
                    decimal _Sum;
                    bool _Has = _Group.Sums.TryGetValue(_Value, out _Sum);
                    // A column with no amounts in this group shows blank rather than 0.00, but the
                    // zero still counts toward the column total below.
                    _Cells.Add(_Has ? _Sum.ToString("n2") : "");
                    decimal _Total;
                    _Totals.TryGetValue(_Value, out _Total);
                    _Totals[_Value] = _Total + _Sum;
                }
                _Cells.Add(_Group.Total.ToString("n2"));
                _GrandTotal += _Group.Total;
                aGrid.Rows.Add(_Cells.ToArray());
            }
            if (aGrid.Columns.Count > 0)
            {
                // Only the first row-field cell carries the 總計 label; with no row fields the line
                // starts directly with the column sums.
                List<object> _TotalCells = _RowFields.Select((_Field, i) => (object)(i == 0 ? "總計" : "")).ToList();
                foreach (string _Value in _Values) _TotalCells.Add(_Totals.ContainsKey(_Value) ? _Totals[_Value].ToString("n2") : "");
                _TotalCells.Add(_GrandTotal.ToString("n2"));
                int _Index = aGrid.Rows.Add(_TotalCells.ToArray());
                // The total line is added last and shown in bold using the grid's own font.
                aGrid.Rows[_Index].DefaultCellStyle.Font = new Font(aGrid.Font, FontStyle.Bold);
            }
        }

        #region designer
        private DataGridView aGrid;

        /// <summary>
        /// RefreshPivot uses aGrid, so this must run, as the constructor does, before any setter is
        /// called.
        /// </summary>
        private void InitializeComponent()
        {
            aGrid = new DataGridView
            {
                Name = "aGrid",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                BackgroundColor = SystemColors.Window
            };
            Controls.Add(aGrid);
            Size = new Size(800, 500);
        }
        #endregion
    }
}
