/*
 * Directions a pointer can face, with Auto as the default value zero.
 */
namespace ServiceStudio.View
{
    public enum PointerOrientation
    {
        Auto,
        Up,
        Right,
        Down,
        Left
    }
}
