/*
 * Normalizes typed text so answers can be compared leniently. Process applies, in a fixed order,
 * upper-casing, whitespace collapsing, punctuation removal and accent stripping, each switched by
 * its own flag.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Teldavia
{
    public static class InputStringPreProcessor
    {
        /// <summary>
        /// Spacing collapses before punctuation is dropped, so "a , b" ends as "A  B" with two
        /// spaces. With every flag on, "  olá,  mundo! " becomes "OLÁ, MUNDO!", then "OLÁ MUNDO",
        /// then "OLA MUNDO".
        /// </summary>
        public static string Process(this string str, bool caseInsensivite, bool skipExtraSpacing, bool skipPonctuation, bool removeAccentuation)
        {
            str = caseInsensivite ? RemoveSensitiveCase(str) : str;
            str = skipExtraSpacing ? RemoveExtraSpacing(str) : str;
            str = skipPonctuation ? RemovePontuaction(str) : str;
            str = removeAccentuation ? RemoveAccentuation(str) : str;

            return str;
        }

        static string RemoveSensitiveCase(this string str)
        {
            return str.ToUpper();
        }

        static string RemoveExtraSpacing(this string str)
        {
            str = str.Trim();
            return Regex.Replace(str, @"\s+", " ");
        }

        static string RemovePontuaction(this string str)
        {
            StringBuilder stringBuilder = new StringBuilder();

            foreach (char c in str)
                if (!Char.IsPunctuation(c))
                    stringBuilder.Append(c);

            return stringBuilder.ToString();
        }

        static string RemoveAccentuation(this string str)
        {//https://stackoverflow.com/questions/249087/how-do-i-remove-diacritics-accents-from-a-string-in-net

            // FormD splits accented letters into a base letter plus combining marks, which the
            // loop drops; FormC then recomposes what remains.
            string str2 = str.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder();

            foreach (char c in str2)
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }
    }
}
