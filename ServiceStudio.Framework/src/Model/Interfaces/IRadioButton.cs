/*
 * Describes a radio button through getters. Style, visibility and the parent edit record come from
 * IAbstractTopLevelWidgetWithParentEditRecord. The button adds string Width, MarginLeft and
 * MarginTop, plus effective values for width and left margin.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IRadioButton : ISubmittableWidget,
            IAbstractTopLevelWidgetWithParentEditRecord,
            IObjectWithSizeProperties,
            IGridChildWidget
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
