using C5;

using BridaNia.C5;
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
using ServiceStudio.Model.Expressions;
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

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        private sealed partial class Saver : BaseXmlSerializer
        {
            /// <summary>
            /// When saving a test query, only objects in objsToSave are kept, and Count is computed
            /// again so it matches what is written.
            /// </summary>
            protected override void InnerSaveChildren<Type>(string aggregatorTagName, IEnumerable<Type> children, int count)
            {
                if (isForTestQuery && typeof(Interfaces.IObject).IsAssignableFrom(typeof(Type)))
                {
                    children = children.Where(IsObjectToSave).ToArray();
                    count = children.Count();
                }

                bool startedAggregatorTag = false;

                try
                {
                    if (!StringUtils.IsEmpty(aggregatorTagName))
                    {
                        startedAggregatorTag = true;
                        currentWriter.StartElement(aggregatorTagName);
                    }

                    // Structures and list types copied from a system structure are skipped and
                    // left out of Count, so they never reach the saved model.
                    if (typeof(Type) == typeof(AnonymousStructure))
                    {
                        children = children.OfType<AbstractObject>().Where(x => !x.FromSystemStructure).OfType<Type>();

                        count = children.Count();
                    }

                    if (typeof(Type) == typeof(ListType))
                    {
                        children = children.OfType<AbstractObject>().Where(x => !x.FromSystemStructure).OfType<Type>();

                        count = children.Count();
                    }

                    // Count is written only when non-zero, so an empty aggregator carries no Count
                    // attribute.
                    if (count != 0)
                    {
                        currentWriter.AddAttribute("Count", count.ToString());
                    }

                    children.Apply(SaveChild);
                }
                finally
                {
                    // The tag is closed even when saving a child throws, so the writer's nesting
                    // stays balanced.
                    if (startedAggregatorTag)
                    {
                        currentWriter.EndElement();
                    }
                }
            }

            public override void SaveChildrenInSeparateFragment<Type>(String fragment, IEnumerable<Type> children)
            {
                Oml.Writer oldWriter = null;
                Oml.Writer newWriter = currentWriter;

                try
                {
                    oldWriter = oml.GetFragmentXmlWriter(fragment);
                    currentWriter = oldWriter;

                    children.Apply(SaveFragmentChild);
                }
                finally
                {
                    // This runs even on failure, so the fragment writer is closed and the previous
                    // writer restored. If GetFragmentXmlWriter itself throws, oldWriter is still
                    // null here.
                    oldWriter.Close();
                    currentWriter = newWriter ;
                }

            }

            public override void SaveCacheableChildren<Type>(AbstractObject parent, CollectionMetadata collection, IEnumerable<Type> children, int count)
            {
                bool hasChildren;

                if (isForTestQuery)
                {
                    // Test-query saves bypass the save cache and write only selected children.
                    children = children.Where(c => objsToSave.Contains(c.AsAbstractObject)).ToArray();
                    hasChildren = !children.IsEmpty();
                    count = children.Count();
                }
                else
                {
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

                    // A cached fragment is reused unless the model needs a full save. Test queries
                    // never use the cache.
                    bool usingCache = !isForTestQuery && parent.HasSaveCache(collection.Index);

                    if (!usingCache || oml.NeedsFullSave)
                    {
                        Oml.Writer originalWriter = currentWriter;

                        using (currentWriter = oml.GetFragmentXmlWriter(parent.Key, collection.Index))
                        {
                            saverTraceSwitch.StartOperation(() => "Save fragment " + parent.GetTraceMessage(collection.Index));

                            InnerSaveChildren(null, children, count);

                            // The cache is acknowledged only after a real save of a non-test
                            // model, so a test-query subset is never cached as the full
                            // collection.
                            if (!usingCache && !isForTestQuery)
                            {
                                parent.AcknowledgeSaveCache(collection.Index, ignoreChangesMade: true);
                            }
                        }

                        // The writer is restored here after the using block disposes the fragment
                        // writer.
                        currentWriter = originalWriter;

                        saverTraceSwitch.EndOperation(() => "Save fragment " + parent.GetTraceMessage(collection.Index));
                    }
                    else
                    {
                        saverTraceSwitch.WriteLine(() => "Save cache used for fragment " + parent.GetTraceMessage(collection.Index));
                    }

                    currentWriter.EndElement();
                }
            }

            private void InnerSaveObject(IXmlSerializable obj)
            {
                AbstractObject old = currentObj;

                // Non-object items such as plain serializables keep the enclosing object as
                // context for the filter below.
                currentObj = obj as AbstractObject ?? currentObj;

                // In test-query mode an unselected object is skipped whole, with its children, so
                // nothing is written for it.
                if (isForTestQuery && !(currentObj is null) && !objsToSave.Contains(currentObj))
                {
                    return;
                }

                try
                {
                    currentWriter.StartElement(obj.TagName);
                    obj.SavePropertyAttributes(this);
                    obj.SavePropertyElements(this);
                    obj.SaveChildren(this);
                    currentWriter.EndElement();
                }
                finally
                {
                    currentObj = old;
                }
            }

            public override bool ShouldSerializeHash(HashType hash, AbstractObject owner)
            {
                // Hashes with no owner are always written.
                if (owner is null)
                {
                    return true;
                }

                switch (hash)
                {
                    case ServiceStudio.Hashes.HashType.General:
                        return owner.ShouldSaveGeneralHash;
                    case ServiceStudio.Hashes.HashType.Debugger:
                        return owner.ShouldSaveDebuggerHash;
                    case ServiceStudio.Hashes.HashType.Compilation:
                        return owner.ShouldSaveCompilationHash;
                    default:
                        return false;
                }
            }

            public override bool SaveExpressionOrSQLExpressionAsElement(IPropertyMetadata property)
            {
                if (isForTestQuery)
                {
                    // Test values are user state but must be saved for a test query to run, so
                    // they are forced to be written as elements.
                    if (property == DataSetImplicitParameter.TestValuePropertyMetadata ||
                        property == Variables.AbstractQueryParameter.TestValuePropertyMetadata)
                    {
                        return true;
                    }
                }

                return !property.IsUserState;
            }

            protected override void InnerAddAttribute(IPropertyMetadata property, string value)
            {
                if (!property.IsUserState)
                {
                    currentWriter.AddAttribute(property.Name, value);
                }
            }

            public override void AddElement(IPropertyMetadata property, String value)
            {
                if (!property.IsUserState)
                {
                    if (StringUtils.IsEmpty(value))
                    {
                        currentWriter.AddEmptyElement(property.Name);
                    }
                    else
                    {
                        currentWriter.AddStringElement(property.Name, value);
                    }
                }
            }

            public override void AddValue(String value)
            {
                if (!StringUtils.IsEmpty(value))
                {
                    currentWriter.AddValue(value);
                }
            }

            public override void AddElement(IPropertyMetadata property, Byte[] value)
            {
                if (value.IsEmpty())
                {
                    currentWriter.AddEmptyElement(property.Name);
                }
                else
                {
                    currentWriter.AddBinaryElement(property.Name, value);
                }
            }

            public override void AddOwnKey(AbstractObject obj)
            {
                AbstractObject container = obj.GetParent();
                var collectionIndex = container == null ? default : obj.CollectionMetadata.Index;
                var objectKind = obj.AbstractObjectKind;

                // No own key is written when the key comes from the collection index or from the
                // signature element index, because the loader can rebuild it from its position.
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

            static Saver()
            {
                LockedWriters = new Dictionary<int, Pair<object, int>> { };
            }
        }

        private partial class SignatureDeserializer : Loader<GlobalCompoundKey>
        {
            public SignatureDeserializer(ESpace ownerESpace, Func<IEnumerable<ObjectKey>, IEnumerable<ReferenceInfo>> loadSignatureInfo, Action<ObjectKey, int> telemetryReporter, Action<int, int> progressReporter = null)
            {
                this.ownerESpace = ownerESpace;
                this.loadSignatureInfo = loadSignatureInfo;
                this.telemetryReporter = telemetryReporter;
                this.progressReporter = progressReporter;
            }

            protected override bool SkipUnknownObjects => true;

            public IEnumerable<Reference> Load(IEnumerable<ObjectKey> referencesToLoad, CancellationToken token = default)
            {
                // Hidden flags and hashes read from a signature are stored here and applied only
                // after all references and referers exist, because setting Hidden marks dependent
                // structures as unavailable.
                Dictionary<ITopLevelReferenceElement, (bool /*hidden*/, Guid /*oldCompHash*/ , Guid /*oldFullHash*/ )> valuesToSetAfterDeserialization = new Dictionary<ITopLevelReferenceElement, (bool, Guid, Guid)>();
                List<Reference> references = new List<Reference>();

                // Requests are ordered by trace category so the server is asked for modules in a
                // stable order.
                IEnumerable<ReferenceInfo> referenceInfos = loadSignatureInfo(referencesToLoad.OrderBy(x => x.GetEspaceTraceCategory()));

                HashSet<ObjectKey> dependentReferences = new HashSet<ObjectKey>();

                do
                {
                    if (token.IsCancellationRequested)
                    {
                        // cancelled, no need to continue
                        return Enumerable.Empty<Reference>();
                    }

                    // The first pass loads the requested modules. Later passes load only the
                    // dependencies found in the previous pass.
                    LoadSignatures(valuesToSetAfterDeserialization, references, referenceInfos, token, out bool loadedSystem);

                    dependentReferences.Clear();

                    // When system objects were loaded, the Service Center module is also loaded,
                    // unless an integrated Service Studio reference already supplies it.
                    if (loadedSystem && !references.Any(r => r.ReferenceKey is BridaNia.ServiceStudio.ObjectKeys.IntegratedServiceStudio.IntegratedServicestudioObjectKey))
                    {
                        dependentReferences.Add(BridaNia.RuntimeCommon.Constants.ServiceCenterESpaceKey);
                    }

                    // unloaded refered objects, load dependent references
                    foreach (var reference in referedButNotLoadedObjects.Values)
                    {
                        // Anonymous types have no owning module to fetch, so they add no
                        // dependency.
                        if (!(reference.obj is IAnonymousType))
                        {
                            dependentReferences.Add(reference.refSource.Root.GetObjectKey());
                        }
                    }

                    // Modules the owner already references are excluded. An empty result ends the
                    // loop, so every pass fetches only modules not yet referenced.
                    referenceInfos = loadSignatureInfo(dependentReferences.Except(ownerESpace.References.Select(x => x.ReferenceKey)).Distinct());
                }
                while (!referenceInfos.IsEmpty()); // if there are dependent references, load them

                if (token.IsCancellationRequested)
                {
                    return Enumerable.Empty<Reference>();
                }

                // Must run after the loop, once every module that could resolve a pending object
                // has been loaded.
                LoadReferedButNotLoadedObjects(valuesToSetAfterDeserialization);
                referedButNotLoadedObjects.Clear();

                // Objects are notified in collection index order, so objects of the same
                // collection are handled together, in a fixed order.
                var orderedRecentlyLoadedObjects = recentlyLoadedObject.OrderBy(x => x.CollectionMetadata.Index).ToList();

                foreach ((AbstractObject foo, int index) in orderedRecentlyLoadedObjects.Select((e, j) => (e, j)))
                {
                    foo.OnAfterSignatureDeserialization();
                    progressReporter?.Invoke(index + 1, orderedRecentlyLoadedObjects.Count);
                }

                // Referers are rebuilt before the hidden flags are applied, because
                // MarkAsUnavailable below walks ReferersOfType.
                ownerESpace.RebuildReferers();

                // Only entries flagged hidden are processed, so the stored hashes are restored
                // only on hidden elements. The order follows the top-level element index, so the
                // run is repeatable.
                var orderedValuesToBeSet = valuesToSetAfterDeserialization.Where(x => x.Value.Item1).OrderBy(x => x.Key.TopLevelReferenceElementKind_TopLevelElementIndex).ToList();

                int i = 0;

                foreach (var temp in orderedValuesToBeSet)
                {
                    if (token.IsCancellationRequested)
                    {
                        // cancelled, no need to continue
                        return Enumerable.Empty<Reference>();
                    }

                    ITopLevelReferenceElement obj = temp.Key;
                    var (hidden, oldCompHash, oldFullHash) = temp.Value;


                    // Skipped when the element is already hidden, so its referers are not marked a
                    // second time.
                    if (hidden && !obj.Hidden)
                    {
                        obj.Hidden = true;

                        DebugExtensions.MustBeFalse(obj.AsAbstractObject.IsZombie);
                        
                        var referenceThatReferedObj = obj.AsAbstractObject.FindParentOrSelf<Reference>();

                        // Several attributes can belong to one structure, so Distinct marks each
                        // structure once.
                        foreach (AnonymousStructure struc in obj.AsAbstractObject.ReferersOfType<AnonymousStructureAttribute>().Select(x => x.AnonymousStructure).Distinct())
                        {
                            MarkAsUnavailable(struc, referenceThatReferedObj);
                        }

                        foreach (ListType struc in obj.AsAbstractObject.ReferersOfType<ListType>())
                        {
                            MarkAsUnavailable(struc, referenceThatReferedObj);
                        }
                    }

                    // The hashes are restored after the Hidden change, since changing Hidden may
                    // alter them.
                    obj.CompatibilitySignatureHash = oldCompHash;
                    obj.FullSignatureHash = oldFullHash;

                    progressReporter?.Invoke(++i, orderedValuesToBeSet.Count);
                }

                // Runs after hidden marking, so the unavailable objects it spreads include the
                // ones found above.
                HandleUnavailableObjects();

                if (ownerESpace.Match != null)
                {
                    ownerESpace.Match.UnregisterCollectionSetup(CollectionIndex.AbstractEspace_Exceptions);
                    ownerESpace.Match.UnregisterCollectionSetup(CollectionIndex.AbstractEspace_Fonts);
                }

                // Web block instances are notified again here, after referers and unavailable
                // references are final.
                recentlyLoadedObject.OfType<IReferenceWebBlockInstance>().Apply(x => x.OnAfterSignatureDeserialization());

                // Cleared so the next Load call starts with no objects from this one.
                recentlyLoadedObject.Clear();

                return references;
            }

            void LoadSignatures(
                Dictionary<ITopLevelReferenceElement, (bool /*hidden*/, Guid /*oldCompHash*/ , Guid /*oldFullHash*/ )> valuesToSetAfterDeserialization,
                List<Reference> references, IEnumerable<ReferenceInfo> referenceInfos, CancellationToken token, out bool loadSystem)
            {
                // Materialized once, so the sequence is not enumerated twice and its Length can be
                // used for progress.
                ReferenceInfo[] referenceInfosArray = referenceInfos.ToArray();

                int i = 0;

                // Each DeserializeSignature call overwrites this value, so after the loop it
                // reflects only the last signature that was deserialized.
                loadSystem = false;

                foreach (ReferenceInfo info in referenceInfosArray)
                {
                    if (token.IsCancellationRequested)
                    {
                        // cancelled, no need to continue
                        return;
                    }

                    DateTime start = DateTime.UtcNow;

                    if (info.Key == null)
                    {
                        continue;
                    }

                    // The system module always gets a fixed display name and description, whatever
                    // the server sent.
                    if (info.Key == Constants.ServiceCenterESpaceKey)
                    {
                        info.Name = "(System)";
                        info.Description = "System Objects";
                    }

                    Reference reference = new Reference(ownerESpace, info.Name)
                    {
                        ReferenceKey = info.Key,
                        ReferenceKind = info.ReferenceKind,
                        ReferenceHash = info.SignatureHash,
                        Description = info.Description,
                        JQueryVersion = JQueryVersionUtils.ParseFromString(info.JQueryVersion),
                        Image = info.Icon,
                        EspaceType = SegmentationUtil.GetEspaceTypeFromReferenceType(info.RuntimeKind),
                        ReferenceType = info.RuntimeKind,
                        IsMobilePlugin = info.IsMobilePlugin
                    };

                    referenceBeingLoaded = reference;

                    try
                    {
                        // An empty binary still yields a Reference, added in finally, but it is
                        // flagged with errors and nothing is deserialized.
                        if (info.SignatureBinary.IsEmpty())
                        {
                            reference.HasDeserializationErrors = true;
                            continue;
                        }

                        // Maps the module key to itself, so objects that point at the module root
                        // resolve to this new reference.
                        originalKeysToKeysMappings.Add(new GlobalObjectKey(reference.ReferenceKey, reference.ReferenceKey), reference.Key);
                        DeserializeSignature(info, reference, valuesToSetAfterDeserialization, out loadSystem);
                    }
                    catch
                    {
                        // Objects that could not be read because of errors.
                        referenceBeingLoaded.HasDeserializationErrors = true;
                    }
                    finally
                    {
                        // Runs on the skip path and on the error path too, so every entry with a
                        // key produces exactly one Reference and one progress step.
                        references.Add(reference);
                        referenceBeingLoaded = null;

                        telemetryReporter?.Invoke(info.Key, (int)(DateTime.UtcNow - start).TotalMilliseconds);
                        progressReporter?.Invoke(++i, referenceInfosArray.Length);
                    }
                }
            }
            
            /// <summary>
            /// Spreads unavailability breadth first. Each marked element passes the same missing
            /// module key to the anonymous types and top-level elements that refer to it or to its
            /// children.
            /// </summary>
            private void HandleUnavailableObjects()
            {
                Queue<(AbstractObject foo, ObjectKey unavailableReference)> objectsToCheck = new Queue<(AbstractObject foo, ObjectKey unavailableReference)>(unavailableObjects);
                HashSet<(AbstractObject foo, ObjectKey unavailableReference)> handled = new HashSet<(AbstractObject foo, ObjectKey unavailableReference)>();

                while (!objectsToCheck.IsEmpty())
                {
                    (AbstractObject foo, ObjectKey unavailableReferenceKey) = objectsToCheck.Dequeue();

                    // The handled set stops cycles of mutual referers from looping forever.
                    if (!handled.Contains((foo, unavailableReferenceKey)))
                    {
                        handled.Add((foo, unavailableReferenceKey));

                        AbstractObject obj;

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
                            // An object with no top-level element parent must lie inside an
                            // anonymous type. That type is not given the key in a list, but its
                            // referers are still visited.
                            obj = DebugExtensions.AndCheckNotNull(foo.FindParentOrSelf<IAnonymousType>()).AsAbstractObject;
                        }

                        obj.DoForSelfAndAllChildren(child =>
                        {
                            if (child.HasReferers)
                            {
                                foreach (AbstractObject referer in child.Referers)
                                {
                                    // The anonymous type is preferred over the top-level element,
                                    // so unavailability reaches nested structures before their
                                    // owners.
                                    Interfaces.IObject dependent = referer.FindParentOrSelf<IAnonymousType>();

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
