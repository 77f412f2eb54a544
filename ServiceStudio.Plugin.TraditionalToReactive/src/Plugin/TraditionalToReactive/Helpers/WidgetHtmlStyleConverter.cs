using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Enumerations;
using Model = ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Plugin.TraditionalToReactive.Helpers
{
    /// <summary>
    /// Widget Helper class to deal with styles
    /// </summary>
    static class WidgetHtmlStyleConverter
    {
        #region Constants
        internal const string HtmlStyleAttr = "style";
        internal const string HtmlClassAttr = "class";
        internal const string HtmlHeightAttr = "height";
        internal const string HtmlWidthAttr = "width";
        internal const string HtmlMarginLeftAttr = "margin-left";
        internal const string HtmlBorderSpacingAttr = "border-spacing";
        internal const string HtmlCellSpacingAttr = "cellspacing";
        #endregion
        #region Table API
        /// <summary>
        /// Translates table classes that depend on: `OSMove` + `EffectiveMarginLeft` and `OSFill` + `EffectiveWidth`
        /// </summary>
        /// <param name="widget">the widget that will get `class`</param>
        /// <param name="originalObject">the original widget from which we extract the information</param>
        internal static void SetTableClasses(ICustomWidget widget, EditRecord originalObject) => SetTableClasses(widget, originalObject, originalObject.Style);

        /// <summary>
        /// Translates table classes that depend on: `OSMove` + `EffectiveMarginLeft` and `OSFill` + `EffectiveWidth`
        /// </summary>
        /// <param name="widget">the widget that will get `class`</param>
        /// <param name="originalObject">the original widget from which we extract the information</param>
        internal static void SetTableClasses(ICustomWidget widget, ShowRecord originalObject) => SetTableClasses(widget, originalObject, originalObject.Style);

        /// <summary>
        /// Translates table classes that depend on: `OSMove` + `EffectiveMarginLeft` and `OSFill` + `EffectiveWidth`
        /// </summary>
        /// <param name="widget">the widget that will get `class`</param>
        /// <param name="originalObject">the original widget from which we extract the information</param>
        internal static void SetTableClasses(ICustomWidget widget, TableRecords originalObject) => SetTableClasses(widget, originalObject, originalObject.Style);

        /// <summary>
        /// Translates table classes that depend on: `OSMove` + `EffectiveMarginLeft` and `OSFill` + `EffectiveWidth`
        /// </summary>
        /// <param name="widget">the widget that will get `class`</param>
        /// <param name="originalObject">the original widget from which we extract the information</param>
        private static void SetTableClasses(ICustomWidget widget, AbstractTable originalObject, string originalStyle)
        {
            // Classes come from the style class plus width and margin layout, and are written as a
            // source literal on the widget.
            var customStyle = AppendGridWidthAndMarginLeftClasses(originalStyle, originalObject.EffectiveWidth, originalObject.Width, originalObject.EffectiveMarginLeft, originalObject.MarginLeft);
            widget.AddExtendedProperty(HtmlClassAttr, customStyle.ToSourceCode());
        }

        internal static string AppendGridWidthAndMarginLeftClasses(this string baseClasses, EffectiveWidthType effectiveWidth, string width, EffectiveMarginLeftType effectiveMarginLeft, string marginLeft)
        {
            var newClasses = baseClasses ?? string.Empty;

            switch (effectiveWidth)
            {
                case EffectiveWidthType.FillParent:
                    // The classes always get a leading space, so empty base classes give e.g. "
                    // OSFillParent".
                    newClasses += " OSFillParent";
                    break;
                case EffectiveWidthType.UserDefinedCols:
                    // A width of "6col" gives " ThemeGrid_Width6"; a width that cannot be parsed
                    // gives " ThemeGrid_Width0".
                    newClasses += " ThemeGrid_Width" + ParseCSSMeasureToInt(width).ToString();
                    break;
                case EffectiveWidthType.InlineBlock:
                    newClasses += " OSInline";
                    break;
                case EffectiveWidthType.UserDefined:
                    break;
            }

            switch (effectiveMarginLeft)
            {
                case EffectiveMarginLeftType.Auto_Gutter:
                    newClasses += " ThemeGrid_MarginGutter";
                    break;
                case EffectiveMarginLeftType.UserDefinedCols:
                    // A margin of "2col" gives " ThemeGrid_Margin2First".
                    newClasses += " ThemeGrid_Margin" + ParseCSSMeasureToInt(marginLeft).ToString() + "First";
                    break;
                case EffectiveMarginLeftType.UserDefinedColsWithGutter:
                    newClasses += " ThemeGrid_Margin" + ParseCSSMeasureToInt(marginLeft).ToString();
                    break;
                case EffectiveMarginLeftType.Auto_0:
                    break;
                case EffectiveMarginLeftType.UserDefined:
                    break;
            }

            return newClasses;
        }

        /// <summary>
        /// Sets the <see cref="HtmlCellSpacingAttr"/> and <see cref="HtmlStyleAttr"/> extended properties of <paramref name="widget"/>
        /// from the cell spacing, custom style and margin of <paramref name="originalObject"/>
        /// </summary>
        internal static void SetTableStyle(ICustomWidget widget, AbstractTable originalObject)
        {
            // Grid width is expressed through the theme classes, so the explicit width and
            // margin-left are cleared and margin-left is left out of the style.
            bool isGridWidth = originalObject.EffectiveWidth == EffectiveWidthType.UserDefinedCols;
            if (isGridWidth && widget is Model.NRWebWidgets.CustomWidget gridWidget)
            {
                gridWidget.Width = string.Empty;
                gridWidget.MarginLeft = string.Empty;
            }

            // The same cell spacing value goes both to the cellspacing attribute, unquoted, and to
            // border-spacing in the style.
            string newValue = originalObject.CellSpacing?.ToString() is string cellSpacing ? cellSpacing : null;
            UpsertExtendedProperty(widget, HtmlCellSpacingAttr, newValue, useQuotes: false);
            var newCustomStyle = originalObject.CustomStyle ?? string.Empty;
            newCustomStyle = newCustomStyle.AppendCssDeclaration(HtmlBorderSpacingAttr, newValue);
            newCustomStyle = newCustomStyle.AppendCssDeclaration(HtmlMarginLeftAttr, isGridWidth ? string.Empty : originalObject.MarginLeft);
            UpsertExtendedProperty(widget, HtmlStyleAttr, newCustomStyle);
        }
        #endregion
        #region Utils
        internal static (string cellClass, string cellStyle) ProcessColumnWidth(string columnEffectiveWidth)
        {
            if (columnEffectiveWidth.IsNullOrEmpty())
            {
                // nothing to process => empty result
                return (string.Empty, string.Empty);
            }

            // parse e.g. “50px” or “30%” into the integer portion
            var measureNumber = ParseCSSMeasureToInt(columnEffectiveWidth);

            // class branch
            if (columnEffectiveWidth
                   .Trim()
                   .EndsWith("col", StringComparison.OrdinalIgnoreCase))
            {
                // "4col" gives ("ThemeGrid_Width4", ""); "50px" gives ("", "width: 50px").
                return ($"ThemeGrid_Width{measureNumber}", string.Empty);
            }

            // inline‐style branch
            return (string.Empty, $"width: {columnEffectiveWidth}");
        }

        /// <summary>
        /// Converts the CSS measure into a corresponding integer
        /// Examples:
        /// 16px => 16
        /// 100%/100col => 100
        /// auto => 0
        /// </summary>
        internal static int ParseCSSMeasureToInt(string measure)
        {
            if (measure.IsNullOrEmpty())
            {
                return 0;
            }

            measure = measure.Trim();

            // Column measures are handled by the OML parser; anything else takes its first run of
            // digits, so "1.5em" gives 1.
            if (measure.Trim().EndsWith("col", StringComparison.OrdinalIgnoreCase))
            {
                return (int)OmlAttrParser.GetMeasureValue(measure, "col");
            }

            return ExtractFirstSequenceOfDigits(measure);
        }

        static readonly Regex FirstDigitsRegex = new Regex(@"\d+");

        static int ExtractFirstSequenceOfDigits(string input)
        {
            var m = FirstDigitsRegex.Match(input);
            if (!m.Success)
            {
                return 0;
            }
            // A run of digits too long for int makes int.Parse throw an OverflowException.
            return int.Parse(m.Value);
        }

        /// <summary>
        /// Safely appends a CSS declaration onto an existing declarations string.
        /// Ensures a single semicolon separator and avoids an empty leading space.
        /// If <paramref name="property"/> or <paramref name="value"/> is empty, no change is applied.
        /// </summary>
        /// <param name="cssDeclarations">The existing CSS declarations (can be empty).</param>
        /// <param name="property">CSS property name to append (e.g., "height").</param>
        /// <param name="value">CSS value to append (e.g., "20px" or "").</param>
        /// <returns>New declarations string with the declaration appended when applicable.</returns>
        internal static string AppendCssDeclaration(this string cssDeclarations, string property, string value)
        {
            if (property.IsNullOrEmpty() || value.IsNullOrEmpty())
            {
                return cssDeclarations ?? string.Empty;
            }

            var result = string.Empty;
            if (!cssDeclarations.IsNullOrEmpty())
            {
                // "color: red;" plus height 20px gives "color: red; height: 20px" with one
                // separator.
                result = cssDeclarations.TrimEnd().TrimEnd(';') + "; ";
            }

            result += property + ": " + value;
            return result;
        }

        internal static void SetCellStyleAttributes(ICustomWidget widget, SingleRecordCellType cellType, string cellStyle, string defaultCaptionStyle, string defaultValueStyle, string effectiveWidth, string effectiveHeight)
        {
            var baseCellClasses = cellType == SingleRecordCellType.Value ? defaultValueStyle
                : cellType == SingleRecordCellType.Caption ? defaultCaptionStyle : string.Empty;
            var (cellClass, newCellStyle) = ProcessColumnWidth(effectiveWidth);
            baseCellClasses = baseCellClasses + (!cellClass.IsNullOrEmpty() ? " " + cellClass : string.Empty);
            // A custom cell style replaces the default classes and the grid width class completely
            // instead of adding to them.
            var cellClasses = cellStyle.IsNullOrEmpty() && !baseCellClasses.IsNullOrEmpty() ? baseCellClasses : cellStyle;

            if (!cellClasses.IsNullOrEmpty())
            {
                widget.AddExtendedProperty(HtmlClassAttr, cellClasses.SurroundedInQuotes());
            }

            newCellStyle = newCellStyle.AppendCssDeclaration(HtmlHeightAttr, effectiveHeight);
            UpsertExtendedProperty(widget, HtmlStyleAttr, newCellStyle);
        }
        #endregion
        #region ExtendedProperty Helpers
        internal static void UpsertExtendedProperty(ICustomWidget widget, string propertyName, string propertyValue, bool useQuotes = true)
        {
            // Empty values are skipped, so an existing property is never cleared.
            if (propertyValue.IsNullOrEmpty())
            {
                return;
            }

            var owep = widget as IObjectWithExtendedProperties;
            // Only a text-literal existing value is merged; any other kind of value counts as
            // empty, and the new one is added next to it.
            var existingValue = owep?.GetExtendedPropertyIfTextLiteral(propertyName)?.WithoutSurroundingQuotes();

            string newValue;
            if (existingValue.IsNullOrEmpty())
            {
                newValue = useQuotes ? propertyValue.Trim('"') : propertyValue;
            }
            else
            {
                // The old property is removed before the merged one is added, so the widget keeps
                // a single entry for the name.
                owep.RemoveExtendedProperty(propertyName);

                var trimmed = existingValue.TrimEnd();
                // Avoids a doubled semicolon, e.g. "a: 1;" plus "b: 2" gives "a: 1; b: 2".
                var sep = trimmed.EndsWith(";") ? " " : "; ";
                newValue = trimmed + sep + propertyValue;
            }

            widget.AddExtendedProperty(propertyName, useQuotes ? newValue.SurroundedInQuotes() : newValue);
        }

        static void RemoveExtendedProperty(this IObjectWithExtendedProperties objectWithExtendedProperties, string propertyName)
        {
            // Names are compared without case, and the matches are copied first so deleting them
            // does not change the list being walked.
            if (objectWithExtendedProperties != null)
                foreach (var ep in objectWithExtendedProperties.ExtendedProperties.Where(p => p.AttributeName != null && p.AttributeName.EqualsIgnoreCase(propertyName)).ToArray())
                    ep.Delete();
        }
        #endregion
    }
}
