/*
 * Describes the content of a message dialog: title, body text, a severity from DialogMessageType,
 * an optional text-and-link pair for more information, and close-button text.
 */
using System;

namespace ServiceStudio
{
    public enum DialogMessageType
    {
        Info,
        Warning,
        Error,
    }

    /// <summary>
    /// View-model for the message dialog.
    /// </summary>
    public interface IMessageDialogViewModel
    {
        string Title { get; set; }
        string MessageText { get; set; }
        DialogMessageType MessageType { get; set; }
        (string Text, Uri Link) MoreInformation { get; set; }
        string CloseButtonText { get; set; }
    }
}
