/*
 * Changes the last word of an element name between English singular and plural and keeps the rest
 * of the name. Inflect finds that word, hands it to ToPluralWord or ToSingularWord, and copies the
 * case of its first letter onto the result. The word functions check uncountables and the
 * irregular table before any suffix rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    /// <summary>
    /// English plural and singular forms of element names ("Customer" to "Customers", "Categories" to "Category"),
    /// used for the default names and labels of scaffolded elements. Only the last word of a name changes, and it
    /// keeps the case of its first letter.
    /// </summary>
    public static class Pluralizer
    {
        /// <summary>
        /// Lowercase singular-to-plural pairs. The comparer makes key lookups case-insensitive, and
        /// ToSingularWord searches the plural side by value.
        /// </summary>
        private static readonly Dictionary<string, string> IrregularPlurals = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
            { "person", "people" }, { "man", "men" }, { "woman", "women" }, { "child", "children" },
            { "foot", "feet" }, { "tooth", "teeth" }, { "mouse", "mice" }, { "goose", "geese" }
        };

        /// <summary>
        /// Words returned unchanged in both directions, in any letter case.
        /// </summary>
        private static readonly HashSet<string> Uncountables = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "data", "information", "equipment", "news", "series", "species", "sheep", "fish", "money", "metadata"
        };

        public static string ToPlural(this string name)
        {
            return Inflect(name, ToPluralWord);
        }

        public static string ToSingular(this string name)
        {
            return Inflect(name, ToSingularWord);
        }

        private static string Inflect(string name, Func<string, string> inflectWord)
        {
            // Null and empty names come back as given.
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            // The last word starts after the last space or underscore, or at the last lower-to-upper case change.
            int start = name.Length - 1;
            // Example: "OrderCategory" stops at "C" after "r", so the word is "Category" and the
            // result is "OrderCategories". "order_item" stops after the underscore. A name with no
            // break is one word.
            while (start > 0 && !(char.IsUpper(name[start]) && char.IsLower(name[start - 1])) && name[start - 1] != ' ' && name[start - 1] != '_')
            {
                start--;
            }
            string word = name.Substring(start);
            string inflected = inflectWord(word);
            // The word functions may return a lowercase table entry, so "Person" gives "people"
            // and then "People".
            if (inflected.Length > 0 && char.IsUpper(word[0]))
            {
                inflected = char.ToUpperInvariant(inflected[0]) + inflected.Substring(1);
            }
            return name.Substring(0, start) + inflected;
        }

        private static string ToPluralWord(string word)
        {
            string lower = word.ToLowerInvariant();
            // A word already in an irregular plural form, like "people", is kept.
            if (Uncountables.Contains(lower) || IrregularPlurals.ContainsValue(lower))
            {
                return word;
            }
            if (IrregularPlurals.TryGetValue(lower, out string plural))
            {
                return plural;
            }
            // A y after a consonant becomes ies ("City" to "Cities"). After a vowel it takes a
            // plain s ("Key" to "Keys").
            if (lower.Length > 1 && lower.EndsWith("y") && !"aeiou".Contains(lower[lower.Length - 2]))
            {
                return word.Substring(0, word.Length - 1) + "ies";
            }
            if (new[] { "s", "x", "z", "ch", "sh" }.Any(lower.EndsWith))
            {
                return word + "es";
            }
            return word + "s";
        }

        private static string ToSingularWord(string word)
        {
            string lower = word.ToLowerInvariant();
            // An irregular singular is kept. An irregular plural maps back to its table key, so
            // "Children" gives "child" and then "Child".
            if (Uncountables.Contains(lower) || IrregularPlurals.ContainsKey(lower))
            {
                return word;
            }
            var irregular = IrregularPlurals.FirstOrDefault(pair => pair.Value.Equals(lower, StringComparison.OrdinalIgnoreCase));
            if (irregular.Key != null)
            {
                return irregular.Key;
            }
            if (lower.EndsWith("ies") && lower.Length > 3)
            {
                return word.Substring(0, word.Length - 3) + "y";
            }
            // These endings lose es ("Boxes" to "Box", "Classes" to "Class"). Other words lose a
            // final s unless they end in ss, us or is, so "Status" and "Analysis" stay.
            if (new[] { "sses", "xes", "zes", "ches", "shes" }.Any(lower.EndsWith))
            {
                return word.Substring(0, word.Length - 2);
            }
            if (lower.EndsWith("s") && !lower.EndsWith("ss") && !lower.EndsWith("us") && !lower.EndsWith("is"))
            {
                return word.Substring(0, word.Length - 1);
            }
            return word;
        }
    }
}
