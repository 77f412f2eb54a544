/*
 * Writes the eSpace's child objects to an IXmlSerializer and re-points its single-object
 * references when a model object is replaced. SaveChildren first runs the base class's save. Then,
 * member by member in a fixed sequence, it asks the saver whether that member should be written
 * and, if so, hands it over through SaveChild, SaveCacheableChild, SaveCacheableChildren or
 * SaveChildren. Most collections are sorted by key before being handed over, and ExtraSaveChildren
 * runs last. ReplaceReferences runs the base replacement, then checks five stored references (two
 * default themes, default screen, splash screen, global error handler) and resets each one that
 * matches the replaced object through its setter with SetReason.ReferenceReplaced.
 */
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

using System;
using System.Linq;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using System.Collections.Immutable;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Root object on the model, corresponds to an eSpace.
    /// </summary>
    public sealed partial class ESpace : AbstractObject, BridaNia.Model.Applications.IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature,
        ServiceStudio.PluginAPI.Model.IEspace, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty,
        ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObject,
        ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICompoundDataTypeProvider,
        ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithJsModel, ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
        ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
        ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithEntities
    {
        #region overrides and members

        #region SaveChildren

        // Calls the saver once per member, top to bottom, so moving a region changes the order in
        // which members reach the saver. Each member follows the same two-step pattern: a
        // ShouldSave check keyed by that member's collection metadata, then a single save call.
        // When ShouldSave returns false, that member is skipped completely and the saver is not
        // called for it. A new member needs its own metadata field and its own block placed where
        // its output should appear.
        public override void SaveChildren(IXmlSerializer saver)
        {
            // Runs first so the children handled by the base class reach the saver before any of
            // the eSpace-specific members below.
            base.SaveChildren(saver);

            #region Member JavaScript

            // The cast to AbstractObject selects the ShouldSave overload that takes an
            // AbstractObject. The same cast appears in every SaveChild and SaveChildren call
            // below, while the cacheable calls pass this without it.
            if (saver.ShouldSave(this as AbstractObject, JavaScriptCollectionMetadata))
            {
                // JavaScript is a single object rather than a collection, so it goes through
                // SaveChild with no ordering or count.
                saver.SaveChild(this as AbstractObject, JavaScriptCollectionMetadata, JavaScript);
            }

            #endregion

            #region Member InvisibleStyleSheet

            if (saver.ShouldSave(this as AbstractObject, InvisibleStyleSheetCollectionMetadata))
            {
                saver.SaveChild(this as AbstractObject, InvisibleStyleSheetCollectionMetadata, InvisibleStyleSheet);
            }

            #endregion

            #region Member Processes

            if (saver.ShouldSave(this as AbstractObject, ProcessesCollectionMetadata))
            {
                // The query sorts by Key, so the saved order depends on the keys rather than on
                // the collection's internal order. For example, processes held as keys C, A, B
                // reach the saver as A, B, C. The query is lazy, so the count is passed separately
                // as Processes.Count; it matches the number of items the query yields because the
                // query only sorts and never filters.
                saver.SaveCacheableChildren(this, ProcessesCollectionMetadata, from o in Processes orderby o.Key select o, Processes.Count);
            }

            #endregion

            #region Member WebFlows

            if (saver.ShouldSave(this as AbstractObject, WebFlowsCollectionMetadata))
            {
                // Same pattern as Processes: key-sorted query plus the collection's own Count.
                // Every SaveCacheableChildren call below that sorts by Key follows this shape.
                saver.SaveCacheableChildren(this, WebFlowsCollectionMetadata, from o in WebFlows orderby o.Key select o, WebFlows.Count);
            }

            #endregion
            
            #region Member NRWebFlows

            if (saver.ShouldSave(this as AbstractObject, NRWebFlowsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, NRWebFlowsCollectionMetadata, from o in NRWebFlows orderby o.Key select o, NRWebFlows.Count);
            }

            #endregion
            
            #region Member SMSFlows

            if (saver.ShouldSave(this as AbstractObject, SMSFlowsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, SMSFlowsCollectionMetadata, from o in SMSFlows orderby o.Key select o, SMSFlows.Count);
            }

            #endregion
            
            #region Member UserActions

            if (saver.ShouldSave(this as AbstractObject, UserActionsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, UserActionsCollectionMetadata, from o in UserActions orderby o.Key select o, UserActions.Count);
            }

            #endregion

            #region Member ServiceAPIMethods

            if (saver.ShouldSave(this as AbstractObject, ServiceAPIMethodsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, ServiceAPIMethodsCollectionMetadata, from o in ServiceAPIMethods orderby o.Key select o, ServiceAPIMethods.Count);
            }

            #endregion
            
            #region Member ClientActionFlows

            if (saver.ShouldSave(this as AbstractObject, ClientActionFlowsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, ClientActionFlowsCollectionMetadata, from o in ClientActionFlows orderby o.Key select o, ClientActionFlows.Count);
            }

            #endregion

            #region Member SystemActions

            if (saver.ShouldSave(this as AbstractObject, SystemActionsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, SystemActionsCollectionMetadata, from o in SystemActions orderby o.Key select o, SystemActions.Count);
            }

            #endregion

            #region Member SystemClientActions

            if (saver.ShouldSave(this as AbstractObject, SystemClientActionsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, SystemClientActionsCollectionMetadata, from o in SystemClientActions orderby o.Key select o, SystemClientActions.Count);
            }

            #endregion

            #region Member WebServices

            if (saver.ShouldSave(this as AbstractObject, WebServicesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, WebServicesCollectionMetadata, from o in WebServices orderby o.Key select o, WebServices.Count);
            }

            #endregion

            #region Member WebReferences

            if (saver.ShouldSave(this as AbstractObject, WebReferencesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, WebReferencesCollectionMetadata, from o in WebReferences orderby o.Key select o, WebReferences.Count);
            }

            #endregion

            #region Member Entities

            if (saver.ShouldSave(this as AbstractObject, EntitiesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, EntitiesCollectionMetadata, from o in Entities orderby o.Key select o, Entities.Count);
            }

            #endregion

            #region Member Structures

            if (saver.ShouldSave(this as AbstractObject, StructuresCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, StructuresCollectionMetadata, from o in Structures orderby o.Key select o, Structures.Count);
            }

            #endregion

            #region Member ClientVariables

            if (saver.ShouldSave(this as AbstractObject, ClientVariablesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, ClientVariablesCollectionMetadata, from o in ClientVariables orderby o.Key select o, ClientVariables.Count);
            }

            #endregion

            #region Member SessionVariables

            if (saver.ShouldSave(this as AbstractObject, SessionVariablesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, SessionVariablesCollectionMetadata, from o in SessionVariables orderby o.Key select o, SessionVariables.Count);
            }

            #endregion

            #region Member SiteProperties

            if (saver.ShouldSave(this as AbstractObject, SitePropertiesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, SitePropertiesCollectionMetadata, from o in SiteProperties orderby o.Key select o, SiteProperties.Count);
            }

            #endregion

            #region Member Timers

            if (saver.ShouldSave(this as AbstractObject, TimersCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, TimersCollectionMetadata, from o in Timers orderby o.Key select o, Timers.Count);
            }


            #endregion

            #region Member Roles

            if (saver.ShouldSave(this as AbstractObject, RolesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, RolesCollectionMetadata, from o in Roles orderby o.Key select o, Roles.Count);
            }

            #endregion

            #region Member SystemRoles

            if (saver.ShouldSave(this as AbstractObject, SystemRolesCollectionMetadata))
            {
                // SystemRoles is sorted by Key like the cacheable collections but is written
                // through plain SaveChildren. Keep that call choice when editing, since the saver
                // exposes both variants and this member uses the non-cacheable one.
                saver.SaveChildren(this as AbstractObject, SystemRolesCollectionMetadata, from o in SystemRoles orderby o.Key select o, SystemRoles.Count);
            }

            #endregion

            #region Member UserExceptions

            if (saver.ShouldSave(this as AbstractObject, UserExceptionsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, UserExceptionsCollectionMetadata, from o in UserExceptions orderby o.Key select o, UserExceptions.Count);
            }

            #endregion

            #region Member RoleExceptions

            if (saver.ShouldSave(this as AbstractObject, RoleExceptionsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, RoleExceptionsCollectionMetadata, from o in RoleExceptions orderby o.Key select o, RoleExceptions.Count);
            }

            #endregion

            #region Member Images

            if (saver.ShouldSave(this as AbstractObject, ImagesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, ImagesCollectionMetadata, from o in Images orderby o.Key select o, Images.Count);
            }

            #endregion

            #region Member Locales

            if (saver.ShouldSave(this as AbstractObject, LocalesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, LocalesCollectionMetadata, from o in Locales orderby o.Key select o, Locales.Count);
            }

            #endregion

            #region Member Resources

            if (saver.ShouldSave(this as AbstractObject, ResourcesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, ResourcesCollectionMetadata, from o in Resources orderby o.Key select o, Resources.Count);
            }

            #endregion

            #region Member Scripts

            if (saver.ShouldSave(this as AbstractObject, ScriptsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, ScriptsCollectionMetadata, from o in Scripts orderby o.Key select o, Scripts.Count);
            }

            #endregion
            
            #region Member ESpaceReferences

            if (saver.ShouldSave(this as AbstractObject, ReferencesCollectionMetadata))
            {
                // References is the only collection here sorted by ReferenceKey instead of Key.
                // Its order is therefore stable across saves whenever reference keys are unique
                // and unchanged.
                saver.SaveCacheableChildren(this, ReferencesCollectionMetadata, from o in References orderby o.ReferenceKey select o, References.Count);
            }

            #endregion
            
            #region Member AnonymousStructures

            if (saver.ShouldSave(this as AbstractObject, AnonymousStructuresCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, AnonymousStructuresCollectionMetadata, from o in AnonymousStructures orderby o.Key select o, AnonymousStructures.Count);
            }

            #endregion

            #region Member ListTypes

            if (saver.ShouldSave(this as AbstractObject, ListTypesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, ListTypesCollectionMetadata, from o in ListTypes orderby o.Key select o, ListTypes.Count);
            }

            #endregion

            #region Member EntityDiagrams

            if (saver.ShouldSave(this as AbstractObject, EntityDiagramsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, EntityDiagramsCollectionMetadata, from o in EntityDiagrams orderby o.Key select o, EntityDiagrams.Count);
            }

            #endregion

            #region Member UserScriptActions

            if (saver.ShouldSave(this as AbstractObject, UserScriptActionsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, UserScriptActionsCollectionMetadata, from o in UserScriptActions orderby o.Key select o, UserScriptActions.Count);
            }

            #endregion
            
            #region Member BuiltinScriptActions

            if (saver.ShouldSave(this as AbstractObject, BuiltinScriptActionsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, BuiltinScriptActionsCollectionMetadata, from o in BuiltinScriptActions orderby o.Key select o, BuiltinScriptActions.Count);
            }

            #endregion

            #region Member MetaEntities

            if (saver.ShouldSave(this as AbstractObject, MetaEntitiesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, MetaEntitiesCollectionMetadata, from o in MetaEntities orderby o.Key select o, MetaEntities.Count);
            }

            #endregion

            #region Member Tutorials

            if (saver.ShouldSave(this as AbstractObject, TutorialsCollectionMetadata))
            {
                // Tutorials is passed as the collection itself, with no orderby. Its items reach
                // the saver in whatever order the collection enumerates them, unlike the
                // key-sorted collections around it.
                saver.SaveCacheableChildren(this, TutorialsCollectionMetadata, Tutorials, Tutorials.Count);
            }

            #endregion

            #region Member TutorialBlocks

            if (saver.ShouldSave(this as AbstractObject, TutorialBlocksCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, TutorialBlocksCollectionMetadata, from o in TutorialBlocks orderby o.Key select o, TutorialBlocks.Count);
            }

            #endregion

            #region Member ContextualTutorials

            if (saver.ShouldSave(this as AbstractObject, ContextualTutorialsCollectionMetadata))
            {
                // ContextualTutorials is also passed unsorted, in the collection's own enumeration
                // order.
                saver.SaveCacheableChildren(this, ContextualTutorialsCollectionMetadata, ContextualTutorials, ContextualTutorials.Count);
            }
            #endregion


            #region Member Themes

            if (saver.ShouldSave(this as AbstractObject, ThemesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, ThemesCollectionMetadata, from o in Themes orderby o.Key select o, Themes.Count);
            }

            #endregion

            #region Member NRThemes

            if (saver.ShouldSave(this as AbstractObject, NRThemesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, NRThemesCollectionMetadata, from o in NRThemes orderby o.Key select o, NRThemes.Count);
            }

            #endregion

            #region Member TestCases

            if (saver.ShouldSave(this as AbstractObject, TestCasesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, TestCasesCollectionMetadata, from o in TestCases orderby o.Key select o, TestCases.Count);
            }

            #endregion

            #region Member TestCaseFolders

            if (saver.ShouldSave(this as AbstractObject, TestCaseFoldersCollectionMetadata))
            {
                // TestCaseFolders is key-sorted but goes through plain SaveChildren, in contrast
                // to TestCases just above, which uses the cacheable variant.
                saver.SaveChildren(this as AbstractObject, TestCaseFoldersCollectionMetadata, from o in TestCaseFolders orderby o.Key select o, TestCaseFolders.Count);
            }

            #endregion

            #region Member TestStubs

            if (saver.ShouldSave(this as AbstractObject, TestStubsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, TestStubsCollectionMetadata, from o in TestStubs orderby o.Key select o, TestStubs.Count);
            }

            #endregion

            #region Member CustomClients

            if (saver.ShouldSave(this as AbstractObject, CustomClientsCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, CustomClientsCollectionMetadata, from o in CustomClients orderby o.Key select o, CustomClients.Count);
            }

            #endregion

            #region Member CustomServices

            if (saver.ShouldSave(this as AbstractObject, CustomServicesCollectionMetadata))
            {
                saver.SaveCacheableChildren(this, CustomServicesCollectionMetadata, from o in CustomServices orderby o.Key select o, CustomServices.Count);
            }

            #endregion

            #region Member PreviousScreen

            if (saver.ShouldSave(this as AbstractObject, PreviousScreenCollectionMetadata))
            {
                // PreviousScreen is a single object, saved with SaveChild like JavaScript and
                // InvisibleStyleSheet.
                saver.SaveChild(this as AbstractObject, PreviousScreenCollectionMetadata, PreviousScreen);
            }

            #endregion

            #region Member Sentinel

            if (saver.ShouldSave(this as AbstractObject, SentinelCollectionMetadata))
            {
                // Sentinel is also a single object, saved with SaveChild after PreviousScreen.
                saver.SaveChild(this as AbstractObject, SentinelCollectionMetadata, Sentinel);
            }
            #endregion

            #region Member ScriptDependencies

            if (saver.ShouldSave(this as AbstractObject, ScriptDependenciesCollectionMetadata))
            {
                // ScriptDependencies is neither sorted nor cacheable. It is handed to SaveChildren
                // as the collection itself, along with its Count.
                saver.SaveChildren(this as AbstractObject, ScriptDependenciesCollectionMetadata, ScriptDependencies, ScriptDependencies.Count);
            }

            #endregion

            #region Member EspaceConfigurations

            if (saver.ShouldSave(this as AbstractObject, EspaceConfigurationsCollectionMetadata))
            {
                // EspaceConfigurations is a single object, and the only one here written through
                // SaveCacheableChild instead of SaveChild.
                saver.SaveCacheableChild(this, EspaceConfigurationsCollectionMetadata, EspaceConfigurations);
            }

            #endregion

            #region Member Folders

            if (saver.ShouldSave(this as AbstractObject, FoldersCollectionMetadata))
            {
                // Folders is key-sorted and written through plain SaveChildren, as are
                // DatabaseViews below.
                saver.SaveChildren(this as AbstractObject, FoldersCollectionMetadata, from o in Folders orderby o.Key select o, Folders.Count);
            }

            #endregion

            #region Member DatabaseViews

            if (saver.ShouldSave(this as AbstractObject, DatabaseViewsCollectionMetadata))
            {
                saver.SaveChildren(this as AbstractObject, DatabaseViewsCollectionMetadata, from o in DatabaseViews orderby o.Key select o, DatabaseViews.Count);
            }

            #endregion

            #region Member InitialMetadata

            if (saver.ShouldSave(this as AbstractObject, InitialMetadataCollectionMetadata))
            {
                // InitialMetadata is passed unsorted through plain SaveChildren, so its items keep
                // the collection's enumeration order.
                saver.SaveChildren(this as AbstractObject, InitialMetadataCollectionMetadata, InitialMetadata, InitialMetadata.Count);
            }

            #endregion

            #region Member Metadata

            if (saver.ShouldSave(this as AbstractObject, MetadataCollectionMetadata))
            {
                // Metadata follows the same unsorted, non-cacheable pattern as InitialMetadata.
                saver.SaveChildren(this as AbstractObject, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }

            #endregion

            // Runs after every member above, so anything it writes comes after Metadata in the
            // sequence the saver receives.
            ExtraSaveChildren(saver);
        }

        #endregion



        #region ReplaceReferences

        // Called with the object being replaced and its replacement. After the base class does its
        // part, checks five reference fields independently, with no else between them. One call
        // can therefore reset several fields if more than one holds previousObject. Fields that do
        // not match are left untouched.
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            // Runs the base replacement first, so the eSpace-specific reference fields below are
            // updated only after the base class has handled its own references.
            base.ReplaceReferences(previousObject, newObject);
            // The null check skips the comparison when no default theme is set. A match requires
            // previousObject to be the same object the field holds, as compared by ==.
            if (_defaultTheme != null && previousObject == _defaultTheme)
            {
                // The as cast yields null when newObject is not an AbstractTheme. In that case
                // SetDefaultTheme receives null, and the outcome depends on how that setter treats
                // null.
                AbstractTheme newTheme = newObject as AbstractTheme;
                // Passing SetReason.ReferenceReplaced instead of assigning _defaultTheme directly
                // routes the change through the setter, so whatever the setter does for that
                // reason runs here too.
                SetDefaultTheme(newTheme, SetReason.ReferenceReplaced);
            }

            // The new-runtime default theme lives in its own field with its own theme type. It is
            // checked separately from _defaultTheme, and the replacement is cast to
            // ServiceStudio.Model.NewRuntime.AbstractTheme instead.
            if (_defaultThemeNewRuntime != null && previousObject == _defaultThemeNewRuntime)
            {
                // As above, a replacement of the wrong type turns into null before it reaches
                // SetDefaultThemeNewRuntime.
                var newTheme = newObject as ServiceStudio.Model.NewRuntime.AbstractTheme;
                SetDefaultThemeNewRuntime(newTheme, SetReason.ReferenceReplaced);
            }

            // _defaultScreen is held as an interface, so the comparison goes through its
            // AsAbstractObject view to match it against the AbstractObject being replaced.
            if (_defaultScreen != null && previousObject == _defaultScreen.AsAbstractObject)
            {
                // The replacement must implement IWebDestinationWithUrl; otherwise null is passed
                // to SetDefaultScreen.
                IWebDestinationWithUrl newDefaultScreen = newObject as IWebDestinationWithUrl;
                SetDefaultScreen(newDefaultScreen, SetReason.ReferenceReplaced);
            }

            // The splash screen is matched the same way as the default screen, through
            // AsAbstractObject. If both fields point to the same object, both are reset in one
            // call.
            if (_splashScreen != null && previousObject == _splashScreen.AsAbstractObject)
            {
                // The replacement must implement IWebDestinationWithUrl; otherwise SetSplashScreen
                // receives null.
                IWebDestinationWithUrl newSplashScreen = newObject as IWebDestinationWithUrl;
                SetSplashScreen(newSplashScreen, SetReason.ReferenceReplaced);
            }

            // The global error handler is also stored as an interface and compared through
            // AsAbstractObject.
            if (_globalErrorHandler != null && previousObject == _globalErrorHandler.AsAbstractObject)
            {
                // The replacement must implement IExceptionHandler; otherwise the cast gives null
                // and SetGlobalErrorHandler is called with null.
                IExceptionHandler newGlobalErrorHandler = newObject as IExceptionHandler;
                SetGlobalErrorHandler(newGlobalErrorHandler, SetReason.ReferenceReplaced);
            }
        }

        #endregion

        #endregion
    }
}
