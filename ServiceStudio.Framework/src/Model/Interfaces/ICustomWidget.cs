/*
 * Describes a custom widget that can sit in a grid and carry extended properties. It exposes
 * read-only layout values beside a descriptor typed from the plugin API.
 */
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface ICustomWidget : IWebCustomWidget,
            IGridChildWidget,
            IAbstractTopLevelWidget,
            IObjectWithExtendedProperties
        {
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

            EffectiveWidthType EffectiveWidth
            {
                get;
            }

            EffectiveMarginLeftType EffectiveMarginLeft
            {
                get;
            }

            /// <summary>
            /// The only member here typed from the plugin API descriptors namespace; the rest are
            /// layout strings or effective enum values.
            /// </summary>
            ICustomWidgetDescriptor CustomWidgetDescriptor
            {
                get;
            }
        }
    }
}
