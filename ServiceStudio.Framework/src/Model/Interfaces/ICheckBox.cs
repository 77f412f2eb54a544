/*
 * Describes a check box through getters, with no logic of its own. Its layout members match
 * IAbstractInput's, but it does not derive from that interface, and it does not itself list
 * IWidgetWithMandatory or ILegacyWidgetWithFormatting.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface ICheckBox : ISubmittableWidget,
            IAbstractTopLevelWidgetWithParentEditRecordAndValidation,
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
