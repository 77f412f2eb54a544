/*
 * Value type carrying a context-menu location (X, Y) and a token, all as doubles.
 */
namespace ServiceStudio.View
{
    public struct ContextMenuArgs
    {
        public double X;
        public double Y;
        public double Token;

        public ContextMenuArgs(double x, double y, double token)
        {
            X = x;
            Y = y;
            Token = token;
        }
    }
}
