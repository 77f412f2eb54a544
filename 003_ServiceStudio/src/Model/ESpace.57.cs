using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;

using BridaNia.Internal.Db;
using BridaNia.Internal.Common;
using BridaNia.Model.Implementation.Applications;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Oml.Signatures;
using BridaNia.Model.Implementation.Signatures;

using BridaNia.Model.Applications;
using BridaNia.Model.Logic;

using BridaNia.MetaModel;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Model;
using IEspace = ServiceStudio.PluginAPI.Model.IEspace;
using ManifestInfo = ServiceStudio.PluginAPI.ManifestInfo;
using ProductTabId = ServiceStudio.PluginAPI.ProductTabId;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        #region Signature Manager
        private sealed partial class SignatureManager
        {
            #region Serializer
            sealed partial class SignatureSerializer : BaseXmlSerializer
            {
                #region Properties to exclude from the signature
                /// <summary>
                /// Properties flagged ExcludeFromSignature are left out of the signature form, so a
                /// change to them never makes a signature stale.
                /// </summary>
                public override bool ShouldSave(AbstractObject obj, IPropertyMetadata property)
                {
                    return !property.ExcludeFromSignature;
                }
                #endregion

                #region Hiding top-level elements
                /// <summary>
                /// Any top-level reference element is hidden outright, as is any object flagged
                /// ExcludeFromSignature; a null or non-AbstractObject that is not a reference
                /// element stays visible.
                /// </summary>
                bool ExcludeFromSignature(IXmlSerializable obj)
                {
                    if (obj is ITopLevelReferenceElement)
                        return true;
                    AbstractObject abstractObject = obj as AbstractObject;

                    return abstractObject != null && abstractObject.ExcludeFromSignature;
                }
                #endregion

                #region No snapshots

                /// <summary>
                /// The signature form is built without snapshots: each object is written in full,
                /// nesting its attributes, property elements and children under a new element.
                /// </summary>
                private void InnerSaveObject(IXmlSerializable obj)
                {
                    // The current element is saved first and put back in the finally block, so
                    // siblings are added to the same parent even when saving a child throws.
                    SignatureElements oldElement = currentElement.Clone();

                    try
                    {
                        AbstractObject abstractObj = obj as AbstractObject;
                        // Objects flagged ExcludeFromCompatibilitySignature still go into the full
                        // signature, but the false flag keeps them out of the compatibility
                        // signature.
                        bool excludeFromCompatibility = (abstractObj != null && abstractObj.ExcludeFromCompatibilitySignature);

                        AddElement(!excludeFromCompatibility, obj.TagName);

                        obj.SavePropertyAttributes(this);
                        obj.SavePropertyElements(this);
                        obj.SaveChildren(this);
                    }
                    finally
                    {
                        currentElement = oldElement;
                    }
                }

                /// <summary>
                /// Cacheable children must not reach the signature form; any caller that tries gets
                /// an exception instead of a silently partial signature.
                /// </summary>
                public override void SaveCacheableChildren<Type>(AbstractObject parent, CollectionMetadata collection, IEnumerable<Type> children, int count)
                {
                    throw new InvalidOperationException();
                }

                #endregion

                #region Attributes

                /// <summary>
                /// Every attribute overload goes to attributeSerializer, so all value types are
                /// formatted the same way in the signature.
                /// </summary>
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

                /// <summary>
                /// The fullFormat flag is not passed on, so a key is written the same way whichever
                /// format the caller asks for.
                /// </summary>
                public override void AddAttribute(IPropertyMetadata property, ObjectKey value, bool fullFormat)
                {
                    attributeSerializer.AddAttribute(property, value);
                }
                #endregion

                #region Signatures

                public IEnumerable<GlobalObjectKey> ExternalDependencies
                {
                    get { return externalDependencies; }
                }

                public SignatureElements SignatureElements
                {
                    get { return currentElement; }
                }

                /// <summary>
                /// A new SignatureInfo is built on every read from the state at that moment, so it
                /// should be read only after the element has been fully written.
                /// </summary>
                public SignatureInfo SignatureInfo
                {
                    get
                    {
                        var info = new SignatureInfo(
                            new FullElementSignature(
                                referenceElementBeingSerialized.OriginalKey,
                                SignatureElements.CompatibilitySignature,
                                externalDependencies,
                                SignatureElements.FullSignature,
                                referenceElementBeingSerializedIsHidden,
                                (((IObject)referenceElementBeingSerialized).AsAbstractObject.GetParent() as ITopLevelReferenceElement)?.OriginalKey
                            ),

                            anonTypes.Select(t => Pair.Create(t.Kind, t.UniqueId))
                        );

                        return info;
                    }
                }

                /// <summary>
                /// This builds a whole SignatureInfo just to return one part of it.
                /// </summary>
                public FullElementSignature FullElementSignature
                {
                    get { return SignatureInfo.FullElementSignature; }
                }

                #endregion

                #region anon types
                /// <summary>
                /// The set both removes duplicates and stops recursion on cycles: a type already in
                /// anonTypes returns at once, and so does null.
                /// </summary>
                private void RecursivelyAddAnonymousTypes(IAnonymousType anonType)
                {
                    if ((anonType == null) || (anonTypes.Add(anonType) == false))
                        return;

                    // Cache properties are refreshed only on first visit, before the type's
                    // members are walked.
                    anonType.AsAbstractType.RefreshCacheProperties();

                    if (anonType is AnonymousStructure anonStruct)
                    {
                        // A structure reaches nested anonymous types through its attribute types
                        // and its list type; attribute types that are not anonymous become null
                        // and are skipped.
                        anonStruct.Attributes.Apply(delegate(AnonymousStructureAttribute attr) {
                            RecursivelyAddAnonymousTypes(attr.Type as IAnonymousType);
                        });

                        RecursivelyAddAnonymousTypes(anonStruct.ListType);
                    }
                    else if (anonType is ListType anonList)
                    {
                        RecursivelyAddAnonymousTypes(anonList.ElementType as IAnonymousType);
                    }
                }
                #endregion

                #region invalid
                /// <summary>
                /// Raw values have no property to attach to in the signature form, so they are
                /// refused.
                /// </summary>
                public override void AddValue(string value)
                {
                    throw new NotSupportedException();
                }

                /// <summary>
                /// A previous value is allowed only when it is null, when its property is excluded
                /// from the signature, or while reference element signatures are being rebuilt; in
                /// every other case it throws.
                /// </summary>
                public override void AddAttribute(IPropertyMetadata property, PreviousValue value)
                {
                    if (value != null && !property.ExcludeFromSignature && !isForRegeneratingReferenceElementsSignature)
                    {
                        throw new InvalidOperationException("Previous Values can not go to signatures");
                    }
                }
                #endregion
            }
            #endregion

            #region Signatures Collection
            /// <summary>
            /// A view over the shared signaturesCache that shows only entries in the Valid state;
            /// invalid and not-needed entries live in the same dictionary and are never touched
            /// here.
            /// </summary>
            sealed partial class ValidSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                private readonly Dictionary<ObjectKey, SignatureWrapper> signaturesCache;

                public ValidSignaturesCollection(Dictionary<ObjectKey, SignatureWrapper> signaturesCache)
                {
                    this.signaturesCache = signaturesCache;
                }

                public bool Add(ObjectKey key, SignatureWrapper signature = null)
                {
                    // Add overwrites any entry for the key whatever its state and always returns
                    // true; signature must not be null, because its Info is read.
                    signaturesCache[key] = new SignatureWrapper(SignatureState.Valid, signature.Info, null);
                    return true;
                }
                public bool Remove(ObjectKey key, SignatureWrapper signature = null, bool skipCheckResult = false)
                {
                    // An entry is removed only when it is Valid, so a false result tells the
                    // caller the key is invalid, not needed or missing.
                    return signaturesCache.TryGetValue(key, out var element) && element.State == SignatureState.Valid && signaturesCache.Remove(key);
                }

                public Dictionary<ObjectKey, SignatureInfo> GetAllWithSignatureInfos()
                {
                    return (from entry in signaturesCache where entry.Value.State == SignatureState.Valid select entry).ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Info);
                }

                public IEnumerable<CompoundKey> GetAllCompoundKeys()
                {
                    throw new NotSupportedException();
                }

                public bool Contains(ObjectKey key, SignatureWrapper signature = null)
                {
                    return signaturesCache.TryGetValue(key, out var element) && element.State == SignatureState.Valid;
                }

                public void Clear()
                {
                    // The keys are copied with ToList first, because removing from the dictionary
                    // while it is being enumerated would throw.
                    foreach (var entry in (from entry in signaturesCache where entry.Value.State == SignatureState.Valid select entry.Key).ToList())
                    {
                        signaturesCache.Remove(entry);
                    }
                }
            }
            #endregion
        }
        #endregion
    }
}
