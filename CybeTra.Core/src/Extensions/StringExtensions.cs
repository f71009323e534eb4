/*
 * String helpers for comparing a site Id against the user's current site, stripping whitespace,
 * shortening text and parsing integers without throwing. Null, empty or whitespace-only input
 * returns null from the three text helpers.
 */
using CybeTra.Core.Managers.Interfaces;

namespace CybeTra.Core.Extensions
{
    public static class StringExtensions
    {
        public static bool HasSiteChanged(this string currentSiteId, IUserDataManager userDataManager)
        {
            if (userDataManager == null)
            {
                return false;
            }

            // With no current Id, a change is reported only if the user data manager now has a
            // site. If both are null, the result is false.
            if (currentSiteId == null && userDataManager.Site != null)
            {
                return true;
            }

            if (currentSiteId != null)
            {
                // A non-null Id compared against a null site counts as a change.
                return currentSiteId != userDataManager.Site?.Id;
            }

            return false;
        }

        public static string RemoveWhiteSpaces(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            // Removes every whitespace run, including tabs and line breaks, so "a b\tc" becomes
            // "abc".
            return System.Text.RegularExpressions.Regex.Replace(text, @"\s+", string.Empty);
        }

        public static string Truncate(this string text, int maxCharacters)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }

            // The ellipsis is added after the cut, so "abcdef" with 3 gives "abc...", which is
            // three characters longer than maxCharacters. A negative maxCharacters makes Substring
            // throw.
            return text.Length <= maxCharacters ? text : text.Substring(0, maxCharacters) + "...";
        }

        public static int? ToSafeInt(this string integerAsText)
        {
            if (string.IsNullOrWhiteSpace(integerAsText))
            {
                return null;
            }

            // TryParse fails on overflow and on non-numeric text, so "3000000000" and "12a" both
            // return null.
            if (int.TryParse(integerAsText, out int result))
            {
                return result;
            }

            return null;
        }

    }
}
