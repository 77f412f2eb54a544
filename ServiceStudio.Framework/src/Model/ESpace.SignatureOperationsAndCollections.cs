/*
 * Supports how an ESpace keeps the signatures of its top-level referenceable elements. Undoable
 * operations keep an element's compound key and, on Undo, Redo or a cache change, look the element
 * up again through CompoundKeyResolver against the ESpace and have its signature manager add,
 * remove or invalidate that signature. Two collection views share one signatures dictionary, and
 * each clears only the entries in its own state. SignatureSerializer writes an element into a full
 * signature XML element and, if asked, a compatibility one, filtering properties and collections
 * by their signature metadata and collecting keys of outside objects the element refers to.
 */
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
using static ServiceStudio.Undo.Operations;
using ServiceStudio.WeakReferences;
using IObject = ServiceStudio.Model.Interfaces.IObject;
using Constants = BridaNia.RuntimeCommon.Constants;

namespace ServiceStudio.Model {
    public sealed partial class ESpace : AbstractObject, IModule, IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription, IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon, IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies, IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities {
        private partial class SignatureDeserializer : Loader<GlobalCompoundKey> {
        }

        private sealed partial class SignatureManager {
            private sealed partial class AddSignatureOperation : Operation {
                /// <summary>
                /// Holds the element's compound key rather than the element itself; Undo and Redo
                /// resolve it against eSpace each time they run.
                /// </summary>
                private readonly CompoundKey referenceableElementCompoundKey;
                /// <summary>
                /// ESpace whose signature manager the operation acts on and against which the key
                /// is resolved.
                /// </summary>
                internal ESpace eSpace;

                /// <summary>
                /// Registers the operation under the ESpace's instance id through CreateAndAdd; the
                /// lambda defers building the operation to that call.
                /// </summary>
                public static void Create(ESpace eSpace, ITopLevelReferenceableElement referenceableElement) {
                    CreateAndAdd(eSpace.InstanceId, () => new AddSignatureOperation(eSpace, referenceableElement));
                }

                /// <summary>
                /// Undoing an add removes the signature again, so Undo and Redo here are the mirror
                /// of RemoveSignatureOperation.
                /// </summary>
                public override void Undo() {
                    var referenceableElement = (ITopLevelReferenceableElement) CompoundKeyResolver.GetObject(referenceableElementCompoundKey, eSpace);
                    eSpace.signatureManager.RemoveSignature(referenceableElement);
                }

                /// <summary>
                /// Redo repeats the add on the element found again by its key.
                /// </summary>
                public override void Redo() {
                    var referenceableElement = (ITopLevelReferenceableElement) CompoundKeyResolver.GetObject(referenceableElementCompoundKey, eSpace);
                    eSpace.signatureManager.AddSignature(referenceableElement);
                }
            }

            private partial class ReferenceElementInfo {
            }

            private sealed partial class InvalidateSignatureOperation : InvalidateCacheOperation {
                /// <summary>
                /// Compound key of the element whose signature is invalidated, resolved again on
                /// each ChangeValue.
                /// </summary>
                private readonly CompoundKey topLevelReferenceableElementCompoundKey;
                internal ESpace eSpace;
                /// <summary>
                /// The base cache operation is keyed by the owner ESpace's instance id, this
                /// ESpace's key and the Signature cache type.
                /// </summary>
                private InvalidateSignatureOperation(ESpace eSpace, ITopLevelReferenceableElement topLevelReferenceableElement) : base(eSpace.OwnerESpace.InstanceId, eSpace.Key, CacheType.Signature) {
                    this.eSpace = eSpace;
                    topLevelReferenceableElementCompoundKey = topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey;
                }

                /// <summary>
                /// Each run passes a fresh, empty HashSet to InvalidateSignature, so no elements
                /// from an earlier run are carried into this one.
                /// </summary>
                protected override void ChangeValue() {
                    var topLevelReferenceableElement = (ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(topLevelReferenceableElementCompoundKey, eSpace);
                    eSpace.signatureManager.InvalidateSignature(topLevelReferenceableElement, new HashSet<ITopLevelReferenceableElement>());
                }

                /// <summary>
                /// Goes through CreateAndAddCacheFieldOperation rather than CreateAndAdd, because
                /// this is a cache operation.
                /// </summary>
                public static void Create(ESpace eSpace, ITopLevelReferenceableElement topLevelReferenceableElement) {
                    CreateAndAddCacheFieldOperation(eSpace, () => new InvalidateSignatureOperation(eSpace, topLevelReferenceableElement));
                }
            }

