/*
 * Gives the import dialog its default behaviour of importing flats. InitFlatGrid supplies the
 * column layout used when InitGrid is not overridden. ImportFlat, which the base ImportRow calls,
 * first checks the flat code. It then resolves or creates the building and owner and adds a
 * customer for the tenant. Finally it inserts a Flat row, filling the columns the file lacks with
 * fixed values. ToDecimal and ToDate read file text in the current culture and return 0 or DBNull
 * instead of throwing. ToDecimal is protected so derived import forms can use it.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using SeasonWorkshopCore.Database;

namespace rental.Master.DB
{
    /// <summary>
    /// Used bare, the import dialog imports flats, one a row.
    /// </summary>
    public partial class ImportForm
    {
        private void InitFlatGrid()
        {
            Text = "匯入物業";
            // The order of the columns after fld_index is the order the file's columns are read
            // in, starting with the flat code.
            aMainGrid.StartAddColumn();
            aMainGrid.AddColumn("", "fld_index", 50, typeof(string), DataGridViewContentAlignment.MiddleCenter);
            aMainGrid.AddColumn("物業號", "flat_code", 90, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("大廈", "blg_name", 120, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("座", "flat_block", 50, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("樓", "flat_floor", 50, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("室", "flat_number", 50, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("租約號碼", "flat_contract", 90, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("業主", "own_name", 100, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("租客", "cus_name", 100, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("電話", "cus_tel", 90, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("電郵", "cus_email", 120, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("地址", "cus_address", 150, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("租約開始", "flat_startdate", 90, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("租約結束", "flat_enddate", 90, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("租金", "flat_rental_price", 80, null, DataGridViewContentAlignment.MiddleRight);
            aMainGrid.AddColumn("管理費", "flat_manage_price", 80, null, DataGridViewContentAlignment.MiddleRight);
            aMainGrid.AddColumn("匯入狀態", "status", 80, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("錯誤", "error", 180, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.EndAddColumn();
            ConvertToDevGrid();
        }

        /// <summary>
        /// NumberStyles.Number accepts a sign, group separators and a decimal point. With comma
        /// grouping, "1,234.50" gives 1234.50, while null, DBNull, "" or "abc" give 0.
        /// </summary>
        protected static decimal ToDecimal(object pValue)
        {
            decimal lValue;
            return decimal.TryParse(Convert.ToString(pValue), NumberStyles.Number, CultureInfo.CurrentCulture, out lValue) ? lValue : 0;
        }

        /// <summary>
        /// Only the date part is kept, and the time of day is dropped. Text that is not a date
        /// gives DBNull, so the column is stored as null.
        /// </summary>
        private static object ToDate(object pValue)
        {
            DateTime lValue;
            return DateTime.TryParse(Convert.ToString(pValue), CultureInfo.CurrentCulture, DateTimeStyles.None, out lValue) ? (object)lValue.Date : DBNull.Value;
        }

        /// <summary>
        /// A new flat for an unused code; a building or an owner not found by name is added, and
        /// the tenant is added as a new customer.
        /// </summary>
        private bool ImportFlat(DataRow pDataRow, ref string pMessage)
        {
            // An empty or blank code is rejected before any lookup or insert.
            string lCode = pDataRow["flat_code"].ToString().Trim();
            if (lCode == "")
            {
                pMessage = "沒有物業號，未能匯入。";
                return false;
            }
            // Any existing flat with the code rejects the row, so importing the same file again
            // fails those rows with 物業號已存在 instead of duplicating flats.
            if (Helper.GetFlatAutoIDByCode(lCode) > -1)
            {
                pMessage = "物業號已存在，未能匯入。";
                return false;
            }

            string lBuilding = pDataRow["blg_name"].ToString().Trim();
            long lBuildingAutoID = Helper.GetBuildingAutoID(lBuilding);
            // An unknown building name adds a new building under the default area, and the flat
            // uses the new id.
            if (lBuildingAutoID <= -1) lBuildingAutoID = Helper.AddBuilding(lBuilding, "", "", Helper.GetDefaultAreaAutoID(), 0, "", 1);

            string lOwner = pDataRow["own_name"].ToString().Trim();
            // Stays -1 when the owner column is blank, and -1 is what flat_own_auto_id receives.
            long lOwnerAutoID = -1;
            if (lOwner != "")
            {
                lOwnerAutoID = Helper.GetOwnerAutoIDByName(lOwner);
                if (lOwnerAutoID <= -1)
                {
                    // The new owner gets only a name, and all its other fields are empty.
                    lOwnerAutoID = Helper.AddOwner(lOwner, "", "", "", "", "", "", "");
                    // The editor lists owners of type 1 only.
                    CommandInfo lOwnerType = new CommandInfo("update [Owner] set own_type = 1 where _auto_id = @0", SeasonWorkshopCore.Database.CommandType.Text, false);
                    lOwnerType.AddParameter("@0", DbType.Int64, lOwnerAutoID);
                    Common.DBController.Execute(lOwnerType);
                }
            }

            // -1 when the tenant name is blank, and then flat_cus_auto_id is stored as -1. The
            // phone, email and address are passed without trimming.
            long lCustomerAutoID = -1;
            if (pDataRow["cus_name"].ToString().Trim() != "")
            {
                lCustomerAutoID = Helper.AddCustomer(pDataRow["cus_name"].ToString().Trim(), "", "", pDataRow["cus_tel"].ToString(), pDataRow["cus_email"].ToString(), pDataRow["cus_address"].ToString(), "");
            }

            // Only the parameters come from the file or the session. Sizes, balance, electricity
            // and water prices are 0, the listing and base ids are -1, and the flat is enabled.
            // @12 fills both flat_lastupdate and flat_timestamp, so they hold the same value.
            CommandInfo lInfo = new CommandInfo(@"INSERT INTO [Flat]
                ([flat_blg_auto_id], [flat_code], [flat_contract], [flat_floor], [flat_block], [flat_number], [flat_copy], [flat_size1], [flat_size2],
                 [flat_width], [flat_lenght], [flat_cus_auto_id], [flat_company], [flat_lst_auto_id], [flat_startdate], [flat_enddate], [flat_balance],
                 [flat_autopay], [flat_account], [flat_maxlimit], [flat_remark], [flat_rental_size1], [flat_manage_size1], [flat_rental_size2],
                 [flat_manage_size2], [flat_rental_price], [flat_manage_price], [flat_electric_price], [flat_water_price], [flat_lastupdate],
                 [flat_usr_auto_id], [flat_timestamp], [flat_years], [flat_increase], [flat_enabled], [flat_own_auto_id], [flat_base_auto_id],
                 [flat_type], [flat_fulladdress], [flat_mortgage_done])
                VALUES (@1, @2, @3, @4, @5, @6, 0, 0, 0, 0, 0, @7, '', -1, @8, @9, 0, 0, '', 0, '', 0, 0, 0, 0, @10, @11, 0, 0, @12, @13, @12, 0, 0, 1, @14, -1, @15, '', 0)");
            lInfo.AddParameter("@1", DbType.Int64, lBuildingAutoID);
            lInfo.AddParameter("@2", DbType.String, lCode);
            lInfo.AddParameter("@3", DbType.String, pDataRow["flat_contract"].ToString().Trim());
            lInfo.AddParameter("@4", DbType.String, pDataRow["flat_floor"].ToString().Trim());
            lInfo.AddParameter("@5", DbType.String, pDataRow["flat_block"].ToString().Trim());
            lInfo.AddParameter("@6", DbType.String, pDataRow["flat_number"].ToString().Trim());
            lInfo.AddParameter("@7", DbType.Int64, lCustomerAutoID);
            lInfo.AddParameter("@8", DbType.DateTime, ToDate(pDataRow["flat_startdate"]));
            lInfo.AddParameter("@9", DbType.DateTime, ToDate(pDataRow["flat_enddate"]));
            lInfo.AddParameter("@10", DbType.Decimal, ToDecimal(pDataRow["flat_rental_price"]));
            lInfo.AddParameter("@11", DbType.Decimal, ToDecimal(pDataRow["flat_manage_price"]));
            // The time comes from Common.DBController rather than the local clock.
            lInfo.AddParameter("@12", DbType.DateTime, Common.DBController.GetSystemDateTime());
            // -1 when no user is logged in.
            lInfo.AddParameter("@13", DbType.Int64, Common.LoginUser == null ? -1 : Common.LoginUser.ID);
            lInfo.AddParameter("@14", DbType.Int64, lOwnerAutoID);
            // flat_type stores the integer value of EventType.Flat.
            lInfo.AddParameter("@15", DbType.Int32, (int)EventType.Flat);
            return Common.DBController.Execute(lInfo);
        }
    }
}
