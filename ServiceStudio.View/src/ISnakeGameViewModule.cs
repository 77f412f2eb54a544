/*
 * Exposes the snake game view and a single event raised when the game ends.
 */
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ISnakeGameViewModule
    {
        ISnakeGameView View { get; }
        event SnakeGameViewGameOverEventHandler GameOver;
    }
}
