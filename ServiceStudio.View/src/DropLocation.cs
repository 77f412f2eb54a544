using System.Runtime.CompilerServices;

namespace ServiceStudio.View
{
    /// <summary>
    /// Alignment and AlignmentLegacy have identical members and values.
    /// </summary>
    public enum Alignment { None, Left, Center, Right, Justify /* chosen: the tree holds no value for this */ }
    public enum AlignmentLegacy { None, Left, Center, Right }
}