            public partial class InvalidSignaturesCollection : ISignaturesCollection<ObjectKey> {
                /// <summary>
                /// Same dictionary instance the caller passed in, not a copy, so Clear changes the
                /// caller's dictionary too.
                /// </summary>
                private Dictionary<ObjectKey, SignatureWrapper> invalidSignaturesCache;
                public InvalidSignaturesCollection(Dictionary<ObjectKey, SignatureWrapper> signaturesCache) : this(true, signaturesCache) {
                    invalidSignaturesCache = signaturesCache;
                }

                /// <summary>
                /// Callers must not ask this view for signature infos; it always throws
                /// NotSupportedException.
                /// </summary>
                public Dictionary<ObjectKey, SignatureInfo> GetAllWithSignatureInfos() {
                    throw new NotSupportedException("Invalid signatures do not support this method.");
                }

                /// <summary>
                /// Keys are gathered into a list before removal, because removing from a Dictionary
                /// while enumerating it throws InvalidOperationException. Only Invalid entries go:
                /// with A Valid, B Invalid and C NotNeeded, only B is removed.
                /// </summary>
                public void Clear() {
                    var invalidObjectKeys = invalidSignaturesCache.Where(entry => entry.Value.State == Model.SignatureState.Invalid)
                        .Select(entry => entry.Key)
                        .ToList();

                    foreach (var objectKey in invalidObjectKeys) {
                        invalidSignaturesCache.Remove(objectKey);
                    }
                }
            }

            public partial class NotNeededSignaturesCollection : ISignaturesCollection<ObjectKey> {
                /// <summary>
                /// Shares the caller's dictionary in the same way as the invalid view, so both
                /// views can act on one cache.
                /// </summary>
                private Dictionary<ObjectKey, SignatureWrapper> notNeededSignaturesCache;
                public NotNeededSignaturesCollection(Dictionary<ObjectKey, SignatureWrapper> signaturesCache) : this(true, signaturesCache) {
                    notNeededSignaturesCache = signaturesCache;
                }

                /// <summary>
                /// Always throws NotSupportedException; this view offers no signature infos.
                /// </summary>
                public Dictionary<ObjectKey, SignatureInfo> GetAllWithSignatureInfos() {
                    throw new NotSupportedException("NotNeeded signatures do not support this method.");
                }

                /// <summary>
                /// Removes only the entries whose state is NotNeeded and leaves every other entry
                /// in place, collecting the keys first so the dictionary is not changed during
                /// enumeration.
                /// </summary>
                public void Clear() {
                    var invalidObjectKeys = notNeededSignaturesCache.Where(entry => entry.Value.State == Model.SignatureState.NotNeeded)
                        .Select(entry => entry.Key)
                        .ToList();

                    foreach (var objectKey in invalidObjectKeys) {
                        notNeededSignaturesCache.Remove(objectKey);
                    }
                }
            }

            private sealed partial class RemoveSignatureOperation : Operation {
                /// <summary>
                /// Compound key of the element, resolved against eSpace on each Undo and Redo.
                /// </summary>
                private readonly CompoundKey referenceableElementCompoundKey;
                internal ESpace eSpace;

                public static void Create(ESpace eSpace, ITopLevelReferenceableElement referenceableElementCompoundKey) {
                    CreateAndAdd(eSpace.InstanceId, () => new RemoveSignatureOperation(eSpace, referenceableElementCompoundKey));
                }

