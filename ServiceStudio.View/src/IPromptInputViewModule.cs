/*
 * Exposes the prompt input view, an info-fetch event, cancel, confirm, custom and help click
 * events, the input type, and flags for the custom and help buttons.
 */
namespace ServiceStudio.View;

public interface IPromptInputViewModule
{
    IPromptInputView View { get; }

    event PromptInputViewCancelButtonClickedEventHandler CancelButtonClicked;
    event PromptInputViewConfirmButtonClickedEventHandler ConfirmButtonClicked;
    event PromptInputViewCustomButtonClickedEventHandler CustomButtonClicked;
    event PromptInputViewGetPromptInputInfoEventHandler GetPromptInputInfo;
    event PromptInputViewHelpButtonClickedEventHandler HelpButtonClicked;

    PromptInputType InputType { get; set; }

    bool ShowCustomButton { get; set; }

    bool ShowHelpButton { get; set; }
}
