/*
 * Shortens a string to at most maxLength characters; null or short enough strings come back
 * unchanged.
 */
namespace Evderio.ZALLELIO.Perfection.RGO.Desktop.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Обрезает строку до заданной длины
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            if (value == null || value.Length <= maxLength)
            {
                return value;
            }
            // Example: "abcdef" with maxLength 4 returns "abcd".
            return value.Substring(0, maxLength);
        }
    }
}
