using System.Collections.Generic;

namespace BridaNia.Model.Implementation {
    /// <summary>
    /// Possible Size unit in CSS
    /// </summary>
    public static class CssSizeUnits {
        /// <summary>
        /// Size unit in Pixel
        /// </summary>
        public const string SizeUnitPx = "px";
        /// <summary>
        /// Size unit in Millimeter
        /// </summary>
        public const string SizeUnitMm = "mm";
        /// <summary>
        /// Size unit in Centimeter
        /// </summary>
        public const string SizeUnitCm = "cm";
        /// <summary>
        /// Size unit in Inch
        /// </summary>
        public const string SizeUnitIn = "in";
        /// <summary>
        /// Size unit in Point
        /// </summary>
        public const string SizeUnitPt = "pt";
        /// <summary>
        /// Size unit in Pica
        /// </summary>
        public const string SizeUnitPc = "pc";
        /// <summary>
        /// Font Sizing in em
        /// </summary>
        public const string SizeUnitEm = "em";
        /// <summary>Size height of an lowercase ‘x’ in rendered text.
        /// </summary>
        public const string SizeUnitEx = "ex";
        /// <summary>
        /// Width of the size of text row
        /// </summary>
        public const string SizeUnitCol = "col";
        /// <summary>
        /// Width of the size of text character
        /// </summary>
        public const string SizeUnitChr = "char";
        /// <summary>
        /// Dimension in Percentage
        /// </summary>
        public const string Percentage = "%";
        /// <summary>
        /// For all the avaiable size values it will have an pair (value, displayName). 
        /// E.g ["px", "Pixel"]
        /// </summary>
        public static readonly Dictionary<string, string> SizesDisplayName = new Dictionary<string, string> {
                {SizeUnitPx, Strings.SizeUnitPx},
                {SizeUnitMm, Strings.SizeUnitMm},
                {SizeUnitCm, Strings.SizeUnitCm},
                {SizeUnitIn, Strings.SizeUnitIn},
                {SizeUnitPt, Strings.SizeUnitPt},
                {SizeUnitPc, Strings.SizeUnitPc},
                {SizeUnitEm, Strings.SizeUnitEm},
                {SizeUnitEx, Strings.SizeUnitEx},
                {SizeUnitCol, Strings.SizeUnitCol},
                {SizeUnitChr, Strings.SizeUnitChr},
                {Percentage, Strings.Percentage}};      
    }
}
