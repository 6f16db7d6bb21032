/*
 * Computes chart-of-account balances for a date range by combining each account's stored opening
 * balance with grouped totals from general-ledger details, flat payments and paid invoice
 * expenses. A COA instance is a scratch debit/credit pair: amounts are added either signed or on
 * the kind's normal side, and CalculateBalance then nets them so at most one side stays non-zero.
 * The static GetGL, GetPayment and GetIncome build grouped SQL queries with optional filter
 * fragments. LoadCOABalance applies their rows to the account table in that order, rebuilding a
 * COA from each row's dr and cr before every adjustment. GetCOAIncome and GetCOAPayment reduce the
 * same queries to one signed figure.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using memdb;
namespace rental
{
	/// <summary>
	/// Holds one account's debit and credit totals; after CalculateBalance at most one of DR and CR
	/// is non-zero.
	/// </summary>
	public class COA
	{
		public ChartOfAccountKind Kind = ChartOfAccountKind.Asset;
		public decimal DR = 0;
		public decimal CR = 0;
		
		/// <summary>
		/// Nets the given sides at once, so DR 300 and CR 500 end as DR 0 and CR 200.
		/// </summary>
		public COA(ChartOfAccountKind pKind, decimal pDR, decimal pCR)
		{
			Kind = pKind;
			Clear();
			this.DR = pDR;
			this.CR = pCR;
			CalculateBalance();
		}

		/// <summary>
		/// Treats pAmount as signed: a positive amount goes to DR, a negative one to CR, and zero
		/// leaves both at 0.
		/// </summary>
		public COA(ChartOfAccountKind pKind, decimal pAmount)
		{
			Kind = pKind;
			Clear();
			AddAmount(pAmount);
		}
		
		public void Clear()
		{
			DR = 0;
			CR = 0;
		}
		
		/// <summary>
		/// Replaces the two sides with their difference on a single side. For DR 300 and CR 500 the
		/// balance is -200, so CR becomes 200 and DR becomes 0. Equal sides leave both at zero
		/// because AddAmount ignores zero.
		/// </summary>
		public void CalculateBalance()
		{
			decimal balance = DR - CR;
			Clear();
			AddAmount(balance);
		}
		
		/// <summary>
		/// Asset and Expense are debit-normal; Liability, Equity and Income are credit-normal; any
		/// other enum value falls back to true.
		/// </summary>
		public bool GetDRSide()
		{
			bool result = true;
			switch (Kind) 
			{
				case ChartOfAccountKind.Asset:
					result = true;
					break;
				case ChartOfAccountKind.Liability:
					result = false;
					break;
				case ChartOfAccountKind.Equity:
					result = false;
					break;
				case ChartOfAccountKind.Income:
					result = false;
					break;
				case ChartOfAccountKind.Expense:
					result = true;
					break;
			}
			return result;
		}

		/// <summary>
		/// Ignores the sign and adds the magnitude to the kind's normal side, so a Liability given
		/// 500 or -500 gains CR 500. LoadCOABalance uses this for stored opening balances.
		/// </summary>
		public void AddAmountByKind(decimal pAmount)
		{
			if (pAmount == decimal.Zero) return;

			if(GetDRSide()) {
				DR += Math.Abs(pAmount);
			} else {
				CR += Math.Abs(pAmount);
			}
		}
		
		/// <summary>
		/// Because zero returns early, both branches end the same way: a positive amount is added
		/// to DR and a negative one's magnitude to CR, whatever the kind. Callers therefore pass
		/// debits as positive and credits as negative.
		/// </summary>
		public void AddAmount(decimal pAmount)
		{
			if (pAmount == decimal.Zero) return;
			
			if(GetDRSide()) {
				if (pAmount >= 0) DR += Math.Abs(pAmount); else CR += Math.Abs(pAmount);
			} else {
				if (pAmount <= 0) CR += Math.Abs(pAmount); else DR += Math.Abs(pAmount);
			}
		}
		
		/// <summary>
		/// Sums expense amounts per account COA for the range. With pPaid, only invoiced expenses
		/// whose invoice has a bank are counted; they are dated by inv_paydate and also grouped by
		/// bank and the bank's COA. Otherwise only expenses with no invoice (exp_inv_auto_id &lt;=
		/// -1) are counted, dated by exp_date.
		/// </summary>
		public static DataTable GetIncome(DateTime pStartDate, DateTime pEndDate, long pCOAAutoID = -1, bool pPaid = true, long pOwnerAutoID = -1, long pFlatAutoID = -1, int pEventType = -1, long pAccountGroup = -1, ChartOfAccountKind? pAccountType = null)
		{
			string strCOA = "";
			string strWhere = "";
			// The COA filter applies for any id from 0 up, while the other numeric filters apply
			// only above 0; coa_kind is compared as the enum's integer value.
			if (pCOAAutoID > -1) strCOA = string.Format(" and acc_coa_auto_id = {0} ", pCOAAutoID);
			if (pOwnerAutoID > 0) strWhere = string.Format(" and flat_own_auto_id = {0}", pOwnerAutoID);
			if (pFlatAutoID > 0) strWhere = string.Format(" and exp_flat_auto_id = {0}", pFlatAutoID);
			if (pEventType > 0) strWhere += string.Format(" and flat_type = {0}", pEventType);
			if (pAccountGroup > 0) strWhere += string.Format(" and exp_grp_auto_id = {0}", pAccountGroup);
			if (pAccountType != null) strWhere += string.Format(" and coa_kind = {0}", (int)pAccountType);
			
			string sql = "";
			if(pPaid)
			{
				// The upper bound is the day after pEndDate with a strict less-than, so every row
				// on the end day is included. The invariant culture keeps the date separator a
				// slash whatever the machine's culture.
				sql = string.Format(@"select acc_coa_auto_id, inv_bank_auto_id, ListingsBank.lst_coa_auto_id, sum(exp_amount) as total_amount
                                from FlatExpense
								inner join Account on Account._auto_id = FlatExpense.exp_acc_auto_id
                                inner join Invoice on Invoice._auto_id = FlatExpense.exp_inv_auto_id
								inner join ListingsBank on ListingsBank.lst_auto_id = Invoice.inv_bank_auto_id
                                left join Flat on Flat._auto_id = FlatExpense.exp_flat_auto_id
                                left join ChartOfAccount on ChartOfAccount._auto_id = Account.acc_coa_auto_id
                                where inv_bank_auto_id > -1 and exp_inv_auto_id > -1
                                and inv_paydate >= '{0}' and inv_paydate < '{1}'
                                {2}
                                {3}
                                group by acc_coa_auto_id, inv_bank_auto_id, ListingsBank.lst_coa_auto_id
                                ", pStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), pEndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), strCOA, strWhere);
			} else {
				sql = string.Format(@"select acc_coa_auto_id, sum(exp_amount) as total_amount
                                from FlatExpense
								inner join Account on Account._auto_id = FlatExpense.exp_acc_auto_id
                                left join Flat on Flat._auto_id = FlatExpense.exp_flat_auto_id
                                left join ChartOfAccount on ChartOfAccount._auto_id = Account.acc_coa_auto_id
                                where exp_inv_auto_id <= -1
                                and exp_date >= '{0}' and exp_date < '{1}'
                                {2}
                                {3}
                                group by acc_coa_auto_id
                                ", pStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), pEndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), strCOA, strWhere);
			}
			
			return Common.DBController.Fill(sql);
		}
		
		/// <summary>
		/// Sums payment amount and interest per payment COA, bank and bank COA, for rows that have
		/// a bank and a flp_pay_auto_id above -1 within the range. pNoMortgage narrows this to
		/// flp_pay_auto_id above 0.
		/// </summary>
		public static DataTable GetPayment(DateTime pStartDate, DateTime pEndDate, long pCOAAutoID = -1, long pOwnerAutoID = -1, long pFlatAutoID = -1, int pEventType = -1, bool pNoMortgage = false, ChartOfAccountKind? pAccountType = null)
		{
			string strCOA = "";
			string strWhere = "";
			if (pCOAAutoID > -1) strCOA = string.Format(" and flp_coa_auto_id = {0} ", pCOAAutoID);
			if (pOwnerAutoID > 0) strWhere = string.Format(" and flat_own_auto_id = {0}", pOwnerAutoID);
			if (pFlatAutoID > 0) strWhere = string.Format(" and flp_flat_auto_id = {0}", pFlatAutoID);
			if (pEventType > 0) strWhere += string.Format(" and flat_type = {0}", pEventType);
			if (pNoMortgage) strWhere += string.Format(" and flp_pay_auto_id > 0");
			if (pAccountType != null) strWhere += string.Format(" and coa_kind = {0}", (int) pAccountType);

			string sql = string.Format(@"select flp_coa_auto_id, flp_bank_auto_id, ListingsBank.lst_coa_auto_id, sum(flp_amount) as total_amount, sum(flp_interest) as total_interest
                                from FlatPayment
								inner join ListingsBank on ListingsBank.lst_auto_id = FlatPayment.flp_bank_auto_id
                                left join Flat on Flat._auto_id = FlatPayment.flp_flat_auto_id
                                left join ChartOfAccount on ChartOfAccount._auto_id = FlatPayment.flp_coa_auto_id
                                where flp_bank_auto_id > -1 and flp_pay_auto_id > -1
                                and flp_date >= '{0}' and flp_date < '{1}'
                                {2}
                                {3}
                                group by flp_coa_auto_id, flp_bank_auto_id, ListingsBank.lst_coa_auto_id
                                ", pStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), pEndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), strCOA, strWhere);
			
			return Common.DBController.Fill(sql);
		}
		
		/// <summary>
		/// Totals debits and credits per COA from GL details whose master is enabled, has gl_posted
		/// = 0 and falls in the range. Those conditions sit in the inner join, so details of other
		/// masters drop out. The where 1=1 lets each optional fragment begin with and.
		/// </summary>
		public static DataTable GetGL(DateTime pStartDate, DateTime pEndDate, long pCOAAutoID = -1, long pOwnerAutoID = -1, long pFlatAutoID = -1, int pEventType = -1, ChartOfAccountKind? pAccountType = null)
		{
			string strCOA = "";
			string strWhere = "";
			if (pCOAAutoID > -1) strCOA = string.Format(" and gd_coa_auto_id = {0} ", pCOAAutoID);
			if (pOwnerAutoID > 0) strWhere = string.Format(" and flat_own_auto_id = {0}", pOwnerAutoID);
			if (pFlatAutoID > 0) strWhere = string.Format(" and gl_flat_auto_id = {0}", pFlatAutoID);
			if (pEventType > 0) strWhere += string.Format(" and flat_type = {0}", pEventType);
			if (pAccountType != null) strWhere += string.Format(" and coa_kind = {0}", (int)pAccountType);

			string sql = string.Format(@"select gd_coa_auto_id, sum(gd_dr) as total_dr, sum(gd_cr) as total_cr 
                                from GLDetails
                                inner join GLMaster
                                    on GLMaster._auto_id = GLDetails.gd_gl_auto_id 
                                    and GLMaster.gl_enabled = 1 
                                    and GLMaster.gl_posted = 0
                                    and GLMaster.gl_date >= '{0}' and GLMaster.gl_date < '{1}'
                                left join Flat on Flat._auto_id = GLMaster.gl_flat_auto_id
                                left join ChartOfAccount on ChartOfAccount._auto_id = GLDetails.gd_coa_auto_id
                                where 1=1
                                {2}
                                {3}
                                group by gd_coa_auto_id
                                ", pStartDate.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), pEndDate.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), strCOA, strWhere);
			
			return Common.DBController.Fill(sql);
		}

		/// <summary>
		/// Returns the ChartOfAccount table, ordered by coa_code, with added kindname, dr and cr
		/// columns that hold each account's netted balance. pWhere is inserted right after the
		/// table name, so it must be a complete clause or empty. With pAllCOAMustExit true, a
		/// payment or income row is skipped entirely unless every account it touches is in that
		/// table. With false, the accounts that are found are adjusted and the rest are ignored.
		/// </summary>
		public static DataTable LoadCOABalance(DateTime pStartDate, DateTime pEndDate, bool pAllCOAMustExit = true, string pWhere = "", long pOwnerAutoID = -1, long pFlatAutoID = -1, int pEventType = -1)
		{
			//(1) Get all COA
			string sql = string.Format("select * from ChartOfAccount {0} order by coa_code", pWhere);
			DataTable tbCOA = Common.DBController.Fill(sql);
			// Sorted by _auto_id so Find can locate rows by id. Edits through the view change the
			// table's own rows, and because they never touch _auto_id, the found indices stay
			// valid.
			DataView viewCOA = new DataView(tbCOA);
			viewCOA.Sort = "_auto_id";
			
			tbCOA.Columns.Add("kindname");
			tbCOA.Columns.Add("dr", typeof(decimal));
			tbCOA.Columns.Add("cr", typeof(decimal));

			//(2) Get GL
			DataTable tbGL = GetGL(pStartDate, pEndDate, pOwnerAutoID: pOwnerAutoID, pFlatAutoID: pFlatAutoID, pEventType: pEventType);
			// Sorted by gd_coa_auto_id so each account finds its single grouped GL row.
			DataView viewGL = new DataView(tbGL);
			viewGL.Sort = "gd_coa_auto_id";
			
			//(3) Get Account, COA Initial Balance
			foreach (DataRow dr in tbCOA.Rows)
			{
				long coaAutoId = Convert.ToInt64(dr["_auto_id"]);
				int iKind = Convert.ToInt32(dr["coa_kind"]);
				ChartOfAccountKind kind = (ChartOfAccountKind)iKind;
				decimal balanceByReal = Convert.ToDecimal(memdb.main.GetValue(dr, "coa_balance", 0));
				// The stored balance goes on the kind's normal side regardless of sign, and the GL
				// net (debits minus credits) is then added signed. For example, a Liability with
				// balance 1000 and GL dr 300, cr 100 gets CR 1000, then DR 200, netted to CR 800.
				COA coa = new COA(kind, 0);
				coa.AddAmountByKind(balanceByReal);
				
				//(4) Calculate by GL
				int gIdx = viewGL.Find(coaAutoId);
				if (gIdx >= 0) 
				{
					decimal balanceByGL = Convert.ToDecimal(memdb.main.GetValue(viewGL[gIdx].Row, "total_dr", 0))
						- Convert.ToDecimal(memdb.main.GetValue(viewGL[gIdx].Row, "total_cr", 0));
					coa.AddAmount(balanceByGL);
				}
				
				// Every row gets dr and cr here, and the later steps rely on that when they
				// rebuild a COA from those columns.
				coa.CalculateBalance();
				dr["kindname"] = kind.ToString();
				dr["dr"] = coa.DR;
				dr["cr"] = coa.CR;
			}

			//(5) Get Payment, It's for adjustment cash balance, income statement. payment related
			DataTable tbPay = GetPayment(pStartDate, pEndDate, pOwnerAutoID: pOwnerAutoID, pFlatAutoID: pFlatAutoID, pEventType: pEventType);
			foreach (DataRow dr in tbPay.Rows)
			{
				long coaAutoIDPayment = Convert.ToInt64(dr["flp_coa_auto_id"]);
				long coaAutoIDPaymentBank = Convert.ToInt64(dr["lst_coa_auto_id"]);
				// The mortgage interest account id comes from the coa_mortgage_int setting, which
				// is read again for each payment row.
				long coaAutoIDInterestExpense = Common.GetSetting<long>("coa_mortgage_int", -1L);
				decimal cost = Convert.ToDecimal(memdb.main.GetValue(dr, "total_amount", 0));
				decimal costInt = Convert.ToDecimal(memdb.main.GetValue(dr, "total_interest", 0));

				int iIdxReceives = viewCOA.Find(coaAutoIDPayment);
				int iIdxBanks = viewCOA.Find(coaAutoIDPaymentBank);
				int iIdxInterest = viewCOA.Find(coaAutoIDInterestExpense);
				
				// Each payment row debits the paid account by its amount and the interest account
				// by its interest, and credits the bank's account by both. With amount 1000 and
				// interest 200, that is DR 1000, DR 200 and bank CR 1200.
				if (pAllCOAMustExit == false || (iIdxReceives >= 0 && iIdxBanks >= 0 && iIdxInterest >= 0))
					{
					if (iIdxReceives >= 0)
					{
						// Rebuilding from the current dr and cr makes adjustments accumulate
						// across payment rows before the netted result is written back.
						COA coa = new COA((ChartOfAccountKind)Convert.ToInt32(viewCOA[iIdxReceives]["coa_kind"]), Convert.ToDecimal(viewCOA[iIdxReceives]["dr"]), Convert.ToDecimal(viewCOA[iIdxReceives]["cr"]));
						coa.AddAmount(cost);
						coa.CalculateBalance();
						viewCOA[iIdxReceives]["dr"] = coa.DR;
						viewCOA[iIdxReceives]["cr"] = coa.CR;
					}
					
					if(iIdxInterest >= 0)
					{
						COA coa = new COA((ChartOfAccountKind)Convert.ToInt32(viewCOA[iIdxInterest]["coa_kind"]), Convert.ToDecimal(viewCOA[iIdxInterest]["dr"]), Convert.ToDecimal(viewCOA[iIdxInterest]["cr"]));
						coa.AddAmount(costInt);
						coa.CalculateBalance();
						viewCOA[iIdxInterest]["dr"] = coa.DR;
						viewCOA[iIdxInterest]["cr"] = coa.CR;
					}
					
					if(iIdxBanks >= 0)
					{
						COA coa = new COA((ChartOfAccountKind)Convert.ToInt32(viewCOA[iIdxBanks]["coa_kind"]), Convert.ToDecimal(viewCOA[iIdxBanks]["dr"]), Convert.ToDecimal(viewCOA[iIdxBanks]["cr"]));
						coa.AddAmount((cost + costInt) * -1); // minus
						coa.CalculateBalance();
						viewCOA[iIdxBanks]["dr"] = coa.DR;
						viewCOA[iIdxBanks]["cr"] = coa.CR;
					}
				}
			}
			
			//(6) Get Income, It's for adjustment income statement. income related
			DataTable tbInc = GetIncome(pStartDate, pEndDate, pOwnerAutoID: pOwnerAutoID, pFlatAutoID: pFlatAutoID, pEventType: pEventType);
			foreach (DataRow dr in tbInc.Rows)
			{
				long coaAutoIDInvoice = Convert.ToInt64(dr["acc_coa_auto_id"]);
				long coaAutoIDInvoiceBank = Convert.ToInt64(dr["lst_coa_auto_id"]);
				decimal amount = Convert.ToDecimal(memdb.main.GetValue(dr, "total_amount", 0));

				int iIdxInvoice = viewCOA.Find(coaAutoIDInvoice);
				int iIdxInvoiceBank = viewCOA.Find(coaAutoIDInvoiceBank);

				// Each paid-income row credits the expense's account COA and debits the bank's COA
				// by the same amount; for example, 500 gives CR 500 and DR 500.
				if (pAllCOAMustExit == false || (iIdxInvoice >= 0 && iIdxInvoiceBank >= 0))
				{
					if (iIdxInvoice >= 0)
					{
						COA coa = new COA((ChartOfAccountKind)Convert.ToInt32(viewCOA[iIdxInvoice]["coa_kind"]), Convert.ToDecimal(viewCOA[iIdxInvoice]["dr"]), Convert.ToDecimal(viewCOA[iIdxInvoice]["cr"]));
						coa.AddAmount(amount * -1);
						coa.CalculateBalance();
						viewCOA[iIdxInvoice]["dr"] = coa.DR;
						viewCOA[iIdxInvoice]["cr"] = coa.CR;
					}
					
					if (iIdxInvoiceBank >= 0)
					{
						COA coa = new COA((ChartOfAccountKind)Convert.ToInt32(viewCOA[iIdxInvoiceBank]["coa_kind"]), Convert.ToDecimal(viewCOA[iIdxInvoiceBank]["dr"]), Convert.ToDecimal(viewCOA[iIdxInvoiceBank]["cr"]));
						coa.AddAmount(amount);
						coa.CalculateBalance();
						viewCOA[iIdxInvoiceBank]["dr"] = coa.DR;
						viewCOA[iIdxInvoiceBank]["cr"] = coa.CR;
					}
				}
			}
			return tbCOA;
		}
		
		/// <summary>
		/// Returns a credit-positive figure for one COA: the negated GL net plus paid invoice
		/// totals. With GL dr 100 and cr 400, GLDiff is -300, so invoices of 1000 give 300 + 1000 =
		/// 1300. Owner and event filters are not applied.
		/// </summary>
		public static decimal GetCOAIncome(long pCOAAutoID, DateTime pStartDate, DateTime pEndDate, long pFlatAutoID, long pAccountGroup, ChartOfAccountKind? pAccountType = null)
		{
			decimal Diff = 0;
			decimal GLDiff = 0;
			decimal FinalDiff = 0;
			
			DataTable rs = GetGL(pStartDate, pEndDate, pCOAAutoID, -1, pFlatAutoID, -1, pAccountType);
			
			DataTable rsInvoice = GetIncome(pStartDate, pEndDate, pCOAAutoID, true, -1, pFlatAutoID, pAccountGroup: pAccountGroup, pAccountType: pAccountType);
			
			decimal TmpDiff = 0;
			object vTemp = null;
			vTemp = rs.Compute("sum(total_dr)", "");
			// Compute returns DBNull when there are no rows to sum, so in that case the total is
			// skipped rather than converted.
			if (!(System.Convert.ToString(vTemp) == System.Convert.ToString(DBNull.Value))) {
				TmpDiff = TmpDiff + System.Convert.ToDecimal(vTemp);
			}
			vTemp = rs.Compute("sum(total_cr)", "");
			if (!(System.Convert.ToString(vTemp) == System.Convert.ToString(DBNull.Value))) {
				TmpDiff = TmpDiff - System.Convert.ToDecimal(vTemp);
			}
			
			GLDiff = TmpDiff;
			
			vTemp = rsInvoice.Compute("sum(total_amount)", "");
			if (!(System.Convert.ToString(vTemp) == System.Convert.ToString(DBNull.Value))) {
				Diff = System.Convert.ToDecimal(vTemp);
			}
			FinalDiff = GLDiff * -1 + Diff;

			return FinalDiff;
		}
		/// <summary>
		/// Returns a debit-positive figure: the GL net plus summed payment amounts, with payment
		/// interest left out. GL dr 200 and cr 50 with payments of 800 give 150 + 800 = 950.
		/// </summary>
		public static decimal GetCOAPayment(long pCOAAutoID, DateTime pStartDate, DateTime pEndDate, long pFlatAutoID, bool pNoMortgage, ChartOfAccountKind? pAccountType = null)
		{
			decimal Diff = 0;
			decimal GLDiff = 0;
			decimal FinalDiff = 0;
			
			DataTable rs = GetGL(pStartDate, pEndDate, pCOAAutoID, pFlatAutoID: pFlatAutoID, pAccountType: pAccountType);
			DataTable rsInvoice = GetPayment(pStartDate, pEndDate, pCOAAutoID, pFlatAutoID: pFlatAutoID, pNoMortgage: pNoMortgage, pAccountType: pAccountType);
			

			decimal TmpDiff = 0;
			object vTemp = null;
			vTemp = rs.Compute("sum(total_dr)", "");
			if (!(System.Convert.ToString(vTemp) == System.Convert.ToString(DBNull.Value))) {
				TmpDiff = TmpDiff + System.Convert.ToDecimal(vTemp);
			}
			vTemp = rs.Compute("sum(total_cr)", "");
			if (!(System.Convert.ToString(vTemp) == System.Convert.ToString(DBNull.Value))) {
				TmpDiff = TmpDiff - System.Convert.ToDecimal(vTemp);
			}
			GLDiff = TmpDiff;
			
			vTemp = rsInvoice.Compute("sum(total_amount)", "");
			if (!(System.Convert.ToString(vTemp) == System.Convert.ToString(DBNull.Value))) {
				Diff = System.Convert.ToDecimal(vTemp);
			}
			FinalDiff = GLDiff + Diff;
			
			return FinalDiff;
		}
	}
}
