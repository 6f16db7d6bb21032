// Stand-in for DevExpress.Utils and DevExpress.Data (the appearance, format and summary kinds the
// grid stand-in reads), which cannot be had here.
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        Default,
        True,
        False
    }

    public enum FormatType
    {
        None,
        Numeric,
        DateTime
    }

    public enum HorzAlignment
    {
        Default,
        Near,
        Center,
        Far
    }

    /// <summary>
    /// How a value shows: FormatString is a .NET format such as "n2" or "yyyy/MM/dd".
    /// </summary>
    public class FormatInfo
    {
        public FormatType FormatType { get; set; } = FormatType.None;
        public string FormatString { get; set; } = "";
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; } = HorzAlignment.Default;
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }

    /// <summary>
    /// The look of one part of a grid or an editor; a null Font keeps the control's own.
    /// </summary>
    public class AppearanceObject
    {
        private Font _Font = null;

        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        public Font Font
        {
            get { return _Font; }
            set { _Font = value; Options.UseFont = value != null; }
        }
    }
}

namespace DevExpress.Data
{
    public enum SummaryItemType
    {
        Sum,
        Count
    }
}
