namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the possible types of a module.
    /// </summary>
    public enum ModuleType
    {
        /// <summary>
        /// The module does not fall into one of the special categories.
        /// </summary>
        Default,

        /// <summary>
        /// The module is an extension.
        /// </summary>
        Extension,

        /// <summary>
        /// The module is a Service.
        /// </summary>
        Service,

        /// <summary>
        /// The module is a library.
        /// </summary>
        Library,
        // chosen: the tree holds no value for this
        Application,
        ConsumedLibrary,
        ConsumedService,
        ExtensionWithNoPermissions
    }
}
