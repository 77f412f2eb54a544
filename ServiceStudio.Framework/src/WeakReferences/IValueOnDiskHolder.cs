/*
 * Generic internal contract with one factory method that returns a new IStorage.
 */
namespace ServiceStudio.WeakReferences {

    internal interface IValueOnDiskHolder<T> {
        IStorage NewStorage();
    }
}
