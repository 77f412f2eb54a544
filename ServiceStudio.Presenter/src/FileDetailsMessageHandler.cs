/*
 * Renders a file-details message by creating an inner file-details view in the message's
 * placeholder, wiring it to read name, icon and directory from the rich content, then loading it.
 */
using ServiceStudio.Framework.Messages;
using ServiceStudio.View;

internal sealed class FileDetailsMessageHandler : MessageHandlerBase<FileDetailsMessageHandler, FileDetailsMessageRichContent>
{
    protected override IWebView CreateWebView(IMessagesView messagesView, FileDetailsMessageRichContent richContent)
    {
        IFileDetailsView fileDetailsView = messagesView.CreateInnerView<IFileDetailsView>(richContent.Placeholder);
        // Each call builds a fresh FileDetails from the captured rich content.
        fileDetailsView.GetFileDetails += () => new FileDetails
        {
            fileName = richContent.FileName,
            icon = richContent.FileIcon,
            filePath = richContent.FileDirectory
        };
        fileDetailsView.Load();
        return fileDetailsView;
    }
}
