namespace ServiceStudio.View
{
    /// <summary>
    /// An implicit parameter of a data set and its test value.
    /// </summary>
    public struct DSParameter
    {
        public string key { get; set; }
        public string name { get; set; }
        public string iconUrl { get; set; }
        public string testValue { get; set; }
        public string pureTestValue { get; set; }
        public string[] possibleValues { get; set; }
        public ViewDecoration[] decoration { get; set; }
        public string errorMessage { get; set; }
        public ViewErrorState errorState { get; set; }
    }
}
