namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// An object that holds children of type T in its collections; the collections call back here when a child is added, removed or changed.
    /// </summary>
    public interface IParent<T> : IObject where T : IObject
    {
        void AddChild(T child, bool isLazyLoading);
        void RemoveChild(T child);
        void OnChildUpdate(T child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking);
        CollectionMetadata GetChildCollectionMetadata(T child);
        ISSCollection<T> GetChildCollection(T child);
    }
}
