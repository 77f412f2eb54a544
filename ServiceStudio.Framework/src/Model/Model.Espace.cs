/*
 * Part of the ESpace module class. It keeps module-wide indexes in step with the module's object
 * tree: referers, named references, compilation units and licensed features. Each indexer comes in
 * pairs: a full rebuild clears its manager and walks the module and every child, while a
 * one-object variant adds entries for a single object on top of whatever the manager already
 * holds. The same part also invalidates the verification caches or hashes of dependent children
 * when certain module properties change, and reports which model features the module uses. It also
 * exposes the module's backing collections through private accessors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Internal;

using ServiceStudio.Serialization;
using ServiceStudio.Hashes;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {

    public sealed partial class ESpace : AbstractObject,
        IModule,
        ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty,
        ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName,
        ServiceStudio.Model.Interfaces.IReferer,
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
        /// <summary>
        /// File names checked by IsFileToSkipForTestQuery alongside filesToSkipForTestQuery; a name
        /// found in either set is skipped.
        /// </summary>
        private static readonly HashSet<string> additionalFilesToSkipForTestQuery;
        /// <summary>
        /// Index of children whose IsLicensedFeature is true, filled by MapLicensedFeatures and
        /// AddAbstractObjectToLicensedFeature.
        /// </summary>
        private LicensedFeaturesManager licensedFeaturesManager;
        #region InvalidateDependentsOnPropertyOrCollectionChange

        /// <summary>
        /// Runs the base invalidation first, then picks at most one branch by comparing the changed
        /// property's metadata against known metadata instances. Only children whose cached
        /// verification depends on that module property are invalidated, so other verification
        /// results survive the change.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata) {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // A change of database engine affects how entity attributes verify, so every attribute
            // anywhere below the module is invalidated.
            if (metadata == DBMSPropertyMetadata) {
                this.GetAllChildrenOfType<AbstractEntityAttribute>().Apply(o => o.InvalidateSelfVerifyCache());
            }
            else if (metadata == DefaultThemeNewRuntimePropertyMetadata) {
                // The new-runtime default theme only concerns NRFlows web flows, and the classic
                // default theme below only concerns Flows web flows.
                this.GetAllChildrenOfType<NRFlows.WebFlow>().Apply(o => o.InvalidateSelfVerifyCache());
            }
            else if (metadata == DefaultThemePropertyMetadata) {
                this.GetAllChildrenOfType<Flows.WebFlow>().Apply(o => o.InvalidateSelfVerifyCache());
            }
            else if (metadata == IsInIsolatedPropertyMetadata) {
                // Isolated and multitenant settings both affect the same three kinds of children,
                // so the two branches invalidate the same sets.
                this.GetAllChildrenOfType<Variables.SiteProperty>().Apply(o => o.InvalidateSelfVerifyCache());
                this.GetAllChildrenOfType<AbstractEntity>().Apply(o => o.InvalidateSelfVerifyCache());
                this.GetAllChildrenOfType<Timer>().Apply(o => o.InvalidateSelfVerifyCache());
            }
            else if (metadata == IsMultitenantPropertyMetadata) {
                this.GetAllChildrenOfType<Variables.SiteProperty>().Apply(o => o.InvalidateSelfVerifyCache());
                this.GetAllChildrenOfType<AbstractEntity>().Apply(o => o.InvalidateSelfVerifyCache());
                this.GetAllChildrenOfType<Timer>().Apply(o => o.InvalidateSelfVerifyCache());
            }
            else if (metadata == NamePropertyMetadata) {
                // A module rename only touches the compilation-interface hash of action signatures
                // that are direct children, not the verify cache. Nested signatures are not
                // reached here because GetDirectChildrenOfType is used instead of
                // GetAllChildrenOfType.
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }
        }

        #endregion

        #region InnerAddModelFeaturesUsages

        /// <summary>
        /// Adds to the base usages a feature for each module flag whose value BaseXmlSerializer
        /// would write to the OML, passing the property descriptor responsible for it.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);

            // The flag checks use the backing fields rather than the properties, so the stored
            // values are what is tested.
            if (BaseXmlSerializer.ValueIsSavedInOml(_isMultitenant)) {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.MultiTenant, IsMultitenantPropertyDescriptor);
            }

            if (BaseXmlSerializer.ValueIsSavedInOml(_isInIsolated)) {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.MarkInIsolatedDB, IsInIsolatedPropertyDescriptor);
            }

            if (BaseXmlSerializer.ValueIsSavedInOml(_isSUFree)) {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.SUFreeModule, IsSUFreePropertyDescriptor);
            }

            // Records ClientVariables usage once, with no descriptor, when at least one client
            // variable's kind has a null feature or a feature other than ClientVariables. With an
            // empty collection Any is false and nothing is recorded.
            if (ClientVariables.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ClientVariables)) {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ClientVariables, null);
            }

            // Same rule as above, applied to Metadata items and the ElementsMetadata feature.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        #endregion

        #region IObjectWithScriptDependencies Members

        /// <summary>
        /// Returns the live ScriptDependencies collection itself rather than a copy.
        /// </summary>
        private ISSCollection<ScriptDependency> ScriptDependencies_All() {
            return ScriptDependencies;
        }

        /// <summary>
        /// Builds a ScriptDependency owned by this module and points it at the given script. The
        /// cast throws InvalidCastException if item is not an AbstractScript.
        /// </summary>
        private void ScriptDependencies_Add(BridaNia.Model.UI.IScriptSignature item) {
            ScriptDependency dependency               = new ScriptDependency(this);
                             dependency.Dependency    = (AbstractScript)item;
        }

        #endregion

        #region ITopLevelControllerParent

        /// <summary>
        /// Exposes the whole Metadata collection as the top-level set.
        /// </summary>
        private IEnumerable<AbstractMetadata> Metadata_TopLevel_All() { return Metadata; }

        #endregion

        /// <summary>
        /// True when filename is in either skip set; the match is on the exact string as
        /// HashSet&lt;string&gt; compares it.
        /// </summary>
        internal static bool IsFileToSkipForTestQuery(string filename, Guid guid) {
            return filesToSkipForTestQuery.Contains(filename) || additionalFilesToSkipForTestQuery.Contains(filename);
        }

        #region UpdateReferences

        /// <summary>
        /// Full rebuild: both referer managers are cleared first, so references to objects that no
        /// longer exist are dropped. Every IReferer in the tree is then re-registered. Objects
        /// whose kind is a system object are never recorded as referenced.
        /// </summary>
        private void RebuildReferersManagers() {
            referersManager.Clear();
            referersForCompilerManager.Clear();
            this.DoForSelfAndAllChildren(obj => {
                var _this = obj as ServiceStudio.Model.Interfaces.IReferer;
                if (_this == null) return;
                foreach(var objReferenced in _this.ReferedObjects) {
                    if (!objReferenced.AbstractObjectKind.IsSystemObject) {
                        referersManager.AddReferer(objReferenced, _this);
                        // The second manager records links between the compilation units that own
                        // the two objects. For example, a referer in unit A pointing at an object
                        // in unit B adds the pair (B, A).
                        referersForCompilerManager.AddReferer(objReferenced.OwnerCompilationUnit, _this.AsAbstractObject.OwnerCompilationUnit);
                    }
                }
            });
        }

        /// <summary>
        /// Incremental variant for one object: adds its references without clearing, so entries it
        /// registered earlier are not removed here. Non-referers return at once.
        /// </summary>
        private void RebuildReferersManagers(AbstractObject obj) {
            var _this = obj as ServiceStudio.Model.Interfaces.IReferer;
            if (_this == null) return;
            foreach (var objReferenced in _this.ReferedObjects) {
                if (!objReferenced.AbstractObjectKind.IsSystemObject) {
                    referersManager.AddReferer(objReferenced, _this);
                    referersForCompilerManager.AddReferer(objReferenced.OwnerCompilationUnit, _this.AsAbstractObject.OwnerCompilationUnit);
                }
            }
        }

        /// <summary>
        /// Clears rebindManager, then registers every unbound reference name of every object in the
        /// tree that holds references by name.
        /// </summary>
        private void RebuildAllNamedReferences()
        {
            rebindManager.Clear();
            this.DoForSelfAndAllChildren(obj => {
                var _this = obj as ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName;
                if (_this == null) return;
                foreach(var namedRef in _this.UnboundReferencesNames){
                    RegisterNamedReference(_this, namedRef);
                }
            });
        }

        /// <summary>
        /// Adds the unbound names of one object without clearing; objects that do not hold
        /// references by name are ignored.
        /// </summary>
        private void RebuildAllNamedReferences(AbstractObject obj) {
            var _this = obj as ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName;
            if (_this == null) return;
            foreach (var namedRef in _this.UnboundReferencesNames) {
                RegisterNamedReference(_this, namedRef);
            }
        }

        #endregion

        #region Compilation Units

        /// <summary>
        /// Rebuilds the compilation-unit index from scratch by walking the module and every child
        /// and keeping those whose kind is a compilation unit.
        /// </summary>
        private void MapCompilationUnits() {
            compilationUnitsManager.Clear();
            this.DoForSelfAndAllChildren(obj => {
                if (obj.AbstractObjectKind.IsCompilationUnit) {
                    compilationUnitsManager.Add(obj);
                }
            });
        }

        /// <summary>
        /// Adds one object to the compilation-unit index, only if its kind is a compilation unit;
        /// nothing is cleared.
        /// </summary>
        private void AddAbstractObjectToCompilationUnits(AbstractObject obj) {
            if (obj.AbstractObjectKind.IsCompilationUnit) {
                compilationUnitsManager.Add(obj);
            }
        }

        #endregion

        #region License Feature

        /// <summary>
        /// Rebuilds the licensed-feature index from scratch over the module and every child.
        /// </summary>
        private void MapLicensedFeatures() {
            licensedFeaturesManager.Clear();
            this.DoForSelfAndAllChildren(obj => {
                if (obj.IsLicensedFeature) {
                    licensedFeaturesManager.Add(obj);
                }
            });
        }

        /// <summary>
        /// Adds one object to the licensed-feature index when it is flagged as a licensed feature;
        /// nothing is cleared.
        /// </summary>
        private void AddAbstractObjectToLicensedFeature(AbstractObject obj) {
            if (obj.IsLicensedFeature) {
                licensedFeaturesManager.Add(obj);
            }
        }

        #endregion

        #region AnonymousStructure

        /// <summary>
        /// Unpacks the triplet as name, type and previous value and delegates with this module as
        /// context.
        /// </summary>
        private AnonymousStructureAttribute.Spec GetFieldSpec(Triplet<string, AbstractType, PreviousValue> field) {
            return AnonymousStructureAttribute.GetFieldSpec(this, field.First, field.Second, field.Third);
        }

        /// <summary>
        /// Overload for fields without a previous value: passes null in that position.
        /// </summary>
        private AnonymousStructureAttribute.Spec GetFieldSpec(Pair<string, AbstractType> field) {
            return AnonymousStructureAttribute.GetFieldSpec(this, field.First, field.Second, null);
        }

        #endregion

        #region Record virtual / abstract notifications from dependent entities

        /// <summary>
        /// Runs the top-level-element change handling for the entity with a fresh, empty set for
        /// changed elements. It then forces a view refresh of every diagram node that refers to the
        /// entity, so diagrams redraw its new state.
        /// </summary>
        private void OnEntityVirtualableEditionChange(Entity entity) {
            HashSet<ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement> changedElements = new HashSet<ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement>();

            this.OnTopLevelReferenceableElementChanged(entity, changedElements);
            entity.ReferersOfType<Nodes.DiagramEntity>().Apply(de => de.ForceViewRefresh());
        }

        #endregion

        #region Reference Version

        /// <summary>
        /// True only when the reference reports a jQuery mismatch and JQueryVersion.IsOlder holds
        /// for the reference's version. The &amp;&amp; short-circuit skips the version comparison
        /// when no mismatch is flagged.
        /// </summary>
        private bool JQueryVersionMismatch(Reference r) {
            return r.HaveJQueryVersionMismatch && JQueryVersion.IsOlder(r.JQueryVersion);
        }
        #endregion

        #region Transformation

        /// <summary>
        /// Applies the module transformations in order: remove entity table and view overrides,
        /// remove web-block render JavaScript, then clear the IsSUFree flag.
        /// </summary>
        private void RunModuleTransformations() {
            RemoveEntitiesTableAndViewOverrides();
            RemoveWebBlocksRenderJavascript();
            IsSUFree = false;
        }

        #endregion // Transformation

        #region Last Modification Information
        /// <summary>
        /// This method resets the information that regards the last developer that was logged in and modified an eSpace.
        /// </summary>
        private void ResetModificationInformation() {
            //Reset tracked object
            foreach(var obj in this.GetAllChildrenOfType<IObjectWithChangeTracking>()){
                // Clears who created, modified and merged the object; dates are reset to the
                // default DateTime value, DateTime.MinValue.
                obj.CreatedBy = null;
                obj.LastModifiedBy = null;
                obj.LastModifiedDate = new DateTime();
                obj.LastMergedBy = null;
                obj.LastMergedDate = new DateTime();
            }

            // Refresh the outdated state cache properties of each element
            RefreshAllOutdatedCacheProperties();

            // Verification runs last, after the outdated-state caches are refreshed, so it sees
            // the cleared tracking data.
            this.Verify();
        }
        #endregion // Last Modification Information

        #region Fix Anonymous Structures
        private bool TryFixAnonymousStructures() {
            // Marks the module as modified before invalidating, so the change is registered even
            // though no structure is edited here.
            SetModified();

            //Refresh cache properties
            this.AsAbstractObject().RecursiveInvalidateVerifyCache();
            return false;
        }
        #endregion // Fix Anonymous Structures

        #region Remove opui ScriptDependency

        private void RemoveOpuiScriptDependency(string f) {
            // Removes the OML fragment named f.
            oml.DeleteFragment(f);
        }

        #endregion

        /// <summary>
        /// Refreshes a verify cache only when one is registered for the object's key; objects
        /// without an entry are left untouched.
        /// </summary>
        private void RefreshCachedProperty(AbstractObject obj) {
            if (invalidVerifyCaches.TryGetValue(obj.Key, out var verifyCache)) {
                verifyCache.Refresh(obj);
            }
        }

        private void OnObjectAddedToEspaceForFeatureRecalc(AbstractObject obj) {
            // Recalculates feature usages for a newly added object; when no features manager is
            // set, the null-conditional call does nothing.
            modelFeaturesManager?.RecalculateUsages(obj);
        }

        private void AddSystemStructure(StructureAttribute systemStructAttribute) {
            // Registers a structure among the module's system objects.
            SystemObjects.Add(systemStructAttribute);
        }

        private void AddSystemAnonymousStructure(AnonymousStructureAttribute anonSystemStructAttribute) {
            // Registers an anonymous structure among the module's system objects.
            SystemObjects.Add(anonSystemStructAttribute);
        }

        internal static bool SupportModeIsEnabled() {
            // Asks the internal command service whether support mode is on. When the service is
            // not registered, the null-conditional and ?? fall back to false.
            return ServicesProvider.Instance.GetService<IInternalCommandServices>()?.SupportModeIsEnabled() ?? false;
        }

        #region Collections

        /// <summary>
        /// Untyped accessors: each returns its backing field itself, so changes through the result
        /// change the module.
        /// </summary>
        private ISSCollection Processes_Collection() { return _processes; }
        private ISSCollection WebFlows_Collection() { return _webFlows; }
        private ISSCollection NRWebFlows_Collection() { return _nrWebFlows; }
        private ISSCollection SMSFlows_Collection() { return _smsFlows; }
        private ISSCollection UserActions_Collection() { return _userActions; }
        private ISSCollection ServiceAPIMethods_Collection() { return _serviceAPIMethods; }
        private ISSCollection ClientActionFlows_Collection() { return _clientActionFlows; }
        private ISSCollection SystemActions_Collection() { return _systemActions; }
        private ISSCollection SystemClientActions_Collection() { return _systemClientActions; }
        private ISSCollection WebServices_Collection() { return _webServices; }
        private ISSCollection WebReferences_Collection() { return _webReferences; }
        private ISSCollection Entities_Collection() { return _entities; }
        private ISSCollection Structures_Collection() { return _structures; }
        private ISSCollection ClientVariables_Collection() { return _clientVariables; }
        private ISSCollection SessionVariables_Collection() { return _sessionVariables; }
        private ISSCollection SiteProperties_Collection() { return _siteProperties; }
        private ISSCollection Timers_Collection() { return _timers; }
        private ISSCollection Roles_Collection() { return _roles; }
        private ISSCollection UserExceptions_Collection() { return _userExceptions; }
        private ISSCollection RoleExceptions_Collection() { return _roleExceptions; }
        private ISSCollection Images_Collection() { return _images; }
        private ISSCollection Locales_Collection() { return _locales; }
        private ISSCollection Resources_Collection() { return _resources; }
        private ISSCollection Scripts_Collection() { return _scripts; }
        private ISSCollection References_Collection() { return _references; }
        private ISSCollection AnonymousStructures_Collection() { return _anonymousStructures; }
        private ISSCollection ListTypes_Collection() { return _listTypes; }
        private ISSCollection EntityDiagrams_Collection() { return _entityDiagrams; }
        private ISSCollection UserScriptActions_Collection() { return _userScriptActions; }
        private ISSCollection BuiltinScriptActions_Collection() { return _builtinScriptActions; }
        private ISSCollection MetaEntities_Collection() { return _metaEntities; }
        private ISSCollection Tutorials_Collection() { return _tutorials; }
        private ISSCollection TutorialBlocks_Collection() { return _tutorialBlocks; }
        private ISSCollection ContextualTutorials_Collection() { return _contextualTutorials; }
        private ISSCollection Themes_Collection() { return _themes; }
        private ISSCollection NRThemes_Collection() { return _nrThemes; }
        private ISSCollection TestCases_Collection() { return _testCases; }
        private ISSCollection TestStubs_Collection() { return _testStubs; }
        private ISSCollection CustomClients_Collection() { return _customClients; }
        private ISSCollection CustomServices_Collection() { return _customServices; }
        /// <summary>
        /// The configurations are a single child object, not a collection, hence the AbstractObject
        /// return type.
        /// </summary>
        private AbstractObject EspaceConfigurations_Object() { return _espaceConfigurations; }

        /// <summary>
        /// Child-collection accessors return the same backing fields as the _Collection accessors
        /// above, so both views share one instance per collection.
        /// </summary>
        private ISSCollection Processes_ChildCollection() { return _processes; }
        private ISSCollection WebFlows_ChildCollection() { return _webFlows; }
        private ISSCollection NRWebFlows_ChildCollection() { return _nrWebFlows; }
        private ISSCollection SMSFlows_ChildCollection() { return _smsFlows; }
        private ISSCollection UserActions_ChildCollection() { return _userActions; }
        private ISSCollection ServiceAPIMethods_ChildCollection() { return _serviceAPIMethods; }
        private ISSCollection ClientActionFlows_ChildCollection() { return _clientActionFlows; }
        private ISSCollection SystemActions_ChildCollection() { return _systemActions; }
        private ISSCollection SystemClientActions_ChildCollection() { return _systemClientActions; }
        private ISSCollection WebServices_ChildCollection() { return _webServices; }
        private ISSCollection WebReferences_ChildCollection() { return _webReferences; }
        private ISSCollection Entities_ChildCollection() { return _entities; }
        private ISSCollection Structures_ChildCollection() { return _structures; }
        private ISSCollection ClientVariables_ChildCollection() { return _clientVariables; }
        private ISSCollection SessionVariables_ChildCollection() { return _sessionVariables; }
        private ISSCollection SiteProperties_ChildCollection() { return _siteProperties; }
        private ISSCollection Timers_ChildCollection() { return _timers; }
        private ISSCollection Roles_ChildCollection() { return _roles; }
        private ISSCollection UserExceptions_ChildCollection() { return _userExceptions; }
        private ISSCollection RoleExceptions_ChildCollection() { return _roleExceptions; }
        private ISSCollection Images_ChildCollection() { return _images; }
        private ISSCollection Locales_ChildCollection() { return _locales; }
        private ISSCollection Resources_ChildCollection() { return _resources; }
        private ISSCollection Scripts_ChildCollection() { return _scripts; }
        private ISSCollection References_ChildCollection() { return _references; }
        private ISSCollection AnonymousStructures_ChildCollection() { return _anonymousStructures; }
        private ISSCollection ListTypes_ChildCollection() { return _listTypes; }
        private ISSCollection EntityDiagrams_ChildCollection() { return _entityDiagrams; }
        private ISSCollection UserScriptActions_ChildCollection() { return _userScriptActions; }
        private ISSCollection BuiltinScriptActions_ChildCollection() { return _builtinScriptActions; }
        private ISSCollection MetaEntities_ChildCollection() { return _metaEntities; }
        private ISSCollection Tutorials_ChildCollection() { return _tutorials; }
        private ISSCollection TutorialBlocks_ChildCollection() { return _tutorialBlocks; }
        private ISSCollection ContextualTutorials_ChildCollection() { return _contextualTutorials; }
        private ISSCollection Themes_ChildCollection() { return _themes; }
        private ISSCollection NRThemes_ChildCollection() { return _nrThemes; }
        private ISSCollection TestCases_ChildCollection() { return _testCases; }
        private ISSCollection TestStubs_ChildCollection() { return _testStubs; }
        private ISSCollection CustomClients_ChildCollection() { return _customClients; }
        private ISSCollection CustomServices_ChildCollection() { return _customServices; }
        private AbstractObject EspaceConfigurations_ChildObject() { return _espaceConfigurations; }

        /// <summary>
        /// Typed views over the same backing fields; they give no isolation from later changes.
        /// </summary>
        private IEnumerable<Flows.Process> Processes_All() { return _processes; }
        private IEnumerable<Flows.WebFlow> WebFlows_All() { return _webFlows; }
        private IEnumerable<NRFlows.WebFlow> NRWebFlows_All() { return _nrWebFlows; }
        private IEnumerable<Flows.SMSFlow> SMSFlows_All() { return _smsFlows; }
        private IEnumerable<Flows.UserAction> UserActions_All() { return _userActions; }
        private IEnumerable<Flows.ServiceAPIMethod> ServiceAPIMethods_All() { return _serviceAPIMethods; }
        private IEnumerable<NRFlows.ClientActionFlow> ClientActionFlows_All() { return _clientActionFlows; }
        private IEnumerable<Flows.AbstractSystemServerAction> SystemActions_All() { return _systemActions; }
        private IEnumerable<NRFlows.AbstractSystemClientAction> SystemClientActions_All() { return _systemClientActions; }
        private IEnumerable<WebService> WebServices_All() { return _webServices; }
        private IEnumerable<WebReference> WebReferences_All() { return _webReferences; }
        private IEnumerable<Entity> Entities_All() { return _entities; }
        private IEnumerable<Structure> Structures_All() { return _structures; }
        private IEnumerable<Variables.ClientVariable> ClientVariables_All() { return _clientVariables; }
        private IEnumerable<Variables.SessionVariable> SessionVariables_All() { return _sessionVariables; }
        private IEnumerable<Variables.SiteProperty> SiteProperties_All() { return _siteProperties; }
        private IEnumerable<Timer> Timers_All() { return _timers; }
        private IEnumerable<Role> Roles_All() { return _roles; }
        private IEnumerable<UserException> UserExceptions_All() { return _userExceptions; }
        private IEnumerable<RoleException> RoleExceptions_All() { return _roleExceptions; }
        private IEnumerable<Image> Images_All() { return _images; }
        /// <summary>
        /// The typed _All accessors here stop at locales; the later collections above only have
        /// untyped accessors in this part.
        /// </summary>
        private IEnumerable<Locale> Locales_All() { return _locales; }

        #endregion
    }
}
