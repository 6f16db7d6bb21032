/*
 * Builds an import screen that reads the active worksheet of a spreadsheet file and creates one
 * customer per data row. InitGrid first fills two lists that map worksheet column letters to field
 * names. Those lists then set the grid columns, the columns of the import DataTable and which
 * cells LoadDataBySpreadsheet copies into each table row. Each loaded row keeps a link to its
 * source worksheet row. ImportRow then passes the customer fields of a row to the helper's
 * AddCustomer and reports the outcome through pMessage; it reads no donation-setup fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using static rental.Common;
using rental.Master.DB;

namespace rental.Master.Donation
{
    public partial class ImportDonationAllForm : rental.Master.DB.ImportForm
    {
        /// <summary>
        /// Maps one spreadsheet column to a table field: Caption heads the grid column, Field names
        /// the DataTable column, ColumnName is the worksheet column letter read for it, and
        /// FieldType sets the DataTable column type, string unless changed.
        /// </summary>
        public class ImportInfo
        {
            public string Caption = "";
            public string Field = "";
            public string ColumnName = "";
            public Type FieldType = typeof(string);
        }
        /// <summary>
        /// Customer fields; their Field names are the keys ImportRow reads back from each DataRow.
        /// </summary>
        public List<ImportInfo> _CustomerInfoList = new List<ImportInfo>();
        public List<ImportInfo> _DonationSetupInfoList = new List<ImportInfo>();

        public ImportDonationAllForm()
        {
            InitializeComponent();
            UseSpreadsheet = true;
        }

        /// <summary>
        /// Entries are appended, not replaced, so each call adds another full set; the list order
        /// sets the column order in both the grid and the DataTable.
        /// </summary>
        public void InitInfo()
        {                        
            _CustomerInfoList.Add(new ImportInfo() { Caption = "會員編號", Field = "customer", ColumnName = "A" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "中文名稱", Field = "customername1", ColumnName = "G" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "英文名稱", Field = "customername2", ColumnName = "N" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "編號1", Field = "customercode1", ColumnName = "E" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "編號2", Field = "customercode2", ColumnName = "F" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "區域", Field = "location", ColumnName = "K" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "地區", Field = "postcode", ColumnName = "L" });

            _CustomerInfoList.Add(new ImportInfo() { Caption = "中文地址", Field = "address1", ColumnName = "I" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "英文地址", Field = "address2", ColumnName = "J" });
            // Column letters need not be in order or next to each other; two-letter names such as
            // "BB" address columns past Z.
            _CustomerInfoList.Add(new ImportInfo() { Caption = "身份證", Field = "hkid", ColumnName = "BB" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "性別", Field = "gender", ColumnName = "BA" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "生日", Field = "dob", ColumnName = "BF" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "香港手機", Field = "phonehk", ColumnName = "BH" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "內地手機", Field = "phonechina", ColumnName = "S" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "固網", Field = "phonefix", ColumnName = "Q" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "傳真", Field = "fax", ColumnName = "R" });
            _CustomerInfoList.Add(new ImportInfo() { Caption = "電郵", Field = "email", ColumnName = "AS" });

            // Donation-setup fields come from columns far to the right, HL to HW; they are loaded
            // and shown but not written by ImportRow.
            _DonationSetupInfoList.Add(new ImportInfo() { Caption = "組別編號", Field = "groupno", ColumnName = "HV" });
            _DonationSetupInfoList.Add(new ImportInfo() { Caption = "組別掛位", Field = "grouporder", ColumnName = "HW" });

            _DonationSetupInfoList.Add( new ImportInfo() { Caption = "收表日期", Field = "date1", ColumnName = "HL" });
            _DonationSetupInfoList.Add( new ImportInfo() { Caption = "提交銀行日期", Field = "date2", ColumnName = "HM" });
            _DonationSetupInfoList.Add( new ImportInfo() { Caption = "生效日期", Field = "date3", ColumnName = "HQ" });
            _DonationSetupInfoList.Add( new ImportInfo() { Caption = "中止日期", Field = "date4", ColumnName = "HR" });
        }

        /// <summary>
        /// InitInfo must run before any columns are added, because both lists are empty until then.
        /// </summary>
        public override void InitGrid()
        {
            InitInfo();
            aMainGrid.StartAddColumn();
            // The leading index column has no caption; LoadDataBySpreadsheet fills it with a
            // running row number.
            aMainGrid.AddColumn("", "fld_index", 50, typeof(string), System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter);
            _CustomerInfoList.ForEach((_Item) =>
            {
                aMainGrid.AddColumn(_Item.Caption, _Item.Field, 120, null, System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft);
            });
            _DonationSetupInfoList.ForEach((_Item) =>
            {
                aMainGrid.AddColumn(_Item.Caption, _Item.Field, 120, null, System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft);
            });
            aMainGrid.AddColumn("匯入狀態", "status", 180, null, System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("錯誤", "error", 180, null, System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.EndAddColumn();
            ConvertToDevGrid();
        }

        /// <summary>
        /// The columns here must match the grid fields added in InitGrid, plus a "row" column of
        /// type pType that keeps the source row object for each entry.
        /// </summary>
        public DataTable GetDataTable(Type pType)
        {
            DataTable _DataTable = new DataTable();
            _DataTable.Columns.Add("fld_index", typeof(int));
            _CustomerInfoList.ForEach((_Item) =>
            {
                _DataTable.Columns.Add(_Item.Field, _Item.FieldType);
            });
            _DonationSetupInfoList.ForEach((_Item) =>
            {
                _DataTable.Columns.Add(_Item.Field, _Item.FieldType);
            });
            _DataTable.Columns.Add("status", typeof(string));
            _DataTable.Columns.Add("error", typeof(string));
            _DataTable.Columns.Add("row", pType);
            return _DataTable;
        }

        public override void LoadDataByCSV(string pFile)
        {
        }

        public override void LoadDataByExcel(string pFile)
        {

        }

        public override void LoadDataBySpreadsheet(string pFile)
        {
            aMessage.Text = "";
            // Only the date part of the system time is kept; the value is not used later in this
            // method.
            DateTime _Date = DBController.GetSystemDateTime().Date;
            DevExpress.XtraSpreadsheet.SpreadsheetControl _SpreadsheetControl = new DevExpress.XtraSpreadsheet.SpreadsheetControl();
            // If loading fails, the error is shown and the method still goes on to the row check
            // and the final Dispose.
            try { _SpreadsheetControl.LoadDocument(pFile); }
            catch (Exception ex) { ShowMessage("發生錯誤！" + ex.Message, SeasonWorkshopCore.General.Message.MessageType.Error); }

            // A sheet of a single row loads it unless that row is the header.
            if (_SpreadsheetControl.ActiveWorksheet.Rows.LastUsedIndex > (aIncludeHeader.Checked ? 0 : -1))
            {
                #region Init Columns
                _ImportDataTable = GetDataTable(typeof(DevExpress.Spreadsheet.Row));
                #endregion

                // _Row walks worksheet row indexes from 0 to LastUsedIndex; _Index counts rows
                // read, header included, while the displayed number comes from the table's row
                // count instead.
                int _Index = 1,_Row=0;
                    while (_Row <= _SpreadsheetControl.ActiveWorksheet.Rows.LastUsedIndex)
                    {
                        DataRow _NewRow;
                        #region Read Data
                        DevExpress.Spreadsheet.Row _SpreadsheetDataRow = _SpreadsheetControl.ActiveWorksheet.Rows[_Row];

                        // Only worksheet row 0 is treated as the header, and only when the header
                        // box is ticked.
                        if (aIncludeHeader.Checked && _Row == 0)//Skip Header
                        {
                            _Index++;
                        }
                        else
                        {
                            _NewRow = _ImportDataTable.NewRow();
                            _CustomerInfoList.ForEach((_Item) =>
                            {
                                // The Row is indexed by column letter, so ColumnName "BB" reads
                                // that row's cell in column BB; its Value is stored under the
                                // mapped field.
                                _NewRow[_Item.Field] = ((DevExpress.Spreadsheet.Range)(_SpreadsheetDataRow[_Item.ColumnName])).Value;
                            });
                            _DonationSetupInfoList.ForEach((_Item) =>
                            {
                                _NewRow[_Item.Field] = ((DevExpress.Spreadsheet.Range)(_SpreadsheetDataRow[_Item.ColumnName])).Value;
                            });
                            _NewRow["status"] = "";
                            _NewRow["error"] = "";
                            // Keeping the spreadsheet Row in the table links each grid line back
                            // to its source row.
                            _NewRow["row"] = _SpreadsheetDataRow;
                            _Index++;
                            _ImportDataTable.Rows.Add(_NewRow);
                            // The index is set after Add so it equals the new row count; with a
                            // header skipped, the first data row still gets 1.
                            _NewRow["fld_index"] = _ImportDataTable.Rows.Count.ToString();
                            // The grid is rebound to a fresh DataView after every added row, so it
                            // shows the table as loaded so far.
                            DevGrid.DataSource = new DataView(_ImportDataTable);
                        }
                        #endregion
                        _Row++;


                    }                
            }
            // The temporary spreadsheet control is disposed whether or not any rows were read.
            _SpreadsheetControl.Dispose();
            RefreshImportButton();            
        }

        public override void ImportFinish()
        {                    
            // Runs after the import pass to reset the customer numbering kept by the helper.
            rental.Master.DB.Helper.ResetCustomerNo();
        }

        /// <summary>
        /// Returns true only when AddCustomer gives a positive id; pMessage carries the status text
        /// for the row in every case.
        /// </summary>
        protected override bool ImportRow(object pRow, System.Data.DataRow pDataRow, ref string pMessage)
        {
            
            bool _Success = false;
            long _UID = -1;
            // Gender letters compare without case: "m" or "M" gives 1, "f" or "F" gives 0, and
            // anything else, such as "Male" or an empty cell, gives -1.
            System.Func<string,int> _GetGender = new System.Func<string,int >((pGender=>{
                if (string.Compare(pGender, "M", true) == 0)
                    return 1;
                else if (string.Compare(pGender, "F", true) == 0)
                    return 0;
                else
                    return -1;
            }));
            // A missing or empty member number rejects the row before any database call is made.
            if (string.IsNullOrEmpty(pDataRow["customer"].ToString()))
            {
                pMessage = "沒有會員編號，未能匯入。";
                return false;                   
            }
            else
            {
                long _CustomerID = -1;


                // Location and postcode are trimmed and passed through AddLocationArea first, and
                // its result goes into AddCustomer with the other customer fields; the birth date
                // is parsed by ImportDonationForm.GetDateTime.
                _CustomerID=rental.Master.DB.Helper.AddCustomer(
                    pDataRow["customer"].ToString(), pDataRow["customername1"].ToString(), pDataRow["customercode1"].ToString(), pDataRow["customercode2"].ToString(), pDataRow["customername2"].ToString(),
                    pDataRow["hkid"].ToString(), rental.Master.DB.Helper.AddLocationArea(pDataRow["location"].ToString().Trim(), pDataRow["postcode"].ToString().Trim()), "", pDataRow["address1"].ToString(), pDataRow["address2"].ToString(),
                    _GetGender(pDataRow["gender"].ToString()), ImportDonationForm.GetDateTime(pDataRow["dob"].ToString()), pDataRow["phonehk"].ToString(), pDataRow["phonechina"].ToString(), pDataRow["phonefix"].ToString(), pDataRow["fax"].ToString(),
                    pDataRow["email"].ToString());

                _UID = _CustomerID;
                // A zero or negative id from AddCustomer is reported as a failed import.
                if (_CustomerID <= 0)
                {
                    pMessage = "找不到會員資料，未能匯入。";
                    return false;
                }

                if (_UID > 0)
                {
                    pMessage = "成功匯入。";
                    _Success = true;
                }
                else                
                    pMessage = "匯入發生錯誤！";
                return _Success;
            }

        }
    }
}
