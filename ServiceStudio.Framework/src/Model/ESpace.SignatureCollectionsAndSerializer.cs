/*
 * Tracks which signatures of a module are invalid or not needed, and serializes an element into
 * XML signature text. InvalidSignaturesCollection and NotNeededSignaturesCollection each use a
 * flag to pick their storage: either a SignatureWrapper dictionary keyed by ObjectKey, where the
 * wrapper's state decides membership, or a private set of compound keys. If both are given the
 * same dictionary, a key can hold only one state, so adding it to one collection takes it out of
 * the other. SignatureSerializer walks an object's attributes, elements and children into a full
 * signature and a compatibility signature. It restores its current element after each nested
 * object or collection, so siblings land under the same parent. SignatureInfo then packages the
 * result.
 */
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
using System.Xml;
using BridaNia.MetaModel.CompoundKeys;
using System.Collections.Concurrent;
using BridaNia.Internal.Db;
using System.IO;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Oml;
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
        global::ServiceStudio.PluginAPI.Model.IEspace,
        ICustomCommandTarget,
        IObjectWithDestinationProperty,
        IObjectWithPropertiesReferedByName,
        ITrackableObject,
        IPasteTarget, 
        IDropTarget, 
        global::ServiceStudio.PluginAPI.DragDrop.IDraggableType,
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

                /// <summary>
                /// Two operations match only when the other object is also this sealed type, the
                /// base comparison holds, and both target the same top-level compound key.
                /// </summary>
                public override bool Equals (object obj)
                {
                    InvalidateSignatureOperation otherOper = obj as InvalidateSignatureOperation;
                    return otherOper != null && base.Equals(obj) &&
                        topLevelReferenceableElementCompoundKey == otherOper.topLevelReferenceableElementCompoundKey;
                }
            }

            public partial class InvalidSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                /// <summary>
                /// Selects the storage that every member below reads and writes: the shared
                /// dictionary when true, the private key set when false.
                /// </summary>
                internal bool useNewImplementation;
                /// <summary>
                /// Supplied by the caller and stored as given. Only entries whose state is Invalid
                /// count as members; entries in other states are ignored here.
                /// </summary>
                internal Dictionary<ObjectKey, SignatureWrapper> signaturesCache;
                /// <summary>
                /// Used only when the flag is false. GetAllCompoundKeys returns this live instance
                /// directly.
                /// </summary>
                internal HashedArrayList<CompoundKey> deprecatedInvalidSignaturesKeys;
                public InvalidSignaturesCollection(bool useNewImplementation, Dictionary<ObjectKey, SignatureWrapper> signaturesCache)
                {
                    this.useNewImplementation = useNewImplementation;
                    this.signaturesCache = signaturesCache;
                    this.deprecatedInvalidSignaturesKeys = new HashedArrayList<CompoundKey>();
                }

                /// <summary>
                /// Both branches read signature.CompoundKey, so a signature must be supplied
                /// despite the default. In dictionary mode the entry is overwritten whatever its
                /// prior state, and the result is always true. It keeps only the compound key, with
                /// a null middle argument.
                /// </summary>
                public bool Add(ObjectKey objectKey, SignatureWrapper signature = null)
                {
                    if (useNewImplementation)
                    {
                        signaturesCache[objectKey] = new SignatureWrapper(SignatureState.Invalid, null, signature.CompoundKey);
                        return true;
                    }

                    return deprecatedInvalidSignaturesKeys.Add(signature.CompoundKey);
                }

                /// <summary>
                /// In dictionary mode the entry is removed only if it exists and is Invalid; the
                /// short-circuit order makes an entry in another state stay put and return false.
                /// In set mode objectKey is ignored, and a failed removal goes through
                /// AndCheckResult unless skipCheckResult is set.
                /// </summary>
                public bool Remove(ObjectKey objectKey, SignatureWrapper signature = null, bool skipCheckResult = false)
                {
                    if (useNewImplementation)
                    {
                        return
                            signaturesCache.TryGetValue(objectKey, out SignatureWrapper wrapper) &&
                            wrapper.State == SignatureState.Invalid &&
                            signaturesCache.Remove(objectKey);
                    }

                    if (!skipCheckResult)
                        return deprecatedInvalidSignaturesKeys.Remove(signature.CompoundKey).AndCheckResult($"Unable to remove invalid signature '{signature.CompoundKey}'.");

                    return deprecatedInvalidSignaturesKeys.Remove(signature.CompoundKey);
                }

                /// <summary>
                /// The dictionary branch returns a deferred query over the live dictionary.
                /// Changing that dictionary while a caller enumerates the result makes the standard
                /// Dictionary enumerator throw.
                /// </summary>
                public IEnumerable<CompoundKey> GetAllCompoundKeys()
                {
                    if (useNewImplementation)
                    {
                        return signaturesCache
                            .Where(entry => entry.Value.State == SignatureState.Invalid)
                            .Select(entry => entry.Value.CompoundKey);
                    }

                    return deprecatedInvalidSignaturesKeys;
                }

                /// <summary>
                /// Membership means an entry exists and is in the Invalid state; a NotNeeded entry
                /// under the same key gives false.
                /// </summary>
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
            }

            public partial class NotNeededSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                /// <summary>
                /// Same switch as in the invalid collection: true uses the shared dictionary, false
                /// uses the private hash set.
                /// </summary>
                internal bool useNewImplementation;
                /// <summary>
                /// Members are the entries in the NotNeeded state. Example: if this dictionary is
                /// shared with the invalid collection and key K is Invalid, Add(K) here replaces
                /// that entry, so the invalid collection's Contains(K) then returns false.
                /// </summary>
                internal Dictionary<ObjectKey, SignatureWrapper> signaturesCache;
                /// <summary>
                /// A HashSet, so adding a compound key that is already present returns false and
                /// adds nothing.
                /// </summary>
                internal System.Collections.Generic.HashSet<CompoundKey> deprecatedNotNeededSignaturesKeys;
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
                        // Overwrites any existing entry for the key, Invalid included, and reports
                        // success unconditionally.
                        signaturesCache[objectKey] = new SignatureWrapper(SignatureState.NotNeeded, null, signature.CompoundKey);
                        return true;
                    }

                    return deprecatedNotNeededSignaturesKeys.Add(signature.CompoundKey);
                }

                /// <summary>
                /// Removes only a NotNeeded entry. An Invalid entry under the same key is left and
                /// false is returned, so one collection cannot delete the other's state.
                /// </summary>
                public bool Remove(ObjectKey objectKey, SignatureWrapper signature = null, bool skipCheckResult = false)
                {
                    if (useNewImplementation)
                    {
                        return
                            signaturesCache.TryGetValue(objectKey, out SignatureWrapper wrapper) &&
                            wrapper.State == SignatureState.NotNeeded &&
                            signaturesCache.Remove(objectKey);

                    }

                    if (!skipCheckResult)
                        return deprecatedNotNeededSignaturesKeys.Remove(signature.CompoundKey).AndCheckResult($"Unable to remove not needed signature '{signature.CompoundKey}'.");

                    return deprecatedNotNeededSignaturesKeys.Remove(signature.CompoundKey);
                }

                /// <summary>
                /// Yields compound keys from NotNeeded entries lazily, each time the result is
                /// enumerated.
                /// </summary>
                public IEnumerable<CompoundKey> GetAllCompoundKeys()
                {
                    if (useNewImplementation)
                    {
                        return signaturesCache
                            .Where(entry => entry.Value.State == SignatureState.NotNeeded)
                            .Select(entry => entry.Value.CompoundKey);
                    }

                    return deprecatedNotNeededSignaturesKeys;
                }

                /// <summary>
                /// In set mode only signature.CompoundKey is checked; in dictionary mode only
                /// objectKey and the entry's state.
                /// </summary>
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
            }

            private partial class SignatureElements
            {
                /// <summary>
                /// A copy of both signature values, used as a snapshot so the serializer can return
                /// to this point after writing a nested element.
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
                /// <summary>
                /// Passed as the hidden flag into the FullElementSignature that SignatureInfo
                /// builds.
                /// </summary>
                internal bool referenceElementBeingSerializedIsHidden;
                /// <summary>
                /// SignatureInfo reads its OriginalKey, and its parent's key when that parent is a
                /// top-level reference element.
                /// </summary>
                private ISignatureVisibleReferenceElement referenceElementBeingSerialized;

                public override bool IsSignatureSerializer { get { return true; } }

                /// <summary>
                /// Passes a single writer to AddProperty, unlike the private InnerAddAttribute
                /// below, which supplies separate values for the full and compatibility signatures.
                /// </summary>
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

                /// <summary>
                /// Collections whose tag names a CollectionIndex member are dropped entirely when
                /// not present in the signature. Their compatibility inclusion comes from
                /// ModelConstants. Empty or unrecognised tags are treated as not part of the
                /// compatibility signature.
                /// </summary>
                protected override void InnerSaveChildren<Type>(string aggregatorTagName, IEnumerable<Type> children, int count)
                {
                    // Check if the collection is not part of the signature.
                    bool isCompatibilityCollection;
                    // Enum.IsDefined with a string matches member names exactly, so the Parse on
                    // the next line gets a valid name.
                    if (!StringUtils.IsEmpty(aggregatorTagName) && Enum.IsDefined(typeof(CollectionIndex), aggregatorTagName))
                    {
                        CollectionIndex collectionIndex = (CollectionIndex)Enum.Parse(typeof(CollectionIndex), aggregatorTagName);
                        if (!IsPresentInSignature(collectionIndex)) return;

                        isCompatibilityCollection = ModelConstants.IncludeInCompatibilitySignature[collectionIndex];
                    }
                    else
                    {
                        isCompatibilityCollection = false;
                    }

                    // The snapshot is restored in the finally block, so later siblings are written
                    // under the same parent even if a child throws.
                    SignatureElements actualElements = currentElement.Clone();

                    try
                    {
                        // With an empty tag no wrapper element is opened, and the children attach
                        // directly under the current element.
                        if (!StringUtils.IsEmpty(aggregatorTagName))
                            AddElement(isCompatibilityCollection, aggregatorTagName);

                        // Filters and copies the children to an array before serializing, so the
                        // enumeration finishes before any child's save code runs.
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

                /// <summary>
                /// Top-level reference elements are always left out, so nested ones add nothing to
                /// the enclosing signature. Other AbstractObjects follow their own flag, and any
                /// other serializable object is included.
                /// </summary>
                private bool ExcludeFromSignature(IXmlSerializable obj)
                {
                    if (obj is ITopLevelReferenceElement)
                        return true;

                    var abstractObject = obj as AbstractObject;
                    return abstractObject != null ? abstractObject.ExcludeFromSignature : false;
                }

                /// <summary>
                /// Opens an element named by TagName, then writes attributes, property elements and
                /// children in that order. The element goes into the compatibility signature unless
                /// the object excludes itself.
                /// </summary>
                private void InnerSaveObject(IXmlSerializable obj)
                {
                    SignatureElements obkAttElems = currentElement.Clone();

                    try
                    {
                        AbstractObject abstractObject = obj as AbstractObject;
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

                /// <summary>
                /// Key-valued attributes are delegated to attributeSerializer; the fullFormat
                /// argument is not used here.
                /// </summary>
                public override void AddAttribute(IPropertyMetadata property, ObjectKey value, bool fullFormat = false)
                {
                    attributeSerializer.AddAttribute(property, value);
                }

                /// <summary>
                /// A new FullElementSignature is built on every read from the signatures
                /// accumulated so far. It uses a null top-level key when the element's parent is
                /// not a top-level reference element.
                /// </summary>
                public SignatureInfo SignatureInfo
                {
                    get
                    {
                        var topLevelReferenceElement = referenceElementBeingSerialized.AsAbstractObject.GetParent() as ITopLevelReferenceElement;

                        FullElementSignature fullSignature = new FullElementSignature(
                            referenceElementBeingSerialized.OriginalKey,
                            SignatureElements.CompatibilitySignature,
                            externalDependencies,
                            SignatureElements.FullSignature,
                            referenceElementBeingSerializedIsHidden,
                            topLevelReferenceElement == null ? null : topLevelReferenceElement.OriginalKey
                        );

                        // Each anonymous type becomes a pair of its kind and unique id. The Select
                        // is deferred, so anonTypes is read when the pairs are enumerated.
                        IEnumerable<Pair<CompoundTypeKind, Guid>> anonymousTypesSignatures = anonTypes.Select(t => Pair.Create(t.Kind, t.UniqueId));

                        return new SignatureInfo(fullSignature, anonymousTypesSignatures);
                    }
                }
            }
        }
    }
}
