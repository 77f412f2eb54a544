/*
 * Service states that IStateManager exposes through its ServiceState property.
 */
namespace ServiceStudio.Plugins.AI.Common.Engine.StateManager;

public enum State
{
    Ready,
    Unavailable
}
