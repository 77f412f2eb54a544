/*
 * Keeps the module-level state that governs editing and reacts to module-wide changes. Change
 * tracking, read-only mode and ignoring duplicate scope entries are switched for the span of a
 * delegate, under EnterLockESpace/ExitLockESpace, and restored in a finally block. The same lock
 * guards the getters and the change counter. SkipCreateVersions is switched the same way but
 * without the lock. A rename of the module is carried over to the application-name site property
 * and to the suffixed roles, themes and diagrams. Duplicate and unused anonymous types are
 * removed. The grouped tree view gets its children and collections per folder. A copied system
 * module can be rewritten into a user module.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Oml.Upgrader;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Import;
using ModelFlows = ServiceStudio.Model.Flows;
using ModelVariables = ServiceStudio.Model.Variables;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace
    {
        // Caches of ImportExtensions.NeedsSignature and TopLevelReferenceableDependenciesAreValid;
        // cleared by InvalidateNeedsSignatureCaches.
        internal readonly Dictionary<ITopLevelReferenceableElement, bool> topLevelReferenceableElementsWithValidTopLevelReferenceableElementsDependeciesCache = new Dictionary<ITopLevelReferenceableElement, bool>();
        internal readonly Dictionary<IWebBlock, bool> webBlocksThatNeedSignatureCache = new Dictionary<IWebBlock, bool>();
        internal readonly Dictionary<AbstractReferenceableEntity, bool> entitiesThatNeedSignatureCache = new Dictionary<AbstractReferenceableEntity, bool>();
        internal readonly Dictionary<IObjectReferredInLightweightExpressions, bool> resourcesThatNeedSignatureCache = new Dictionary<IObjectReferredInLightweightExpressions, bool>();
        internal readonly Dictionary<Image, bool> imagesThatNeedSignatureCache = new Dictionary<Image, bool>();

        // Scoped flags of the module, each set for the span of one Do... call and then restored
        // (see DoWithoutTrackingChanges, DisableReadOnlyModeIn, DoIgnoringDuplicateScopeEntries,
        // SkipCreateVersionsIn).
        private bool trackChanges;
        private bool readOnlyMode;
        /// <summary>
        /// Unlike the private flags, this field is internal and has no restoring helper here. Other
        /// code can write it directly, without the lock that the SkipOnBeforeNameChange getter
        /// takes.
        /// </summary>
        internal bool skipOnBeforeNameChange;
        /// <summary>
        /// Change counter. In the code shown it only moves up, one at a time, through
        /// IncreaseChangeTracker, and it is read through the locked ChangeTracker getter.
        /// </summary>
        private long changeTracker;
        /// <summary>
        /// The setter is private, so the value changes only through
        /// DoIgnoringDuplicateScopeEntries, which restores the previous value afterwards.
        /// </summary>
        internal bool IsIgnoringDuplicateScopeEntries { get; private set; }
        /// <summary>
        /// The setter is private. SkipCreateVersionsIn sets it for the span of an action and then
        /// restores it, without taking the module lock.
        /// </summary>
        internal bool SkipCreateVersions { get; private set; }

        /// <summary>
        /// Lazy loading is treated as disabled whenever the underlying model reports that it needs
        /// a full verify.
        /// </summary>
        internal bool LazyLoadDisabled => oml.NeedsFullVerify;

        /// <summary>
        /// Passes straight through to the model header. InnerClone sets it to an empty string on
        /// every clone.
        /// </summary>
        public string LastChangedBy
        {
            get { return oml.Header.LastChangedBy; }
            set { oml.Header.LastChangedBy = value; }
        }
        
        /// <summary>
        /// Runs the base handling first. Everything else runs only for SetReason.Normal, so renames
        /// made for any other reason leave site properties, special elements, CSS caches and
        /// consumers untouched.
        /// </summary>
        protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            base.OnBeforeNameChange(oldName, newName, reason);
            if (reason == SetReason.Normal)
            {
              
                // SingleOrDefault throws if more than one site property has the application-name
                // name, and yields null if none has it; in that case the default-value sync is
                // skipped.
                ModelVariables.SiteProperty siteProperty = SiteProperties.SingleOrDefault(site => site.Name == ModelConstants.SITE_PROPERTY_APPLICATION_NAME);
                if (siteProperty != null)
                {
                    string defaultValueString = siteProperty.DefaultValue?.GetText();
                    // If the module had no name and the property has no default, the default
                    // becomes the quoted ToLabel of the new name. A non-empty default is kept as
                    // is.
                    if (StringUtils.IsEmpty(oldName))
                    {
                        if (StringUtils.IsEmpty(defaultValueString))
                        {
                            siteProperty.SetDefaultValue("\"" + StringUtils.ToLabel(newName) + "\"");
                        }
                    }
                    else
                    {
                        // The default follows the rename only while it still equals exactly the
                        // quoted ToLabel of the old name. Any other text, such as a user-edited
                        // value, is left alone.
                        if (defaultValueString == ("\"" + StringUtils.ToLabel(oldName) + "\""))
                        {
                            siteProperty.SetDefaultValue("\"" + StringUtils.ToLabel(newName) + "\"");
                        }
                    }
                }
                //The special elements (User role, DataModel and Diagram)need to have a special treatment
                //When copy/paste the old name can be the same as their new names.
                RenameInCollection<Role>(Roles, oldName, newName, ModelConstants.USERROLE_SUFFIX);
                // Themes are renamed in two passes. One catches a theme named exactly like the
                // module, the other a theme named with the module name plus the theme suffix.
                RenameInCollection<Theme>(Themes, oldName, newName, "");
                RenameInCollection<Theme>(Themes, oldName, newName, ModelConstants.THEME_SUFFIX);
                RenameInCollection<ModelFlows.EntityDiagram>(EntityDiagrams, oldName, newName, ModelConstants.DATAMODEL_SUFFIX);
                RenameInCollection<ModelFlows.EntityDiagram>(EntityDiagrams, oldName, newName, ModelConstants.DIAGRAM_SUFFIX);

                //Invalidate all CSS dictionary caches
                InvalidateCssObjectsDictionaryCache();

                // After the CSS dictionary caches are dropped, every stylesheet in the module is
                // asked to refresh its view.
                this.GetAllChildrenOfType<WebStyleSheet>().Apply(styleSheet => styleSheet.ForceViewRefresh());

                // Each consumed client and exposed service is told the old and new module names
                // before the name changes.
                CustomClients.Apply(obj => obj.OnBeforeEspaceNamePropertyChange(oldName, newName));
                CustomServices.Apply(obj => obj.OnBeforeEspaceNamePropertyChange(oldName, newName));
            }
        }

        /// <summary>
        /// Looks for the single element named oldName + suffix and renames it to newName + suffix.
        /// For example, with suffix "X", old "A" and new "B", an element "AX" becomes "BX". If no
        /// element matches, nothing happens; if two match, SingleOrDefault throws.
        /// </summary>
        private static void RenameInCollection<T>(IEnumerable<T> elements, string oldName, string newName, string suffix = "") where T : AbstractObject, IObjectWithWritableName
        {
            elements.SingleOrDefault(ed => ed.Name == oldName + suffix)?.SetName(newName + suffix);
        }

        /// <summary>
        /// True when at least one descendant with a licensed cache has a non-null Cache greater
        /// than zero. A null or zero Cache counts as not using it.
        /// </summary>
        private bool CalculateUsesLicensedCache()
        {
            return this.GetAllChildrenOfType<IObjectWithLicensedCache>().Any(obj=> obj.Cache != null && obj.Cache > 0);
        }
        
        /// <summary>
        /// Holds the module lock for the whole action and saves the previous flag, restoring it
        /// even if the action throws. A nested call therefore hands the outer value back when it
        /// ends.
        /// </summary>
        [DebuggerNonUserCode]
        internal void DoIgnoringDuplicateScopeEntries(Action action)
        {
            EnterLockESpace();
            try
            {
                bool oldIgnoringDuplicateScopeEntries = IsIgnoringDuplicateScopeEntries;
                IsIgnoringDuplicateScopeEntries = true;
                try
                {
                    action();
                }
                finally
                {
                    IsIgnoringDuplicateScopeEntries = oldIgnoringDuplicateScopeEntries;
                }
            }
            finally
            {
                ExitLockESpace();
            }
        }


        /// <summary>
        /// Read under the module lock. In the code shown, the value changes only inside
        /// DoWithoutTrackingChanges.
        /// </summary>
        [DebuggerNonUserCode]
        internal bool TrackChanges
        {
            get
            {
                EnterLockESpace();
                try
                {
                    return trackChanges;
                }
                finally
                {
                    ExitLockESpace();
                }
            }
        }

        /// <summary>
        /// Wraps the action in a Func that returns false, so both overloads share the single
        /// generic implementation.
        /// </summary>
        [DebuggerNonUserCode]
        [DoNotObfuscate]
        public void DoWithoutTrackingChanges(Action action)
        {
            DoWithoutTrackingChanges(() =>
            {
                action();
                return false;
            });
        }

        /// <summary>
        /// Marks the module modified and recursively invalidates its verify caches with tracking
        /// off, so this step after a conversion is not itself recorded as a tracked change.
        /// </summary>
        [DebuggerNonUserCode]
        [DoNotObfuscate]
        public void OnAfterConvert()
        {
            DoWithoutTrackingChanges(() =>
            {
                SetModified();
                this.AsAbstractObject().RecursiveInvalidateVerifyCache();
                return false;
            });
        }

        /// <summary>
        /// Turns tracking off, runs the action and returns its result, then puts back the previous
        /// value. The lock is held throughout, so nested calls restore the outer setting in order.
        /// An exception from the action still propagates after the restore.
        /// </summary>
        [DebuggerNonUserCode]
        internal RetType DoWithoutTrackingChanges<RetType>(Func<RetType> action)
        {
            EnterLockESpace();
            try
            {
                var oldTrackChanges = trackChanges;
                trackChanges = false;
                try
                {
                    return action();
                }
                finally
                {
                    trackChanges = oldTrackChanges;
                }
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// Read under the module lock. In the code shown, the value changes only inside
        /// DisableReadOnlyModeIn.
        /// </summary>
        [DebuggerNonUserCode]
        public bool ReadOnlyMode
        {
            get
            {
                EnterLockESpace();
                try
                {
                    return readOnlyMode;
                }
                finally
                {
                    ExitLockESpace();
                }
            }
        }

        /// <summary>
        /// Clears read-only mode for the span of the action while holding the module lock, and
        /// restores the earlier value in a finally block, so nesting and exceptions keep the outer
        /// state.
        /// </summary>
        [DebuggerNonUserCode]
        [DoNotObfuscate]
        public void DisableReadOnlyModeIn(Action action)
        {
            EnterLockESpace();
            try
            {
                bool oldIsReadOnlyMode = readOnlyMode;
                readOnlyMode = false;
                try
                {
                    action();
                }
                finally
                {
                    readOnlyMode = oldIsReadOnlyMode;
                }
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// The 64-bit counter is read under the same lock that IncreaseChangeTracker uses, so a
        /// read never interleaves with an increment.
        /// </summary>
        [DebuggerNonUserCode]
        public long ChangeTracker
        {
            get
            {
                EnterLockESpace();
                try
                {
                    return changeTracker;
                }
                finally
                {
                    ExitLockESpace();
                }
            }
        }

        [DebuggerNonUserCode]
        internal void IncreaseChangeTracker()
        {
            EnterLockESpace();
            try
            {
                changeTracker++;
            }
            finally
            {
                ExitLockESpace();
            }
        }

        /// <summary>
        /// Reads the internal field under the module lock. Writers of the field do not go through
        /// this property.
        /// </summary>
        [DebuggerNonUserCode]
        public bool SkipOnBeforeNameChange
        {
            get
            {
                EnterLockESpace();
                try
                {
                    return skipOnBeforeNameChange;
                }
                finally
                {
                    ExitLockESpace();
                }
            }
        }

        /// <summary>
        /// Null when the model or its header is not there.
        /// </summary>
        public Version LastUpgradeVersion
        {
            get { return oml?.Header?.LastUpgradeVersion; }
        }

        public BridaNia.MetaModel.Enumerations.PlatformServerVersion PlatformVersion
        {
            // Falls back to the enumeration's default value when the model or its header is
            // missing.
            get { return oml?.Header?.PlatformVersion ?? default(BridaNia.MetaModel.Enumerations.PlatformServerVersion); }
        }

        /// <summary>
        /// Removes the duplicated types with the types from other modules.
        /// </summary>
        private void RemoveDuplicateTypes(IEnumerable<IAnonymousType> types, bool duringCloneOrImport)
        {
            // Maps each type's UniqueId to the list of types that carry it.
            Dictionary<Guid, List<IAnonymousType>> equalTypes = new Dictionary<Guid, List<IAnonymousType>>();

            // Zombie types and types with the undefined id are left out. ToArray takes a snapshot
            // of the sequence before any type is replaced below.
            foreach (IAnonymousType type in types.Where(t => !((IImportTarget)t).Object.IsZombie && t.UniqueId != AbstractType.UndefinedUniqueId).ToArray())
            {
                equalTypes.GetOrAdd(type.UniqueId, () => new List<IAnonymousType>()).Add(type);
            }

            // We are grouping the duplicated types in the same list. That list is sorted by FromSystemStructure so we prefer to reference the system types.
            foreach (var similarTypes in equalTypes.Values)
            {
                // A UniqueId held by only one type has nothing to merge.
                if (similarTypes.Count <= 1)
                {
                    continue;
                }

                // The first type in the sort order is kept, and every other type in the group is
                // replaced by it. For example, take A (not system, 5 referers), B (system, 0) and
                // C (not system, 2). The order is B, A, C, so A and C are replaced by B.
                IAnonymousType referenceType = null;
                // We prefer to use system types.
                foreach (var similarType in similarTypes.OrderByDescending(x => x.AsAbstractObject.FromSystemStructure).ThenByDescending(v =>v.AsAbstractObject.Referers.Count()))
                {
                    if (referenceType == null)
                    {
                        referenceType = similarType;
                        continue;
                    }

                    // If the similar type is not used anymore in Service Studio and it's not a System structure it will be deleted and treated as a Basic Dependency
                    // in Lifetime controller. Without this, some modules might fail to compile due to missing Anonymous Structures.
                    similarType.ReplaceBySimilarType(referenceType, duringCloneOrImport);
                }
            }
        }

        /// <summary>
        /// First invalidates the undefined unique ids of all types, then deletes unreferenced list
        /// and structure types and sanitizes what is left. With duringCloneOrImport true, the
        /// deletion runs inside ExecuteDuringLoadOrImport.
        /// </summary>
        public void RemoveInvalidAnonymousTypes(bool duringCloneOrImport = false)
        {
            InvalidateAllTypesUndefinedUniqueIds();

            // When cloning or importing, dependencies are typically broken so we cannot delete dependants before deleting dependencies.
            void deleteDependentAnonTypes()
            {
                // This only works for lists and structures, because they can depend on other generic types.
                // Other types are considered terminal because they cannot depend on generic types 
                IAnonymousType typeToDelete = null;
                // Each pass rescans from the start, because deleting one type can make another
                // deletable. The loop ends when nothing is deletable, or when a delete does not
                // leave the type a zombie, so the same type is never retried forever.
                do
                {
                    // prefer deleting lists before structures
                    typeToDelete = ListTypes.FirstOrDefault(listType => !listType.IsZombie && listType.CanBeDeleted);
                    if (typeToDelete == null)
                    {
                        typeToDelete = AnonymousStructures.FirstOrDefault(anonStruct => !anonStruct.IsZombie && anonStruct.CanBeDeleted);
                    }

                    typeToDelete?.Object.Delete();
                } while (typeToDelete != null && typeToDelete.Object.IsZombie);
            }

            if (duringCloneOrImport)
            {
                ExecuteDuringLoadOrImport(deleteDependentAnonTypes);
            }
            else
            {
                deleteDependentAnonTypes();
            }
            // Outside clone or import, the same deletion pass runs once more, directly.
            if (!duringCloneOrImport)
            {
                // Delete unused Anonymous Structures and List of structures without using them.
                IAnonymousType typeThatCouldBeDeleted = null;
                do
                {
                    // prefer deleting lists before structures
                    typeThatCouldBeDeleted = ListTypes.FirstOrDefault(listType => !listType.IsZombie && listType.CanBeDeleted);
                    if (typeThatCouldBeDeleted == null)
                    {
                        typeThatCouldBeDeleted = AnonymousStructures.FirstOrDefault(anonStruct => !anonStruct.IsZombie && anonStruct.CanBeDeleted);
                    }

                    typeThatCouldBeDeleted?.Object.Delete();
                } while (typeThatCouldBeDeleted != null && typeThatCouldBeDeleted.Object.IsZombie);
            }
            // Sanitize Anonymous structures.
            AnonymousStructures.Apply(s=>s.Attributes.Apply(a=>a.Sanitize()));
            ListTypes.Apply(l=> l.Sanitize());
        }


        /// <summary>
        /// Appends any module folders whose tree-folder display name equals folderName to the
        /// grouped children.
        /// </summary>
        public override IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, Presenter.MergeContext context)
        {
            IEnumerable<ModelFolder> correspondingFolder = Folders.Where(f => f.ESpaceTreeFolder.DisplayName() == folderName);
            return InnerCustomViewChildren(groupByOwner, folderName, context).Concat(correspondingFolder);
        }
        private IEnumerable<AbstractObject> InnerCustomViewChildren(bool groupByOwner, string folderName, Presenter.MergeContext context)
        {
            // When grouping by owner, the action, flow, process, role, image, theme, script and
            // resource folders show the references. The entities folder shows nothing, and the two
            // entity categories and the structures folder each get their own mix.
            if (groupByOwner)
            {
                // Move this item to the root
                if (folderName.IsOneOf(
                    ModelConstants.CLIENT_ACTIONS_FOLDER_NAME,
                    ModelConstants.SERVER_ACTIONS_FOLDER_NAME,
                    ModelConstants.SERVICE_ACTIONS_FOLDER_NAME,
                    ModelConstants.UIFLOWS_FOLDER_NAME,
                    ModelConstants.PROCESSES_FOLDER_NAME,
                    ModelConstants.ROLES_FOLDER_NAME,
                    ModelConstants.IMAGES_FOLDER_NAME,
                    ModelConstants.THEMES_FOLDER_NAME,
                    ModelConstants.SCRIPTS_FOLDER_NAME,
                    ModelConstants.RESOURCES_FOLDER_NAME))
                {
                    // Referenced elements
                    return References.AsAbstractObjectEnumerable;
                }

                if (folderName == ModelConstants.ENTITIES_FOLDER_NAME)
                {
                    return Enumerable.Empty<AbstractObject>();
                }

                if (folderName.IsOneOf(ModelConstants.DATABASE_CATEGORY_NAME, ModelConstants.CLIENT_ENTITIES_CATEGORY_NAME))
                {
                    // Database Category shows server entities and Client Entities Category shows
                    // client entities, in each case only those with no folder.
                    bool isForClientEntities = folderName == ModelConstants.CLIENT_ENTITIES_CATEGORY_NAME;
                    // Used references & Service Processes & Client Modules
                    return Entities.Where(e => e.IsClientEntity == isForClientEntities && e.Folder == null).Cast<AbstractObject>().Concat<AbstractObject>(References.AsAbstractObjectEnumerable)
                        .Concat<AbstractObject>(Processes.AsAbstractObjectEnumerable)
                        .Concat<AbstractObject>(CustomClients.AsAbstractObjectEnumerable);
                }

                if (folderName == ModelConstants.STRUCTURES_FOLDER_NAME)
                {
                    // Used references & Web services & Consumed services & System actions & Service actions
                    return References.AsAbstractObjectEnumerable.Concat(WebReferences.AsAbstractObjectEnumerable).Concat(CustomClients.AsAbstractObjectEnumerable).Concat(CustomServices.AsAbstractObjectEnumerable).Concat(SystemActions.AsAbstractObjectEnumerable).Concat(SystemClientActions.AsAbstractObjectEnumerable);
                }
            }
            else
            {
                // Without grouping, only the two entity categories have children: the folderless
                // entities of the matching kind.
                if (folderName.IsOneOf(ModelConstants.DATABASE_CATEGORY_NAME, ModelConstants.CLIENT_ENTITIES_CATEGORY_NAME))
                {
                    bool isForClientEntities = folderName == ModelConstants.CLIENT_ENTITIES_CATEGORY_NAME;
                    // no folder & Database Category or no folder && Client Entities Category
                    return Entities.Where(e => e.Folder == null && e.IsClientEntity == isForClientEntities).Cast<AbstractObject>();
                }
            }

            // Else return an empty array
            return Enumerable.Empty<AbstractObject>();
        }

        /// <summary>
        /// An iterator that yields nothing unless groupByOwner is set and folderName is one of the
        /// listed folders. The structures folder yields four collections and the flows folder two;
        /// the other listed folders yield one each.
        /// </summary>
        public override IEnumerable<CollectionMetadata> CustomViewCollections(bool groupByOwner, string folderName)
        {
            if (groupByOwner)
            {
                switch (folderName)
                {
                    case ModelConstants.SERVER_ACTIONS_FOLDER_NAME:
                        yield return Reference.ReferenceActionsCollectionMetadata;
                        break;
                    case ModelConstants.CLIENT_ACTIONS_FOLDER_NAME:
                        yield return Reference.ReferenceClientActionsCollectionMetadata;
                        break;
                    case ModelConstants.UIFLOWS_FOLDER_NAME:
                        yield return Reference.ReferenceWebFlowsCollectionMetadata;
                        yield return Reference.ReferenceNRWebFlowsCollectionMetadata;
                        break;
                    case ModelConstants.ENTITIES_FOLDER_NAME:
                        yield return CustomClient.CustomEntitiesCollectionMetadata;
                        break;
                    case ModelConstants.STRUCTURES_FOLDER_NAME:
                        yield return Reference.ReferenceStructuresCollectionMetadata;
                        yield return WebReference.WebReferenceStructuresCollectionMetadata;
                        yield return CustomClient.CustomStructuresCollectionMetadata;
                        yield return ModelFlows.AbstractSystemAction.StructuresCollectionMetadata;
                        break;
                    case ModelConstants.PROCESSES_FOLDER_NAME:
                        yield return Reference.ReferenceProcessesCollectionMetadata;
                        break;
                    case ModelConstants.ROLES_FOLDER_NAME:
                        yield return Reference.ReferenceRolesCollectionMetadata;
                        break;
                    case ModelConstants.IMAGES_FOLDER_NAME:
                        yield return Reference.ReferenceImagesCollectionMetadata;
                        break;
                    case ModelConstants.THEMES_FOLDER_NAME:
                        yield return Reference.ReferenceThemesCollectionMetadata;
                        break;
                    case ModelConstants.SCRIPTS_FOLDER_NAME:
                        yield return Reference.ReferenceScriptsCollectionMetadata;
                        break;
                    case ModelConstants.RESOURCES_FOLDER_NAME:
                        yield return Reference.ReferenceResourcesCollectionMetadata;
                        break;
                }
            }
        }

        /// <summary>
        /// True as soon as the module has at least one test case.
        /// </summary>
        public bool AllowTests => !TestCases.IsEmpty();

        /// <summary>
        /// Same save-set-restore pattern as the other scoped flags, but without taking the module
        /// lock.
        /// </summary>
        public void SkipCreateVersionsIn(Action action)
        {
            bool restoreSkipCreateVersionsWhenKnown = SkipCreateVersions;
            SkipCreateVersions = true;
            try
            {
                action();
            }
            finally
            {
                SkipCreateVersions = restoreSkipCreateVersionsWhenKnown;
            }
        }

        private void InvalidateNeedsSignatureCaches()
        {
            // Records, through Operations.CreateInvalidateCacheAlways, an operation whose callback
            // runs this same method on the module again, then empties all five signature caches.
            Operations.CreateInvalidateCacheAlways<ESpace>(this, Operations.CacheType.NeedsSignature, eSpace => eSpace.InvalidateNeedsSignatureCaches());
            topLevelReferenceableElementsWithValidTopLevelReferenceableElementsDependeciesCache.Clear();
            webBlocksThatNeedSignatureCache.Clear();
            entitiesThatNeedSignatureCache.Clear();
            imagesThatNeedSignatureCache.Clear();
            resourcesThatNeedSignatureCache.Clear();
        }

        /// <summary>
        /// Rewrites a module copied from a system module into a user module. It swaps the internal
        /// jQuery version, rewrites embedded JavaScript, and for two known system modules drops
        /// extension references and adds informative messages.
        /// </summary>
        public void TransformSystemESpaceIntoUserESpace(ObjectKey originalEspaceKey)
        {
            // The internal jQuery version is replaced with the version that ModelConstants defines
            // for it. Any other version is kept.
            if (JQueryVersion == BridaNia.RuntimeCommon.JQueryVersion.BridaNiaInternal)
            {
                JQueryVersion = ModelConstants.BridaNiaInternalJQueryVersion;
            }

            //replace all system js variables with the client userName variables
            foreach (var objectThatMayContainJavascript in
                this.GetAllChildrenOfType<IObjectThatMayContainJavaScript>().Where(c => !c.AsAbstractObject.IsOrIsInside<Reference>()))
            {
                ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor property = objectThatMayContainJavascript.PropertyThatMayContainJavaScript;
                object propertyValue = property.GetValue(objectThatMayContainJavascript);
                if (propertyValue != null)
                {
                    String stringJS = property.GetStringRepresentationWithoutExtraInfo(objectThatMayContainJavascript, propertyValue);
                    // The value is written back only when its string form is non-empty. Null
                    // values and empty strings are left untouched.
                    if (!String.IsNullOrEmpty(stringJS))
                    {
                        // The regex pairs run in order, each Second replacing matches of First, so
                        // a later pattern sees the output of the earlier ones.
                        foreach (var regexPatternSystemUserJS in ModelFrameworkConstants.TransformSystemJavaScriptIntoUserJavaScript)
                        {
                            stringJS = regexPatternSystemUserJS.First.Replace(stringJS, regexPatternSystemUserJS.Second);
                        }
                        property.SetValue(objectThatMayContainJavascript, stringJS);
                    }
                }
            }

            // SingleOrDefault throws if two references share this key.
            var omlProcessorReference = References.SingleOrDefault(r => r.ReferenceKey == Constants.OMLProcessorExtensionKey);
            // Both the LDAP auth provider and the Users module lose the OML processor extension
            // reference. Only Users also loses the users security extension reference below.
            if (originalEspaceKey == Constants.LDAPAuthProviderESpaceKey || originalEspaceKey == Constants.UsersESpaceKey)
            {
                // Remove the dependency on the OMLProcessorExtension
                if (omlProcessorReference != null)
                {
                    omlProcessorReference.Delete();
                }
            }

            var usersSecurityExtension = References.SingleOrDefault(r => r.ReferenceKey == Constants.UsersSecurityExtensionKey);
            if (originalEspaceKey == Constants.UsersESpaceKey && usersSecurityExtension != null)
            {
                //Remove  UsersSecurityExtension dependency
                usersSecurityExtension.Delete();
            }

            if (originalEspaceKey == Constants.LDAPAuthProviderESpaceKey)
            {
                this.AddInformativeMessagesLDAPAuthProviderClone();
            }

            if (originalEspaceKey == Constants.UsersESpaceKey)
            {
                this.AddInformativeMessagesUsersClone();
            }
        }
        /// <summary>
        /// Always false, so the module's position among its siblings is not user-orderable.
        /// </summary>
        public override bool IsOrderable
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Builds a transitive-closure serializer over the query's object and returns its
        /// ObjectsToSave set.
        /// </summary>
        private static HashSet<AbstractObject> GetObjectsToSave(IQueryInstanceProvider query)
        {
            var targetResolver = new QueryTransitiveClosureSerializer(query.AsAbstractObject);
            return targetResolver.ObjectsToSave;
        }
    }
}
