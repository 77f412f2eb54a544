using System;
using BridaNia.Model;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Applications;
using BridaNia.MetaModel;
using System.Collections.Generic;
using System.Xml.Linq;
using ServiceStudio.ModelEvents;
using BridaNia.ObjectKeys;
using C5;
using BridaNia.FrameworkExtensions;
using System.Runtime.CompilerServices;
using ServiceStudio.Help;
using System.Xml;
using BridaNia.MetaModel.CompoundKeys;
using System.Collections.Concurrent;
using BridaNia.Internal.Db;
using System.IO;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Oml;
using static ServiceStudio.PluginAPI.Commands.ContextMenu;
using IObject = BridaNia.Model.IObject;
using ServiceStudio.CrashAPI;
using BridaNia.Model.Implementation.Signatures;
using Newtonsoft.Json;
using ServiceStudio.PluginAPI;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject,
        IModule,
        IEspace,
        ICustomCommandTarget,
        IObjectWithDestinationProperty,
        IObjectWithPropertiesReferedByName,
        ITrackableObject,
        IPasteTarget, 
        IDropTarget, 
        IDraggableType,
        ICompoundDataTypeProvider,
        ITopLevelReferenceableElementParent,
        IObjectWithDescription,
        IObjectWithInvisibleWebStyleSheet,
        IObjectWithCustomizableIcon,
        IObjectWithTopLevelJsController,
        IObjectWithJsController,
        IObjectWithJsModule,
        IObjectWithTopLevelJsModel,
        IObjectWithJsModel,
        IObjectWithServerSideController,
        IObjectWithScriptDependencies,
        IObjectWithClientEntities,
        IObjectWithClientVariables,
        IObjectWithWritableName,
        IObjectWithEntities
    {

        private sealed partial class SignatureManager
        {
            private sealed partial class InvalidateSignatureOperation : InvalidateCacheOperation
            {
                protected override void ChangeValue ()
                {
                    // The element is resolved from its compound key when the value changes, not
                    // held directly. A fresh visited set is passed, so each run starts with
                    // nothing marked.
                    eSpace.signatureManager.InvalidateSignature(CompoundKeyResolver.GetObject(topLevelReferenceableElementCompoundKey, eSpace) as ITopLevelReferenceableElement, new System.Collections.Generic.HashSet<ITopLevelReferenceableElement>());
                }

                public static void Create (ESpace eSpace, ITopLevelReferenceableElement topLevelReferenceableElement)
                {
                    Operation.CreateAndAddCacheFieldOperation(eSpace, () => new InvalidateSignatureOperation(eSpace, topLevelReferenceableElement));
                }

                public override string ToString ()
                {
                    return base.ToString() + ", " + topLevelReferenceableElementCompoundKey;
                }

                public override bool Equals (object obj)
                {
                    // Two invalidations are equal only when the base operation and the compound
                    // key both match.
                    InvalidateSignatureOperation otherOper = obj as InvalidateSignatureOperation;
                    return otherOper != null && base.Equals(obj) &&
                        topLevelReferenceableElementCompoundKey == otherOper.topLevelReferenceableElementCompoundKey;
                }

                public override int GetHashCode ()
                {
                    // This is built from the same parts as Equals, so equal operations hash alike.
                    return base.GetHashCode() ^ topLevelReferenceableElementCompoundKey.GetHashCode();
                }
            }

            public partial class InvalidSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                public InvalidSignaturesCollection(bool useNewImplementation, Dictionary<ObjectKey, SignatureWrapper> signaturesCache)
                {
                    this.useNewImplementation = useNewImplementation;
                    this.signaturesCache = signaturesCache;
                    this.deprecatedInvalidSignaturesKeys = new HashedArrayList<CompoundKey>();
                }

                public bool Add(ObjectKey objectKey, SignatureWrapper signature = null)
                {
                    if (useNewImplementation)
                    {
                        // The new implementation keeps every state in one shared cache, so this
                        // overwrites any entry already under the key and the element ends up
                        // Invalid only. Only the compound key is kept; the signature is stored as
                        // null. The result is always true, even when the key was already invalid.
                        signaturesCache[objectKey] = new SignatureWrapper(SignatureState.Invalid, signature: null, signature.CompoundKey);
                        return true;
                    }

                    return deprecatedInvalidSignaturesKeys.Add(signature.CompoundKey);
                }

                public bool Remove(ObjectKey objectKey, SignatureWrapper signature = null, bool skipCheckResult = false)
                {
                    if (useNewImplementation)
                    {
                        // An entry is removed only when it is currently Invalid. An entry in
                        // another state under the same key is left in place and the result is
                        // false.
                        return
                            signaturesCache.TryGetValue(objectKey, out SignatureWrapper wrapper) &&
                            wrapper.State == SignatureState.Invalid &&
                            signaturesCache.Remove(objectKey);
                    }

                    // Unless skipCheckResult is set, a failed removal is checked through
                    // AndCheckResult, with the key named in the message.
                    if (!skipCheckResult)
                        return deprecatedInvalidSignaturesKeys.Remove(signature.CompoundKey).AndCheckResult($"Unable to remove invalid signature '{signature.CompoundKey}'.");

                    return deprecatedInvalidSignaturesKeys.Remove(signature.CompoundKey);
                }

                public Dictionary<ObjectKey, SignatureInfo> GetAllWithSignatureInfos()
                {
                    // Invalid entries carry no signature, so there is no SignatureInfo to return.
                    throw new NotSupportedException("Invalid signatures do not support this method.");
                }

                public IEnumerable<CompoundKey> GetAllCompoundKeys()
                {
                    // This is a lazy view over the shared cache. It reflects later changes and
                    // must not be enumerated while the cache is being modified.
                    if (useNewImplementation)
                    {
                        return signaturesCache
                            .Where(entry => entry.Value.State == SignatureState.Invalid)
                            .Select(entry => entry.Value.CompoundKey);
                    }

                    return deprecatedInvalidSignaturesKeys;
                }

                public bool Contains(ObjectKey objectKey, SignatureWrapper signature = null)
                {
                    if (useNewImplementation)
                    {
                        return
                            signaturesCache.TryGetValue(objectKey, out SignatureWrapper wrapper) &&
                            wrapper.State == SignatureState.Invalid;
                    }

                    return deprecatedInvalidSignaturesKeys.Contains(signature.CompoundKey);
                }

                public void Clear()
                {
                    if (useNewImplementation)
                    {
                        // The keys are copied with ToList before removing. Removing from a
                        // Dictionary while enumerating it throws. Only Invalid entries are
                        // dropped; entries in other states stay.
                        foreach (ObjectKey objKey in signaturesCache.Where(entry => entry.Value.State == SignatureState.Invalid).Select(entry => entry.Key).ToList())
                        {
                            signaturesCache.Remove(objKey);
                        }
                    }
                    else
                    {
                        deprecatedInvalidSignaturesKeys.Clear();
                    }
                }
            }

            public partial class NotNeededSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                public NotNeededSignaturesCollection(bool useNewImplementation, Dictionary<ObjectKey, SignatureWrapper> signaturesCache)
                {
                    this.useNewImplementation = useNewImplementation;
                    this.signaturesCache = signaturesCache;
                    this.deprecatedNotNeededSignaturesKeys = new System.Collections.Generic.HashSet<CompoundKey>();
                }

                public bool Add(ObjectKey objectKey, SignatureWrapper signature = null)
                {
                    if (useNewImplementation)
                    {
                        // This overwrites any entry under the key, whatever its state, so the
                        // element is left only NotNeeded. The signature itself is not kept.
                        signaturesCache[objectKey] = new SignatureWrapper(SignatureState.NotNeeded, signature: null, signature.CompoundKey);
                        return true;
                    }

                    return deprecatedNotNeededSignaturesKeys.Add(signature.CompoundKey);
                }

                public bool Remove(ObjectKey objectKey, SignatureWrapper signature = null, bool skipCheckResult = false)
                {
                    if (useNewImplementation)
                    {
                        // Only a NotNeeded entry is removed. Any other state under the key gives
                        // false and stays cached.
                        return
                            signaturesCache.TryGetValue(objectKey, out SignatureWrapper wrapper) &&
                            wrapper.State == SignatureState.NotNeeded &&
                            signaturesCache.Remove(objectKey);

                    }

                    // Unless skipCheckResult is set, a failed removal is checked through
                    // AndCheckResult, with the key named in the message.
                    if (!skipCheckResult)
                        return deprecatedNotNeededSignaturesKeys.Remove(signature.CompoundKey).AndCheckResult($"Unable to remove not needed signature '{signature.CompoundKey}'.");

                    return deprecatedNotNeededSignaturesKeys.Remove(signature.CompoundKey);
                }

                public Dictionary<ObjectKey, SignatureInfo> GetAllWithSignatureInfos()
                {
                    // NotNeeded entries carry no signature, so there is no SignatureInfo to
                    // return.
                    throw new NotSupportedException("NotNeeded signatures do not support this method.");
                }

                public IEnumerable<CompoundKey> GetAllCompoundKeys()
                {
                    if (useNewImplementation)
                    {
                        // This is a lazy view over the shared cache and changes as the cache
                        // changes.
                        return signaturesCache
                            .Where(entry => entry.Value.State == SignatureState.NotNeeded)
                            .Select(entry => entry.Value.CompoundKey);
                    }

                    return deprecatedNotNeededSignaturesKeys;
                }

                public void Clear()
                {
                    if (useNewImplementation)
                    {
                        // The keys are materialised before removing, because the dictionary cannot
                        // change while it is being enumerated.
                        foreach (ObjectKey objKey in signaturesCache.Where(entry => entry.Value.State == SignatureState.NotNeeded).Select(entry => entry.Key).ToList())
                        {
                            signaturesCache.Remove(objKey);
                        }
                    }
                    else
                    {
                        deprecatedNotNeededSignaturesKeys.Clear();
                    }
                }

                public bool Contains(ObjectKey objectKey, SignatureWrapper signature = null)
                {
                    if (useNewImplementation)
                    {
                        return
                            signaturesCache.TryGetValue(objectKey, out SignatureWrapper wrapper) &&
                            wrapper.State == SignatureState.NotNeeded;
                    }

                    return deprecatedNotNeededSignaturesKeys.Contains(signature.CompoundKey);
                }
            }

            private sealed partial class RemoveSignatureOperation : Operation
            {
                private RemoveSignatureOperation (ESpace eSpace, ITopLevelReferenceableElement referenceableElement)
                {
                    this.eSpace = eSpace;
                    // Only the compound key is stored. Undo and Redo resolve the object again each
                    // time they run.
                    referenceableElementCompoundKey = referenceableElement.AsAbstractObject.Id.CompoundKey;
                }

                public static void Create (ESpace eSpace, ITopLevelReferenceableElement referenceableElementCompoundKey)
                {
                    Operation.CreateAndAdd(eSpace.InstanceId, () => new RemoveSignatureOperation(eSpace, referenceableElementCompoundKey));
                }

                public override void Undo ()
                {
                    // Undo re-adds the signature that the operation removed.
                    eSpace.signatureManager.AddSignature(CompoundKeyResolver.GetObject(referenceableElementCompoundKey, eSpace) as ITopLevelReferenceableElement);
                }

                public override void Redo ()
                {
                    // Redo repeats the removal on the element resolved from the stored key.
                    eSpace.signatureManager.RemoveSignature(CompoundKeyResolver.GetObject(referenceableElementCompoundKey, eSpace) as ITopLevelReferenceableElement);
                }

                public override void Dispose ()
                {
                }

                public override string ToString ()
                {
                    return "Remove Signature " + eSpace.Key + ", " + referenceableElementCompoundKey;
                }
            }

            private partial class SignatureElements
            {
                /// <summary>
                /// This copies only the references to the two XElements, not the XML trees. Content
                /// added later still lands in the shared trees. Restoring a clone only moves the
                /// cursor back to the saved elements.
                /// </summary>
                public SignatureElements Clone()
                {
                    return new SignatureElements()
                    {
                        FullSignature = FullSignature,
                        CompatibilitySignature = CompatibilitySignature
                    };
                }
            }

            private sealed partial class SignatureSerializer : BaseXmlSerializer
            {
                public SignatureSerializer (
                    ISignatureVisibleReferenceElement referenceElement,
                    bool referenceElementBeingSerializedIsHidden,
                    bool includeCompatibilitySignature,
                    bool isForRegeneratingReferenceElementsSignature = false)
                {
                    externalDependencies = new System.Collections.Generic.HashSet<GlobalObjectKey>();
                    anonTypes = new System.Collections.Generic.HashSet<IAnonymousType>();

                    referenceElementBeingSerialized = referenceElement;
                    this.referenceElementBeingSerializedIsHidden = referenceElementBeingSerializedIsHidden;

                    attributeSerializer = new SignatureAttributeSerializer<IPropertyMetadata>(InnerAddAttribute, AddElement);
                    referenceElementOwnerKey = referenceElementBeingSerialized.AsAbstractObject.GetGlobalObjectKey().OwnerKey;

                    this.isForRegeneratingReferenceElementsSignature = isForRegeneratingReferenceElementsSignature;

                    // The compatibility tree exists only when it was requested. A null
                    // CompatibilitySignature makes every later step write to the full signature
                    // only.
                    currentElement = new SignatureElements()
                    {
                        FullSignature = new XElement(referenceElementBeingSerialized.AsAbstractObject.TagName),
                        CompatibilitySignature = includeCompatibilitySignature ? new XElement(referenceElementBeingSerialized.AsAbstractObject.TagName) : null
                    };

                    // Attributes, then property elements, then children are written into the root
                    // element. Child serialisation moves currentElement and puts it back, so the
                    // root stays current between these calls.
                    referenceElementBeingSerialized.SavePropertyAttributes(this);
                    referenceElementBeingSerialized.SavePropertyElements(this);
                    referenceElementBeingSerialized.SaveChildren(this);
                }

                public override bool IsSignatureSerializer { get { return true; } }

                private void AddProperty (IPropertyMetadata property, Action<XElement> action)
                {
                    if (!property.ExcludeFromSignature)
                    {
                        action(currentElement.FullSignature);
                        bool isPublicCusomPropertyBeingIncluded = false;
                        // A reference to a public property has no exclude-from-compatibility flag,
                        // so the rule is checked here. The unique id of a ReferenceStructure or
                        // ReferenceEntity under a property reference is forced into the
                        // compatibility signature.
                        if (referenceElementBeingSerialized.GetParent() is Reference reference)
                        {
                            // A reference to a public property does not have the exclude from compatibility signature flag so we need to check it here
                            isPublicCusomPropertyBeingIncluded = (reference.ReferenceKind == ReferenceKind.Property) && ((property == AbstractType.UniqueIdPropertyMetadata) &&
                            ((referenceElementBeingSerialized is ReferenceStructure) || (referenceElementBeingSerialized is ReferenceEntity)));
                        }
                        // Content goes to the compatibility tree only if one is still active for
                        // this subtree.
                        if (isPublicCusomPropertyBeingIncluded ||
                            property.IncludeInCompatibilitySignature)
                            if (currentElement.CompatibilitySignature != null)
                                action(currentElement.CompatibilitySignature);
                    }
                }

                private void AddProperty (IPropertyMetadata property, Action<XElement> fullSigAction, Action<XElement> compatibilitySigAction)
                {
                    // Properties excluded from the signature are written to neither tree.
                    if (!property.ExcludeFromSignature)
                    {
                        fullSigAction(currentElement.FullSignature);

                        // The compatibility tree can get a different value from the full tree, for
                        // example the compatible reference key.
                        if (property.IncludeInCompatibilitySignature)
                        {
                            if (currentElement.CompatibilitySignature != null)
                            {
                                compatibilitySigAction(currentElement.CompatibilitySignature);
                            }
                        }
                    }
                }

                private void AddElement (bool includeInCompatibilitySignature, string tagName)
                {
                    // This moves the cursor down into the new child element. The caller must
                    // restore currentElement afterwards.
                    currentElement.FullSignature = currentElement.FullSignature.AddElement(tagName);

                    // Once a subtree is left out of compatibility, the cursor becomes null, so
                    // nothing beneath it reaches the compatibility signature.
                    if (currentElement.CompatibilitySignature != null)
                        currentElement.CompatibilitySignature =
                            (includeInCompatibilitySignature) ?
                                currentElement.CompatibilitySignature.AddElement(tagName) :
                                null;
                }

                public override void AddElement (IPropertyMetadata property, string value)
                {
                    AddProperty(property, (elem) => { elem.Add(new XElement(property.Name, value)); });
                }

                private void InnerAddAttribute (IPropertyMetadata property, string fullSigValue, string compatibilitySigValue)
                {
                    AddProperty(property, (elem) => { elem.Add(new XAttribute(property.Name, fullSigValue)); }, (elem) => { elem.Add(new XAttribute(property.Name, compatibilitySigValue)); });
                }

                protected override void InnerAddAttribute (IPropertyMetadata property, string value)
                {
                    AddProperty(property, (elem) => { elem.Add(new XAttribute(property.Name, value)); });
                }

                // Never serialize hashes if you are making a signature serializer.
                public override bool ShouldSerializeHash (HashType hash, AbstractObject owner)
                {
                    // Hashes never go into a signature.
                    return false;
                }

                public override void SaveReference (IReferer referer, IPropertyMetadata referenceProperty, IPropertyMetadata previousValueProperty, AbstractObject referedObject)
                {
                    // Reference properties are expected never to be excluded from the signature.
                    DebugExtensions.MustBeFalse(referenceProperty.ExcludeFromSignature);

                    // A null reference writes nothing and adds no dependency.
                    if (referedObject == null) return;

                    string refKeyFmt1 = referedObject.GetGlobalReferenceKey();
                    string refKeyFmt2 = referedObject.GetCompatibleReferenceKey();

                    // The full signature gets the global reference key; the compatibility
                    // signature gets the compatible key.
                    InnerAddAttribute(referenceProperty, refKeyFmt1, refKeyFmt2);

                    // check if the referenced object has an anonymous parent type.
                    AnonymousStructure parentStruct = referedObject.FindParentOrSelf<AnonymousStructure>();
                    // Fields of a non-system anonymous structure bring in their types as
                    // dependencies. Their anonymous types are collected as well.
                    if (parentStruct != null && !parentStruct.FromSystemStructure)
                    {
                        parentStruct.Attributes.Apply((AnonymousStructureAttribute field) => AddToDependencies(field.Type));
                        RecursivelyAddAnonymousTypes(parentStruct);
                    }
                    if (referedObject is ListType list && !list.FromSystemStructure)
                    {
                        RecursivelyAddAnonymousTypes(list);
                        if (list.ElementType != null)
                            AddToDependencies(list.ElementType);
                    }
                    // System objects and objects from system structures never become dependencies.
                    if (!referedObject.AbstractObjectKind.IsSystemObject && !referedObject.FromSystemStructure)
                    {
                        DebugExtensions.MustBeTrue(
                            referedObject.IsOrIsInside<IReferenceableElement>()
                            || referedObject.IsOrIsInside<IReferenceElement>()
                            || referedObject is IAnonymousType
                        );

                        AddToDependencies(referedObject);
                    }
                }

                private void AddToDependencies (AbstractObject referedObject)
                {
                    if (referedObject == null)
                        return;

                    // A dependency is recorded at its top-level reference element. If there is
                    // none, it is recorded at its top-level referenceable element. Otherwise the
                    // object itself is kept.
                    var top = referedObject.FindParentOrSelf<ITopLevelReferenceElement>();
                    if (top == null)
                    {
                        if (referedObject.FindParentOrSelf<ITopLevelReferenceableElement>() is ITopLevelReferenceableElement topLevelReferenceableElement)
                        {
                            referedObject = topLevelReferenceableElement.AsAbstractObject;
                        }
                    }
                    else
                    {
                        referedObject = top.AsAbstractObject;
                    }
                    // Anything inside the element being serialised is not external.
                    if (!referedObject.IsChildOf(referenceElementBeingSerialized.AsAbstractObject))
                    {
                        GlobalObjectKey refKey = referedObject.GetGlobalObjectKey();
                        // Keys whose owner is the unknown module are not recorded. The set ignores
                        // duplicates.
                        if (refKey.OwnerKey != Constants.UnknownESpaceKey)
                        {
                            externalDependencies.Add(refKey);
                        }
                    }
                }

                protected override void InnerSaveChildren<Type>(string aggregatorTagName, IEnumerable<Type> children, int count)
                {
                    // Check if the collection is not part of the signature.
                    bool isCompatibilityCollection;
                    // Enum.Parse runs only after IsDefined, so it cannot throw here. Collections
                    // left out of the signature are skipped entirely.
                    if (!StringUtils.IsEmpty(aggregatorTagName) && Enum.IsDefined(typeof(CollectionIndex), aggregatorTagName))
                    {
                        CollectionIndex collectionIndex = (CollectionIndex)Enum.Parse(typeof(CollectionIndex), aggregatorTagName);
                        if (!IsPresentInSignature(collectionIndex)) return;

                        isCompatibilityCollection = ModelConstants.IncludeInCompatibilitySignature[collectionIndex];
                    }
                    else
                    {
                        // Aggregator tags that are not known collections never go into the
                        // compatibility signature.
                        isCompatibilityCollection = false;
                    }

                    // This saves the cursor so the finally block returns to the parent even if
                    // serialising a child throws.
                    SignatureElements actualElements = currentElement.Clone();

                    try
                    {
                        if (!StringUtils.IsEmpty(aggregatorTagName))
                            AddElement(isCompatibilityCollection, aggregatorTagName);

                        // Top-level reference elements and excluded objects are skipped. They are
                        // not part of this element's signature.
                        children.Where(child => !ExcludeFromSignature((IXmlSerializable)child)).AsEnumerable().ToArray().Apply((Type child) =>
                        {
                            InnerSaveObject((IXmlSerializable)child);
                        });
                    }
                    finally
                    {
                        currentElement = actualElements;
                    }
                }

                public override bool ShouldSave(AbstractObject parent, CollectionMetadata collection)
                {
                    return IsPresentInSignature(collection.Index) && !collection.ExcludeFromSignature;
                }

                public override bool ShouldSave (AbstractObject obj, IPropertyMetadata property)
                {
                    return !property.ExcludeFromSignature;
                }

                private bool ExcludeFromSignature(IXmlSerializable obj)
                {
                    // Top-level reference elements are always left out of the signature.
                    if (obj is ITopLevelReferenceElement)
                        return true;

                    var abstractObject = obj as AbstractObject;
                    return abstractObject != null ? abstractObject.ExcludeFromSignature : false;
                }

                private void InnerSaveObject(IXmlSerializable obj)
                {
                    // This saves the cursor so the next sibling is written under the same parent.
                    SignatureElements obkAttElems = currentElement.Clone();

                    try
                    {
                        AbstractObject abstractObject = obj as AbstractObject;
                        // The object still goes into the full signature. Only its compatibility
                        // subtree is dropped.
                        bool excludeFromCompatibility = abstractObject != null ? abstractObject.ExcludeFromCompatibilitySignature : false;

                        AddElement(!excludeFromCompatibility, obj.TagName);

                        obj.SavePropertyAttributes(this);
                        obj.SavePropertyElements(this);
                        obj.SaveChildren(this);
                    }
                    finally
                    {
                        currentElement = obkAttElems;
                    }
                }

                public override void SaveCacheableChildren<Type>(AbstractObject parent, CollectionMetadata collection, IEnumerable<Type> children, int count)
                {
                    // Cacheable children are not expected to go through a signature serializer.
                    throw new InvalidOperationException();
                }

                public override void AddAttribute(IPropertyMetadata property, string value)
                {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, int value)
                {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, int? value)
                {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, long value)
                {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, long? value)
                {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, bool value)
                {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, Enum value)
                {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, Guid value)
                {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, ObjectKey value, bool fullFormat = false)
                {
                    attributeSerializer.AddAttribute(property, value);
                }

                public IEnumerable<GlobalObjectKey> ExternalDependencies
                {
                    get
                    {
                        return externalDependencies;
                    }
                }

                public SignatureElements SignatureElements
                {
                    get
                    {
                        return currentElement;
                    }
                }

                public SignatureInfo SignatureInfo
                {
                    get
                    {
                        // This is null unless the direct parent is a top-level reference element.
                        var topLevelReferenceElement = referenceElementBeingSerialized.AsAbstractObject.GetParent() as ITopLevelReferenceElement;

                        FullElementSignature fullSignature = new FullElementSignature(
                            referenceElementBeingSerialized.OriginalKey,
                            SignatureElements.CompatibilitySignature,
                            externalDependencies,
                            SignatureElements.FullSignature,
                            referenceElementBeingSerializedIsHidden,
                            topLevelReferenceElement == null ? null : topLevelReferenceElement.OriginalKey
                        );

                        // Anonymous types are reported as kind and unique id pairs.
                        IEnumerable<Pair<CompoundTypeKind, Guid>> anonymousTypesSignatures = anonTypes.Select(t => Pair.Create(t.Kind, t.UniqueId));

                        return new SignatureInfo(fullSignature, anonymousTypesSignatures);
                    }
                }

                public FullElementSignature FullElementSignature
                {
                    get
                    {
                        // A new SignatureInfo is built on every read.
                        return SignatureInfo.FullElementSignature;
                    }
                }

                public override void AddAttribute (IPropertyMetadata property, PreviousValue value)
                {
                    // Previous values are allowed only when regenerating reference element
                    // signatures. A null value is always ignored.
                    if (value != null && !property.ExcludeFromSignature && !isForRegeneratingReferenceElementsSignature)
                    {
                        throw new InvalidOperationException("Previous Values can not go to signatures");
                    }
                }
            }
        }
    }
}
