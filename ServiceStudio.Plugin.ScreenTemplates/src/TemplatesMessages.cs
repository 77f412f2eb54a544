/*
 * Holds fixed English text for two dialogs: a warning that a new screen may not match its preview,
 * and a prompt asking which email templates are wanted.
 */
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Plugin.ScreenTemplates
{
    public static class TemplatesMessages
    {
        public const string ThemeIncompatiblePopupButtonCreate = "Create Anyway";
        public const string ThemeIncompatiblePopupButtonCancel = "Cancel";
        public const string ThemeIncompatiblePopupTitle = "Incompatible Themes";
        public const string ThemeIncompatiblePopupMessage = "The Screen you are about to create may look different than the preview.";

        /// <summary>
        /// Identifier for the dialog rather than visible text; the constants below supply its
        /// title, heading and input hint.
        /// </summary>
        public const string EmailTemplatesFeedbackDialogId = "EmailTemplatesDialog";
        public const string EmailTemplatesFeedbackDialogTitle = "Looking for something different?";
        public const string EmailTemplatesFeedbackDialogContentTitle = "What email templates are you looking for?";
        public const string EmailTemplatesFeedbackDialogInputPlaceholder = "Describe what kind of email template would be useful to your business needs.";
    }
}
