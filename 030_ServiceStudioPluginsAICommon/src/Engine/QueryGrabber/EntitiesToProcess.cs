namespace ServiceStudio.Plugins.AI.Common.Engine.QueryGrabber;

/// <summary>
/// Selects which entities get processed: all of them, only client ones, or only server ones.
/// </summary>
public enum EntitiesToProcess
{
    All,
    Client,
    Server
}
