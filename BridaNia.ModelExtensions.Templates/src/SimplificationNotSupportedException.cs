using System;

namespace BridaNia.ModelExtensions.Templates {
    /// <summary>
    /// This exception is thrown when we could not apply the template method to a node.
    /// </summary>
    /// <remarks>
    /// Currently, as that we are applying all templates into a view, it is possible that an action sequence doesn't
    /// include any IGenericAction child, which results in the algorithm failing to apply the template. Therefore, we
    /// should throw an exception instead.
    /// </remarks>
    internal class SimplificationNotSupportedException : Exception {
        /// <summary>
        /// Raised when a node has no form the simplifier can handle, so the whole operation stops
        /// instead of leaving a partially applied template.
        /// </summary>
        public SimplificationNotSupportedException() {}
    }
}
