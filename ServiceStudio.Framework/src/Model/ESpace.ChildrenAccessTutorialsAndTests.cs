/*
 * Implements the explicit IParent<T> contracts through which ESpace owns its script actions, meta
 * entities, tutorials, tutorial blocks, contextual tutorials, both theme kinds, test cases, test
 * case folders, test stubs, custom clients and custom services. For each child type, AddChild and
 * RemoveChild change the backing collection inside a delegate handed to
 * OwnerESpace.DoModelChangeAffectingScopeCaches, then raise the shared child and collection
 * notifications. OnChildUpdate passes a child's change up as a ChildUpdated collection update. The
 * two lookup methods map a child to the ESpace collection and metadata that hold it. Adds call
 * OnAfterChildAdded before OnCollectionUpdate, while removes call OnCollectionUpdate before
 * OnAfterChildRemoved.
 */
using static global::ServiceStudio.Model.ScriptFlows;
using static global::ServiceStudio.Model.TestFlows;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using global::ServiceStudio.Serialization;
using ServiceStudio.Undo;

using C5;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, IModule, System.IDisposable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, IEspace, ICustomCommandTarget,
        ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer,
        ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier,
        ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget,
        ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ICompoundDataTypeProvider,
        ServiceStudio.Model.Interfaces.ITopLevelReferenceableElementParent, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
        ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController, ServiceStudio.Model.Interfaces.IObjectWithJsController,
        ServiceStudio.Model.Interfaces.IObjectWithJsModule, ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel, ServiceStudio.Model.Interfaces.IObjectWithJsModel,
        ServiceStudio.Model.Interfaces.IObjectWithServerSideController, ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies, ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
        ServiceStudio.Model.Interfaces.IObjectWithClientVariables, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithEntities, IParent<BuiltinScriptAction>, IParent<ContextualTutorial>, IParent<CustomClient>, IParent<CustomService>, IParent<MetaEntity>, IParent<NewRuntime.Theme>, IParent<TestCase>, IParent<TestCaseFolder>, IParent<TestStub>, IParent<Theme>, IParent<Tutorial>, IParent<TutorialBlock>, IParent<UserScriptAction>
    {
        // Returns the UserScriptActions collection whatever the child is, because every
        // UserScriptAction under this ESpace sits in that one collection; the argument only
        // selects the IParent<UserScriptAction> overload.
        ISSCollection<UserScriptAction> IParent<UserScriptAction>.GetChildCollection(UserScriptAction child)
        {
            return UserScriptActions;
        }

        // Adds a BuiltinScriptAction in three steps: the collection change runs inside
        // DoModelChangeAffectingScopeCaches, then OnAfterChildAdded reports the new child, then
        // OnCollectionUpdate reports ChildCreated against BuiltinScriptActionsCollectionMetadata.
        // The other AddChild methods in this class follow the same sequence.
        void IParent<BuiltinScriptAction>.AddChild(BuiltinScriptAction child, bool isLazyLoading)
        {
            // isLazyLoading is passed through unchanged, so the owner can tell a load-time add
            // from an edit; the collection is changed only inside this delegate and never outside
            // it.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                // The collection goes through Collections.Initialize with this ESpace as owner and
                // its collection metadata, and the returned instance replaces the property, so the
                // Add below runs on what Initialize gave back. This happens on every add, not only
                // the first one.
                BuiltinScriptActions = Collections.Initialize<BuiltinScriptAction>(BuiltinScriptActions, this, BuiltinScriptActionsCollectionMetadata);
                // Behind the SetModelFieldIsLoadedOnAdd feature value, adding a child also marks
                // the backing field as loaded; with the feature off, _builtinScriptActionsIsLoaded
                // is left unchanged.
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    _builtinScriptActionsIsLoaded = true;
                }
                ((C5.ICollection<BuiltinScriptAction>)BuiltinScriptActions).Add(child).AndCheckResult();
            });
            // Runs after the delegate has returned, so handlers already see the child in
            // BuiltinScriptActions.
            OnAfterChildAdded(child);
            // The ChildCreated notice comes last, after OnAfterChildAdded has run for the child.
            OnCollectionUpdate(BuiltinScriptActionsCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removes through the C5 ICollection Remove call, which reports no position, so
        // indexInParent stays -1 when it reaches OnAfterChildRemoved.
        void IParent<BuiltinScriptAction>.RemoveChild(BuiltinScriptAction child)
        {
            // -1 means that no position was found for this collection; only the Tutorials and
            // ContextualTutorials removals pass a real index.
            int indexInParent = -1;
            // Removals pass false as the lazy-loading flag, because a removal is never part of
            // loading.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.ICollection<BuiltinScriptAction>)BuiltinScriptActions).Remove(child).AndCheckResult();
            });
            // On removal the order is reversed compared with AddChild: the ChildDeleted collection
            // update runs first and the per-child OnAfterChildRemoved hook runs second.
            OnCollectionUpdate(BuiltinScriptActionsCollectionMetadata, UpdateReason.ChildDeleted);
            // Receives the removed child, which is no longer in BuiltinScriptActions, along with
            // the placeholder index -1.
            OnAfterChildRemoved(child, indexInParent);
        }

        // Passes a child's change up the tree. The original metadata, its owner and
        // ignoreChangeTracking reach OnCollectionUpdate unchanged, so listeners see which property
        // on which object changed, not just that this collection did.
        void IParent<BuiltinScriptAction>.OnChildUpdate(BuiltinScriptAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Tagged ChildUpdated and tied to BuiltinScriptActionsCollectionMetadata, which keeps
            // this notice apart from the creations and deletions on the same collection.
            OnCollectionUpdate(BuiltinScriptActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        // The child argument only selects the overload; each BuiltinScriptAction maps to the same
        // metadata.
        CollectionMetadata IParent<BuiltinScriptAction>.GetChildCollectionMetadata(BuiltinScriptAction child)
        {
            return BuiltinScriptActionsCollectionMetadata;
        }

        // Returns the single BuiltinScriptActions collection for any child; callers pair it with
        // GetChildCollectionMetadata.
        ISSCollection<BuiltinScriptAction> IParent<BuiltinScriptAction>.GetChildCollection(BuiltinScriptAction child)
        {
            return BuiltinScriptActions;
        }

        // Same add sequence as BuiltinScriptAction, applied to MetaEntities and its metadata.
        void IParent<MetaEntity>.AddChild(MetaEntity child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                // Reassigned through Initialize before the Add, so MetaEntities is the instance
                // Initialize returned when the child goes in.
                MetaEntities = Collections.Initialize<MetaEntity>(MetaEntities, this, MetaEntitiesCollectionMetadata);
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    // Marks MetaEntities as loaded only when SetModelFieldIsLoadedOnAdd is on.
                    _metaEntitiesIsLoaded = true;
                }
                ((C5.ICollection<MetaEntity>)MetaEntities).Add(child).AndCheckResult();
            });
            // Runs after the delegate, so the new MetaEntity is already in the collection when the
            // hook runs.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetaEntitiesCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Unordered removal through ICollection.Remove, so the position passed on is -1.
        void IParent<MetaEntity>.RemoveChild(MetaEntity child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.ICollection<MetaEntity>)MetaEntities).Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(MetaEntitiesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // Forwards a MetaEntity change as ChildUpdated on MetaEntitiesCollectionMetadata, then
        // calls the per-child hook.
        void IParent<MetaEntity>.OnChildUpdate(MetaEntity child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetaEntitiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        // Every MetaEntity maps to MetaEntitiesCollectionMetadata; the argument is not read.
        CollectionMetadata IParent<MetaEntity>.GetChildCollectionMetadata(MetaEntity child)
        {
            return MetaEntitiesCollectionMetadata;
        }

        // Returns MetaEntities for any MetaEntity child.
        ISSCollection<MetaEntity> IParent<MetaEntity>.GetChildCollection(MetaEntity child)
        {
            return MetaEntities;
        }

        // Adds a Tutorial. The collection is reached through C5.IList rather than ICollection,
        // because Tutorials is also removed by index in RemoveChild below.
        void IParent<Tutorial>.AddChild(Tutorial child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                // Tutorials is passed through Initialize and the result stored back before the Add
                // inside this delegate.
                Tutorials = Collections.Initialize<Tutorial>(Tutorials, this, TutorialsCollectionMetadata);
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    // Set only when SetModelFieldIsLoadedOnAdd is on; otherwise _tutorialsIsLoaded
                    // keeps its value.
                    _tutorialsIsLoaded = true;
                }
                ((C5.IList<Tutorial>)Tutorials).Add(child).AndCheckResult();
            });
            // Notifications follow the shared add order: per-child hook first, then ChildCreated.
            OnAfterChildAdded(child);
            OnCollectionUpdate(TutorialsCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Unlike the unordered collections, Tutorials removal reports the child's real position.
        // For example, with Tutorials = [A, B, C], removing B gives IndexOf = 1, RemoveAt(1)
        // leaves [A, C], and OnAfterChildRemoved(B, 1) is called.
        void IParent<Tutorial>.RemoveChild(Tutorial child)
        {
            // The index must be read before the removal, because once the child has been removed
            // IndexOf can no longer return its old slot. The result goes through AndCheckResult
            // before use.
            int indexInParent = ((C5.IList<Tutorial>)Tutorials).IndexOf(child).AndCheckResult();
            // The delegate captures indexInParent and removes by position, so the removed element
            // is the one at the index that was just looked up.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.IList<Tutorial>)Tutorials).RemoveAt(indexInParent);
            });
            // ChildDeleted is raised after the RemoveAt, so listeners see Tutorials without the
            // child.
            OnCollectionUpdate(TutorialsCollectionMetadata, UpdateReason.ChildDeleted);
            // Gets the index from before the removal, which is the position the child held in
            // Tutorials.
            OnAfterChildRemoved(child, indexInParent);
        }

        // Passes a Tutorial's change up with its original metadata and owner, tagged ChildUpdated
        // on TutorialsCollectionMetadata.
        void IParent<Tutorial>.OnChildUpdate(Tutorial child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(TutorialsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<Tutorial>.GetChildCollectionMetadata(Tutorial child)
        {
            return TutorialsCollectionMetadata;
        }

        // Returns Tutorials for any Tutorial; the argument only selects the overload.
        ISSCollection<Tutorial> IParent<Tutorial>.GetChildCollection(Tutorial child)
        {
            return Tutorials;
        }

        // TutorialBlocks uses the unordered ICollection path, unlike Tutorials, so add and remove
        // carry no position.
        void IParent<TutorialBlock>.AddChild(TutorialBlock child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                TutorialBlocks = Collections.Initialize<TutorialBlock>(TutorialBlocks, this, TutorialBlocksCollectionMetadata);
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    _tutorialBlocksIsLoaded = true;
                }
                ((C5.ICollection<TutorialBlock>)TutorialBlocks).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(TutorialBlocksCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removal by value, with -1 as the index passed to OnAfterChildRemoved.
        void IParent<TutorialBlock>.RemoveChild(TutorialBlock child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.ICollection<TutorialBlock>)TutorialBlocks).Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(TutorialBlocksCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<TutorialBlock>.OnChildUpdate(TutorialBlock child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(TutorialBlocksCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<TutorialBlock>.GetChildCollectionMetadata(TutorialBlock child)
        {
            return TutorialBlocksCollectionMetadata;
        }

        ISSCollection<TutorialBlock> IParent<TutorialBlock>.GetChildCollection(TutorialBlock child)
        {
            return TutorialBlocks;
        }

        // ContextualTutorials goes through C5.IList like Tutorials, because its RemoveChild
        // removes by index.
        void IParent<ContextualTutorial>.AddChild(ContextualTutorial child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                ContextualTutorials = Collections.Initialize<ContextualTutorial>(ContextualTutorials, this, ContextualTutorialsCollectionMetadata);
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    _contextualTutorialsIsLoaded = true;
                }
                ((C5.IList<ContextualTutorial>)ContextualTutorials).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ContextualTutorialsCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<ContextualTutorial>.RemoveChild(ContextualTutorial child)
        {
            // IndexOf runs before the collection changes and its result goes through
            // AndCheckResult. For example, with [X, Y], removing Y gives index 1.
            int indexInParent = ((C5.IList<ContextualTutorial>)ContextualTutorials).IndexOf(child).AndCheckResult();
            // RemoveAt uses the captured index, so the element at that slot is the one removed
            // inside the scope-cache delegate.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.IList<ContextualTutorial>)ContextualTutorials).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(ContextualTutorialsCollectionMetadata, UpdateReason.ChildDeleted);
            // Reports the index the child held before removal, unlike the unordered collections,
            // which report -1.
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<ContextualTutorial>.OnChildUpdate(ContextualTutorial child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ContextualTutorialsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ContextualTutorial>.GetChildCollectionMetadata(ContextualTutorial child)
        {
            return ContextualTutorialsCollectionMetadata;
        }

        ISSCollection<ContextualTutorial> IParent<ContextualTutorial>.GetChildCollection(ContextualTutorial child)
        {
            return ContextualTutorials;
        }

        // Adds a Theme under ThemesCollectionMetadata; NewRuntime.Theme has its own collection,
        // NRThemes, further below.
        void IParent<Theme>.AddChild(Theme child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                Themes = Collections.Initialize<Theme>(Themes, this, ThemesCollectionMetadata);
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    _themesIsLoaded = true;
                }
                ((C5.ICollection<Theme>)Themes).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ThemesCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Unordered removal from Themes, with the position reported as -1.
        void IParent<Theme>.RemoveChild(Theme child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.ICollection<Theme>)Themes).Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(ThemesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<Theme>.OnChildUpdate(Theme child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ThemesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<Theme>.GetChildCollectionMetadata(Theme child)
        {
            return ThemesCollectionMetadata;
        }

        ISSCollection<Theme> IParent<Theme>.GetChildCollection(Theme child)
        {
            return Themes;
        }

        // NewRuntime.Theme children go into NRThemes with their own metadata and loaded flag,
        // separate from Themes, even though both types are named Theme.
        void IParent<NewRuntime.Theme>.AddChild(NewRuntime.Theme child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                // NRThemes is passed through Initialize with NRThemesCollectionMetadata, not
                // ThemesCollectionMetadata, so the two theme collections keep separate metadata.
                NRThemes = Collections.Initialize<NewRuntime.Theme>(NRThemes, this, NRThemesCollectionMetadata);
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    _nrThemesIsLoaded = true;
                }
                ((C5.ICollection<NewRuntime.Theme>)NRThemes).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(NRThemesCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removes from NRThemes by value; -1 is passed as the index.
        void IParent<NewRuntime.Theme>.RemoveChild(NewRuntime.Theme child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.ICollection<NewRuntime.Theme>)NRThemes).Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(NRThemesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<NewRuntime.Theme>.OnChildUpdate(NewRuntime.Theme child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(NRThemesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<NewRuntime.Theme>.GetChildCollectionMetadata(NewRuntime.Theme child)
        {
            return NRThemesCollectionMetadata;
        }

        ISSCollection<NewRuntime.Theme> IParent<NewRuntime.Theme>.GetChildCollection(NewRuntime.Theme child)
        {
            return NRThemes;
        }

        // Adds a TestCase with the shared sequence: Initialize, optional loaded flag, Add, then
        // the hook and ChildCreated.
        void IParent<TestCase>.AddChild(TestCase child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                TestCases = Collections.Initialize<TestCase>(TestCases, this, TestCasesCollectionMetadata);
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    _testCasesIsLoaded = true;
                }
                ((C5.ICollection<TestCase>)TestCases).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(TestCasesCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Unordered removal from TestCases, with the position reported as -1.
        void IParent<TestCase>.RemoveChild(TestCase child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.ICollection<TestCase>)TestCases).Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(TestCasesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<TestCase>.OnChildUpdate(TestCase child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(TestCasesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<TestCase>.GetChildCollectionMetadata(TestCase child)
        {
            return TestCasesCollectionMetadata;
        }

        ISSCollection<TestCase> IParent<TestCase>.GetChildCollection(TestCase child)
        {
            return TestCases;
        }

        // Adds a TestCaseFolder. The collection goes through Initialize and then gets the child,
        // all inside the scope-cache delegate.
        void IParent<TestCaseFolder>.AddChild(TestCaseFolder child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                // No feature-controlled loaded flag is set here; Initialize is called and the Add
                // follows directly.
                TestCaseFolders = Collections.Initialize<TestCaseFolder>(TestCaseFolders, this, TestCaseFoldersCollectionMetadata);
                ((C5.ICollection<TestCaseFolder>)TestCaseFolders).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(TestCaseFoldersCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removes by value from TestCaseFolders; OnAfterChildRemoved receives -1.
        void IParent<TestCaseFolder>.RemoveChild(TestCaseFolder child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.ICollection<TestCaseFolder>)TestCaseFolders).Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(TestCaseFoldersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<TestCaseFolder>.OnChildUpdate(TestCaseFolder child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(TestCaseFoldersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<TestCaseFolder>.GetChildCollectionMetadata(TestCaseFolder child)
        {
            return TestCaseFoldersCollectionMetadata;
        }

        ISSCollection<TestCaseFolder> IParent<TestCaseFolder>.GetChildCollection(TestCaseFolder child)
        {
            return TestCaseFolders;
        }

        // Adds a TestStub with the same Initialize, loaded-flag and Add steps used for TestCases.
        void IParent<TestStub>.AddChild(TestStub child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                TestStubs = Collections.Initialize<TestStub>(TestStubs, this, TestStubsCollectionMetadata);
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    _testStubsIsLoaded = true;
                }
                ((C5.ICollection<TestStub>)TestStubs).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(TestStubsCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Unordered removal from TestStubs; the index passed on is -1.
        void IParent<TestStub>.RemoveChild(TestStub child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.ICollection<TestStub>)TestStubs).Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(TestStubsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<TestStub>.OnChildUpdate(TestStub child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(TestStubsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<TestStub>.GetChildCollectionMetadata(TestStub child)
        {
            return TestStubsCollectionMetadata;
        }

        ISSCollection<TestStub> IParent<TestStub>.GetChildCollection(TestStub child)
        {
            return TestStubs;
        }

        // Adds a CustomClient to CustomClients with the shared sequence and the
        // CustomClientsCollectionMetadata notices.
        void IParent<CustomClient>.AddChild(CustomClient child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                CustomClients = Collections.Initialize<CustomClient>(CustomClients, this, CustomClientsCollectionMetadata);
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    _customClientsIsLoaded = true;
                }
                ((C5.ICollection<CustomClient>)CustomClients).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomClientsCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removes a CustomClient by value, raises ChildDeleted and then calls the hook with -1.
        void IParent<CustomClient>.RemoveChild(CustomClient child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.ICollection<CustomClient>)CustomClients).Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(CustomClientsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<CustomClient>.OnChildUpdate(CustomClient child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomClientsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<CustomClient>.GetChildCollectionMetadata(CustomClient child)
        {
            return CustomClientsCollectionMetadata;
        }

        ISSCollection<CustomClient> IParent<CustomClient>.GetChildCollection(CustomClient child)
        {
            return CustomClients;
        }

        // Adds a CustomService with the shared add sequence under
        // CustomServicesCollectionMetadata.
        void IParent<CustomService>.AddChild(CustomService child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                CustomServices = Collections.Initialize<CustomService>(CustomServices, this, CustomServicesCollectionMetadata);
                if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd)
                {
                    _customServicesIsLoaded = true;
                }
                ((C5.ICollection<CustomService>)CustomServices).Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(CustomServicesCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removes a CustomService by value inside the scope-cache delegate; OnAfterChildRemoved
        // gets -1.
        void IParent<CustomService>.RemoveChild(CustomService child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((C5.ICollection<CustomService>)CustomServices).Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(CustomServicesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<CustomService>.OnChildUpdate(CustomService child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(CustomServicesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<CustomService>.GetChildCollectionMetadata(CustomService child)
        {
            return CustomServicesCollectionMetadata;
        }

        // Returns CustomServices for any CustomService, matching CustomServicesCollectionMetadata
        // from GetChildCollectionMetadata.
        ISSCollection<CustomService> IParent<CustomService>.GetChildCollection(CustomService child)
        {
            return CustomServices;
        }
    }
}
