/*
 * Tests how FlatExpense rows are generated from FlatRules through RulesGenerateForm. The form is
 * driven three ways: directly through Start, through Program.AutoGenerate, and by pressing its
 * buttons. CreateDb builds a fresh database and sets the shared static _Account, which NewRule
 * writes into each rule, so CreateDb must run before any NewRule. Dates reads back one rule's
 * expense dates as MM/dd strings in date order, and the tests compare them with expected
 * schedules. The tests cover the once-a-day automatic run, month-end due days, intervals, repeat
 * limits, disabled rules and flats, running twice, and self-closing.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using rental.General;
using Xunit;

namespace rental.Tests
{
    public class RulesGenerateTests
    {
        /// <summary>
        /// Set by CreateDb and overwritten on each call, so it always names the account in the
        /// current test's database.
        /// </summary>
        private static long _Account;

        /// <summary>
        /// pEnabled 0 makes a flat whose rules produce nothing, as
        /// IntervalRepeatPauseAndDisabledFlat checks.
        /// </summary>
        private static long NewFlat(string pCode, int pEnabled = 1)
        {
            return TestDb.Insert("Flat", new { flat_code = pCode, flat_enabled = pEnabled });
        }

        /// <summary>
        /// pDay is the due day of the month, and -1 asks for the month's last day. With pRepeat
        /// left at 0, the rule keeps producing dates across the whole range; the quarterly rule
        /// gets four in a year.
        /// </summary>
        private static long NewRule(long pFlat, string pName, int pDay, int pInterval = 1, int pRepeat = 0, int pEnabled = 1)
        {
            // The fixed amount 100.5 is what the expense row is later expected to carry.
            return TestDb.Insert("FlatRules", new { flr_flat_auto_id = pFlat, flr_acc_auto_id = _Account, flr_index = 0, flr_name = pName,
                flr_amount = 100.5m, flr_day = pDay, flr_interval = pInterval, flr_repeat = pRepeat, flr_enabled = pEnabled });
        }

        /// <summary>
        /// Returns the group id so a test can check the group copied onto each expense.
        /// </summary>
        private static long CreateDb()
        {
            TestDb.Create();
            long _Group = TestDb.Insert("AccountGroup", new { grp_name = "管理費", grp_code = "M" });
            // -1L is a long, so TestDb.Insert binds it as Int64.
            _Account = TestDb.Insert("Account", new { acc_name = "管理費", acc_grp_auto_id = _Group, acc_coa_auto_id = -1L });
            return _Group;
        }

        private static string[] Dates(long pRule)
        {
            // MM/dd drops the year, so a caller comparing dates must keep one rule's expenses
            // within a single year.
            return Common.DBController.Fill("select exp_date from FlatExpense where exp_flr_auto_id = " + pRule + " order by exp_date")
                .Rows.Cast<DataRow>().Select(_R => Convert.ToDateTime(_R[0]).ToString("MM/dd")).ToArray();
        }

        private static void Generate(DateTime pFrom, DateTime pTo)
        {
            // The form is disposed by the using block, so no window stays open after generation.
            using (RulesGenerateForm _Form = new RulesGenerateForm()) _Form.Start(pFrom, pTo);
        }

        [Fact]
        public void AutoGenerateRunsOncePerDayForAdministrators()
        {
            CreateDb();
            TestDb.LoginAdmin();
            DateTime _Today = Common.DBController.GetSystemDateTime().Date;
            long _Flat = NewFlat("A1");
            // The due day is today's day, so the first automatic run has something to produce.
            long _First = NewRule(_Flat, "管理費", _Today.Day);
            using (RulesGenerateForm _Form = new RulesGenerateForm())
            {
                Program.AutoGenerate(_Form);
                Assert.True(_Form.Visible);
            }
            Assert.Single(Dates(_First));
            // The first run of the day shows the form and records today as generate_date in
            // yyyy/MM/dd.
            Assert.Equal(_Today.ToString("yyyy/MM/dd"), Common.GetSetting("generate_date", ""));

            // A rule added later that day waits for the next day's login.
            long _Second = NewRule(_Flat, "水費", _Today.Day);
            using (RulesGenerateForm _Form = new RulesGenerateForm())
            {
                // generate_date already equals today, so this call neither shows the form nor
                // generates anything.
                Program.AutoGenerate(_Form);
                Assert.False(_Form.Visible);
            }
            Assert.Empty(Dates(_Second));

            // Rewinding generate_date to yesterday lets the next call run again. _First still has
            // one date, so the rerun does not duplicate its existing expense.
            Common.SetSetting("generate_date", _Today.AddDays(-1).ToString("yyyy/MM/dd"));
            using (RulesGenerateForm _Form = new RulesGenerateForm()) Program.AutoGenerate(_Form);
            Assert.Single(Dates(_Second));
            Assert.Single(Dates(_First));
        }

        [Fact]
        public void DueDayFallsOnTheMonthsLastDay()
        {
            CreateDb();
            long _Flat = NewFlat("A1");
            long _Last = NewRule(_Flat, "月尾", -1);
            long _Thirty = NewRule(_Flat, "三十日", 30);
            // This rule sits on its own flat. The delete before the 2024 run clears its 2023
            // dates, which would otherwise precede 02/29.
            long _LeapLast = NewRule(NewFlat("A2"), "閏年", 31);
            Generate(new DateTime(2023, 1, 1), new DateTime(2023, 4, 30));
            Assert.Equal(new[] { "01/31", "02/28", "03/31", "04/30" }, Dates(_Last));
            // Day 30 in February 2023 falls on 02/28, because that month has 28 days.
            Assert.Equal(new[] { "01/30", "02/28", "03/30", "04/30" }, Dates(_Thirty));
            Common.DBController.ExecuteQuery("delete from FlatExpense");
            Generate(new DateTime(2024, 2, 1), new DateTime(2024, 2, 29));
            // 2024 is a leap year, so day 31 in February lands on 02/29.
            Assert.Equal(new[] { "02/29" }, Dates(_LeapLast));
        }

        [Fact]
        public void IntervalRepeatPauseAndDisabledFlat()
        {
            long _Group = CreateDb();
            long _Flat = NewFlat("A1");
            long _Quarterly = NewRule(_Flat, "季費", 15, pInterval: 3);
            // pRepeat 2 stops after 01/01 and 02/01, although the range covers twelve months.
            long _Twice = NewRule(_Flat, "按金", 1, pRepeat: 2);
            long _Paused = NewRule(_Flat, "暫停", 1, pEnabled: 0);
            long _Disabled = NewRule(NewFlat("B1", 0), "停租", 1);
            Generate(new DateTime(2023, 1, 1), new DateTime(2023, 12, 31));
            Assert.Equal(new[] { "01/15", "04/15", "07/15", "10/15" }, Dates(_Quarterly));
            Assert.Equal(new[] { "01/01", "02/01" }, Dates(_Twice));
            Assert.Empty(Dates(_Paused));
            Assert.Empty(Dates(_Disabled));

            // The first quarterly expense shows what is copied from the rule and account. These
            // are the flat, the account and its group, the Normal type, an invoice id of -1, the
            // amount, and the rule name as remark.
            DataRow _Row = Common.DBController.Fill("select * from FlatExpense where exp_flr_auto_id = " + _Quarterly).Rows[0];
            Assert.Equal(_Flat, _Row["exp_flat_auto_id"]);
            Assert.Equal(_Account, _Row["exp_acc_auto_id"]);
            Assert.Equal(_Group, _Row["exp_grp_auto_id"]);
            Assert.Equal((long)ExpenseType.Normal, Convert.ToInt64(_Row["exp_type"]));
            Assert.Equal(-1L, _Row["exp_inv_auto_id"]);
            Assert.Equal(100.5m, _Row["exp_amount"]);
            Assert.Equal("季費", _Row["exp_remark"]);
        }

        [Fact]
        public void GenerateAgainAddsNothing()
        {
            CreateDb();
            long _Rule = NewRule(NewFlat("A1"), "管理費", 10);
            using (RulesGenerateForm _Form = new RulesGenerateForm())
            {
                _Form.Show();
                Ui.Find<DateTimePicker>(_Form, "aFrom").Value = new DateTime(2023, 3, 1);
                Ui.Find<DateTimePicker>(_Form, "aTo").Value = new DateTime(2023, 3, 31);
                // The second press must add nothing, because the 03/10 expense already exists; the
                // list stays empty and the rule keeps one date.
                Ui.Click(_Form, "生成");
                Ui.Click(_Form, "生成");
                Assert.Empty(Ui.Find<memdb.controls.grid>(_Form, "aList").GetDataView());
            }
            Assert.Equal(new[] { "03/10" }, Dates(_Rule));
        }

        [Fact]
        public void CloseIfNoRecordClosesWhenNothingIsDue()
        {
            CreateDb();
            NewRule(NewFlat("A1"), "管理費", 10);
            // CloseIfNoRecord is set before Start. The range 11 to 20 March excludes due day 10,
            // so nothing is due.
            using (RulesGenerateForm _Form = new RulesGenerateForm { CloseIfNoRecord = true })
            {
                _Form.Start(new DateTime(2023, 3, 11), new DateTime(2023, 3, 20));
                _Form.Show();
                // The close takes effect only while messages are pumped. The loop waits up to 50 ×
                // 20 ms, about one second, and stops early once the form is disposed.
                for (int i = 0; i < 50 && !_Form.IsDisposed; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.True(_Form.IsDisposed);
            }
        }
    }
}
