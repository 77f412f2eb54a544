/*
 * Scope of a content change: the object itself, its children, or its child collections.
 */
namespace ServiceStudio.Model
{
    public enum ContentObjectChangeType
    {
        Self,
        Children,
        ChildCollections
    }
}
