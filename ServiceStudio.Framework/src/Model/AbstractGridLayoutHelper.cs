#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Undo;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using GridType = BridaNia.Model.Implementation.Enumerations.GridType;

namespace ServiceStudio.Model
{
    /// <summary>
    /// This class is a helper used primarily to get and update data needed by the Grid Layout.
    ///
    /// Since the introduction of the Grid Layout, the code that handles this data is much more complex.
    /// As such, this class was created to hold all necessary code to deal with this new data and their
    /// interdependencies.
    ///
    /// It holds data about:
    /// - IntelliWarp: default widget size and margins when a widget is added/moved/resized.
    /// - Size (in pixels): necessary to distribute space by cols for widgets.
    /// - Keeps track of sizing limitations when widgets are moved.
    ///
    /// This class exposes public methods that are used during:
    /// - CssClasses: are the css classes used in the widget (that must be transformed in a DOM property).
    /// - CssProperties: width and margin-left properties, based on themes and widgets.
    /// - IntelliWarp: default sizing and margins when widgets are added/moved/resized.
    /// </summary>
    public abstract class AbstractGridLayoutHelper
    {
        public static class StyleSheet
        {
            private static readonly string CssPropertyFormat = "\t{0}: {1};" + Environment.NewLine;

            public static string Generate(global::ServiceStudio.Model.Interfaces.ITheme theme)
            {
                if (theme.UseGrid == GridType.No)
                {
                    return string.Empty;
                }
                
                // This must run before any grid property is read below, because the column, gutter
                // and width values it fills in are used throughout.
                theme.ComputeGridProperties();

                int gridColumns = theme.GridColumns;
                double columnWidth = theme.ColumnWidth;
                double gutterWidth = theme.GutterWidth;
                // The container is the grid width plus one gutter of padding on each side. For
                // example, a grid width of 940 with a gutter of 20 gives 980.
                double maxWidth = theme.GridWidth + (2 * gutterWidth);
                string unit = "px";

                // The validity check comes after ComputeGridProperties, so it judges the computed
                // values. An invalid theme yields an empty stylesheet, the same as a theme with no
                // grid.
                if (!theme.IsValid)
                {
                    // if the grid doesn't have the correct information, just avoid trying to
                    // generate the grid stylesheet like this because it will throw exceptions
                    return string.Empty;
                }

                StringBuilder properties = new StringBuilder();
                string classesNotToBeExcludedFromPickers = "ThemeGrid_Container, ThemeGrid_Wrapper";
                if (theme.UseGrid == GridType.Fluid)
                {
                    double gutterToColumnRatio = theme.GutterPercentage / 100.0;
                    // In a fluid grid, column and gutter widths are percentages of a 100% row. The
                    // gutter is kept as a fraction of the column, so a GutterPercentage of 25
                    // gives a ratio of 0.25.
                    columnWidth = GridLayoutHelperFluid.GetColumnWidth(100, gridColumns, gutterToColumnRatio);
                    gutterWidth = GridLayoutHelperFluid.GetGutterWidth(columnWidth, gutterToColumnRatio);
                    // From here on, every width and margin value is emitted in % instead of px.
                    unit = "%";

                    properties.AppendLine(".ThemeGrid_Container {");
                    if (theme.MaxWidth != null)
                    {
                        properties.AppendFormat(
                            CssPropertyFormat, 
                            CssProperty.MaxWidth.ToHtml(),
                            theme.MaxWidth.Value + "px");
                    }
                    // The fluid container always gets a fixed 5% padding on each side, whatever
                    // the gutter is.
                    properties.AppendFormat(
                        CssPropertyFormat, 
                        CssProperty.PaddingLeft.ToHtml(),
                        "5" + unit);
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.PaddingRight.ToHtml(),
                        "5" + unit);
                    properties.AppendLine("}");
                    properties.AppendLine();

                    // The wrapper rule is written only when the theme sets a minimum width.
                    // Otherwise the fluid grid has no lower bound.
                    if (theme.MinWidth != null)
                    {
                        properties.AppendLine(".ThemeGrid_Wrapper {");
                        properties.AppendFormat(
                            CssPropertyFormat,
                            CssProperty.MinWidth.ToHtml(),
                            theme.MinWidth.Value + "px");
                        properties.AppendLine("}");
                        properties.AppendLine();
                    }

                    properties.AppendLine(".ListRecords {");
                    properties.AppendFormat(
                    CssPropertyFormat,
                    CssProperty.Display.ToHtml(),
                    "block");
                    properties.AppendLine("}");
                    properties.AppendLine();
                }
                else
                {
                // In a fixed grid, the container width and the wrapper min-width both use
                // maxWidth, so the page never shrinks below the grid.
                var cssPropertiesDict = new CssPropertyDictionary()
                    {
                        { CssProperty.Width.ToHtml(), maxWidth + unit },
                        { CssProperty.PaddingLeft.ToHtml(), gutterWidth + unit },
                        { CssProperty.PaddingRight.ToHtml(), gutterWidth + unit }
                    };

                    properties.AppendLine(".ThemeGrid_Container {");

                    foreach (KeyValuePair<string, string> pair in cssPropertiesDict)
                    {
                        properties.AppendFormat(
                            CssPropertyFormat,
                            pair.Key,
                            pair.Value);
                    }

                    properties.AppendLine("}");
                    properties.AppendLine();

                    properties.AppendLine(".ThemeGrid_Wrapper {");
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.MinWidth.ToHtml(),
                        maxWidth + unit);
                    properties.AppendLine("}");
                    properties.AppendLine();
                }

                if (theme.IsNewRuntimeObject())
                {
                    // Vertical alignment classes need to be in a separate rule to avoid the table-cell display mode
                    for (int width = 1; width <= gridColumns; width++)
                    {
                        // Every selector except the last ends with a comma, and the last one opens
                        // the brace. This builds one rule with a selector list covering
                        // ThemeGrid_Width1 to ThemeGrid_WidthN. With gridColumns 0, no selector is
                        // written but the declarations and closing brace still are.
                        properties.AppendLine("div.ThemeGrid_Width" + width + (width != gridColumns ? "," : " {"));
                    }
                    properties.AppendFormat(CssPropertyFormat, CssProperty.VerticalAlign.ToHtml(), "top");
                    properties.AppendLine("}");
                    properties.AppendLine();

                    // Flex items need to be in a separate rule to avoid the table-cell display mode
                    for (int width = 1; width <= gridColumns; width++)
                    {
                        properties.AppendLine(".ThemeGrid_Width" + width + (width != gridColumns ? "," : " {"));
                    }
                    properties.AppendFormat(CssPropertyFormat, CssProperty.Display.ToHtml(), "inline-block");
                    properties.AppendFormat(CssPropertyFormat, CssProperty.BoxSizing.ToHtml(), "border-box");
                    properties.AppendLine("}");
                    properties.AppendLine();
                    for (int width = 1; width <= gridColumns; width++)
                    {
                        properties.AppendLine("table.ThemeGrid_Width" + width + (width != gridColumns ? "," : " {"));
                    }
                    properties.AppendFormat(CssPropertyFormat, CssProperty.Display.ToHtml(), "inline-table");
                    properties.AppendFormat(CssPropertyFormat, CssProperty.VerticalAlign.ToHtml(), "top");
                    properties.AppendLine("}");
                    properties.AppendLine();
                }
                
