/*
 * Describes an image widget through getters: its ImageType, the module image it shows, a Style and
 * layout values. It joins a web image interface with a general image interface, and it also takes
 * size, grid and extended-property bases.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IImage : IImageWebWidget, IImageWidget,
            ILegacyWidgetWithFormatting,
            IAbstractTopLevelWidget,
            IObjectWithExtendedProperties,
            IObjectWithSizeProperties,
            IGridChildWidget
        {
            ImageType Type
            {
                get;
            }

            /// <summary>
            /// The module image the widget shows, when it shows one.
            /// </summary>
            AbstractImage ActualImage
            {
                get;
            }

            string Style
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
            /// EffectiveWidth is declared here without a string Width beside it, unlike the other
            /// layout interfaces in this group.
            /// </summary>
            EffectiveWidthType EffectiveWidth
            {
                get;
            }
            EffectiveMarginLeftType EffectiveMarginLeft
            {
                get;
            }
        }
    }
}
