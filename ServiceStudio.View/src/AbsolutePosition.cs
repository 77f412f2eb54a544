/*
 * Mutable value holding an X and Y coordinate as doubles.
 */
namespace ServiceStudio.View
{
    public struct AbsolutePosition
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
