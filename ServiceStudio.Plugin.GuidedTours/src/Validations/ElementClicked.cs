/*
 * Validation that an element was clicked. The element is identified by the text that
 * EnumHelper.GetEnumDescription returns for the chosen label.
 */
using BridaNia.GuidedTour.Framework.Validation;
using System.ComponentModel;

namespace ServiceStudio.Plugin.GuidedTours.Validations
{
    public class ElementClicked : GuidedTourValidationResult
    {
        public enum ElementLabel
        {
            /// <summary>
            /// This text is the value handed to the check, rather than the member name
            /// NewApplication.
            /// </summary>
            [Description("New Application")]
            NewApplication
        }

        public ElementClicked(ElementLabel elementLabel) : base(GuidedTourValidation.ElementClicked, EnumHelper.GetEnumDescription(elementLabel)) { }
    }
}
