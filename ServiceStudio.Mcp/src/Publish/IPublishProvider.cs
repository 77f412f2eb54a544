/*
 * Publishes the module with the given instance id and returns a PublishResult.
 */
using System;
using ServiceStudio.Mcp.Tools;

namespace ServiceStudio.Mcp.Publish
{
    public interface IPublishProvider
    {
        PublishResult Publish(Guid moduleInstanceId);
    }
}