                /// <summary>
                /// Undoing a removal adds the signature back.
                /// </summary>
                public override void Undo() {
                    var referenceableElement = (ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(referenceableElementCompoundKey, eSpace);
                    eSpace.signatureManager.AddSignature(referenceableElement);
                }

                public override void Redo() {
                    var referenceableElement = (ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(referenceableElementCompoundKey, eSpace);
                    eSpace.signatureManager.RemoveSignature(referenceableElement);
                }
            }

            private partial class SignatureElements {
                /// <summary>
                /// Root element that receives every property not excluded from the signature.
                /// </summary>
                public XElement FullSignature { get; set; }
                /// <summary>
                /// Receives only the properties admitted to the compatibility signature; null when
                /// the serializer is built without it.
                /// </summary>
                public XElement CompatibilitySignature { get; set; }
            }

            private sealed partial class SignatureSerializer : BaseXmlSerializer {
                private readonly ObjectKey referenceElementOwnerKey;
                private SignatureElements currentElement;
                /// <summary>
                /// All state the save callbacks read, including currentElement and
                /// referenceElementBeingSerialized, is set before the three Save calls, which must
                /// come last.
                /// </summary>
                public SignatureSerializer(ISignatureVisibleReferenceElement referenceElement, bool referenceElementBeingSerializedIsHidden, bool includeCompatibilitySignature, bool isForRegeneratingReferenceElementsSignature = false) {
                    externalDependencies = new HashSet<GlobalObjectKey>();
                    anonTypes = new HashSet<IAnonymousType>();
                    referenceElementBeingSerialized = referenceElement;
                    this.referenceElementBeingSerializedIsHidden = referenceElementBeingSerializedIsHidden;
                    attributeSerializer = new SignatureAttributeSerializer<IPropertyMetadata>(InnerAddAttribute, AddElement);
                    referenceElementOwnerKey = referenceElementBeingSerialized.AsAbstractObject.GetGlobalObjectKey().OwnerKey;
                    this.isForRegeneratingReferenceElementsSignature = isForRegeneratingReferenceElementsSignature;
                    // Both roots take the element's tag name; the compatibility root is left null
                    // unless includeCompatibilitySignature is true.
                    currentElement = new SignatureElements {
                        FullSignature = new XElement(referenceElementBeingSerialized.AsAbstractObject.TagName),
                        CompatibilitySignature = includeCompatibilitySignature ? new XElement(referenceElementBeingSerialized.AsAbstractObject.TagName) : null
                    };
                    // Attributes, then property elements, then children are written, and each
                    // feeds back into AddProperty and ShouldSave.
                    referenceElementBeingSerialized.SavePropertyAttributes(this);
                    referenceElementBeingSerialized.SavePropertyElements(this);
                    referenceElementBeingSerialized.SaveChildren(this);
                }

                /// <summary>
                /// An excluded property reaches neither signature. Any other property always goes
                /// into the full signature, and into the compatibility one only if its metadata
                /// allows it or the exception below applies.
                /// </summary>
                private void AddProperty(IPropertyMetadata property, Action<XElement> action) {
                    if (property.ExcludeFromSignature)
                        return;

                    action(currentElement.FullSignature);

                    bool isImplicitSystemUserRoleReference = false;
                    // The exception holds only when the parent is a Reference of kind Implicit,
                    // the property is the UniqueId metadata, and the element is a
                    // ReferenceStructure or ReferenceEntity.
                    if (referenceElementBeingSerialized.GetParent() is Reference reference) {
                        isImplicitSystemUserRoleReference =
                            reference.ReferenceKind == ReferenceKind.Implicit &&
                            property == AbstractType.UniqueIdPropertyMetadata &&
                            (referenceElementBeingSerialized is ReferenceStructure || referenceElementBeingSerialized is ReferenceEntity);
                    }

                    if (!isImplicitSystemUserRoleReference && !property.IncludeInCompatibilitySignature)
                        return;

                    // Without a compatibility root, the property is written to the full signature
                    // only.
                    if (currentElement.CompatibilitySignature != null) {
                        action(currentElement.CompatibilitySignature);
                    }
                }

                /// <summary>
                /// Variant with separate writers for each signature; it has no implicit-reference
                /// exception and follows IncludeInCompatibilitySignature alone.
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

                /// <summary>
                /// Null objects are ignored. Otherwise the object is lifted to its nearest
                /// top-level reference element, or, failing that, its nearest top-level
                /// referenceable element, or kept as is if neither exists.
                /// </summary>
                private void AddToDependencies(AbstractObject referedObject) {
                    if (referedObject != null) {
                        var topLevelRefElemRefedObject = referedObject.FindParentOrSelf<ITopLevelReferenceElement>();
                        if (topLevelRefElemRefedObject == null) {
                            ITopLevelReferenceableElement topLevelRefElemParent = referedObject.FindParentOrSelf<ITopLevelReferenceableElement>();
                            if (topLevelRefElemParent != null)
                                referedObject = topLevelRefElemParent.AsAbstractObject;
                        }
                        else
                            referedObject = topLevelRefElemRefedObject.AsAbstractObject;

                        // Objects inside the element being serialized are not dependencies. For
                        // the rest, keys with the unknown ESpace owner are dropped, and the
                        // HashSet stores each key once, so many references into one top-level
                        // element record it a single time.
                        if (!referedObject.IsChildOf(referenceElementBeingSerialized.AsAbstractObject)) {
                            GlobalObjectKey key = referedObject.GetGlobalObjectKey();
                            if (key.OwnerKey != Constants.UnknownESpaceKey) {
                                externalDependencies.Add(key);
                            }
                        }
                    }
                }

                /// <summary>
                /// A collection is written only when IsPresentInSignature accepts its index and its
                /// metadata does not exclude it from the signature.
                /// </summary>
                public override bool ShouldSave(AbstractObject parent, CollectionMetadata collection) {
                    return IsPresentInSignature(collection.Index) && !collection.ExcludeFromSignature;
                }
            }
        }
    }
}
