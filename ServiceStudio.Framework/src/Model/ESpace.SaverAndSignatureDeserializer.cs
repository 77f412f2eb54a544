
/*
 * Serializes a parent's cacheable child collections and decides whether an object's own key is
 * written. It also propagates unavailable-reference keys through dependents during signature
 * loading. The Saver writes each non-empty collection either into a freshly written per-collection
 * fragment or, when a save cache exists and no full save is needed, records that the existing
 * fragment is reused. While a fragment is written, the shared currentWriter field is temporarily
 * swapped to the fragment writer. The SignatureDeserializer walks a worklist seeded from
 * unavailableObjects, recording each missing key on the enclosing top-level element and re-queuing
 * every dependent of that element's subtree.
 */
using C5;
using BridaNia.Communication;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;

using ServiceStudio.Common;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.WeakReferences;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        private sealed partial class Saver : BaseXmlSerializer
        {

            /// <summary>
            /// Writes an empty tag when there are no children. Otherwise it opens the collection
            /// tag, marks HasChildren, and then either writes the children into the fragment or
            /// notes the cached fragment's name.
            /// </summary>
            public override void SaveCacheableChildren<Type>(AbstractObject parent, CollectionMetadata collection, IEnumerable<Type> children, int count)
            {
                bool hasChildren;

                // In test-query mode only objects in objsToSave are written, so the incoming count
                // no longer matches and is recomputed from the filtered set.
                if (isForTestQuery)
                {
                    // ToArray materializes the filter once, so the emptiness check, the Count call
                    // and InnerSaveChildren all see the same sequence without re-running the
                    // Where.
                    children = children.Where(c => objsToSave.Contains(c.AsAbstractObject)).ToArray();
                    hasChildren = !children.IsEmpty();
                    count = children.Count();
                }
                else
                {
                    // The children are passed as a function rather than as a sequence, together
                    // with the collection index.
                    hasChildren = parent.CacheableCollectionHasChildren(() => children, collection.Index);
                }

                if (!hasChildren)
                {
                    currentWriter.AddEmptyElement(GetCollectionTagName(collection));
                }
                else
                {
                    currentWriter.StartElement(GetCollectionTagName(collection));

                    AddAttribute(FrameworkConstants.Properties.HasChildren, true);

                    // Test queries never consult the save cache, because they write only a subset
                    // of the children.
                    bool usingCache = !isForTestQuery && parent.HasSaveCache(collection.Index);

                    // The fragment is rewritten when no cache exists or when oml demands a full
                    // save; only the remaining case reuses the cached fragment.
                    if (!usingCache || oml.NeedsFullSave)
                    {
                        // The outer writer is kept so the collection tag can be closed on it after
                        // the fragment writer is disposed.
                        Oml.Writer originalWriter = currentWriter;

                        using (currentWriter = oml.GetFragmentXmlWriter(parent.Key, collection.Index))
                        {
                            saverTraceSwitch.StartOperation(() => "Save fragment " + parent.GetTraceMessage(collection.Index));

                            InnerSaveChildren(null, children, count);

                            // The cache is acknowledged only when it was absent before. A forced
                            // full save over an existing cache does not re-acknowledge, and
                            // test-query output is partial, so it is never acknowledged.
                            if (!usingCache && !isForTestQuery)
                            {
                                parent.AcknowledgeSaveCache(collection.Index, true);
                            }
                        }

                        currentWriter = originalWriter;

                        saverTraceSwitch.EndOperation(() => "Save fragment " + parent.GetTraceMessage(collection.Index));
                    }
                    else
                    {
                        saverTraceSwitch.WriteLine(() => "Save cache used for fragment " + parent.GetTraceMessage(collection.Index));
                        // Reused fragment names are collected so the existing fragment can be
                        // accounted for instead of being rewritten.
                        reusedSaveCacheFragments.Add(oml.GetFragmentName(parent.Key, collection.Index));
                    }

                    // This runs on the restored outer writer and closes the tag opened before the
                    // fragment was written.
                    currentWriter.EndElement();
                }
            }

            /// <summary>
            /// Suppresses the key attribute when the key is implied, either by the collection index
            /// inside the container or by a non-null signature element index. Only other objects
            /// get the base key output.
            /// </summary>
            public override void AddOwnKey(AbstractObject obj)
            {
                AbstractObject container = obj.GetParent();
                // A root object has no container, so the default index is used.
                var collectionIndex = container == null ? default : obj.CollectionMetadata.Index;
                var objectKind = obj.AbstractObjectKind;

                if (!(objectKind.UsesCollectionIndexAsKeyInside(container, collectionIndex) ||
                    objectKind.SignatureElementIndex != LocalKeyValue.Null))
                {
                    base.AddOwnKey(obj);
                }
            }

            private bool IsObjectToSave<Type>(Type c) where Type : IXmlSerializable
            {
                return objsToSave.Contains((AbstractObject)(object)c);
            }
            
            private void SaveFragmentChild<Type>(Type child) where Type : IXmlSerializable
            {
                InnerSaveObject(child);
            }

            private void SaveChild<Type>(Type child) where Type : IXmlSerializable
            {
                InnerSaveObject(child);
            }

            /// <summary>
            /// LockedWriters is static, so this single dictionary is shared by every Saver
            /// instance.
            /// </summary>
            static Saver()
            {
                LockedWriters = new Dictionary<int, Pair<object, int>> { };
            }
        }

        private partial class SignatureDeserializer : Loader<GlobalCompoundKey>
        {
            /// <summary>
            /// Only stores the owner and the callbacks; progressReporter may be left null.
            /// </summary>
            public SignatureDeserializer(ESpace ownerESpace, Func<IEnumerable<ObjectKey>, IEnumerable<ReferenceInfo>> loadSignatureInfo, Action<ObjectKey, int> telemetryReporter, Action<int, int> progressReporter = null)
            {
                this.ownerESpace = ownerESpace;
                this.loadSignatureInfo = loadSignatureInfo;
                this.telemetryReporter = telemetryReporter;
                this.progressReporter = progressReporter;
            }

            
            /// <summary>
            /// Breadth-first propagation: each pair (object, missing key) marks its enclosing
            /// element and then queues every dependent of that element with the same key.
            /// </summary>
            private void HandleUnavailableObjects()
            {
                Queue<(AbstractObject foo, ObjectKey unavailableReference)> objectsToCheck = new Queue<(AbstractObject foo, ObjectKey unavailableReference)>(unavailableObjects);
                // The handled set makes duplicate pairs and referer cycles terminate instead of
                // looping forever.
                System.Collections.Generic.HashSet<(AbstractObject foo, ObjectKey unavailableReference)> handled = new System.Collections.Generic.HashSet<(AbstractObject foo, ObjectKey unavailableReference)>();

                while (!objectsToCheck.IsEmpty())
                {
                    (AbstractObject foo, ObjectKey unavailableReferenceKey) = objectsToCheck.Dequeue();

                    if (!handled.Contains((foo, unavailableReferenceKey)))
                    {
                        handled.Add((foo, unavailableReferenceKey));

                        AbstractObject obj;

                        // The key is recorded on the nearest top-level reference element. Its list
                        // is created lazily and kept free of duplicates.
                        ITopLevelReferenceElement value = foo.FindParentOrSelf<ITopLevelReferenceElement>();

                        if (value != null)
                        {
                            if (value.UnavailableReferences == null)
                            {
                                value.UnavailableReferences = new List<ObjectKey>();
                            }

                            if (!value.UnavailableReferences.Contains(unavailableReferenceKey))
                            {
                                value.UnavailableReferences.Add(unavailableReferenceKey);
                            }

                            obj = value.AsAbstractObject;
                        }
                        else
                        {
                            // Objects outside any top-level reference element are expected to lie
                            // inside an anonymous type, and that result is checked to be non-null.
                            obj = DebugExtensions.AndCheckNotNull(foo.FindParentOrSelf<IAnonymousType>()).AsAbstractObject;
                        }

                        // Every descendant's referers are inspected, so a missing key reaches
                        // anything referencing any part of the affected element.
                        obj.DoForSelfAndAllChildren(child =>
                        {
                            if (child.HasReferers)
                            {
                                foreach (AbstractObject referer in child.Referers)
                                {
                                    Interfaces.IObject dependent = referer.FindParentOrSelf<IAnonymousType>();

                                    // An enclosing anonymous type is preferred; the top-level
                                    // element is used only when none exists. Referers inside
                                    // neither are skipped.
                                    dependent ??= referer.FindParentOrSelf<ITopLevelReferenceElement>();
                                
                                    if (dependent != null)
                                    {
                                        objectsToCheck.Enqueue((dependent.AsAbstractObject, unavailableReferenceKey));
                                    }
                                }
                            }
                        });
                    }
                }
            }
        }
    }
}
