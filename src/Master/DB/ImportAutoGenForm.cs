/*
 * Specialises the import dialog for auto-charge rules. InitGrid sets the data columns, whose order
 * decides which file column fills which field. The base form's import loop calls ImportRow once
 * per row. ImportRow turns the flat code and item name into ids, then inserts one enabled
 * FlatRules row built from the converted values. A false result or a message is recorded against
 * that row by the base form.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SeasonWorkshopCore.Database;

namespace rental.Master.DB
{
    /// <summary>
    /// Imports the flats' auto-charge rules (FlatRules), one a row, each after the flat's rules.
    /// </summary>
    public class ImportAutoGenForm : ImportForm
    {
        public ImportAutoGenForm()
        {
            Text = "匯入自動收費";
        }

        public override void InitGrid()
        {
            // After fld_index, the columns follow the file's order: the first file column is the
            // flat code, then the item, name, amount, day, interval and repeat. status and error
            // are not filled from the file.
            aMainGrid.StartAddColumn();
            aMainGrid.AddColumn("", "fld_index", 50, typeof(string), DataGridViewContentAlignment.MiddleCenter);
            aMainGrid.AddColumn("物業號", "flat_code", 90, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("項目", "acc_name", 120, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("名稱", "flr_name", 150, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("金額", "flr_amount", 90, null, DataGridViewContentAlignment.MiddleRight);
            aMainGrid.AddColumn("日", "flr_day", 70, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("間隔", "flr_interval", 60, null, DataGridViewContentAlignment.MiddleRight);
            aMainGrid.AddColumn("次數", "flr_repeat", 60, null, DataGridViewContentAlignment.MiddleRight);
            aMainGrid.AddColumn("匯入狀態", "status", 80, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.AddColumn("錯誤", "error", 180, null, DataGridViewContentAlignment.MiddleLeft);
            aMainGrid.EndAddColumn();
            // Copies these column definitions to DevGrid, the grid that is actually shown.
            ConvertToDevGrid();
        }

        /// <summary>
        /// The day 最後一日 is stored as -1, the last day of the month.
        /// </summary>
        protected override bool ImportRow(object pRow, DataRow pDataRow, ref string pMessage)
        {
            // Lookups use trimmed text, and any id of -1 or below is treated as not found.
            long lFlatAutoID = Helper.GetFlatAutoIDByCode(pDataRow["flat_code"].ToString().Trim());
            if (lFlatAutoID <= -1)
            {
                pMessage = "沒有此物業號，未能匯入。";
                return false;
            }
            long lAccountAutoID = Helper.GetExpenseAutoIDByName(pDataRow["acc_name"].ToString().Trim());
            if (lAccountAutoID <= -1)
            {
                pMessage = "沒有此項目，未能匯入。";
                return false;
            }

            string lDay = pDataRow["flr_day"].ToString().Trim();
            // flr_index is the count of the flat's existing rules, so a flat that already has 3
            // rules gets index 3. @3 fills both flr_name and flr_displayname.
            CommandInfo lInfo = new CommandInfo(@"INSERT INTO [FlatRules]
                ([flr_flat_auto_id], [flr_acc_auto_id], [flr_index], [flr_name], [flr_displayname], [flr_amount], [flr_day], [flr_interval], [flr_repeat], [flr_enabled])
                VALUES (@1, @2, (select count(*) from FlatRules where flr_flat_auto_id = @1), @3, @3, @4, @5, @6, @7, 1)");
            lInfo.AddParameter("@1", DbType.Int64, lFlatAutoID);
            lInfo.AddParameter("@2", DbType.Int64, lAccountAutoID);
            lInfo.AddParameter("@3", DbType.String, pDataRow["flr_name"].ToString().Trim());
            lInfo.AddParameter("@4", DbType.Decimal, ToDecimal(pDataRow["flr_amount"]));
            // Any other day text is parsed and truncated: "15" gives 15, "15.7" gives 15, and
            // unparsable text gives 0.
            lInfo.AddParameter("@5", DbType.Int32, lDay == "最後一日" ? -1 : (int)ToDecimal(lDay));
            // Unparsable interval or repeat text becomes 0, as does the amount.
            lInfo.AddParameter("@6", DbType.Int32, (int)ToDecimal(pDataRow["flr_interval"]));
            lInfo.AddParameter("@7", DbType.Int32, (int)ToDecimal(pDataRow["flr_repeat"]));
            // Execute's result is returned, so a failed insert marks the row 失敗.
            return Common.DBController.Execute(lInfo);
        }
    }
}
