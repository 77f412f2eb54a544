/*
 * Tracks the signatures a module's signature manager treats as valid, using one of two stores
 * chosen by a flag. With the flag set, it reads and trims the shared signature cache passed to the
 * constructor, and its contents are the cache entries in the Valid state. Otherwise it keeps a
 * private dictionary of its own. Both methods check the flag when called, so they act on the same
 * store.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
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
            }

            private sealed partial class ValidSignaturesCollection : ISignaturesCollection<ObjectKey>
            {
                /// <summary>
                /// Store for the flag-off mode, created empty by the constructor and emptied by
                /// Clear.
                /// </summary>
                private readonly Dictionary<ObjectKey, SignatureInfo> deprecatedValidSignatures;
                /// <summary>
                /// Chooses the store, and it is read on every call rather than once. Its value at
                /// call time decides which store a method uses.
                /// </summary>
                internal bool useNewImplementation;
                public ValidSignaturesCollection(bool useNewImplementation, Dictionary<ObjectKey, SignatureWrapper> signaturesCache)
                {
                    this.useNewImplementation = useNewImplementation;
                    // The cache is held by reference, so entries that Clear removes also disappear
                    // for any other holder of the same dictionary.
                    this.signaturesCache = signaturesCache;
                    deprecatedValidSignatures = new Dictionary<ObjectKey, SignatureInfo>();
                }

                public Dictionary<ObjectKey, SignatureInfo> GetAllWithSignatureInfos()
                {
                    // In cache mode a new dictionary is built on each call, so edits to the result
                    // leave the cache untouched. In the other mode the private dictionary itself
                    // is returned, so later changes show through it. Example: a cache of {A:
                    // Valid, B: another state} yields {A: A's Info}.
                    return useNewImplementation
                               ? signaturesCache
                                    .Where(entry => entry.Value.State == SignatureState.Valid)
                                    .ToDictionary(
                                        kvp => kvp.Key,
                                        kvp => kvp.Value.Info)
                               : deprecatedValidSignatures;
                }

                public void Clear()
                {
                    if (useNewImplementation)
                    {
                        // Keys are first copied into a list because removing entries from a
                        // Dictionary while enumerating it throws. Only Valid entries are removed:
                        // with the cache above, A goes and B stays.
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
