/*
 * Pairs a server reply's content with an optional error message; a reply counts as an error when
 * the content is null or an error message is present.
 */
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Plugins.AI.Common.Engine.Responses;

public class ServerResponse<TContentType>
{
    public ServerResponse(TContentType content, IMessageObject errorMessage = null)
    {
        this.Content = content;
        this.ErrorMessage = errorMessage;
    }

    public bool IsError => this.Content == null || this.ErrorMessage != null;

    public TContentType Content { get; }

    public IMessageObject ErrorMessage { get; }
}
