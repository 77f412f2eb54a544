namespace ServiceStudio.Plugins.AI.Common.Engine.QueryGrabber;

/// <summary>
/// Selects which entities get processed: all of them, only client or server ones, or those a data set may use.
/// </summary>
public enum EntitiesToProcess
{
    All,
    Client,
    Server,
    // The module's own entities and those it references (what a client-side aggregate can use).
    CurrentAndReferencedInModule,
    // What a server-side aggregate can use: the module's own entities and the other modules' public ones it references.
    PublicInAllModules
}
