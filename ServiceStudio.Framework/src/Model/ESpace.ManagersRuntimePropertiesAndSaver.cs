/*
 * Holds the ESpace helpers that track name-based rebinding and referers, link a module to the
 * running IDE, and save the module as OML. RebindManager keeps, under case-insensitive reference
 * names, the compound keys of objects whose references wait for a matching name. When an object is
 * renamed, OnNameChange resolves each waiting key and asks the object to rebind, dropping keys
 * that rebind or no longer resolve. ReferersManager turns referer additions and removals into
 * operations on the owning ESpace. Saver runs the per-manager save steps, except for query saves,
 * before the module content; SaveToStream then fills the OML header and writes the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.CompoundKeys;
using WeakReferences = ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation.Oml.Upgrader;
using System.Threading;
using BridaNia.Model.Implementation.Oml;
using ServiceStudio.Common;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using Versioning = ServiceStudio.Common.Versioning;
using ServiceStudio.Serialization;
using System.IO;
using Model = BridaNia.Model.Implementation;
using Oml = BridaNia.Model.Implementation.Oml.Oml;
using ServiceStudio.ServerCommunications.API;
using PluginAPI = ServiceStudio.PluginAPI;

using MetaModel = BridaNia.MetaModel;

namespace ServiceStudio.Model
{
    using ObjectKeys = BridaNia.ObjectKeys;

    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, PluginAPI.Commands.ICustomCommandTarget,
                                 ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
                                 ServiceStudio.Model.Interfaces.IReferer, global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider
    {
        #region Loader

        private partial class OmlLoader : Loader<CompoundKey>
        {
        }

        #endregion

        #region RebindManager

        private sealed partial class RebindManager
        {
            /// <summary>
            /// The ESpace against which OnNameChange resolves stored compound keys back to live
            /// objects.
            /// </summary>
            public ESpace OwnerESpace { get; }

            public RebindManager(ESpace ownerESpace)
            {
                // Keys compare ordinally ignoring case, so listeners registered under "Customer"
                // and "customer" share one list and both react to the same rename.
                objectsByReferenceName = new Dictionary<string, List<CompoundKey>>(StringComparer.OrdinalIgnoreCase);
                OwnerESpace = ownerESpace;
            }

            public void Load(OmlLoader loader)
            {
                // Reads the "RebindData" fragment; each RebindData receives the loader and this
                // manager's dictionary, and the fragment name must match the one Save writes.
                loader.LoadChildrenInSeparateFragment("RebindData", () => new RebindData(loader, objectsByReferenceName));
            }

            public void Save(Saver saver)
            {
                // Writes one RebindData per reference name, carrying that name and its list of
                // waiting compound keys.
                saver.SaveChildrenInSeparateFragment("RebindData", objectsByReferenceName.Select(pair => new RebindData(pair.Key, pair.Value)));
            }

            /// <summary>
            /// Stores the object's compound key rather than the object, and OnNameChange turns the
            /// key back into an object through the CompoundKeyResolver.
            /// </summary>
            public void Register(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName obj, string referenceName)
            {
                AddListener(obj.AsAbstractObject.Id.CompoundKey, referenceName);
            }

            public void Unregister(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName obj, string referenceName)
            {
                // Asserts that the object still lists the name as unbound, so a caller must
                // unregister before the object drops the name from that list.
                obj.UnboundReferencesNames.Contains(referenceName).MustBeTrue();
                RemoveListener(obj.AsAbstractObject.Id.CompoundKey, referenceName);
            }

            public int OnNameChange(ServiceStudio.Model.Interfaces.IReferedByName renamedObj)
            {
                // A zombie object must not drive rebinding.
                renamedObj.AsAbstractObject.IsZombie.MustBeFalse();

                int rebindedReferences = 0;
                // Listeners are looked up under the object's Name as it reads at the time of this
                // call; the returned count sums the keys removed across both passes.
                var oldName = renamedObj.AsAbstractObject.Name;
                // With an empty name there is nothing to look up, and the method returns 0.
                if (oldName.IsEmpty()) return rebindedReferences;

                // Created only when the first key needs removing; if none does, null is passed to
                // RemoveListeners and nothing is added to the count.
                List<CompoundKey> objectsToRemoveListener = null;

                // if the name is empty no identifier of the scope can be converted to the new name
                foreach (CompoundKey objCompundKey in GetListeners(oldName).ToArray())
                {
                    // The listener list is copied with ToArray before the loop, so changes made
                    // during Rebind cannot disturb it. The "as" cast yields null both for an
                    // unresolvable key and for an object of another type, and such a stale key is
                    // removed as well.
                    var objByName = WeakReferences.CompoundKeyResolver.TryGetObject(objCompundKey, OwnerESpace) as ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName;
                    bool shouldUpgrade = (objByName == null) || (objByName.Rebind(renamedObj));
                    if (shouldUpgrade)
                    {
                        if (objectsToRemoveListener == null) objectsToRemoveListener = new List<CompoundKey>();
                        // Only objects that really rebound are reported to the UndoManager as
                        // healed; stale keys are removed without this.
                        if (objByName != null) UndoManager.RegisterHealedObject(objByName.AsAbstractObject);
                        objectsToRemoveListener.Add(objCompundKey);
                    }
                }
                // Removal waits until the loop ends. With three listeners, where one rebinds, one
                // refuses and one no longer resolves, two keys are removed and the count rises by
                // 2.
                RemoveListeners(objectsToRemoveListener, oldName);
                if (objectsToRemoveListener != null) rebindedReferences += objectsToRemoveListener.Count;

                // Objects referred in scope get a second pass under NameForScope; for any other
                // object newName is null and the pass is skipped.
                string newName = (renamedObj is ServiceStudio.Model.Interfaces.IReferedInScope) ? renamedObj.AsAbstractObject.NameForScope : null;
                // When NameForScope equals the plain name, the same listeners would be visited
                // twice, so the pass is skipped.
                if ((newName != null) && (newName != oldName))
                {
                    // Clearing the list keeps keys from the first pass out of this pass's removal
                    // and count.
                    if (objectsToRemoveListener != null) objectsToRemoveListener.Clear();
                    foreach (CompoundKey objCompundKey in GetListeners(newName).ToArray())
                    {
                        var objByName = WeakReferences.CompoundKeyResolver.TryGetObject(objCompundKey, OwnerESpace) as ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName;
                        bool shouldUpgrade = (objByName == null) || (objByName.Rebind(renamedObj));
                        if (shouldUpgrade)
                        {
                            if (objectsToRemoveListener == null) objectsToRemoveListener = new List<CompoundKey>();
                            if (objByName != null) UndoManager.RegisterHealedObject(objByName.AsAbstractObject);
                            objectsToRemoveListener.Add(objCompundKey);
                        }
                    }
                    // Removes the keys under the scope name, not under the plain name.
                    RemoveListeners(objectsToRemoveListener, newName);
                    if (objectsToRemoveListener != null) rebindedReferences += objectsToRemoveListener.Count;
                }

                // The total covers both passes, for example 2 from the plain name plus 1 from the
                // scope name gives 3.
                return rebindedReferences;
            }

            public void Clear()
            {
                // Drops every registration without resolving or rebinding anything.
                objectsByReferenceName.Clear();
            }

            #region Operations

            #endregion
        }

        #endregion

        #region ReferersManager

        private sealed partial class ReferersManager<RefererType, ReferredType> : BridaNia.Model.Implementation.Oml.Referers.ReferersManager
            where RefererType : ServiceStudio.Model.Interfaces.IObject
            where ReferredType : ServiceStudio.Model.Interfaces.IObject
        {
            /// <summary>
            /// The ESpace that the undoable add and remove operations are created on.
            /// </summary>
            public ESpace OwnerESpace { get; }

            public ReferersManager(ESpace ownerESpace, bool ignoreRefererType)
            {
                OwnerESpace = ownerESpace;
            }

            #region Client API

            public IEnumerable<CompoundKey> GetReferers(ReferredType referedObj)
            {
                AbstractObject referedAbstractObj = referedObj.AsAbstractObject;
                // Referers are looked up by the referred object's collection index together with
                // its key, not by the object reference.
                return GetReferers(referedAbstractObj.CollectionMetadata.Index, referedAbstractObj.Key);
            }

            public override void Clear()
            {
                // Clearing is allowed only while the ESpace is not tracking changes, because it
                // removes entries without creating remove operations.
                OwnerESpace.TrackChanges.MustBeFalse();
                base.Clear();
            }

            #endregion

            #region Operations

            protected override void CreateAddRefererOperation(Type type, CompoundKeyPart referedObjKeyPart, CompoundKey refererCompoundKey)
            {
                // Each added referer becomes an AddRefererOperation on the owning ESpace that
                // targets this manager.
                AddRefererOperation.Create(OwnerESpace, this, type, referedObjKeyPart, refererCompoundKey);
            }

            protected override void CreateRemoveRefererOperation(Type type, CompoundKeyPart referedObjKeyPart, CompoundKey refererCompoundKey)
            {
                // Each removal likewise becomes a RemoveRefererOperation on the owning ESpace.
                RemoveRefererOperation.Create(OwnerESpace, this, type, referedObjKeyPart, refererCompoundKey);
            }

            #endregion
        }

        #endregion

        #region ESpaceRuntimeProperties

        /// <summary>
        /// Links to the running IDE, handed in by the aggregator presenter that opens the module;
        /// null for a module that no presenter has opened.
        /// </summary>
        public ESpaceRuntimeProperties RuntimeProperties { get; set; }

        public partial class ESpaceRuntimeProperties
        {
            /// <summary>
            /// These are getters rather than values, so each call fetches the current
            /// communications provider and object in edition.
            /// </summary>
            public Func<ServiceStudio.ServerCommunications.IServerCommunicationsProvider> CommunicationsProviderGetter { get; }
            public Func<AbstractObject> ObjectInEditionGetter { get; }

            public ESpaceRuntimeProperties(Func<ServiceStudio.ServerCommunications.IServerCommunicationsProvider> communicationsProviderGetter, Func<AbstractObject> objectInEditionGetter)
            {
                CommunicationsProviderGetter = communicationsProviderGetter;
                ObjectInEditionGetter = objectInEditionGetter;
            }
        }

        #endregion

        #region Saver

        private sealed partial class Saver : BaseXmlSerializer
        {
            /// <summary>
            /// The Oml being written, which is either the ESpace's own document or, for query
            /// saves, a fresh one.
            /// </summary>
            private readonly Oml oml;
            internal HashSet<AbstractObject> objsToSave;
            private bool isForTestQuery;
            internal bool isForClone;
            internal ESpace eSpace;
            public Oml.Writer Writer { get { return currentWriter; } }
            private Oml Oml { get { return oml; } }

            /// <summary>
            /// A non-null query marks the save as a test-query save, which writes into a new Oml
            /// and skips the manager save steps in Save.
            /// </summary>
            private Saver(ESpace eSpace, ServiceStudio.Model.Interfaces.IQueryInstanceProvider query, HashSet<AbstractObject> objsToSave, bool isForClone)
            {
                this.eSpace = eSpace;
                this.objsToSave = objsToSave;
                if (query != null) 
                { 
                    oml = new Oml(); 
                    isForTestQuery = true; 
                } else {
                    oml = eSpace.Oml;
                }
                this.isForClone = isForClone;
                // The guard checks the fragments a save reuses from the save cache; saves for a
                // query write a fresh Oml and reuse none.
                missingFragmentGuardEnabled = !isForTestQuery && ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.OmlSaveMissingFragmentGuard;
            }

            private static void SaveToStream(ESpace eSpace, System.IO.Stream stream, Oml.FileFilter fileFilter, ServiceStudio.Model.Interfaces.IQueryInstanceProvider query, HashSet<AbstractObject> objsToSave, bool isForClone)
            {
                // Content is saved first, the header is filled next, and the stream is written
                // last.
                var saver = new Saver(eSpace, query, objsToSave, isForClone);
                saver.Save();

                BridaNia.Model.Implementation.Oml.OmlHeader omlHeader = saver.Oml.Header;

                omlHeader.LastUpgradeVersion = BridaNia.MetaModel.LastUpgradeVersion.Value;
                omlHeader.Version = Versioning.Version;
                omlHeader.HashAlgorithmVersion = BridaNia.Model.Implementation.ModelConstants.HashAlgorithmVersion;
                omlHeader.SUVersion = BridaNia.Model.Implementation.ModelConstants.SUVersion;
                // The module is marked valid only when it is valid and feedback is not being
                // submitted.
                omlHeader.Valid = !Runtime.Instance.SubmittingFeedback && eSpace.IsValid;
                omlHeader.Name = eSpace.Name;
                omlHeader.Description = eSpace.Description;
                omlHeader.ElementsOrderVersion = BridaNia.Model.Implementation.ModelConstants.CurrentElementsOrderVersion;
                omlHeader.CompilationUnitsListVersion = BridaNia.Model.Implementation.ModelConstants.CurrentCompilationUnitsListVersion;
                
                if (query == null)
                {
                    // A save covering the whole module, with no object subset, records the
                    // module's compilation hash; a subset save records the saver's hash code as
                    // text.
                    omlHeader.CompilationHash = (objsToSave == null || objsToSave.IsNullOrEmpty()) ? eSpace.GetHash(Hashes.HashType.Compilation).ToString() : saver.GetHashCode().ToString();
                    omlHeader.GeneralHash = eSpace.GetHash(Hashes.HashType.General);
                } else {
                    // Query saves record the UTC save time and write no hashes.
                    omlHeader.LastModifiedUTC = DateTime.UtcNow;
                }

                omlHeader.MetaObjectsVersion = BridaNia.Model.Implementation.ModelConstants.MetaObjectsVersion;
                omlHeader.DefaultThemeIsMobile = eSpace.DefaultTheme != null && eSpace.DefaultTheme.Mobile;

                // Feature names listed in ObsoleteFeatures are excluded, so a name present in both
                // enums does not reach the header.
                omlHeader.LuvLyFeatures = new HashSet<string>(Enum.GetNames(typeof(LuvlyFeatures)).Except(Enum.GetNames(typeof(ObsoleteFeatures))));
                omlHeader.UpgraderFeatures = new HashSet<string>(Enum.GetNames(typeof(UpgraderFeatures)).Except(Enum.GetNames(typeof(ObsoleteFeatures))));
                omlHeader.PluginsVersionHashes = ESpace.ExistingPluginHashes;
                // BuildPluginsNames receives the header's current plugin names and its result
                // replaces them.
                omlHeader.PluginsNames = ESpace.BuildPluginsNames(omlHeader.PluginsNames);

                omlHeader.SystemReferenceDefinitionHash = Signatures.References.SystemReferenceDefinitionHash;
                omlHeader.ESpaceType = eSpace.ESpaceType;
                // The features manager writes its data into the header before the stream is
                // produced.
                eSpace.ModelFeaturesManager.Store(omlHeader);

                // The file filter passed in decides what WriteTo puts on the stream.
                saver.Oml.WriteTo(stream, fileFilter);
            }

            public void Save()
            {
                // For query saves, none of these steps runs and only the ESpace content is
                // written.
                if (!isForTestQuery)
                {
                    using (saverTraceSwitch.StartOperation("Save referers"))
                    {
                        // Each step runs inside a named trace operation, so time spent saving can
                        // be read per step.
                        eSpace.SaveReferers();
                    }
                    using (saverTraceSwitch.StartOperation("Save verify caches"))
                    {
                        eSpace.SaveVerifyCaches(this);
                    }
                    using (saverTraceSwitch.StartOperation("Save rebind data"))
                    {
                        eSpace.SaveRebindData(this);
                    }
                    using (saverTraceSwitch.StartOperation("Save lost translations"))
                    {
                        eSpace.SaveLostTranslations(this);
                    }
                    using (saverTraceSwitch.StartOperation("Save versions"))
                    {
                        eSpace.SaveVersions(this);
                    }
                    using (saverTraceSwitch.StartOperation("Save signature"))
                    {
                        eSpace.SaveSignature();
                    }
                    using (saverTraceSwitch.StartOperation("Save compilation units"))
                    {
                        eSpace.SaveCompilationUnits();
                    }
                    using (saverTraceSwitch.StartOperation("Save software units/application objects"))
                    {
                        eSpace.SaveSoftwareUnits();
                    }
                    using (saverTraceSwitch.StartOperation("Save licensed features"))
                    {
                        eSpace.SaveLicensedFeatures();
                    }
                    using (saverTraceSwitch.StartOperation("Save model features usages"))
                    {
                        eSpace.ModelFeaturesManager.Save(this);
                    }
                }
                // The module content is written after all the manager data, in both normal and
                // query saves.
                SaveESpaceContent();
            }
        }

        #endregion
    }
}
