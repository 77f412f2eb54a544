using System;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Flags that combine; Strict, value 0, allows nothing, and AllowWarnings plus
    /// AllowImplicitCasts gives 3.
    /// </summary>
    [Flags]
    public enum TypeCompatibility
    {
        Strict = 0,
        AllowWarnings = 1,
        AllowImplicitCasts = 1 << 1,
        AllowSubtypingConversions = 1 << 2,
        AllowImplicitCastsInSubtypingConversions = 1 << 3,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use (free bits).
        AllowAnonAndNamedRecordConversions = 1 << 4,
        AllowBasicTypeToIdentifierConversion = 1 << 5,
    }
}
