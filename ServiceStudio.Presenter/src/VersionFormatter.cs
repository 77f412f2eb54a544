/*
 * Turns a decimal into a dotted version string made of base-1000 groups, most significant first,
 * returning an empty string on any exception.
 */
using System;
using System.Collections.Generic;

class VersionFormatter
{
    const string SEPARATOR = ".";

    public string FormatVersion(decimal value)
    {
        try
        {
            var segments = new List<int>();
            while(value > 0)
            {
                // E.g. 1002003 yields groups 3, 2, 1, reversed to "1.2.3"; zero or a negative
                // value yields no groups, and one group such as "5" gives a string that Version
                // rejects, so both return empty.
                segments.Add((int)(value % 1000m));
                value = Math.Floor(value / 1000m);
            }

            segments.Reverse();
            return new Version(string.Join(SEPARATOR, segments)).ToString();
        }
        catch(Exception)
        {
            return string.Empty;
        }
    }
}