                // Each width class also goes into the ExcludeFromPickers list written at the end.
                for (int width = 1; width <= gridColumns; width++)
                {
                    properties.AppendLine(".ThemeGrid_Width" + width + " {");
                    classesNotToBeExcludedFromPickers += ", ThemeGrid_Width" + width;
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.Width.ToHtml(),
                        (width * columnWidth + (width - 1) * gutterWidth) + unit);
                    properties.AppendLine("}");
                }

                properties.AppendLine();

                // Cells get one gutter more than block elements of the same span. With 60/20, a
                // Width3 cell is 3*60 + 3*20 = 240px, and the extra gutter pairs with the gutter
                // padding-right on cells.
                for (int width = 1; width <= gridColumns; width++)
                {
                    properties.AppendLine("th.ThemeGrid_Width" + width + ",");
                    properties.AppendLine("td.ThemeGrid_Width" + width + " {");
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.Width.ToHtml(),
                        (width * columnWidth + width * gutterWidth) + unit);
                    if (theme.IsNewRuntimeObject())
                    {
                        properties.AppendFormat(
                            CssPropertyFormat,
                            CssProperty.Display.ToHtml(),
                            "table-cell");
                        properties.AppendFormat(
                            CssPropertyFormat,
                            CssProperty.PaddingRight.ToHtml(),
                            gutterWidth + unit);
                    }
                    properties.AppendLine("}");
                }

                properties.AppendLine();

                // The attribute selector matches any th or td whose class contains
                // ThemeGrid_Width, so every cell with a width class gets the gutter padding. This
                // includes the old-runtime case, where the per-width rules above add no padding.
                properties.AppendLine("th[class*=\"ThemeGrid_Width\"],");
                properties.AppendLine("td[class*=\"ThemeGrid_Width\"] {");
                properties.AppendFormat(
                    CssPropertyFormat,
                    CssProperty.PaddingRight.ToHtml(),
                    gutterWidth + unit);
                properties.AppendLine("}");

                properties.AppendLine();
                
                // gutter margin (used to force a next row)
                properties.AppendLine(".ThemeGrid_MarginGutter {");
                classesNotToBeExcludedFromPickers += ", ThemeGrid_MarginGutter";
                properties.AppendFormat(
                    CssPropertyFormat,
                    CssProperty.MarginLeft.ToHtml(),
                    gutterWidth + unit);
                properties.AppendLine("}");

                properties.AppendLine();

                // Margins run from 1 to gridColumns-1, because a margin of the full column count
                // would leave no room for the element.
                for (int margin = 1; margin < gridColumns; margin++)
                {
                    properties.AppendLine(".ThemeGrid_Margin" + margin + " {");
                    classesNotToBeExcludedFromPickers += ", ThemeGrid_Margin" + margin;
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.MarginLeft.ToHtml(),
                        (gutterWidth + margin * (columnWidth + gutterWidth)) + unit);
                    properties.AppendLine("}");
                }

                properties.AppendLine();

                // First Margins
                for (int margin = 1; margin < gridColumns; margin++)
                {
                    properties.AppendLine(".ThemeGrid_Margin" + margin + "First {");
                    classesNotToBeExcludedFromPickers += ", ThemeGrid_Margin" + margin + "First";
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.MarginLeft.ToHtml(),
                        (margin * (columnWidth + gutterWidth)) + unit);
                    properties.AppendLine("}");
                }

                properties.AppendLine();

                // In right-to-left layouts, the cell gutter moves from padding-right to
                // padding-left.
                properties.AppendLine(".is-rtl th[class*=\"ThemeGrid_Width\"],");
                properties.AppendLine(".is-rtl td[class*=\"ThemeGrid_Width\"] {");
                properties.AppendFormat(
                    CssPropertyFormat,
                    CssProperty.PaddingRight.ToHtml(),
                    "auto");
                properties.AppendFormat(
                    CssPropertyFormat,
                    CssProperty.PaddingLeft.ToHtml(),
                    gutterWidth + unit);
                properties.AppendLine("}");

                properties.AppendLine();
                
                // For the new runtime, the right-to-left cell padding is repeated per width class
                // in one combined rule. This keeps it from relying on the per-width rules that
                // also set table-cell display.
                if (theme.IsNewRuntimeObject())
                {
                    // To avoid setting the table-cell display mode we need to have a separated rule.
                    for (int width = 1; width <= gridColumns; width++)
                    {
                        properties.AppendLine(".is-rtl th.ThemeGrid_Width" + width + ",");
                        properties.AppendLine(".is-rtl td.ThemeGrid_Width" + width + (width != gridColumns ? "," : " {"));
                    }
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.PaddingRight.ToHtml(),
                        "auto");
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.PaddingLeft.ToHtml(),
                        gutterWidth + unit);
                    properties.AppendLine("}");

                    properties.AppendLine();
                }

                // In right-to-left layouts, every left margin is zeroed and moved to margin-right
                // with the same value. The values in this rule and the loops below must stay in
                // step with the left-to-right rules above.
                properties.AppendLine(".is-rtl .ThemeGrid_MarginGutter {");
                properties.AppendFormat(
                    CssPropertyFormat,
                    CssProperty.MarginLeft.ToHtml(),
                    0);
                properties.AppendFormat(
                    CssPropertyFormat,
                    CssProperty.MarginRight.ToHtml(),
                    gutterWidth + unit);
                properties.AppendLine("}");

                properties.AppendLine();

                for (int margin = 1; margin < gridColumns; margin++)
                {
                    properties.AppendLine(".is-rtl .ThemeGrid_Margin" + margin + " {");
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.MarginLeft.ToHtml(),
                        0);
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.MarginRight.ToHtml(),
                        (gutterWidth + margin * (columnWidth + gutterWidth)) + unit);
                    properties.AppendLine("}");
                }

                properties.AppendLine();

                for (int margin = 1; margin < gridColumns; margin++)
                {
                    properties.AppendLine(".is-rtl .ThemeGrid_Margin" + margin + "First {");
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.MarginLeft.ToHtml(),
                        0);
                    properties.AppendFormat(
                        CssPropertyFormat,
                        CssProperty.MarginRight.ToHtml(),
                        (margin * (columnWidth + gutterWidth)) + unit);
                    properties.AppendLine("}");
                }

                properties.AppendLine();
                // This comment lists every generated grid class name and is written into the
                // stylesheet itself. Any new class added above must also be appended to
                // classesNotToBeExcludedFromPickers to appear here.
                properties.AppendLine("/* ExcludeFromPickers: " + classesNotToBeExcludedFromPickers + " */");
                properties.AppendLine();

                return properties.ToString();
            }
        }
        
        /// <summary>
        /// Sentinel returned by column computations that cannot work out a result, such as a parent
        /// that is not sized in columns or a sibling that is not a grid child.
        /// </summary>
        public const int ErrorComputingColumnsLeft = -1;

        protected IAbstractWebWidget widget;
        protected IWebWidgetOwner contentNode;

        public abstract string GetSmallInputSize();
        public abstract double GetOwnerColumnWidth(double gridWidth);
        public abstract double GetOwnerGutterWidth(double gridWidth);
        public abstract bool DisplayGridInParent { get; }
        protected abstract int GetWidgetMaxWidth();
        public abstract bool IsFixed { get; }

        /// <summary>
        /// Factory method to avoid creating both types of Grid Layout Helper
        /// When you are creating it from an actual widget
        /// </summary>
        /// <param name="widget"></param>
        /// <returns></returns>
        public static AbstractGridLayoutHelper CreateInstance(IAbstractWebWidget widget)
        {
            var type = GetGridType(widget.Owner);
            
            switch (type)
            {
                case GridType.Fluid:
                    return new GridLayoutHelperFluid(widget);

                default:
                    return new GridLayoutHelperFixed(widget);
            }
        }
        
        /// <summary>
        /// Factory method to avoid creating both types of Grid Layout Helper
        /// When you are creating it from a webWidgetOwner
        /// </summary>
        /// <param name="owner"></param>
        /// <returns></returns>
        public static AbstractGridLayoutHelper CreateInstance(IWebWidgetOwner owner)
        {
            var type = GetGridType(owner);

            switch (type)
            {
                case GridType.Fluid:
                    return new GridLayoutHelperFluid(owner);

                default:
                    return new GridLayoutHelperFixed(owner);
            }
        }

        /// <summary>
        /// A helper created from an owner has no widget, so it never reports being inside a grid.
        /// </summary>
        public bool IsInsideGrid()
        {
            return this.widget != null && GetGridType(this.widget.Owner) != GridType.No;
        }

        /// <summary>
        /// The grid type comes from the first theme in the theme chain that has a grid, not from
        /// the owner's own theme. A null owner, a null theme, or no theme with a grid all mean
        /// NoGrid.
        /// </summary>
        public static global::BridaNia.Model.Implementation.Enumerations.GridType GetGridType(IWidgetOwner widgetOwner)
        {
            if (widgetOwner == null)
            {
                return GridType.No;
            }

            var theme = widgetOwner.GetThemeBeingUsed();
            if (theme == null)
            {
                return GridType.No;
            }
            var firstThemeWithGrid = theme.GetFirstThemeWithGrid();
            return firstThemeWithGrid == null ? GridType.No : firstThemeWithGrid.UseGrid;
        }

        /// <summary>
        /// This is a lazy iterator. Nothing is checked, and no exception for an unknown enum value
        /// is thrown, until the result is enumerated. It yields at most one width class and one
        /// margin class.
        /// </summary>
        public IEnumerable<string> GetGridCssClasses()
        {
            if (this.widget == null)
            {
                yield break;
            }

            switch (this.WidgetAsGridChildWidget.EffectiveWidth)
            {
                case EffectiveWidthType.FillParentOverride:
                    yield return "OSFillParent";
                    break;

                case EffectiveWidthType.CustomSpaceOverride:
                    // The column count is truncated to an int, so a width like "3.5 col" maps to
                    // ThemeGrid_Width3.
                    int width = (int)GetMeasureValue(this.WidgetAsGridChildWidget.Width, "col");
                    yield return "ThemeGrid_Width" + width;
                    break;

                case EffectiveWidthType.AutoWidth:
                    yield return "OSInline";
                    break;

                case EffectiveWidthType.Undefined:
                    // no width CSS classes
                    break;

                default:
                    throw new InvalidOperationException("Unknown EffectiveWidthType: " + this.WidgetAsGridChildWidget.EffectiveWidth);
            }

            switch (this.WidgetAsGridChildWidget.EffectiveMarginLeft)
            {
                case EffectiveMarginLeftType.Gutter:
                    yield return "ThemeGrid_MarginGutter";
                    break;

                // An element that starts a row uses the First margin class, which has no leading
                // gutter. See the First margins in the stylesheet.
                case EffectiveMarginLeftType.FirstMarginWithGutter:
                    yield return "ThemeGrid_Margin" +
                        ((int)GetMeasureValue(this.WidgetAsGridChildWidget.MarginLeft, "col")) +
                        "First";
                    break;

                case EffectiveMarginLeftType.Margin:
                    yield return "ThemeGrid_Margin" +
                        ((int)GetMeasureValue(this.WidgetAsGridChildWidget.MarginLeft, "col"));
                    break;

                // An adaptive margin on an element that starts a row or fills its parent needs no
                // class at all.
                case EffectiveMarginLeftType.Undefined:
                case EffectiveMarginLeftType.AutoMargin:
                    // no margin CSS classes
                    break;

                default:
                    throw new InvalidOperationException("Unknown EffectiveMarginLeft: " + this.WidgetAsGridChildWidget.EffectiveMarginLeft);
            }
        }

        #region LogicProperty Computation

        /// <summary>
        /// Computes the EffectiveWidth logic property.
        /// This is used to check what CSS class we should put on this widget to
        /// enforce sizing and margins.
        /// </summary>
        public EffectiveWidthType ComputeEffectiveWidth()
        {
            if (Dimension.Width.IsSetIn(this.WidgetAsGridChildWidget.SupportedGridDimensions))
            {
                // Width in grid columns inside a grid
                if (IsMeasureInSpecifiedUnit(this.WidgetAsGridChildWidget.Width, "col") &&
                    IsInsideGrid())
                {
                    return EffectiveWidthType.CustomSpaceOverride;
                }

                if (this.WidgetAsGridChildWidget.GridLayout.IsWidthFillParent())
                {
                    if (!BehavesAsFillParentByDefault())
                    {
                        return EffectiveWidthType.FillParentOverride;
                    }
                }
                // ReSharper disable once RedundantIfElseBlock
                else
                {
                    if (!BehavesAsInlineBlockByDefault())
                    {
                        return EffectiveWidthType.AutoWidth;
                    }
                }
            }

            return EffectiveWidthType.Undefined;
        }

        /// <summary>
        /// Placeholders, containers and container-like descriptors fill their parent without any
        /// class.
        /// </summary>
        public bool BehavesAsFillParentByDefault()
        {
            return widget
                   is IPlaceholderWidget
                   or Model.Interfaces.WebWidgetInterfaces.IContainer
                   || widget.BehavesAs<IContainerWidgetDescriptor>();
        }

        /// <summary>
        /// Inline-block is the default for everything that is not fill-parent by default, a table,
        /// a table of records, a single-record table or a web block instance.
        /// </summary>
        protected bool BehavesAsInlineBlockByDefault()
        {
            return !(BehavesAsFillParentByDefault()
                     || (widget is Model.Interfaces.WebWidgetInterfaces.ITable)
                     || (widget is Model.Interfaces.WebWidgetInterfaces.ITableRecords)
                     || (widget is Model.Interfaces.WebWidgetInterfaces.IAbstractSingleRecordTable)
                     || (widget is global::ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance));
        }

        /// <summary>
        /// Computes the EffectiveMarginLeft logic property.
        /// This is used to check what margin we should put on this widget when placing it in the grid, and is
        /// used to enforce sizing and margins.
        /// </summary>
        public EffectiveMarginLeftType ComputeEffectiveMarginLeft()
        {
            // This fails for reference elements except during an upgrade or merge.
            CheckNotReferenceElement();

            if (Dimension.MarginLeft.IsSetIn(this.WidgetAsGridChildWidget.SupportedGridDimensions) && IsInsideGrid())
            {
                if (IsMarginLeftAdaptive(this.WidgetAsGridChildWidget))
                {
                    if (!BehavesAsFirstChild() && !IsWidthFillParent())
                    {
                        return EffectiveMarginLeftType.Gutter;
                    }

                    return EffectiveMarginLeftType.AutoMargin;
                }
                else if (IsMeasureInSpecifiedUnit(this.WidgetAsGridChildWidget.MarginLeft, "col"))
                {
                    if (!BehavesAsFirstChild() && !IsWidthFillParent())
                    {
                        return EffectiveMarginLeftType.Margin;
                    }

                    return EffectiveMarginLeftType.FirstMarginWithGutter;
                }
            }

            return EffectiveMarginLeftType.Undefined;
        }
        #endregion

        protected bool IsUpgradingOrMerging()
        {
            return this.widget.AsAbstractObject.OwnerESpace.IsUpgrading || this.widget.AsAbstractObject.OwnerESpace.MergeStep != global::ServiceStudio.Merge.MergeStep.NotMerging;
        }

        /// <summary>
        /// A raw left margin is returned only when no grid class handles it, so the value is not
        /// applied twice.
        /// </summary>
        public string GetMarginLeftDimension()
        {
            if (Dimension.MarginLeft.IsSetIn(this.WidgetAsGridChildWidget.SupportedGridDimensions))
            {
                string value = this.WidgetAsGridChildWidget.MarginLeft;
                if (!value.IsEmpty() && this.WidgetAsGridChildWidget.EffectiveMarginLeft == EffectiveMarginLeftType.Undefined)
                {
                    return value;
                }
            }
            return string.Empty;
        }
        
        /// <summary>
        /// The raw width is emitted only when no grid class covers it. AutoWidth still passes the
        /// value through, while "(fill parent)" never does.
        /// </summary>
        public string GetWidthDimension()
        {
            if (Dimension.Width.IsSetIn(this.WidgetAsGridChildWidget.SupportedGridDimensions))
            {
                string value = this.WidgetAsGridChildWidget.Width;
                if (!value.IsEmpty() &&
                    this.WidgetAsGridChildWidget.EffectiveWidth.IsOneOf(EffectiveWidthType.Undefined, EffectiveWidthType.AutoWidth) &&
                    value != "(fill parent)")
                {
                    return value;
                }
            }

            return string.Empty;
        }

        public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
        {
            if (this.widget == null)
                return;

            var width = GetWidthDimension();
            if (!width.IsEmpty())
            {
                CssParser.ParseWidth(width, dictionary);
            }

            var marginLeft = GetMarginLeftDimension();
            if (!marginLeft.IsEmpty())
            {
                CssParser.ParseMarginLeft(marginLeft, dictionary);
            }
        }

        #region Child logic properties
        /// <summary>
        /// Returns true if the widget is the first widget in the parent sequence,
        /// or if its previous sibling forces a wrap.
        /// </summary>
        /// <returns></returns>
        protected bool BehavesAsFirstChild(IGridChildWidget widget)
        {
            if (widget == null)
            {
                return false;
            }

            if (widget.GetIndexInParentSequence() == 0)
            {
                return true;
            }

            return SiblingWidgetForcesWrap(widget, true);
        }
        
        /// <summary>
        /// Returns true if the widget is the last widget in the parent sequence,
        /// or if its next sibling forces a wrap.
        /// </summary>
        /// <returns></returns>
        protected bool BehavesAsLastChild()
        {
            if (widget == null)
            {
                return false;
            }

            if (widget.GetIndexInParentSequence() == widget.GetSequence().Count - 1)
            {
                return true;
            }

            return SiblingWidgetForcesWrap(this.WidgetAsGridChildWidget, false);
        }

        /// <summary>
        /// Check if the previous/next sibling widget forces wrap
        /// </summary>
        /// <param name="widget">The widget to check for</param>
        /// <param name="previous">True check against siblings previous to the widget</param>
        /// <returns></returns>
        protected bool SiblingWidgetForcesWrap(IGridChildWidget widget, bool previous)
        {
            return WidgetForcesWrap(widget.AsAbstractWidget.TryGetSiblingWidget(previous), previous);
        }
        
        /// <summary>
        /// Determines whether widget forcess wrap
        /// </summary>
        public bool WidgetForcesWrap()
        {
            return WidgetForcesWrap(this.widget.AsAbstractWidget, true);
        }

        /// <summary>
        /// Check if widget forces wrap
        /// </summary>
        /// <param name="widget">The widget to check for</param>
        /// <param name="inTheEnd">True if the character was supposed to be placed in the end of the widget</param>
        /// <returns></returns>
        protected static bool WidgetForcesWrap(AbstractWidget widget, bool inTheEnd)
        {
            if (widget is IGridChildWidget gridChildWidget)
            {
                return gridChildWidget.GridLayout.IsWidthFillParent();
            }

            if (widget is IText text && text.Value != null)
            {
                if (!inTheEnd)
                    return text.Value.StartsWith("\n");
                else 
                    return text.Value.EndsWith("\n");
            }
            return false;
        }

        protected bool BehavesAsFirstChild()
        {
            return this.BehavesAsFirstChild(this.WidgetAsGridChildWidget);
        }
