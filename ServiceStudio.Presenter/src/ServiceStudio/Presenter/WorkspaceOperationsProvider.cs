/*
 * Gives plugins one object for showing messages, confirmations, prompts, wait screens, file
 * pickers, custom dialogs and feedback forms, each routed through the top-level presenter
 * recovered from the caller's context. Every public method first casts the context to
 * ITopLevelPresenter. When that cast fails, the method skips the UI and falls back: it returns
 * false, Cancel, null or the given default, or runs the operation directly. Otherwise it converts
 * plugin API values such as message kinds, buttons, help references and feedback sources into
 * runtime definitions. It then hands them to Runtime.Instance, the prompt and message providers or
 * SingletonBase.Instance. No state is kept beyond the shared instance.
 */
using System;
using System.Collections.Generic;

using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.View;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Framework.Messages;

namespace ServiceStudio.Presenter
{
    public sealed class WorkspaceOperationsProvider : IWorkspaceOperationsProvider
    {
        /// <summary>
        /// Created eagerly when the type is first used; the private constructor leaves this as the
        /// only instance.
        /// </summary>
        private static readonly WorkspaceOperationsProvider instance = new WorkspaceOperationsProvider();

        public static WorkspaceOperationsProvider Instance { get { return instance; } }

        private WorkspaceOperationsProvider() { }

        /// <summary>
        /// The as-cast yields null both for a null context and for one that is not a top-level
        /// presenter, and every caller checks for that null.
        /// </summary>
        private ITopLevelPresenter GetTopLevelPresenter(IContext context)
        {
            return context as ITopLevelPresenter;
        }

        public bool ShowLoginDialog(IContext context)
        {
            // With no presenter the null-conditional chain falls through to false, so the login is
            // reported as not completed.
            return GetTopLevelPresenter(context)?.ShowLoginDialog() ?? false;
        }

        public void ShowMessage(IContext context, string title, string message, DialogMessageType type, string helpRef = null)
        {
            // Forwards with no extra information to the overload that builds its text from a
            // predefined message id.
            ShowMessage(context, title, message, (string)null, type, helpRef);
        }

        public MessageButtonResult ShowMessage(IContext context, string title, string message, DialogMessageType type, MessageButton[] btns, string helpRef = null)
        {
            // Leaves both the default and the cancel button undesignated.
            return ShowMessage(context, title, message, type, btns, MessageDefinition.ButtonType.None, MessageDefinition.ButtonType.None, helpRef);
        }

        public MessageButtonResult ShowMessage(IContext context, string title, string message, DialogMessageType type, MessageButton[] btns, MessageDefinition.ButtonType defaultButton, MessageDefinition.ButtonType cancelButton, string helpRef = null)
        {
            var topLevelPresenter = GetTopLevelPresenter(context);

            if (topLevelPresenter == null)
            {
                return MessageButtonResult.Cancel;
            }

            var msgType = MessageType.Info;
            // Information maps to Info, Warning to Warning, and every other value, including
            // errors, maps to Danger, so the initial Info is always overwritten.
            switch (type)
            {
                case DialogMessageType.Information: msgType = MessageType.Info; break;
                case DialogMessageType.Warning: msgType = MessageType.Warning; break;
                default: msgType = MessageType.Danger; break;
            }

            int intHelpRef;
            // A null or non-numeric helpRef fails to parse and leaves intHelpRef at 0: "123" gives
            // 123, while "abc" or null gives 0. Unlike the extraInfo overload, the value is passed
            // on either way.
            bool isValidIntHelpRef = int.TryParse(helpRef, out intHelpRef);
            // btns must not be null, because the conversion reads its Length.
            MessageDefinition msg = new MessageDefinition("!Generic.Message", msgType, title, message, string.Empty, string.Empty, string.Empty, string.Empty, intHelpRef, false, ConvertFromPluginAPIButton(btns), defaultButton, cancelButton);
            var result = Runtime.Instance.ShowMessage(topLevelPresenter, msg, new IMessageRichContent[0]);
            // Only Yes becomes OK and every other result becomes Cancel, so a caller with several
            // secondary buttons cannot tell which one was pressed.
            if (result == ShowMessageResult.Yes)
            {
                return MessageButtonResult.OK;
            }
            else
            {
                return MessageButtonResult.Cancel;
            }
        }

        /// <summary>
        /// Converts buttons one for one, keeping their order: a button whose Type is OK becomes
        /// Primary and any other becomes Secondary, and an empty array yields an empty array.
        /// </summary>
        private MessageDefinition.Button[] ConvertFromPluginAPIButton(MessageButton[] buttonsIN)
        {
            MessageDefinition.Button[] buttonsOUT = new MessageDefinition.Button[buttonsIN.Length];
            for (int i = 0; i < buttonsIN.Length; i++)
            {
                MessageDefinition.ButtonType btnType;
                if (buttonsIN[i].Type == MessageButtonResult.OK)
                {
                    btnType = MessageDefinition.ButtonType.Primary;
                }
                else
                {
                    btnType = MessageDefinition.ButtonType.Secondary;
                }

                buttonsOUT[i] = new MessageDefinition.Button(btnType, buttonsIN[i].Caption, string.Empty, true);
            }

            return buttonsOUT;
        }

        /// <summary>
        /// Chooses a predefined message id by kind, filling its three arguments with title, message
        /// and extraInfo in that order.
        /// </summary>
        public void ShowMessage(IContext context, string title, string message, string extraInfo, DialogMessageType type, string helpRef = null)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                return;
            }

