/*
 * CSS size unit suffixes as constants, and a table from each suffix to a readable name.
 */
using System.Collections.Generic;

namespace BridaNia.RuntimeCommon {
    public static class CssSizeUnits {
        public const string
            SizeUnitPx = "px",
            SizeUnitMm = "mm",
            SizeUnitCm = "cm",
            SizeUnitIn = "in",
            SizeUnitPt = "pt",
            SizeUnitPc = "pc",
            SizeUnitEm = "em",
            SizeUnitEx = "ex",
            SizeUnitCol = "col",
            SizeUnitChr = "char",
            Percentage = "%";

        /// <summary>
        /// Has one entry per constant above, keyed by the suffix, so
        /// SizesDisplayName[CssSizeUnits.SizeUnitPt] gives points; an unlisted suffix such as vh
        /// makes the indexer throw KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, string> SizesDisplayName = new Dictionary<string, string>() {
            { SizeUnitPx, "pixels" },
            { SizeUnitMm, "millimeters" },
            { SizeUnitCm, "centimeters" },
            { SizeUnitIn, "inches" },
            { SizeUnitPt, "points" },
            { SizeUnitPc, "picas" },
            { SizeUnitEm, "ems" },
            { SizeUnitEx, "x-height" },
            { SizeUnitCol, "columns" },
            { SizeUnitChr, "chars" },
            { Percentage, "percentage" }
        };
    }
}
