/*
 * Three highlight states, with None as the zero default.
 */
#region

#endregion

namespace ServiceStudio
{
    public enum Highlight { None, DragDrop, ActiveElement }
}
