/*
 * Supplies the button handlers and form event code for the flat and car-space listing and its edit
 * form. Static handlers get a ButtonClickArgs whose ContentControl is the listing grid. They read
 * its current row, confirm with the user, run SQL through Common.DBController, then call
 * ReloadData so the grid shows the change. ShowEditForm places a FlatEdit control inside an
 * editform and wires OnSaveData as the save button; it returns true only when the dialog ends with
 * DialogResult.OK, which OnSaveData sets after a successful save. Stopping a rental either
 * disables the row in place or moves the old record to a suffixed code through CopyFlat and
 * GetLastCode, then inserts a fresh copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SeasonWorkshopCore.Database;
using System.Net.Mail;
using Message = SeasonWorkshopCore.General.Message;

using memdb.controls;
using rental.Report;
using DevExpress.XtraReports.UI;
using rental.Master.DB;

namespace rental.Master
{
    public partial class FlatEdit : UserControl
    {
        /// <summary>
        /// Opens the report designer on a new FlatExpiryReport titled after the main form, so the
        /// layout that PrintExpiryReport later loads can be edited.
        /// </summary>
        public static void OnDesign(object sender, ButtonClickArgs e)
        {
            // open report design form
            FlatExpiryReport lReport = new FlatExpiryReport();
            lReport.Title = e.MainForm.Text;
            lReport.Name = lReport.Title;
            ReportViewer.DesignReport(lReport);
        }

        /// <summary>
        /// Prints a Debit Note for the selected row's flat. Nothing happens unless there is a grid
        /// and a current row and the user answers OK both to the question and to the DateRangeForm.
        /// The chosen start and end dates bound the report.
        /// </summary>
        public static void OnPrintDebitNote(object sender, ButtonClickArgs e)
        {
            grid lListControl = e.ContentControl as grid;
            if (lListControl != null)
            {
                DataRow lDataRow = lListControl.GetDataRow();
                if (lDataRow != null)
                {
                    // _auto_id is the Flat key that the report call uses to select the flat.
                    long lFlatAutoID = Convert.ToInt64(lDataRow["_auto_id"]);
                    if (Common.ShowMessage("是否列印 Debit Note？", Message.MessageType.Question) == DialogResult.OK)
                    {
                        using (DateRangeForm lForm = new DateRangeForm())
                        {
                            if (lForm.ShowDialog() == DialogResult.OK)
                                Report.DebitNote.PrintReportByFlat(lFlatAutoID, lForm.StartDate, lForm.EndDate, "Debit Note", "", null, true);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Follows the same flow as OnPrintDebitNote, but prints the receipt report for the chosen
        /// date range.
        /// </summary>
        public static void OnPrintReceipt(object sender, ButtonClickArgs e)
        {
            grid lListControl = e.ContentControl as grid;
            if (lListControl != null)
            {
                DataRow lDataRow = lListControl.GetDataRow();
                if (lDataRow != null)
                {
                    long lFlatAutoID = Convert.ToInt64(lDataRow["_auto_id"]);
                    if (Common.ShowMessage("是否列印收據？", Message.MessageType.Question) == DialogResult.OK)
                    {
                        using (DateRangeForm lForm = new DateRangeForm())
                        {
                            if (lForm.ShowDialog() == DialogResult.OK)
                                Report.Receipt.PrintReportByFlat(lFlatAutoID, lForm.StartDate, lForm.EndDate, "收據", "", null, true);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Prints or previews the expiry report from every row of the grid's current DataView, so
        /// the grid's filter and sort decide which flats appear and in what order. The button
        /// caption 預覽 selects preview; any other caption prints directly.
        /// </summary>
        public static void OnPrintExpiry(object sender, ButtonClickArgs e)
        {
            grid lListControl = e.ContentControl as grid;
            if (lListControl != null)
            {
                DataView lDataView = lListControl.GetDataView();
                if (lDataView != null)
                {
                    PrintExpiryReport(e.MainForm.Text, lDataView, (e.ClickButton.Caption == "預覽"));
                }
            }
        }

        /// <summary>
        /// Loads the saved report layout through ReportViewer.OpenReport, which also fills
        /// lFileName by ref. It then copies the view rows into the report's own dataset before
        /// showing or printing it.
        /// </summary>
        private static void PrintExpiryReport(string pTitle, DataView pDataView, bool pPreview)
        {
            string lFileName = "";
            FlatExpiryReport lReport = ReportViewer.OpenReport(new FlatExpiryReport(), ref lFileName) as FlatExpiryReport;
            // The printer name comes from the registry value reportprinter under Printer, with an
            // empty string as the fallback.
            lReport.PrinterName = Common.GetRegisterValue("Printer", "reportprinter", "");
            lReport.Title = pTitle;
            lReport.Name = pTitle;
            // The report binds to the first table of its own aMainDataSet, so rows must be added
            // to that table rather than taken from pDataView.
            lReport.DataSource = lReport.aMainDataSet;
            lReport.DataMember = lReport.aMainDataSet.Tables[0].TableName;

            DataTable lTable = lReport.aMainDataSet.Tables[0];
            // Each view row becomes one report row. The view columns status_start, status_end and
            // days_diff map to start_date, end_date and days; the other columns keep their names.
            foreach (DataRowView lView in pDataView)
            {
                DataRow lRow = lTable.NewRow();
                lRow["blg_name"] = lView["blg_name"];
                lRow["flat_code"] = lView["flat_code"];
                lRow["flat_contract"] = lView["flat_contract"];
                lRow["flat_number"] = lView["flat_number"];
                lRow["flat_floor"] = lView["flat_floor"];
                lRow["flat_block"] = lView["flat_block"];
                lRow["start_date"] = lView["status_start"];
                lRow["end_date"] = lView["status_end"];
                lRow["days"] = lView["days_diff"];
                lRow["own_name"] = lView["own_name"];
                lTable.Rows.Add(lRow);
            }

            // Preview opens a modal ReportViewer with the layout file name; otherwise
            // ReportPrintTool prints to the printer set above.
            if (pPreview)
            {
                using (ReportViewer lFormViewer = new ReportViewer())
                {
                    lFormViewer.Text = pTitle;
                    lFormViewer.ShowReport(lReport, lFileName);
                    lFormViewer.ShowDialog();
                }
            }
            else
            {
                using (ReportPrintTool lTool = new ReportPrintTool(lReport))
                {
                    lTool.Print();
                }
            }
        }

        /// <summary>
        /// Shows the import dialog, then reloads the grid once the dialog closes whatever its
        /// result, so any rows the import wrote appear.
        /// </summary>
        public static void OnImport(object sender, ButtonClickArgs e)
        {
            using (ImportForm lForm = new ImportForm())
            {
                if (lForm.ShowDialog() == DialogResult.OK)
                {
                }

                grid lListControl = e.ContentControl as grid;
                if (lListControl != null)
                {
                    lListControl.ReloadData();
                }
            }
        }

        /// <summary>
        /// Same flow as OnImport, using ImportAutoGenForm.
        /// </summary>
        public static void OnImportAutoGen(object sender, ButtonClickArgs e)
        {
            using (ImportAutoGenForm lForm = new ImportAutoGenForm())
            {
                if (lForm.ShowDialog() == DialogResult.OK)
                {
                }

                grid lListControl = e.ContentControl as grid;
                if (lListControl != null)
                {
                    lListControl.ReloadData();
                }
            }
        }

        /// <summary>
        /// Toggles the stop-rent state of the selected flat or car. A row with status 停租 is
        /// re-enabled after confirmation, and a row whose status is not 已租 is refused with a
        /// message. A rented row is disabled in place when copies of it already exist; otherwise
        /// CopyFlat copies it to a new record.
        /// </summary>
        public static void OnStopRent(object sender, ButtonClickArgs e)
        {
            // The labels default to the flat wording and switch to the car wording when flat_type
            // equals EventType.Car; lMsg changes with them.
            string lEventName = "物業";
            string lMsg = "按揭資料將轉移至新的記錄。";

            grid lListControl = e.ContentControl as grid;
            if (lListControl != null)
            {
                DataRow lDataRow = lListControl.GetDataRow();
                if (lDataRow != null)
                {
                    if (Convert.ToInt32(lDataRow["flat_type"]) == (int)EventType.Car)
                    {
                        lEventName = "車牌";
                        lMsg = "事件資料將複製至新的記錄。";
                    }

                    // The status text drives the branch and is compared as a string, so the grid
                    // query must produce exactly these values.
                    if (lDataRow["status"].ToString() == "停租")
                    {
                        if (Common.ShowMessage(String.Format("此" + lEventName + "已停租，是否確定取消停租？", lDataRow["flat_code"]), Message.MessageType.Question) == DialogResult.OK)
                        {
                            // Re-enabling sets flat_enabled=1 and, on success, updates only the
                            // in-memory row without reloading the grid.
                            bool lFlag = Common.DBController.ExecuteQuery(String.Format("update [Flat] set flat_enabled=1 where _auto_id = {0}", lDataRow["_auto_id"]));
                            if (lFlag) lDataRow["flat_enabled"] = 1;
                        }
                    }
                    else if (lDataRow["status"].ToString() != "已租")
                        Common.ShowMessage("只有" + lEventName + "狀態是「已租」才可停租！", Message.MessageType.Information);
                    else
                    {
                        // HasBaseAutoID is true when another Flat row already names this one as
                        // its base. Such a record only gets flat_enabled=0 and no new copy. -1 is
                        // passed as GetValue's fallback.
                        if (HasBaseAutoID(Convert.ToInt64(lDataRow.GetValue("_auto_id", -1))))
                        {
                            if (Common.ShowMessage(String.Format("是否確定停租？\r\n此" + lEventName + " {0} 將會停租。", lDataRow["flat_code"]), Message.MessageType.Question) == DialogResult.OK)
                            {
                                bool lFlag = Common.DBController.ExecuteQuery(String.Format("update Flat set flat_enabled=0 where _auto_id = {0}", Convert.ToInt64(lDataRow["_auto_id"])));
                                if (lFlag)
                                {
                                    Common.ShowMessage(String.Format(lEventName + "已停租 {0}。", lDataRow["flat_code"]), Message.MessageType.Confirmation);
                                    lListControl.ReloadData();
                                }
                            }
                        }
                        else
                        {

                            // The message shows {0}-xxx because CopyFlat gives the old record the
                            // code plus a three-digit suffix and leaves the original code on the
                            // new record.
                            if (Common.ShowMessage(String.Format("是否確定停租？\r\n此" + lEventName + " {0} 將會停租，並複製至新的" + lEventName + "，" + lMsg + "\r\n此" + lEventName + "編號將會改為: {0}-xxx 。", lDataRow["flat_code"]), Message.MessageType.Question) == DialogResult.OK)
                            {
                                string lNewCode = "";
                                bool lFlag = CopyFlat(lDataRow, ref lNewCode);
                                if (lFlag)
                                {
                                    // lNewCode is the suffixed code the old record now carries,
                                    // for example A1-001.
                                    Common.ShowMessage(String.Format("新" + lEventName + "已複製，舊" + lEventName + "編號是 {0}。", lNewCode), Message.MessageType.Confirmation);
                                    lListControl.ReloadData();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when any Flat row has flat_base_auto_id equal to pAutoID, meaning a copy
        /// made from this record already exists.
        /// </summary>
        private static bool HasBaseAutoID(long pAutoID)
        {
            DataTable lData = Common.DBController.Fill(String.Format("select _auto_id from [Flat] where flat_base_auto_id = {0}", pAutoID));
            return lData.Rows.Count > 0;
        }

        /// <summary>
        /// Opens the edit form for the selected row with the given type and reloads the grid only
        /// when ShowEditForm reports a save.
        /// </summary>
        public static void OnEdit(object sender, ButtonClickArgs e, EventType pType)
        {
            grid lListControl = e.ContentControl as grid;
            if (lListControl != null)
            {
                DataRow lDataRow = lListControl.GetDataRow();
                if (lDataRow != null)
                {
                    bool lFlag = ShowEditForm(lDataRow, pType);
                    if (lFlag) lListControl.ReloadData();
                }
            }
        }

        /// <summary>
        /// Same as OnEdit, but passes a null row so ShowEditForm clears the control for a new
        /// record.
        /// </summary>
        public static void OnAdd(object sender, ButtonClickArgs e, EventType pType)
        {
            grid lListControl = e.ContentControl as grid;
            if (lListControl != null)
            {
                bool lFlag = ShowEditForm(null, pType);
                if (lFlag) lListControl.ReloadData();
            }
        }

        /// <summary>
        /// Deletes the selected flat through Common.DeleteRecord. It passes count queries against
        /// Invoice, against Flat rows based on this one, and against FlatPayment. Only when
        /// DeleteRecord returns true are the dependent rows removed and the grid reloaded.
        /// </summary>
        public static void OnDelete(object sender, ButtonClickArgs e)
        {
            grid lListControl = e.ContentControl as grid;
            if (lListControl != null)
            {
                DataRow lDataRow = lListControl.GetDataRow();
                if (lDataRow != null)
                {
                    long lAutoID = Convert.ToInt64(lDataRow["_auto_id"]);
                    if (Common.DeleteRecord("Flat", lAutoID, String.Format("select count(*) from Invoice where inv_flat_auto_id = {0}", lAutoID),
                                                             String.Format("select count(*) from Flat where flat_base_auto_id = {0}", lAutoID),
                                                             String.Format("select count(*) from FlatPayment where flp_flat_auto_id = {0}", lAutoID)))
                    {
                        // Rows in FlatRules, FlatRef, FlatPayment, FlatMortgage and FlatExpense
                        // are deleted one table at a time. Each statement runs whatever the
                        // previous result was.
                        bool lFlag = Common.DBController.ExecuteQuery(String.Format("delete from FlatRules where flr_flat_auto_id = {0}", lAutoID));
                        lFlag = Common.DBController.ExecuteQuery(String.Format("delete from FlatRef where ref_flat_auto_id = {0}", lAutoID));
                        lFlag = Common.DBController.ExecuteQuery(String.Format("delete from FlatPayment where flp_flat_auto_id = {0}", lAutoID));
                        lFlag = Common.DBController.ExecuteQuery(String.Format("delete from FlatMortgage where mor_flat_auto_id = {0}", lAutoID));
                        lFlag = Common.DBController.ExecuteQuery(String.Format("delete from FlatExpense where exp_flat_auto_id = {0}", lAutoID));
                        lListControl.ReloadData();
                    }
                }
            }
        }

        /// <summary>
        /// Builds and shows the modal edit dialog for one flat or car. Type is set before LoadOwner
        /// and ShowEventType because ShowEventType removes tab pages by Type. With a row, the
        /// control loads it and its _auto_id is captured for the payment buttons. Without a row,
        /// the control is cleared and _FlatAutoID stays -1. Returns true only when the dialog
        /// closes with DialogResult.OK.
        /// </summary>
        public static bool ShowEditForm(DataRow pDataRow, EventType pType)
        {
            bool lResult = false;
            // -1 marks a new record; the group button lambdas capture this variable and pass it to
            // InvoiceEdit.
            long _FlatAutoID = -1;

            FlatEdit lControl = new FlatEdit();
            lControl.Type = pType;
            lControl.LoadOwner(pType);
            lControl.ShowEventType();

            if (pDataRow != null)
            {
                lControl.LoadData(pDataRow);
                _FlatAutoID = Convert.ToInt64(pDataRow["_auto_id"]);
            }
            else
                lControl.ClearData();

            using (editform _ListForm = new editform())
            {
                _ListForm.ButtonPanelDockStyle = DockStyle.Bottom;
                _ListForm.Text = Common.GetEventCaption(pType) + "資料";

                _ListForm.AddButton("說明", "help", Keys.F1, true, null, null, true, "");

                // Adds one payment-record button for each AccountGroup row, ordered by _auto_id;
                // for cars, only group 2 gets a button.
                DataTable lGroupTable = Common.DBController.Fill("select * from [AccountGroup] order by _auto_id");
                foreach (DataRow lGroupRow in lGroupTable.Rows)
                {
                    long _GroupAutoID = Convert.ToInt64(lGroupRow["_auto_id"]);
                    // The caption drops 項目 from the group name and appends 記錄, so 管理費項目 becomes
                    // 管理費記錄.
                    var lCaption = String.Format("{0}記錄", lGroupRow["grp_name"].ToString().Replace("項目", ""));
                    if (pType == EventType.Car && _GroupAutoID != 2) continue;
                    // The permission key is built per group, for example group-2-pay for group 2.
                    // The boolean passed after the null is true only for an existing row whose
                    // user holds this key, so new records always get false.
                    string lPayKey = "group-" + _GroupAutoID.ToString() + "-pay";
                    _ListForm.AddButton(lCaption, "money", Keys.None, true,
                        new EventHandler<ButtonClickArgs>((sender, e) =>
                        {
                            // _GroupAutoID is declared inside the loop, so each lambda captures
                            // its own group id rather than the last one.
                            e.Args = new InvoiceEdit.InvoiceArgs("", _GroupAutoID, _FlatAutoID, false, ExpenseType.Normal);
                            InvoiceEdit.OnShowListing(sender, e, pType);
                        }), null,
                        (pDataRow != null && Common.CheckUserKey(lPayKey)), "");
                }
                
                // OnSaveData finds the FlatEdit through e.ContentControl, which is the control
                // added by AddContent below.
                _ListForm.AddButton("儲存", "save", Keys.F4, false, OnSaveData, null);
                _ListForm.AddButton("關閉", "cancel", Keys.F12, false,
                    new EventHandler<ButtonClickArgs>((sender, e) =>
                    {
                        // Close on a modal form ends it with DialogResult.Cancel, so ShowEditForm
                        // returns false unless a save had already set OK.
                        _ListForm.Close();
                    }), null);

                _ListForm.RefreshButton();
                _ListForm.AddContent(lControl, true);
                if (_ListForm.ShowDialog() == DialogResult.OK)
                {
                    lResult = true;
                }
            }
            return lResult;
        }

        /// <summary>
        /// Saves only when IsValid passes and SaveData returns true. Setting the main form's
        /// DialogResult to OK then closes the modal editform and makes ShowEditForm return true.
        /// </summary>
        public static void OnSaveData(object sender, ButtonClickArgs e)
        {
            FlatEdit lControl = e.ContentControl as FlatEdit;
            if (lControl != null)
            {

                if (lControl.IsValid())
                {
                    long lNewAutoID = -1;
                    if (lControl.SaveData(ref lNewAutoID))
                    {
                        // close form here
                        e.MainForm.DialogResult = DialogResult.OK;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the next numeric suffix for codes of the form pCode-n. It takes the highest
        /// matching flat_code by descending string order, parses the text after its last dash and
        /// adds one. With existing A1-001 and A1-002 it returns 3; with no match it returns 1.
        /// </summary>
        private static int GetLastCode(string pCode)
        {
            int lResult = 1;
            // pCode goes through ReplaceSqlQuote before it is placed in the LIKE pattern, which
            // matches pCode, a dash, then any text.
            DataTable lTable = Common.DBController.Fill(String.Format("select flat_code from [Flat] where flat_code like '{0}-%' order by flat_code desc", Common.ReplaceSqlQuote(new object[] { pCode })));
            if (lTable.Rows.Count > 0)
            {
                string lFlatCode = lTable.Rows[0]["flat_code"].ToString();
                if (!String.IsNullOrEmpty(lFlatCode))
                {
                    if (lFlatCode.LastIndexOf("-") >= 0)
                    {
                        var lSuffix = lFlatCode.Substring(lFlatCode.LastIndexOf("-") + 1);
                        // When TryParse fails, the out parameter sets lResult to 0, and that value
                        // is returned.
                        if (int.TryParse(lSuffix, out lResult)) lResult++;
                    }
                }
            }
            return lResult;
        }

        /// <summary>
        /// Stops a rented record by cloning it. It inserts a new Flat row that keeps the original
        /// code, building, floor, block, number, sizes, listing, owner and type, with tenant,
        /// dates, balances and prices reset. It then renames the old row to pNewCode, sets
        /// flat_enabled=0 on it, and calls CopyMortgage with the old and new ids; for cars it also
        /// calls CopyRef. Returns false if the insert fails; otherwise it returns the rename result
        /// combined with CopyMortgage's.
        /// </summary>
        public static bool CopyFlat(DataRow pDataRow, ref string pNewCode)
        {
            string lSQL = @"INSERT INTO [Flat]
                           ([flat_blg_auto_id]
                           ,[flat_code]
                           ,[flat_contract]
                           ,[flat_floor]
                           ,[flat_block]
                           ,[flat_number]
                           ,[flat_copy]
                           ,[flat_size1]
                           ,[flat_size2]
                           ,[flat_width]
                           ,[flat_lenght]
                           ,[flat_cus_auto_id]
                           ,[flat_company]
                           ,[flat_lst_auto_id]
                           ,[flat_startdate]
                           ,[flat_enddate]
                           ,[flat_balance]
                           ,[flat_autopay]
                           ,[flat_account]
                           ,[flat_maxlimit]
                           ,[flat_remark]
                           ,[flat_rental_size1]
                           ,[flat_manage_size1]
                           ,[flat_rental_size2]
                           ,[flat_manage_size2]
                           ,[flat_rental_price]
                           ,[flat_manage_price]
                           ,[flat_electric_price]
                           ,[flat_water_price]
                           ,[flat_lastupdate]
                           ,[flat_usr_auto_id]
                           ,[flat_timestamp]
                            ,[flat_years]
                            ,[flat_increase]
                            ,[flat_enabled]
                            ,[flat_own_auto_id]
                            ,[flat_base_auto_id]
                            ,[flat_type]
                            ,[flat_fulladdress])
                     VALUES
                           (@1
                           ,@2
                           ,@3
                           ,@4
                           ,@5
                           ,@6
                           ,@7
                           ,@8
                           ,@9
                           ,@10
                           ,@11
                           ,@12
                           ,@13
                           ,@14
                           ,@15
                           ,@16
                           ,@17
                           ,@18
                           ,@19
                           ,@20
                           ,@21
                           ,@22
                           ,@23
                           ,@24
                           ,@25
                           ,@26
                           ,@27
                           ,@28
                           ,@29
                           ,@30
                           ,@31
                           ,@32
                            ,@33
                            ,@34
                            ,@35
                            ,@36
                            ,@37
                            ,@38
                            ,@39)";
            // After Execute, lInfo.ResultAutoID is read as the new row's id for CopyMortgage and
            // CopyRef.
            SeasonWorkshopCore.Database.CommandInfo lInfo = new SeasonWorkshopCore.Database.CommandInfo(lSQL, SeasonWorkshopCore.Database.CommandType.Text, true);
            int lLastCode = GetLastCode(pDataRow["flat_code"].ToString());
            // Builds the old record's new code: the original code plus a zero-padded suffix. For
            // A1 with A1-001 already present, GetLastCode returns 2, which gives A1-002.
            pNewCode = String.Format("{0}-{1}", pDataRow["flat_code"], lLastCode.ToString("000"));
            lInfo.AddParameter("@1", DbType.Int64, pDataRow["flat_blg_auto_id"]);
            // The new row keeps the original code; only the old row is renamed afterwards.
            lInfo.AddParameter("@2", DbType.String, pDataRow["flat_code"]);
            lInfo.AddParameter("@3", DbType.String, "");
            lInfo.AddParameter("@4", DbType.String, pDataRow["flat_floor"]);
            lInfo.AddParameter("@5", DbType.String, pDataRow["flat_block"]);
            lInfo.AddParameter("@6", DbType.String, pDataRow["flat_number"]);
            lInfo.AddParameter("@7", DbType.Decimal, 0);
            lInfo.AddParameter("@8", DbType.Decimal, pDataRow["flat_size1"]);
            lInfo.AddParameter("@9", DbType.Decimal, pDataRow["flat_size2"]);
            lInfo.AddParameter("@10", DbType.Decimal, pDataRow["flat_width"]);
            lInfo.AddParameter("@11", DbType.Decimal, pDataRow["flat_lenght"]);
            // Customer id -1 and an empty company clear the tenant on the new record, and the
            // start and end dates go in as NULL.
            lInfo.AddParameter("@12", DbType.Int64, -1);
            lInfo.AddParameter("@13", DbType.String, "");
            lInfo.AddParameter("@14", DbType.Int64, pDataRow["flat_lst_auto_id"]);
            lInfo.AddParameter("@15", DbType.DateTime, DBNull.Value);
            lInfo.AddParameter("@16", DbType.DateTime, DBNull.Value);
            lInfo.AddParameter("@17", DbType.Decimal, 0);
            lInfo.AddParameter("@18", DbType.Int32, 0);
            lInfo.AddParameter("@19", DbType.String, "");
            lInfo.AddParameter("@20", DbType.Decimal, 0);
            lInfo.AddParameter("@21", DbType.String, "");
            lInfo.AddParameter("@22", DbType.Decimal, 0);
            lInfo.AddParameter("@23", DbType.Decimal, 0);
            lInfo.AddParameter("@24", DbType.Decimal, 0);
            lInfo.AddParameter("@25", DbType.Decimal, 0);
            lInfo.AddParameter("@26", DbType.Decimal, 0);
            lInfo.AddParameter("@27", DbType.Decimal, 0);
            lInfo.AddParameter("@28", DbType.Decimal, 0);
            lInfo.AddParameter("@29", DbType.Decimal, 0);
            // Both the last-update time and the timestamp take the value GetSystemDateTime
            // returns; the user id is -1.
            lInfo.AddParameter("@30", DbType.DateTime, Common.DBController.GetSystemDateTime());
            lInfo.AddParameter("@31", DbType.Int64, -1);
            lInfo.AddParameter("@32", DbType.DateTime, Common.DBController.GetSystemDateTime());
            lInfo.AddParameter("@33", DbType.Decimal, 0);
            lInfo.AddParameter("@34", DbType.Decimal, 0);
            // flat_enabled is 1, so the copy becomes the active record while the old row is
            // disabled after the insert.
            lInfo.AddParameter("@35", DbType.Int32, 1);
            lInfo.AddParameter("@36", DbType.Int64, pDataRow["flat_own_auto_id"]);
            // The base id points to the first record of a chain. A row that is itself a copy
            // passes on its base id; otherwise its own _auto_id becomes the base. Copying row 10
            // gives base 10, and copying that copy (row 25, base 10) still gives base 10.
            if (!pDataRow.IsNull("flat_base_auto_id") && Convert.ToInt64(pDataRow["flat_base_auto_id"]) > 0)
            {
                lInfo.AddParameter("@37", DbType.Int64, Convert.ToInt64(pDataRow["flat_base_auto_id"]));
            }
            else
            {
                lInfo.AddParameter("@37", DbType.Int64, Convert.ToInt64(pDataRow["_auto_id"]));
            }
            lInfo.AddParameter("@38", DbType.Int32, Convert.ToInt32(pDataRow["flat_type"]));
            // flat_fulladdress is read with "" as GetValue's fallback.
            lInfo.AddParameter("@39", DbType.String, pDataRow.GetValue("flat_fulladdress", "").ToString());
            bool lFlag = Common.DBController.Execute(lInfo);
            if (lFlag)
            {
                // The old id and the new code both pass through ReplaceSqlQuote before formatting.
                // The old row gets the suffixed code and flat_enabled=0.
                String lUpdateSQL = string.Format("update [Flat] set flat_code = '{1}', flat_enabled = 0 where _auto_id = {0}", Common.ReplaceSqlQuote(new Object[] { pDataRow["_auto_id"], pNewCode }));
                lFlag = Common.DBController.ExecuteQuery(lUpdateSQL);
                // &= keeps false once any step fails, and CopyMortgage still runs because & does
                // not short-circuit.
                lFlag &= CopyMortgage(Convert.ToInt64(pDataRow["_auto_id"]), lInfo.ResultAutoID);
                if (Convert.ToInt32(pDataRow["flat_type"]) == (int)EventType.Car)
                {
                    CopyRef(Convert.ToInt64(pDataRow["_auto_id"]), lInfo.ResultAutoID);
                }
            }

            return lFlag;
        }

        // event handler

        private void aContactAdd_Click(object sender, EventArgs e)
        {
            long lContactAutoID = -1;
            // The new row comes from the contact view's table and is added to it only when the
            // detail form returns true; this handler changes only the in-memory table.
            DataRow lDataRow = (aContact.DataSource as DataView).Table.NewRow();
            if (ContactDetailEdit.ShowEditForm(lDataRow, "加入聯絡人列表", aCustomerName.Text, aCompany.Text, ref lContactAutoID))
            {
                (aContact.DataSource as DataView).Table.Rows.Add(lDataRow);
            }
        }

        private void aContactEdit_Click(object sender, EventArgs e)
        {
            long lContactAutoID = -1;
            DataRow lDataRow = aContact.GetDataRow();
            if (lDataRow != null)
            {
                // The current row is passed to the detail form; the result is not acted on here.
                if (ContactDetailEdit.ShowEditForm(lDataRow, "修改聯絡人", aCustomerName.Text, aCompany.Text, ref lContactAutoID))
                {
                }
            }
        }

        private void aContactDelete_Click(object sender, EventArgs e)
        {
            DataRow lDataRow = aContact.GetDataRow();
            if (lDataRow != null)
            {
                // The row is removed only from the DataTable bound to the contact grid.
                if (Common.ShowMessage("是否刪除此聯絡人？", Message.MessageType.Question) == DialogResult.OK)
                {
                    (aContact.DataSource as DataView).Table.Rows.Remove(lDataRow);
                }
            }
        }

        private void aContact_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click triggers the edit button's handler through PerformClick, but only on
            // a cell the grid reports as the cursor cell.
            if (aContact.IsCursorCell()) aContactEdit.PerformClick();
        }

        private void aStartDate_ValueChanged(object sender, EventArgs e)
        {
            if (_Loading)
            {
            }
        }

        private void aEndDate_ValueChanged(object sender, EventArgs e)
        {
            if (_Loading)
            {
            }
        }

        /// <summary>
        /// Counts years between the start and end dates by calendar months, ignoring days. March
        /// 2020 gives 24243 and September 2023 gives 24285; the 42 months become 3.5.
        /// </summary>
        private void RefreshYears()
        {
            long lStartMonthValue = aStartDate.Value.Year * 12 + aStartDate.Value.Month;
            long lEndMonthValue = aEndDate.Value.Year * 12 + aEndDate.Value.Month;
            aYears.Text = Math.Round((double)(lEndMonthValue - lStartMonthValue) / 12, 1).ToString("f1");
        }

        /// <summary>
        /// Sums the two parts of total size, rental and management. Unless loading, it writes the
        /// rental and management totals rounded to whole numbers. It then sets each average per
        /// unit of total size to two decimals; a total size of 1000 with rental 25000 shows 25.00.
        /// </summary>
        private void RefreshAverage()
        {
            decimal lSize = aSize1.GetValue() + aSize2.GetValue();
            decimal lRentalSize = aRentalSize1.GetValue() + aRentalSize2.GetValue();
            decimal lManageSize = aManageSize1.GetValue() + aManageSize2.GetValue();
            // While _Loading is set, the rental and management texts keep their loaded values, and
            // only the averages are recomputed.
            if (!_Loading)
            {
                aRental.Text = Math.Round((double)lRentalSize, 0).ToString("f0");
                aManage.Text = Math.Round((double)lManageSize, 0).ToString("f0");
            }
            // A total size of zero or below shows 0 instead of dividing.
            if (lSize > 0)
            {
                aAverageRent.Text = Math.Round((double)lRentalSize/(double)lSize, 2).ToString("f2");
                aAverageManage.Text = Math.Round((double)lManageSize / (double)lSize, 2).ToString("f2");
            }
            else
            {
                aAverageRent.Text = "0";
                aAverageManage.Text = "0";
            }
        }

        private void OnRefreshTotal(object sender, EventArgs e)
        {
            RefreshAverage();
        }

        private void aStatus_TextChanged(object sender, EventArgs e)
        {
            // The border is shown only while the status text is non-empty.
            aStatus.BorderStyle = String.IsNullOrEmpty(aStatus.Text) ? BorderStyle.None : BorderStyle.FixedSingle;
        }
    
        /// <summary>
        /// Removes tab pages according to Type. A flat hides the car tab; a car hides the contact,
        /// flat, mortgage and full-address tabs and sets up remarks from ref_remark1 to
        /// ref_remark3. Other types keep all tabs. Type must be set first, as ShowEditForm does.
        /// </summary>
        public void ShowEventType()
        { 
            if (Type == EventType.Flat)
            {
                aMainTab.TabPages.Remove(aCarTabPage);
            }
            else if (Type == EventType.Car)
            {
                // remove standard tab page
                tabControl1.TabPages.Remove(aContactTabPage);
                aMainTab.TabPages.Remove(aFlatTabPage);
                aMainTab.TabPages.Remove(aMortgageTabPage);
                aExtraTab.TabPages.Remove(aFullAddressTabPage);
                InitRemark(new string[] { "ref_remark1", "ref_remark2", "ref_remark3" });
            }
        }

        private void aMortgagePrice_TextChanged(object sender, EventArgs e)
        {
            RefreshMortgage();
        }

        private void aMortgagePeriod_TextChanged(object sender, EventArgs e)
        {
            RefreshMortgage();
        }

        private void aMortgageInterest_TextChanged(object sender, EventArgs e)
        {
            RefreshMortgage();
        }

        /// <summary>
        /// Fills the mortgage summary fields for a loaded record; with no CurrentDataRow nothing is
        /// updated. Rows from GetMortgageSummary with sumtype 0 add to outstanding and rows with
        /// sumtype 1 add to paid, both amount and count; other sumtypes are ignored.
        /// </summary>
        private void RefreshMortgage()
        {
            decimal lLoan = aMortgageLoan.GetValue();
            decimal lRate = aMortgageInterest.GetValue();
            decimal lPeriod = aMortgagePeriod.GetValue();
            Mortgage lMortgageTool = new Mortgage();
            if (CurrentDataRow != null)
            {
                long lFlatAutoID = Convert.ToInt64(CurrentDataRow["_auto_id"]);
                DataTable lSumTable = lMortgageTool.GetMortgageSummary(lFlatAutoID, null, null);
                decimal lPaid = 0;
                decimal lOut = 0;
                decimal lPaidCount = 0;
                decimal lOutCount = 0;
                foreach (DataRow lRow in lSumTable.Rows)
                {
                    if (Convert.ToInt32(lRow["sumtype"]) == 0)
                    {
                        lOut = lOut + Convert.ToDecimal(lRow["total"]);
                        lOutCount = lOutCount + Convert.ToDecimal(lRow["totalcount"]);
                    }
                    else if (Convert.ToInt32(lRow["sumtype"]) == 1)
                    {
                        lPaid = lPaid + Convert.ToDecimal(lRow["total"]);
                        lPaidCount = lPaidCount + Convert.ToDecimal(lRow["totalcount"]);
                    }
                }
                aMortgageMonthPaid.SetValue(lPaid.ToString(), "n2");
                aMortgageMonthOutstanding.SetValue(lOut.ToString(), "n2");
                aMortgageMonthTotal.SetValue((lPaid + lOut).ToString(), "n2");
                // The period shows outstanding count over total count: 10 outstanding and 14 paid
                // give 10 / 24.
                aMortgageMonthPeriod.Text = String.Format("{0} / {1}", lOutCount, (lOutCount + lPaidCount));
            }
        }

        /// <summary>
        /// Opens MortgageGenerateForm for the selected flat after several checks; each failed check
        /// shows a message and returns. Both mortgage account settings must be above -1, the status
        /// must not be 停租, a FlatMortgage row must exist, and its bank id must be above -1.
        /// </summary>
        private static void OnMortgage(object sender, ButtonClickArgs e)
        {
            grid lListControl = e.ContentControl as grid;
            if (lListControl != null)
            {
                DataRow lDataRow = lListControl.GetDataRow();
                if (lDataRow != null)
                {
                    long lMortgageAutoID = Common.GetSetting<long>("coa_mortgage", -1);
                    long lMortgageIntAutoID = Common.GetSetting<long>("coa_mortgage_int", -1);
                    if (lMortgageAutoID <= -1 || lMortgageIntAutoID <= -1)
                    {
                        Common.ShowMessage("沒有設定按揭相關會計科目！請在系統設定內輸入相關資料。", Message.MessageType.Information);
                        return;
                    }

                    if (lDataRow["status"].ToString() == "停租")
                    {
                        string lFlatCode = lDataRow["flat_code"].ToString();
                        // For a stopped record, the code is cut at its last dash to name the
                        // active record: A1-002 gives A1, the code CopyFlat left on the new copy.
                        int lDashIndex = lFlatCode.LastIndexOf("-");
                        if (lDashIndex >= 0) lFlatCode = lFlatCode.Substring(0, lDashIndex);
                        Common.ShowMessage(String.Format("物業狀態已「停租」，請選擇相關物業: {0}！", lFlatCode), Message.MessageType.Information);
                        return;
                    }

                    decimal lPrice = 0;
                    decimal lRate = 0;
                    decimal lPeriod = 0;
                    long lBankAutoID = -1;
                    string lBankName = "";
                    DateTime lDate = Common.DBController.GetSystemDateTime().Date;
                    long lFlatAutoID = Convert.ToInt64(lDataRow["_auto_id"]);
                    DataTable lMortgageTable = Common.DBController.Fill(String.Format(@"select FlatMortgage.*, Listings.lst_name from FlatMortgage 
                                                                                    left join Listings on Listings._auto_id = FlatMortgage.mor_bank_auto_id
                                                                                    where mor_flat_auto_id = {0}", lFlatAutoID));
                    // Only the first FlatMortgage row is used, and its mor_enddate replaces
                    // today's date as lForm.Date.
                    if (lMortgageTable.Rows.Count > 0)
                    {
                        lPrice = Convert.ToDecimal(lMortgageTable.Rows[0]["mor_price"]);
                        lRate = Convert.ToDecimal(lMortgageTable.Rows[0]["mor_interest"]);
                        lPeriod = Convert.ToDecimal(lMortgageTable.Rows[0]["mor_period"]);
                        lDate = Convert.ToDateTime(lMortgageTable.Rows[0]["mor_enddate"]);
                        lBankAutoID = Convert.ToInt64(lMortgageTable.Rows[0]["mor_bank_auto_id"]);
                        lBankName = lMortgageTable.Rows[0]["lst_name"].ToString();
                        if (lBankAutoID <= -1)
                        {
                            Common.ShowMessage("物業沒有按揭銀行資料！請輸入按揭銀行資料。", Message.MessageType.Information);
                            return;
                        }
                    }
                    else
                    {
                        Common.ShowMessage("物業沒有按揭資料！請輸入按揭資料。", Message.MessageType.Information);
                        return;
                    }

                    using (MortgageGenerateForm lForm = new MortgageGenerateForm())
                    {
                        lForm.Caption = "物業號︰" + lDataRow["flat_code"].ToString();
                        if (!String.IsNullOrEmpty(lBankName)) lForm.Caption = lForm.Caption + " , " + "銀行︰" + lBankName;
                        lForm.LoadCOAAutoID();
                        lForm.BankAutoID = lBankAutoID;
                        lForm.Price = lPrice;
                        lForm.Period = lPeriod;
                        lForm.Rate = lRate;
                        lForm.Date = lDate;
                        lForm.LoadData(lFlatAutoID);
                        // The grid reloads only when the generate form returns OK.
                        if (lForm.ShowDialog() == DialogResult.OK)
                        {
                            lListControl.ReloadData();
                        }
                    }
                }
            }
        }


    }
}
