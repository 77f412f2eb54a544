/*
 * Keeps six child collections of ESpace in step when children are added or removed: role
 * exceptions, entity diagrams, user and builtin script actions, meta entities and tutorial blocks.
 * Each add handler first makes its collection exist through Collections.Initialize. It then marks
 * that collection's loaded flag, but only while the SetModelFieldIsLoadedOnAdd feature value is
 * on, and finally adds the child. Each remove handler only removes. Both kinds pass the boolean
 * that Add or Remove returns to AndCheckResult.
 */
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
        /// <summary>
        /// Starts false, as the loaded flags of the other collections do (ESpace.ChildCollectionProperties); the load or a
        /// non-null set or an add turns it on later, and nothing here turns it off. (Its first-commit
        /// initializer read an importer state declared nowhere; it stands in ESpace.OmlLoaderAfterLoad.cs.)
        /// </summary>
        private bool _roleExceptionsIsLoaded;

        /// <summary>
        /// The steps run in a fixed order (initialize, flag, add), so Add is always called on the
        /// collection that Initialize handed back, never on the value from before it.
        /// </summary>
        private void AddRoleExceptionHandler(RoleException child)
            {
            // The current value is passed in with this ESpace as owner and the role exceptions
            // metadata, and whatever Initialize returns is stored back into the property, which
            // the Add below then reads.
            RoleExceptions = Collections.Initialize(RoleExceptions, this, RoleExceptionsCollectionMetadata, null);

            // With the feature value off, an add leaves the flag exactly as it was.
            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _roleExceptionsIsLoaded = true;
            // The bool returned by Add is handed to AndCheckResult rather than dropped.
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(RoleExceptions.Add(child));
            }

        /// <summary>
        /// Unlike the add handler, there is no Initialize call and no flag change, so removal
        /// expects the collection to be set already, and removing the last child leaves a true flag
        /// true.
        /// </summary>
        private void RemoveRoleExceptionHandler(RoleException child)
            {
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(RoleExceptions.Remove(child));
            }

        #endregion

        #region EntityDiagrams
        /// <summary>
        /// Entity diagrams follow the same rule as role exceptions: a non-null set or an add marks
        /// the collection loaded.
        /// </summary>
        private bool _entityDiagramsIsLoaded;

        /// <summary>
        /// Same order as AddRoleExceptionHandler: initialize, then set the flag under the feature
        /// value, then add.
        /// </summary>
        private void AddEntityDiagramHandler(Flows.EntityDiagram child)
            {
            EntityDiagrams = Collections.Initialize(EntityDiagrams, this, EntityDiagramsCollectionMetadata, null);

            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _entityDiagramsIsLoaded = true;
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(EntityDiagrams.Add(child));
            }

        /// <summary>
        /// As with role exceptions, the collection is not initialized here and the loaded flag is
        /// not cleared.
        /// </summary>
        private void RemoveEntityDiagramHandler(Flows.EntityDiagram child)
            {
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(EntityDiagrams.Remove(child));
            }

        #endregion

        #region UserScriptActions
        /// <summary>
        /// User script actions have the same starting state.
        /// </summary>
        private bool _userScriptActionsIsLoaded;

        /// <summary>
        /// Same initialize, flag and add order, applied to the user script actions collection and
        /// its own flag.
        /// </summary>
        private void AddUserScriptActionHandler(ScriptFlows.UserScriptAction child)
            {
            UserScriptActions = Collections.Initialize(UserScriptActions, this, UserScriptActionsCollectionMetadata, null);

            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _userScriptActionsIsLoaded = true;
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(UserScriptActions.Add(child));
            }

        /// <summary>
        /// Removal only; it relies on an earlier add or load having set UserScriptActions.
        /// </summary>
        private void RemoveUserScriptActionHandler(ScriptFlows.UserScriptAction child)
            {
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(UserScriptActions.Remove(child));
            }

        #endregion

        #region BuiltinScriptActions
        /// <summary>
        /// Builtin script actions have the same starting state.
        /// </summary>
        private bool _builtinScriptActionsIsLoaded;

        /// <summary>
        /// Same pattern for builtin script actions, with BuiltinScriptActionsCollectionMetadata as
        /// the owner's metadata.
        /// </summary>
        private void AddBuiltinScriptActionHandler(BuiltinScriptAction child)
            {
            BuiltinScriptActions = Collections.Initialize(BuiltinScriptActions, this, BuiltinScriptActionsCollectionMetadata, null);

            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _builtinScriptActionsIsLoaded = true;
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(BuiltinScriptActions.Add(child));
            }

        /// <summary>
        /// Removal only; the builtin flag stays as it was.
        /// </summary>
        private void RemoveBuiltinScriptActionHandler(BuiltinScriptAction child)
            {
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(BuiltinScriptActions.Remove(child));
            }

        #endregion

        #region MetaEntities
        /// <summary>
        /// Meta entities have the same starting state.
        /// </summary>
        private bool _metaEntitiesIsLoaded;

        /// <summary>
        /// Same pattern for meta entities; _metaEntitiesIsLoaded changes only while the feature
        /// value is on.
        /// </summary>
        private void AddMetaEntityHandler(MetaEntity child)
            {
            MetaEntities = Collections.Initialize(MetaEntities, this, MetaEntitiesCollectionMetadata, null);

            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _metaEntitiesIsLoaded = true;
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(MetaEntities.Add(child));
            }

        /// <summary>
        /// Removal only; MetaEntities must already exist.
        /// </summary>
        private void RemoveMetaEntityHandler(MetaEntity child)
            {
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(MetaEntities.Remove(child));
            }

        #endregion

        #region TutorialBlocks
        /// <summary>
        /// Tutorial blocks have the same starting state.
        /// </summary>
        private bool _tutorialBlocksIsLoaded;

        /// <summary>
        /// Same pattern for tutorial blocks: initialize, flag under the feature value, then add.
        /// </summary>
        private void AddTutorialBlockHandler(ScriptFlows.TutorialBlock child)
            {
            TutorialBlocks = Collections.Initialize(TutorialBlocks, this, TutorialBlocksCollectionMetadata, null);

            if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                _tutorialBlocksIsLoaded = true;
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(TutorialBlocks.Add(child));
            }

        /// <summary>
        /// Like every other remove handler here, this neither initializes the collection nor
        /// touches its loaded flag.
        /// </summary>
        private void RemoveTutorialBlockHandler(ScriptFlows.TutorialBlock child)
            {
            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(TutorialBlocks.Remove(child));
            }

        #endregion
    }
}
