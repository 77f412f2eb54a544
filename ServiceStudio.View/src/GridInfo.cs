/*
 * Carries grid overlay state: one visibility flag. Also holds a grid layout made of its type,
 * column count, gutter and column widths, and the container's class name.
 */
namespace ServiceStudio.View
{
    public struct GridInfo {
        public bool isGridVisible { get; set; }
    }

    public struct GridLayout {
        public GridLayoutType type { get; set; }
        public double numberOfColumns { get; set; }
        public double gutterWidth { get; set; }
        public double columnWidth { get; set; }
        public string gridContainerClassName { get; set; }
    }
}
