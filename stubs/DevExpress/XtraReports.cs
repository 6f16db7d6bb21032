// Stands in for DevExpress XtraReports (XtraReport and ReportPrintTool), which cannot be had here.
// A report lays the rows of its data member out as titled columns over the pages of a WinForms
// PrintDocument, between its header and footer lines, and keeps its layout (header lines and the
// columns' captions, widths, order and visibility) in a plain text file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;

namespace DevExpress.XtraReports.UI
{
    public class XRColumn
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        /// <summary>Hundredths of an inch.</summary>
        public int Width { get; set; }
        public bool Visible { get; set; } = true;
        public string Format { get; set; } = "";
    }

    public class XtraReport : IDisposable
    {
        public string Name { get; set; } = "";
        public string PrinterName { get; set; } = "";
        public object DataSource { get; set; }
        public string DataMember { get; set; } = "";
        public List<string> HeaderLines { get; } = new List<string>();
        public List<XRColumn> Columns { get; } = new List<XRColumn>();
        public List<string> FooterLines { get; } = new List<string>();

        public DataView GetRows()
        {
            if (DataSource is DataView) return (DataView)DataSource;
            if (DataSource is DataTable) return ((DataTable)DataSource).DefaultView;
            DataSet _Set = DataSource as DataSet;
            if (_Set == null || _Set.Tables.Count == 0) return null;
            return (string.IsNullOrEmpty(DataMember) ? _Set.Tables[0] : _Set.Tables[DataMember]).DefaultView;
        }

        public void SaveLayout(string pFileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(pFileName)));
            List<string> _Lines = HeaderLines.Select(_L => "header\t" + _L).ToList();
            _Lines.AddRange(Columns.Select(_C => string.Join("\t", "column", _C.FieldName, _C.Caption, _C.Width.ToString(), _C.Visible ? "1" : "0")));
            File.WriteAllLines(pFileName, _Lines);
        }

        /// <summary>
        /// Columns named in the file take its caption, width, visibility and order; the report's
        /// other columns follow them as they were.
        /// </summary>
        public void LoadLayout(string pFileName)
        {
            List<string> _Header = new List<string>();
            List<XRColumn> _Ordered = new List<XRColumn>();
            foreach (string[] _Parts in File.ReadAllLines(pFileName).Select(_L => _L.Split('\t')))
            {
                if (_Parts[0] == "header" && _Parts.Length > 1) _Header.Add(_Parts[1]);
                XRColumn _Column = _Parts[0] == "column" && _Parts.Length >= 5 ? Columns.FirstOrDefault(_C => _C.FieldName == _Parts[1]) : null;
                if (_Column == null || _Ordered.Contains(_Column)) continue;
                _Column.Caption = _Parts[2];
                _Column.Width = int.Parse(_Parts[3]);
                _Column.Visible = _Parts[4] == "1";
                _Ordered.Add(_Column);
            }
            _Ordered.AddRange(Columns.Where(_C => !_Ordered.Contains(_C)).ToList());
            Columns.Clear();
            Columns.AddRange(_Ordered);
            if (_Header.Count > 0)
            {
                HeaderLines.Clear();
                HeaderLines.AddRange(_Header);
            }
        }

        /// <summary>
        /// A document that prints the header lines (the first one as the title) and the column
        /// captions on every page, the rows below them, and the footer lines after the last row.
        /// </summary>
        public ReportDocument CreateDocument()
        {
            ReportDocument _Document = new ReportDocument { DocumentName = Name };
            // Printed as the preview draws it: A4 with half-inch margins.
            _Document.DefaultPageSettings.PaperSize = new PaperSize("A4", 827, 1169);
            _Document.DefaultPageSettings.Margins = new Margins(50, 50, 50, 50);
            int _Row = 0;
            int _Footer = 0;
            _Document.BeginPrint += (sender, e) => { _Row = 0; _Footer = 0; };
            _Document.PrintPage += (sender, e) =>
            {
                using (Font _Title = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold))
                using (Font _Font = new Font(FontFamily.GenericSansSerif, 9f))
                using (Font _Bold = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold))
                {
                    Rectangle _Area = e.MarginBounds;
                    float _Y = _Area.Top;
                    for (int i = 0; i < HeaderLines.Count; i++)
                    {
                        Font _LineFont = i == 0 ? _Title : _Font;
                        SizeF _Size = e.Graphics.MeasureString(HeaderLines[i], _LineFont, _Area.Width);
                        e.Graphics.DrawString(HeaderLines[i], _LineFont, Brushes.Black, new RectangleF(_Area.Left, _Y, _Area.Width, _Size.Height), new StringFormat { Alignment = i == 0 ? StringAlignment.Center : StringAlignment.Near });
                        _Y += _Size.Height + 2;
                    }
                    _Y += 6;
                    float _Height = _Font.GetHeight(e.Graphics) + 4;
                    List<XRColumn> _Visible = Columns.Where(_C => _C.Visible).ToList();
                    DataView _Rows = GetRows();
                    int _RowCount = _Rows == null ? 0 : _Rows.Count;
                    if (_Visible.Count > 0)
                    {
                        DrawRow(e.Graphics, _Bold, _Visible, _Area.Left, _Y, _Height, _C => _C.Caption);
                        _Y += _Height;
                        e.Graphics.DrawLine(Pens.Black, _Area.Left, _Y, _Area.Left + _Visible.Sum(_C => _C.Width), _Y);
                        while (_Row < _RowCount && _Y + _Height <= _Area.Bottom)
                        {
                            DataRowView _View = _Rows[_Row++];
                            DrawRow(e.Graphics, _Font, _Visible, _Area.Left, _Y, _Height, _C => FormatValue(_View[_C.FieldName], _C.Format));
                            _Y += _Height;
                        }
                    }
                    if (_Row >= _RowCount)
                    {
                        _Y += 6;
                        while (_Footer < FooterLines.Count && _Y + _Height <= _Area.Bottom)
                        {
                            SizeF _Size = e.Graphics.MeasureString(FooterLines[_Footer], _Font, _Area.Width);
                            e.Graphics.DrawString(FooterLines[_Footer++], _Font, Brushes.Black, new RectangleF(_Area.Left, _Y, _Area.Width, _Size.Height));
                            _Y += _Size.Height + 2;
                        }
                    }
                    e.HasMorePages = _Row < _RowCount || _Footer < FooterLines.Count;
                }
            };
            return _Document;
        }

        private static void DrawRow(Graphics pGraphics, Font pFont, List<XRColumn> pColumns, float pX, float pY, float pHeight, Func<XRColumn, string> pText)
        {
            foreach (XRColumn _Column in pColumns)
            {
                StringFormat _Format = new StringFormat { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap };
                if (_Column.Format.StartsWith("n")) _Format.Alignment = StringAlignment.Far;
                pGraphics.DrawString(pText(_Column), pFont, Brushes.Black, new RectangleF(pX + 2, pY + 2, _Column.Width - 4, pHeight - 2), _Format);
                pX += _Column.Width;
            }
        }

        private static string FormatValue(object pValue, string pFormat)
        {
            if (pValue == null || pValue == DBNull.Value) return "";
            return string.IsNullOrEmpty(pFormat) ? pValue.ToString() : string.Format("{0:" + pFormat + "}", pValue);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// A report's document, which also draws its pages as images for a preview, with no printer
    /// needed.
    /// </summary>
    public class ReportDocument : PrintDocument
    {
        /// <summary>
        /// The pages on A4 at 100 dots an inch, with half-inch margins.
        /// </summary>
        public List<Bitmap> RenderPages()
        {
            List<Bitmap> _Pages = new List<Bitmap>();
            OnBeginPrint(new PrintEventArgs());
            PrintPageEventArgs _Args;
            do
            {
                Bitmap _Page = new Bitmap(827, 1169);
                using (Graphics _Graphics = Graphics.FromImage(_Page))
                {
                    _Graphics.Clear(Color.White);
                    _Graphics.PageUnit = GraphicsUnit.Display;
                    _Args = new PrintPageEventArgs(_Graphics, new Rectangle(50, 50, 727, 1069), new Rectangle(0, 0, 827, 1169), null);
                    OnPrintPage(_Args);
                }
                _Pages.Add(_Page);
            } while (_Args.HasMorePages && !_Args.Cancel);
            OnEndPrint(new PrintEventArgs());
            return _Pages;
        }
    }

    /// <summary>
    /// Prints a report on its printer, or on the default printer when it names none.
    /// </summary>
    public class ReportPrintTool : IDisposable
    {
        private readonly XtraReport _Report;

        public ReportPrintTool(XtraReport pReport)
        {
            _Report = pReport;
        }

        public void Print()
        {
            // A printer that is not installed is told to the user, as a failed print is.
            List<string> _Installed = PrinterSettings.InstalledPrinters.Cast<string>().ToList();
            string _Printer = string.IsNullOrEmpty(_Report.PrinterName) ? _Installed.FirstOrDefault(_P => new PrinterSettings { PrinterName = _P }.IsDefaultPrinter) : _Report.PrinterName;
            if (_Printer == null || !_Installed.Contains(_Printer))
            {
                System.Windows.Forms.MessageBox.Show(_Printer == null ? "No printers are installed." : string.Format("Printer '{0}' is not installed.", _Printer), _Report.Name);
                return;
            }
            using (PrintDocument _Document = _Report.CreateDocument())
            {
                _Document.PrinterSettings.PrinterName = _Printer;
                _Document.PrintController = new BaseGround.Report.TableReport.PagePrintController();
                _Document.Print();
            }
        }

        public void Dispose()
        {
        }
    }
}
