/*
 * Computes a monthly loan repayment schedule and keeps it in the FlatPayment table under the
 * mortgage account read from settings. Calculate fills the level payment Amount and the per-period
 * principal list CapitalAmount through Visual Basic's Pmt and PPmt. GenerateMortgageDataTable
 * turns that list into unsaved schedule rows, so Calculate must run first or the table comes back
 * empty. The remaining methods read and change stored rows filtered by COAAutoID, treating
 * flp_pay_auto_id of -1 or less as outstanding and anything above as paid. UpdateMortgage marks
 * due rows paid, InsertMortgage adds one row, and the lookup and summary methods report on both
 * groups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using SeasonWorkshop;

using SeasonWorkshopCore.Database;


namespace rental
{
    public class Mortgage
    {
        /// <summary>
        /// Each value picks one sort and filter pair in GetMortgageLastDate. Paid values keep rows
        /// with flp_pay_auto_id above -1, Outstanding values keep -1 or below, and Date values keep
        /// all rows. First sorts by date ascending and Last descending.
        /// </summary>
        public enum MortgageDateType
        {
            FirstPaid = 0,
            LastPaid = 1,
            FirstOutstanding = 2,
            LastOutstanding = 3,
            FirstDate = 4,
            LastDate = 5
        }

        /// <summary>
        /// This holds the level payment per period after Calculate, rounded to 2 places and made
        /// positive; it is 0 until then.
        /// </summary>
        public double Amount { get; set; }
        /// <summary>
        /// This holds the principal part of each period's payment, one entry per period in order,
        /// each rounded to 2 places.
        /// </summary>
        public List<double> CapitalAmount { get; set; }
        public long BankAutoID { get; set; }
        /// <summary>
        /// The mortgage account id from the coa_mortgage setting; the queries here filter
        /// FlatPayment rows by it.
        /// </summary>
        public long COAAutoID { get; set; }
        public long COAInterestAutoID { get; set; }
        /// <summary>
        /// These are the decimal places GenerateMortgageDataTable uses when it rounds amounts;
        /// Calculate itself always rounds to 2.
        /// </summary>
        public int Digit { get; set; }

        public Mortgage()
        {
            Digit = 2;
            BankAutoID = -1;
            COAAutoID = -1;
            COAInterestAutoID = -1;
            Amount = 0;
            CapitalAmount = new List<double>();
            // This overwrites the -1 defaults above with the stored settings.
            LoadCOAAutoID();
        }

        /// <summary>
        /// 按揭計算
        /// </summary>
        /// <param name="pYearRate"><年息</param>
        /// <param name="pPeriod"><期數</param>
        /// <param name="pAmount"><貸款金額</param>
        /// <param name="pDigit"><金額位數</param>
        public Mortgage(double pYearRate, double pPeriod, double pAmount, int pDigit)
        {
            Digit = pDigit;            
            COAAutoID = -1;
            COAInterestAutoID = -1;
            Amount = 0;
            CapitalAmount = new List<double>();
            LoadCOAAutoID();
            // The account ids are loaded before calculating, so the object can go straight to
            // GenerateMortgageDataTable.
            Calculate(pYearRate, pPeriod, pAmount);
        }
        /// <summary>
        /// 載入按揭會計科目
        /// </summary>
        public void LoadCOAAutoID()
        {
            // -1 is passed as the fallback, which matches the constructors' defaults.
            COAAutoID = Common.GetSetting<long>("coa_mortgage", -1);
            COAInterestAutoID = Common.GetSetting<long>("coa_mortgage_int", -1);
        }

        /// <summary>
        /// 按揭計算
        /// </summary>
        /// <param name="pYearRate"><年息</param>
        /// <param name="pPeriod"><期數</param>
        /// <param name="pAmount"><貸款金額</param>
        public void Calculate(double pYearRate, double pPeriod, double pAmount)
        {
            // A zero or negative period count leaves Amount and CapitalAmount as they were.
            if (pPeriod > 0)
            {
                // The yearly rate is divided by 12 to get a monthly rate, and Pmt returns a
                // negative figure for a positive loan, hence the sign flip. For example, 12000 at
                // 0.12 over 12 periods gives a monthly rate of 0.01 and an Amount of 1066.19.
                Amount = Math.Round(Microsoft.VisualBasic.Financial.Pmt(pYearRate / 12, pPeriod, pAmount, 0, Microsoft.VisualBasic.DueDate.EndOfPeriod) * -1, 2);
                CapitalAmount = new List<double>();
                for (int i = 0; i < pPeriod; i++)
                {
                    // PPmt takes a 1-based period number. In the example above, period 1 gives
                    // 1066.19 minus 120 of interest, about 946.19. With a zero rate, each entry is
                    // simply the loan divided by the period count.
                    var _Capital = Math.Round(Microsoft.VisualBasic.Financial.PPmt(pYearRate / 12, i + 1, pPeriod, pAmount, 0, Microsoft.VisualBasic.DueDate.EndOfPeriod) * -1, 2);
                    CapitalAmount.Add(_Capital);
                }
            }
        }

        /// <summary>
        /// 依計算結果從新產生按揭表
        /// </summary>
        /// <returns></returns>
        public DataTable GenerateMortgageDataTable(long pFlatAutoID, DateTime pStartDate)
        {
            // The always-false condition returns no rows but still yields an empty table with
            // FlatPayment's columns, which NewRow needs.
            DataTable _DataTable = Common.DBController.Fill("select top 1 * from FlatPayment where 1=0");
            DateTime _Date = pStartDate;
            int _Count = 1;
            CapitalAmount.ForEach(_Capital =>
            {
                DataRow dr = _DataTable.NewRow();
                // Each row gets -1 in _auto_id and flp_pay_auto_id, and the other queries here
                // treat a flp_pay_auto_id of -1 as outstanding.
                dr["_auto_id"] = -1;
                dr["flp_flat_auto_id"] = pFlatAutoID;
                dr["flp_coa_auto_id"] = COAAutoID;
                dr["flp_date"] = _Date;
                dr["flp_amount"] = Math.Round(_Capital, Digit);
                // Interest is the rounded payment minus the rounded principal, so each row's
                // amount and interest add up to its total; in the example, 1066.19 minus 946.19
                // gives 120.00.
                dr["flp_interest"] = Math.Round(Amount, Digit) - Math.Round(_Capital, Digit);
                dr["flp_total"] = Math.Round(Amount, Digit);
                dr["flp_pay_auto_id"] = -1;
                dr["flp_remark"] = "";
                dr["flp_eve_auto_id"] = -1;
                _DataTable.Rows.Add(dr);
                // Each date is counted from pStartDate rather than from the previous row, so
                // month-end starts do not drift. A start on the 31st gives the 28th or 29th in
                // February but the 31st again in March.
                _Date = pStartDate.AddMonths(_Count++);
            });
            return _DataTable;
        }

        /// <summary>
        /// 順位 2. UpdateMortgage(DateTime)
        /// 按揭更新
        /// </summary>
        /// <param name="pDate"></param>
        /// <returns></returns>
        public int UpdateMortgage(DateTime pDate)
        {
            bool Result = false;
            int TotalCount = 0;
            // This counts outstanding rows under the mortgage account dated on or before pDate,
            // across all flats, since no flat filter is applied.
            string DBString = "select count(*) as total from [FlatPayment] \r\n" +
                                    "where flp_coa_auto_id = {0}\r\n" +
                                    "and flp_date < '{1}'\r\n" +
                                    "and flp_pay_auto_id <= -1";
            string SQLString = string.Format(DBString,
            COAAutoID,
            pDate.Date.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));

            DataTable dt = Common.DBController.Fill(SQLString);
            if (dt.Rows.Count > 0)
            {
                if (!dt.Rows[0].IsNull("total"))
                {
                    TotalCount = Convert.ToInt32(dt.Rows[0]["total"]);
                    if (TotalCount > 0)
                    {
                        // Setting flp_pay_auto_id to 0 moves these rows from outstanding to paid
                        // for GetMortgageLastDate and GetMortgageSummary, which both split at -1.
                        DBString = "update [FlatPayment] set flp_pay_auto_id = 0 \r\n" +
                                    "where flp_coa_auto_id = {0}\r\n" +
                                    "and flp_date < '{1}'\r\n" +
                                    "and flp_pay_auto_id <= -1";
                        SQLString = string.Format(DBString,
                            COAAutoID,
                            pDate.Date.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
                        Result = Common.DBController.ExecuteQuery(SQLString);
                    }
                }
            }
            // The result is the count from the first query, not the rows the update touched; it is
            // 0 when nothing was due.
            return TotalCount;
        }
        /// <summary>
        /// 順位 3. InsertMortgage(long, long, long, long, DateTime, decimal, decimal, decimal)
        /// 產生一筆新的按
        /// </summary>
        /// <param name="pFlatAutoID"></param>
        /// <param name="pCOAAutoID"></param>
        /// <param name="pDate"></param>
        /// <param name="pAmount"></param>
        /// <param name="pRate"></param>
        /// <returns></returns>
        public static bool InsertMortgage(long pFlatAutoID, long pCOAAutoID, long pBankAutoID, long pPayAutoID, DateTime pDate, decimal pAmount, decimal pRate, decimal pTotal)
        {
            // The insert is parameterised, so each value goes in as a typed parameter. pRate is
            // written to flp_interest, the remark is an empty string and flp_eve_auto_id is -1.
            string DBString = "INSERT INTO [FlatPayment]\r\n" +
                           "           ([flp_flat_auto_id]\r\n" +
                           "           ,[flp_coa_auto_id]\r\n" +
                           "           ,[flp_date]\r\n" +
                           "           ,[flp_amount]\r\n" +
                           "           ,[flp_interest]\r\n" +
                           "           ,[flp_total]\r\n" +
                           "           ,[flp_pay_auto_id]\r\n" +
                           "           ,[flp_remark]\r\n" +
                           "           ,[flp_eve_auto_id]\r\n" +
                           "            ,[flp_bank_auto_id])\r\n" +
                           "     VALUES\r\n" +
                           "           (@1\r\n" +
                           "           ,@2\r\n" +
                           "           ,@3\r\n" +
                           "           ,@4\r\n" +
                           "           ,@5\r\n" +
                           "           ,@6\r\n" +
                           "           ,@7\r\n" +
                           "           ,@8\r\n" +
                           "           ,@9\r\n" +
                           "            ,@10)";
            CommandInfo Command = new CommandInfo(DBString, SeasonWorkshopCore.Database.CommandType.Text, true);
            Command.AddParameter("@1", System.Data.DbType.Int64, pFlatAutoID);
            Command.AddParameter("@2", System.Data.DbType.Int64, pCOAAutoID);
            Command.AddParameter("@3", System.Data.DbType.DateTime, pDate);
            Command.AddParameter("@4", System.Data.DbType.Decimal, pAmount);
            Command.AddParameter("@5", System.Data.DbType.Decimal, pRate);
            Command.AddParameter("@6", System.Data.DbType.Decimal, pTotal);
            Command.AddParameter("@7", System.Data.DbType.Int64, pPayAutoID);
            Command.AddParameter("@8", System.Data.DbType.String, "");
            Command.AddParameter("@9", System.Data.DbType.Int64, -1);
            Command.AddParameter("@10", System.Data.DbType.Int64, pBankAutoID);
            return Common.DBController.Execute(Command);
        }

        /// <summary>
        /// 取得最後付款日
        /// </summary>
        /// <param name="pFlatAutoID"></param>
        /// <returns></returns>
        public DataRow GetMortgageLastDate(long pFlatAutoID, MortgageDateType pType)
        {
            DataRow Result = null;
            DateTime FirstDate = DateTime.MinValue;
            // This loads every row of the flat under the mortgage account, and the DataView below
            // then sorts and filters them in memory according to pType.
            string DBString = string.Format("select * from FlatPayment\r\n" +
                                            "where flp_flat_auto_id = {0}\r\n" +
                                            "and flp_coa_auto_id = {1}\r\n" +
                                            "order by flp_date\r\n" +
                                            "", pFlatAutoID, COAAutoID);
            DataTable dt = Common.DBController.Fill(DBString);
            DataView dv = new DataView(dt);
            // A pType outside the listed cases sets neither sort nor filter, so the view keeps the
            // query's date order.
            switch (pType)
            {
                case MortgageDateType.FirstPaid:
                    dv.Sort = "flp_date";
                    dv.RowFilter = "flp_pay_auto_id > -1";
                    break;
                case MortgageDateType.LastPaid:
                    dv.Sort = "flp_date desc";
                    dv.RowFilter = "flp_pay_auto_id > -1";
                    break;
                case MortgageDateType.FirstOutstanding:
                    dv.Sort = "flp_date";
                    dv.RowFilter = "flp_pay_auto_id <= -1";
                    break;
                case MortgageDateType.LastOutstanding:
                    dv.Sort = "flp_date desc";
                    dv.RowFilter = "flp_pay_auto_id <= -1";
                    break;
                case MortgageDateType.FirstDate:
                    dv.Sort = "flp_date";
                    dv.RowFilter = "";
                    break;
                case MortgageDateType.LastDate:
                    dv.Sort = "flp_date desc";
                    dv.RowFilter = "";
                    break;
            }
            // The method returns the first row of the sorted view, or null when no row matches.
            if (dv.Count > 0)
            {
                FirstDate = Convert.ToDateTime(dv[0]["flp_date"]);
                Result = dv[0].Row;
            }
            return Result;
        }

        /// <summary>
        /// 取得按揭摘要
        /// </summary>
        /// <returns></returns>
        public DataTable GetMortgageSummary(long pFlatAutoID, DateTime? pStartDate = null, DateTime? pEndDate = null)
        {
            // The account ids are reloaded first, so any change to the settings since construction
            // is applied.
            LoadCOAAutoID();
            string vWhere = "";
            // The start date is inclusive. The end bound uses the next day with less-than, so the
            // whole end date is included.
            if (pStartDate != null) vWhere += string.Format(" and flp_date >= '{0}' ", pStartDate.Value.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
            if (pEndDate != null) vWhere += string.Format(" and flp_date < '{0}' ", pEndDate.Value.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
            // Two aggregate queries are built here: sumtype 0 covers outstanding rows and 1 covers
            // paid rows. Count(*) without grouping yields one row even when nothing matches, and
            // isnull makes its sums 0 rather than null.
            string DBString = string.Format("select 0 as sumtype, count(*) as totalcount\r\n" +
                                        "                            , isnull(sum(flp_total),0) as total\r\n" +
                                        "                            , isnull(sum(flp_amount),0) as totalamount\r\n" +
                                        "                            , isnull(sum(flp_interest),0) as totalinterest\r\n" +
                                        "                            from FlatPayment \r\n" +
                                        "                            where flp_flat_auto_id = {0}\r\n" +
                                        "                            and flp_coa_auto_id = {1}\r\n" +
                                        "                            and flp_pay_auto_id <= -1\r\n" +
                                        "                            " + vWhere + "", pFlatAutoID, COAAutoID);
            DataTable dt1 = Common.DBController.Fill(DBString);
            DBString = string.Format("select 1 as sumtype, count(*) as totalcount\r\n" +
                                        "                            , isnull(sum(flp_total),0) as total\r\n" +
                                        "                            , isnull(sum(flp_amount),0) as totalamount\r\n" +
                                        "                            , isnull(sum(flp_interest),0) as totalinterest\r\n" +
                                        "                            from FlatPayment \r\n" +
                                        "                            where flp_flat_auto_id = {0}\r\n" +
                                        "                            and flp_coa_auto_id = {1}\r\n" +
                                        "                            and flp_pay_auto_id > -1\r\n" +
                                        "                            " + vWhere + "", pFlatAutoID, COAAutoID);
            DataTable dt2 = Common.DBController.Fill(DBString);
            // Merging appends the paid row after the outstanding row, giving a two-row table with
            // sumtype 0 first.
            dt1.Merge(dt2);
            return dt1;
        }
    }
}
