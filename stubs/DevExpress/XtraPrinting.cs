// Stand-in for DevExpress.XtraPrinting (PrintingSystem and PrintableComponentLink, which page a
// component for preview and printing), which cannot be had here. The link pages the spreadsheet
// stand-in through WinForms printing: the paper, orientation and margins as given, the columns
// scaled to the page width.
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.XtraSpreadsheet;

namespace DevExpress.XtraPrinting
{
    public class XtraPageSettings
    {
        public bool Landscape { get; set; }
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
        public string PaperName { get; set; } = "";
        public PaperKind PaperKind { get; set; } = PaperKind.A4;
        public bool Landscape { get; set; }

        public PrintableComponentLink(PrintingSystem pPrintingSystem)
        {
            PrintingSystem = pPrintingSystem;
        }

        public void ShowPreviewDialog()
        {
            using (PrintDocument _Document = CreateDocument())
            using (PrintPreviewDialog _Dialog = new PrintPreviewDialog { Document = _Document, Width = 1000, Height = 750 })
            {
                _Dialog.ShowDialog();
            }
        }

        /// <summary>
        /// Prints to the named printer, or to the default one when the name is empty.
        /// </summary>
        public void Print(string pPrinterName)
        {
            using (PrintDocument _Document = CreateDocument())
            {
                if (!string.IsNullOrEmpty(pPrinterName)) _Document.PrinterSettings.PrinterName = pPrinterName;
                _Document.Print();
            }
        }

        internal PrintDocument CreateDocument()
        {
            PrintDocument _Document = new PrintDocument();
            _Document.DefaultPageSettings.PaperSize = PaperKind == PaperKind.A4 ? new PaperSize("A4", 827, 1169) { RawKind = (int)PaperKind.A4 } : new PaperSize("Letter", 850, 1100) { RawKind = (int)PaperKind.Letter };
            _Document.DefaultPageSettings.Landscape = Landscape || PrintingSystem.PageSettings.Landscape;
            Margins _Margins = Margins ?? PrintingSystem.PageMargins;
            _Document.DefaultPageSettings.Margins = new Margins(_Margins.Left, _Margins.Right, _Margins.Top, _Margins.Bottom);
            _Document.OriginAtMargins = false;
            int _NextRow = 0;
            _Document.BeginPrint += (sender, e) => _NextRow = 0;
            _Document.PrintPage += (sender, e) =>
            {
                SpreadsheetControl _Sheet = Component as SpreadsheetControl;
                _NextRow = _Sheet == null ? -1 : _Sheet.DrawPage(e.Graphics, e.MarginBounds, _NextRow);
                e.HasMorePages = _NextRow >= 0;
            };
            return _Document;
        }
    }
}
