using System;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Flags: values are powers of two so they combine, e.g. Width | MarginTop is 5; None is 0 and
    /// means no dimension.
    /// </summary>
    [Flags]
    public enum Dimension
    {
        None = 0,
        Width = 1,
        MarginLeft = 2,
        MarginTop = 4,
        // chosen: the tree holds no value for this
        Columns = 1 << 3,
        Horizontal = 1 << 4,
        Offset = 1 << 5,
        Vertical = 1 << 6
    }
}
