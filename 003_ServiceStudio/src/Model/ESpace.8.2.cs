using ServiceStudio.Model.Interfaces;
using ServiceStudio.ExpressionParser;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation.Oml.Referers;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel;
using BridaNia.Model.V1.Internal;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Concurrency;
using BridaNia.FrameworkExtensions;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Undo.Operations;
using ServiceStudio.WeakReferences;
using Visibility = BridaNia.Model.Visibility;
using CollectionIndexExtensions = BridaNia.Model.Implementation.CollectionIndexExtensions;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject,
        IModule,
        ServiceStudio.PluginAPI.Model.IEspace,
        ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
        IObjectWithDestinationProperty,
        IObjectWithPropertiesReferedByName,
        IReferer,
        ServiceStudio.Undo.ITrackableObject,
        ServiceStudio.Serialization.ISSSerializable,
        ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable,
        ServiceStudio.Commands.ICommandTarget,
        ServiceStudio.Import.IImportTarget,
        ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget,
        ServiceStudio.DragDrop.IDraggableObject,
        ServiceStudio.PluginAPI.DragDrop.IDraggableType,
        ICompoundDataTypeProvider,
        ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
        ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsModule,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
        ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies,
        ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
        ServiceStudio.Model.Interfaces.IObjectWithClientVariables,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithEntities

    {
        #region ReferersManager
        private sealed partial class ReferersManager<RefererType, ReferredType> : BridaNia.Model.Implementation.Oml.Referers.ReferersManager
            where RefererType : ServiceStudio.Model.Interfaces.IObject
            where ReferredType : ServiceStudio.Model.Interfaces.IObject
        {
            private partial class AddRefererOperation : Operation
            {
                private AddRefererOperation(ESpace.ReferersManager<RefererType, ReferredType> referersManager,
                    System.Type type, CompoundKeyPart referedObj, CompoundKey refererCompoundKey)
                {
                    this.referersManager = referersManager;
                    this.type = type;
                    this.referedObj = referedObj;
                    this.refererCompoundKey = refererCompoundKey;
                }

                public static void Create(ESpace eSpace, ESpace.ReferersManager<RefererType, ReferredType> referersManager, System.Type type,
                    CompoundKeyPart referedObj, CompoundKey refererCompoundKey)
                {
                    // The operation is built lazily through CreateAndAdd under the module's
                    // InstanceId. Redo adds the same referer again, so the type has to be kept
                    // even though Undo does not use it.
                    CreateAndAdd(eSpace.InstanceId, () => new ESpace.ReferersManager<RefererType, ReferredType>.AddRefererOperation(referersManager, type, referedObj, refererCompoundKey));
                }
                public override void Undo()
                {
                    referersManager.RemoveReferer(referedObj, refererCompoundKey);
                }

                public override void Redo()
                {
                    referersManager.AddReferer(type, referedObj, refererCompoundKey);
                }

                public override void Dispose()
                {
                }

                public override string ToString()
                {
                    return $"RefererManager.AddReferer {referedObj}, {refererCompoundKey}";
                }
            }

            private partial class RemoveRefererOperation : Operation
            {
                /// <summary>
                /// Stores the type because undoing a removal calls AddReferer, which needs it.
                /// </summary>
                private RemoveRefererOperation(ESpace.ReferersManager<RefererType, ReferredType> referersManager,
                    System.Type type, CompoundKeyPart referedObj, CompoundKey refererCompoundKey)
                {
                    this.referersManager = referersManager;
                    this.referedObj = referedObj;
                    this.refererCompoundKey = refererCompoundKey;
                    this.type = type;
                }
                
                public static void Create(ESpace eSpace, ESpace.ReferersManager<RefererType, ReferredType> referersManager, System.Type type,
                    CompoundKeyPart referedObj, CompoundKey refererCompoundKey)
                {
                    CreateAndAdd(eSpace.InstanceId, () => new ESpace.ReferersManager<RefererType, ReferredType>.RemoveRefererOperation(referersManager, type, referedObj, refererCompoundKey));
                }

                /// <summary>
                /// Undoing a removal re-adds the referer with the original type, object and key.
                /// </summary>
                public override void Undo()
                {
                    referersManager.AddReferer(type, referedObj, refererCompoundKey);
                }

                public override void Redo()
                {
                    referersManager.RemoveReferer(referedObj, refererCompoundKey);
                }

                public override void Dispose()
                {
                }

                public override string ToString()
                {
                    return $"RefererManager.RemoveReferer {referedObj}, {refererCompoundKey}";
                }
            }
        }
        #endregion

        #region RebindManager
        private sealed partial class RebindManager
        {
            public IEnumerable<Pair<string, IEnumerable<CompoundKey>>> ReferedTables
            {
                get
                {
                    // Each entry is exposed as its name paired with the keys referenced under that
                    // name, in the dictionary's own enumeration order. Iteration is deferred, so
                    // it reflects the dictionary's contents at the time it is enumerated.
                    foreach (var reference in objectsByReferenceName)
                    {
                        yield return new Pair<string, IEnumerable<CompoundKey>>(reference.Key, reference.Value.AsEnumerable());
                    }
                }
            }
        }
        #endregion
        
        #region SignatureManager
        private sealed partial class SignatureManager
        {
            private partial class SignatureElements
            {
                public SignatureElements Clone()
                {
                    // A shallow copy: both instances share the same XElement objects.
                    return new ESpace.SignatureManager.SignatureElements()
                    {
                        FullSignature = this.FullSignature,
                        CompatibilitySignature = this.CompatibilitySignature
                    };
                }
            }

            private partial class SignatureInfo
            {
                public SignatureInfo(FullElementSignature fullElementSignature, IEnumerable<Pair<CompoundTypeKind, Guid>> anonymousTypes)
                {
                    this.FullElementSignature = fullElementSignature;
                    // The anonymous types are copied into a list, so the sequence is read once
                    // here and later changes to the source do not affect it.
                    this.ReferedAnonymousTypes = anonymousTypes.ToList();
                }
                
                public SignatureInfo(XElementReader reader)
                {
                    this.FullElementSignature = new FullElementSignature(reader);
                    // An instance read from XML starts with no referenced anonymous types; only
                    // the full signature is restored.
                    this.ReferedAnonymousTypes = Enumerable.Empty<Pair<CompoundTypeKind, Guid>>();
                }
                
                public ObjectKey OriginalKey => this.FullElementSignature.OriginalKey;
            }
            
            #region Signature serializer
            private sealed partial class SignatureSerializer : BaseXmlSerializer
            {
                public SignatureSerializer(ISignatureVisibleReferenceElement referenceElement, bool referenceElementBeingSerializedIsHidden, bool includeCompatibilitySignature, bool isForRegeneratingReferenceElementsSignature = false)
                {
                    this.externalDependencies = new HashSet<GlobalObjectKey>();
                    this.anonTypes = new HashSet<ServiceStudio.Model.Interfaces.IAnonymousType>();

                    this.referenceElementBeingSerialized = referenceElement;
                    this.referenceElementBeingSerializedIsHidden = referenceElementBeingSerializedIsHidden;
                    this.attributeSerializer = new SignatureAttributeSerializer<IPropertyMetadata>(this.InnerAddAttribute, this.AddElement);
                    // The owner key of the element being serialized is captured once, before
                    // saving starts.
                    this.referenceElementOwnerKey = this.referenceElementBeingSerialized.AsAbstractObject.GetGlobalObjectKey().OwnerKey;
                    this.isForRegeneratingReferenceElementsSignature = isForRegeneratingReferenceElementsSignature;

                    // Both signatures start as an element with the serialized object's tag name;
                    // the compatibility one is built only when includeCompatibilitySignature is
                    // set, and null means every later compatibility write is skipped.
                    this.currentElement = new SignatureElements()
                    {
                        FullSignature = new System.Xml.Linq.XElement(this.referenceElementBeingSerialized.AsAbstractObject.TagName),
                        CompatibilitySignature = includeCompatibilitySignature ? new System.Xml.Linq.XElement(this.referenceElementBeingSerialized.AsAbstractObject.TagName) : null,
                    };

                    // The whole serialization runs inside the constructor, so the object holds the
                    // finished signatures once it is built. Attributes, then property elements,
                    // then children are saved in that order, matching the order the XML is built
                    // in.
                    this.referenceElementBeingSerialized.SavePropertyAttributes(this);
                    this.referenceElementBeingSerialized.SavePropertyElements(this);
                    this.referenceElementBeingSerialized.SaveChildren(this);
                }

                public override bool IsSignatureSerializer => true;

                private void AddProperty(IPropertyMetadata property, Action<System.Xml.Linq.XElement> action)
                {
                    // Properties marked ExcludeFromSignature appear in neither signature.
                    if (property.ExcludeFromSignature)
                    {
                        return;
                    }

                    action.Invoke(this.currentElement.FullSignature);

                    // Compatibility-signature rule: under a parent Reference whose ReferenceKind
                    // is Action, the UniqueId property of a ReferenceStructure or ReferenceEntity
                    // also goes into the compatibility signature, even when its metadata does not
                    // ask for that.
                    bool hackueroc = false;
                    if (this.referenceElementBeingSerialized.GetParent() is Reference referenceElement)
                    {
                        hackueroc = referenceElement.ReferenceKind == ReferenceKind.Action
                                    && property == AbstractType.UniqueIdPropertyMetadata
                                    && (this.referenceElementBeingSerialized is ReferenceStructure
                                        || this.referenceElementBeingSerialized is ReferenceEntity);
                    }

                    // The full signature already holds the property at this point; the
                    // compatibility signature only gets a copy when it exists, because it is null
                    // when not requested or after a nested element was left out of it.
                    if (hackueroc || property.IncludeInCompatibilitySignature)
                    { 
                        if (this.currentElement.CompatibilitySignature != null)
                        {
                            action.Invoke(this.currentElement.CompatibilitySignature);
                        }
                    }
                }

                /// <summary>
                /// Variant that writes different content to the full and the compatibility
                /// signatures. Unlike the single-action overload, it does not apply the
                /// Action-reference UniqueId rule.
                /// </summary>
                private void AddProperty(IPropertyMetadata property, Action<System.Xml.Linq.XElement> fullSigAction,
                    Action<System.Xml.Linq.XElement> compatibilitySigAction)
                {
                    if (property.ExcludeFromSignature)
                    {
                        return;
                    }

                    fullSigAction.Invoke(this.currentElement.FullSignature);
                    // Properties not flagged for compatibility stop here, after the full signature
                    // has been written.
                    if (!property.IncludeInCompatibilitySignature)
                    {
                        return;
                    }

                    if (this.currentElement.CompatibilitySignature != null)
                    {
                        compatibilitySigAction.Invoke(this.currentElement.CompatibilitySignature);
                    }
                }

                private void AddElement(bool includeInCompatibilitySignature, string tagName)
                {
                    // AddElement descends: the new child becomes the current node, so the
                    // attributes and properties that follow land inside it.
                    this.currentElement.FullSignature = this.currentElement.FullSignature.AddElement(tagName);

                    if (this.currentElement.CompatibilitySignature != null)
                    {
                        // Once an element is left out of the compatibility signature, the current
                        // compatibility node becomes null, so nothing below it is written there;
                        // the full signature keeps growing either way.
                        this.currentElement.CompatibilitySignature = (includeInCompatibilitySignature)
                            ? this.currentElement.CompatibilitySignature.AddElement(tagName)
                            : null;
                    }
                }

                public override void AddElement(IPropertyMetadata property, string value)
                {
                    this.AddProperty(property, elem => elem.Add(new System.Xml.Linq.XElement(property.Name, value)));
                }
            }
            #endregion

            #region RemoveSignatureOperation
            private sealed partial class RemoveSignatureOperation : Operation
            {
                /// <summary>
                /// Only the compound key is stored, not the element itself. Each Undo and Redo
                /// resolves it again through CompoundKeyResolver against the module, so it finds
                /// the current instance even after that element object has been replaced.
                /// </summary>
                private RemoveSignatureOperation(ESpace eSpace, ITopLevelReferenceableElement referenceableElement)
                {
                    this.eSpace = eSpace;
                    this.referenceableElementCompoundKey = referenceableElement.AsAbstractObject.Id.CompoundKey;
                }

                public static void Create(ESpace eSpace, ITopLevelReferenceableElement referenceableElementCompoundKey)
                {
                    CreateAndAdd(eSpace.InstanceId, () => new ESpace.SignatureManager.RemoveSignatureOperation(eSpace, referenceableElementCompoundKey));
                }

                public override void Undo()
                {
                    // This assumes the key still resolves to an ITopLevelReferenceableElement; the
                    // cast throws if the resolved object is of another type.
                    eSpace.signatureManager.AddSignature((ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(this.referenceableElementCompoundKey, eSpace));
                }

                public override void Redo()
                {
                    eSpace.signatureManager.RemoveSignature((ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(this.referenceableElementCompoundKey, eSpace));
                }

                public override void Dispose()
                {
                }

                public override string ToString()
                {
                    return $"Remove Signature {eSpace.Key}, {this.referenceableElementCompoundKey}";
                }
            }
            #endregion
            
            #region AddSignatureOperation
            private sealed partial class AddSignatureOperation : Operation
            {
                /// <summary>
                /// As with the removal operation, the element is identified by its compound key and
                /// resolved again on each Undo and Redo.
                /// </summary>
                private AddSignatureOperation(ESpace eSpace, ITopLevelReferenceableElement referenceableElement)
                {
                    this.eSpace = eSpace;
                    this.referenceableElementCompoundKey = referenceableElement.AsAbstractObject.Id.CompoundKey;
                }

                public static void Create(ESpace eSpace, ITopLevelReferenceableElement referenceableElement)
                {
                    CreateAndAdd(eSpace.InstanceId, () => new ESpace.SignatureManager.AddSignatureOperation(eSpace, referenceableElement));
                }

                public override void Undo()
                {
                    eSpace.signatureManager.RemoveSignature((ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(this.referenceableElementCompoundKey, eSpace));
                }

                public override void Redo()
                {
                    eSpace.signatureManager.AddSignature((ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(this.referenceableElementCompoundKey, eSpace));
                }

                public override void Dispose()
                {
                }

                public override string ToString()
                {
                    return $"Add Signature {eSpace.Key}, {this.referenceableElementCompoundKey}";
                }
            }
            #endregion
            
            #region InvalidateSignatureOperation
            sealed partial class InvalidateSignatureOperation : InvalidateCacheOperation
            {
                /// <summary>
                /// The cache operation is keyed on the owner module's InstanceId, this module's Key
                /// and CacheType.Signature. Equals and GetHashCode also add the element key, so
                /// invalidations count as equal only when they target the same element.
                /// </summary>
                InvalidateSignatureOperation(ESpace eSpace, ITopLevelReferenceableElement topLevelReferenceableElement) :
                    base(eSpace.OwnerESpace.InstanceId, eSpace.Key, CacheType.Signature)
                {
                    this.eSpace = eSpace;
                    this.topLevelReferenceableElementCompoundKey = topLevelReferenceableElement.AsAbstractObject.Id.CompoundKey;
                }

                protected override void ChangeValue()
                {
                    // A fresh, empty set is passed on every replay, so no elements are treated as
                    // already handled from an earlier run.
                    eSpace.signatureManager.InvalidateSignature((ITopLevelReferenceableElement)CompoundKeyResolver.GetObject(this.topLevelReferenceableElementCompoundKey, eSpace), new HashSet<ITopLevelReferenceableElement>());
                }

                public static void Create(ESpace eSpace, ITopLevelReferenceableElement topLevelReferenceableElement)
                {
                    Operation.CreateAndAddCacheFieldOperation(eSpace, () => new ESpace.SignatureManager.InvalidateSignatureOperation(eSpace, topLevelReferenceableElement));
                }

                public override string ToString()
                {
                    return $"{base.ToString()}, {topLevelReferenceableElementCompoundKey}";
                }

                public override bool Equals(object obj)
                {
                    if (obj is InvalidateSignatureOperation other)
                    {
                        // Base equality must hold as well, so the same element key under a
                        // different module or cache type is not equal.
                        return base.Equals(obj) && this.topLevelReferenceableElementCompoundKey == other.topLevelReferenceableElementCompoundKey;
                    }
                    else
                    {
                        return false;
                    }
                }

                public override int GetHashCode()
                {
                    // The hash combines the same fields that Equals compares, which keeps equal
                    // operations hashing alike.
                    return base.GetHashCode() ^ this.topLevelReferenceableElementCompoundKey.GetHashCode();
                }
            }
            #endregion

            private partial class ReferenceElementInfo
            {
                /// <summary>
                /// Depth counts the ancestors above the element. For example, an element whose
                /// parent is the root has a depth of 1, and a root with no parent has a depth of 0.
                /// </summary>
                public ReferenceElementInfo(ITopLevelReferenceableElement referenceableElement, CompoundKey compoundKey = null)
                {
                    this.ReferenceableElement = referenceableElement;
                    this.CompoundKey = compoundKey;

                    var currentElement = referenceableElement.AsAbstractObject.GetParent();
                    for (; currentElement != null; currentElement = currentElement.GetParent())
                    {
                        depth++;
                    }
                }

                /// <summary>
                /// Sorts shallower elements first; elements at equal depth are ordered by Key,
                /// giving a fixed order.
                /// </summary>
                public int CompareTo(ESpace.SignatureManager.ReferenceElementInfo other)
                {
                    var result = this.depth.CompareTo(other.depth);

                    if (result == 0)
                        result = this.ReferenceableElement.AsAbstractObject.Key.CompareTo(other.ReferenceableElement.AsAbstractObject.Key);

                    return result;
                }
            }
        }
        #endregion
        
        #region Loader
        private partial class SignatureDeserializer : Loader<GlobalCompoundKey>
        {
        }
        #endregion
        
        #region Saver
        private sealed partial class Saver : BaseXmlSerializer
        {
        }
        #endregion
    }
}
