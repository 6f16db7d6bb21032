/*
 * Caches one type's events, ordered by start date, in a shared static table and view, then answers
 * date lookups by filtering that view on remark text and an optional day range. InitDataTable must
 * run before GetEventDate, which reuses the view and leaves its filter set for later readers.
 * KeyValue pairs an id with a caption for display.
 */
using System;
using System.Data;
using System.Globalization;

namespace rental
{
	public static class Event
	{
		static DataTable _EventDataTable = null;
		static DataView _EventDataView = null;
		/// <summary>
		/// Replaces the cache on every call, so later lookups see only events whose
		/// eve_type_auto_id equals the argument.
		/// </summary>
		public static void InitDataTable(Int64 pFlatAutoID)
		{
			string strSql = string.Format(@"select * from Event 
                                        where eve_type_auto_id = {0} 
                                        order by eve_startdate
                                        ", Common.ReplaceSqlQuote(pFlatAutoID));
			_EventDataTable = Common.DBController.Fill(strSql);
			_EventDataView = new DataView(_EventDataTable);
			_EventDataView.Sort = "eve_startdate";
		}
		
		/// <summary>
		/// Returns the earliest matching start date, or the latest when pUseLastDate is set. It
		/// returns null when nothing matches or that row's date is null. The end date is made
		/// inclusive by AddDays(1) and a strict less-than.
		/// </summary>
		public static DateTime? GetEventDate(DateTime? pStartDate, DateTime? pEndDate, string pEventName, bool pUseLastDate)
		{

			DateTime? _Result = null;

			string RowFilters = string.Format("eve_remark like '%{0}%'", Common.ReplaceSqlQuote(pEventName));
			if (pStartDate != null)
			{
				RowFilters += string.Format(" and eve_startdate >= '{0}' ", pStartDate.Value.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
			}
			if (pEndDate != null)
			{
				RowFilters += string.Format(" and eve_startdate < '{0}' ", pEndDate.Value.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture));
			}
			_EventDataView.RowFilter = RowFilters;

			if (_EventDataView.Count > 0)
			{
				if (pUseLastDate)
				{
					if (!_EventDataView[_EventDataView.Count - 1].Row.IsNull("eve_startdate"))
					{
						_Result = Convert.ToDateTime(_EventDataView[_EventDataView.Count - 1]["eve_startdate"]);
					}
				}
				else
				{
					if (!_EventDataView[0].Row.IsNull("eve_startdate"))
					{
						_Result = Convert.ToDateTime(_EventDataView[0]["eve_startdate"]);
					}
				}
			}

			return _Result;
		}
	}
	
	public class KeyValue
	{
		public long AutoID = -1;
		public string Caption = "";
		/// <summary>
		/// Code that shows the object through ToString, such as list controls, displays the
		/// caption.
		/// </summary>
		public override string ToString()
		{
			return this.Caption;
		}
	}
}
