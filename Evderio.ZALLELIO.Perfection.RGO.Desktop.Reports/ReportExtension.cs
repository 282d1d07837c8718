/*
 * Formats dates as two-digit day, two-digit month and four-digit year separated by dots; a
 * nullable date with no value gives null.
 */
using System;
namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Reports
{
    public static class ReportExtension
    {
        public static string ToRusDateStringFormat(this DateTime? date)
        {
            if (!date.HasValue)
            {
                return null;
            }
            return ToRusDateStringFormat(date.Value);
        }

        public static string ToRusDateStringFormat(this DateTime date)
        {
            return date.ToString("dd.MM.yyyy");
        }
    }
}