            PresenterMessageId msgType;
            switch (type)
            {
                case DialogMessageType.Information: msgType = PresenterMessageId.CustomObject_Info; break;
                case DialogMessageType.Warning: msgType = PresenterMessageId.CustomObject_Warning; break;
                default: msgType = PresenterMessageId.CustomObject_Error; break;
            }
            MessageDefinition mDef = MessageDefinition.GetMessage((MessageId)msgType, new string[] { title, message, extraInfo });

            int refId;
            // The help reference is attached only when it parses as an integer; otherwise the
            // definition is left as GetMessage built it.
            if (int.TryParse(helpRef, out refId))
                mDef = mDef.WithHelpRef(refId);

            Runtime.Instance.ShowMessage(topLevelPresenter, mDef);
        }

        public void ShowWaitDialog(IContext context, string title, Action operation)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                // Without a presenter the operation still runs, synchronously and with no wait
                // dialog, and a null operation is simply skipped.
                if (operation != null)
                {
                    operation();
                }

                return;
            }
            Runtime.Instance.DoVerySlowOperation(topLevelPresenter, title, operation, Model.VerySlowOperationId.CustomDialog);
        }

        public TResult ShowWaitDialog<TResult>(IContext context, string title, Func<TResult> operation)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                // Mirrors the non-generic overload, returning default(TResult) when there is
                // nothing to run.
                return operation != null ? operation.Invoke() : default(TResult);
            }
            return Runtime.Instance.DoVerySlowOperation<TResult>(topLevelPresenter, title, () => operation(), Model.VerySlowOperationId.CustomDialog);
        }

        public bool ShowConfirmation(IContext context, string title, string description)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                return false;
            }
            // Returns true only for a Yes answer; any other outcome counts as declined.
            return Runtime.Instance.ShowMessage(topLevelPresenter, (MessageId)PresenterMessageId.CustomObject_Question, title, description) == ShowMessageResult.Yes;
        }

        public string ShowPrompt(IContext context, string title, string prompt, string defaultValue)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                // With no presenter the caller gets back its own default value, as if the prompt
                // had been accepted unchanged.
                return defaultValue;
            }
            return AbstractPromptInputProvider.Instance.PromptInput(title, prompt, defaultValue, topLevelPresenter);
        }

        public string ShowOptionPrompt(IContext context, string title, string prompt, string[] options)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                return null;
            }
            // The selection is a nullable index into options; for example, options {"A","B"} with
            // selection 1 returns "B", and no value returns null.
            var selection = AbstractMessagesProvider.Instance.SelectOption(title, prompt, options, topLevelPresenter);
            if (selection.HasValue)
                return options[selection.Value];
            else
                return null;
        }

        public string ShowOpenFileDialog(IContext context, string title, string initialFilename, IDictionary<string, string[]> fileFilters = null)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                return null;
            }
            // Starts in the folder remembered for settings files and applies the caller's filters,
            // if any.
            return Runtime.Instance.ShowOpenFileDialog(topLevelPresenter, title, Runtime.LastUsedFolder.Settings, initialFilename, fileFilters);
        }

        public string ShowSelectFolderDialog(IContext context, string title)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                return null;
            }
            return Runtime.Instance.ShowSelectFolderDialog(topLevelPresenter, title, Runtime.LastUsedFolder.Settings);
        }

        public string ShowOpenImageFileDialog(IContext context, string title, string initialFilename)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                return null;
            }
            // Uses the separately remembered image folder and the runtime's image filter, ignoring
            // any caller filters.
            return Runtime.Instance.ShowOpenFileDialog(topLevelPresenter, title, Runtime.LastUsedFolder.Image, initialFilename, Runtime.FileDialogFilter.Image);
        }

        public void ShowDialog(IContext context, IViewHost view, string id, string windowTitle)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                return;
            }
            // The view must really be a ViewHost, or this cast throws InvalidCastException.
            ViewHost viewHost = (ViewHost)view;
            IDialogPresenter dialogPresenter = topLevelPresenter.CreateDialog(viewHost, id, windowTitle);
            // Both handlers are wired before DisplayModal so the view host receives the closing
            // and closed notifications of this dialog.
            dialogPresenter.Closed += new Action(viewHost.OnClosed);
            dialogPresenter.Closing += new Action<ClosingEventArgs>(viewHost.OnClosing);
            dialogPresenter.DisplayModal(false);
        }

        public void ShowSubmitFeedback(IContext context, CSATFeedbackSource source, string prefix = "")
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                return;
            }
            // Only the create-screen-from-template source is carried over; every other source is
            // reported as Generic.
            CSATSource source2 = (source == CSATFeedbackSource.CreateScreenFromTemplateDialog) ? CSATSource.CreateScreenFromTemplateDialog : CSATSource.Generic;
            SingletonBase.Instance.ShowFeedbackDialog(topLevelPresenter, source2);
        }

        public void ShowEmailTemplateSubmitFeedbackDialog(IContext context, string source, string dialogTitle, string contentTitle, string inputPlaceholder, Func<string, bool> sendFeedbackEventHandler)
        {
            ITopLevelPresenter topLevelPresenter = GetTopLevelPresenter(context);
            if (topLevelPresenter == null)
            {
                return;
            }

            // The source string gets the "email-template-" prefix, so "welcome" becomes
            // "email-template-welcome". The form has a single text area, and the caller's handler
            // is passed through to process the submitted text.
            SingletonBase.Instance.ShowFeedbackForm(topLevelPresenter, CSATFeedbackType.SingleTextArea, CSATSource.CreateEmailFromTemplateDialog, "email-template-" + source, contentTitle, dialogTitle, inputPlaceholder, sendFeedbackEventHandler);
        }
    }
}
