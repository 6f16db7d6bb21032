/*
 * Runs one 12-month loan through Mortgage in order: instalment, generated schedule, saved rows,
 * rows marked paid, then summary and dates. Each step reads what the one before it wrote.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace rental.Tests
{
    public class MortgageTests
    {
        [Fact]
        public void ScheduleIsGeneratedSavedAndSummed()
        {
            TestDb.Create();
            Common.SetSetting("coa_mortgage", "7");
            Mortgage _Mortgage = new Mortgage(0.06, 12, 12000, 2);
            // Worked: 12000 at 0.06 a year over 12 monthly periods gives 12000 × 0.005 / (1 −
            // 1.005^−12) ≈ 1032.80.
            Assert.Equal(1032.80, _Mortgage.Amount);
            // The principal parts add back to the loan to one decimal place.
            Assert.Equal(12000, _Mortgage.CapitalAmount.Sum(), 1);

            DataTable _Schedule = _Mortgage.GenerateMortgageDataTable(3, new DateTime(2024, 1, 31));
            Assert.Equal(12, _Schedule.Rows.Count);
            // Each date is offset from the start, so short months end on their last day.
            Assert.Equal(new DateTime(2024, 2, 29), _Schedule.Rows[1]["flp_date"]);
            Assert.Equal(new DateTime(2024, 3, 31), _Schedule.Rows[2]["flp_date"]);

            foreach (DataRow _Row in _Schedule.Rows)
            {
                Assert.True(Mortgage.InsertMortgage(3, _Mortgage.COAAutoID, -1, -1, (DateTime)_Row["flp_date"],
                    (decimal)_Row["flp_amount"], (decimal)_Row["flp_interest"], (decimal)_Row["flp_total"]));
            }
            // Instalments due by 31 March become paid.
            Assert.Equal(3, _Mortgage.UpdateMortgage(new DateTime(2024, 3, 31)));

            DataTable _Summary = _Mortgage.GetMortgageSummary(3);
            // Sumtype 0 holds the 9 unpaid rows, and sumtype 1 holds the 3 paid instalments.
            Assert.Equal(new[] { 0, 1 }, _Summary.Rows.Cast<DataRow>().Select(_R => (int)_R["sumtype"]));
            Assert.Equal(9, _Summary.Rows[0]["totalcount"]);
            Assert.Equal(3 * 1032.80m, _Summary.Rows[1]["total"]);
            // The first unpaid row is the fourth instalment, 30 April; the last paid one is 31
            // March.
            Assert.Equal(new DateTime(2024, 4, 30), _Mortgage.GetMortgageLastDate(3, Mortgage.MortgageDateType.FirstOutstanding)["flp_date"]);
            Assert.Equal(new DateTime(2024, 3, 31), _Mortgage.GetMortgageLastDate(3, Mortgage.MortgageDateType.LastPaid)["flp_date"]);
        }
    }
}
