using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace BaseGround.Report
{
    /// <summary>
    /// A table laid out on A4 pages: the title and sub-title lines head every page, then the
    /// column captions and the report's lines. Show previews the pages (they print from the
    /// preview) or prints them to the report printer of this machine.
    /// </summary>
    public class TableReport : PrintDocument
    {
        public enum LineKind { Row, Group, Total }

        public class Column
        {
            public string Caption;
            public string Field;
            public int Width;
            public string Format;
            public StringAlignment Alignment;
        }

        public class Line
        {
            public LineKind Kind;
            public string[] Cells;
        }

        public string Title { get; set; }
        public string SubTitle { get; set; }
        public List<Column> Columns { get; } = new List<Column>();
        public List<Line> Lines { get; } = new List<Line>();

        private int _NextLine = 0;
        private int _Page = 0;

        public TableReport(string pTitle, string pSubTitle)
        {
            Title = pTitle ?? "";
            SubTitle = pSubTitle ?? "";
            DocumentName = Title;
            DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169);
            DefaultPageSettings.Margins = new Margins(50, 50, 50, 50);
            PrintController = new PagePrintController();
        }

        public void AddColumn(string pCaption, string pField, int pWidth, string pFormat = "", StringAlignment pAlignment = StringAlignment.Near)
        {
            Columns.Add(new Column { Caption = pCaption, Field = pField, Width = pWidth, Format = pFormat, Alignment = pAlignment });
        }

        /// <summary>
        /// One line from a row: each column's field in the column's format.
        /// </summary>
        public void AddRow(DataRowView pRow)
        {
            string[] _Cells = new string[Columns.Count];
            for (int i = 0; i < Columns.Count; i++)
            {
                object _Value = pRow.Row.Table.Columns.Contains(Columns[i].Field) ? pRow[Columns[i].Field] : null;
                _Cells[i] = FormatValue(_Value, Columns[i].Format);
            }
            Lines.Add(new Line { Kind = LineKind.Row, Cells = _Cells });
        }

        public void AddLine(LineKind pKind, params string[] pCells)
        {
            Lines.Add(new Line { Kind = pKind, Cells = pCells });
        }

        public static string FormatValue(object pValue, string pFormat)
        {
            if (pValue == null || pValue is DBNull) return "";
            if (!string.IsNullOrEmpty(pFormat) && pValue is IFormattable) return ((IFormattable)pValue).ToString(pFormat, null);
            return pValue.ToString();
        }

        /// <summary>
        /// The sum of a decimal field over the rows, as the reports' totals.
        /// </summary>
        public static decimal Sum(IEnumerable<DataRowView> pRows, string pField)
        {
            decimal _Sum = 0;
            foreach (DataRowView _Row in pRows)
            {
                if (!(_Row[pField] is DBNull)) _Sum += Convert.ToDecimal(_Row[pField]);
            }
            return _Sum;
        }

        /// <summary>
        /// Preview shows the pages in a window with 列印 and 關閉; otherwise they go to the report
        /// printer of this machine (or the default one).
        /// </summary>
        public void Show(bool pPreview)
        {
            if (pPreview)
            {
                using (Form _Preview = new PreviewForm(this)) _Preview.ShowDialog();
            }
            else PrintToPrinter();
        }

        /// <summary>
        /// Names the printer saved in 其他設定 under pKey, if any. Mono fails reading a printer this
        /// machine cannot reach; that is left to Print to tell.
        /// </summary>
        protected void SetPrinter(string pKey)
        {
            string _Printer = rental.Common.GetRegisterValue("Printer", pKey, "");
            try
            {
                if (!string.IsNullOrEmpty(_Printer)) PrinterSettings.PrinterName = _Printer;
            }
            catch (Exception)
            {
            }
        }

        public virtual void PrintToPrinter()
        {
            SetPrinter("reportprinter");
            try
            {
                Print();
            }
            catch (InvalidPrinterException ex)
            {
                rental.Common.ShowMessage(ex.Message, SeasonWorkshopCore.General.Message.MessageType.Error);
            }
        }

        /// <summary>
        /// The pages drawn on A4 images at 100 dpi, as they print (a hundredth of an inch to the
        /// pixel).
        /// </summary>
        public List<Bitmap> RenderPages()
        {
            List<Bitmap> _Pages = new List<Bitmap>();
            // The page settings are not read here: they need an installed printer.
            Rectangle _PageBounds = new Rectangle(0, 0, 827, 1169);
            Rectangle _MarginBounds = new Rectangle(50, 50, _PageBounds.Width - 100, _PageBounds.Height - 100);
            OnBeginPrint(new PrintEventArgs());
            PrintPageEventArgs _Args;
            do
            {
                Bitmap _Page = new Bitmap(_PageBounds.Width, _PageBounds.Height);
                _Page.SetResolution(100, 100);
                using (Graphics _Graphics = Graphics.FromImage(_Page))
                {
                    _Graphics.Clear(Color.White);
                    _Args = new PrintPageEventArgs(_Graphics, _MarginBounds, _PageBounds, DefaultPageSettings);
                    OnPrintPage(_Args);
                }
                _Pages.Add(_Page);
            } while (_Args.HasMorePages && !_Args.Cancel);
            // No OnEndPrint: the pages are only drawn, and a document may count its ends as prints.
            return _Pages;
        }

        /// <summary>
        /// The preview window: the pages one under another, 列印 prints them.
        /// </summary>
        public class PreviewForm : Form
        {
            public TableReport Report { get; private set; }
            public List<Bitmap> Pages { get; private set; }

            public PreviewForm(TableReport pReport)
            {
                Report = pReport;
                Pages = pReport.RenderPages();
                Text = pReport.Title;
                Size = new Size(900, 800);
                StartPosition = FormStartPosition.CenterParent;
                Font = new Font(Font.FontFamily, 12f);

                FlowLayoutPanel _Buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(5) };
                Button _Print = new Button { Text = "列印", Size = new Size(90, 40) };
                _Print.Click += (sender, e) => Report.PrintToPrinter();
                Button _Close = new Button { Text = "關閉", Size = new Size(90, 40) };
                _Close.Click += (sender, e) => Close();
                _Buttons.Controls.AddRange(new Control[] { _Print, _Close });

                FlowLayoutPanel _PagePanel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, BackColor = Color.Gray };
                foreach (Bitmap _Page in Pages) _PagePanel.Controls.Add(new PictureBox { Image = _Page, Size = _Page.Size, Margin = new Padding(10) });
                Controls.Add(_PagePanel);
                Controls.Add(_Buttons);
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing) Pages.ForEach(_Page => _Page.Dispose());
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Prints each page as the preview draws it: on an image at 100 dpi (three pixels to a
        /// hundredth of an inch), which then goes on the printer's page. Mono's printer surface
        /// places text apart from lines and clips it to the wrong layout rectangle.
        /// </summary>
        public class PagePrintController : PrintController
        {
            private readonly PrintController _Printer = new StandardPrintController();
            private Graphics _PrinterGraphics;
            private Graphics _PageGraphics;
            private Bitmap _Page;

            public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
            {
                _Printer.OnStartPrint(document, e);
            }

            public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
            {
                _PrinterGraphics = _Printer.OnStartPage(document, e);
                Rectangle _Bounds = PageBounds(e);
                _Page = new Bitmap(_Bounds.Width * 3, _Bounds.Height * 3);
                _Page.SetResolution(100, 100);
                _PageGraphics = Graphics.FromImage(_Page);
                _PageGraphics.Clear(Color.White);
                _PageGraphics.ScaleTransform(3, 3);
                return _PageGraphics;
            }

            public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
            {
                _PageGraphics.Dispose();
                _PrinterGraphics.DrawImage(_Page, PageBounds(e));
                _Page.Dispose();
                _Printer.OnEndPage(document, e);
            }

            public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
            {
                // The pages are already landscape: sent as landscape too, CUPS turns all but the first.
                bool _Landscape = document.DefaultPageSettings.Landscape;
                document.DefaultPageSettings.Landscape = false;
                _Printer.OnEndPrint(document, e);
                document.DefaultPageSettings.Landscape = _Landscape;
            }

            /// <summary>
            /// The page's bounds, turned for a landscape page: Mono hands over the portrait paper size.
            /// </summary>
            private static Rectangle PageBounds(PrintPageEventArgs e)
            {
                Rectangle _Bounds = e.PageBounds;
                return e.PageSettings.Landscape && _Bounds.Width < _Bounds.Height ? new Rectangle(_Bounds.X, _Bounds.Y, _Bounds.Height, _Bounds.Width) : _Bounds;
            }
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            base.OnBeginPrint(e);
            _NextLine = 0;
            _Page = 0;
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            _Page++;
            Graphics _G = e.Graphics;
            Rectangle _Area = e.MarginBounds;
            using (Font _TitleFont = new Font(FontFamily.GenericSansSerif, 16f, FontStyle.Bold))
            using (Font _Font = new Font(FontFamily.GenericSansSerif, 9f))
            using (Font _BoldFont = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold))
            using (StringFormat _Center = new StringFormat { Alignment = StringAlignment.Center })
            {
                float _Y = _Area.Top;
                _G.DrawString(Title, _TitleFont, Brushes.Black, new RectangleF(_Area.Left, _Y, _Area.Width, _TitleFont.Height * 1.5f), _Center);
                _Y += _TitleFont.Height * 1.5f;
                foreach (string _Sub in SubTitle.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    _G.DrawString(_Sub, _Font, Brushes.Black, new RectangleF(_Area.Left, _Y, _Area.Width, _Font.Height * 1.5f), _Center);
                    _Y += _Font.Height * 1.5f;
                }
                _Y += 8;

                // Column widths are scaled to the page width.
                float _Total = 0;
                foreach (Column _Column in Columns) _Total += _Column.Width;
                float[] _X = new float[Columns.Count + 1];
                _X[0] = _Area.Left;
                for (int i = 0; i < Columns.Count; i++) _X[i + 1] = _X[i] + _Area.Width * Columns[i].Width / _Total;

                float _RowHeight = _Font.Height * 1.5f;
                string[] _Captions = Columns.ConvertAll(_C => _C.Caption).ToArray();
                DrawCells(_G, _Captions, _X, _Y, _RowHeight, _BoldFont);
                _Y += _RowHeight;
                _G.DrawLine(Pens.Black, _Area.Left, _Y, _Area.Right, _Y);

                float _Bottom = _Area.Bottom - _RowHeight;
                while (_NextLine < Lines.Count && _Y + _RowHeight <= _Bottom)
                {
                    Line _Line = Lines[_NextLine++];
                    if (_Line.Kind == LineKind.Total) _G.DrawLine(Pens.Black, _Area.Left, _Y + 1, _Area.Right, _Y + 1);
                    // A group line's text runs across the whole width.
                    if (_Line.Kind == LineKind.Group) _G.DrawString(_Line.Cells[0], _BoldFont, Brushes.Black, _Area.Left + 2, _Y + 2);
                    else DrawCells(_G, _Line.Cells, _X, _Y + 2, _RowHeight, _Line.Kind == LineKind.Row ? _Font : _BoldFont);
                    _Y += _RowHeight + (_Line.Kind == LineKind.Total ? 6 : 0);
                }

                using (StringFormat _Right = new StringFormat { Alignment = StringAlignment.Far })
                {
                    _G.DrawString(string.Format("第 {0} 頁", _Page), _Font, Brushes.Black, new RectangleF(_Area.Left, _Area.Bottom - _Font.Height, _Area.Width, _Font.Height), _Right);
                }
            }
            e.HasMorePages = _NextLine < Lines.Count;
        }

        private void DrawCells(Graphics pGraphics, string[] pCells, float[] pX, float pY, float pHeight, Font pFont)
        {
            for (int i = 0; i < pCells.Length && i < Columns.Count; i++)
            {
                using (StringFormat _Format = new StringFormat { Alignment = Columns[i].Alignment, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
                {
                    pGraphics.DrawString(pCells[i] ?? "", pFont, Brushes.Black, new RectangleF(pX[i] + 2, pY, pX[i + 1] - pX[i] - 4, pHeight), _Format);
                }
            }
        }
    }
}
