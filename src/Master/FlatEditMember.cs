/*
 * Saves the detail sections of a flat record edited in FlatEdit, each keyed by the flat's auto id
 * passed in as pAutoID. Contacts, references and the mortgage are saved by deleting every existing
 * row for the flat and inserting fresh rows from the current controls. Costs, car contracts and
 * rules first apply the deletions recorded in their grid's DeletedList, then insert or update each
 * remaining row depending on whether it already carries an _auto_id. The static Copy methods
 * duplicate one flat's reference, event and mortgage data onto another flat id using INSERT ...
 * SELECT statements. All database work goes through Common.DBController, and each CommandInfo
 * binds parameters by name, so every @n must line up with its column in the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using rental.Master.DB;
using rental.General;
using System.Data.SqlClient;
using SeasonWorkshopCore.Database;

namespace rental.Master
{
    public partial class FlatEdit : UserControl
    {
        /// <summary>
        /// Replaces all FlatContact rows of the flat with the rows currently bound to the aContact
        /// grid. aContact.DataSource must be a DataView: the 'as' cast yields null for any other
        /// type, and reading .Table from that null throws before the null check on aData is
        /// reached.
        /// </summary>
        void SaveDetail(long pAutoID)
        {
            DataTable aData = (aContact.DataSource as DataView).Table;
            if (aData != null)
            {
                // The delete runs before any insert, which makes the save a full replacement; a
                // contact removed in the grid disappears simply because it is not inserted again.
                Common.DBController.ExecuteQuery(string.Format("delete from FlatContact where flc_flat_auto_id = {0}", pAutoID));
                
                // The ten named parameters follow the column list in order; adding a column means
                // adding both the column and a matching @n here and in the loop below.
                string aCommand = @"INSERT INTO [FlatContact]
                                       ([flc_flat_auto_id]
                                       ,[flc_index]
                                       ,[flc_contact]
                                       ,[flc_depart_auto_id]
                                       ,[flc_tel1]
                                       ,[flc_tel2]
                                       ,[flc_email]
                                       ,[flc_fax]
                                       ,[flc_address]
                                       ,[flc_remark])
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
                                       ,@10)";

                // flc_index is rebuilt on every save from the current row order, starting at 0;
                // three grid rows are stored with indexes 0, 1 and 2 whatever their earlier values
                // were.
                int aIndex = 0;
                foreach (DataRow aRow in aData.Rows)
                {
                    // A fresh CommandInfo is built for each row so that each insert carries only
                    // its own parameter values.
                    CommandInfo aInfo = new CommandInfo(aCommand);
                    aInfo.AddParameter("@1", DbType.Int64, pAutoID);
                    aInfo.AddParameter("@2", DbType.Int32, aIndex++);
                    aInfo.AddParameter("@3", DbType.String, aRow["flc_contact"]);
                    aInfo.AddParameter("@4", DbType.Int64, aRow["flc_depart_auto_id"]);
                    aInfo.AddParameter("@5", DbType.String, aRow["flc_tel1"]);
                    aInfo.AddParameter("@6", DbType.String, aRow["flc_tel2"]);
                    aInfo.AddParameter("@7", DbType.String, aRow["flc_email"]);
                    aInfo.AddParameter("@8", DbType.String, aRow["flc_fax"]);
                    aInfo.AddParameter("@9", DbType.String, aRow["flc_address"]);
                    // flc_remark is always written as an empty string; no grid column is read for
                    // it.
                    aInfo.AddParameter("@10", DbType.String, "");

                    Common.DBController.Execute(aInfo);
                }
            }
        }

        /// <summary>
        /// Saves the flat's maintenance costs from the aCost grid through InvoiceEdit rather than
        /// with SQL written here. Removed expenses are deleted by id first, then each remaining row
        /// is stamped with the flat id and fixed group and floor ids and either added or updated.
        /// </summary>
        void SaveCost(long pAutoID)
        {
            DataTable aCostList = aCost.GetDataSource().Table;
            if (aCostList != null)
            {
                // Deleted ids come from aCost.DeletedList, not from the table, because rows
                // removed in the grid are no longer in aCostList; each one is deleted from
                // FlatExpense by its _auto_id.
                aCost.DeletedList.ForEach(delegate(long _CostAutoID)
                {
                    Common.DBController.ExecuteQuery(string.Format("delete from FlatExpense where _auto_id = {0}", _CostAutoID));
                });

                foreach (DataRow aRow in aCostList.Rows)
                {
                    // The flat, group and floor ids are written into the DataRow itself before
                    // saving, so AddExpense and UpdateExpense read them from the row; this also
                    // changes the in-memory row shown by the grid.
                    aRow["exp_flat_auto_id"] = pAutoID;
                    aRow["exp_grp_auto_id"] = 3;
                    aRow["exp_flr_auto_id"] = -1;

                    // Rows whose is_history value is non-zero are skipped and never written; 0 is
                    // the fallback passed to GetValue for this check.
                    if (Convert.ToInt64(memdb.main.GetValue(aRow, "is_history", 0)) == 0)
                    {
                        // A null _auto_id marks a row that has never been saved, so it goes
                        // through AddExpense with -1 and ExpenseType.Maintenance; any other row
                        // updates the expense with its existing id.
                        if (aRow.IsNull("_auto_id"))
                            InvoiceEdit.AddExpense(aRow, -1, ExpenseType.Maintenance);
                        else
                            InvoiceEdit.UpdateExpense(aRow, Convert.ToInt64(aRow["_auto_id"]));
                    }
                }
            }
        }
        /// <summary>
        /// Saves the car contracts listed in _FlatContractGrid. Each row first saves its customer
        /// fields through SaveCustomerByField, whose returned id becomes fcc_cus_auto_id, and then
        /// either inserts a new FlatCarContract row or updates the existing one.
        /// </summary>
        void SaveContract(long pAutoID)
        {
            // The insert text references @1 to @8 only; @0 appears solely in the WHERE clause of
            // the update below.
            string _AddCommand = @"INSERT INTO [FlatCarContract]
                           ([fcc_flat_auto_id]
                           ,[fcc_cus_auto_id]
                           ,[fcc_date]
                           ,[fcc_startdate]
                           ,[fcc_enddate]
                           ,[fcc_driver]
                           ,[fcc_subdriver1]
                           ,[fcc_subdriver2])
                     VALUES
                           (@1
                           ,@2
                           ,@3
                           ,@4
                           ,@5
                           ,@6
                           ,@7
                           ,@8)";

            string _UpdateCommend = @"UPDATE [FlatCarContract]
                                   SET [fcc_flat_auto_id] = @1
                                      ,[fcc_cus_auto_id] = @2
                                      ,[fcc_date] = @3
                                      ,[fcc_startdate] = @4
                                      ,[fcc_enddate] = @5
                                      ,[fcc_driver] = @6
                                      ,[fcc_subdriver1] = @7
                                      ,[fcc_subdriver2] = @8
                                 WHERE _auto_id = @0";

            // Deletions run before the loop and regardless of whether GetDataSource returns a
            // table, each removing one FlatCarContract row by its _auto_id.
            _FlatContractGrid.DeletedList.ForEach(delegate(long _ID)
            {
                Common.DBController.ExecuteQuery(string.Format("delete from [FlatCarContract] where _auto_id = {0}", _ID));
            });

            DataTable aContractList = _FlatContractGrid.GetDataSource();
            if (aContractList != null)
            {
                foreach (DataRow aRow in aContractList.Rows)
                {
                    // -1 is the sentinel for "no saved contract" and "no customer" when the row's
                    // columns are null.
                    long _AutoID = -1;
                    long _Customer = -1;
                    
                    if (!aRow.IsNull("_auto_id"))
                        _AutoID = Convert.ToInt64(aRow["_auto_id"]);

                    if (!aRow.IsNull("fcc_cus_auto_id"))
                        _Customer = Convert.ToInt64(aRow["fcc_cus_auto_id"]);

                    string _SaveCommand = "";

                    // The row's customer id (or -1) and its cus_* columns go to
                    // SaveCustomerByField, and its return value replaces _Customer. ToString turns
                    // DBNull into an empty string, so empty customer fields are passed as ""
                    // rather than null.
                    _Customer = SaveCustomerByField(_Customer, aRow["cus_name"].ToString()
                                                               , aRow["cus_othername"].ToString()
                                                               , aRow["cus_othername2"].ToString()
                                                               , aRow["cus_tel"].ToString()
                                                               , aRow["cus_fax"].ToString()
                                                               , aRow["cus_email"].ToString()
                                                               , aRow["cus_address"].ToString()
                                                               , aRow["cus_remark"].ToString());

                    // Only a positive id selects the update; -1 from a null _auto_id, or 0,
                    // selects the insert.
                    if (_AutoID > 0)
                    {
                        _SaveCommand = _UpdateCommend;
                    }
                    else
                    {
                        _SaveCommand = _AddCommand;
                    }

                    // fcc_date is filled from fcc_startdate, so both columns receive the same
                    // value. Convert.ToDateTime throws on DBNull, so every row needs both a start
                    // and an end date before it can be saved.
                    DateTime _Date = Convert.ToDateTime(aRow["fcc_startdate"]);
                    DateTime _StartDate = Convert.ToDateTime(aRow["fcc_startdate"]);
                    DateTime _EndDate = Convert.ToDateTime(aRow["fcc_enddate"]);
                    string _Driver = aRow["fcc_driver"].ToString();
                    string _SubDriver1 = aRow["fcc_subdriver1"].ToString();
                    string _SubDriver2 = aRow["fcc_subdriver2"].ToString();

                    // The third constructor argument is true exactly when the update command is
                    // used; the same flag is read back as acmd.UseAutoID after execution.
                    CommandInfo acmd = new CommandInfo(_SaveCommand, SeasonWorkshopCore.Database.CommandType.Text, _AutoID > 0);
                    // All nine parameters are added for both commands; the insert text does not
                    // use @0, and the update uses it to pick the row.
                    acmd.AddParameter("@0", DbType.Int64, _AutoID);
                    acmd.AddParameter("@1", DbType.Int64, pAutoID);
                    acmd.AddParameter("@2", DbType.Int64, _Customer);
                    acmd.AddParameter("@3", DbType.DateTime, _Date);
                    acmd.AddParameter("@4", DbType.DateTime, _StartDate);
                    acmd.AddParameter("@5", DbType.DateTime, _EndDate);
                    acmd.AddParameter("@6", DbType.String, _Driver);
                    acmd.AddParameter("@7", DbType.String, _SubDriver1);
                    acmd.AddParameter("@8", DbType.String, _SubDriver2);
                    if (Common.DBController.Execute(acmd))
                    {
                        if (acmd.UseAutoID)
                        {
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Replaces the flat's FlatRef row with the text of aMainCaptionEdit.TextBoxList entries
        /// keyed "1" to "20". Every reference column ref_1 to ref_20 is always written, using an
        /// empty string for a key with no text box.
        /// </summary>
        void SaveRef(long pAutoID)
        {
            string _Command = "";
            // The delete comes first so that the single insert below leaves exactly the values
            // from this save for the flat.
            Common.DBController.ExecuteQuery(string.Format("delete from FlatRef where ref_flat_auto_id = {0}", pAutoID));

            _Command = @"INSERT INTO [FlatRef]
                                ([ref_flat_auto_id]
                                ,[ref_1]
                                ,[ref_2]
                                ,[ref_3]
                                ,[ref_4]
                                ,[ref_5]
                                ,[ref_6]
                                ,[ref_7]
                                ,[ref_8]
                                ,[ref_9]
                                ,[ref_10]
                                ,[ref_11]
                                ,[ref_12]
                                ,[ref_13]
                                ,[ref_14]
                                ,[ref_15]
                                ,[ref_16]
                                ,[ref_17]
                                ,[ref_18]
                                ,[ref_19]
                                ,[ref_20])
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
                                ,@21)";

            CommandInfo aInfo = new CommandInfo(_Command);
            aInfo.AddParameter("@1", DbType.Int64, pAutoID);

            // Loop index N reads key "N" and fills parameter @(N+1), which sits in the position of
            // column ref_N; for example N = 5 reads key "5" into @6, stored as ref_5.
            for (int aIndex = 1; aIndex <= 20; aIndex++)
            {
                if (aMainCaptionEdit.TextBoxList.ContainsKey(aIndex.ToString()))
                {
                    aInfo.AddParameter("@" + (aIndex + 1).ToString(), DbType.String, aMainCaptionEdit.TextBoxList[aIndex.ToString()].Text);
                }
                else
                {
                    aInfo.AddParameter("@" + (aIndex + 1).ToString(), DbType.String, "");
                }
            }

            bool ret = Common.DBController.Execute(aInfo);
        }

        /// <summary>
        /// Replaces the FlatRef row using forty reference columns plus five remark columns, read
        /// from two caption editors, and on success adds an event for every date-typed control. It
        /// writes to the same table and row key as SaveRef, so whichever of the two runs last
        /// decides what is stored.
        /// </summary>
        void SaveRefControl(long pAutoID)
        {
            string _Command = "";
            Common.DBController.ExecuteQuery(string.Format("delete from FlatRef where ref_flat_auto_id = {0}", pAutoID));

            _Command = @"INSERT INTO [FlatRef]
                                ([ref_flat_auto_id]
                                ,[ref_1]
                                ,[ref_2]
                                ,[ref_3]
                                ,[ref_4]
                                ,[ref_5]
                                ,[ref_6]
                                ,[ref_7]
                                ,[ref_8]
                                ,[ref_9]
                                ,[ref_10]
                                ,[ref_11]
                                ,[ref_12]
                                ,[ref_13]
                                ,[ref_14]
                                ,[ref_15]
                                ,[ref_16]
                                ,[ref_17]
                                ,[ref_18]
                                ,[ref_19]
                                ,[ref_20]
                                ,[ref_21]
                                ,[ref_22]
                                ,[ref_23]
                                ,[ref_24]
                                ,[ref_25]
                                ,[ref_26]
                                ,[ref_27]
                                ,[ref_28]
                                ,[ref_29]
                                ,[ref_30]
                                ,[ref_31]
                                ,[ref_32]
                                ,[ref_33]
                                ,[ref_34]
                                ,[ref_35]
                                ,[ref_36]
                                ,[ref_37]
                                ,[ref_38]
                                ,[ref_39]
                                ,[ref_40]

                                ,[ref_remark1]
                                ,[ref_remark2]
                                ,[ref_remark3]
                                ,[ref_remark4]
                                ,[ref_remark5]
                                )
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
                                ,@39
                                ,@40
                                ,@41

                                ,@42
                                ,@43
                                ,@44
                                ,@45
                                ,@46
                                )";

            CommandInfo aInfo = new CommandInfo(_Command);
            aInfo.AddParameter("@1", DbType.Int64, pAutoID);

            // Each key is looked up first in aMainCaptionEdit.ControlInfoList, then in
            // _CarRentalEdit.ControlInfoList, then through _CarRentalEdit.GetChildControl, and an
            // empty string is used if none matches; a key present in both editors takes its value
            // from aMainCaptionEdit. For example, aIndex 12 reads key "12" into @13, stored as
            // ref_12.
            for (int aIndex = 1; aIndex <= 40; aIndex++)
            {
                if (aMainCaptionEdit.ControlInfoList.ContainsKey(aIndex.ToString()))
                {
                    // GetValue(false) is the same call that the event loop below parses as the
                    // event's start date.
                    aInfo.AddParameter("@" + (aIndex + 1).ToString(), DbType.String, aMainCaptionEdit.ControlInfoList[aIndex.ToString()].GetValue(false));
                }
                else if (_CarRentalEdit.ControlInfoList.ContainsKey(aIndex.ToString()))
                {
                    aInfo.AddParameter("@" + (aIndex + 1).ToString(), DbType.String, _CarRentalEdit.ControlInfoList[aIndex.ToString()].GetValue(false));
                }
                else
                {
                    CaptionEdit.ControlInfo aInfoControl = _CarRentalEdit.GetChildControl(aIndex.ToString());
                    if(aInfoControl != null)
                    {
                        aInfo.AddParameter("@" + (aIndex + 1).ToString(), DbType.String, aInfoControl.GetValue(false));
                    }
                    else
                    {
                        aInfo.AddParameter("@" + (aIndex + 1).ToString(), DbType.String, "");
                    }
                }
            }

            // The remarks take @42 to @46 because the loop above already fills @2 to @41; each
            // value is looked up by its column name.
            aInfo.AddParameter("@42", DbType.String, GetRemarkValue("ref_remark1"));
            aInfo.AddParameter("@43", DbType.String, GetRemarkValue("ref_remark2"));
            aInfo.AddParameter("@44", DbType.String, GetRemarkValue("ref_remark3"));
            aInfo.AddParameter("@45", DbType.String, GetRemarkValue("ref_remark4"));
            aInfo.AddParameter("@46", DbType.String, GetRemarkValue("ref_remark5"));

            bool ret = Common.DBController.Execute(aInfo);
            // Events are added only when the FlatRef insert reports success.
            if (ret)
            {   
                // DateTime controls are collected from both editors, main editor first, so each
                // one yields at most one event.
                List<CaptionEdit.ControlInfo> aControlInfoList = new List<CaptionEdit.ControlInfo>();
                aControlInfoList.AddRange(aMainCaptionEdit.GetControlByType(typeof(DateTime)));
                aControlInfoList.AddRange(_CarRentalEdit.GetControlByType(typeof(DateTime)));

                aControlInfoList.ForEach(delegate(CaptionEdit.ControlInfo _ControlInfo)
                {
                    DateTime aDateTimeFrom = DateTime.MinValue;
                    DateTime aDateTimeTo = DateTime.MinValue;

                    // Controls whose primary value does not parse as a date, such as an empty
                    // field, produce no event.
                    if (DateTime.TryParse(_ControlInfo.GetValue(false), out aDateTimeFrom))
                    {
                        // Both the ASCII colon and the full-width colon are stripped from the
                        // caption, so a caption such as "Expiry:" becomes the event text "Expiry".
                        string aMessage = _ControlInfo.Caption.Replace(":", "").Replace("︰", "");
                        // If the secondary value also parses, the event is added with true and
                        // that end date; otherwise it is added with false, and aDateTimeTo holds
                        // DateTime.MinValue, which TryParse sets on failure.
                        if (DateTime.TryParse(_ControlInfo.GetValue(true), out aDateTimeTo))
                            rental.Master.DB.Helper.AddEvent(pAutoID, Type, aDateTimeFrom, aMessage, Color.White, Color.RoyalBlue, true, aDateTimeTo);
                        else
                            rental.Master.DB.Helper.AddEvent(pAutoID, Type, aDateTimeFrom, aMessage, Color.White, Color.RoyalBlue, false, aDateTimeTo);
                    }
                });

            }

            
        }

        /// <summary>
        /// Copies the FlatRef row of flat pAutoID to flat pNewFlatAutoID in one INSERT ... SELECT,
        /// putting the new id in the select list as a literal in place of ref_flat_auto_id. "top 1"
        /// limits the copy to at most one row. Events are copied only when the insert succeeds, and
        /// the insert result is returned.
        /// </summary>
        public static bool CopyRef(long pAutoID, long pNewFlatAutoID)
        {
            string aCommand = @"INSERT INTO [FlatRef]
                            ([ref_flat_auto_id]
                            ,[ref_1]
                            ,[ref_2]
                            ,[ref_3]
                            ,[ref_4]
                            ,[ref_5]
                            ,[ref_6]
                            ,[ref_7]
                            ,[ref_8]
                            ,[ref_9]
                            ,[ref_10]
                            ,[ref_11]
                            ,[ref_12]
                            ,[ref_13]
                            ,[ref_14]
                            ,[ref_15]
                            ,[ref_16]
                            ,[ref_17]
                            ,[ref_18]
                            ,[ref_19]
                            ,[ref_20]
                            ,[ref_21]
                            ,[ref_22]
                            ,[ref_23]
                            ,[ref_24]
                            ,[ref_25]
                            ,[ref_26]
                            ,[ref_27]
                            ,[ref_28]
                            ,[ref_29]
                            ,[ref_30]
                            ,[ref_31]
                            ,[ref_32]
                            ,[ref_33]
                            ,[ref_34]
                            ,[ref_35]
                            ,[ref_36]
                            ,[ref_37]
                            ,[ref_38]
                            ,[ref_39]
                            ,[ref_40]

                            ,[ref_remark1]
                            ,[ref_remark2]
                            ,[ref_remark3]
                            ,[ref_remark4]
                            ,[ref_remark5]
                            )
                 select top 1
    						{1}
                            ,[ref_1]
                            ,[ref_2]
                            ,[ref_3]
                            ,[ref_4]
                            ,[ref_5]
                            ,[ref_6]
                            ,[ref_7]
                            ,[ref_8]
                            ,[ref_9]
                            ,[ref_10]
                            ,[ref_11]
                            ,[ref_12]
                            ,[ref_13]
                            ,[ref_14]
                            ,[ref_15]
                            ,[ref_16]
                            ,[ref_17]
                            ,[ref_18]
                            ,[ref_19]
                            ,[ref_20]
                            ,[ref_21]
                            ,[ref_22]
                            ,[ref_23]
                            ,[ref_24]
                            ,[ref_25]
                            ,[ref_26]
                            ,[ref_27]
                            ,[ref_28]
                            ,[ref_29]
                            ,[ref_30]
                            ,[ref_31]
                            ,[ref_32]
                            ,[ref_33]
                            ,[ref_34]
                            ,[ref_35]
                            ,[ref_36]
                            ,[ref_37]
                            ,[ref_38]
                            ,[ref_39]
                            ,[ref_40]

                            ,[ref_remark1]
                            ,[ref_remark2]
                            ,[ref_remark3]
                            ,[ref_remark4]
                            ,[ref_remark5]
                     from [FlatRef] where [ref_flat_auto_id] = {0}";
            // In the format call, {0} is the source flat id used in the WHERE clause and {1} is
            // the new id; the SQL text must contain no other braces, or string.Format would read
            // them as placeholders.
            bool aRet = Common.DBController.ExecuteQuery(string.Format(aCommand, pAutoID, pNewFlatAutoID));
            if (aRet)
            {
                CopyEvent(pAutoID, pNewFlatAutoID);
            }

            return aRet;
        }

        /// <summary>
        /// Finds the Event rows whose eve_type_auto_id equals the old flat id and passes each
        /// event's _auto_id, together with the new flat id, to Helper.CopyEvent.
        /// </summary>
        public static void CopyEvent(long pOldFlatAutoID, long pNewFlatAutoID)
        {
            DataTable aEventTable = Common.DBController.Fill(string.Format("select * from [Event] where eve_type_auto_id = {0}", pOldFlatAutoID));
            foreach (DataRow aRow in aEventTable.Rows)
            {
                rental.Master.DB.Helper.CopyEvent(Convert.ToInt64(aRow["_auto_id"]), pNewFlatAutoID);
            }
        }

        /// <summary>
        /// Copies the FlatMortgage row of flat pAutoID to pNewFlatAutoID with INSERT ... SELECT,
        /// then moves the mortgage payments to the new flat. The FlatPayment step is an UPDATE, so
        /// the matching payments leave the old flat rather than being duplicated. It returns false
        /// if the insert fails, and otherwise the result of the update.
        /// </summary>
        public static bool CopyMortgage(long pAutoID, long pNewFlatAutoID)
        {
            string aCommand = @"INSERT INTO [FlatMortgage]
                       ([mor_flat_auto_id]
                       ,[mor_bank_auto_id]
                       ,[mor_load]
                       ,[mor_account]
                       ,[mor_price]
                       ,[mor_period]
                       ,[mor_enddate]
                       ,[mor_interest]
                       ,[mor_rate]
                       ,[mor_land]
                       ,[mor_fee]
                       ,[mor_insur_price]
                       ,[mor_insur_no]
                       ,[mor_insur_policy]
                       ,[mor_insur_enddate]
                       ,[mor_remark]
                        ,[mor_loan]
                        ,[mor_insur_fire]
                        ,[mor_fire_price]
                        ,[mor_fire_no]
                        ,[mor_fire_policy]
                        ,[mor_fire_enddate]
                        )
                 select top 1
						{1}
                       ,[mor_bank_auto_id]
                       ,[mor_load]
                       ,[mor_account]
                       ,[mor_price]
                       ,[mor_period]
                       ,[mor_enddate]
                       ,[mor_interest]
                       ,[mor_rate]
                       ,[mor_land]
                       ,[mor_fee]
                       ,[mor_insur_price]
                       ,[mor_insur_no]
                       ,[mor_insur_policy]
                       ,[mor_insur_enddate]
                       ,[mor_remark]
                        ,[mor_loan]
                        ,[mor_insur_fire]
                        ,[mor_fire_price]
                        ,[mor_fire_no]
                        ,[mor_fire_policy]
                        ,[mor_fire_enddate]
                     from [FlatMortgage] where [mor_flat_auto_id] = {0}";
            bool ret = Common.DBController.ExecuteQuery(string.Format(aCommand, pAutoID, pNewFlatAutoID));
            if (ret)
            {
                // The payment account id comes from the "coa_mortgage" setting, with -1 as the
                // fallback passed to GetSetting when it is not found.
                long _MortgageAutoID = Common.GetSetting<long>("coa_mortgage", -1);
                long _MortgageIntAutoID = Common.GetSetting<long>("coa_mortgage_int", -1);

                // In this format call {0} is the old flat id, {1} the mortgage account id and {2}
                // the new flat id; only payments with that account id have their flat id changed.
                string _Command = string.Format(@"update FlatPayment
                                        set flp_flat_auto_id = {2}
                                        where flp_flat_auto_id = {0}
                                        and flp_coa_auto_id = {1}
                                        ", pAutoID, _MortgageAutoID, pNewFlatAutoID);
                ret = Common.DBController.ExecuteQuery(_Command);
            }

            return ret;

        }

        /// <summary>
        /// Replaces the flat's FlatMortgage row with values read directly from the mortgage
        /// controls. The delete runs first, so the single insert leaves one row per save.
        /// </summary>
        void SaveMortgage(long pAutoID)
        {
            string _Command = "";
            Common.DBController.ExecuteQuery(string.Format("delete from FlatMortgage where mor_flat_auto_id = {0}", pAutoID));

            _Command = @"INSERT INTO [FlatMortgage]
                       ([mor_flat_auto_id]
                       ,[mor_bank_auto_id]
                       ,[mor_load]
                       ,[mor_account]
                       ,[mor_price]
                       ,[mor_period]
                       ,[mor_enddate]
                       ,[mor_interest]
                       ,[mor_rate]
                       ,[mor_land]
                       ,[mor_fee]
                       ,[mor_insur_price]
                       ,[mor_insur_no]
                       ,[mor_insur_policy]
                       ,[mor_insur_enddate]
                       ,[mor_remark]
                        ,[mor_loan]
                        ,[mor_insur_fire]
                        ,[mor_fire_price]
                        ,[mor_fire_no]
                        ,[mor_fire_policy]
                        ,[mor_fire_enddate]
                        )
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
                        )";

            CommandInfo aInfo = new CommandInfo(_Command);
            aInfo.AddParameter("@1", DbType.Int64, pAutoID);
            // -1 is the fallback passed to GetComboID, used for the bank id when the combo yields
            // no id.
            aInfo.AddParameter("@2", DbType.Int64, Common.GetComboID(aBank, -1));
            // Parameters map by position to the column list: aMortgageNo fills mor_load,
            // aMortgageLoan fills mor_price (@5) and aMortgagePrice fills mor_loan (@17). Check
            // this crossing when reading the columns back or adding a field.
            aInfo.AddParameter("@3", DbType.String, aMortgageNo.Text);
            aInfo.AddParameter("@4", DbType.String, aMortgageAccount.Text);
            aInfo.AddParameter("@5", DbType.Decimal, aMortgageLoan.GetValue());
            aInfo.AddParameter("@6", DbType.Decimal, aMortgagePeriod.GetValue());
            aInfo.AddParameter("@7", DbType.DateTime, aMortgageEndDate.Value);
            aInfo.AddParameter("@8", DbType.Decimal, aMortgageInterest.GetValue());
            aInfo.AddParameter("@9", DbType.Decimal, aMortgageRate.GetValue());
            aInfo.AddParameter("@10", DbType.Decimal, aMortgageLand.GetValue());
            aInfo.AddParameter("@11", DbType.Decimal, aMortgageFee.GetValue());
            aInfo.AddParameter("@12", DbType.Decimal, aMortgageInsPrice.GetValue());
            aInfo.AddParameter("@13", DbType.String, aMortgageInsNo.Text);
            aInfo.AddParameter("@14", DbType.String, aMortgageInsPolicy.Text);
            aInfo.AddParameter("@15", DbType.DateTime, aMortgageInsEndDate.Value);
            // mor_remark is always written empty and mor_insur_fire (@18) is always written as 0;
            // neither is read from a control.
            aInfo.AddParameter("@16", DbType.String, "");
            aInfo.AddParameter("@17", DbType.Decimal, aMortgagePrice.GetValue());
            aInfo.AddParameter("@18", DbType.Decimal, 0);
            aInfo.AddParameter("@19", DbType.Decimal, aFirePrice.GetValue());
            aInfo.AddParameter("@20", DbType.String, aFireNo.Text);
            aInfo.AddParameter("@21", DbType.String, aFirePolicy.Text);
            aInfo.AddParameter("@22", DbType.DateTime, aFireEndDate.Value);

            bool ret = Common.DBController.Execute(aInfo);
        }

        /// <summary>
        /// Saves the flat's rules from the aRules grid. It deletes the rules recorded in
        /// DeletedList, then inserts rows that have no id and updates rows that have one,
        /// renumbering flr_index from 0 in grid order on each save.
        /// </summary>
        void SaveRules(long pAutoID)
        {
            DataTable aData = aRules.GetDataSource().Table;
            if (aData != null)
            {
                aRules.DeletedList.ForEach(delegate(long _RulesAutoID)
                {
                    Common.DBController.ExecuteQuery(string.Format("delete from FlatRules where _auto_id = {0}", _RulesAutoID));
                });

                string aCommand = @"INSERT INTO [FlatRules]
                                       ([flr_flat_auto_id]
                                       ,[flr_acc_auto_id]
                                       ,[flr_index]
                                       ,[flr_name]
                                       ,[flr_displayname]
                                       ,[flr_amount]
                                       ,[flr_day]
                                       ,[flr_interval]
                                       ,[flr_repeat]
                                       ,[flr_enabled])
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
                                       ,@10)";

                string _UpdateCommend = @"UPDATE [FlatRules]
                                       SET [flr_flat_auto_id] = @1
                                          ,[flr_acc_auto_id] = @2
                                          ,[flr_index] = @3
                                          ,[flr_name] = @4
                                          ,[flr_displayname] = @5
                                          ,[flr_amount] = @6
                                          ,[flr_day] = @7
                                          ,[flr_interval] = @8
                                          ,[flr_repeat] = @9
                                          ,[flr_enabled] = @10
                                     WHERE _auto_id = @0";

                int aIndex = 0;
                foreach (DataRow aRow in aData.Rows)
                {
                    string _Command = "";

                    // -1 is the fallback passed to GetValue when the row has no _auto_id. Only
                    // that value selects the insert; any other value, including 0, selects the
                    // update.
                    long _AutoID = Convert.ToInt64(memdb.main.GetValue(aRow, "_auto_id", -1));
                    
                    if (_AutoID == -1)
                        _Command = aCommand;
                    else
                        _Command = _UpdateCommend;

                    CommandInfo aInfo = new CommandInfo(_Command);

                    // @0 is added for both commands; only the update's WHERE clause uses it.
                    aInfo.AddParameter("@0", DbType.Int64, _AutoID);
                    aInfo.AddParameter("@1", DbType.Int64, pAutoID);

                    aInfo.AddParameter("@2", DbType.Int64, aRow["flr_acc_auto_id"]);
                    // aIndex advances for inserted and updated rows alike, so an existing rule
                    // moved to the top of the grid is saved with flr_index 0.
                    aInfo.AddParameter("@3", DbType.Int32, aIndex++);
                    aInfo.AddParameter("@4", DbType.String, aRow["flr_name"]);
                    // flr_displayname receives the same flr_name value as flr_name; the row has no
                    // separate display-name column read here.
                    aInfo.AddParameter("@5", DbType.String, aRow["flr_name"]);
                    aInfo.AddParameter("@6", DbType.Decimal, aRow["flr_amount"]);

                    aInfo.AddParameter("@7", DbType.Int32, aRow["flr_day"]);
                    aInfo.AddParameter("@8", DbType.Int32, aRow["flr_interval"]);
                    aInfo.AddParameter("@9", DbType.Int32, aRow["flr_repeat"]);
                    aInfo.AddParameter("@10", DbType.Int32, aRow["flr_enabled"]);

                    Common.DBController.Execute(aInfo);
                }
            }
        }
    }
}
