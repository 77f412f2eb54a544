using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
                          PluginAPI.Model.IEspace, PluginAPI.Commands.ICustomCommandTarget, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName,
                          IReferer, IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable,
                          ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, PluginAPI.DragDrop.IDraggableType,
                          ICompoundDataTypeProvider, ITopLevelReferenceableElementParent, IObjectWithDescription,
                          IObjectWithInvisibleWebStyleSheet, IObjectWithCustomizableIcon,
                          IObjectWithTopLevelJsController, IObjectWithJsController,
                          IObjectWithJsModule, IObjectWithTopLevelJsModel, IObjectWithJsModel,
                          IObjectWithServerSideController, IObjectWithScriptDependencies,
                          IObjectWithClientEntities, IObjectWithClientVariables,
                          IObjectWithWritableName, IObjectWithEntities
    {
        #region RoleExceptions

        private RoleExceptionsCollection _roleExceptions;
        /// <summary>
        /// While an import runs, a new ESpace starts with role exceptions marked as not loaded.
        /// Outside an import the flag starts true. Only a non-null set or an add turns it on later,
        /// and nothing here turns it off.
        /// </summary>
        private bool _roleExceptionsIsLoaded = !ESpaceLastSerializedImporter.IsImporting;

        public RoleExceptionsCollection RoleExceptions
            {
            get
                {
                // The getter creates the collection on first read and stores it in the field
                // directly, bypassing the setter. So reading alone never marks the collection as
                // loaded.
                _roleExceptions = Collections.Initialize(_roleExceptions, this, RoleExceptionsCollectionMetadata, null);
                return _roleExceptions;
                }
            set
                {
                // Assigning null clears the collection but leaves the loaded flag and any previous
                // parent untouched.
                if (value != null)
                    {
                    // A collection assigned from outside is reparented to this ESpace before it is
                    // stored, so its children resolve to this module.
                    value.Parent = this;
                    _roleExceptionsIsLoaded = true;
                    }

                // The field is always overwritten, even with null. The next read then recreates an
                // empty collection through the getter.
                _roleExceptions = value;
                }
            }

        /// <summary>
        /// This runs when a role exception is attached to this module. The collection is made to
        /// exist before the child is added.
        /// </summary>
        private void AddRoleExceptionHandler(RoleException child)
            {
            // Writing through the setter rather than the field reparents the collection and, when
            // it is non-null, marks it as loaded.
            RoleExceptions = Collections.Initialize(RoleExceptions, this, RoleExceptionsCollectionMetadata, null);

            // With the feature on, adding a child always marks the collection as loaded. A
            // partially imported collection is then treated as loaded from this point.
            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _roleExceptionsIsLoaded = true;
            // The result of Add goes through DebugExtensions.AndCheckResult, so an add that
            // reports failure, such as a duplicate, is flagged by that check instead of being
            // silently ignored.
            DebugExtensions.AndCheckResult(RoleExceptions.Add(child));
            }

        /// <summary>
        /// Removing reads the property, so on a module with no collection yet this creates an empty
        /// one before the removal is tried. The loaded flag is not changed.
        /// </summary>
        private void RemoveRoleExceptionHandler(RoleException child)
            {
            // A remove that reports failure, such as a child not in the collection, is flagged by
            // the same check.
            DebugExtensions.AndCheckResult(RoleExceptions.Remove(child));
            }

        #endregion

        #region EntityDiagrams

        private EntityDiagramsCollection _entityDiagrams;
        /// <summary>
        /// Entity diagrams follow the same rule as role exceptions: the collection is not loaded
        /// while importing, and a non-null set or an add marks it loaded.
        /// </summary>
        private bool _entityDiagramsIsLoaded = !ESpaceLastSerializedImporter.IsImporting;

        public EntityDiagramsCollection EntityDiagrams
            {
            get
                {
                _entityDiagrams = Collections.Initialize(_entityDiagrams, this, EntityDiagramsCollectionMetadata, null);
                return _entityDiagrams;
                }
            set
                {
                if (value != null)
                    {
                    value.Parent = this;
                    _entityDiagramsIsLoaded = true;
                    }

                _entityDiagrams = value;
                }
            }

        private void AddEntityDiagramHandler(Flows.EntityDiagram child)
            {
            // Writing through the setter reparents the collection and, when it is non-null, marks
            // it as loaded, as for role exceptions.
            EntityDiagrams = Collections.Initialize(EntityDiagrams, this, EntityDiagramsCollectionMetadata, null);

            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _entityDiagramsIsLoaded = true;
            DebugExtensions.AndCheckResult(EntityDiagrams.Add(child));
            }

        private void RemoveEntityDiagramHandler(Flows.EntityDiagram child)
            {
            DebugExtensions.AndCheckResult(EntityDiagrams.Remove(child));
            }

        #endregion

        #region UserScriptActions

        private UserScriptActionsCollection _userScriptActions;
        /// <summary>
        /// User script actions have the same import-dependent starting state.
        /// </summary>
        private bool _userScriptActionsIsLoaded = !ESpaceLastSerializedImporter.IsImporting;

        public UserScriptActionsCollection UserScriptActions
            {
            get
                {
                _userScriptActions = Collections.Initialize(_userScriptActions, this, UserScriptActionsCollectionMetadata, null);
                return _userScriptActions;
                }
            set
                {
                if (value != null)
                    {
                    value.Parent = this;
                    _userScriptActionsIsLoaded = true;
                    }

                _userScriptActions = value;
                }
            }

        private void AddUserScriptActionHandler(ScriptFlows.UserScriptAction child)
            {
            // Writing through the setter reparents the collection and, when it is non-null, marks
            // it as loaded.
            UserScriptActions = Collections.Initialize(UserScriptActions, this, UserScriptActionsCollectionMetadata, null);

            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _userScriptActionsIsLoaded = true;
            DebugExtensions.AndCheckResult(UserScriptActions.Add(child));
            }

        private void RemoveUserScriptActionHandler(ScriptFlows.UserScriptAction child)
            {
            DebugExtensions.AndCheckResult(UserScriptActions.Remove(child));
            }

        #endregion

        #region BuiltinScriptActions

        private BuiltinScriptActionsCollection _builtinScriptActions;
        /// <summary>
        /// Builtin script actions have the same import-dependent starting state.
        /// </summary>
        private bool _builtinScriptActionsIsLoaded = !ESpaceLastSerializedImporter.IsImporting;

        public BuiltinScriptActionsCollection BuiltinScriptActions
            {
            get
                {
                _builtinScriptActions = Collections.Initialize(_builtinScriptActions, this, BuiltinScriptActionsCollectionMetadata, null);
                return _builtinScriptActions;
                }
            set
                {
                if (value != null)
                    {
                    value.Parent = this;
                    _builtinScriptActionsIsLoaded = true;
                    }

                _builtinScriptActions = value;
                }
            }

        private void AddBuiltinScriptActionHandler(BuiltinScriptAction child)
            {
            // Writing through the setter reparents the collection and, when it is non-null, marks
            // it as loaded.
            BuiltinScriptActions = Collections.Initialize(BuiltinScriptActions, this, BuiltinScriptActionsCollectionMetadata, null);

            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _builtinScriptActionsIsLoaded = true;
            DebugExtensions.AndCheckResult(BuiltinScriptActions.Add(child));
            }

        private void RemoveBuiltinScriptActionHandler(BuiltinScriptAction child)
            {
            DebugExtensions.AndCheckResult(BuiltinScriptActions.Remove(child));
            }

        #endregion

        #region MetaEntities

        private MetaEntitiesCollection _metaEntities;
        /// <summary>
        /// Meta entities have the same import-dependent starting state.
        /// </summary>
        private bool _metaEntitiesIsLoaded = !ESpaceLastSerializedImporter.IsImporting;

        public MetaEntitiesCollection MetaEntities
            {
            get
                {
                _metaEntities = Collections.Initialize(_metaEntities, this, MetaEntitiesCollectionMetadata, null);
                return _metaEntities;
                }
            set
                {
                if (value != null)
                    {
                    value.Parent = this;
                    _metaEntitiesIsLoaded = true;
                    }

                _metaEntities = value;
                }
            }

        private void AddMetaEntityHandler(MetaEntity child)
            {
            // Writing through the setter reparents the collection and, when it is non-null, marks
            // it as loaded.
            MetaEntities = Collections.Initialize(MetaEntities, this, MetaEntitiesCollectionMetadata, null);

            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _metaEntitiesIsLoaded = true;
            DebugExtensions.AndCheckResult(MetaEntities.Add(child));
            }

        private void RemoveMetaEntityHandler(MetaEntity child)
            {
            DebugExtensions.AndCheckResult(MetaEntities.Remove(child));
            }

        #endregion

        #region TutorialBlocks

        private TutorialBlocksCollection _tutorialBlocks;
        /// <summary>
        /// Tutorial blocks have the same import-dependent starting state.
        /// </summary>
        private bool _tutorialBlocksIsLoaded = !ESpaceLastSerializedImporter.IsImporting;

        public TutorialBlocksCollection TutorialBlocks
            {
            get
                {
                _tutorialBlocks = Collections.Initialize(_tutorialBlocks, this, TutorialBlocksCollectionMetadata, null);
                return _tutorialBlocks;
                }
            set
                {
                if (value != null)
                    {
                    value.Parent = this;
                    _tutorialBlocksIsLoaded = true;
                    }

                _tutorialBlocks = value;
                }
            }

        private void AddTutorialBlockHandler(ScriptFlows.TutorialBlock child)
            {
            // Writing through the setter reparents the collection and, when it is non-null, marks
            // it as loaded.
            TutorialBlocks = Collections.Initialize(TutorialBlocks, this, TutorialBlocksCollectionMetadata, null);

            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _tutorialBlocksIsLoaded = true;
            DebugExtensions.AndCheckResult(TutorialBlocks.Add(child));
            }

        private void RemoveTutorialBlockHandler(ScriptFlows.TutorialBlock child)
            {
            DebugExtensions.AndCheckResult(TutorialBlocks.Remove(child));
            }

        #endregion
    }
}
