/*
 * Describes a join between two data set sources, each embedded by value. The kind, condition, left
 * and right each have their own decorations; the condition and each side also have their own error
 * message and error state.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// A join of two sources of a data set.
    /// </summary>
    public struct DSJoin
    {
        public string key { get; set; }
        public DSJoinKind joinKind { get; set; }
        /// <summary>
        /// Left and right are copies, so a DSDataSource changed elsewhere is not reflected here.
        /// </summary>
        public DSDataSource left { get; set; }
        public DSDataSource right { get; set; }
        public string condition { get; set; }
        public ViewDecoration[] decoration { get; set; }
        public ViewErrorState errorState { get; set; }
        public ViewDecoration[] joinKindDecoration { get; set; }
        public ViewDecoration[] conditionDecoration { get; set; }
        public string conditionErrorMessage { get; set; }
        public ViewErrorState conditionErrorState { get; set; }
        public ViewDecoration[] leftDecoration { get; set; }
        public string leftErrorMessage { get; set; }
        public ViewErrorState leftErrorState { get; set; }
        public ViewDecoration[] rightDecoration { get; set; }
        public string rightErrorMessage { get; set; }
        public ViewErrorState rightErrorState { get; set; }
    }
}
