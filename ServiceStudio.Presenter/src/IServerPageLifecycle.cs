/*
 * Binds to and unbinds from a server page top-level view, with a separate Reset operation.
 */
using ServiceStudio.View;

internal interface IServerPageLifecycle
{
    void Attach(IServerPageTopLevelView view);
    void Detach();
    void Reset();
}