#endregion

        #region Change layout properties logic properties
        protected void InvalidateWidgetLayout(AbstractWidget widget)
        {
            if (widget is IGridChildWidget item)
            {
                item.InvalidateLayoutCacheProperties();
            }
        }

        /// <summary>
        /// Only the immediately following sibling is invalidated. Widgets further along are not
        /// touched here.
        /// </summary>
        protected void InvalidateNextSiblingWidgetLayout()
        {
            var siblingWidget = this.widget.AsAbstractWidget.TryGetSiblingWidget(false);
            if (siblingWidget != null)
            {
                InvalidateWidgetLayout(siblingWidget);
            }
        }

        /// <summary>
        /// An index outside the parent's child list is ignored silently, so callers may pass an
        /// index one past the end.
        /// </summary>
        protected void InvalidateWidgetLayoutAtIndex(ITopLevelWebWidgetParent parent, int indexInParent)
        {
            var childWidgets = parent.GetChildWidgets();
            if (indexInParent >= 0 && indexInParent < childWidgets.Count())
            {
                var widget = childWidgets.ElementAt(indexInParent);
                InvalidateWidgetLayout(widget);
            }
        }

        protected void InvalidateSiblingWidgetLayoutAtIndex(int indexInParent)
        {
            if (this.widget.AsAbstractObject.GetParent() is ITopLevelWebWidgetParent parent)
            {        
                InvalidateWidgetLayoutAtIndex(parent, indexInParent);
            }
        }
 
        #endregion

        #region Parent events
        /// <summary>
        /// This function explains all cases where we need to invalidate the layout in the Grid in a newly added widget (next widget).
        /// When adding a widget in the end, in the middle, on top of a widget or on top of a grid separator we need to invalidate the sibling widget
        /// - Ex:
        /// |1 2 3 4| --> Add a widget in the position with |
        /// |1| |2 3 4 5|
        /// In this case the widget  2 3 4 5 would be invalid - We respect IntelliWarp principles!
        ///
        /// This needs to be done also when we paste a set of widgets.
        /// </summary>
        public void InvalidateWidgetLayout()
        {
            if (IsInsideGrid())
            {
                this.InvalidateWidgetLayout(this.widget.AsAbstractWidget);
            }
        }
        
        /// <summary>
        /// This function explains all cases where we need to invalidate the layout in the Grid for 2 sibling widgets.
        /// When removing a widget the next sibling should have their layout invalidated unless we delete the last widget
        /// - Ex:
        /// |1 2 3 4| --> Remove widget 3
        /// |1 2| |4|
        /// In this case 4 would be invalid - We respect IntelliWarp principles!
        /// </summary>
        public void InvalidateSiblingsLayout()
        {
            if (IsInsideGrid())
            {
                this.InvalidateNextSiblingWidgetLayout();
            }
        }
        #endregion
        
        /// <summary>
        /// Computes the intelliwarp defaults based on the px given.
        /// </summary>
        public virtual string GetIntelliWarpDefaultSize(double sizeInPx)
        {
            // The base helper rounds down to whole pixels. For example, 140.9 gives "140px".
            return ((int)sizeInPx) + "px";
        }
        public virtual string GetIntelliWarpDefaultNestedSize(double sizeInPx)
        {
            return ((int)sizeInPx) + "px";
        }

        /// <summary>
        /// This inverts the span formula by adding back one gutter and dividing by column+gutter.
        /// With 60/20, 220px gives (220+20)/80 = 3. Convert.ToInt32 rounds to the nearest integer,
        /// and halves go to the even number.
        /// </summary>
        public virtual int ConvertPxToCols(double sizeInPx, double gridWidth)
        {
            this.widget.MustBeSet();
            double gutterWidth = this.GetOwnerGutterWidth(gridWidth);
            double columnWidth = this.GetOwnerColumnWidth(gridWidth);
            return Convert.ToInt32((sizeInPx + gutterWidth) / (columnWidth + gutterWidth));
        }
        
        public static int ConvertPxToCols(double sizeInPx, int columnWidth, int gutterWidth)
        {
            return Convert.ToInt32((sizeInPx + gutterWidth) / (columnWidth + gutterWidth));
        }

        public double ConvertColsToPx(int sizeInCols, double gridWidth)
        {
            double gutterWidth = this.GetOwnerGutterWidth(gridWidth);
            double columnWidth = this.GetOwnerColumnWidth(gridWidth);
            var isSingleRecordCell = this.widget is global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordCell;
            // A single-record cell counts one gutter per column. Other widgets count one fewer,
            // matching the td and div width rules in the stylesheet. With 60/20 and 3 cols, a cell
            // is 240 and any other widget is 220.
            return sizeInCols * columnWidth + (isSingleRecordCell ? sizeInCols : sizeInCols - 1) * gutterWidth;
        }
        
        public int ConvertColsToPxUsingGridDefaults(int sizeInCols)
        {
            // This uses a fixed 60px column and 20px gutter regardless of the theme. For example,
            // 3 cols gives 220.
            return sizeInCols * 60 + (sizeInCols - 1) * 20;
        }

        /// <summary>
        /// Columns are written with a space, as in "3 col". Other units are written directly, as in
        /// "220px".
        /// </summary>
        public static string FormatSize(int size, string unit)
        {
            if (unit == "col")
                return size + " " + unit;
            return size + unit;
        }

        #region Widget events

        /// <summary>
        /// Reports the model features the widget's grid layout depends on. The layout uses none,
        /// so nothing is reported; widgets forward here from their own report.
        /// </summary>
        public virtual void AddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, global::ServiceStudio.PluginAPI.Descriptors.Properties.Property> addUsage)
        {
        }

        /// <summary>
        /// This function explains all cases where we need to update the layout in the Grid in the new widget/template being added
        /// </summary>
        public void OnAfterWidgetInit()
        {
            CheckNotReferenceElement();

            if (this.widget == null || !IsInsideGrid())
            {
                return;
            }

            // Intelli-warp - Set the width only if it is in px - Only in the widgets and not in templates
            if (this.WidgetAsGridChildWidget is AbstractWebWidget && Dimension.Width.IsSetIn(this.WidgetAsGridChildWidget.SupportedGridDimensions))
            {
                if (IsMeasureInSpecifiedUnit(this.WidgetAsGridChildWidget.Width, "px"))
                {
                    this.WidgetAsGridChildWidget.Width = this.GetIntelliWarpDefaultSize(AbstractGridLayoutHelper.GetMeasureValue(this.WidgetAsGridChildWidget.Width, "px"));
                }
            }

            // Intelli-warp - Set the caption size only if it is a single record caption
            if (this.widget is global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable widgetAsAbstractSingleRecordTable)
            {
                // A single-record table's caption width is always reset to the default for 140px
                // on init.
                widgetAsAbstractSingleRecordTable.CaptionWidth = this.GetIntelliWarpDefaultNestedSize(140d);
            }

            // Intelli-warp - Set the margin-left only if it is -Adaptive-
            if (Dimension.MarginLeft.IsSetIn(this.WidgetAsGridChildWidget.SupportedGridDimensions) && this.WidgetAsGridChildWidget.MarginLeft.IsEmpty() &&
                !this.WidgetAsGridChildWidget.GridLayout.IsWidthFillParent())
            {
                this.WidgetAsGridChildWidget.MarginLeft = "Adaptive";
            }

            // Copy the height from the previous sibling when that sibling doesn't force a wrap
            if(this.WidgetAsGridChildWidget is IGridChildWidgetWithHeight thisWidgetWithHeight)
            {
                if (this.widget.AsAbstractWidget.TryGetSiblingWidget(previous: true) is IGridChildWidgetWithHeight siblingWidgetWithHeight)
                {
                    // The height is copied only when the previous sibling is on the same row. A
                    // sibling that forces a wrap starts a different row.
                    if (!siblingWidgetWithHeight.GridLayout.WidgetForcesWrap())
                    {
                        thisWidgetWithHeight.Height = siblingWidgetWithHeight.Height;
                    }
                }
            }

            // This runs last, so it sees the width already set by the IntelliWarp steps above.
            this.TrySetAsFillParentIfEqualToParent();
        }
        
        /// <summary>
        /// This function explains all cases where we need to update the layout in the Grid in the parent widget for RemoveWidget in ANY widget
        /// </summary>
        public void OnAfterWidgetRemovedFromParent(int oldIndexInParent)
        {
            // This returns before CheckNotReferenceElement, so a widget removed from a reference
            // element does not trip that assertion.
            if (this.widget == null || this.widget.AsAbstractWidget.GetParent() is IReferenceElement)
            {
                return;
            }

            CheckNotReferenceElement();

            if (this.widget == null || !IsInsideGrid())
            {
                return;
            }
            
            // After removal, the widget that now sits at the old index is the former next sibling.
            // That sibling is the one whose row position changed.
            InvalidateSiblingWidgetLayoutAtIndex(oldIndexInParent);
        }

        /// <summary>
        /// Called after the child node has been removed
        /// The function updates the layout of the following siblings
        /// </summary>
        public void OnAfterChildWidgetRemoved(int oldIndex)
        {
            ObjectAsWebWidgetParent.MustBeSet();

            this.CheckNotReferenceElement();

            if (this.ObjectAsWebWidgetParent != null)
            {
                this.InvalidateWidgetLayoutAtIndex(this.ObjectAsWebWidgetParent, oldIndex);
            }
        }
        
        public void OnAfterChildWidgetMoved(int oldIndexInParent, int newIndexInParent)
        {        
            this.ObjectAsWebWidgetParent.MustBeSet();

            this.CheckNotReferenceElement();

            // When indexes move from the source (up -> down direction) there is no need to change the source index
            // When index moves from the destination ( down -> up direction) the source is moved after

            // This needs to be done since we user the moved widget index to change the layout for the next sibling 
            // - Ex: |0, 1, 2, 3, 4| Going from 1 -> 3 - A widget is originally placed in 4, but its requesting to be placed in 3 - Index of the next sibling from 1 is 2 but its currently 3.
            if (newIndexInParent < oldIndexInParent)
            {
                oldIndexInParent++;
            }

            this.InvalidateWidgetLayoutAtIndex(this.ObjectAsWebWidgetParent, oldIndexInParent);
            // The widget now after the moved one may lose or gain its first-in-row status, so its
            // layout is invalidated too.
            this.InvalidateWidgetLayoutAtIndex(this.ObjectAsWebWidgetParent, newIndexInParent + 1);
        }

        public void OnAfterWidgetMovedInParent(int oldIndexInParent, int newIndexInParent)
        {
            if (this.widget == null || !IsInsideGrid())
            {
                return;
            }

            // The width is fixed before invalidation, so the invalidated layouts use the new
            // width.
            TrySetWidthForSpaceLeft();

            // When indexes move from the source (up -> down direction) there is no need to change the source index
            // When index moves from the destination ( down -> up direction) the source is moved after

            // This needs to be done since we user the moved widget index to change the layout for the next sibling
            // - Ex: |0, 1, 2, 3, 4| Going from 1 -> 3 - A widget is originally placed in 4, but its requesting to be placed in 3 - Index of the next sibling from 1 is 2 but its currently 3.
            if (newIndexInParent < oldIndexInParent)
            {
                oldIndexInParent++;
            }

            this.InvalidateSiblingWidgetLayoutAtIndex(oldIndexInParent);

            // Update the destination layout
            this.InvalidateWidgetLayout(this.widget.AsAbstractWidget);
            this.InvalidateNextSiblingWidgetLayout();
        }
        #endregion

        /// <summary>
        /// This method should be used to verify if a widget should be manually resized through the mouse or not
        /// </summary>
        public string FixWidgetWidthAfterManuallyResize(int widgetWidth, double gridWidth)
        {
            int parentWidth = this.WidgetAsGridChildWidget.GridLayout.GetOwnerGridColumns();
            widgetWidth = Math.Min(widgetWidth, parentWidth);

            // Edge case where if your parent has width (fill parent) it should only count until the previous widget reaches it - in that case set (fill parent)
            if (widgetWidth == parentWidth)
            {
                return "(fill parent)";
            }
            if (widgetWidth == 0)
            {
                return null;
            }

            return InnerFixWidgetWidthAfterManuallyResize(widgetWidth);
        }

        protected virtual string InnerFixWidgetWidthAfterManuallyResize(int widgetWidth)
        {
            return AbstractGridLayoutHelper.FormatSize(widgetWidth, "col");
        }

        #region AbstractWebWidgetEvents
        /// <summary>
        /// Verifies if the widget has width default fill parent
        /// </summary>
        public bool HasWidthDefaultFillParent()
        {
            return Dimension.Width.IsSetIn(this.WidgetAsGridChildWidget.SupportedGridDimensions) && this.WidgetAsGridChildWidget.WidthDefaultValue.Equals("(fill parent)");
        }

        public void OnBeforeWidthChanged(string newValue)
        {
            CheckNotReferenceElement();

            if (!newValue.IsEmpty() && newValue.EqualsIgnoreCase("(fill parent)"))
            {
                this.WidgetAsGridChildWidget.MarginLeft = "";
            }
            else if(this.WidgetAsGridChildWidget.Width == "(fill parent)" && IsInsideGrid())
            {
                this.WidgetAsGridChildWidget.MarginLeft = "Adaptive";
            }
        }

        protected void TrySetWidthForSpaceLeft()
        {
            CheckNotReferenceElement();

            // Verify if we have a widget that may need to set (fill parent)
            // 1. New / Existing
            // 2. Behaves as fill parent by default
            // 3. Width is default (fill parent)
            if (!this.widget.New || !BehavesAsFillParentByDefault() || !IsWidthFillParent())
            {
                return;
            }

            // Verify if we have a widget that may need to set (fill parent)
            // 1. Widget is in the middle of the parent - Not the first or last child - IntelliWarp specification to set the width to what is left
            // 2. Parent is a fill parent legacy widget - Ex: Before grid we could drag and drop to a container/webblock
            if (!BehavesAsFirstChild() && !BehavesAsLastChild())
            {
                this.WidgetAsGridChildWidget.Width = AbstractGridLayoutHelper.FormatSize(1, "col");
                return;
            }

            // ParentWidth might be local since we are sizing things in columns. Parent must be in columns to set it up
            // In such cases setting its width in such way will make the scroll push the next widgets
            int parentWidth = this.GetWidgetMaxWidth();

            // ColumnsLeft is used to scale a widget based on the width we have left to the end
            // ColumnsLeft == ParentWidth if there is no widget before
            int widthLeft = this.GetColumnsLeft(parentWidth);

            // ParentWidth and WidthLeft give you error only if you don't have a parent in grid columns
            if (parentWidth == AbstractGridLayoutHelper.ErrorComputingColumnsLeft || widthLeft == AbstractGridLayoutHelper.ErrorComputingColumnsLeft)
            {
                return;
            }
                
            // A width is set only when some space remains and that space is less than both the
            // parent width and the grid's column count. Otherwise the widget keeps fill parent.
            if (widthLeft > 0
                && widthLeft != parentWidth
                && widthLeft < this.WidgetAsGridChildWidget.GridLayout.GetOwnerGridColumns())
            {
                WidgetAsGridChildWidget.Width = AbstractGridLayoutHelper.FormatSize(widthLeft, "col");
            }
        }
        
        /// <summary>
        /// If a widget has width "n cols" and it is the only in its parent and gutter is 20px it is considered to be (fill parent) due to possible rounding errors
        /// </summary>
        protected void TrySetAsFillParentIfEqualToParent()
        {
            CheckNotReferenceElement();
            if (!this.widget.New || IsWidthFillParent() || IsWidthWrapContent() || !Dimension.Width.IsSetIn(this.WidgetAsGridChildWidget.SupportedGridDimensions))
            {
                return;
            }
            
            // If the widget behaves as (fill parent) and its width is the same a the screen size* - Change to (fill parent)
            // *parent can be ancestor (UI -> Container -> Table -> TR -> TD -> Input
            if (this.widget.AsAbstractObject.GetParent() is IGridChildWidget parent && Dimension.Width.IsSetIn(parent.SupportedGridDimensions) && parent.Width == this.WidgetAsGridChildWidget.Width)
            {
                this.WidgetAsGridChildWidget.Width = "(fill parent)";
            }
        }

        /// <summary>
        /// Calculates how many columns the widget has left to use in its parent
        ///
        /// In case the width cannot be computed, returns ErrorComputingColumnsLeft.
        /// </summary>
        /// <param name="parentWidth"></param>
        /// <returns></returns>
        protected int GetColumnsLeft(int parentWidth)
        {
            int result = parentWidth;

            // A parent width of zero or less cannot be split.
            if (result <= 0)
            {
                return AbstractGridLayoutHelper.ErrorComputingColumnsLeft;
            }

            // When the previous sibling forces a wrap, this widget starts a row and the whole
            // parent width is available.
            if (this.SiblingWidgetForcesWrap(this.WidgetAsGridChildWidget, true))
            {
                return result;
            }
            
            var siblingWidget = widget;
            while (true)
            {
                siblingWidget = (IAbstractWebWidget)siblingWidget.AsAbstractWidget.TryGetSiblingWidget(previous: true);
                if (siblingWidget == null)
                    break;

                if (!(siblingWidget is IGridChildWidget siblingGridItem))
                {
                    return AbstractGridLayoutHelper.ErrorComputingColumnsLeft;
                }
            
                // There is no need to do extra calculations if the first parent found has a fill parent
                if (siblingGridItem.GridLayout.IsWidthFillParent())
                {
                    break;
                }

                // We cannot calculate the remaining space if the url doesn't has all properties defined with columns
                // Note that it is possible that all widths are undefined at this point.
                if (!UsesGridDimensions(siblingGridItem))
                {
                    return AbstractGridLayoutHelper.ErrorComputingColumnsLeft;
                }
                
                result -= AbstractGridLayoutHelper.GetWidgetSpaceInColumns(siblingGridItem);

                // Widget width is bigger than the parent width - View must be split into two parts
                // Example: widget Width: 11 col - ColumnsLeft: 3
                if (result < 0)
                {
                    return result;
                }

                // Condition to know when next widget behaves as if widthLeft == parentWidth
                if (this.BehavesAsFirstChild(siblingGridItem) || this.IsWidthFillParent(siblingGridItem))
                {
                    break;
                }
            }

            return result;
        }
        /// <summary>
        /// This climbs through fill-parent ancestors until it finds one sized in columns or a grid
        /// container, whose width is the owner's column count. Any other ancestor gives the error
        /// value.
        /// </summary>
        public int GetParentWidthIfInCols()
        {
            IGridChildWidget parentWidget = this.WidgetAsGridChildWidget;

            while (true)
            {
                parentWidget = parentWidget.FindParent<IGridChildWidget>(true);
                
                // Example: the first time this code is called (initialized) - there is no parent
                if (parentWidget == null || !Dimension.Width.IsSetIn(parentWidget.SupportedGridDimensions))
                {
                    return AbstractGridLayoutHelper.ErrorComputingColumnsLeft;
                }
                
                if (IsMeasureInSpecifiedUnit(parentWidget.Width, "col"))
                {
                    return (int)GetMeasureValue(parentWidget.Width, "col");
                }
                if (IsGridContainer(parentWidget as AbstractWidget))
                {
                    return this.WidgetAsGridChildWidget.GridLayout.GetOwnerGridColumns();
                }
                
                // If you resize a widget with (fill parent) and there is no space left to place it - It will be wrapped
                // Due to the widget being in a new line with width (fill parent) we need to compute if the space left is enough for the new widget - fallback:
                // | A | B | C | -- User resizes A
                // | A | B |
                // | C |
                // In order to check that we go to the parent and verify if there is space left - In this case we can try to find a parent and take its space
                if (!parentWidget.GridLayout.IsWidthFillParent())
                {
                    break;
                }
            }

            return ErrorComputingColumnsLeft;
        }
        
        /// <summary>
        /// Returns the amount of columns a widget occupies in grid units (uses gutter/margin dimensions)
        /// </summary>
        /// <param name="widget"></param>
        /// <returns></returns>
        protected static int GetWidgetSpaceInColumns(IGridChildWidget widget)
        {
            // Callers must check UsesGridDimensions first. This asserts instead of returning an
            // error.
            AbstractGridLayoutHelper.UsesGridDimensions(widget).MustBeTrue();
            // Adaptive and "0" margins add nothing. For example, width "4 col" with margin "2 col"
            // takes 6 columns.
            return (int)GetMeasureValue(widget.Width, "col") +
                (IsMarginLeftAdaptive(widget) || widget.MarginLeft == "0" ? 0 : (int)GetMeasureValue(widget.MarginLeft, "col"));
        }

        /// Verifies if the width and margin-left are in Cols Dimensions
        protected static bool UsesGridDimensions(IGridChildWidget widget)
        {
            return Dimension.Width.IsSetIn(widget.SupportedGridDimensions) && AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(widget.Width, "col") &&
                (IsMarginLeftAdaptive(widget) || AbstractGridLayoutHelper.IsMeasureInSpecifiedUnit(widget.MarginLeft, "col") || widget.MarginLeft == "0");
        }

        public bool IsWidthFillParent()
        {
            return IsWidthFillParent(this.WidgetAsGridChildWidget);
        }
        
        public bool SupportsWidthInCols => IsInsideGrid() && Dimension.Width.IsSetIn(WidgetAsGridChildWidget.SupportedGridDimensions) && (WidgetAsGridChildWidget is not global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordCell cell || cell.Type != SingleRecordCellType.Caption);
        
        protected bool IsWidthFillParent(IGridChildWidget widget)
        {
            return Dimension.Width.IsSetIn(widget.SupportedGridDimensions) && "(fill parent)".Equals(widget.Width);
        }

        public bool IsWidthWrapContent()
        {
            // A null width means wrap content, which is different from an empty string.
            return Dimension.Width.IsSetIn(WidgetAsGridChildWidget.SupportedGridDimensions) && WidgetAsGridChildWidget.Width is null;
        }
        
        public bool IsMarginLeftAdaptive()
        {
            return IsMarginLeftAdaptive(this.WidgetAsGridChildWidget);
        }
        protected static bool IsMarginLeftAdaptive(IGridChildWidget widget) 
        {
            return Dimension.MarginLeft.IsSetIn(widget.SupportedGridDimensions) && widget.MarginLeft.EqualsIgnoreCase("Adaptive");
        }
        
        /// <summary>
        /// "(fill parent)", null, "Adaptive" and any column measure all count as grid units.
        /// </summary>
        public static bool IsMeasureInGridUnits(string measure)
        {
            return measure.EqualsIgnoreCase("(fill parent)") || object.Equals(measure, null) || measure.EqualsIgnoreCase("Adaptive") || IsMeasureInSpecifiedUnit(measure, "col");
        }
        #endregion

        public static bool IsMeasureInSpecifiedUnit(string measure, string units)
        {
            if (measure.IsEmpty())
                return false;            

            // Whitespace is removed before the suffix check, so "3 col" and "3col" both match. The
            // text before the suffix must parse as a double.
            measure = measure.WithoutWhiteSpace();

            if (!measure.EndsWith(units))
                return false;

            double measureInUnits;
            return double.TryParse(measure.RightCut(units.Length), out measureInUnits);
        }

        public static double GetMeasureValueAndUnit(string measure, out string unit)
        {
            // Units are tried in the order col, px, pt. If none matches, unit stays null and is
            // passed on as null.
            unit = null;
            if (IsMeasureInSpecifiedUnit(measure, "col")) 
            { unit = "col"; }
            else if (IsMeasureInSpecifiedUnit(measure, "px")) 
            { unit = "px"; }
            else if (IsMeasureInSpecifiedUnit(measure, "pt")) 
            {unit = "pt"; }
            return GetMeasureValue(measure, unit);
        }

        public static double GetMeasureValue(string measure, string unit)
        {
            return OmlAttrParser.GetMeasureValue(measure, unit);
        }

        protected IGridChildWidget WidgetAsGridChildWidget => (IGridChildWidget)this.widget;

        /// <summary>
        /// A helper built from an owner has no widget, so the owner node serves as the parent
        /// instead.
        /// </summary>
        protected ITopLevelWebWidgetParent ObjectAsWebWidgetParent
        {
            get
            {
                if (this.widget == null)
                {
                    return this.contentNode;
                }

                return (ITopLevelWebWidgetParent)this.widget;
            }
        }

        /// <summary>
        /// Verifies if the widget is a container that uses the grid container css class
        /// </summary>
        public static bool IsGridContainer(AbstractWidget widget)
        {
            if (widget == null)
            {
                return false;
            }

            // A placeholder argument is judged by its placeholder parameter. A widget that merely
            // behaves as a container is judged by its own classes.
            IHtmlElement container = (widget as Model.Interfaces.WebWidgetInterfaces.IContainer) as IHtmlElement ?? (widget as IPlaceholderArgumentWidget)?.GetPlaceholderParameter() as IHtmlElement;

            if (container == null && widget.BehavesAs<IContainerWidgetDescriptor>())
            {
                container = widget as IHtmlElement;
            }

            return container != null && container.CssClasses.Contains("ThemeGrid_Container");
        }

        public int GetOwnerGridColumns()
        {
            this.widget.MustBeSet();
            return GetOwnerGridColumns(this.widget.Owner);
        }

        public bool IsVerticallyResizable(IHtmlElementContext context)
        {
            return this.widget is IGridChildWidgetWithHeight heightWidget && heightWidget.IsVerticallyResizableWithMouse;
        }

        public static int GetOwnerGridColumns(IWidgetOwner widgetOwner)
        {
            widgetOwner.MustBeSet();
            // This uses the column count of the first theme with a grid. The theme must not be
            // null.
            return widgetOwner.GetThemeBeingUsed().AndCheckNotNull().GetFirstThemeWithGrid().GridColumns;
        }

        /// <summary>
        /// Reference elements must not reach grid layout changes, except while the module is
        /// upgrading or merging.
        /// </summary>
        protected void CheckNotReferenceElement()
        {
            (this.widget is IReferenceElement && !IsUpgradingOrMerging()).MustBeFalse();
        }
    }
}
