/*
 * Base for message handlers that each render one rich-content type into a web view. Each derived
 * handler passes itself as TFactory, and the non-generic interface call is forwarded to the typed
 * CreateWebView.
 */
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Framework.Messages;
using ServiceStudio.View;

internal abstract class MessageHandlerBase<TFactory, TMessageRichContent> : AutoRegistryDependency.Of<IMessageWebViewFactory, TFactory>, IMessageWebViewFactory
    where TFactory : MessageHandlerBase<TFactory, TMessageRichContent>, new()
    where TMessageRichContent : class, IMessageRichContent
{
    public virtual bool CanRender(IMessageRichContent richContent)
    {
        return richContent is TMessageRichContent;
    }

    protected abstract IWebView CreateWebView(IMessagesView messagesView, TMessageRichContent richContent);

    IWebView IMessageWebViewFactory.CreateWebView(IMessagesView messagesView, IMessageRichContent richContent)
    {
        // The cast throws InvalidCastException for non-null content of another type; CanRender
        // answers true for exactly the content this cast accepts.
        return this.CreateWebView(messagesView, (TMessageRichContent)richContent);
    }
}
