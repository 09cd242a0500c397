using System;

namespace lorvaVex.Facade.UI.Web.SS.Framework.Util
{
    /// <summary>
    /// Bounds of a date's month and year: the first day at 00:00, the last day at its last tick, so
    /// that "date &gt;= first &amp;&amp; date &lt;= last" keeps the whole last day.
    /// </summary>
    public static class DateTimeExtensions
    {
        public static DateTime FirstDayOfMonth(this DateTime value)
        {
            return new DateTime(value.Year, value.Month, 1);
        }

        public static DateTime LastDayOfMonth(this DateTime value)
        {
            return value.FirstDayOfMonth().AddMonths(1).AddTicks(-1);
        }

        public static DateTime FirstDayOfYear(this DateTime value)
        {
            return new DateTime(value.Year, 1, 1);
        }

        public static DateTime LastDayOfYear(this DateTime value)
        {
            return value.FirstDayOfYear().AddYears(1).AddTicks(-1);
        }
    }
}
