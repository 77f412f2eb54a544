using ServiceStudio.Model.HtmlModel;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Content object whose preview caching uses three separate generation counters, so a change
    /// can refresh only the affected part of the rendering.
    /// </summary>
    public interface IContentObject : IObject
    {
        /// <summary>
        /// A generation id of the the widget that should change only when the preview of the widget itself changes.
        /// </summary>
        /// <remarks>
        /// This should only be used when updating the preview should have no impact when rendering the children.
        /// Use <seealso cref="ChildrenPreviewGeneration"/> otherwise.
        /// </remarks>
        long SelfPreviewGeneration { get; }

        /// <summary>
        /// A generation id of all the children recursively, but no impact on its own properties.
        /// </summary>
        /// <remarks>
        /// This should only be used when updating the preview should have no impact when rendering the widget itself.
        /// Use <seealso cref="SelfPreviewGeneration"/> otherwise.
        /// </remarks>
        long ChildrenPreviewGeneration { get; }

        /// <summary>
        /// A generation id of list properties.
        /// </summary>
        long ChildCollectionsPreviewGeneration { get; }

        /// <summary>
        /// Increase the cached preview generation property of an object.
        /// </summary>
        /// <remarks>
        /// This method does not propagate up to the parents.
        /// </remarks>
        /// <param name="changeType">The type of change that was performed in the object.</param>
        void IncreasePreviewGeneration(ContentObjectChangeType changeType);

        /// <summary>
        /// Increase the cached preview generation internally, if needed.
        /// </summary>
        /// <remarks>
        /// This is an internal only method.
        /// </remarks>
        /// <param name="changeType">The type of change that was performed in the object.</param>
        /// <returns>True if the preview generation was increased.</returns>
        bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType);
    }
}
