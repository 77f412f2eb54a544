/*
 * String and list helpers used when emitting C# source: casing and dot splitting of names, joining
 * with a separator, turning bool and int values into C# literals, and inserting into a list next
 * to an existing element.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace CodeGeneration {
    public static class Extensions {

        public static string ToFieldCase(this string s) {
            return StringUtils.DecapitalizeFirstWord(s);
        }

        /// <summary>
        /// 'A.B.C' gives 'C'; with no dot, LastIndexOf returns -1 and the whole string comes back.
        /// </summary>
        public static string AfterLastDot(this string s) {
            return s.Substring(s.LastIndexOf(".") + 1);
        }

        /// <summary>
        /// A null start yields value alone, so a chain can begin from null: Append on null with "a"
        /// gives "a", and then appending "b" with ", " gives "a, b".
        /// </summary>
        public static string Append(this string s, string value, string separator) {
            if (s == null)
                return value;
            else
                return s + separator + value;
        }

        public static string ToSourceCode(this bool b) {
            return b ? "true" : "false";
        }

        /// <summary>
        /// A null int? is written as the literal null.
        /// </summary>
        public static string ToSourceCode(this int? i)
        {
            if (i == null)
                return "null";
            else
                return i.ToString();
        }

        public static string ToSourceCode(this int i)
        {
            return i.ToString();
        }

        /// <summary>
        /// If existingElement is absent, IndexOf gives -1 and the new element goes to index 0.
        /// </summary>
        public static void InsertAfter<Type>(this List<Type> list, Type newElement, Type existingElement)
        {
            var existingPosition = list.IndexOf(existingElement);
            list.Insert(existingPosition + 1, newElement);
        }

        public static void InsertBefore<Type>(this List<Type> list, Type newElement, Type existingElement)
        {
            var existingPosition = list.IndexOf(existingElement);
            // The insert index is the existing index, floored at 0. Example: existing at
            // 3 puts the new element at 3, directly before it.
            list.Insert(Math.Max(0, existingPosition), newElement);
        }
    }


}
