/*
 * Holds one data set source as settable properties; as a struct it is copied whole on each
 * assignment, such as into a join's left and right.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// A source of a data set.
    /// </summary>
    public struct DSDataSource
    {
        public string key { get; set; }
        public string name { get; set; }
        public string originalName { get; set; }
        public string iconUrl { get; set; }
        public DSDataSourceKind kind { get; set; }
        public ViewDecoration[] decoration { get; set; }
        public string errorMessage { get; set; }
        public ViewErrorState errorState { get; set; }
    }
}
