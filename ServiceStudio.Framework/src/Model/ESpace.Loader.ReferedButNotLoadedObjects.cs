using System.Collections.Generic;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        /// <summary>
        /// Base for XML loaders; the compound key type must be a reference type.
        /// </summary>
        private abstract partial class Loader<CompoundKeyType> : BaseXmlDeserializer<XElementReader> where CompoundKeyType: class
        {
            // The module being loaded into, for the duration of one Execute.
            protected ESpace ownerESpace;
            // Objects loaded in the current pass, looked up by key when a reference to them is read.
            protected ISSCollection<AbstractObject> loadedObjects;
            // Objects whose OnAfterLoad runs once the pass is over, in this order.
            protected readonly LinkedList<AbstractObject> objectsNeedingOnAfterLoadCall;
            // The object whose properties are being read (its user state is read through it).
            private AbstractObject currentObj;
            private bool loading;
            // The collection whose children are being loaded.
            private CollectionIndex currentCollectionIndex;

            /// <summary>
            /// Parses a stored reference: the key of the referred object, its compound key and, when
            /// stored, the tag name of its kind.
            /// </summary>
            protected abstract ObjectKey GetReferenceKey(IReferer referer, string referenceKeyString, out CompoundKeyType compoundKey, out string objectTagName);

            /// <summary>
            /// The placeholder created for a key that was referred to before its object was loaded.
            /// </summary>
            protected abstract bool TryGetReferedButNotLoadedObject(ObjectKey key, out AbstractObject obj);

            /// <summary>
            /// An object that is already in the module (loaded by an earlier pass).
            /// </summary>
            protected abstract bool TryGetAlreadyLoadedObject(CompoundKeyType compoundKey, IReferer referer, out AbstractObject reference);

            /// <summary>
            /// Called when the object of a placeholder is found in the source and loaded in full.
            /// </summary>
            protected abstract void AcknowledgeFullLoadOfPartiallyLoadedObject(AbstractObject obj);

            protected abstract void AcknowledgeReferedButNotLoadedObject(AbstractObject reference, CompoundKeyType compoundKey, IReferer referer);

            protected abstract void AcknowledgeNewRefererToReferedButNotLoadedObject(AbstractObject reference, IReferer referer);

            /// <summary>
            /// Resolves, after the pass, the placeholders whose objects the pass did not load.
            /// </summary>
            protected abstract void ForceLoadOfReferedButNotLoadedObjects();

            /// <summary>
            /// An object found in the source: if a reference read earlier already created it as a
            /// placeholder, that instance is loaded in full, so all referers keep pointing at it;
            /// otherwise a new object of the element's kind is created.
            /// </summary>
            protected override AbstractObject LoadObject(string objectTagName, AbstractObject parent)
            {
                objectTagName = GetUpgradedObjectTagName(objectTagName);
                ObjectKey key = GetOwnKey(objectTagName, parent);
                AbstractObject obj;
                if (TryGetReferedButNotLoadedObject(key, out obj))
                {
                    AcknowledgeFullLoadOfPartiallyLoadedObject(obj);
                }
                else
                {
                    obj = AbstractObjectKind.WithTagName(objectTagName).CreateInstanceFromLoader(ownerESpace, key);
                }
                loadedObjects.Add(obj);
                InnerLoadObject(obj, parent, false);
                return obj;
            }
        }
    }
}
