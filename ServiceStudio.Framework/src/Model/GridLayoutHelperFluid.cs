namespace ServiceStudio.Model
{
    using PluginAPI.Model;
    using Interfaces;
    using BridaNia.RuntimeCommon;
    using static WebWidgets;
    using System;
    using System.Linq;
    using BridaNia.Model.Implementation.Enumerations;

    /// <summary>
    /// Helper class to calculate things related to grid layout, since grid will be available in the base theme, we need to support both
    /// grids in owner and grids in children, based on what owner indicates
    /// </summary>
    public class GridLayoutHelperFluid : AbstractGridLayoutHelper
    {
        /// <summary>
        /// Built on a content node only, so the members that read this.widget must not be called on
        /// this instance.
        /// </summary>
        public GridLayoutHelperFluid(IWebWidgetOwner contentNode)
        {
            this.contentNode = contentNode;
        }

        /// <summary>
        /// Built on a widget, which every size, gutter and theme lookup below goes through.
        /// </summary>
        public GridLayoutHelperFluid(IAbstractWebWidget widget)
        {
            this.widget = widget;
        }

        public override string GetIntelliWarpDefaultSize(double sizeInPx)
        {
            return GetIntelliWarpDefaultSize(sizeInPx, false);
        }

        /// <summary>
        /// Returns a default IntelliWarp size, based on the available parent grid size
        /// </summary>
        private string GetIntelliWarpDefaultSize(double sizeInPx, bool nested)
        {
            bool foundWidgetFillingWidth = false;
            // Not nested starts from the widget's parent; nested starts from the widget itself, so
            // its own natural width also scales the size.
            var parent = nested ? this.widget as IGridChildWidget : this.widget.GetParent() as IGridChildWidget;
            double expansionFactor = 1;

            while (parent != null)
            {
                // Each naturally sized ancestor magnifies the size by total columns over its own
                // columns, e.g. 12 columns over a 6 col parent gives a factor of 2, and two such
                // parents give 4.
                if (parent.GridLayout.ComputeEffectiveWidth() == EffectiveWidthType.Naturally && !foundWidgetFillingWidth)
                {
                    // we need to sum all paternal lineage of fill widths, because there might be the case that we have a parent that has natural layout and another one of it's parents
                    // has a fill width for example, and we need to keep this value to apply to the dragged widget
                    expansionFactor *= this.GetOwnerGridColumns() / GetMeasureValue(parent.Width, "col");
                }
                else
                {
                    // we found a node with fill width, no need to increase nesting anymore
                    foundWidgetFillingWidth = true;
                    // this break is important to be here, because we need to calculate the sum while our expansion is natural
                    break;
                }

                // A custom placeholder is stepped over, so the walk goes on to the grid child
                // above it.
                if (parent.GetParent() is CustomPlaceholderWidget ph)
                {
                    parent = ph.GetParent() as IGridChildWidget;
                }
                else
                {
                    parent = parent.GetParent() as IGridChildWidget;
                }
            }
            
            sizeInPx = sizeInPx * expansionFactor;
            int gridWidth = GetOwnerDefaultGridSize();

            // Once the scaled size reaches the default grid width, no column count can be smaller
            // than the full grid.
            if (gridWidth <= sizeInPx)
            {
                return "(fill parent)";
            }

            // Rounds up so that a partial column still fits the content, e.g. 300px on a 1200px,
            // 12 column grid gives 3 col.
            int gridWidthInCols = (int)Math.Ceiling(sizeInPx / gridWidth * this.GetOwnerGridColumns());

            // Rounding up can reach the full column count, which is also shown as fill parent.
            if (gridWidthInCols >= this.GetOwnerGridColumns())
            {
                return "(fill parent)";
            }

            return FormatSize(gridWidthInCols, "col");
        }

        public override double GetOwnerGutterWidth(double gridWidth)
        {
            return GetGutterWidth(GetOwnerColumnWidth(gridWidth), this.GetOwnerGutterPercentage());
        }

        internal static double GetGutterWidth(double columnWidth, double gutterPercentage)
        {
            return Math.Max(0, gutterPercentage * columnWidth);
        }

        public override double GetOwnerColumnWidth(double gridWidth)
        {
            return GetColumnWidth(gridWidth, this.GetOwnerGridColumns(), this.GetOwnerGutterPercentage());
        }

        internal static double GetColumnWidth(double gridWidth, int gridCols, double gutterPercentage)
        {
            // With n columns and n-1 gutters each a fraction of a column, width = gridWidth / (n +
            // (n-1) * fraction); the result is never less than 1, which keeps later divisions away
            // from zero.
            return Math.Max(1, gridWidth / (gridCols + (gridCols -1 ) * gutterPercentage));
        }

        /// <summary>
        /// Gets minimum value in pixels for the specific widget owner (application or screentemplate)
        /// </summary>
        public int? GetOwnerGridMinWidth()
        {
            return this.widget.Owner.GetThemeBeingUsed().AndCheckNotNull().GetFirstThemeWithGrid().MinWidth;
        }

        /// <summary>
        /// Gets maximum value in pixels for the specific widget owner (application or screentemplate)
        /// </summary>
        public int? GetOwnerGridMaxWidth()
        {
            return this.widget.Owner.GetThemeBeingUsed().AndCheckNotNull().GetFirstThemeWithGrid().MaxWidth;
        }

        public int GetOwnerGridGutterSize()
        {
            return this.widget.Owner.GetThemeBeingUsed().AndCheckNotNull().GetFirstThemeWithGrid().GutterPercentage;
        }

        public int GetOwnerDefaultGridSize()
        {
            var theme = this.widget.Owner.GetThemeBeingUsed().AndCheckNotNull();
            theme = theme.GetFirstThemeWithGrid().AndCheckNotNull();
            // N columns with N gutters, minus the one trailing gutter, e.g. 12 * (60 + 20) - 20 =
            // 940.
            return theme.GridColumnsDefaultValue * (theme.ColumnWidthDefaultValue + theme.GutterWidthDefaultValue) - theme.GutterWidthDefaultValue;
        }

        public override string GetIntelliWarpDefaultNestedSize(double sizeInPx)
        {
            return GetIntelliWarpDefaultSize(sizeInPx, true);
        }

        public override string GetSmallInputSize()
        {
            return FormatSize(6, "col");
        }

        public override int ConvertPxToCols(double sizeInPx, double gridWidth)
        {
            this.widget.MustBeSet();

            // if grid width is zero, use the owner grid width
            gridWidth = gridWidth == 0 ? this.GetOwnerDefaultGridSize() : gridWidth;

            double gutterWidth = this.GetOwnerGutterWidth(gridWidth);
            double columnWidth = this.GetOwnerColumnWidth(gridWidth);

            // Each column after the first brings one gutter, so a gutter is added to the size
            // before dividing by column plus gutter and rounding to the nearest count.
            return Convert.ToInt32((sizeInPx + gutterWidth) / (columnWidth + gutterWidth));
        }

        private double GetOwnerGutterPercentage()
        {
            var owner = widget.Owner;
            owner.MustBeSet();

            var theme = owner.GetThemeBeingUsed().AndCheckNotNull();

            // The theme stores the gutter as a whole percentage; it is turned into a fraction of a
            // column and kept at zero or above.
            return Math.Max(0, theme.GetFirstThemeWithGrid().GutterPercentage / 100.0);
        }

        #region Support Code

        public override bool DisplayGridInParent
        {
            get { return true; }
        }

        protected override int GetWidgetMaxWidth()
        {
            return this.GetOwnerGridColumns();
        }

        public override bool IsFixed
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
