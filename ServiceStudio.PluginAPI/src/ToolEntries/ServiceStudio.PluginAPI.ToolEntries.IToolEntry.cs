using BridaNia.Model;

namespace ServiceStudio.PluginAPI.ToolEntries
{
    /// <summary>
    /// A toolbox entry that creates a model object when it is dropped.
    /// </summary>
    public interface IToolEntry
    {
        /// <summary>
        /// The workspace this entry belongs to.
        /// </summary>
        IWorkspace Workspace { get; }

        /// <summary>
        /// Name shown in the toolbox.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Description shown in the toolbox.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Raw icon image bytes.
        /// </summary>
        byte[] Icon { get; }

        /// <summary>
        /// Skips drag and drop retries using the widget's CanBeDroppedInto()
        /// and WillAccept() methods if this option is enabled, resulting in only showing
        /// Quickstarts if they are compatible with the child/parent relationship.
        /// </summary>
        bool ShouldSkipDragDropRetry { get; }

        /// <summary>
        /// Whether this object was created by suggestions or is a user made object
        /// </summary>
        bool IsSuggestion { get; }

        /// <summary>
        /// Creates the object for this entry under the given parent and returns it.
        /// </summary>
        IObject Instantiate(IObject parent);
    }
}
