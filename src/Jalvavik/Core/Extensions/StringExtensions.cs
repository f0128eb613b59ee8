using System.Diagnostics.CodeAnalysis;

namespace Jalvavik.Core.Extensions
{
    internal static class StringExtensions
    {
        /// <summary>
        /// True when the string is not null, empty or white space.
        /// </summary>
        public static bool IsValidStr([NotNullWhen(true)] this string? value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Ignores case, as LIKE does in the database's default collation.
        /// </summary>
        public static bool StrContains(this string value, string part)
        {
            return value.Contains(part, StringComparison.OrdinalIgnoreCase);
        }
    }
}
