using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Undo.Operations;
using ServiceStudio.WeakReferences;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using Constants = BridaNia.RuntimeCommon.Constants;

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, IModule, IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities {
        private partial class SignatureDeserializer : Loader<GlobalCompoundKey> {
        }

        private sealed partial class SignatureManager {
            private sealed partial class AddSignatureOperation : Operation {
                private AddSignatureOperation(ESpace eSpace, ITopLevelReferenceableElement referenceableElement) {
                    this.eSpace = eSpace;
                    // Keeps the compound key rather than the element itself. Undo and Redo resolve
                    // it against the eSpace each time, so they act on whatever instance currently
                    // carries that key.
                    referenceableElementCompoundKey = referenceableElement.AsAbstractObject.Id.CompoundKey;
                }

                public static void Create(ESpace eSpace, ITopLevelReferenceableElement referenceableElement) {
                    // The factory builds the operation only when the undo machinery calls it,
                    // keyed by the eSpace instance id.
                    CreateAndAdd(eSpace.InstanceId, () => new AddSignatureOperation(eSpace, referenceableElement));
                }

                public override void Undo() {
                    var referenceableElement = (ITopLevelReferenceableElement) CompoundKeyResolver.GetObject(referenceableElementCompoundKey, eSpace);
                    eSpace.signatureManager.RemoveSignature(referenceableElement);
                }

                public override void Redo() {
                    var referenceableElement = (ITopLevelReferenceableElement) CompoundKeyResolver.GetObject(referenceableElementCompoundKey, eSpace);
                    eSpace.signatureManager.AddSignature(referenceableElement);
                }

                public override void Dispose() { }

                public override string ToString() {
                    return $"Add Signature {eSpace.Key}, {referenceableElementCompoundKey}";
                }
            }

            private partial class ReferenceElementInfo {
                public ReferenceElementInfo(ITopLevelReferenceableElement referenceableElement, CompoundKey compoundKey = null) {
                    ReferenceableElement = referenceableElement;
                    CompoundKey = compoundKey;

                    AbstractObject parent = referenceableElement.AsAbstractObject.GetParent();

                    // Depth is the number of ancestors. An element with no parent has depth 0; an
                    // element under the eSpace, which itself has no parent, has depth 1.
                    while (parent != null) {
                        depth++;

                        parent = parent.GetParent();
                    }
                }

                /// <summary>
                /// Orders shallower elements first. Elements at the same depth are ordered by their
                /// Key, so the order is fixed for a given set.
                /// </summary>
                public int CompareTo(ReferenceElementInfo other) {
                    int retVal = depth.CompareTo(other.depth);

                    return retVal == 0 ? ReferenceableElement.AsAbstractObject.Key.CompareTo(other.ReferenceableElement.AsAbstractObject.Key) : retVal;
                }
            }

            private sealed partial class InvalidateSignatureOperation : InvalidateCacheOperation {
                private InvalidateSignatureOperation(ESpace eSpace, ITopLevelReferenceableElement topLevelReferenceableElement) : base(eSpace.OwnerESpace.InstanceId, eSpace.Key, CacheType.Signature) {
                    this.eSpace = eSpace;
                    // Holds the compound key, not the element, so ChangeValue resolves the current
                    // instance when replayed.
                    topLevelReferenceableElementCompoundKey = topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey;
                }

                protected override void ChangeValue() {
                    var topLevelReferenceableElement = (ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(topLevelReferenceableElementCompoundKey, eSpace);
                    // A fresh set is passed on every replay. It collects elements already visited
                    // while the invalidation spreads, so no state carries over from an earlier
                    // run.
                    eSpace.signatureManager.InvalidateSignature(topLevelReferenceableElement, new HashSet<ITopLevelReferenceableElement>());
                }

                public static void Create(ESpace eSpace, ITopLevelReferenceableElement topLevelReferenceableElement) {
                    CreateAndAddCacheFieldOperation(eSpace, () => new InvalidateSignatureOperation(eSpace, topLevelReferenceableElement));
                }

                public override string ToString() {
                    return base.ToString() + ", " + topLevelReferenceableElementCompoundKey;
                }

                public override bool Equals(object obj) {
                    var other = obj as InvalidateSignatureOperation;

                    // Two operations are equal only when the base cache operation matches and they
                    // target the same element. Repeated invalidations of one element therefore
                    // compare equal.
                    return other != null && base.Equals(obj) && topLevelReferenceableElementCompoundKey == other.topLevelReferenceableElementCompoundKey;
                }

                public override int GetHashCode() {
                    // Combines the same two parts that Equals compares, so equal operations hash
                    // alike.
                    return base.GetHashCode() ^ topLevelReferenceableElementCompoundKey.GetHashCode();
                }
            }

            public partial class InvalidSignaturesCollection : ISignaturesCollection<ObjectKey> {
                public InvalidSignaturesCollection(Dictionary<ObjectKey, SignatureWrapper> signaturesCache) {
                    invalidSignaturesCache = signaturesCache;
                }

                public bool Add(ObjectKey objectKey, SignatureWrapper signature = null) {
                    // Invalid and not-needed entries share one dictionary keyed by object key.
                    // This overwrites whatever entry was stored under the key, whatever its state,
                    // and keeps only the compound key of the given wrapper, not its signature.
                    invalidSignaturesCache[objectKey] = new SignatureWrapper(SignatureState.Invalid, null, signature.CompoundKey);

                    return true;
                }

                public bool Remove(ObjectKey objectKey, SignatureWrapper signature = null, bool skipCheckResult = false) {
                    // Removes the entry only when it is in the Invalid state. An entry of another
                    // state under the same key is left alone and the call returns false, so this
                    // collection never drops entries it does not own.
                    return invalidSignaturesCache.TryGetValue(objectKey, out SignatureWrapper currentValue) && currentValue.State == SignatureState.Invalid && invalidSignaturesCache.Remove(objectKey);
                }

                public Dictionary<ObjectKey, SignatureInfo> GetAllWithSignatureInfos() {
                    throw new NotSupportedException("Invalid signatures do not support this method.");
                }

                public IEnumerable<CompoundKey> GetAllCompoundKeys() {
                    return invalidSignaturesCache.Where(entry => entry.Value.State == Model.SignatureState.Invalid)
                        .Select(entry => entry.Value.CompoundKey);
                }

                public bool Contains(ObjectKey objectKey, SignatureWrapper signature = null) {
                    return invalidSignaturesCache.TryGetValue(objectKey, out SignatureWrapper currentValue) && currentValue.State == Model.SignatureState.Invalid;
                }

                public void Clear() {
                    // The keys are copied into a list first because removing from a Dictionary
                    // while enumerating it throws. Only Invalid entries are cleared; other states
                    // in the shared dictionary stay.
                    var invalidObjectKeys = invalidSignaturesCache.Where(entry => entry.Value.State == Model.SignatureState.Invalid)
                        .Select(entry => entry.Key)
                        .ToList();

                    foreach (var objectKey in invalidObjectKeys) {
                        invalidSignaturesCache.Remove(objectKey);
                    }
                }
            }

            public partial class NotNeededSignaturesCollection : ISignaturesCollection<ObjectKey> {
                public NotNeededSignaturesCollection(Dictionary<ObjectKey, SignatureWrapper> signaturesCache) {
                    notNeededSignaturesCache = signaturesCache;
                }

                public bool Add(ObjectKey objectKey, SignatureWrapper signature = null) {
                    // Overwrites any entry under this key, including an Invalid one, so one object
                    // key holds a single state at a time.
                    notNeededSignaturesCache[objectKey] = new SignatureWrapper(SignatureState.NotNeeded, null, signature.CompoundKey);

                    return true;
                }

                public bool Remove(ObjectKey objectKey, SignatureWrapper signature = null, bool skipCheckResult = false) {
                    // Returns false and keeps the entry unless it is in the NotNeeded state.
                    return notNeededSignaturesCache.TryGetValue(objectKey, out SignatureWrapper currentValue) && currentValue.State == SignatureState.NotNeeded && notNeededSignaturesCache.Remove(objectKey);
                }

                public Dictionary<ObjectKey, SignatureInfo> GetAllWithSignatureInfos() {
                    throw new NotSupportedException("NotNeeded signatures do not support this method.");
                }

                public IEnumerable<CompoundKey> GetAllCompoundKeys() {
                    return notNeededSignaturesCache.Where(entry => entry.Value.State == Model.SignatureState.NotNeeded)
                        .Select(entry => entry.Value.CompoundKey);
                }

                public void Clear() {
                    // Copied to a list before removing, because a Dictionary cannot change while
                    // it is being enumerated. Only NotNeeded entries are cleared.
                    var invalidObjectKeys = notNeededSignaturesCache.Where(entry => entry.Value.State == Model.SignatureState.NotNeeded)
                        .Select(entry => entry.Key)
                        .ToList();

                    foreach (var objectKey in invalidObjectKeys) {
                        notNeededSignaturesCache.Remove(objectKey);
                    }
                }

                public bool Contains(ObjectKey objectKey, SignatureWrapper signature = null) {
                    return notNeededSignaturesCache.TryGetValue(objectKey, out SignatureWrapper currentValue) && currentValue.State == Model.SignatureState.NotNeeded;
                }
            }

            private sealed partial class RemoveSignatureOperation : Operation {
                private RemoveSignatureOperation(ESpace eSpace, ITopLevelReferenceableElement referenceableElement) {
                    this.eSpace = eSpace;
                    // Stores the compound key so Undo and Redo can find the element again after it
                    // was replaced by another instance with the same key.
                    referenceableElementCompoundKey = referenceableElement.AsAbstractObject.Id.CompoundKey;
                }

                public static void Create(ESpace eSpace, ITopLevelReferenceableElement referenceableElementCompoundKey) {
                    CreateAndAdd(eSpace.InstanceId, () => new RemoveSignatureOperation(eSpace, referenceableElementCompoundKey));
                }

                /// <summary>
                /// Undoing a removal adds the signature back, the reverse of AddSignatureOperation.
                /// </summary>
                public override void Undo() {
                    var referenceableElement = (ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(referenceableElementCompoundKey, eSpace);
                    eSpace.signatureManager.AddSignature(referenceableElement);
                }

                public override void Redo() {
                    var referenceableElement = (ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(referenceableElementCompoundKey, eSpace);
                    eSpace.signatureManager.RemoveSignature(referenceableElement);
                }

                public override void Dispose() { }

                public override string ToString() {
                    return $"Remove Signature {eSpace.Key}, {referenceableElementCompoundKey}";
                }
            }

            private partial class SignatureElements {
                /// <summary>
                /// Copies only the two XElement references, not the trees. Restoring a clone points
                /// writing back at the same parent elements.
                /// </summary>
                public SignatureElements Clone() {
                    return new SignatureElements {
                        FullSignature = FullSignature, CompatibilitySignature = CompatibilitySignature
                    };
                }
            }

            private sealed partial class SignatureSerializer : BaseXmlSerializer {
                /// <summary>
                /// All serialization happens in this constructor. Once it returns, the signature
                /// elements and dependency sets are complete.
                /// </summary>
                public SignatureSerializer(ISignatureVisibleReferenceElement referenceElement, bool referenceElementBeingSerializedIsHidden, bool includeCompatibilitySignature, bool isForRegeneratingReferenceElementsSignature = false) {
                    externalDependencies = new HashSet<GlobalObjectKey>();
                    anonTypes = new HashSet<IAnonymousType>();
                    referenceElementBeingSerialized = referenceElement;
                    this.referenceElementBeingSerializedIsHidden = referenceElementBeingSerializedIsHidden;
                    attributeSerializer = new SignatureAttributeSerializer<IPropertyMetadata>(InnerAddAttribute, AddElement);
                    referenceElementOwnerKey = referenceElementBeingSerialized.AsAbstractObject.GetGlobalObjectKey().OwnerKey;
                    this.isForRegeneratingReferenceElementsSignature = isForRegeneratingReferenceElementsSignature;
                    // The compatibility element is null when it is not requested. Every later
                    // write checks for null, so only the full signature is built in that case.
                    currentElement = new SignatureElements {
                        FullSignature = new XElement(referenceElementBeingSerialized.AsAbstractObject.TagName),
                        CompatibilitySignature = includeCompatibilitySignature ? new XElement(referenceElementBeingSerialized.AsAbstractObject.TagName) : null
                    };
                    referenceElementBeingSerialized.SavePropertyAttributes(this);
                    referenceElementBeingSerialized.SavePropertyElements(this);
                    referenceElementBeingSerialized.SaveChildren(this);
                }

                public override bool IsSignatureSerializer => true;

                private void AddProperty(IPropertyMetadata property, Action<XElement> action) {
                    // A property excluded from the signature is written to neither form.
                    if (property.ExcludeFromSignature)
                        return;

                    action(currentElement.FullSignature);

                    bool isImplicitSystemUserRoleReference = false;
                    if (referenceElementBeingSerialized.GetParent() is Reference reference) {
                        // A structure or entity under an implicit reference keeps its unique id in
                        // the compatibility form, even when that property is not marked for it.
                        isImplicitSystemUserRoleReference =
                            reference.ReferenceKind == ReferenceKind.Implicit &&
                            property == AbstractType.UniqueIdPropertyMetadata &&
                            (referenceElementBeingSerialized is ReferenceStructure || referenceElementBeingSerialized is ReferenceEntity);
                    }

                    // All other properties reach the compatibility form only when they are marked
                    // to be included there.
                    if (!isImplicitSystemUserRoleReference && !property.IncludeInCompatibilitySignature)
                        return;

                    if (currentElement.CompatibilitySignature != null) {
                        action(currentElement.CompatibilitySignature);
                    }
                }

                /// <summary>
                /// Used when the two forms need different values for the same property, such as the
                /// full and compatible reference keys.
                /// </summary>
                private void AddProperty(IPropertyMetadata property, Action<XElement> fullSigAction, Action<XElement> compatibilitySigAction) {
                    if (property.ExcludeFromSignature)
                        return;

                    fullSigAction(currentElement.FullSignature);

                    if (!property.IncludeInCompatibilitySignature)
                        return;

                    if (currentElement.CompatibilitySignature != null) {
                        compatibilitySigAction(currentElement.CompatibilitySignature);
                    }
                }

                private void AddElement(bool includeInCompatibilitySignature, string tagName) {
                    // Writing moves into the new child element. The caller restores the previous
                    // position afterwards.
                    currentElement.FullSignature = currentElement.FullSignature.AddElement(tagName);

                    if (currentElement.CompatibilitySignature != null) {
                        // When the aggregator is left out of the compatibility form, that form is
                        // set to null. Everything beneath it is then skipped there until the
                        // previous element is restored.
                        currentElement.CompatibilitySignature = includeInCompatibilitySignature ? currentElement.CompatibilitySignature.AddElement(tagName) : null;
                    }
                }

                public override void AddElement(IPropertyMetadata property, string value) {
                    AddProperty(property, elem => {
                        elem.Add(new XElement(property.Name, value));
                    });
                }

                private void InnerAddAttribute(IPropertyMetadata property, string fullSigValue, string compatibilitySigValue) {
                    AddProperty(property, elem => {
                        elem.Add(new XAttribute(property.Name, fullSigValue));
                    }, elem => {
                        elem.Add(new XAttribute(property.Name, compatibilitySigValue));
                    });
                }

                protected override void InnerAddAttribute(IPropertyMetadata property, string value) {
                    AddProperty(property, elem => {
                        elem.Add(new XAttribute(property.Name, value));
                    });
                }

                /// <summary>
                /// Hashes are never part of a signature.
                /// </summary>
                public override bool ShouldSerializeHash(HashType hash, AbstractObject owner) {
                    return false;
                }

                public override void SaveReference(IReferer referer, IPropertyMetadata referenceProperty, IPropertyMetadata previousValueProperty, AbstractObject referedObject) {
                    // Reference properties must never be excluded from the signature; this asserts
                    // it.
                    referenceProperty.ExcludeFromSignature.MustBeFalse();

                    if (referedObject == null)
                        return;

                    // The full form records the global reference key and the compatibility form
                    // records the compatible key.
                    string fullKey = referedObject.GetGlobalReferenceKey();
                    string compatibilityKey = referedObject.GetCompatibleReferenceKey();
                    InnerAddAttribute(referenceProperty, fullKey, compatibilityKey);
                    var anonymousStructureParent = referedObject.FindParentOrSelf<AnonymousStructure>();

                    // Field types of a non-system anonymous structure are added as dependencies,
                    // because the reference relies on them.
                    if (anonymousStructureParent != null && !anonymousStructureParent.FromSystemStructure) {
                        anonymousStructureParent.Attributes.Apply(field => {
                            AddToDependencies(field.Type);
                        });

                        RecursivelyAddAnonymousTypes(anonymousStructureParent);
                    }

                    // A non-system list type depends on its element type. A null element type adds
                    // nothing.
                    if (referedObject is ListType typeList && !typeList.FromSystemStructure) {
                        RecursivelyAddAnonymousTypes(typeList);
                        if (typeList.ElementType != null)
                            AddToDependencies(typeList.ElementType);
                    }

                    // Any non-system referenced object must be, or be inside, a referenceable or
                    // reference element, or be an anonymous type, before it is recorded.
                    if (!referedObject.AbstractObjectKind.IsSystemObject && !referedObject.FromSystemStructure) {
                        (referedObject.IsOrIsInside<IReferenceableElement>() || referedObject.IsOrIsInside<IReferenceElement>() || referedObject is IAnonymousType)
                            .MustBeTrue();
                        AddToDependencies(referedObject);
                    }
                }

                private void AddToDependencies(AbstractObject referedObject) {
                    if (referedObject != null) {
                        // Each dependency is raised to its top-level reference element. Failing
                        // that, it goes to its top-level referenceable ancestor, and otherwise
                        // stays as given.
                        var topLevelRefElemRefedObject = referedObject.FindParentOrSelf<ITopLevelReferenceElement>();
                        if (topLevelRefElemRefedObject == null) {
                            ITopLevelReferenceableElement topLevelRefElemParent = referedObject.FindParentOrSelf<ITopLevelReferenceableElement>();
                            if (topLevelRefElemParent != null)
                                referedObject = topLevelRefElemParent.AsAbstractObject;
                        }
                        else
                            referedObject = topLevelRefElemRefedObject.AsAbstractObject;

                        // Objects inside the element being serialized are not external, so they
                        // are never recorded.
                        if (!referedObject.IsChildOf(referenceElementBeingSerialized.AsAbstractObject)) {
                            GlobalObjectKey key = referedObject.GetGlobalObjectKey();
                            // Keys whose owner is the unknown eSpace are not recorded as external
                            // dependencies.
                            if (key.OwnerKey != Constants.UnknownESpaceKey) {
                                externalDependencies.Add(key);
                            }
                        }
                    }
                }

                protected override void InnerSaveChildren<Type>(string aggregatorTagName, IEnumerable<Type> children, int count) {
                    bool includeInCompatibilitySignature;
                    // Only aggregator names that match a CollectionIndex value are checked against
                    // the signature rules. Any other name goes to the full signature only.
                    if (!aggregatorTagName.IsEmpty() && Enum.IsDefined(typeof(CollectionIndex), aggregatorTagName)) {
                        var aggregatorEnum = (CollectionIndex) Enum.Parse(typeof(CollectionIndex), aggregatorTagName);

                        // Collections that are not present in the signature are skipped entirely,
                        // together with all their children.
                        if (!IsPresentInSignature(aggregatorEnum))
                            return;

                        includeInCompatibilitySignature = ModelConstants.IncludeInCompatibilitySignature[aggregatorEnum];
                    } else {
                        includeInCompatibilitySignature = false;
                    }

                    // Saved so the writing position returns to this element even when saving a
                    // child throws.
                    SignatureElements previousElement = currentElement.Clone();
                    try {
                        // An empty aggregator name writes the children directly into the current
                        // element, without a wrapping tag.
                        if (!aggregatorTagName.IsEmpty())
                            AddElement(includeInCompatibilitySignature, aggregatorTagName);

                        // The filtered children are put into an array before any child is saved,
                        // so the whole filter runs first.
                        children.Where(child => !ExcludeFromSignature((IXmlSerializable) child))
                            .ToArray()
                            .AsEnumerable()
                            .Apply(child => InnerSaveObject((IXmlSerializable) child));
                    } finally {
                        currentElement = previousElement;
                    }
                }

                public override bool ShouldSave(AbstractObject parent, CollectionMetadata collection) {
                    // A collection is saved only when it is present in the signature and is not
                    // marked as excluded.
                    return IsPresentInSignature(collection.Index) && !collection.ExcludeFromSignature;
                }
            }
        }
    }
}
