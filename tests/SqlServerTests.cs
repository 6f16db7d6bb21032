/*
 * Exercises the SQL Server connection behind Common.DBController. The first test checks that a
 * remote server is refused and that a new database is built from the schema with its
 * administrator. The second checks that Common's settings store round-trips strings and typed
 * values. The third runs report-style T-SQL (YEAR and MONTH, DATEPART, CONVERT, string +, TOP) and
 * checks the .NET types of the columns it returns, since later comparisons depend on them. Each
 * database lives in its own temporary folder, named by a new GUID.
 */
using System;
using System.Data;
using SeasonWorkshopCore.Database;
using Xunit;

namespace rental.Tests
{
    public class SqlServerTests
    {
        [Fact]
        public void OnlyThisMachineConnects()
        {
            // GUID format "N" gives 32 hex digits with no hyphens, so each run gets a new folder
            // name.
            string _Folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rental-tests", Guid.NewGuid().ToString("N"));
            // ThrowsAny accepts any exception type, so this checks only that a non-local server
            // address fails.
            Assert.ThrowsAny<Exception>(() => new DBController("192.0.2.10", "test", _Folder));
            using (DBController _DB = new DBController("(local)", "test", _Folder))
            {
                // A new database is made from the schema, with its administrator.
                Assert.Equal(1, _DB.ExecuteScalar<int>("select count(*) from [User] where usr_login = 'admin'"));
            }
        }

        [Fact]
        public void SettingsRoundTrip()
        {
            TestDb.Create();
            // A missing key returns the given default.
            Assert.Equal("x", Common.GetSetting("a", "x"));
            Assert.True(Common.SetSetting("a", "12"));
            // The stored string "12" is converted to the long 12 by the typed overload.
            Assert.Equal(12L, Common.GetSetting<long>("a", -1L));
            // Setting an existing key again must succeed and replace its value rather than add a
            // second one.
            Assert.True(Common.SetSetting("a", "13"));
            Assert.Equal("13", Common.GetSetting("a", ""));
            Assert.Equal(-1L, Common.GetSetting<long>("missing", -1L));
        }

        [Fact]
        public void ReportDialectRunsWithTypedColumns()
        {
            TestDb.Create();
            long _COA = TestDb.Insert("ChartOfAccount", new { coa_code = "4001", coa_name = "捐款", coa_othername = "Donation", coa_kind = 4 });
            // Worked case: the literal '2024/01/31' means midnight, so >= keeps the 15:00 row. The
            // half-open < '2024/02/29' drops the 29 February row. That leaves two months: January
            // at 100.5 and February at 20.
            TestDb.Insert("Donation", new { don_coa_auto_id = _COA, don_date = new DateTime(2024, 1, 31, 15, 0, 0), don_amount = 100.5m });
            TestDb.Insert("Donation", new { don_coa_auto_id = _COA, don_date = new DateTime(2024, 2, 1), don_amount = 20m });
            TestDb.Insert("Donation", new { don_coa_auto_id = _COA, don_date = new DateTime(2024, 2, 29), don_amount = 7m });

            // DonationMonthReport's query: YEAR/MONTH, date literals, a half-open range.
            DataTable _Month = Common.DBController.Fill(string.Format(@"select Donation.don_coa_auto_id
                                                , ChartOfAccount.coa_name, ChartOfAccount.coa_othername
                                                , Listings.lst_name as type_name
                                                , year(Donation.don_date) as date_year, month(Donation.don_date) as date_month
                                                , sum( Donation.don_amount ) as total
                                            from Donation
                                                 left join ChartOfAccount on ChartOfAccount._auto_id = Donation.don_coa_auto_id
                                                 left join Listings on Listings._auto_id = ChartOfAccount.coa_type_auto_id

                                                 where don_date >= '{0}' and don_date < '{1}'
                                                 

                                                 group by Donation.don_coa_auto_id
                                                 , ChartOfAccount.coa_name, ChartOfAccount.coa_othername
                                                 , Listings.lst_name
                                                 , year(Donation.don_date), month(Donation.don_date)
                                                ", "2024/01/31", "2024/02/29"));
            Assert.Equal(2, _Month.Rows.Count);
            Assert.Equal(typeof(int), _Month.Columns["date_month"].DataType);
            // Assert.Equal on an object compares types too, so these asserts need int and decimal
            // columns; a double total would not equal 100.5m.
            Assert.Equal(typeof(decimal), _Month.Columns["total"].DataType);
            Assert.Equal(100.5m, _Month.Select("date_month = 1")[0]["total"]);
            Assert.Equal(20m, _Month.Select("date_month = 2")[0]["total"]);

            // PivotYearReport's DATEPART, PivotInOutReport's CONVERT and string +, TOP n.
            DataTable _Other = Common.DBController.Fill(@"select top 1
                                        CONVERT(datetime, null) as inv_paydate
                                        , CONVERT(bigint, -1) as _auto_id
                                        , ChartOfAccount.coa_code + ' - ' + ChartOfAccount.coa_othername as exp_remark
                                        , datepart(year, Donation.don_date) as exp_year
                                        , datepart(month, Donation.don_date) as exp_month
                                        from Donation
                                        inner join ChartOfAccount on ChartOfAccount._auto_id = Donation.don_coa_auto_id
                                        where ChartOfAccount.coa_othername = 'DONATION'
                                        order by Donation.don_date desc");
            Assert.Equal(1, _Other.Rows.Count);
            // CONVERT keeps the column typed as DateTime even though its value is null.
            Assert.Equal(typeof(DateTime), _Other.Columns["inv_paydate"].DataType);
            // CONVERT to bigint comes back as a long, so it equals -1L.
            Assert.Equal(-1L, _Other.Rows[0]["_auto_id"]);
            Assert.Equal("4001 - Donation", _Other.Rows[0]["exp_remark"]);
            Assert.Equal(2024, _Other.Rows[0]["exp_year"]);
            Assert.Equal(2, _Other.Rows[0]["exp_month"]);
        }
    }
}
