/*
 * Holds a game's current score as a single double.
 */
namespace ServiceStudio.View
{
    public struct SnakeGameState
    {
        public double score { get; set; }
    }
}
