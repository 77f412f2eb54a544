/*
 * Builds the signatures of top-level referenceable elements in an ESpace and tracks which elements
 * currently have a valid, an invalid or a not-needed signature. SignatureSerializer writes only
 * the properties not excluded from signatures. It turns each reference into a pair of global and
 * compatible keys, and as references are saved it gathers the external dependencies and anonymous
 * types they reach. The manager methods move an element's key between validSignatures,
 * invalidSignaturesCompoundKeys and notNeededSignaturesCompoundKeys, asserting that the other
 * collections do not also hold it. GetSignature rebuilds an invalid entry through UpdateSignatures
 * before reading the valid collection.
 */
using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using S = ServiceStudio.PluginAPI.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ServiceStudio.Model {
    public sealed partial class ESpace : 
        AbstractObject, 
        IModule, 
        IDisposable, 
        BridaNia.Model.IObject, 
        BridaNia.Model.IObjectSignature, 
        S.IEspace, 
        ICustomCommandTarget, 
        IObjectWithDestinationProperty, 
        IObjectWithPropertiesReferedByName, 
        IReferer, 
        ServiceStudio.Model.Interfaces.IObject, 
        ITrackableObject, 
        ISSSerializable, 
        IObjectWithIdentifier, 
        ServiceStudio.Serialization.IXmlSerializable, 
        ServiceStudio.Commands.ICommandTarget, 
        IImportTarget, 
        IPasteTarget, 
        ServiceStudio.DragDrop.IDropTarget, 
        ServiceStudio.DragDrop.IDraggableObject, 
        ServiceStudio.PluginAPI.DragDrop.IDraggableType, 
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
        #region Signature Manager

        private sealed partial class SignatureManager {
            private sealed partial class SignatureSerializer : BaseXmlSerializer {
                /// <summary>
                /// When true, AddAttribute for a PreviousValue silently drops non-null values
                /// instead of throwing, so a signature can be regenerated from elements that still
                /// carry previous-value data.
                /// </summary>
                internal bool isForRegeneratingReferenceElementsSignature;
                /// <summary>
                /// Keys of the objects this signature depends on, filled through AddToDependencies
                /// while references are saved and exposed by ExternalDependencies.
                /// </summary>
                private HashSet<GlobalObjectKey> externalDependencies;
                /// <summary>
                /// Every AddAttribute overload except the PreviousValue one forwards to this
                /// serializer, so attribute formatting for signatures lives in one place.
                /// </summary>
                private SignatureAttributeSerializer<IPropertyMetadata> attributeSerializer;
                /// <summary>
                /// Visited set for RecursivelyAddAnonymousTypes; a false result from Add ends the
                /// walk, so a type reached twice is handled once.
                /// </summary>
                private HashSet<IAnonymousType> anonTypes;

                #region Override

                /// <summary>
                /// Hashes are never written into signatures.
                /// </summary>
                public override bool ShouldSerializeHash(ServiceStudio.Hashes.HashType hash, AbstractObject owner) {
                    return false;
                }

                /// <summary>
                /// Precondition: a reference property reaching this method must not be excluded
                /// from signatures, and the assertion fails if it is. A null target writes nothing
                /// and adds no dependency.
                /// </summary>
                public override void SaveReference(IReferer referer, IPropertyMetadata referenceProperty, IPropertyMetadata previousValueProperty, AbstractObject referedObject) {
                    referenceProperty.ExcludeFromSignature.MustBeFalse();

                    if (referedObject == null) {
                        return;
                    }

                    string globalReferenceKey = referedObject.GetGlobalReferenceKey();
                    string compatibleReferenceKey = referedObject.GetCompatibleReferenceKey();

                    // The global and the compatible key of the target are written together as one
                    // attribute for this property.
                    InnerAddAttribute(referenceProperty, globalReferenceKey, compatibleReferenceKey);

                    //We also need to add the dependency to the anonymous type
                    AnonymousStructure anonStructure = referedObject.FindParentOrSelf<AnonymousStructure>();
                    // FindParentOrSelf also matches when the target is a field inside the
                    // structure. Structures from the system structure are skipped, so only
                    // user-defined anonymous structures add their field types as dependencies.
                    if (anonStructure != null && !anonStructure.FromSystemStructure) {
                        anonStructure.Attributes.Apply(field => AddToDependencies(field.Type));
                        RecursivelyAddAnonymousTypes(anonStructure);
                    }

                    // A referenced list type adds its element type as a dependency. A null element
                    // type is skipped instead of being added.
                    ListType list = referedObject as ListType;
                    if (list != null && !list.FromSystemStructure) {
                        RecursivelyAddAnonymousTypes(list);

                        if (list.ElementType != null) {
                            AddToDependencies(list.ElementType);
                        }
                    }

                    // System objects and objects from the system structure never become
                    // dependencies. Any other target must be, or lie inside, a referenceable or
                    // reference element, or be an anonymous type; otherwise the assertion fails
                    // before the target is recorded.
                    if (!referedObject.AbstractObjectKind.IsSystemObject && !referedObject.FromSystemStructure) {
                        (referedObject.IsOrIsInside<IReferenceableElement>() ||
                            referedObject.IsOrIsInside<IReferenceElement>() ||
                            referedObject is IAnonymousType).MustBeTrue();

                        AddToDependencies(referedObject);
                    }
                }

                /// <summary>
                /// Properties flagged ExcludeFromSignature are left out, which keeps them from
                /// changing the signature.
                /// </summary>
                public override bool ShouldSave(AbstractObject obj, IPropertyMetadata property) {
                    return !property.ExcludeFromSignature;
                }

                /// <summary>
                /// Cacheable children are not supported when writing signatures, and any call here
                /// fails at once.
                /// </summary>
                public override void SaveCacheableChildren<Type>(AbstractObject parent, CollectionMetadata collection, IEnumerable<Type> children, int count) {
                    throw new InvalidOperationException();
                }

                /// <summary>
                /// Plain values go straight to the attribute serializer with no filtering here;
                /// ShouldSave has already dropped excluded properties.
                /// </summary>
                public override void AddAttribute(IPropertyMetadata property, string value) {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, int value) {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, int? value) {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, long value) {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, long? value) {
                    attributeSerializer.AddAttribute(property, value);
                }
                public override void AddAttribute(IPropertyMetadata property, bool value) {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, Enum value) {
                    attributeSerializer.AddAttribute(property, value);
                }

                public override void AddAttribute(IPropertyMetadata property, Guid value) {
                    attributeSerializer.AddAttribute(property, value);
                }

                /// <summary>
                /// A null value, an excluded property or the regenerating flag makes this a no-op.
                /// Example: a non-null value on an included property with the flag false throws;
                /// the same value with the flag true is dropped.
                /// </summary>
                public override void AddAttribute(IPropertyMetadata property, PreviousValue value) {
                    // Ignore Previous Value information in signature
                    if (value != null && !property.ExcludeFromSignature && !isForRegeneratingReferenceElementsSignature) {
                        throw new InvalidOperationException("Previous Values can not go to signatures");
                    }
                }

                #endregion

                /// <summary>
                /// Returns the live set held by the serializer, so later saves on the same
                /// serializer change what a caller already holds.
                /// </summary>
                public IEnumerable<GlobalObjectKey> ExternalDependencies {
                    get {
                        return externalDependencies;
                    }
                }

                /// <summary>
                /// Exposes the element set built by the base serializer during this serialization.
                /// </summary>
                public SignatureElements SignatureElements {
                    get {
                        return currentElement;
                    }
                }

                public FullElementSignature FullElementSignature {
                    get {
                        return SignatureInfo.FullElementSignature;
                    }
                }

                /// <summary>
                /// Walks anonymous types depth first and refreshes each one's cache properties
                /// before reading its fields. The visited set stops cycles: a structure whose
                /// ListType has that same structure as its element type goes structure, list,
                /// structure, and the walk stops at the third step because Add returns false.
                /// </summary>
                void RecursivelyAddAnonymousTypes(IAnonymousType anonType) {
                    if (anonType == null || !anonTypes.Add(anonType)) {
                        return;
                    }

                    ((ServiceStudio.Model.Interfaces.IType)anonType).AsAbstractType.RefreshCacheProperties();

                    AnonymousStructure anonStructure = anonType as AnonymousStructure;
                    if (anonStructure != null) {
                        anonStructure.Attributes.Apply(attr => RecursivelyAddAnonymousTypes(attr.Type as IAnonymousType));
                        RecursivelyAddAnonymousTypes(anonStructure.ListType);
                    }

                    ListType list = anonType as ListType;
                    if (list != null) {
                        RecursivelyAddAnonymousTypes(list.ElementType as IAnonymousType);
                    }
                }
            }

            /// <summary>
            /// A new element always starts with an invalid signature, so it is built on first
            /// demand. AndCheckResult fails if the key is already in the invalid collection, and
            /// the next check asserts the key is not also valid.
            /// </summary>
            public void AddReferenceableElement(ITopLevelReferenceableElement topLevelReferenceableElement) {
                invalidSignaturesCompoundKeys.Add(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey))
                    .AndCheckResult("Could not add top referenceable element '" + topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName + "' to invalid signatures collection.");
                validSignatures.Contains(topLevelReferenceableElement.AsAbstractObject.Key)
                    .MustBeFalse("Top referenceable element '" + topLevelReferenceableElement.AsAbstractObject.AbstractObjectKind.DisplayName + "' was not properly added to the valida signatures collection.");
            }

            /// <summary>
            /// Drops the element's current state by checking the valid collection, then the invalid
            /// one, then the not-needed one, and asserts the others do not also hold the key. If
            /// the key is in none of them, AndCheckResult on the last removal fails. The steps
            /// match RemoveReferenceableElement.
            /// </summary>
            public void UpdateReferenceableElement(ITopLevelReferenceableElement topLevelReferenceableElement) {
                if (validSignatures.Remove(topLevelReferenceableElement.AsAbstractObject.Key, null, true)) {
                    invalidSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)).MustBeFalse();
                    notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)).MustBeFalse();
                }
                else if (invalidSignaturesCompoundKeys.Remove(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey), true)) {
                    notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)).MustBeFalse();
                }
                else {
                    notNeededSignaturesCompoundKeys.Remove(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey), true).AndCheckResult();
                }
            }

            /// <summary>
            /// An element must sit in one of the three collections when removed. The first
            /// collection that gives it up decides which of the others are asserted not to hold it.
            /// </summary>
            public void RemoveReferenceableElement(ITopLevelReferenceableElement topLevelReferenceableElement) {
                if (validSignatures.Remove(topLevelReferenceableElement.AsAbstractObject.Key, null, true)) {
                    invalidSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)).MustBeFalse();
                    notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)).MustBeFalse();
                }
                else if (invalidSignaturesCompoundKeys.Remove(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey), true)) {
                    notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)).MustBeFalse();
                }
                else {
                    notNeededSignaturesCompoundKeys.Remove(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey), true).AndCheckResult();
                }
            }

            /// <summary>
            /// The invalid check uses the passed compoundKey in its wrapper, while the valid lookup
            /// uses the element's own key. Only this one key is rebuilt, not every invalid
            /// signature, and the lookup then expects the key to be valid.
            /// </summary>
            public FullElementSignature GetSignature(CompoundKey compoundKey, ITopLevelReferenceableElement topLevelReferenceableElement) {
                if (invalidSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, compoundKey))) {
                    UpdateSignatures(compoundKey.ToEnumerable());
                }
                SignatureInfo elementSignatureInfo = validSignatures.GetAllWithSignatureInfos()[topLevelReferenceableElement.AsAbstractObject.Key];
                return elementSignatureInfo.FullElementSignature;
            }

            /// <summary>
            /// Moves an element to invalid from whatever state it is in. A valid entry is removed
            /// and re-added as invalid. If the key was in neither valid nor invalid, it must have
            /// been not-needed and is removed from there. An element that is already invalid only
            /// has its absence from not-needed asserted.
            /// </summary>
            public void MarkDirty(ITopLevelReferenceableElement topLevelReferenceableElement) {
                if (validSignatures.Remove(topLevelReferenceableElement.AsAbstractObject.Key, null, true)) {
                    invalidSignaturesCompoundKeys.Add(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey))
                        .AndCheckResult();
                }
                else if (invalidSignaturesCompoundKeys.Add(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.Invalid, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey))) {
                    // Reaching this branch means the key was neither valid nor invalid, so it has
                    // to be removed from the not-needed collection. A missing entry is reported
                    // without stopping the caller because errors are handled silently here.
                    ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() => {
                        try {
                            notNeededSignaturesCompoundKeys.Remove(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey), true).AndCheckResult();
                        }
                        catch (InvalidOperationException e) {
                            // The recoverable exception carries a full UpdateSignatures call as
                            // its recovery action, so the three collections can be rebuilt when
                            // the not-needed entry was missing.
                            throw new RecoverableException("Object with compound key " + topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey + " was not saved as an element that doesn't require a signature", e, () => {
                                UpdateSignatures();
                            });
                        }
                    }), "Object with compound key " + topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey + " was not saved as an element that doesn't require a signature", ExceptionType.InvalidOperation, null);
                }
                else {
                    // An already invalid element must not also be listed as not needing a
                    // signature.
                    notNeededSignaturesCompoundKeys.Contains(topLevelReferenceableElement.AsAbstractObject.Key, new SignatureWrapper(SignatureState.NotNeeded, null, topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey)).MustBeFalse();
                }
            }
        }
        #endregion
    }
}
