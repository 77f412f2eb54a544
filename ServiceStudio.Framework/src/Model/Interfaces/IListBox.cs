/*
 * Describes a list box through getters: a ListBoxSelectionMode, layout strings with effective
 * forms for width and left margin, and a Height string.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IListBox : ISubmittableWidget,
            ILegacyWidgetWithFormatting,
            IAbstractTopLevelWidgetWithParentEditRecordAndValidation,
            IObjectWithSizeProperties,
            IGridChildWidgetWithHeight
        {
            ListBoxSelectionMode SelectionMode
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

            EffectiveWidthType EffectiveWidth
            {
                get;
            }

            EffectiveMarginLeftType EffectiveMarginLeft
            {
                get;
            }

            /// <summary>
            /// Height is a string here, as on IButton and ITable, while IInput declares it as int?.
            /// Code that reads heights across widgets has to handle both types.
            /// </summary>
            string Height
            {
                get;
            }
        }
    }
}
