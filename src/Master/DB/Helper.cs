/*
 * Looks up and creates rows in the rental database through Common.DBController, and keeps a few
 * counters and settings in step with the stored data. Every lookup goes through GetAutoID, which
 * binds each value as @1, @2 and so on and returns -1 when the query fails or finds nothing. Each
 * insert builds a SeasonWorkshopCore.Database.CommandInfo with named parameters, executes it, and
 * returns ResultAutoID on success or -1 otherwise. AddLocationArea makes sure a matching Listings
 * row exists before it inserts a LocationArea row, so callers can pass its result to AddCustomer
 * as the area id. AddEvent can remove an earlier matching event through RemoveEventByRemark before
 * it inserts, and the two Reset methods recompute the next customer and invoice numbers from the
 * highest stored codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace rental.Master.DB
{
    /// <summary>
    /// Stateless: every member is static and reads or writes the database or the application
    /// settings on each call, so results are never cached between calls.
    /// </summary>
    public static class Helper
    {
        private static long GetAutoID(string pSql, params string[] pParameters)
        {
            // -1 is the "not found" value that every caller and every Add method in this class
            // uses.
            long _Result = -1;
            SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(pSql, SeasonWorkshopCore.Database.CommandType.Query, false);
            if (pParameters != null)
            {
                // Numbering starts at 1 to match the @1, @2 placeholders used in the callers' SQL;
                // for example, passing ("A", "B") binds @1 = "A" and @2 = "B".
                int _Index = 1;
                foreach (string _Parameter in pParameters)
                {
                    // Every value is bound as DbType.String, so this helper only fits queries that
                    // compare text columns; numeric filters are written into the SQL text by the
                    // callers instead.
                    _CI.AddParameter("@" + _Index.ToString(), System.Data.DbType.String, _Parameter);
                    _Index++;
                }
            }

            bool _Execute = Common.DBController.Execute(_CI);
            if (_Execute)
            {
                // Both checks are needed: a failed or empty query leaves _Result at -1 rather than
                // throwing on Rows[0].
                if (_CI.ResultDataTable != null && _CI.ResultDataTable.Rows.Count > 0)
                {
                    // The column must be present in the query's output; queries that use select *
                    // supply it because the table has an _auto_id column.
                    _Result = Convert.ToInt64(_CI.ResultDataTable.Rows[0]["_auto_id"]);
                }
            }
            return _Result;
        }

        /// <summary>
        /// Picks the Area-type listing with the lowest lst_index, because the query is ordered by
        /// lst_index and GetAutoID reads only the first row.
        /// </summary>
        public static long GetDefaultAreaAutoID()
        {
            // The enum value is cast to int and written into the SQL text. No string parameter is
            // passed, so GetAutoID binds nothing.
            return Helper.GetAutoID(string.Format("select * from [Listings] where lst_type = {0} order by lst_index", (int)ListingType.Area));
        }
        public static long GetSalesAutoID(string pName)
        {
            // Filters by both the Sales listing type and the exact name; if several rows share the
            // name, the one with the lowest lst_index wins.
            return Helper.GetAutoID(string.Format("select * from [Listings] where lst_type = {0} and lst_name = @1 order by lst_index", (int)ListingType.Sales), pName);
        }
        public static long GetBuildingAutoID(string pName)
        {
            // An exact match on blg_name; returns -1 when no building has that name.
            return Helper.GetAutoID("select _auto_id from Building where blg_name = @1", pName);
        }
        public static long GetFlatAutoIDByCode(string pCode)
        {
            // Matches on flat_code. GetFlatAutoIDByContract below performs the same lookup on
            // flat_contract instead.
            return Helper.GetAutoID("select _auto_id from [Flat] where flat_code = @1", pCode);
        }
        public static long GetFlatAutoIDByContract(string pContract)
        {
            return Helper.GetAutoID("select _auto_id from [Flat] where flat_contract = @1", pContract);
        }
        public static long GetExpenseAutoIDByName(string pName)
        {
            // Matches by account name alone, whatever its group; when the same name exists in
            // several groups, the database's row order decides which id comes back.
            return Helper.GetAutoID("select _auto_id from [Account] where acc_name = @1", pName);
        }
        public static long GetExpenseAutoIDByName(string pName, long pGroupAutoID)
        {
            // The group id is a long formatted into the SQL text, and the name is bound as @1;
            // this narrows the first overload's match to a single account group.
            return Helper.GetAutoID(string.Format("select _auto_id from [Account] where acc_name = @1 and acc_grp_auto_id = {0}", pGroupAutoID), pName);
        }
        public static long GetOwnerAutoIDByName(string pName)
        {
            // An exact match on own_name; returns -1 when no owner row has that name.
            return Helper.GetAutoID("select _auto_id from [Owner] where own_name = @1", pName);
        }

        public static long GetCustomerAutoIDByCode(string pCode)
        {
            // Looks a customer up by cus_code, the code that ResetCustomerNo reads back when it
            // works out the next number.
            return Helper.GetAutoID("select _auto_id from [Customer] where cus_code = @1", pCode);
        }

        public static long GetCOAAutoIDByCode(string pCode)
        {
            // Looks a chart-of-account row up by coa_code; the result can be passed to AddDonation
            // as pCOAAutoID.
            return Helper.GetAutoID("select _auto_id from [ChartOfAccount] where coa_code = @1", pCode);
        }

        /// <summary>
        /// Reverses GetCOAAutoIDByCode. It reads coa_name for an id and returns an empty string
        /// when no row matches, so callers cannot tell a missing account from a blank name.
        /// </summary>
        public static string GetCOAName(long pAutoID)
        {
            // The id is a long, so formatting it straight into the query produces a plain number
            // in the SQL text.
            System.Data.DataTable _Data = Common.DBController.Fill(string.Format("select coa_name from [ChartOfAccount] where _auto_id = {0}", pAutoID));
            if (_Data.Rows.Count > 0)
            {
                return _Data.Rows[0]["coa_name"].ToString();
            }
            return "";
        }

        /// <summary>
        /// Looks a donation up by don_code, the code that AddDonation stores from pInvoiceCode.
        /// </summary>
        public static long GetDonationAutoIDByCode(string pCode)
        {
            return Helper.GetAutoID("select _auto_id from [Donation] where don_code = @1", pCode);
        }

        /// <summary>
        /// Inserts an enabled Listings row and returns its new _auto_id, or -1 if the insert fails.
        /// pType holds the integer value of a ListingType, the same value the lookups above filter
        /// on.
        /// </summary>
        public static long AddListing(string pName, string pOthername, int pIndex, int pType)
        {
            long _Result = -1;

            #region Insert
            // lst_enabled is written as a literal 1, so every listing added here starts enabled.
            string _Sql = @"INSERT INTO [Listings]
                                           ([lst_name]
                                           ,[lst_othername]
                                           ,[lst_index]
                                           ,[lst_type]
                                           ,[lst_enabled])
                                     VALUES
                                           (@0
                                           ,@1
                                           ,@2
                                           ,@3
                                           ,1)";
            // This overload takes only the SQL text, unlike GetAutoID's three-argument form; the
            // new row's id is then read from ResultAutoID.
            SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(_Sql);
            _CI.AddParameter("@0", System.Data.DbType.String, pName);
            _CI.AddParameter("@1", System.Data.DbType.String, pOthername);
            _CI.AddParameter("@2", System.Data.DbType.Int32, pIndex);
            _CI.AddParameter("@3", System.Data.DbType.Int32, pType);
            bool _Execute = Common.DBController.Execute(_CI);
            if (_Execute)
            {
                _Result = _CI.ResultAutoID;
            }
            #endregion

            return _Result;
        }

        /// <summary>
        /// Inserts an enabled Building row linked to a listing through pListAutoID. pPrefix and
        /// pNextNumber are stored as given, and the method returns the new id or -1.
        /// </summary>
        public static long AddBuilding(string pName, string pOthername, string pAddress, long pListAutoID, decimal pFee, string pPrefix, long pNextNumber)
        {
            long _Result = -1;
            bool _Execute = false;
            string _Sql = "";
            #region Insert

            _Sql = @"INSERT INTO [Building]
                        ([blg_name]
                        ,[blg_othername]
                        ,[blg_address]
                        ,[blg_lst_auto_id]
                        ,[blg_fee]
                        ,[blg_prefix]
                        ,[blg_nextnumber]
                        ,[blg_enabled])
                    VALUES
                        (@1
                        ,@2
                        ,@3
                        ,@4
                        ,@5
                        ,@6
                        ,@7
                        ,1)";
            SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(_Sql);
            _CI.AddParameter("@1", System.Data.DbType.String, pName);
            _CI.AddParameter("@2", System.Data.DbType.String, pOthername);
            _CI.AddParameter("@3", System.Data.DbType.String, pAddress);
            _CI.AddParameter("@4", System.Data.DbType.Int64, pListAutoID);
            // The fee is bound as DbType.Decimal so the value passes without a conversion to
            // floating point.
            _CI.AddParameter("@5", System.Data.DbType.Decimal, pFee);
            _CI.AddParameter("@6", System.Data.DbType.String, pPrefix);
            _CI.AddParameter("@7", System.Data.DbType.Int64, pNextNumber);
            _Execute = Common.DBController.Execute(_CI);
            if (_Execute)
            {
                _Result = _CI.ResultAutoID;
            }
            #endregion

            return _Result;
        }

        /// <summary>
        /// Inserts a Donation row that carries only the invoice code, customer, amount, dates,
        /// chart-of-account link and current user. The remaining columns get fixed defaults, and
        /// the method returns the new id or -1.
        /// </summary>
        public static long AddDonation(string pInvoiceCode, DateTime pInvoiceDateTime, 
            long pCustomerAutoID, long pCOAAutoID, string pCOACode, decimal pAmount, DateTime pTimestamp)
        {
            long _Result = -1;

            #region Insert

            string _Sql = @"INSERT INTO [Donation]
                               ([don_code]
                               ,[don_number1]
                               ,[don_number2]
                               ,[don_cus_auto_id]
                               ,[don_doe_auto_id]
                               ,[don_comp_auto_id]
                               ,[don_date]
                               ,[don_amount]
                               ,[don_name]
                               ,[don_type_auto_id]
                               ,[don_method_auto_id]
                               ,[don_print_count]
                               ,[don_print_datetime]
                               ,[don_remark]
                               ,[don_status]
                               ,[don_usr_auto_id]
                               ,[don_enabled]
                                ,[don_timestamp]
                                ,[don_cardtype_auto_id]
                                ,[don_payment_ref]
                                ,[don_cud_auto_id]
                                ,[don_coa_auto_id]
                                ,[don_coa_code]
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
                                )";

            SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(_Sql);
            // _Result is still -1 here.
            _CI.AddParameter("@0", System.Data.DbType.Int64, _Result);
            _CI.AddParameter("@1", System.Data.DbType.String, pInvoiceCode);
            // The two number columns and the name are left as empty strings rather than null.
            _CI.AddParameter("@2", System.Data.DbType.String, "");
            _CI.AddParameter("@3", System.Data.DbType.String, "");
            _CI.AddParameter("@4", System.Data.DbType.Int64, pCustomerAutoID);
            // -1 stands for "none" in the two foreign-key columns after the customer, matching the
            // -1 this class uses for missing ids.
            _CI.AddParameter("@5", System.Data.DbType.Int64, -1);
            _CI.AddParameter("@6", System.Data.DbType.Int64, -1);
            // .Date drops the time of day from don_date; the full timestamp is kept separately in
            // @18.
            _CI.AddParameter("@7", System.Data.DbType.DateTime, pInvoiceDateTime.Date);
            _CI.AddParameter("@8", System.Data.DbType.Decimal, pAmount);
            _CI.AddParameter("@9", System.Data.DbType.String, "");
            _CI.AddParameter("@10", System.Data.DbType.Int64, -1);
            _CI.AddParameter("@11", System.Data.DbType.Int64, -1);
            // A new donation starts with a print count of 0 and a null print time, because it has
            // not been printed yet.
            _CI.AddParameter("@12", System.Data.DbType.Int32, 0);
            _CI.AddParameter("@13", System.Data.DbType.DateTime, DBNull.Value);
            _CI.AddParameter("@14", System.Data.DbType.String, "");
            // don_status is 1 for every donation created here.
            _CI.AddParameter("@15", System.Data.DbType.Int32, 1);
            // The current login user is recorded as the creator, so Common.LoginUser must be set
            // before this method is called.
            _CI.AddParameter("@16", System.Data.DbType.Int64, Common.LoginUser.ID);
            _CI.AddParameter("@17", System.Data.DbType.Int32, 1);
            // Unlike don_date, this keeps the caller's full date and time.
            _CI.AddParameter("@18", System.Data.DbType.DateTime, pTimestamp);
            _CI.AddParameter("@19", System.Data.DbType.Int64, -1);
            _CI.AddParameter("@20", System.Data.DbType.String, "");
            _CI.AddParameter("@21", System.Data.DbType.Int64, -1);
            _CI.AddParameter("@22", System.Data.DbType.Int64, pCOAAutoID);
            // The chart-of-account id and code are stored side by side, so the caller must pass a
            // matching pair, for example values from GetCOAAutoIDByCode and its code.
            _CI.AddParameter("@23", System.Data.DbType.String, pCOACode);

            bool _Execute = Common.DBController.Execute(_CI);
            if (_Execute)
            {
                _Result = _CI.ResultAutoID;
            }
            #endregion

            return _Result;
        }

        /// <summary>
        /// Finds or creates a LocationArea row named pAddressArea, linked to a CustomerLocationArea
        /// listing named pLocationArea, and returns the LocationArea id. It returns -1 early only
        /// when both names are empty.
        /// </summary>
        public static long AddLocationArea(string pAddressArea, string pLocationArea)
        {
            long _Result = -1;

            long _ListingAutoID = -1;
            #region AddListing
            // If just one name is empty the method carries on, so a listing or location area with
            // an empty name can be looked up or created.
            if (string.IsNullOrEmpty(pAddressArea) && string.IsNullOrEmpty(pLocationArea))
            {
                return -1;
            }

            // Looks for an existing listing of this type with the same name, so repeated calls
            // reuse one listing instead of adding duplicates.
            System.Data.DataTable _DataTableListing = Common.DBController.Fill(string.Format("select * from Listings where lst_type = {0} and lst_name = '{1}'", Common.ReplaceSqlQuote(new object[] { (int)(ListingType.CustomerLocationArea), pLocationArea })));
            if (_DataTableListing.Rows.Count > 0)
            {
                _ListingAutoID = Convert.ToInt64(_DataTableListing.Rows[0]["_auto_id"]);
            }
            else
            {
                // A newly created listing uses the location name for both its name and its other
                // name, with index 0.
                _ListingAutoID = Helper.AddListing(pLocationArea, pLocationArea, 0, (int)(ListingType.CustomerLocationArea));
            }
            #endregion

            #region LocationArea
            // The existing-row check matches on loc_name1 alone. When it finds a row, that row's
            // id is returned as it is, even if the row is linked to a different listing than the
            // one found or created above.
            System.Data.DataTable _DT = Common.DBController.Fill(string.Format("select * from LocationArea where loc_name1 = '{0}'", Common.ReplaceSqlQuote(pAddressArea)));
            if (_DT.Rows.Count > 0)
            {
                _Result = Convert.ToInt64(_DT.Rows[0]["_auto_id"]);
            }
            else
            {
                // Reached only when no LocationArea has this name; the new row links to
                // _ListingAutoID, which may be -1 if AddListing failed.
                string _Sql = @"INSERT INTO [LocationArea]
                                       ([loc_code]
                                       ,[loc_name1]
                                       ,[loc_name2]
                                       ,[loc_remark]
                                       ,[loc_area_auto_id])
                                 VALUES
                                       (@1
                                       ,@2
                                       ,@3
                                       ,@4
                                       ,@5)";
                SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(_Sql);
                // loc_code and loc_remark are left empty, and both name columns get pAddressArea.
                _CI.AddParameter("@1", System.Data.DbType.String, "");
                _CI.AddParameter("@2", System.Data.DbType.String, pAddressArea);
                _CI.AddParameter("@3", System.Data.DbType.String, pAddressArea);
                _CI.AddParameter("@4", System.Data.DbType.String, "");
                _CI.AddParameter("@5", System.Data.DbType.Int64, _ListingAutoID);
                bool _Execute = Common.DBController.Execute(_CI);
                if (_Execute)
                {
                    _Result = _CI.ResultAutoID;
                }
            }
            #endregion

            return _Result;
        }

        /// <summary>
        /// Inserts a Customer row, then adds a CustomerMembership row for each Membership record
        /// whose caption matches a supplied member code. Returns the customer id, or -1 if the
        /// customer insert fails. Most optional parameters default to empty strings, -1 or null,
        /// and those defaults go straight into the row.
        /// </summary>
        public static long AddCustomer(string pCode, string pName, string pMember1, string pMember2, string pEngName = "", 
            string pHKID = "",
            long pLocationAreaAutoID = -1, string pPostCode = "", string pAddress1 = "", string pAddress2 = "",
            int pGender = -1, DateTime? pDOB = null,
            string pTel1 = "", string pTel2 = "", string pTel3 = "", string pFax = "", string pEmail = "")
        {
            // The server's date, with the time removed, becomes both the add date and the update
            // date, so the stamp does not depend on the local clock.
            DateTime _Now = Common.DBController.GetSystemDateTime().Date;
            long _CustomerAutoID = -1;
            #region Customer

            // Without an English name, the main name is copied into cus_othername.
            if (string.IsNullOrEmpty(pEngName))
                pEngName = pName;

            // Dashes are removed from the member codes before storing, so "12-345" becomes
            // "12345"; the check skips null and empty codes.
            if (!string.IsNullOrEmpty(pMember1))
                pMember1 = pMember1.Replace("-", "");
            if (!string.IsNullOrEmpty(pMember2))
                pMember2 = pMember2.Replace("-", "");

            string _SQL = @"INSERT INTO [Customer]
                           ([cus_code]
                           ,[cus_number]
                           ,[cus_name]
                           ,[cus_othername]
                           ,[cus_alias]
                           ,[cus_main_contact]
                           ,[cus_tel]
                           ,[cus_tel2]
                           ,[cus_tel3]
                           ,[cus_email]
                           ,[cus_postcode]
                           ,[cus_address1]
                           ,[cus_address2]
                           ,[cus_area_auto_id]
                           ,[cus_remark]
                           ,[cus_hkid]
                           ,[cus_register]
                           ,[cus_fax]
                           ,[cus_others]
                           ,[cus_contact_name]
                           ,[cus_contact_tel]
                           ,[cus_notice]
                           ,[cus_marketing]
                           ,[cus_datetime]
                           ,[cus_type_auto_id]
                           ,[cus_login]
                           ,[cus_password]
                           ,[cus_barcode]
                           ,[cus_adddate]
                           ,[cus_updatedate]
                           ,[cus_gender]
                           ,[cus_dob]
                           ,[cus_organization]
                           ,[cus_position]
                           ,[cus_profession]
                           ,[cus_specialty]
                           ,[cus_religion]
                            ,[cus_enabled]
                            ,[cus_commtype]
                            ,[cus_receivedate]
                            ,[cus_don_auto_id]
                            ,[cus_joindate])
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
                            ,@42)";
            // Parameters @1 to @42 must stay in the same order as the column list above; the
            // comments below follow that order.
            SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(_SQL);
            _CI.AddParameter("@1", System.Data.DbType.String, pCode);
            _CI.AddParameter("@2", System.Data.DbType.String, "");
            _CI.AddParameter("@3", System.Data.DbType.String, pName);
            _CI.AddParameter("@4", System.Data.DbType.String, pEngName);
            _CI.AddParameter("@5", System.Data.DbType.String, "");
            _CI.AddParameter("@6", System.Data.DbType.String, "");
            _CI.AddParameter("@7", System.Data.DbType.String, pTel1);
            _CI.AddParameter("@8", System.Data.DbType.String, pTel2);
            _CI.AddParameter("@9", System.Data.DbType.String, pTel3);
            _CI.AddParameter("@10", System.Data.DbType.String, pEmail);
            _CI.AddParameter("@11", System.Data.DbType.String, pPostCode);
            _CI.AddParameter("@12", System.Data.DbType.String, pAddress1);
            _CI.AddParameter("@13", System.Data.DbType.String, pAddress2);
            // -1 when no area is given; AddLocationArea's result can be passed here.
            _CI.AddParameter("@14", System.Data.DbType.Int64, pLocationAreaAutoID);
            _CI.AddParameter("@15", System.Data.DbType.String, "");
            _CI.AddParameter("@16", System.Data.DbType.String, pHKID);
            _CI.AddParameter("@17", System.Data.DbType.String, "");
            _CI.AddParameter("@18", System.Data.DbType.String, pFax);
            _CI.AddParameter("@19", System.Data.DbType.String, "");
            _CI.AddParameter("@20", System.Data.DbType.String, "");
            _CI.AddParameter("@21", System.Data.DbType.String, "");
            _CI.AddParameter("@22", System.Data.DbType.String, "");
            // cus_marketing starts at 0, and cus_datetime at @24 is null.
            _CI.AddParameter("@23", System.Data.DbType.Int32, 0);
            _CI.AddParameter("@24", System.Data.DbType.DateTime, DBNull.Value);
            _CI.AddParameter("@25", System.Data.DbType.Int64, -1);
            _CI.AddParameter("@26", System.Data.DbType.String, "");
            _CI.AddParameter("@27", System.Data.DbType.String, "");
            _CI.AddParameter("@28", System.Data.DbType.String, "");
            _CI.AddParameter("@29", System.Data.DbType.DateTime, _Now);
            _CI.AddParameter("@30", System.Data.DbType.DateTime, _Now);
            // The default of -1 stores "no gender given" as -1 rather than as null.
            _CI.AddParameter("@31", System.Data.DbType.Int32, pGender);
            // A null pDOB is stored as a database null, not as a default date.
            if (!pDOB.HasValue)
                _CI.AddParameter("@32", System.Data.DbType.DateTime, DBNull.Value);
            else
                _CI.AddParameter("@32", System.Data.DbType.DateTime, pDOB.Value);
            _CI.AddParameter("@33", System.Data.DbType.String, "");
            _CI.AddParameter("@34", System.Data.DbType.String, "");
            _CI.AddParameter("@35", System.Data.DbType.String, "");
            _CI.AddParameter("@36", System.Data.DbType.String, "");
            _CI.AddParameter("@37", System.Data.DbType.String, "");
            // cus_enabled starts at 1 and cus_commtype at 0; the receive date, donation link and
            // join date are left null or -1.
            _CI.AddParameter("@38", System.Data.DbType.Int32, 1);
            _CI.AddParameter("@39", System.Data.DbType.Int32, 0);
            _CI.AddParameter("@40", System.Data.DbType.DateTime, DBNull.Value);
            _CI.AddParameter("@41", System.Data.DbType.Int64, -1);
            _CI.AddParameter("@42", System.Data.DbType.DateTime, DBNull.Value);
            // This flag covers only the customer insert at first; later the lambda below
            // overwrites it, but the method's return value does not depend on it.
            bool _Result = Common.DBController.Execute(_CI);
            if (_Result)
            {
                #region Membership
                // The new customer id is captured before the lambda is built, because every
                // membership row links to it.
                _CustomerAutoID = _CI.ResultAutoID;

                string _MemberShipSql = @"INSERT INTO [CustomerMembership]
                                               ([cme_cus_auto_id]
                                               ,[cme_mem_auto_id]
                                               ,[cme_index]
                                               ,[cme_enabled]
                                               ,[cme_code]
                                               ,[cme_remark])
                                         VALUES
                                               (@1
                                               ,@2
                                               ,@3
                                               ,@4
                                               ,@5
                                               ,@6)";
                // Shared by every call to _Add: each call takes the current value and then
                // increments it, so the first membership added gets cme_index 0, the second gets
                // 1.
                int _Index = 0;
                // A new CommandInfo is made on each call, so each membership is a separate insert;
                // failures are not checked, and the customer row stays in place either way.
                Action<long, string> _Add = (pMembershipAutoID, pMemberCode) =>
                    {
                        SeasonWorkshopCore.Database.CommandInfo _CI_ = new SeasonWorkshopCore.Database.CommandInfo(_MemberShipSql);
                        _CI_.AddParameter("@1", System.Data.DbType.Int64, _CustomerAutoID);
                        _CI_.AddParameter("@2", System.Data.DbType.Int64, pMembershipAutoID);
                        _CI_.AddParameter("@3", System.Data.DbType.Int32, _Index++);
                        _CI_.AddParameter("@4", System.Data.DbType.Int32, 1);
                        _CI_.AddParameter("@5", System.Data.DbType.String, pMemberCode);
                        _CI_.AddParameter("@6", System.Data.DbType.String, "");
                        _Result = Common.DBController.Execute(_CI_);
                    };
                // Reading Membership in mem_index order makes the cme_index order of the added
                // rows follow the master list's order.
                System.Data.DataTable _Data = Common.DBController.Fill("select * from Membership order by mem_index");
                foreach (System.Data.DataRow _DR in _Data.Rows)
                {
                    // Membership rows are matched by comparing mem_caption with a fixed text
                    // caption. Any row with that caption receives pMember1, so two rows with the
                    // same caption would produce two memberships.
                    if (!string.IsNullOrEmpty(pMember1) && _DR["mem_caption"].ToString() == "泰山之友")
                    {
                        _Add(Convert.ToInt64(_DR["_auto_id"])
                            ,pMember1);
                    }
                    else if (!string.IsNullOrEmpty(pMember2) && _DR["mem_caption"].ToString() == "生命之光")
                    {
                        _Add(Convert.ToInt64(_DR["_auto_id"])
                            ,pMember2);
                    }
                }
                #endregion
            }

            #endregion

            // Still -1 when the customer insert failed, because no membership work runs in that
            // case.
            return _CustomerAutoID;
        }

        /// <summary>
        /// A shorter customer insert covering name, two other names, phone, email, a single address
        /// column and a remark. Returns the new id only when the command reports UseAutoID;
        /// otherwise it returns -1 even after a successful insert.
        /// </summary>
        public static long AddCustomer(string pName, string pOthername1, string pOthername2, 
            string pTel, string pEmail, string pAddress, string pRemark)
        {
            long _Result = -1;
            #region Insert
            string _Sql = "";
            #region SQL
            _Sql = @"INSERT INTO [Customer]
                        ([cus_name]
                        ,[cus_othername]
                        ,[cus_othername2]
                        ,[cus_tel]
                        ,[cus_email]
                        ,[cus_address]
                        ,[cus_remark])
                    VALUES
                        (@1
                        ,@2
                        ,@3
                        ,@4
                        ,@5
                        ,@6
                        ,@7)";
            #endregion
            SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(_Sql);
            _CI.AddParameter("@1", System.Data.DbType.String, pName);
            _CI.AddParameter("@2", System.Data.DbType.String, pOthername1);
            _CI.AddParameter("@3", System.Data.DbType.String, pOthername2);
            _CI.AddParameter("@4", System.Data.DbType.String, pTel);
            _CI.AddParameter("@5", System.Data.DbType.String, pEmail);
            _CI.AddParameter("@6", System.Data.DbType.String, pAddress);
            _CI.AddParameter("@7", System.Data.DbType.String, pRemark);
            if (Common.DBController.Execute(_CI))
            {
                // ResultAutoID is read only when the CommandInfo says it uses an auto id.
                if (_CI.UseAutoID)
                {
                    _Result = _CI.ResultAutoID;
                }
            }
            #endregion

            return _Result;
        }

        public static long AddOwner(string pName, string pContact, string pTel, string pFax, string pEmail, string pAddress, string pRemark, string pAccount)
        {
            long _Result = -1;

            string _Sql = "";
            #region SQL
            _Sql = @"INSERT INTO [Owner]
                               ([own_name]
                               ,[own_contact]
                               ,[own_tel]
                               ,[own_fax]
                               ,[own_email]
                               ,[own_address]
                               ,[own_remark]
                               ,[own_account]
                                ,[own_enabled])
                         VALUES
                               (@1
                               ,@2
                               ,@3
                               ,@4
                               ,@5
                               ,@6
                               ,@7
                               ,@8
                                ,@9)";
            #endregion
            SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(_Sql);
            _CI.AddParameter("@1", System.Data.DbType.String, pName);
            _CI.AddParameter("@2", System.Data.DbType.String, pContact);
            _CI.AddParameter("@3", System.Data.DbType.String, pTel);
            _CI.AddParameter("@4", System.Data.DbType.String, pFax);
            _CI.AddParameter("@5", System.Data.DbType.String, pEmail);
            _CI.AddParameter("@6", System.Data.DbType.String, pAddress);
            _CI.AddParameter("@7", System.Data.DbType.String, pRemark);
            _CI.AddParameter("@8", System.Data.DbType.String, pAccount);
            _CI.AddParameter("@9", System.Data.DbType.Int32, 1);
            if (Common.DBController.Execute(_CI))
            {
                if (_CI.UseAutoID)
                {
                    _Result = _CI.ResultAutoID;
                }
            }

            return _Result;
        }

        /// <summary>
        /// Reads the "maintenance" setting as a comma-separated list of id strings; an empty or
        /// missing setting gives an empty list. The items are left as strings, so callers compare
        /// them with id.ToString().
        /// </summary>
        public static List<string> GetMaintenance()
        {
            List<string> _Result = new List<string>();
            string _V = Common.GetSetting("maintenance", "");
            if (!string.IsNullOrEmpty(_V))
            {
                // Split keeps empty items, so a value such as "3,,7" yields "3", "", "7".
                _Result = _V.Split(",".ToCharArray()).ToList<string>();
            }
            return _Result;
        }

        /// <summary>
        /// Adds or removes one id in the comma-separated "maintenance" setting and writes the whole
        /// list back, returning SetSetting's result. For example, "3,7" with id 5 checked becomes
        /// "3,7,5", and unchecking 3 then gives "7,5".
        /// </summary>
        public static bool SaveMaintenance(long pAutoID, bool pChecked)
        {
            List<string> _List = new List<string>();
            string _V = Common.GetSetting("maintenance", "");
            if (!string.IsNullOrEmpty(_V))
            {
                _List = _V.Split(",".ToCharArray()).ToList<string>();
                if (pChecked)
                {
                    // The Contains check keeps an id from being listed twice when it is checked
                    // repeatedly.
                    if(!_List.Contains(pAutoID.ToString())) _List.Add(pAutoID.ToString());
                }
                else
                {
                    // List.Remove deletes only the first matching entry.
                    if(_List.Contains(pAutoID.ToString())) _List.Remove(pAutoID.ToString());
                }
            }
            else
            {
                // With no stored value, unchecking has nothing to remove and saves an empty
                // string; checking starts a list of one.
                if (pChecked) _List.Add(pAutoID.ToString());
            }
            // The setting is always rewritten, even when the list did not change.
            bool _Result = Common.SetSetting("maintenance", string.Join(",", _List));
            return _Result;
        }

        /// <summary>
        /// Deletes every Event row whose flat id in eve_type_auto_id, start date, type and remark
        /// all match. On success it returns the delete's result; when the select finds nothing it
        /// returns the select's success flag.
        /// </summary>
        public static bool RemoveEventByRemark(long pFlatAutoID, EventType pType, DateTime pStart, string pRemark)
        {
            // eve_startdate is compared exactly, so pStart must include the same time part as the
            // stored value; AddEvent stores dates with no time part.
            string _SQL = "select _auto_id from [Event] where eve_type_auto_id = @0 and eve_startdate = @1 and eve_type = @2 and eve_remark = @3";

            SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(_SQL, SeasonWorkshopCore.Database.CommandType.Query, false);
            _CI.AddParameter("@0", System.Data.DbType.Int64, pFlatAutoID);
            _CI.AddParameter("@1", System.Data.DbType.DateTime, pStart);
            _CI.AddParameter("@2", System.Data.DbType.Int32, (int)pType);
            _CI.AddParameter("@3", System.Data.DbType.String, pRemark);
            bool _Result = Common.DBController.Execute(_CI);
            if (_Result)
            {
                if (_CI.ResultDataTable != null)
                {
                    if (_CI.ResultDataTable.Rows.Count > 0)
                    {
                        List<long> _List = new List<long>();
                        foreach (System.Data.DataRow _DR in _CI.ResultDataTable.Rows)
                        {
                            _List.Add(Convert.ToInt64(_DR["_auto_id"]));
                        }
                        if (_List.Count > 0)
                        {
                            // The ids are longs, so joining them produces a plain number list; for
                            // example, ids 4 and 9 give "delete from [Event] where _auto_id in
                            // (4,9)".
                            string _IDS = string.Join<long>(",", _List.ToArray());
                            _Result = Common.DBController.ExecuteQuery("delete from [Event] where _auto_id in (" + _IDS + ")");
                        }
                    }
                }
            }


            return _Result;
        }

        /// <summary>
        /// Duplicates one Event row under another flat by INSERT ... SELECT, copying every listed
        /// column except eve_type_auto_id, which is set to pNewFlatAutoID. Returns the new id or
        /// -1.
        /// </summary>
        public static long CopyEvent(long pAutoID, long pNewFlatAutoID)
        {
            long _Result = -1;

            // In the select list, {1} becomes the new flat id and {0} in the where clause becomes
            // the source event id; both are longs formatted into the text.
            string _Sql = @"INSERT INTO [Event]
                       ([eve_type_auto_id]
                       ,[eve_startdate]
                       ,[eve_enddate]
                       ,[eve_year]
                       ,[eve_month]
                       ,[eve_day]
                       ,[eve_remark]
                       ,[eve_parent_auto_id]
                       ,[eve_enabled]
                        ,[eve_forecolor]
                        ,[eve_backcolor]
                        ,[eve_type]
                        ,[eve_done])
                    select top 1
                        {1}
                        ,[eve_startdate]
                        ,[eve_enddate]
                        ,[eve_year]
                        ,[eve_month]
                        ,[eve_day]
                        ,[eve_remark]
                        ,[eve_parent_auto_id]
                        ,[eve_enabled]
                        ,[eve_forecolor]
                        ,[eve_backcolor]
                        ,[eve_type]
                        ,[eve_done]
                     from [Event] where [_auto_id] = {0}";

            SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(string.Format(_Sql, pAutoID, pNewFlatAutoID));
            bool _Execute = Common.DBController.Execute(_CI);
            if (_Execute)
            {
                _Result = _CI.ResultAutoID;
            }

            return _Result;
        }

        /// <summary>
        /// Inserts a one-day Event for a flat with the given type, remark and colours. It can first
        /// delete an earlier matching event. Returns the new id or -1.
        /// </summary>
        public static long AddEvent(long pFlatAutoID, EventType pType, DateTime pStart, string pRemark, 
            System.Drawing.Color pForeColor, System.Drawing.Color pBackColor, 
            bool pRemoveOldEvent = false, DateTime? pRemoveOldDate = null)
        {
            // Removal happens only when pRemoveOldEvent is true and pRemoveOldDate has a value. It
            // matches the same flat, type and remark at the old date, so moving an event to a new
            // date replaces it rather than leaving a copy.
            if (pRemoveOldEvent)
            {
                if (pRemoveOldDate.HasValue)
                    Helper.RemoveEventByRemark(pFlatAutoID, pType, pRemoveOldDate.Value, pRemark);
            }

            long _Result = -1;

            string _Sql = "";

            #region Insert event
            // _Result is -1 at this point, so the insert SQL is always built here.
            if (_Result == -1)
            {
                _Sql = @"INSERT INTO [Event]
                       ([eve_type_auto_id]
                       ,[eve_startdate]
                       ,[eve_enddate]
                       ,[eve_year]
                       ,[eve_month]
                       ,[eve_day]
                       ,[eve_remark]
                       ,[eve_parent_auto_id]
                       ,[eve_enabled]
                        ,[eve_forecolor]
                        ,[eve_backcolor]
                        ,[eve_type]
                        ,[eve_done])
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
                        ,@13)";
            }
            // The third argument is the result of _Result == -1, which is true here.
            SeasonWorkshopCore.Database.CommandInfo _CI = new SeasonWorkshopCore.Database.CommandInfo(_Sql, SeasonWorkshopCore.Database.CommandType.Query, _Result == -1);
            _CI.AddParameter("@0", System.Data.DbType.Int64, _Result);
            _CI.AddParameter("@1", System.Data.DbType.Int64, pFlatAutoID);
            // Start and end are both pStart with its time removed, so the event covers a single
            // day.
            _CI.AddParameter("@2", System.Data.DbType.DateTime, pStart.Date);
            _CI.AddParameter("@3", System.Data.DbType.DateTime, pStart.Date);
            // The year, month and day columns are stored as 0 and the parent as -1.
            _CI.AddParameter("@4", System.Data.DbType.Int32, 0);
            _CI.AddParameter("@5", System.Data.DbType.Int32, 0);
            _CI.AddParameter("@6", System.Data.DbType.Int32, 0);
            _CI.AddParameter("@7", System.Data.DbType.String, pRemark);
            _CI.AddParameter("@8", System.Data.DbType.Int64, -1);
            _CI.AddParameter("@9", System.Data.DbType.Int32, 1);
            // Colours are stored as 32-bit ARGB integers from Color.ToArgb, so Color.FromArgb
            // restores them.
            _CI.AddParameter("@10", System.Data.DbType.Int32, pForeColor.ToArgb());
            _CI.AddParameter("@11", System.Data.DbType.Int32, pBackColor.ToArgb());
            _CI.AddParameter("@12", System.Data.DbType.Int32, (int)pType);
            // eve_done starts at 0 for every event added here.
            _CI.AddParameter("@13", System.Data.DbType.Int32, 0);
            bool _Execute = Common.DBController.Execute(_CI);
            if (_Execute)
            {
                _Result = _CI.ResultAutoID;
            }
            #endregion

            return _Result;
        }

        /// <summary>
        /// Sets the next customer number from the highest stored cus_code that begins with "CH".
        /// For example, a highest code of "CH0123" becomes "0123", which parses to 123 and sets
        /// 124. If the remainder is not a whole number, the counter is left unchanged.
        /// </summary>
        public static void ResetCustomerNo()
        {
            string _Prefix = "CH";
            // max compares cus_code as text. isnull(..., 0) turns an empty match into "0", which
            // parses to 0 and leads to setting 1.
            System.Data.DataTable _DataTable = Common.DBController.Fill("select isnull(max(cus_code),0) as max_code from Customer where cus_code like '" + _Prefix + "%' ");
            if (_DataTable.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(_DataTable.Rows[0]["max_code"].ToString()))
                {
                    // Replace removes every "CH" in the code, not only the leading one, before
                    // parsing.
                    string _Value = _DataTable.Rows[0]["max_code"].ToString().Replace(_Prefix,"");
                    int _Number = 0;
                    if (int.TryParse(_Value, out _Number))
                    {
                        Common.SetCustomerCode(_Number + 1);
                    }
                }
                else
                {
                    // The blank-value and no-row branches both restart numbering at 1.
                    Common.SetCustomerCode(1);
                }
            }
            else
            {
                Common.SetCustomerCode(1);
            }
        }

        /// <summary>
        /// Works like ResetCustomerNo for donations: it takes the highest don_code starting with
        /// _InvoiceCode, drops that prefix's characters with Substring, parses the rest, and sets
        /// the next invoice number to one more. Text that does not parse leaves the counter
        /// unchanged.
        /// </summary>
        public static void ResetInvoiceNo()
        {
            string _InvoiceCode = "";
            System.Data.DataTable _DataTable = Common.DBController.Fill("select isnull(max(don_code),0) as max_code from Donation where don_code like '" + _InvoiceCode + "%' ");
            if (_DataTable.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(_DataTable.Rows[0]["max_code"].ToString()))
                {
                    // Substring drops the first _InvoiceCode.Length characters, so the prefix must
                    // sit at the front of the code.
                    string _Value = _DataTable.Rows[0]["max_code"].ToString().Substring(_InvoiceCode.Length);
                    int _Number = 0;
                    if (int.TryParse(_Value, out _Number))
                    {
                        Common.SetInvoiceCode(_Number + 1);
                    }
                }
                else
                {
                    // When no usable maximum is found, invoice numbering restarts at 1.
                    Common.SetInvoiceCode(1);
                }
            }
            else
            {
                Common.SetInvoiceCode(1);
            }
        }

    }
}
