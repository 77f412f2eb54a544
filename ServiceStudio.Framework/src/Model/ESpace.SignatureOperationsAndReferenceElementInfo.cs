/*
 * Defines nested helpers of ESpace that deal with referer links, rebind tables, signatures and
 * reference ordering. The two referer Create methods pass a factory lambda for an add or remove
 * referer operation to CreateAndAdd, keyed by the ESpace's InstanceId. ReferedTables streams the
 * name-to-keys entries of objectsByReferenceName. SignatureSerializer grows a full and a
 * compatibility signature side by side as tags are added. The add and remove signature operations
 * keep only the ESpace and the element's compound key. ReferenceElementInfo counts an element's
 * ancestors when it is built and sorts by that depth, then by key.
 */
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
using static ServiceStudio.Undo.Operations;
using ServiceStudio.WeakReferences;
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

                /// <summary>
                /// The operation is handed over as a lambda rather than as an instance, so its
                /// constructor runs only when CreateAndAdd invokes the factory. It takes the same
                /// five arguments as the RemoveRefererOperation factory below.
                /// </summary>
                public static void Create(ESpace eSpace, ESpace.ReferersManager<RefererType, ReferredType> referersManager, System.Type type,
                    CompoundKeyPart referedObj, CompoundKey refererCompoundKey)
                {
                    CreateAndAdd(eSpace.InstanceId, () => new ESpace.ReferersManager<RefererType, ReferredType>.AddRefererOperation(referersManager, type, referedObj, refererCompoundKey));
                }
            }

            private partial class RemoveRefererOperation : Operation
            {
                
                /// <summary>
                /// Mirrors the add factory, so an add and a remove built from equal type, referred
                /// part and referer key describe the same referer link.
                /// </summary>
                public static void Create(ESpace eSpace, ESpace.ReferersManager<RefererType, ReferredType> referersManager, System.Type type,
                    CompoundKeyPart referedObj, CompoundKey refererCompoundKey)
                {
                    CreateAndAdd(eSpace.InstanceId, () => new ESpace.ReferersManager<RefererType, ReferredType>.RemoveRefererOperation(referersManager, type, referedObj, refererCompoundKey));
                }
            }
        }
        #endregion

        #region RebindManager
        private sealed partial class RebindManager
        {
            /// <summary>
            /// This is an iterator, so objectsByReferenceName is read while the caller enumerates,
            /// not when the property is accessed. AsEnumerable only changes the static type and
            /// does not copy, so each yielded sequence is the live collection held under that name.
            /// </summary>
            public IEnumerable<Pair<string, IEnumerable<CompoundKey>>> ReferedTables
            {
                get
                {
                    // One pair is yielded per entry, in the entry collection's own enumeration
                    // order; an empty map yields nothing.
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
            }

            #region Signature serializer
            private sealed partial class SignatureSerializer : BaseXmlSerializer
            {

                /// <summary>
                /// The full signature always gains the tag. The compatibility signature gains it
                /// only while it is non-null and the flag is set, and a single excluded tag nulls
                /// it. From then on the null check skips it. Example: tags A (included), B
                /// (excluded), C (included) give a full signature of A, B, C and a null
                /// compatibility signature.
                /// </summary>
                private void AddElement(bool includeInCompatibilitySignature, string tagName)
                {
                    // The result of AddElement is assigned back, so the signature value is
                    // replaced rather than edited in place.
                    this.currentElement.FullSignature = this.currentElement.FullSignature.AddElement(tagName);

                    if (this.currentElement.CompatibilitySignature != null)
                    {
                        this.currentElement.CompatibilitySignature = (includeInCompatibilitySignature)
                            ? this.currentElement.CompatibilitySignature.AddElement(tagName)
                            : null;
                    }
                }
            }
            #endregion

            #region RemoveSignatureOperation
            private sealed partial class RemoveSignatureOperation : Operation
            {
                /// <summary>
                /// Only the element's compound key is stored, not the element, so the operation and
                /// its text refer to the element by key.
                /// </summary>
                private RemoveSignatureOperation(ESpace eSpace, ITopLevelReferenceableElement referenceableElement)
                {
                    this.eSpace = eSpace;
                    this.referenceableElementCompoundKey = referenceableElement.AsAbstractObject.Id.CompoundKey;
                }

                /// <summary>
                /// Holds only the ESpace reference and a key, so there is nothing to release.
                /// </summary>
                public override void Dispose()
                {
                }

                /// <summary>
                /// Combines the ESpace key with the stored element key into a readable label.
                /// </summary>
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
                /// Same capture as the remove operation: the ESpace plus the element's compound
                /// key, taken once here.
                /// </summary>
                private AddSignatureOperation(ESpace eSpace, ITopLevelReferenceableElement referenceableElement)
                {
                    this.eSpace = eSpace;
                    this.referenceableElementCompoundKey = referenceableElement.AsAbstractObject.Id.CompoundKey;
                }

                /// <summary>
                /// Nothing is owned beyond the ESpace reference and the key, so the body is empty.
                /// </summary>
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
                /// Appends the element key to the base description, so invalidations of different
                /// elements read differently.
                /// </summary>
                public override string ToString()
                {
                    return $"{base.ToString()}, {topLevelReferenceableElementCompoundKey}";
                }

                /// <summary>
                /// XORs the base hash with the element key's hash, so invalidations that differ
                /// only in their element generally get different hash codes.
                /// </summary>
                public override int GetHashCode()
                {
                    return base.GetHashCode() ^ this.topLevelReferenceableElementCompoundKey.GetHashCode();
                }
            }
            #endregion

            private partial class ReferenceElementInfo
            {
                /// <summary>
                /// Counted once in the constructor and readonly, so it keeps the ancestor count the
                /// element had at that moment.
                /// </summary>
                private readonly int depth;
                public ITopLevelReferenceableElement ReferenceableElement { get; private set; }
                public CompoundKey CompoundKey { get; private set; }
                /// <summary>
                /// Unlike the two properties above, this one can be set after construction.
                /// </summary>
                public ITopLevelReferenceElement ReferenceElement { get; set; }
                /// <summary>
                /// compoundKey may be omitted, which leaves CompoundKey null.
                /// </summary>
                public ReferenceElementInfo(ITopLevelReferenceableElement referenceableElement, CompoundKey compoundKey = null)
                {
                    this.ReferenceableElement = referenceableElement;
                    this.CompoundKey = compoundKey;

                    // Counting starts at the parent, so an element with no parent has depth 0. For
                    // example, element under screen under a root with no parent gives 2.
                    var currentElement = referenceableElement.AsAbstractObject.GetParent();
                    for (; currentElement != null; currentElement = currentElement.GetParent())
                    {
                        depth++;
                    }
                }

                /// <summary>
                /// Sorts shallower elements first, and breaks ties by the element's Key. For
                /// example, depths 1 and 3 give a negative result whatever the keys. other must be
                /// non-null, since its fields are read directly.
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
