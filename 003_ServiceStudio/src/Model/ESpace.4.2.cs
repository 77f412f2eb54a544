using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.ExtendedProperties.ESpace;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Applications;
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a platform module.
    /// </summary>
    public sealed partial class ESpace : AbstractObject, IModule, IEspace, ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer, ISSSerializable, IObjectWithIdentifier, ITrackableObject,
        ICommandTarget, IImportTarget, IPasteTarget, IXmlSerializable, IDropTarget, IDraggableObject, IDraggableType,
        ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription,
        IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon,
        IObjectWithTopLevelJsController, IObjectWithJsController, IObjectWithJsModule,
        IObjectWithTopLevelJsModel, IObjectWithJsModel, IObjectWithServerSideController, IObjectWithScriptDependencies,
        IObjectWithClientEntities, IObjectWithClientVariables, IObjectWithWritableName, IObjectWithEntities
    {
        private sealed partial class SignatureManager
        {
            private sealed partial class SignatureSerializer : BaseXmlSerializer
            {
                private void RecursivelyAddAnonymousTypes(IAnonymousType anonType)
                {
                    // The set insert doubles as the visited check: a type already gathered stops
                    // the walk, which keeps cyclic references (a structure whose list type points
                    // back to it) from recursing forever.
                    if (anonType == null || !anonTypes.Add(anonType))
                    {
                        return;
                    }

                    // Cache properties are refreshed once per distinct type, before its attributes
                    // and list type are read for the walk.
                    anonType.AsAbstractType.RefreshCacheProperties();
                    if (anonType is AnonymousStructure anonStructure)
                    {
                        // Attributes whose type is not anonymous become null through the "as" cast
                        // and are ignored by the null guard above.
                        anonStructure.Attributes.Apply(attr => RecursivelyAddAnonymousTypes(attr.Type as IAnonymousType));
                        RecursivelyAddAnonymousTypes(anonStructure.ListType);
                    }
                    else if (anonType is ListType listType)
                    {
                        RecursivelyAddAnonymousTypes(listType.ElementType as IAnonymousType);
                    }
                }
            }

            private sealed partial class ValidSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                /// <summary>
                /// The cache dictionary is shared, not copied, so this collection reads and writes
                /// entries other owners also see; the legacy dictionary is always created, even
                /// when unused.
                /// </summary>
                public ValidSignaturesCollection(bool useNewImplementation, Dictionary<ObjectKey, SignatureWrapper> signaturesCache)
                {
                    this.useNewImplementation = useNewImplementation;
                    this.signaturesCache = signaturesCache;
                    deprecatedValidSignatures = new Dictionary<ObjectKey, SignatureInfo>();
                }

                public bool Add(ObjectKey key, SignatureWrapper signature = null)
                {
                    if (useNewImplementation)
                    {
                        // The indexer overwrites any existing entry for the key, whatever its
                        // state, so adding twice is allowed here; signature must be non-null
                        // despite the default, since its Info is read.
                        signaturesCache[key] =
                           new SignatureWrapper(SignatureState.Valid, signature.Info);
                        return true;
                    }

                    // Dictionary.Add throws on a duplicate key, so the legacy path rejects a
                    // second Add for the same key, unlike the cache path.
                    deprecatedValidSignatures.Add(key, signature.Info);
                    return true;
                }

                public bool Remove(ObjectKey key, SignatureWrapper signature = null, bool skipCheckResult = false)
                {
                    if (useNewImplementation)
                    {
                        // Short-circuit order matters: an entry in any state other than Valid is
                        // left in the shared cache and the call returns false.
                        return signaturesCache.TryGetValue(key, out SignatureWrapper cachedValue) && 
                               cachedValue.State == SignatureState.Valid &&
                               signaturesCache.Remove(key);
                    }

                    // Unless skipCheckResult is set, the removal result goes through
                    // AndCheckResult.
                    return skipCheckResult ? deprecatedValidSignatures.Remove(key) : deprecatedValidSignatures.Remove(key).AndCheckResult();
                }

                public Dictionary<ObjectKey, SignatureInfo> GetAllWithSignatureInfos()
                {
                    // The cache path builds a new filtered dictionary on each call, so changes to
                    // it do not reach the cache; the legacy path returns the live dictionary
                    // itself.
                    return useNewImplementation
                               ? signaturesCache
                                    .Where(entry => entry.Value.State == SignatureState.Valid)
                                    .ToDictionary(
                                        kvp => kvp.Key,
                                        kvp => kvp.Value.Info)
                               : deprecatedValidSignatures;
                }

                public bool Contains(ObjectKey key, SignatureWrapper signature = null)
                {
                    if (useNewImplementation)
                    {
                        // Contains agrees with Remove: only entries in Valid state count as
                        // present.
                        return signaturesCache.TryGetValue(key, out SignatureWrapper cachedValue) && 
                               cachedValue.State == SignatureState.Valid;
                    }

                    return deprecatedValidSignatures.ContainsKey(key);
                }

                public void Clear()
                {
                    if (useNewImplementation)
                    {
                        // The key list is materialized with ToList before removing, because
                        // removing from a Dictionary while enumerating it throws; only Valid
                        // entries are dropped, so other states in the shared cache survive.
                        foreach (var key in signaturesCache
                                            .Where(entry => entry.Value.State == SignatureState.Valid)
                                            .Select(entry => entry.Key).ToList())
                        {
                            _ = signaturesCache.Remove(key);
                        }
                    }
                    else
                    {
                        deprecatedValidSignatures.Clear();
                    }
                }
            }
        }
    }
}
