namespace ServiceStudio.Plugin.REST.UI
{
    /// <summary>
    /// The structure of a REST method.
    /// </summary>
    public struct RestMethod
    {
        /// <summary>
        /// The method ID.
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// The method name.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// The method path.
        /// </summary>
        public string path { get; set; }

        /// <summary>
        /// Indicates if the method is selected or not. ChooseMethods window uses it to check the checkboxes.
        /// </summary>
        public bool selected { get; set; }

        /// <summary>
        /// The method state.
        /// </summary>
        public MethodState state { get; set; }
    }
}
