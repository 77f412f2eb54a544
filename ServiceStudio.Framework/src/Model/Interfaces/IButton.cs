/*
 * Describes a button as read-only getters only. IsDefault, visibility, Style and the parent edit
 * record come through IAbstractSubmitWidget, and the button adds an Example string and layout
 * values: Width, MarginLeft, MarginTop and Height are strings that nothing here parses.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.Interfaces
{
    public static partial class WebWidgetInterfaces
    {
        public interface IButton : IAbstractSubmitWidget, IGridChildWidgetWithHeight
        {
            string Example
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
            string Height
            {
                get;
            }
        }
    }

}
