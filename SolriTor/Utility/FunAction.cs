/*
 * Static helpers: a concurrent async loop, text chunking, a sortable date format, a network check,
 * file-name stripping, April-to-March year bounds and a preset date-range picker. The year and
 * range helpers read the clock on each call, so two calls across midnight or a month end can
 * disagree.
 */
using SolriTor.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SolriTor.Utility
{
    public static class FunAction
    {
        /// <summary>
        /// Starts body for every item at once rather than one after another and waits for all; the
        /// task faults if any call fails, and an empty source completes at once.
        /// </summary>
        public static Task ForEachAsync<T>(this IEnumerable<T> source, Func<T, Task> body)
        {
            return Task.WhenAll(from item in source select body(item));
        }
        /// <summary>
        /// Cuts the text into consecutive pieces of at most partLength characters, for wrapping
        /// long text onto rows.
        /// </summary>
        public static IEnumerable<string> SplitInParts(this string s, int partLength)
        {
            // Example: "abcdefg" with 3 gives "abc", "def", "g"; an empty string gives nothing. It
            // runs lazily, so a null s throws only when enumerated.
            for (var i = 0; i < s.Length; i += partLength)
                yield return s.Substring(i, Math.Min(partLength, s.Length - i));
        }
        /// <summary>
        /// Fixed-width, zero-padded 24-hour form, so stored strings sort in time order; fractional
        /// seconds and Kind are dropped.
        /// </summary>
        public static string ConvertDateToSqlite(DateTime result)
        {
            return result.ToString("yyyy-MM-dd HH:mm:ss");
        }
        /// <summary>
        /// Only full internet access counts; constrained or local-only access and any exception
        /// from the platform query give false.
        /// </summary>
        public static bool CheckInternet()
        {
            try
            {
                return Xamarin.Essentials.Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Parsed with the invariant culture, so the result does not depend on device settings.
        /// </summary>
        public static DateTime WorldStartDate
        {
            get
            {
                return DateTime.ParseExact("2010-04-01", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// In months 4 to 12 this gives April 1 of this year, in months 1 to 3 April 1 of last
        /// year, at midnight.
        /// </summary>
        public static DateTime YearStartDate
        {
            get
            {
                if (DateTime.Now.Month >= 4) //APril
                {
                    var year = DateTime.Now.Year;
                    return new DateTime(year, 4, 1);
                }
                else
                {
                    var year = DateTime.Now.Year - 1;
                    return new System.DateTime(year, 4, 1);
                }
            }
        }

        /// <summary>
        /// A time later on March 31 falls after this midnight value.
        /// </summary>
        public static DateTime YearEndDate
        {
            get
            {
                if (DateTime.Now.Month <= 3) //March
                {
                    var year = DateTime.Now.Year;
                    return new DateTime(year, 3, 31);
                }
                else
                {
                    var year = DateTime.Now.Year + 1;
                    return new DateTime(year, 3, 31);
                }
            }
        }

        /// <summary>
        /// Strips only backslash, slash, colon, star, question mark, double quote, angle brackets
        /// and bar; other characters pass through, and the result may be empty.
        /// </summary>
        public static string GetSafePath(string name)
        {
            var illegalInFileName = new System.Text.RegularExpressions.Regex("[\\\\/:*?\"<>|]");

            return illegalInFileName.Replace(name, "");
        }
        /// <summary>
        /// Sets both dates for preset index 0 to 7; any other index leaves them as passed in. Cases
        /// 2 and 3 keep the current time of day.
        /// </summary>
        public static void GetDateRange(int index, ref DateTime FromDate, ref DateTime ToDate)
        {
            switch (index)
            {
                case 0: // "Today":
                    ToDate = FromDate = DateTime.Today;
                    break;
                case 1: //"Yesterday":
                    ToDate = FromDate = DateTime.Today.AddDays(-1);
                    break;
                case 2: //"This Week":
                    // Days since Monday: on a Thursday (7 + 4 - 1) % 7 = 3, giving Monday to
                    // Sunday; on a Sunday it is 6, so the range ends today.
                    int diff = (7 + (DateTime.Now.DayOfWeek - DayOfWeek.Monday)) % 7;
                    int end = 6 - diff;
                    FromDate = DateTime.Now.AddDays(-1 * diff);
                    ToDate = DateTime.Now.AddDays(end);
                    break;
                case 3: //"This Month":
                    var daysInMonth = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                    // Example: on day 15 of a 30-day month this steps back 14 days to day 1 and
                    // forward 15 to day 30.
                    FromDate = DateTime.Now.AddDays(-1 * (DateTime.Now.Day - 1));
                    ToDate = DateTime.Now.AddDays(daysInMonth - (DateTime.Now.Day));
                    break;
                case 4: //"This Quarter":
                    var today = DateTime.Now;
                    // Calendar quarters: month 5 gives quarter 2, from April 1 to June 30.
                    int currentQuarter = (today.Month - 1) / 3 + 1;
                    FromDate = new DateTime(today.Year, (currentQuarter - 1) * 3 + 1, 1);
                    ToDate = FromDate.Date.AddMonths(3).AddDays(-1);
                    break;
                case 5: //"This Year":
                    // Same bounds as YearStartDate and YearEndDate.
                    FromDate = DateTime.Now.Month >= 4 ? new DateTime(DateTime.Now.Year, 4, 1) : new DateTime(DateTime.Now.Year - 1, 4, 1);
                    ToDate = DateTime.Now.Month <= 3 ? new DateTime(DateTime.Now.Year, 3, 31) : new DateTime(DateTime.Now.Year + 1, 3, 31);
                    break;
                case 6: //"Next Year":
                    // The financial year after the current one, April to March.
                    FromDate = DateTime.Now.Month >= 4 ? new DateTime(DateTime.Now.Year + 1, 4, 1) : new DateTime(DateTime.Now.Year, 4, 1);
                    ToDate = FromDate.AddYears(1).AddDays(-1);
                    break;
                case 7: //All
                    // MinValue sets no lower bound.
                    FromDate = DateTime.MinValue;
                    // Runs from the earliest record up to now.
                    ToDate = DateTime.Now;
                    break;
            }
        }
    }
}
