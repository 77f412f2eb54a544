/*
 * Describes one sort of a data set by attribute name and direction, with separate decorations for
 * the attribute and the direction but one error message and state for the whole sort.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// A sort of a data set.
    /// </summary>
    public struct DSSort
    {
        public string key { get; set; }
        public DSSortKind kind { get; set; }
        public string attribute { get; set; }
        public DSSortDirection direction { get; set; }
        public ViewIcon icon { get; set; }
        public bool isGroupSort { get; set; }
        public ViewDecoration[] attributeDecoration { get; set; }
        public ViewDecoration[] directionDecoration { get; set; }
        public string errorMessage { get; set; }
        public ViewErrorState errorState { get; set; }
    }
}
