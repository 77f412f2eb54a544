/*
 * Declares a read-only layout contract for a server placeholder: alignment and style, raw text for
 * width, height and margins, and the resolved effective width and left margin. Implementers supply
 * every value, and callers only read them.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        /// <summary>
        /// Server placeholder with full layout properties: alignment, style, size and margins.
        /// </summary>
        public interface IPlaceholder : IServerPlaceholderWidget,
            ILegacyWidgetWithFormatting,
            IAbstractTopLevelWidget,
            IObjectWithSizeProperties,
            IGridChildWidgetWithHeight,
            IObjectWithExtendedProperties
        {
            Align Align
            {
                get;
            }

            string Style
            {
                get;
            }

            string Width
            {
                get;
            }

            string MarginLeft
            {
                get;
            }

            string MarginTop
            {
                get;
            }

            /// <summary>
            /// Resolved width, kept apart from the raw Width text above.
            /// </summary>
            EffectiveWidthType EffectiveWidth
            {
                get;
            }

            EffectiveMarginLeftType EffectiveMarginLeft
            {
                get;
            }

            /// <summary>
            /// Height is text, like Width, so implementers decide how it is parsed and which units
            /// it carries.
            /// </summary>
            string Height
            {
                get;
            }
        }
    }
}
