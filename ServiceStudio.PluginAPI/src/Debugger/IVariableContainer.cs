using BridaNia.ObjectKeys;

namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// Generic container for a debugger variable value
    /// </summary>
    public interface IVariableContainer
    {
        /// <summary>
        /// Gets the path to the variable (including the variable itself)
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Retrieves the key of the specified variable or property
        /// </summary>
        /// <returns>ObjectKey of the variable or property</returns>
        ObjectKey VariableKey { get; }

        /// <summary>
        /// Retrieves the key of the object that the variable or property is contained in.
        /// </summary>
        /// <returns>ObjectKey of the containing object</returns>
        ObjectKey RootObjectKey { get; }

        /// <summary>
        /// Retrieves the VariableContainer pointing to the root object of a variable or property.
        /// </summary>
        /// <returns>Root variable object.</returns>
        IVariableContainer RootVariable { get; }

        /// <summary>
        /// Indicates if children should be evaluated.
        /// </summary>
        bool ShouldEvaluateChildren { get; set; }

        /// <summary>
        /// Indicates if evaluation of grandchildren should be deferred.
        /// This takes effect if ShouldEvaluateChildren is true.
        ///
        /// If true, grandchildren are not evaluated (deferred), if false, descendants are evaluated.
        /// </summary>
        bool IsEvaluationDeferred { get; set; }
    }
}
