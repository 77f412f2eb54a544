/*
 * Loads an eSpace model and tracks objects that are referenced before their own definition has
 * been read. When the base loader meets such a reference, it registers a placeholder here, keyed
 * by ObjectKey, and removes it once the object is fully loaded. After loading,
 * ForceLoadOfReferedButNotLoadedObjects resolves every placeholder still pending. The
 * insideLazyLoad flag, set through LazyLoadRegion, lets references resolve to objects already in
 * memory when a collection is loaded into a module that is already loaded.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation.Oml;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    partial class ESpace
    {
        private partial class OmlLoader : Loader<CompoundKey>
        {
            /// <summary>
            /// Shared by all loader instances and created once in the static constructor.
            /// </summary>
            private static readonly ILogger Logger;

            // Placeholders of objects referred to before they were loaded, by key.
            private readonly Dictionary<ObjectKey, ReferedButNotLoadedObject> referedButNotLoadedObjects;
            /// <summary>
            /// When set, a reference that cannot be resolved deletes its referer instead of failing
            /// the load.
            /// </summary>
            private bool recoverMode;
            // True while a collection is lazily loaded into an already loaded module.
            private bool insideLazyLoad;

            /// <summary>
            /// Marks a lazy load until disposed, then restores the previous state.
            /// </summary>
            private System.IDisposable LazyLoadRegion
            {
                get
                {
                    // The previous value is saved so that nested regions unwind correctly: outer
                    // (false→true), inner (true→true), inner dispose leaves true, outer dispose
                    // restores false. Every read of this property enters a region, so the result
                    // must be disposed.
                    var wasInsideLazyLoad = insideLazyLoad;
                    insideLazyLoad = true;
                    return System.Reactive.Disposables.Disposable.Create(() => insideLazyLoad = wasInsideLazyLoad);
                }
            }

            static OmlLoader()
            {
                Logger = new Logger("30159110-c7d7-59e1-9022-0166c8349297", Runtime.Instance, null, null);
            }

            public OmlLoader()
            {
                referedButNotLoadedObjects = new Dictionary<ObjectKey, ReferedButNotLoadedObject>();
            }

            protected override ObjectKey GetReferenceKey(IReferer referer, string referenceKeyString, out CompoundKey compoundKey, out string objectTagName)
            {
                // The string yields both the compound key and the tag name; the key is then
                // resolved relative to the referer's own position.
                compoundKey = OmlAttrParser.ParseReferenceKey(referenceKeyString, out objectTagName).AndCheckNotNull();
                return CompoundKeyResolver.GetObjectKey(compoundKey, referer.AsAbstractObject);
            }

            protected override bool TryGetReferedButNotLoadedObject(ObjectKey key, out AbstractObject obj)
            {
                ReferedButNotLoadedObject referedButNotLoadedObject;
                if (referedButNotLoadedObjects.TryGetValue(key, out referedButNotLoadedObject))
                {
                    obj = referedButNotLoadedObject.Reference;
                    return true;
                }
                else
                {
                    obj = null;
                    return false;
                }
            }

            protected override bool TryGetAlreadyLoadedObject(CompoundKey compoundKey, IReferer referer, out AbstractObject reference)
            {
                // Outside a lazy load this always reports a miss, so lookups of already loaded
                // objects happen only inside a LazyLoadRegion.
                if (insideLazyLoad)
                {
                    reference = CompoundKeyResolver.TryGetObjectIfLoaded(compoundKey, referer.AsAbstractObject);
                    return reference != null;
                }
                else
                {
                    reference = null;
                    return false;
                }
            }

            protected override void AcknowledgeFullLoadOfPartiallyLoadedObject(AbstractObject obj)
            {
                // AndCheckResult asserts that a placeholder existed for this key.
                referedButNotLoadedObjects.Remove(obj.Key).AndCheckResult();
            }

            protected override void AcknowledgeReferedButNotLoadedObject(AbstractObject reference, CompoundKey compoundKey, IReferer referer)
            {
                // Dictionary.Add throws if the key is already registered, so each object may be
                // acknowledged at most once; only this first referer is kept and is later used to
                // resolve the key.
                referedButNotLoadedObjects.Add(reference.Key, new ReferedButNotLoadedObject(reference, compoundKey, referer.AsAbstractObject));
            }

            protected override void AcknowledgeNewRefererToReferedButNotLoadedObject(AbstractObject reference, IReferer referer)
            {
                // do nothing
            }

            protected override void ForceLoadOfReferedButNotLoadedObjects()
            {
                // Each pass takes an arbitrary pending entry; resolving it is expected to trigger
                // AcknowledgeFullLoadOfPartiallyLoadedObject, which removes that entry so the loop
                // advances, and the check at the end of the else branch asserts this.
                while (!referedButNotLoadedObjects.IsEmpty())
                {
                    ReferedButNotLoadedObject referedButNotLoadedObject = referedButNotLoadedObjects.First().Value;
                    CompoundKey referenceCompoundKey = referedButNotLoadedObject.CompoundKey;
                    AbstractObject referer = referedButNotLoadedObject.Referer;
                    loaderTraceSwitch.StartOperation("Loading refered object " + referenceCompoundKey + " because of reference from " + referer.Id);

                    AbstractObject reference = null;
                    if (recoverMode)
                    {
                        // In recover mode a resolution failure is swallowed and treated like a
                        // missing object.
                        try
                        {
                            reference = CompoundKeyResolver.TryGetObject(referenceCompoundKey, referer);
                        }
                        catch
                        {
                            //do nothing
                        }
                    }
                    else
                    {
                        reference = CompoundKeyResolver.TryGetObject(referenceCompoundKey, referer);
                    }

                    if (recoverMode && reference is null)
                    {
                        // The unresolved placeholder is removed by hand because no full load will
                        // remove it, and then the referer is deleted. Single throws unless exactly
                        // one of the referer's referenced objects has the key.
                        ObjectKey objKey = CompoundKeyResolver.GetObjectKey(referenceCompoundKey, referer.OwnerESpace);
                        referedButNotLoadedObjects.Remove(objKey).AndCheckResult();
                        reference = ((IReferer)referer).ReferedObjects.Single(referedObject => referedObject.Key == objKey);
                        referer.Delete();
                    }
                    else
                    {
                        // Outside recover mode, the resolved object must exist, must be the same
                        // instance as the placeholder, and must no longer be pending.
                        reference.MustBeSet($"Could not find object at {referenceCompoundKey}");
                        reference.MustBe(referedButNotLoadedObject.Reference);
                        referedButNotLoadedObjects.ContainsKey(reference.Key).MustBeFalse();
                    }
                    loaderTraceSwitch.EndOperation("Loading refered object " + referenceCompoundKey + " because of reference from " + referer.Id);
                }
            }
        }
    }
}
