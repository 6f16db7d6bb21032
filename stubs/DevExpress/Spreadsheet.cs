// Stand-in for the DevExpress spreadsheet (DevExpress.XtraSpreadsheet.SpreadsheetControl and the
// DevExpress.Spreadsheet worksheet, row, range and cell value objects that read a workbook), which
// cannot be had here. LoadDocument reads the first worksheet's cells: .xlsx through ClosedXML, .xls
// through ExcelDataReader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using ClosedXML.Excel;
using ExcelDataReader;

namespace DevExpress.XtraSpreadsheet
{
    public partial class SpreadsheetControl : UserControl
    {
        public DevExpress.Spreadsheet.Worksheet ActiveWorksheet { get; private set; } = new DevExpress.Spreadsheet.Worksheet(new List<object[]>());

        public void LoadDocument(string pFile)
        {
            List<object[]> _Rows = new List<object[]>();
            if (string.Equals(Path.GetExtension(pFile), ".xls", StringComparison.OrdinalIgnoreCase))
            {
                using (FileStream _Stream = File.Open(pFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (IExcelDataReader _Reader = ExcelReaderFactory.CreateReader(_Stream))
                {
                    while (_Reader.Read())
                    {
                        object[] _Row = new object[_Reader.FieldCount];
                        for (int i = 0; i < _Row.Length; i++) _Row[i] = _Reader.GetValue(i);
                        _Rows.Add(_Row);
                    }
                }
            }
            else
            {
                using (XLWorkbook _Book = new XLWorkbook(pFile))
                {
                    IXLWorksheet _Sheet = _Book.Worksheet(1);
                    IXLCell _LastCell = _Sheet.LastCellUsed();
                    int _RowCount = _LastCell == null ? 0 : _Sheet.LastRowUsed().RowNumber();
                    int _ColumnCount = _LastCell == null ? 0 : _Sheet.LastColumnUsed().ColumnNumber();
                    for (int r = 1; r <= _RowCount; r++)
                    {
                        object[] _Row = new object[_ColumnCount];
                        for (int c = 1; c <= _ColumnCount; c++)
                        {
                            IXLCell _Cell = _Sheet.Cell(r, c);
                            _Row[c - 1] = _Cell.IsEmpty() ? null : _Cell.Value;
                        }
                        _Rows.Add(_Row);
                    }
                }
            }
            ActiveWorksheet = new DevExpress.Spreadsheet.Worksheet(_Rows);
        }
    }
}

namespace DevExpress.Spreadsheet
{
    public partial class Worksheet
    {
        public RowCollection Rows { get; private set; }

        internal Worksheet(List<object[]> pRows)
        {
            Rows = new RowCollection(pRows) { Sheet = this };
        }
    }

    public partial class RowCollection
    {
        private readonly List<object[]> _Rows;

        internal RowCollection(List<object[]> pRows)
        {
            _Rows = pRows;
        }

        /// <summary>
        /// The index of the last row holding a value; 0 for an empty sheet.
        /// </summary>
        public int LastUsedIndex
        {
            get
            {
                for (int i = _Rows.Count - 1; i > 0; i--)
                {
                    if (Array.Exists(_Rows[i], _Value => _Value != null && !(_Value is DBNull) && Convert.ToString(_Value) != "")) return i;
                }
                return 0;
            }
        }

        public Row this[int pIndex]
        {
            get { return new Row(pIndex < _Rows.Count ? _Rows[pIndex] : new object[0]) { Sheet = Sheet, Index = pIndex }; }
        }
    }

    public partial class Row
    {
        private readonly object[] _Values;

        internal Row(object[] pValues)
        {
            _Values = pValues;
        }

        /// <summary>
        /// The number of columns read for this row (for the import dialog, not a DevExpress member).
        /// </summary>
        internal int Width
        {
            get { return _Values.Length; }
        }

        /// <summary>
        /// The cell in a column given by its letters, such as "A" or "BB".
        /// </summary>
        public Cell this[string pColumn]
        {
            get
            {
                int _Index = 0;
                foreach (char _Letter in pColumn.ToUpperInvariant()) _Index = _Index * 26 + (_Letter - 'A' + 1);
                _Index--;
                return new Cell(_Index >= 0 && _Index < _Values.Length ? _Values[_Index] : null);
            }
        }
    }

    public partial class Range
    {
        public CellValue Value { get; private set; }

        internal Range(object pValue)
        {
            Value = new CellValue(pValue is DBNull ? null : pValue);
        }
    }

    public partial class Cell : Range
    {
        internal Cell(object pValue) : base(pValue) { }
    }

    /// <summary>
    /// A cell's value: text, a number, a date or a truth value; empty shows as "".
    /// </summary>
    public partial class CellValue
    {
        private readonly object _Value;

        internal CellValue(object pValue)
        {
            _Value = pValue;
        }

        public override string ToString()
        {
            return _Value == null ? "" : Convert.ToString(_Value, CultureInfo.CurrentCulture);
        }
    }
}
