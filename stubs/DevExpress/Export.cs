// Stand-in for DevExpress.Export's export types, which cannot be had here: the reports' Excel
// export (GridReport.ExportExcel) writes the grid as shown for DataAware, and only the column
// captions and rows for Default.
namespace DevExpress.Export
{
    public enum ExportType
    {
        Default,
        DataAware
    }
}
