using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace rental.General
{
    /// <summary>
    /// Captioned fields laid out in ColumnCount columns from ControlInfoList, a new column starting
    /// at each NewColumn entry: a text box, or for a DateTime field a date picker that may be left
    /// blank (unchecked).
    /// </summary>
    public class CaptionEdit : UserControl
    {
        private const string DateFormat = "yyyy/MM/dd";

        public class ControlInfo
        {
            public string Caption { get; private set; }
            public string Key { get; private set; }
            public bool ShowInList { get; set; }
            public Type ValueType { get; set; } = typeof(string);
            public int TextRowCount { get; set; } = 1;
            /// <summary>
            /// A heading with no field of its own, over its Children.
            /// </summary>
            public bool CaptionOnly { get; set; }
            public int LeftMargin { get; set; }
            public Dictionary<string, ControlInfo> Children { get; } = new Dictionary<string, ControlInfo>();
            /// <summary>
            /// The value RefreshValue shows; it starts as the default value.
            /// </summary>
            public string Value { get; set; }

            internal Control Input = null;
            private string _LoadedValue = "";

            public ControlInfo(string pCaption, string pKey, string pDefaultValue)
            {
                Caption = pCaption;
                Key = pKey;
                Value = pDefaultValue;
            }

            /// <summary>
            /// Shows Value in the field and keeps it as the value last loaded.
            /// </summary>
            public void RefreshValue()
            {
                _LoadedValue = Value ?? "";
                DateTimePicker _Picker = Input as DateTimePicker;
                DateTime _Date;
                if (_Picker != null)
                {
                    _Picker.Checked = DateTime.TryParse(_LoadedValue, out _Date);
                    if (_Picker.Checked) _Picker.Value = _Date;
                    _Picker.CustomFormat = _Picker.Checked ? DateFormat : " ";
                }
                else if (Input != null) Input.Text = _LoadedValue;
            }

            /// <summary>
            /// The field as it stands, or with pLoaded the value last loaded into it.
            /// </summary>
            public string GetValue(bool pLoaded)
            {
                if (pLoaded) return _LoadedValue;
                DateTimePicker _Picker = Input as DateTimePicker;
                if (_Picker != null) return _Picker.Checked ? _Picker.Value.ToString(DateFormat, CultureInfo.InvariantCulture) : "";
                return Input != null ? Input.Text : Value;
            }
        }

        public class NewColumn : ControlInfo
        {
            public NewColumn() : base("", "", "")
            {
            }
        }

        public Dictionary<string, ControlInfo> ControlInfoList { get; } = new Dictionary<string, ControlInfo>();
        public Dictionary<string, TextBox> TextBoxList { get; } = new Dictionary<string, TextBox>();
        public int ColumnCount { get; set; } = 1;

        /// <summary>
        /// Builds the fields of ControlInfoList, each showing its value.
        /// </summary>
        public void LoadControlInfo()
        {
            Controls.Clear();
            TextBoxList.Clear();
            TableLayoutPanel _Table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = ColumnCount, RowCount = 1, AutoScroll = true };
            List<TableLayoutPanel> _Columns = new List<TableLayoutPanel>();
            for (int i = 0; i < ColumnCount; i++)
            {
                _Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / ColumnCount));
                TableLayoutPanel _Column = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
                _Column.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                _Column.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
                _Table.Controls.Add(_Column, i, 0);
                _Columns.Add(_Column);
            }
            int _Index = 0;
            foreach (ControlInfo _Info in ControlInfoList.Values)
            {
                if (_Info is NewColumn) _Index = Math.Min(_Index + 1, ColumnCount - 1);
                else AddField(_Columns[_Index], _Info, 0);
            }
            Controls.Add(_Table);
        }

        private void AddField(TableLayoutPanel pColumn, ControlInfo pInfo, int pMargin)
        {
            Label _Caption = new Label { Text = pInfo.Caption, AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top, Margin = new Padding(3 + pMargin, 7, 3, 3) };
            pColumn.Controls.Add(_Caption);
            if (pInfo.CaptionOnly)
            {
                pColumn.SetColumnSpan(_Caption, 2);
                foreach (ControlInfo _Child in pInfo.Children.Values) AddField(pColumn, _Child, pMargin + pInfo.LeftMargin);
                return;
            }
            if (pInfo.ValueType == typeof(DateTime))
            {
                DateTimePicker _Picker = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = DateFormat, ShowCheckBox = true, Width = 160 };
                _Picker.ValueChanged += (sender, e) => _Picker.CustomFormat = _Picker.Checked ? DateFormat : " ";
                pInfo.Input = _Picker;
            }
            else
            {
                TextBox _Text = new TextBox { Multiline = pInfo.TextRowCount > 1, Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top };
                if (_Text.Multiline) _Text.Height = pInfo.TextRowCount * 22;
                TextBoxList[pInfo.Key] = _Text;
                pInfo.Input = _Text;
            }
            pInfo.Input.Name = pInfo.Key;
            pColumn.Controls.Add(pInfo.Input);
            pInfo.RefreshValue();
        }

        /// <summary>
        /// Text fields from key -> (caption, value) pairs; a "newcolumn" caption starts a column.
        /// </summary>
        public void LoadSetting(Dictionary<string, KeyValuePair<string, string>> pSetting)
        {
            ControlInfoList.Clear();
            foreach (var _Item in pSetting)
            {
                ControlInfoList[_Item.Key] = _Item.Value.Key == "newcolumn" ? new NewColumn() : new ControlInfo(_Item.Value.Key, _Item.Key, _Item.Value.Value);
            }
            LoadControlInfo();
        }

        /// <summary>
        /// The child field of this key under any heading, or null.
        /// </summary>
        public ControlInfo GetChildControl(string pKey)
        {
            return ControlInfoList.Values.SelectMany(_Info => _Info.Children.Values).FirstOrDefault(_Child => _Child.Key == pKey);
        }

        /// <summary>
        /// The fields, headings' children included, whose value is of this type.
        /// </summary>
        public IEnumerable<ControlInfo> GetControlByType(Type pType)
        {
            return ControlInfoList.Values.Concat(ControlInfoList.Values.SelectMany(_Info => _Info.Children.Values))
                .Where(_Info => !_Info.CaptionOnly && !(_Info is NewColumn) && _Info.ValueType == pType);
        }
    }
}
