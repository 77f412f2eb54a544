/*
 * Shows a modal text prompt and returns the text the user confirmed. The return is null when the
 * dialog closes by any path other than confirm. Custom and help buttons appear only when their
 * handlers are non-null.
 */
using ServiceStudio.View;
using ServiceStudio.Presenter.DialogWindows;
using System;

namespace ServiceStudio.Presenter
{
    public class PromptInputProvider : AbstractPromptInputProvider
    {
        public override string PromptInput(
            string title,
            string prompt,
            string defaultValue,
            ITopLevelPresenter topLevelPresenter,
            Action helpButtonClickHandler,
            Action customButtonClickHandler = null,
            string customButtonLabel = null)
        {
            // Captured by the confirm handler. It stays null unless that handler runs before
            // DisplayModal returns.
            string result = null;
            (IDialogPresenter dialogPresenter, IDialogView dialogView, IPromptInputView promptInputView) =
                topLevelPresenter.CreateDialog<IPromptInputView>(DialogSizeType.Wider, title);

            dialogView.Type = DialogType.PromptInput;

            // The prompt text, default value and custom label are handed over only when the view
            // raises this request.
            promptInputView.GetPromptInputInfo += () => new PromptInputInfo
            {
                prompt = prompt,
                defaultValue = defaultValue,
                customButtonLabel = customButtonLabel
            };

            promptInputView.InputType = PromptInputType.Normal;

            if (customButtonClickHandler != null)
            {
                promptInputView.ShowCustomButton = true;
                promptInputView.CustomButtonClicked += () => customButtonClickHandler();
            }

            if (helpButtonClickHandler != null)
            {
                promptInputView.ShowHelpButton = true;
                promptInputView.HelpButtonClicked += () => helpButtonClickHandler();
            }

            // Cancel only closes the dialog, so result stays null.
            promptInputView.CancelButtonClicked += () => dialogPresenter.Close();
            promptInputView.ConfirmButtonClicked += (input) =>
            {
                result = input;
                dialogPresenter.Close();
            };

            promptInputView.Load();
            dialogPresenter.DisplayModal();

            // Read after DisplayModal returns, so it holds whatever the confirm handler stored.
            return result;
        }
    }
}
