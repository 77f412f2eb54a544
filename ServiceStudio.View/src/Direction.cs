/*
 * Four directions, with Left as the zero default value.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public enum Direction { Left, Right, Up, Down }
}
