/*
 * Adds List and String helpers with splice-style and begin/end-index substring behaviour, built on
 * GetRange, RemoveRange, InsertRange and Substring.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Framework.Merge.LCS.Implementations
{
    static class CompatibilityExtensions
    {
        // JAVA LIST METHODS
        public static List<T> Splice<T>(this List<T> input, int start, int count, params T[] objects)
        {
            List<T> result = input.GetRange(start, count);
            input.RemoveRange(start, count);
            input.InsertRange(start, objects);

            return result;
        }

        // JAVA STRING METHODS
        public static String JavaSubstring(this String s, int begin, int end)
        {
            // Turns the end index into a length: begin 2 and end 5 take three characters, at
            // indices 2 to 4.
            return s.Substring(begin, end - begin);
        }
    }
}
