/*
 * Describes a file-name input through getters. Style, visibility and the parent edit record come
 * from IAbstractTopLevelWidgetWithParentEditRecord. It adds string Width, MarginLeft and
 * MarginTop, with effective enum forms for width and left margin but none for MarginTop.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IInputFilename : ISubmittableWidget,
            ILegacyWidgetWithFormatting,
            IObjectWithSizeProperties,
            IGridChildWidget,
            IAbstractTopLevelWidgetWithParentEditRecord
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
        }
    }
}
