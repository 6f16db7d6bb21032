// Stand-in for the DevExpress XtraEditors in-place editors (repository items) that a grid column
// takes as its ColumnEdit, which cannot be had here. Each one gives the grid stand-in the
// DataGridView column that edits its cells: a lookup list, a date box or a button.
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraEditors
{
    public enum ImageLocation
    {
        Default,
        MiddleCenter
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType
    {
        None,
        DateTime
    }

    public class MaskProperties
    {
        public MaskType MaskType { get; set; } = MaskType.None;
        public string EditMask { get; set; } = "";
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Ellipsis,
        Combo,
        Glyph
    }

    public enum TextEditStyles
    {
        Standard,
        HideTextEditor
    }

    public class EditorButton
    {
        public string Caption { get; set; } = "";
        public ImageLocation ImageLocation { get; set; } = ImageLocation.Default;
        public ButtonPredefines Kind { get; set; } = ButtonPredefines.Ellipsis;

        public EditorButton() { }

        public EditorButton(ButtonPredefines pKind) { Kind = pKind; }
    }

    public class EditorButtonCollection : Collection<EditorButton>
    {
        public void AddRange(EditorButton[] pButtons)
        {
            foreach (EditorButton _Button in pButtons) Add(_Button);
        }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

    public class ButtonPressedEventArgs : EventArgs
    {
        public EditorButton Button { get; private set; }

        public ButtonPressedEventArgs(EditorButton pButton) { Button = pButton; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public abstract class RepositoryItem
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceReadOnly { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        /// <summary>
        /// The DataGridView column that shows and edits the cells of a grid column using this item.
        /// </summary>
        internal virtual DataGridViewColumn CreateGridColumn()
        {
            DataGridViewTextBoxColumn _Result = new DataGridViewTextBoxColumn();
            _Result.DefaultCellStyle.Format = DisplayFormat.FormatString;
            if (Appearance.Font != null) _Result.DefaultCellStyle.Font = Appearance.Font;
            return _Result;
        }

        internal virtual void FormatCell(DataGridViewCellFormattingEventArgs e) { }

        internal virtual void ParseCell(DataGridViewCellParsingEventArgs e) { }

        internal virtual void ContentClick(ColumnView pView) { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public MaskProperties Mask { get; } = new MaskProperties();
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get; set; } = TextEditStyles.Standard;

        public event ButtonPressedEventHandler ButtonClick;

        public RepositoryItemButtonEdit()
        {
            Buttons.Add(new EditorButton());
        }

        /// <summary>
        /// With the text hidden the cell is the first button alone, captioned.
        /// </summary>
        internal override DataGridViewColumn CreateGridColumn()
        {
            if (TextEditStyle != TextEditStyles.HideTextEditor) return base.CreateGridColumn();
            return new DataGridViewButtonColumn { Text = Buttons.Count > 0 ? Buttons[0].Caption : "", UseColumnTextForButtonValue = true };
        }

        /// <summary>
        /// A click on a cell's button: the grid has already focused its row.
        /// </summary>
        internal override void ContentClick(ColumnView pView)
        {
            if (TextEditStyle == TextEditStyles.HideTextEditor && ButtonClick != null && Buttons.Count > 0) ButtonClick(this, new ButtonPressedEventArgs(Buttons[0]));
        }
    }

    /// <summary>
    /// A date typed in the cell is read with the mask (or the display format); an empty cell is null.
    /// </summary>
    public class RepositoryItemDateEdit : RepositoryItemButtonEdit
    {
        internal override void ParseCell(DataGridViewCellParsingEventArgs e)
        {
            string _Text = Convert.ToString(e.Value).Trim();
            string _Format = !string.IsNullOrEmpty(Mask.EditMask) ? Mask.EditMask : DisplayFormat.FormatString;
            DateTime _Date;
            if (_Text == "")
                e.Value = DBNull.Value;
            else if (!string.IsNullOrEmpty(_Format) && DateTime.TryParseExact(_Text, _Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out _Date))
                e.Value = _Date;
            else if (DateTime.TryParse(_Text, out _Date))
                e.Value = _Date;
            else
                return;
            e.ParsingApplied = true;
        }
    }

    /// <summary>
    /// A list of the DataSource's rows: the cell shows DisplayMember and stores ValueMember; a value
    /// not in the list shows NullText.
    /// </summary>
    public class RepositoryItemGridLookUpEdit : RepositoryItemButtonEdit
    {
        public object DataSource { get; set; }
        public string DisplayMember { get; set; } = "";
        public string ValueMember { get; set; } = "";
        public string NullText { get; set; } = "";
        public AppearanceObject AppearanceDropDown { get; } = new AppearanceObject();

        /// <summary>
        /// The popup's columns and options.
        /// </summary>
        public GridView View { get; } = new GridView();

        internal override DataGridViewColumn CreateGridColumn()
        {
            DataGridViewComboBoxColumn _Result = new DataGridViewComboBoxColumn
            {
                DataSource = DataSource,
                DisplayMember = DisplayMember,
                ValueMember = ValueMember,
                DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton,
                FlatStyle = FlatStyle.Flat
            };
            if (Appearance.Font != null) _Result.DefaultCellStyle.Font = Appearance.Font;
            return _Result;
        }

        internal override void FormatCell(DataGridViewCellFormattingEventArgs e)
        {
            if (FindRow(e.Value) == null)
            {
                e.Value = NullText;
                e.FormattingApplied = true;
            }
        }

        private DataRowView FindRow(object pValue)
        {
            DataView _View = DataSource is DataTable ? ((DataTable)DataSource).DefaultView : DataSource as DataView;
            if (_View == null || pValue == null || pValue is DBNull) return null;
            foreach (DataRowView _Row in _View)
            {
                if (Equals(Convert.ToString(_Row[ValueMember]), Convert.ToString(pValue))) return _Row;
            }
            return null;
        }
    }
}
