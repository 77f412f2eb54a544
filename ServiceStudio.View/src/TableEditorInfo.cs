/*
 * Table size as row and column counts, both typed as doubles.
 */
namespace ServiceStudio.View
{
    public struct TableEditorInfo
    {
        public double rows { get; set; }
        public double columns { get; set; }
    }
}
