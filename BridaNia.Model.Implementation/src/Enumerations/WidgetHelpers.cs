/*
 * Converts widget layout enums into the strings used in HTML output and in generated Java code,
 * chooses a DOCTYPE header for a screen rendering mode, and works out the effective width and
 * height of single-record cells. The ToHtmlValue overloads hold the base mapping, and each
 * ToJavaEnumValue upper-cases that result, so the two outputs stay in step. Only percentage widths
 * strictly between 0 and 100 are rewritten; any other width is returned unchanged.
 */
using System;
using System.Globalization;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation.Enumerations
{
    public static class WidgetHelpers
    {
        public const string DocTypeHTML5 = "<!DOCTYPE html>";
        public const string DocTypeStandards = "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">";
        public const string DocTypeQuirks = "<!DOCTYPE html PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">";

        public static string ToHtmlValue(this VerticalAlignment value)
        {
            switch (value)
            {
                // Null becomes an empty string here, while ToJavaEnumValue checks for Null first
                // and returns null instead of calling this method.
                case VerticalAlignment.Null: return string.Empty;
                case VerticalAlignment.Top: return "Top";
                case VerticalAlignment.Middle: return "Middle";
                case VerticalAlignment.Bottom: return "Bottom";
                default:
                    // Any value outside the four named cases throws, so a new VerticalAlignment
                    // member needs a case here before it can be rendered.
                    throw new InvalidOperationException("Unexpected value '" + value);
            }

        }

        public static string ToJavaEnumValue(this VerticalAlignment value)
        {
            // Example: Middle gives "Middle" from ToHtmlValue, which becomes "MIDDLE".
            return value != VerticalAlignment.Null ? ToHtmlValue(value).ToUpperInvariant() : null;
        }

        public static string ToVerticalAlignment(this string value)
        {
            // This is a web widgets used value to string VerticalAlignment conversion. 
            if (value == "right_align") return VerticalAlignment.Top.ToString();
            // Only these three exact, case-sensitive strings are translated into VerticalAlignment
            // names, and any other string, including null, is returned as it is.
            if (value == "center_align") return VerticalAlignment.Middle.ToString();
            if (value == "left_align") return VerticalAlignment.Bottom.ToString();
            return value;
        }

        public static string ToHtmlValue(this Align value)
        {
            switch (value)
            {
                case Align.Null: return string.Empty;
                case Align.Left: return "Left";
                case Align.Center: return "Center";
                case Align.Right: return "Right";
                default:
                    throw new InvalidOperationException("Unexpected value '" + value);
            }
        }

        public static string ToJavaEnumValue(this Align value)
        {
            // Same pattern as the VerticalAlignment overload: Null gives null, and Right gives
            // "RIGHT".
            return value != Align.Null ? ToHtmlValue(value).ToUpperInvariant() : null;
        }

        public static string ToHtmlValue(this ListBoxSelectionMode value)
        {
            switch (value)
            {
                // Single maps to "True" and Multiple maps to "False", which become "TRUE" and
                // "FALSE" in ToJavaEnumValue.
                case ListBoxSelectionMode.Single:
                    return "True";
                case ListBoxSelectionMode.Multiple:
                    return "False";
                default:
                    throw new InvalidOperationException("Unexpected value '" + value);
            }
        }

        public static string ToJavaEnumValue(this ListBoxSelectionMode value)
        {
            // There is no Null check here, so every value goes through ToHtmlValue, and any
            // unlisted value throws there.
            return ToHtmlValue(value).ToUpperInvariant();
        }

        /// <summary>
        /// Returns the XHTML header to be used in the web page declaration.  In some old
        ///  cases, we need to change this header to get the styles to work properly.
        /// </summary>
        public static string GetDocType(WebScreenRenderingMode renderingMode)
        {
            // Each mode returns one of the DOCTYPE constants above, and any other mode throws.
            switch (renderingMode)
            {
                case WebScreenRenderingMode.HTML5:
                    return DocTypeHTML5;
                case WebScreenRenderingMode.Standards:
                    return DocTypeStandards;
                case WebScreenRenderingMode.Quirks:
                    return DocTypeQuirks;
                default:
                    throw new InvalidOperationException("Unknown value for GetDocType" + renderingMode.ToString());
            }
        }

        public static string GetCellEffectiveWidth(string width, SingleRecordCellType cellType, DisplayColumns displayColumns)
        {
            if (!StringUtils.IsEmpty(width) &&
                width.EndsWith("%"))
            {
                double percent;
                // Drops the trailing % and parses the rest with Constants.DoubleFormatProvider; if
                // parsing fails or the value is 0, 100, more than 100 or negative, the original
                // width is returned.
                if (Double.TryParse(StringUtils.Left(width, width.Length - 1), NumberStyles.Float, Constants.DoubleFormatProvider, out percent) &&
                    percent > 0 && percent < 100)
                {
                    // A caption cell takes the complement of the given share; for example, "30%"
                    // becomes 70.
                    if (cellType == SingleRecordCellType.Caption)
                        percent = 100 - percent;

                    // Two display columns halve the share: a "30%" caption goes 30 → 70 → 35,
                    // giving "35%".
                    if (displayColumns == DisplayColumns.Two)
                        percent /= 2;

                    // The "0" format drops decimals, so any fractional result is rounded to a
                    // whole percentage.
                    return percent.ToString("0", CultureInfo.InvariantCulture) + "%";
                }
            }

            return width;
        }

        public static string GetCellEffectiveHeight(string height, string tableCellHeight)
        {
            // When the height is empty, as judged by StringUtils.IsEmpty, the cell uses the table
            // cell height.
            if (StringUtils.IsEmpty(height))
            {
                return tableCellHeight;
            }
            else
            {
                return height;
            }
        }
    }
}
