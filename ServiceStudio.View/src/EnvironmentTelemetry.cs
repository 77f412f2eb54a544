/*
 * Defines flags for how an environment change was triggered, with All combining all three, and a
 * test of whether every bit of a flag is present.
 */
using System;
using ServiceStudio.Model;

namespace ServiceStudio.View
{
    [Flags]
    public enum EnvironmentChangeType
    {
        Auto = 1,
        Manual = 2,
        Search = 4,
        All = Auto | Manual | Search
    }

    public static class EnvironmentChangeTypeExtensions
    {
        /// <summary>
        /// Example: Manual.IsSetIn(All) is true because 2 &amp; 7 == 2. All.IsSetIn(Manual) is
        /// false because 7 &amp; 2 == 2, not 7.
        /// </summary>
        public static bool IsSetIn(this EnvironmentChangeType flag, EnvironmentChangeType value)
        {
            return (flag & value) == flag;
        }
    }
}
