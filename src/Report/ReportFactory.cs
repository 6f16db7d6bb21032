/*
 * Declares the invoice report kinds and the contract a report implements: its data as a DataSet or
 * DataTable, a settable title, a filter message and a footer grid layout taken from a stream.
 */
using memdb;
using System.Data;

namespace rental.Report
{
    /// <summary>
    /// Values start at 1, so a default of 0 matches no report kind.
    /// </summary>
    public enum ReportType : int
    {
        /// <summary>
        /// 任意のＧＬコードで集計した請求残高一覧
        /// </summary>
        InvoiceGL = 1,
        /// <summary>
        /// ＧＬコード別で集計した請求残高一覧
        /// </summary>
        InvoiceTotalGrouping = 2,
        /// <summary>
        /// 手数料単位の残高一覧
        /// </summary>
        InvoiceBalanceDetails = 3,
        /// <summary>
        /// 入金未登録再度対象
        /// </summary>
        InvoiceOutstanding = 4
    }

    public interface IReport
    {
        DataSet GetDataSet();

        DataTable GetDataTable();    

        string Title { get; set; }

        void SetFilter(string pMessage);

        void SetFooterGridLayout(rental.General.GridFooterControl pGridFooter, System.IO.MemoryStream pStream);
    }
}
