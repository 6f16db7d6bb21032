/*
 * Moves one flat or car record between the database and the edit control's fields, and writes the
 * form back. LoadData fills every field from a joined flat/customer row and then loads the
 * record's details, rules, costs, mortgage, files, payments and contracts by its _auto_id.
 * ClearData resets the form for a new record, using -1 as the "no record" id. IsValid checks
 * required fields and duplicate codes. SaveData then writes the customer row first, so its id can
 * go into the flat INSERT or UPDATE, and afterwards saves each child section under the flat id.
 * CurrentDataRow is shared by all of them: null means a new record, non-null means editing that
 * row.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using SeasonWorkshopCore.General.Message;
using SeasonWorkshopCore.Database;
using rental.Parameter;

using memdb;
using CommandType = SeasonWorkshopCore.Database.CommandType;

namespace rental.Master
{
    public partial class FlatEdit : UserControl
    {
        /// <summary>
        /// Fills the form from a row that carries both flat_* and cus_* columns; a null row clears
        /// the form instead. Area, sales type and autopay are converted without a null check, so
        /// the row must hold values there, while owner and the optional dates are guarded.
        /// </summary>
        public void LoadData(DataRow pDataRow)
        {
            // _Loading stays true while the fields are set by code and is set back to false as the
            // last step, on both the load path and the clear path.
            _Loading = true;
            CurrentDataRow = pDataRow;

            if (pDataRow != null)
            {
                aArea.SelectedValue = Convert.ToInt64(pDataRow["flat_blg_auto_id"]);
                // When flat_own_auto_id is null the owner combo is left on whatever it showed
                // before.
                if (!pDataRow.IsNull("flat_own_auto_id"))
                    aOwner.SelectedValue = Convert.ToInt64(pDataRow["flat_own_auto_id"]);

                aCode.Text = pDataRow["flat_code"].ToString();
                aContract.Text = pDataRow["flat_contract"].ToString();
                aFloor.Text = pDataRow["flat_floor"].ToString();
                aBlock.Text = pDataRow["flat_block"].ToString();
                aNumber.Text = pDataRow["flat_number"].ToString();

                // Sizes use the shared Common.NumberFormat, while years and increase below pass
                // "f1" and "f2", the .NET fixed-point formats with one and two decimals.
                aSize1.SetValue(pDataRow["flat_size1"].ToString(), Common.NumberFormat);
                aSize2.SetValue(pDataRow["flat_size2"].ToString(), Common.NumberFormat);
                aLenght.SetValue(pDataRow["flat_lenght"].ToString(), Common.NumberFormat);
                aWidth.SetValue(pDataRow["flat_width"].ToString(), Common.NumberFormat);

                // A null start or end date leaves the picker at its previous value rather than
                // resetting it.
                if (!pDataRow.IsNull("flat_startdate"))
                    aStartDate.Value = Convert.ToDateTime(pDataRow["flat_startdate"]);
                if (!pDataRow.IsNull("flat_enddate"))
                    aEndDate.Value = Convert.ToDateTime(pDataRow["flat_enddate"]);
                aSalesType.SelectedValue = Convert.ToInt64(pDataRow["flat_lst_auto_id"]);

                aCustomerName.Text = pDataRow["cus_name"].ToString();
                aCustomeOtherName.Text = pDataRow["cus_othername"].ToString();
                aCustomeOtherName2.Text = pDataRow["cus_othername2"].ToString();
                aTelephone.Text = pDataRow["cus_tel"].ToString();
                aEmail.Text = pDataRow["cus_email"].ToString();
                aCompnayFax.Text = pDataRow["cus_fax"].ToString();
                // The single cus_address string is spread over the three address boxes;
                // SaveCustomer joins them back with Address.GetAddress, so the two calls must
                // agree on the format.
                string lvAddress = pDataRow["cus_address"].ToString();
                Address.LoadToAddress(lvAddress, new Control[] { aAddress1, aAddress2, aAddress3 });

                aCompany.Text = pDataRow["flat_company"].ToString();


                // A null register date is shown as an unchecked picker, and SaveData turns an
                // unchecked picker back into DBNull.
                if (pDataRow.IsNull("flat_register_date"))
                {
                    aDateRegister.Value = new DateTime(2000, 1, 1);
                    aDateRegister.Checked = false;
                }
                else
                {
                    // Only month and day are kept, moved into year 2000. For example, 2023-07-15
                    // is shown as 2000-07-15, and that year-2000 date is what a later save writes
                    // back.
                    DateTime lvDate = Convert.ToDateTime(pDataRow["flat_register_date"]);
                    aDateRegister.Value = new DateTime(2000, lvDate.Month, lvDate.Day);
                    aDateRegister.Checked = true;
                }


                // Same null-to-unchecked and year-2000 handling as the register date above.
                if (pDataRow.IsNull("flat_audit_date"))
                {
                    aDateAudit.Value = new DateTime(2000, 1, 1);
                    aDateAudit.Checked = false;
                }
                else
                {
                    DateTime lvDate = Convert.ToDateTime(pDataRow["flat_audit_date"]);
                    aDateAudit.Value = new DateTime(2000, lvDate.Month, lvDate.Day);
                    aDateAudit.Checked = true;
                }

                // Runs after both date pickers have their final values and Checked states.
                RefreshDateFormat();


                // Only the value 1 ticks the box; null, 0 or any other number leaves it unticked.
                if (!pDataRow.IsNull("flat_mortgage_done"))
                {
                    if (Convert.ToInt32(pDataRow["flat_mortgage_done"]) == 1)
                    {
                        aMortgageDone.Checked = true;
                    }
                    else
                    {
                        aMortgageDone.Checked = false;
                    }
                }
                else
                {
                    aMortgageDone.Checked = false;
                }

                aRentalSize1.SetValue(pDataRow["flat_rental_size1"].ToString(), Common.NumberFormat);
                aRentalSize2.SetValue(pDataRow["flat_rental_size2"].ToString(), Common.NumberFormat);
                aManageSize1.SetValue(pDataRow["flat_manage_size1"].ToString(), Common.NumberFormat);
                aManageSize2.SetValue(pDataRow["flat_manage_size2"].ToString(), Common.NumberFormat);
                aRental.SetValue(pDataRow["flat_rental_price"].ToString(), Common.NumberFormat);
                aManage.SetValue(pDataRow["flat_manage_price"].ToString(), Common.NumberFormat);
                aElectric.SetValue(pDataRow["flat_electric_price"].ToString(), Common.NumberFormat);

                // The autopay column is stored as 1 or 0 and SaveData writes it back the same way.
                aAutopay.Checked = (Convert.ToInt32(pDataRow["flat_autopay"]) == 1);
                aAccount.Text = pDataRow["flat_account"].ToString();
                aMaxLimit.SetValue(pDataRow["flat_maxlimit"].ToString(), Common.NumberFormat);
                aRemark.Text = pDataRow["flat_remark"].ToString();
                aYears.SetValue(pDataRow["flat_years"].ToString(), "f1");
                aIncrease.SetValue(pDataRow["flat_increase"].ToString(), "f2");
                // The box is inverted against the column: flat_enabled 0 ticks "stop rent", and 1
                // or the fallback 1 leaves it unticked. SaveData writes 0 when ticked and 1
                // otherwise.
                aStopRent.Checked = (Convert.ToInt32(memdb.main.GetValue(pDataRow, "flat_enabled", 1)) == 0);

                // The fallback argument is an empty string for the full address and for status.
                aFullAddress.Text = memdb.main.GetValue(pDataRow, "flat_fulladdress", "").ToString();

                aStatus.Text = memdb.main.GetValue(pDataRow, "status", "").ToString();


                // Every child section is keyed by the flat's _auto_id, which ClearData replaces
                // with -1.
                LoadDetail(Convert.ToInt64(pDataRow["_auto_id"]));
                LoadRules(Convert.ToInt64(pDataRow["_auto_id"]));
                LoadCost(Convert.ToInt64(pDataRow["_auto_id"]));
                LoadRefControlData(Convert.ToInt64(pDataRow["_auto_id"]));

                LoadMortgage(Convert.ToInt64(pDataRow["_auto_id"]));
                // Called with false on the load path; ClearData calls it with true.
                SetEditEnabled(false);


                // The file grid is enabled only for a saved record, because its folder key needs
                // an id; for example, id 42 loads "flat-42".
                aFileGrid.Enabled = true;
                aFileGrid.Clear();
                aFileGrid.LoadFile("flat-" + Convert.ToInt64(pDataRow["_auto_id"]).ToString());

                aPaymentGrid.LoadData(Convert.ToInt64(pDataRow["_auto_id"]));
                _FlatContractGrid.LoadData(Convert.ToInt64(pDataRow["_auto_id"]));




                // Mirrors the flat code and owner into the car-side controls so either view shows
                // the record. The owner is copied by index, so it selects the same owner only when
                // both combos list the same items in the same order.
                aCode2.Text = aCode.Text;
                aOwner2.SelectedIndex = aOwner.SelectedIndex;
            }
            else
            {
                ClearData();
            }
            _Loading = false;
        }

        /// <summary>
        /// Fills the mortgage, insurance and fire-cover fields for one flat, or resets them to
        /// blanks, zeros and today when no mortgage row exists. With -1, as ClearData passes, the
        /// reset branch runs unless a row carries that flat id.
        /// </summary>
        public void LoadMortgage(long pAutoID)
        {
            DataTable lvTable = Common.DBController.Fill(string.Format("select * from FlatMortgage where mor_flat_auto_id = {0}",pAutoID));
            // Only the first matching row is read; any further rows for the same flat are ignored.
            if (lvTable.Rows.Count>0)
            {
                DataRow lvDataRow = lvTable.Rows[0];
                aBank.SelectedValue = Convert.ToInt64(lvDataRow["mor_bank_auto_id"]);
                aMortgageNo.Text = lvDataRow["mor_load"].ToString();
                
                aMortgageAccount.Text = lvDataRow["mor_account"].ToString();
                // Loan and fire price are read with a fallback of 0; end date and insurance end
                // date are converted directly and need non-null values, while the fire end date
                // below is checked first.
                aMortgageLoan.SetValue(memdb.main.GetValue(lvDataRow, "mor_price", 0).ToString(),"n0");
                aMortgagePrice.SetValue(lvDataRow["mor_loan"].ToString(), "n0");
                aMortgagePeriod.SetValue(lvDataRow["mor_period"].ToString(), "f0");
                aMortgageEndDate.Value = Convert.ToDateTime(lvDataRow["mor_enddate"]);
                aMortgageInterest.SetValue(lvDataRow["mor_interest"].ToString(), "f2");
                aMortgageRate.SetValue(lvDataRow["mor_rate"].ToString(), "f2");
                aMortgageLand.SetValue(lvDataRow["mor_land"].ToString(), "f2");
                aMortgageFee.SetValue(lvDataRow["mor_fee"].ToString(), "f2");
                aMortgageInsPrice.SetValue(lvDataRow["mor_insur_price"].ToString(), "f2");
                aMortgageInsNo.Text = lvDataRow["mor_insur_no"].ToString();
                aMortgageInsPolicy.Text = lvDataRow["mor_insur_policy"].ToString();
                aMortgageInsEndDate.Value = Convert.ToDateTime(lvDataRow["mor_insur_enddate"]);

                aFirePrice.SetValue(memdb.main.GetValue(lvDataRow, "mor_fire_price", 0).ToString(), "f2");
                aFireNo.Text = lvDataRow["mor_fire_no"].ToString();
                aFirePolicy.Text = lvDataRow["mor_fire_policy"].ToString();
                if (!lvDataRow.IsNull("mor_fire_enddate"))
                    aFireEndDate.Value = Convert.ToDateTime(lvDataRow["mor_fire_enddate"]);

                
            }
            else
            {

                // The reset dates come from the database's clock via GetSystemDateTime, cut to the
                // date.
                DateTime lvToday = Common.DBController.GetSystemDateTime().Date;

                // -1 is the "nothing selected" value also used by ClearData and by
                // Common.GetComboID's fallback.
                aBank.SelectedValue = -1;
                aMortgageNo.Text = "";
                aMortgageAccount.Text = "";
                aMortgageLoan.SetValue("0", "n0");
                aMortgagePrice.SetValue("0", "n0");
                aMortgagePeriod.SetValue("0", "f0");
                aMortgageEndDate.Value = lvToday;
                aMortgageInterest.SetValue("0", "f2");
                aMortgageRate.SetValue("0", "f2"); 
                aMortgageLand.SetValue("0", "f2");
                aMortgageFee.SetValue("0", "f2");
                aMortgageInsPrice.SetValue("0", "f2"); 
                aMortgageInsNo.Text = "";
                aMortgageInsPolicy.Text = "";
                aMortgageInsEndDate.Value = lvToday; 

                aFirePrice.SetValue("0", "f2"); 
                aFireNo.Text = "";
                aFirePolicy.Text = "";
                // The fire end date takes the local machine's date, not the database date used for
                // the other two.
                aFireEndDate.Value = DateTime.Now.Date; 
            }
        }

        /// <summary>
        /// Resets every field for entering a new record. It clears CurrentDataRow, which makes
        /// IsValid check for duplicates without excluding an id, and makes SaveData insert rather
        /// than update.
        /// </summary>
        public void ClearData()
        {
            CurrentDataRow = null;


            aStatus.Text = "";
            aArea.SelectedValue = -1;
            aOwner.SelectedValue = -1;

            aCode2.Text = "";
            aOwner2.SelectedValue = -1;

            aCode.Text = "";
            aContract.Text = "";
            aFloor.Text = "";
            aBlock.Text = "";
            aNumber.Text = "";

            // Numeric boxes are reset through Text to "0", not through SetValue with a format.
            aSize1.Text = "0";
            aSize2.Text = "0";
            aLenght.Text = "0";
            aWidth.Text = "0";

            // New records default their start and end dates to the local machine's date.
            aStartDate.Value = DateTime.Today;
            aEndDate.Value = DateTime.Today;
            aSalesType.SelectedValue = -1;

            aCustomerName.Text = "";
            aCustomeOtherName.Text = "";
            aCustomeOtherName2.Text = "";
            aTelephone.Text = "";
            aEmail.Text = "";
            aCompnayFax.Text = "";
            aAddress1.Text = "";
            aAddress2.Text = "";
            aAddress3.Text = "";

            aCompany.Text = "";
            aMortgageDone.Checked = false;

            aRentalSize1.Text = "0";
            aRentalSize2.Text = "0";
            aManageSize1.Text = "0";
            aManageSize2.Text = "0";
            aRental.Text = "0";
            aManage.Text = "0";
            aElectric.Text = "0";


            aAutopay.Checked = false;
            aAccount.Text = "";
            aMaxLimit.Text = "0";
            aRemark.Text = "";
            aYears.Text = "0";
            aIncrease.Text = "0";
            aStopRent.Checked = false;

            aFullAddress.Text = "";

            // -1 stands for "no record" in each child loader.
            LoadDetail(-1);
            LoadRules(-1);
            LoadCost(-1);
            LoadRefData(-1);
            LoadMortgage(-1);
            SetEditEnabled(true);

            // Disabled while there is no saved id to name the file folder after.
            aFileGrid.Enabled = false;
            aFileGrid.Clear();

            // Pickers return to the unchecked year-2000 state, which SaveData stores as DBNull.
            aDateRegister.Value = new DateTime(2000, 1, 1);
            aDateRegister.Checked = false;
            aDateAudit.Value = new DateTime(2000, 1, 1);
            aDateAudit.Checked = false;

            // Payment and contract grids are also given -1 so they show no rows.
            aPaymentGrid.LoadData(-1);
            _FlatContractGrid.LoadData(-1);
        }

        public void SetEditEnabled(bool pEnabled)
        {

        }

        /// <summary>
        /// Returns false after showing a message when a required field is missing or the code is
        /// taken. Only types Flat and Car are checked, and any other Type passes as true.
        /// </summary>
        public bool IsValid()
        {
            bool lvPass = true;

            if (Type == EventType.Flat)
            {
                // The else-if chain reports only the first missing item, in this order: code, then
                // building, then sales type.
                if (String.IsNullOrEmpty(aCode.Text))
                {
                    Common.ShowMessage("請輸入物業號！", MessageType.Error);
                    lvPass = false;
                }
                else if (aArea.SelectedValue == null)
                {
                    Common.ShowMessage("請選擇大廈！", MessageType.Error);
                    lvPass = false;
                }
                else if (aSalesType.SelectedValue == null)
                {
                    Common.ShowMessage("請選擇銷售類別！", MessageType.Error);
                    lvPass = false;
                }

                if (lvPass)
                {
                    // A new record matches any existing flat; an edited one excludes its own
                    // _auto_id so saving unchanged is allowed.
                    if (CurrentDataRow == null)
                    {
                        // Quotes in the code are passed through Common.ReplaceSqlQuote before
                        // being put into the query text.
                        DataTable lvTable = Common.DBController.Fill(String.Format("select _auto_id from [Flat] where [flat_code] = '{0}'", Common.ReplaceSqlQuote(aCode.Text)));
                        if (lvTable.Rows.Count > 0)
                        {
                            Common.ShowMessage("物業號已存在！", MessageType.Error);
                            lvPass = false;
                        }
                        else
                        {
                            // The contract number is checked only when the code is unique. A
                            // duplicate contract is a question, not an error: only an OK answer
                            // lets validation pass.
                            lvTable = Common.DBController.Fill(String.Format("select _auto_id from [Flat] where [flat_contract] = '{0}'", Common.ReplaceSqlQuote(aContract.Text)));
                            if (lvTable.Rows.Count > 0)
                            {
                                if (Common.ShowMessage("租約號碼已存在！是否繼續？", MessageType.Question) != System.Windows.Forms.DialogResult.OK)
                                {
                                    lvPass = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The current row's _auto_id is read here so the duplicate queries can
                        // leave the record itself out.
                        long lvAutoID = Convert.ToInt64(CurrentDataRow["_auto_id"]);
                        DataTable lvTable = Common.DBController.Fill(String.Format("select _auto_id from [Flat] where [flat_code] = '{0}' and _auto_id <> {1}", Common.ReplaceSqlQuote(aCode.Text), lvAutoID));
                        if (lvTable.Rows.Count > 0)
                        {
                            Common.ShowMessage("物業號已存在！", MessageType.Error);
                            lvPass = false;
                        }
                        else
                        {
                            lvTable = Common.DBController.Fill(String.Format("select _auto_id from [Flat] where [flat_contract] = '{0}' and _auto_id <> {1}", Common.ReplaceSqlQuote(aContract.Text), lvAutoID));
                            if (lvTable.Rows.Count > 0)
                            {
                                if (Common.ShowMessage("租約號碼已存在！是否繼續？", MessageType.Question) != System.Windows.Forms.DialogResult.OK)
                                {
                                    lvPass = false;
                                }
                            }
                        }
                    }
                }
            }
            else if (Type == EventType.Car)
            {

                // Car plates are checked against the same flat_code column as flat codes, so a
                // plate cannot equal any existing flat code either.
                if (String.IsNullOrEmpty(aCode2.Text))
                {
                    Common.ShowMessage("請輸入車牌！", MessageType.Error);
                    lvPass = false;
                }
                if (lvPass)
                {
                    if (CurrentDataRow == null)
                    {
                        DataTable lvTable = Common.DBController.Fill(String.Format("select _auto_id from [Flat] where [flat_code] = '{0}'", Common.ReplaceSqlQuote(aCode2.Text)));
                        if (lvTable.Rows.Count > 0)
                        {
                            Common.ShowMessage("車牌已存在！", MessageType.Error);
                            lvPass = false;
                        }
                    }
                    else
                    {
                        long lvAutoID = Convert.ToInt64(CurrentDataRow["_auto_id"]);
                        DataTable lvTable = Common.DBController.Fill(String.Format("select _auto_id from [Flat] where [flat_code] = '{0}' and _auto_id <> {1}", Common.ReplaceSqlQuote(aCode2.Text), lvAutoID));
                        if (lvTable.Rows.Count > 0)
                        {
                            Common.ShowMessage("車牌已存在！", MessageType.Error);
                            lvPass = false;
                        }

                    }
                }
            }

            
            return lvPass;
        }


        /// <summary>
        /// Inserts or updates the flat from the form and returns whether the main command
        /// succeeded. On success pNewAutoID receives the command's ResultAutoID, and each child
        /// section is saved. Call IsValid first; this method does not repeat its checks.
        /// </summary>
        public bool SaveData(ref long pNewAutoID)
        {
            long lvAutoID = -1;
            bool lvResult = false;
            string sql = "";

            // A null CurrentDataRow leaves the id at -1, which selects the INSERT below.
            if (CurrentDataRow != null)
                lvAutoID = Convert.ToInt64(CurrentDataRow["_auto_id"]);


            if (lvAutoID == -1)
            {
                // The INSERT binds @1 to @42 in column order, including @37 base id and @38 type.
                sql = @"INSERT INTO [Flat]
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
                            ,[flat_fulladdress]
                            ,[flat_register_date]
                            ,[flat_audit_date]
                            ,[flat_mortgage_done])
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
            }
            else
            {
                // The UPDATE leaves out @37 and @38, so flat_base_auto_id and flat_type keep the
                // values set at insert. @0 appears only in its WHERE clause.
                sql = @"UPDATE [Flat]
                           SET [flat_blg_auto_id] = @1
                              ,[flat_code] = @2
                              ,[flat_contract] = @3
                              ,[flat_floor] = @4
                              ,[flat_block] = @5
                              ,[flat_number] = @6
                              ,[flat_copy] = @7
                              ,[flat_size1] = @8
                              ,[flat_size2] = @9
                              ,[flat_width] = @10
                              ,[flat_lenght] = @11
                              ,[flat_cus_auto_id] = @12
                              ,[flat_company] = @13
                              ,[flat_lst_auto_id] = @14
                              ,[flat_startdate] = @15
                              ,[flat_enddate] = @16
                              ,[flat_balance] = @17
                              ,[flat_autopay] = @18
                              ,[flat_account] = @19
                              ,[flat_maxlimit] = @20
                              ,[flat_remark] = @21
                              ,[flat_rental_size1] = @22
                              ,[flat_manage_size1] = @23
                              ,[flat_rental_size2] = @24
                              ,[flat_manage_size2] = @25
                              ,[flat_rental_price] = @26
                              ,[flat_manage_price] = @27
                              ,[flat_electric_price] = @28
                              ,[flat_water_price] = @29
                              ,[flat_lastupdate] = @30
                              ,[flat_usr_auto_id] = @31
                              ,[flat_timestamp] = @32
                                ,[flat_years] = @33
                                ,[flat_increase] = @34
                                ,[flat_enabled] = @35
                                ,[flat_own_auto_id] = @36
                                ,[flat_fulladdress] = @39
                                ,[flat_register_date] = @40
                                ,[flat_audit_date] = @41
                                ,[flat_mortgage_done] = @42
                            WHERE _auto_id = @0";
            }
            // The customer is written before the flat command runs, so its id is ready for @12.
            // SaveCustomer returns the caller's id unchanged on update, and -1 if a new insert
            // fails.
            long lvCusAutoID = -1;

            if (CurrentDataRow == null)
                lvCusAutoID = SaveCustomer(-1);
            else
                lvCusAutoID = SaveCustomer(Convert.ToInt64(CurrentDataRow["flat_cus_auto_id"]));


            // The owner comes from aOwner for a flat and aOwner2 for a car; any other type stores
            // -1.
            long lvOwnerAutoID = -1;

            if (Type == EventType.Flat)
                lvOwnerAutoID = Common.GetComboID(aOwner, -1);
            else if (Type == EventType.Car)
                lvOwnerAutoID = Common.GetComboID(aOwner2, -1);

            // The third argument is true only for inserts, asking the command for the new auto id.
            CommandInfo lvSQLCommand = new CommandInfo(sql, CommandType.Text, (lvAutoID == -1));
            // @0 is added on insert too, though only the UPDATE text refers to it.
            lvSQLCommand.AddParameter("@0", DbType.Int64, lvAutoID);
            lvSQLCommand.AddParameter("@1", DbType.Int64, Common.GetComboID(aArea, -1));
            // The code column holds the flat code for flats and the plate from aCode2 for cars.
            if (Type == EventType.Flat)
                lvSQLCommand.AddParameter("@2", DbType.String, aCode.Text);
            else if (Type == EventType.Car)
                lvSQLCommand.AddParameter("@2", DbType.String, aCode2.Text);
            lvSQLCommand.AddParameter("@3", DbType.String, aContract.Text);
            lvSQLCommand.AddParameter("@4", DbType.String, aFloor.Text);
            lvSQLCommand.AddParameter("@5", DbType.String, aBlock.Text);
            lvSQLCommand.AddParameter("@6", DbType.String, aNumber.Text);
            // Copy, balance and water price are always written as 0, and user id and base id as
            // -1.
            lvSQLCommand.AddParameter("@7", DbType.Decimal, 0);
            lvSQLCommand.AddParameter("@8", DbType.Decimal, aSize1.GetValue());
            lvSQLCommand.AddParameter("@9", DbType.Decimal, aSize2.GetValue());
            lvSQLCommand.AddParameter("@10", DbType.Decimal, aWidth.GetValue());
            lvSQLCommand.AddParameter("@11", DbType.Decimal, aLenght.GetValue());
            lvSQLCommand.AddParameter("@12", DbType.Int64, lvCusAutoID);
            lvSQLCommand.AddParameter("@13", DbType.String, aCompany.Text);
            lvSQLCommand.AddParameter("@14", DbType.Int64, Common.GetComboID(aSalesType, -1));
            // Only the date part of the start and end pickers is stored.
            lvSQLCommand.AddParameter("@15", DbType.DateTime, aStartDate.Value.Date);
            lvSQLCommand.AddParameter("@16", DbType.DateTime, aEndDate.Value.Date);
            lvSQLCommand.AddParameter("@17", DbType.Decimal, 0);
            lvSQLCommand.AddParameter("@18", DbType.Int32, aAutopay.Checked ? 1 : 0);
            lvSQLCommand.AddParameter("@19", DbType.String, aAccount.Text);
            lvSQLCommand.AddParameter("@20", DbType.Decimal, aMaxLimit.GetValue());
            lvSQLCommand.AddParameter("@21", DbType.String, aRemark.Text);
            lvSQLCommand.AddParameter("@22", DbType.Decimal, aRentalSize1.GetValue());
            lvSQLCommand.AddParameter("@23", DbType.Decimal, aManageSize1.GetValue());
            lvSQLCommand.AddParameter("@24", DbType.Decimal, aRentalSize2.GetValue());
            lvSQLCommand.AddParameter("@25", DbType.Decimal, aManageSize2.GetValue());
            lvSQLCommand.AddParameter("@26", DbType.Decimal, aRental.GetValue());
            lvSQLCommand.AddParameter("@27", DbType.Decimal, aManage.GetValue());
            lvSQLCommand.AddParameter("@28", DbType.Decimal, aElectric.GetValue());
            lvSQLCommand.AddParameter("@29", DbType.Decimal, 0);
            // Last-update and timestamp each make a separate GetSystemDateTime call, so the two
            // values may differ slightly.
            lvSQLCommand.AddParameter("@30", DbType.DateTime, Common.DBController.GetSystemDateTime());
            lvSQLCommand.AddParameter("@31", DbType.Int64, -1);
            lvSQLCommand.AddParameter("@32", DbType.DateTime, Common.DBController.GetSystemDateTime());
            lvSQLCommand.AddParameter("@33", DbType.Decimal, aYears.GetValue());
            lvSQLCommand.AddParameter("@34", DbType.Decimal, aIncrease.GetValue());
            // Stored inverted from the box: ticked "stop rent" writes 0 and unticked writes 1,
            // matching how LoadData reads flat_enabled.
            lvSQLCommand.AddParameter("@35", DbType.Int32, aStopRent.Checked ? 0 : 1);
            lvSQLCommand.AddParameter("@36", DbType.Int64, lvOwnerAutoID);
            lvSQLCommand.AddParameter("@37", DbType.Int64, -1);
            // The type is stored as the enum's integer value; the UPDATE text does not use it.
            lvSQLCommand.AddParameter("@38", DbType.Int32, (int)Type);
            lvSQLCommand.AddParameter("@39", DbType.String, aFullAddress.Text);
            
            // An unchecked picker writes DBNull, and a checked one writes its year-2000 date,
            // which keeps month and day.
            if (aDateRegister.Checked)
                lvSQLCommand.AddParameter("@40", DbType.DateTime, aDateRegister.Value);
            else
                lvSQLCommand.AddParameter("@40", DbType.DateTime, DBNull.Value);

            if (aDateAudit.Checked)
                lvSQLCommand.AddParameter("@41", DbType.DateTime, aDateAudit.Value);
            else
                lvSQLCommand.AddParameter("@41", DbType.DateTime, DBNull.Value);

            lvSQLCommand.AddParameter("@42", DbType.Int32, aMortgageDone.Checked?1:0);



            // Child sections are saved only when this main command succeeds; a failure leaves them
            // unsaved and returns false.
            lvResult = Common.DBController.Execute(lvSQLCommand);
            if (lvResult)
            {
                pNewAutoID = lvSQLCommand.ResultAutoID;
                // A new flat's children are keyed by the id just returned, and an edited flat's
                // children by its existing id.
                if (lvAutoID == -1)
                {
                    SaveDetail(pNewAutoID);
                    SaveRules(pNewAutoID);
                    SaveRefControl(pNewAutoID);
                    SaveMortgage(pNewAutoID);
                    SaveContract(pNewAutoID);
                }
                else
                {
                    SaveDetail(lvAutoID);
                    SaveRules(lvAutoID);
                    SaveRefControl(lvAutoID);
                    SaveMortgage(lvAutoID);
                    SaveContract(lvAutoID);
                }

                // The key-info file is named after the saved code, the flat code or the plate, for
                // example "A101.code". It is skipped when that code is empty.
                string lvCode = Type == EventType.Car ? aCode2.Text : aCode.Text;
                if (!String.IsNullOrEmpty(lvCode))
                    aFileGrid.SaveKeyInfoFile(lvCode+".code");
            }

            return lvResult;
        }

        /// <summary>
        /// Inserts a customer when given -1 and otherwise updates that id, taking values from the
        /// form's customer fields. It returns the new id on a successful insert and the id passed
        /// in for every other case.
        /// </summary>
        private long SaveCustomer(long pCustomerID)
        {
            // Starting from the incoming id means a failed insert returns -1 and an update returns
            // its own id.
            long lvNewAutoID = pCustomerID;
            string sql = "";

            if (pCustomerID == -1)
            {
                sql = @"INSERT INTO [Customer]
                           ([cus_name]
                           ,[cus_othername]
                           ,[cus_othername2]
                           ,[cus_tel]
                           ,[cus_email]
                           ,[cus_address]
                           ,[cus_remark]
                            ,[cus_fax])
                     VALUES
                           (@1
                           ,@2
                           ,@3
                           ,@4
                           ,@5
                           ,@6
                           ,@7
                            ,@8)";
            }
            else
            {
                 sql = @"UPDATE [Customer]
                        SET [cus_name] = @1
                            ,[cus_othername] = @2
                            ,[cus_othername2] = @3
                            ,[cus_tel] = @4
                            ,[cus_email] = @5
                            ,[cus_address] = @6
                            ,[cus_remark] = @7
                             ,[cus_fax] = @8
                        WHERE _auto_id = @0";
            }

            // As in SaveData, true requests the generated id only for the insert.
            CommandInfo lvSQLCommand = new CommandInfo(sql, CommandType.Text, (pCustomerID == -1));
            lvSQLCommand.AddParameter("@0", DbType.Int64, pCustomerID);
            lvSQLCommand.AddParameter("@1", DbType.String, aCustomerName.Text);
            lvSQLCommand.AddParameter("@2", DbType.String, aCustomeOtherName.Text);
            lvSQLCommand.AddParameter("@3", DbType.String, aCustomeOtherName2.Text);
            lvSQLCommand.AddParameter("@4", DbType.String, aTelephone.Text);
            lvSQLCommand.AddParameter("@5", DbType.String, aEmail.Text);
            // The three address boxes are joined into the single cus_address value that LoadData
            // splits again.
            lvSQLCommand.AddParameter("@6", DbType.String, Address.GetAddress(new Control[] { aAddress1, aAddress2, aAddress3 }));
            // The customer remark is taken from the flat's remark box, so both rows receive the
            // same text.
            lvSQLCommand.AddParameter("@7", DbType.String, aRemark.Text);
            lvSQLCommand.AddParameter("@8", DbType.String, aCompnayFax.Text);

            // UseAutoID reflects the flag set above, so only an insert replaces the returned id.
            if (Common.DBController.Execute(lvSQLCommand))
            {
                if (lvSQLCommand.UseAutoID)
                {
                    lvNewAutoID = lvSQLCommand.ResultAutoID;
                }
            }
            return lvNewAutoID;
        }


        /// <summary>
        /// Same insert-or-update as SaveCustomer, but with every column taken from the arguments
        /// rather than the form, and the same return rule: the new id after a successful insert,
        /// otherwise pCustomerID.
        /// </summary>
        private long SaveCustomerByField(long pCustomerID, string pName, string pOtherName1, string pOtherName2, string pTel, string pFax, string pEmail, string pAddress, string pRemark)
        {
            long lvNewAutoID = pCustomerID;
            string sql = "";

            if (pCustomerID == -1)
            {
                sql = @"INSERT INTO [Customer]
                           ([cus_name]
                           ,[cus_othername]
                           ,[cus_othername2]
                           ,[cus_tel]
                           ,[cus_email]
                           ,[cus_address]
                           ,[cus_remark]
                            ,[cus_fax])
                     VALUES
                           (@1
                           ,@2
                           ,@3
                           ,@4
                           ,@5
                           ,@6
                           ,@7
                            ,@8)";
            }
            else
            {
                sql = @"UPDATE [Customer]
                        SET [cus_name] = @1
                            ,[cus_othername] = @2
                            ,[cus_othername2] = @3
                            ,[cus_tel] = @4
                            ,[cus_email] = @5
                            ,[cus_address] = @6
                            ,[cus_remark] = @7
                             ,[cus_fax] = @8
                        WHERE _auto_id = @0";
            }

            // Parameters map the same way as in SaveCustomer: @8 is the fax, bound from pFax
            // though it is declared before pEmail.
            CommandInfo lvSQLCommand = new CommandInfo(sql, CommandType.Text, (pCustomerID == -1));
            lvSQLCommand.AddParameter("@0", DbType.Int64, pCustomerID);
            lvSQLCommand.AddParameter("@1", DbType.String, pName);
            lvSQLCommand.AddParameter("@2", DbType.String, pOtherName1);
            lvSQLCommand.AddParameter("@3", DbType.String, pOtherName2);
            lvSQLCommand.AddParameter("@4", DbType.String, pTel);
            lvSQLCommand.AddParameter("@5", DbType.String, pEmail);
            lvSQLCommand.AddParameter("@6", DbType.String, pAddress);
            lvSQLCommand.AddParameter("@7", DbType.String, pRemark);
            lvSQLCommand.AddParameter("@8", DbType.String, pFax);

            if (Common.DBController.Execute(lvSQLCommand))
            {
                if (lvSQLCommand.UseAutoID)
                {
                    lvNewAutoID = lvSQLCommand.ResultAutoID;
                }
            }
            return lvNewAutoID;
        }
    }
}
