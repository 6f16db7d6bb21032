/*
 * Checks Event.GetEventDate over the events InitDataTable loads for type id 7. It returns the
 * earliest date, or with true the latest, among events whose remark matches the text and whose
 * date lies within the bounds. Null bounds mean no limit, and the result is null when nothing
 * matches.
 */
using System;
using Xunit;

namespace rental.Tests
{
    public class EventTests
    {
        [Fact]
        public void GetEventDatePicksFirstOrLastMatchInRange()
        {
            TestDb.Create();
            foreach (var _Date in new[] { new DateTime(2024, 1, 5), new DateTime(2024, 3, 20), new DateTime(2024, 2, 10), new DateTime(2024, 6, 1) })
                TestDb.Insert("Event", new { eve_type_auto_id = 7L, eve_startdate = _Date, eve_remark = "租約到期" });
            TestDb.Insert("Event", new { eve_type_auto_id = 7L, eve_startdate = new DateTime(2024, 2, 1), eve_remark = "差餉" });
            // Type 8 has the earliest 租約 event, so the 5 Jan result with no bounds shows that
            // other types are left out.
            TestDb.Insert("Event", new { eve_type_auto_id = 8L, eve_startdate = new DateTime(2024, 1, 1), eve_remark = "租約到期" });

            Event.InitDataTable(7);
            DateTime _From = new DateTime(2024, 2, 1), _To = new DateTime(2024, 3, 20);
            Assert.Equal(new DateTime(2024, 2, 10), Event.GetEventDate(_From, _To, "租約", false));
            // The end date is inclusive.
            Assert.Equal(new DateTime(2024, 3, 20), Event.GetEventDate(_From, _To, "租約", true));
            Assert.Equal(new DateTime(2024, 1, 5), Event.GetEventDate(null, null, "租約", false));
            Assert.Equal(new DateTime(2024, 6, 1), Event.GetEventDate(null, null, "租約", true));
            Assert.Null(Event.GetEventDate(new DateTime(2024, 4, 1), new DateTime(2024, 5, 1), "租約", false));
        }
    }
}
