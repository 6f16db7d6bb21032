using System;
using System.Data;
using DevExpress.XtraReports.UI;

namespace rental.Report
{
    /// <summary>
    /// The lease-expiry list of the flat listing: one row per flat, filled by
    /// FlatEdit.PrintExpiryReport into aMainDataSet.
    /// </summary>
    public class FlatExpiryReport : XtraReport
    {
        public DataSet aMainDataSet = new DataSet("FlatExpiry");

        public string Title
        {
            get { return HeaderLines[0]; }
            set { HeaderLines[0] = value; }
        }

        public FlatExpiryReport()
        {
            Name = "FlatExpiryReport";
            HeaderLines.Add("");
            DataTable lTable = aMainDataSet.Tables.Add("Flat");
            AddColumn(lTable, "blg_name", "大廈", 120, typeof(string), "");
            AddColumn(lTable, "flat_code", "物業號", 80, typeof(string), "");
            AddColumn(lTable, "flat_contract", "租約號碼", 80, typeof(string), "");
            AddColumn(lTable, "flat_block", "座", 40, typeof(string), "");
            AddColumn(lTable, "flat_floor", "樓", 40, typeof(string), "");
            AddColumn(lTable, "flat_number", "室", 40, typeof(string), "");
            AddColumn(lTable, "start_date", "租約開始", 85, typeof(DateTime), "yyyy/MM/dd");
            AddColumn(lTable, "end_date", "租約結束", 85, typeof(DateTime), "yyyy/MM/dd");
            AddColumn(lTable, "days", "剩餘日數", 65, typeof(int), "n0");
            AddColumn(lTable, "own_name", "業主", 90, typeof(string), "");
        }

        private void AddColumn(DataTable pTable, string pField, string pCaption, int pWidth, Type pType, string pFormat)
        {
            pTable.Columns.Add(pField, pType);
            Columns.Add(new XRColumn { FieldName = pField, Caption = pCaption, Width = pWidth, Format = pFormat });
        }
    }
}
