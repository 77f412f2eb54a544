/*
 * Describes a widget placed in a grid layout. Its width and margins are settable strings,
 * alongside effective enumerated values, a default width and a grid layout helper.
 */
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model.Interfaces
{
    public interface IGridChildWidget : IObjectWithSizeProperties, IWidget
    {
        public string Width { get; set; }
        public string MarginLeft { get; set; }
        public string MarginTop { get; set; }

        public string WidthDefaultValue { get; }

        public EffectiveWidthType EffectiveWidth { get; }

        public EffectiveMarginLeftType EffectiveMarginLeft { get; }

        AbstractGridLayoutHelper GridLayout { get; }

        // Not all widgets will use all dimensions
        public Dimension SupportedGridDimensions { get; }

        /// <summary>
        /// Keeps two separate invalidation calls: one for the cached layout properties and one for
        /// the grid layout itself.
        /// </summary>
        public void InvalidateLayoutCacheProperties();
        public void InvalidateGridLayout();
    }
}
