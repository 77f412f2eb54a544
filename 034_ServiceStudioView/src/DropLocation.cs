using System.Runtime.CompilerServices;

namespace ServiceStudio.View
{
    /// <summary>
    /// Alignment and AlignmentLegacy have identical members and values.
    /// </summary>
    public enum Alignment { None, Left, Center, Right }
    public enum AlignmentLegacy { None, Left, Center, Right }
}
