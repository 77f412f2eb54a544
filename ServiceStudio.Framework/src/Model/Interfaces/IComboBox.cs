/*
 * Describes a combo box through getters. Its bases and its five layout members are the same set
 * IAbstractInput declares, yet it does not derive from IAbstractInput. A method that takes an
 * IAbstractInput therefore will not accept an IComboBox, and the two member lists must be kept
 * alike by hand.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IComboBox : ISubmittableWidget,
            ILegacyWidgetWithFormatting,
            IWidgetWithMandatory,
            IObjectWithSizeProperties,
            IGridChildWidget,
            IAbstractTopLevelWidgetWithParentEditRecordAndValidation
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
