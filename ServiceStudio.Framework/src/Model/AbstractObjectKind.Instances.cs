using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractObjectKind
    {
        /// <summary>
        /// Creates an empty object of this kind with the given key, for the loader to fill in
        /// (see <see cref="CreateInstanceFromLoader(ESpace, ObjectKey)"/>).
        /// </summary>
        protected abstract AbstractObject CreateInstanceFromLoader(ObjectKey key);

        /// <summary>
        /// Creates an empty object of this kind with the given key, for the merge to fill in
        /// (see <see cref="CreateInstanceOnMerge(ESpace, ObjectKey)"/>).
        /// </summary>
        protected abstract AbstractObject CreateInstanceOnMerge(ObjectKey key);
    }
}
