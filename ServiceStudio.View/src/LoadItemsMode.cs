namespace ServiceStudio.View
{
    /// <summary>
    /// Represents a mode to load list items
    /// </summary>
    public enum LoadItemsMode
    {
        /// <summary>
        /// The items will be loaded asynchronously 
        /// </summary>
        asynchronous,

        /// <summary>
        /// The items will be loaded syncronously     
        /// </summary>
        onInit,
        // chosen: the tree holds no value for this
        AllItems,
        DynamicLoading,
        Load
    }
}
