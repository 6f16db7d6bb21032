/*
 * Checks Helper's add and lookup methods against a fresh test database. Each test calls
 * TestDb.Create, then compares Helper's return values with rows read back through
 * Common.DBController. Within a test the calls build on each other, so each later add is checked
 * against what the earlier ones left.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using rental.Master.DB;
using Xunit;

namespace rental.Tests
{
    public class HelperTests
    {
        [Fact]
        public void ListingsAndLocationAreasAreFoundBeforeAdded()
        {
            TestDb.Create();
            // The area names its listing by caption, so it links to the listing added just before,
            // as the next assertion reads back through loc_area_auto_id.
            long _Listing = Helper.AddListing("新界", "NT", 0, (int)ListingType.CustomerLocationArea);
            long _Area = Helper.AddLocationArea("沙田", "新界");
            Assert.Equal(_Listing, Common.DBController.ExecuteScalar<long>("select loc_area_auto_id from LocationArea where _auto_id = " + _Area));
            // Adding an existing area returns its id instead of a new row. A new name under the
            // same listing gets a new id, and the listing itself is not added again, so the count
            // stays 1.
            Assert.Equal(_Area, Helper.AddLocationArea("沙田", "新界"));
            Assert.NotEqual(_Area, Helper.AddLocationArea("大埔", "新界"));
            Assert.Equal(1, Common.DBController.ExecuteScalar<int>(string.Format("select count(*) from Listings where lst_type = {0}", (int)ListingType.CustomerLocationArea)));
            // Empty names give -1 rather than an id.
            Assert.Equal(-1, Helper.AddLocationArea("", ""));
        }

        [Fact]
        public void AddCustomerJoinsNamedMemberships()
        {
            TestDb.Create();
            TestDb.LoginAdmin();
            // A new database holds both memberships.
            long _Friend = Common.DBController.ExecuteScalar<long>("select _auto_id from Membership where mem_caption = '泰山之友'");

            // The code is found again in lower case. The membership code "F-12" is saved without
            // its hyphen and joins the 泰山之友 membership, while the empty fourth argument adds no
            // row, as Assert.Single shows.
            long _Customer = Helper.AddCustomer("CH0001", "陳大文", "F-12", "", pGender: 1, pDOB: new DateTime(1980, 5, 6));
            Assert.Equal(_Customer, Helper.GetCustomerAutoIDByCode("ch0001"));
            DataTable _Rows = Common.DBController.Fill("select * from CustomerMembership");
            Assert.Equal(_Friend, Assert.Single(_Rows.Rows.Cast<DataRow>())["cme_mem_auto_id"]);
            Assert.Equal("F12", _Rows.Rows[0]["cme_code"]);
            DataTable _Saved = Common.DBController.Fill("select cus_othername, cus_dob from Customer");
            Assert.Equal("陳大文", _Saved.Rows[0]["cus_othername"]);
            Assert.Equal(new DateTime(1980, 5, 6), _Saved.Rows[0]["cus_dob"]);
        }

        [Fact]
        public void ResetCustomerNoFollowsTheHighestCode()
        {
            TestDb.Create();
            Helper.ResetCustomerNo();
            Assert.Equal("1", Common.GetSetting("customer_nextnumber", ""));

            TestDb.Insert("Customer", new { cus_code = "CH0012" });
            TestDb.Insert("Customer", new { cus_code = "CH0005" });
            TestDb.Insert("Customer", new { cus_code = "ZZ0099" });
            Helper.ResetCustomerNo();
            // Worked: the highest CH code is CH0012, so the next number is 13; ZZ0099 does not
            // raise it to 100.
            Assert.Equal("13", Common.GetSetting("customer_nextnumber", ""));
        }

        [Fact]
        public void EventsAreReplacedAndCopied()
        {
            TestDb.Create();
            DateTime _Old = new DateTime(2024, 3, 1), _New = new DateTime(2024, 4, 1);
            long _Event = Helper.AddEvent(5, EventType.Flat, _Old.AddHours(10), "租約到期", Color.Red, Color.White);
            Helper.AddEvent(5, EventType.Car, _Old, "租約到期", Color.Red, Color.White);
            // Passing true and _Old replaces that day's flat event, though it was set at 10:00,
            // with a new row. Only two rows remain, and the car event, added second, now sorts
            // first; the car event on _Old is kept.
            Helper.AddEvent(5, EventType.Flat, _New, "租約到期", Color.Red, Color.White, true, _Old);

            DataTable _Events = Common.DBController.Fill("select * from Event order by _auto_id");
            Assert.Equal(new[] { (int)EventType.Car, (int)EventType.Flat }, _Events.Rows.Cast<DataRow>().Select(_R => (int)_R["eve_type"]));
            Assert.Equal(_New, _Events.Rows[1]["eve_startdate"]);

            // CopyEvent makes a new row for type id 9 that keeps the date and colours, with
            // colours stored as ARGB integers.
            long _Copy = Helper.CopyEvent(Convert.ToInt64(_Events.Rows[1]["_auto_id"]), 9);
            DataRow _Copied = Common.DBController.Fill("select * from Event where _auto_id = " + _Copy).Rows[0];
            Assert.Equal(9L, _Copied["eve_type_auto_id"]);
            Assert.Equal(_New, _Copied["eve_startdate"]);
            Assert.Equal(Color.Red.ToArgb(), _Copied["eve_forecolor"]);
        }
    }
}
