// Stand-in for DevExpress.XtraPrinting (PrintingSystem and PrintableComponentLink, which page a
// component for preview and printing), which cannot be had here. The link pages the spreadsheet
// stand-in through WinForms printing: the paper, orientation and margins as given, the columns
// scaled to the page width when the sheet is fitted to it, else paged as the rows are.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.XtraSpreadsheet;

namespace DevExpress.XtraPrinting
{
    public class XtraPageSettings
    {
        public bool Landscape { get; set; }
        public string PrinterName { get; set; } = "";
    }

    public class PrintingSystem
    {
        public XtraPageSettings PageSettings { get; } = new XtraPageSettings();

        /// <summary>
        /// In hundredths of an inch.
        /// </summary>
        public Margins PageMargins { get; set; } = new Margins(100, 100, 100, 100);
    }

    public class PrintableComponentLink
    {
        public PrintingSystem PrintingSystem { get; private set; }
        public IComponent Component { get; set; }
        public Margins Margins { get; set; }
        public PaperKind PaperKind { get; set; } = PaperKind.A4;
        public bool Landscape { get; set; }

        public PrintableComponentLink(PrintingSystem pPrintingSystem)
        {
            PrintingSystem = pPrintingSystem;
        }

        /// <summary>
        /// Shows the pages, drawn as they would print on images (one pixel to a hundredth of an
        /// inch), in a window that can print them.
        /// </summary>
        public void ShowPreviewDialog()
        {
            List<Image> _Images = GetPageImages();
            using (Form _Preview = new Form { Text = "預覽列印", Width = 1000, Height = 750, StartPosition = FormStartPosition.CenterParent })
            {
                FlowLayoutPanel _Pages = new FlowLayoutPanel { Name = "aPages", Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false, BackColor = Color.Gray };
                foreach (Image _Page in _Images)
                {
                    _Pages.Controls.Add(new PictureBox { Image = _Page, SizeMode = PictureBoxSizeMode.Zoom, Width = 940, Height = 940 * _Page.Height / _Page.Width, Margin = new Padding(10) });
                }
                FlowLayoutPanel _Buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40 };
                Button _Print = new Button { Text = "列印", Width = 90, Height = 32 };
                _Print.Click += (sender, e) => Print(PrintingSystem.PageSettings.PrinterName);
                Button _Close = new Button { Text = "關閉", Width = 90, Height = 32 };
                _Close.Click += (sender, e) => _Preview.Close();
                _Buttons.Controls.AddRange(new Control[] { _Print, _Close });
                _Preview.Controls.Add(_Pages);
                _Preview.Controls.Add(_Buttons);
                _Preview.ShowDialog();
                foreach (Image _Page in _Images) _Page.Dispose();
            }
        }

        /// <summary>
        /// Prints to the named printer, or to the default one when the name is empty; a missing
        /// printer is told in a message, as the print system does.
        /// </summary>
        public void Print(string pPrinterName)
        {
            using (PrintDocument _Document = CreateDocument())
            {
                try
                {
                    if (!string.IsNullOrEmpty(pPrinterName)) _Document.PrinterSettings.PrinterName = pPrinterName;
                }
                catch (Exception)
                {
                    // Mono fails reading a printer it cannot reach; Print below tells so.
                }
                try
                {
                    _Document.Print();
                }
                catch (InvalidPrinterException ex)
                {
                    MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private List<Image> GetPageImages()
        {
            List<Image> _Images = new List<Image>();
            SpreadsheetControl _Sheet = Component as SpreadsheetControl;
            Rectangle _Bounds = SheetBounds();
            Margins _Margins = Margins ?? PrintingSystem.PageMargins;
            int _NextRow = 0, _NextColumn = 0;
            bool _More = _Sheet != null;
            while (_More)
            {
                Bitmap _Page = new Bitmap(_Bounds.Right + _Margins.Right, _Bounds.Bottom + _Margins.Bottom);
                using (Graphics _Graphics = Graphics.FromImage(_Page))
                {
                    _Graphics.Clear(Color.White);
                    _More = _Sheet.DrawPage(_Graphics, _Bounds, ref _NextRow, ref _NextColumn);
                }
                _Images.Add(_Page);
            }
            return _Images;
        }

        /// <summary>
        /// The page, turned when landscape, less its margins: where the sheet is drawn, on screen and on paper.
        /// </summary>
        private Rectangle SheetBounds()
        {
            Size _Paper = PaperKind == PaperKind.A4 ? new Size(827, 1169) : new Size(850, 1100);
            if (Landscape || PrintingSystem.PageSettings.Landscape) _Paper = new Size(_Paper.Height, _Paper.Width);
            Margins _Margins = Margins ?? PrintingSystem.PageMargins;
            return new Rectangle(_Margins.Left, _Margins.Top, _Paper.Width - _Margins.Left - _Margins.Right, _Paper.Height - _Margins.Top - _Margins.Bottom);
        }

        internal PrintDocument CreateDocument()
        {
            PrintDocument _Document = new PrintDocument();
            _Document.DefaultPageSettings.PaperSize = PaperKind == PaperKind.A4 ? new PaperSize("A4", 827, 1169) { RawKind = (int)PaperKind.A4 } : new PaperSize("Letter", 850, 1100) { RawKind = (int)PaperKind.Letter };
            _Document.DefaultPageSettings.Landscape = Landscape || PrintingSystem.PageSettings.Landscape;
            Margins _Margins = Margins ?? PrintingSystem.PageMargins;
            _Document.DefaultPageSettings.Margins = new Margins(_Margins.Left, _Margins.Right, _Margins.Top, _Margins.Bottom);
            _Document.OriginAtMargins = false;
            _Document.PrintController = new BaseGround.Report.TableReport.PagePrintController();
            int _NextRow = 0, _NextColumn = 0;
            _Document.BeginPrint += (sender, e) => _NextRow = _NextColumn = 0;
            _Document.PrintPage += (sender, e) =>
            {
                SpreadsheetControl _Sheet = Component as SpreadsheetControl;
                e.HasMorePages = _Sheet != null && _Sheet.DrawPage(e.Graphics, SheetBounds(), ref _NextRow, ref _NextColumn);
            };
            return _Document;
        }
    }
}
