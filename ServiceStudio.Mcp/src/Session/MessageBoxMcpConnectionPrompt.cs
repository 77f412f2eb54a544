/*
 * Builds a binary-question message that shows the agent's self-reported name in its detail text.
 * It then brings the main window forward to get a presenter and shows the message through the
 * shared messages provider. Only BinaryPositiveResult counts as approval, and every other
 * ShowMessageResult is returned as false.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Mcp.Attention;
using ServiceStudio.Presenter;
using System;

namespace ServiceStudio.Mcp.Session {
    /// <summary>
    /// Asks the user to allow a not-yet-trusted agent to connect.
    ///
    /// The main window is brought to the foreground first so the dialog is
    /// owned by it.
    /// </summary>
    public sealed class MessageBoxMcpConnectionPrompt : IMcpConnectionPrompt {
        const string DialogId = "McpConnectionApproval";
        const string DialogTitle = "Allow AI agent to connect?";
        const string AllowButtonCaption = "Allow";
        const string DenyButtonCaption = "Deny";
        private readonly IStudioAttentionService attentionService;

        public MessageBoxMcpConnectionPrompt(IStudioAttentionService attentionService) {
            this.attentionService = attentionService ?? throw new ArgumentNullException(nameof(attentionService));
        }

        public bool AskUserToAllow(string clientName) {
            // Allow is both the positive and the default button, and Deny is the negative and the
            // cancel button.
            var message = new MessageDefinition(id: DialogId,
                type: MessageType.BinaryQuestion,
                message: DialogTitle,
                detail: BuildDetail(clientName),
                buttons: [
                    new MessageDefinition.Button(buttonType: MessageDefinition.ButtonType.Positive,
                        caption: AllowButtonCaption,
                        identifier: string.Empty,
                        isPressed: true),
                    new MessageDefinition.Button(buttonType: MessageDefinition.ButtonType.Negative,
                        caption: DenyButtonCaption,
                        identifier: string.Empty,
                        isPressed: true),
                ],
                defaultButton: MessageDefinition.ButtonType.Positive,
                cancelButton: MessageDefinition.ButtonType.Negative);
            // The presenter is fetched right before showing the dialog, so the foreground switch
            // happens only when a prompt is actually displayed.
            var presenter = attentionService.BringMainWindowToForegroundAndGetPresenter();
            var result = AbstractMessagesProvider.Instance.ShowMessage(message, true, presenter, null, null, null, null);
            // Any result other than the positive one, whatever its cause, is reported as a denial.
            return result == ShowMessageResult.BinaryPositiveResult;
        }

        /// <summary>
        /// The client name is inserted as given, and doubled Environment.NewLine values separate
        /// the paragraphs with blank lines.
        /// </summary>
        static string BuildDetail(string clientName) {
            return
                $"The AI agent \"{clientName}\" is trying to connect to Service Studio.{Environment.NewLine}" +
                $"{Environment.NewLine}" +
                $"Once connected, it can read and modify the apps you currently have open.{Environment.NewLine}" +
                $"{Environment.NewLine}" +
                $"This name is self-reported by the connecting client and has not been verified.{Environment.NewLine}" +
                $"{Environment.NewLine}" +
                $"Do you want to allow this connection?";
        }
    }
}
