/*
 * Prompt input dialog: the view pulls its info and reports confirm with the entered value, plus
 * help, cancel and custom button clicks.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// String is 0, the enum default.
    /// </summary>
    public enum PromptInputType
    {
        String,
        // chosen: the tree holds no value for this
        Normal
    }

    public delegate PromptInputInfo PromptInputViewGetPromptInputInfoEventHandler();

    public delegate void PromptInputViewConfirmButtonClickedEventHandler(string value);

    public delegate void PromptInputViewHelpButtonClickedEventHandler();

    public delegate void PromptInputViewCancelButtonClickedEventHandler();

    public delegate void PromptInputViewCustomButtonClickedEventHandler();
}
