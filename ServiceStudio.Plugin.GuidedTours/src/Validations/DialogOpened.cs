/*
 * Validation that a dialog is open. The dialog is identified by the text that
 * EnumHelper.GetEnumDescription returns for the chosen title.
 */
using BridaNia.GuidedTour.Framework.Validation;
using System.ComponentModel;

namespace ServiceStudio.Plugin.GuidedTours.Validations
{
    public class DialogOpened : GuidedTourValidationResult
    {
        public enum DialogTitle
        {
            /// <summary>
            /// This text is the value handed to the check, rather than the member name NewScreen.
            /// </summary>
            [Description("New Screen")]
            NewScreen
        }

        public DialogOpened(DialogTitle dialogTitle) : base(GuidedTourValidation.DialogIsOpened, EnumHelper.GetEnumDescription(dialogTitle)) { }
    }
}
