/*
 * CanRender says whether rich message content is supported, and CreateWebView builds a web view
 * for it.
 */
using ServiceStudio.Framework.Messages;
using ServiceStudio.View;

internal interface IMessageWebViewFactory
{
    bool CanRender(IMessageRichContent content);
    IWebView CreateWebView(IMessagesView view, IMessageRichContent content);
}
