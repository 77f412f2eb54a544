#region

using System.Runtime.CompilerServices;

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// Before and After mark the insertion points; Over means the drop lands on the target itself.
    /// </summary>
    public enum DragDropDecoration { None, Before, Over, After, BottomLine, Box, InsertAsChild, InsertAsParent, TopLine /* chosen: the tree holds no value for this */ }
}
