namespace ServiceStudio.View
{
    /// <summary>
    /// A filter of a data set.
    /// </summary>
    public struct DSFilter
    {
        public string key { get; set; }
        public string filterCondition { get; set; }
        public bool isGroupFilter { get; set; }
        public ViewDecoration[] decoration { get; set; }
        public string errorMessage { get; set; }
        public ViewErrorState errorState { get; set; }
    }
}
