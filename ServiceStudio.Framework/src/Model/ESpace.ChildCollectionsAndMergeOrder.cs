/*
 * Declares part of the ESpace model object: several child collections, the step that merges their
 * ordering against a matched foreign ESpace, the fixed list of child collection descriptors, and
 * the rule for which object kinds each collection slot accepts. Each collection property pairs a
 * backing field with a private setter that records a change through Operations before it assigns
 * the new value. EspaceConfigurations is the exception on the read side: it is loaded on demand by
 * index, while the other properties return their field directly. MergeSequencesOrder runs base
 * first and then reorders each shown sequence in place, raising a ChildMoved update only when the
 * order changed. AcceptsKindInCollection and ChildCollections both key on CollectionIndex values.
 */
#pragma warning disable 162
#pragma warning disable 164
#pragma warning disable 219
#pragma warning disable 1591
#pragma warning disable 108

using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Newtonsoft.Json;
using C5;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Communication;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, 
        IModule,
        IEspace,
        global::ServiceStudio.Model.Interfaces.ICompoundDataTypeProvider,
        global::ServiceStudio.Model.Interfaces.IObjectWithDescription,
        global::ServiceStudio.Model.Interfaces.IObjectWithInvisibleWebStyleSheet,
        global::ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
        global::ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsController,
        global::ServiceStudio.Model.Interfaces.IObjectWithJsController,
        global::ServiceStudio.Model.Interfaces.IObjectWithJsModule,
        global::ServiceStudio.Model.Interfaces.IObjectWithTopLevelJsModel,
        global::ServiceStudio.Model.Interfaces.IObjectWithJsModel,
        global::ServiceStudio.Model.Interfaces.IObjectWithServerSideController,
        global::ServiceStudio.Model.Interfaces.IObjectWithScriptDependencies,
        global::ServiceStudio.Model.Interfaces.IObjectWithClientEntities,
        global::ServiceStudio.Model.Interfaces.IObjectWithClientVariables,
        global::ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        global::ServiceStudio.Model.Interfaces.IObjectWithEntities
    {
        /// <summary>
        /// Starts from Collections.EmptySequence instead of null, and the getter hands this field
        /// out unchanged, so callers get a sequence object before anything is assigned.
        /// </summary>
        private ISSSequence<ScriptDependency> _scriptDependencies = Collections.EmptySequence<ScriptDependency>();

        public ISSSequence<ScriptDependency> ScriptDependencies
        {
            get
            {
                return _scriptDependencies;
            }

            // The != here compares interface references, so assigning the same instance records
            // nothing and changes nothing. CreateChangeField runs while the field still holds the
            // old value, so anything it reads through the getter delegate is the previous
            // sequence, not the new one; swapping the two lines would make it see the new value.
            private set
            {
                if (_scriptDependencies != value)
                {
                    Operations.CreateChangeField(this, _scriptDependenciesGetter, _scriptDependenciesSetter);
                    _scriptDependencies = value;
                }
            }
        }
        /// <summary>
        /// Has no initializer, unlike the other backing fields, so it stays null until it is loaded
        /// or set.
        /// </summary>
        private EspaceConfigurations _espaceConfigurations;

        public EspaceConfigurations EspaceConfigurations
        {
            get
            {
                // The field is passed as a lambda rather than as a value, so
                // EnsureCacheableChildIsLoaded can read the field's current state when it runs and
                // may fill it before the return on the next line reads it. Every read of this
                // property goes through that call first.
                EnsureCacheableChildIsLoaded(() => _espaceConfigurations, CollectionIndex.EspaceConfigurations);
                return _espaceConfigurations;
            }

            private set
            {
                if (_espaceConfigurations != value)
                {
                    // Unlike the other setters, this records the change with
                    // CreateChangeCacheableChildField and passes the collection index, so the
                    // change is tied to the same slot the getter loads by. The recorded change is
                    // created before the assignment, and only when the reference actually differs.
                    Operations.CreateChangeCacheableChildField(this, _espaceConfigurationsGetter, _espaceConfigurationsSetter, CollectionIndex.EspaceConfigurations);
                    _espaceConfigurations = value;
                }
            }
        }

        /// <summary>
        /// Folders is an ISSCollection, not an ISSSequence, and it is not among the collections
        /// whose order MergeSequencesOrder merges.
        /// </summary>
        private ISSCollection<ModelFolder> _folders = Collections.EmptyCollection<ModelFolder>();

        public ISSCollection<ModelFolder> Folders
        {
            get
            {
                return _folders;
            }

            private set
            {
                if (_folders != value)
                {
                    Operations.CreateChangeField(this, _foldersGetter, _foldersSetter);
                    _folders = value;
                }
            }
        }

        /// <summary>
        /// Like Folders, this is an ISSCollection and is left out of MergeSequencesOrder. Its
        /// element type is abstract, and AcceptsKindInCollection accepts any
        /// AbstractReferenceableDatabaseViewKind for this slot.
        /// </summary>
        private ISSCollection<AbstractReferenceableDatabaseView> _databaseViews = Collections.EmptyCollection<AbstractReferenceableDatabaseView>();

        public ISSCollection<AbstractReferenceableDatabaseView> DatabaseViews
        {
            get
            {
                return _databaseViews;
            }

            private set
            {
                if (_databaseViews != value)
                {
                    Operations.CreateChangeField(this, _databaseViewsGetter, _databaseViewsSetter);
                    _databaseViews = value;
                }
            }
        }
        /// <summary>
        /// An ordered sequence that MergeSequencesOrder reorders against the foreign ESpace's
        /// InitialMetadata.
        /// </summary>
        private ISSSequence<InitialMetadata> _initialMetadata = Collections.EmptySequence<InitialMetadata>();

        public ISSSequence<InitialMetadata> InitialMetadata
        {
            get
            {
                return _initialMetadata;
            }

            // Same pattern as the other setters: a reference check, then the change record, then
            // the assignment.
            private set
            {
                if (_initialMetadata != value)
                {
                    Operations.CreateChangeField(this, _initialMetadataGetter, _initialMetadataSetter);
                    _initialMetadata = value;
                }
            }
        }
        /// <summary>
        /// An ordered sequence of AbstractMetadata. AcceptsKindInCollection lets any
        /// AbstractMetadataKind in, so it can hold several concrete kinds.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }

            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        /// <summary>
        /// Reorders this ESpace's sequences to follow the matched foreign object. The base merge
        /// runs first, and then each of the five sequences is handled on its own. A sequence is
        /// reordered only when Match does not skip its index and the local sequence is not null. An
        /// update is raised only when MergeOrderWith returns true. For example, if only Metadata
        /// reports a change, exactly one ChildMoved update is raised, for
        /// MetadataCollectionMetadata.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // Match.ForeignObject is cast straight to ESpace, so a foreign object of another type
            // throws InvalidCastException here, before any sequence is touched.
            var @foreign = ((ESpace)Match.ForeignObject);

            // Each block below follows one pattern: a skipped property is left in its local order,
            // and the null check on the local sequence prevents MergeOrderWith from being called
            // on null.
            if (!Match.SkipProperty(CollectionIndex.Tutorials))
            {
                if (this.Tutorials != null && this.Tutorials.MergeOrderWith(@foreign.Tutorials))
                {
                    // Raised with UpdateReason.ChildMoved, null for both object arguments and
                    // false for the last flag. Only an order change is reported, not which
                    // children moved.
                    OnCollectionUpdate(TutorialsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            if (!Match.SkipProperty(CollectionIndex.ContextualTutorials))
            {
                if (this.ContextualTutorials != null && this.ContextualTutorials.MergeOrderWith(@foreign.ContextualTutorials))
                {
                    OnCollectionUpdate(ContextualTutorialsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            // ScriptDependencies is read through its property, which returns the backing field
            // directly with no lazy load.
            if (!Match.SkipProperty(CollectionIndex.ScriptDependencies))
            {
                if (this.ScriptDependencies != null && this.ScriptDependencies.MergeOrderWith(@foreign.ScriptDependencies))
                {
                    OnCollectionUpdate(ScriptDependenciesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            if (!Match.SkipProperty(CollectionIndex.InitialMetadata))
            {
                if (this.InitialMetadata != null && this.InitialMetadata.MergeOrderWith(@foreign.InitialMetadata))
                {
                    OnCollectionUpdate(InitialMetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            // Metadata is the last sequence merged, so its update, if any, is the final one raised
            // by this method.
            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {
                if (this.Metadata != null && this.Metadata.MergeOrderWith(@foreign.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }
        }

        /// <summary>
        /// An iterator that yields 56 collection descriptors in this fixed order. Nothing is
        /// cached: each enumeration reads every descriptor property afresh, lazily, as the caller
        /// advances. The descriptors for the collections declared above come last.
        /// </summary>
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // TextResources, StructureTypes and PreviousScreen are yielded here. The first two
                // have no case in AcceptsKindInCollection and go to the base implementation.
                // PreviousScreen has its own case there.
                yield return TextResourcesCollectionMetadata;
                yield return BasicTypesCollectionMetadata;
                yield return StructureTypesCollectionMetadata;
                yield return SystemExceptionsCollectionMetadata;
                yield return JavaScriptCollectionMetadata;
                yield return InvisibleStyleSheetCollectionMetadata;
                yield return ProcessesCollectionMetadata;
                yield return WebFlowsCollectionMetadata;
                yield return NRWebFlowsCollectionMetadata;
                yield return SMSFlowsCollectionMetadata;
                yield return UserActionsCollectionMetadata;
                yield return ServiceAPIMethodsCollectionMetadata;
                yield return ClientActionFlowsCollectionMetadata;
                yield return SystemActionsCollectionMetadata;
                yield return SystemClientActionsCollectionMetadata;
                yield return WebServicesCollectionMetadata;
                yield return WebReferencesCollectionMetadata;
                yield return EntitiesCollectionMetadata;
                yield return StructuresCollectionMetadata;
                yield return ClientVariablesCollectionMetadata;
                yield return SessionVariablesCollectionMetadata;
                yield return SitePropertiesCollectionMetadata;
                yield return TimersCollectionMetadata;
                yield return RolesCollectionMetadata;
                yield return SystemRolesCollectionMetadata;
                yield return UserExceptionsCollectionMetadata;
                yield return RoleExceptionsCollectionMetadata;
                yield return ImagesCollectionMetadata;
                yield return LocalesCollectionMetadata;
                yield return ResourcesCollectionMetadata;
                yield return ScriptsCollectionMetadata;
                yield return ReferencesCollectionMetadata;
                yield return AnonymousStructuresCollectionMetadata;
                yield return ListTypesCollectionMetadata;
                yield return EntityDiagramsCollectionMetadata;
                yield return UserScriptActionsCollectionMetadata;
                yield return BuiltinScriptActionsCollectionMetadata;
                yield return MetaEntitiesCollectionMetadata;
                yield return TutorialsCollectionMetadata;
                yield return TutorialBlocksCollectionMetadata;
                yield return ContextualTutorialsCollectionMetadata;
                yield return ThemesCollectionMetadata;
                yield return NRThemesCollectionMetadata;
                yield return TestCasesCollectionMetadata;
                yield return TestCaseFoldersCollectionMetadata;
                yield return TestStubsCollectionMetadata;
                yield return CustomClientsCollectionMetadata;
                yield return CustomServicesCollectionMetadata;
                yield return PreviousScreenCollectionMetadata;
                yield return SentinelCollectionMetadata;
                // These last six are the descriptors for the collections backed by the fields in
                // this part of the class, in the order they are declared.
                yield return ScriptDependenciesCollectionMetadata;
                yield return EspaceConfigurationsCollectionMetadata;
                yield return FoldersCollectionMetadata;
                yield return DatabaseViewsCollectionMetadata;
                yield return InitialMetadataCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Decides whether a child kind may go in a given collection slot. Every explicit case
        /// needs two things to hold: the kind test for that slot, and childKind.IsAllowedIn(this).
        /// Most slots compare against one singleton Kind.Instance by reference, so only that exact
        /// kind object passes. For example, Entity.Kind.Instance offered to Structures fails,
        /// because it is not Structure.Kind.Instance. Any index without a case, such as
        /// TextResources, falls through to the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch(collectionIndex)
            {
                case CollectionIndex.JavaScript: return childKind == JavaScript.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.InvisibleStyleSheet: return childKind == InvisibleWebStyleSheet.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Processes: return childKind == Flows.Process.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.WebFlows: return childKind == Flows.WebFlow.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.NRWebFlows: return childKind == NRFlows.WebFlow.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.SMSFlows: return childKind == Flows.SMSFlow.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.UserActions: return childKind == Flows.UserAction.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.ServiceAPIMethods: return childKind == Flows.ServiceAPIMethod.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.ClientActionFlows: return childKind == NRFlows.ClientActionFlow.Kind.Instance && childKind.IsAllowedIn(this);
                // This slot uses a type test, not identity, so any kind derived from
                // AbstractSystemServerActionKind is accepted. The next line does the same for
                // client actions.
                case CollectionIndex.SystemActions: return childKind is Flows.AbstractSystemServerActionKind && childKind.IsAllowedIn(this);
                case CollectionIndex.SystemClientActions: return childKind is NRFlows.AbstractSystemClientActionKind && childKind.IsAllowedIn(this);
                case CollectionIndex.WebServices: return childKind == WebService.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.WebReferences: return childKind == WebReference.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Entities: return childKind == Entity.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Structures: return childKind == Structure.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.ClientVariables: return childKind == Variables.ClientVariable.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.SessionVariables: return childKind == Variables.SessionVariable.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.SiteProperties: return childKind == Variables.SiteProperty.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Timers: return childKind == Timer.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Roles: return childKind == Role.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.SystemRoles: return childKind == SystemRole.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.UserExceptions: return childKind == UserException.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.RoleExceptions: return childKind == RoleException.Kind.Instance && childKind.IsAllowedIn(this);
                // Image is written with its full global name here, unlike the other kinds in this
                // switch.
                case CollectionIndex.Images: return childKind == global::ServiceStudio.Model.Image.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Locales: return childKind == Locale.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Resources: return childKind == Resource.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Scripts: return childKind == Script.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.References: return childKind == Reference.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.AnonymousStructures: return childKind == AnonymousStructure.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.ListTypes: return childKind == ListType.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.EntityDiagrams: return childKind == Flows.EntityDiagram.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.UserScriptActions: return childKind == ScriptFlows.UserScriptAction.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.BuiltinScriptActions: return childKind == BuiltinScriptAction.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.MetaEntities: return childKind == MetaEntity.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Tutorials: return childKind == ScriptFlows.Tutorial.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.TutorialBlocks: return childKind == ScriptFlows.TutorialBlock.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.ContextualTutorials: return childKind == ScriptFlows.ContextualTutorial.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Themes: return childKind == Theme.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.NRThemes: return childKind == NewRuntime.Theme.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.TestCases: return childKind == TestFlows.TestCase.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.TestCaseFolders: return childKind == TestCaseFolder.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.TestStubs: return childKind == TestFlows.TestStub.Kind.Instance && childKind.IsAllowedIn(this);
                // CustomClients and CustomServices test the kind's type with is, so subclasses of
                // CustomClient.Kind or CustomService.Kind pass as well, not just one instance.
                case CollectionIndex.CustomClients: return childKind is CustomClient.Kind && childKind.IsAllowedIn(this);
                case CollectionIndex.CustomServices: return childKind is CustomService.Kind && childKind.IsAllowedIn(this);
                case CollectionIndex.PreviousScreen: return childKind == PreviousScreen.Kind.Instance && childKind.IsAllowedIn(this);
                // Sentinel accepts only ESpaceSentinel.Kind.Instance, and it still needs
                // IsAllowedIn to agree.
                case CollectionIndex.Sentinel: return childKind == ESpaceSentinel.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.ScriptDependencies: return childKind == ScriptDependency.Kind.Instance && childKind.IsAllowedIn(this);
                // The kind checked is EspaceConfigurations.Kind.Instance, the same type as the
                // lazily loaded property.
                case CollectionIndex.EspaceConfigurations: return childKind == EspaceConfigurations.Kind.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Folders: return childKind == ModelFolder.Kind.Instance && childKind.IsAllowedIn(this);
                // A type test, so every concrete subtype of AbstractReferenceableDatabaseViewKind
                // is allowed in DatabaseViews.
                case CollectionIndex.DatabaseViews: return childKind is AbstractReferenceableDatabaseViewKind && childKind.IsAllowedIn(this);
                // Compared against the singleton exposed by
                // AbstractObjectKind<InitialMetadata.Kind>, not a static Instance on
                // InitialMetadata.Kind itself, so a kind object obtained another way fails this
                // reference check.
                case CollectionIndex.InitialMetadata: return childKind == AbstractObjectKind<InitialMetadata.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                // BasicTypes and ESpace_Composites apply the same test, so any AbstractTypeKind
                // allowed in this ESpace passes for both slots. ESpace_Composites is not among the
                // descriptors that ChildCollections yields.
                case CollectionIndex.BasicTypes: return childKind is AbstractTypeKind && childKind.IsAllowedIn(this);
                case CollectionIndex.ESpace_Composites: return childKind is AbstractTypeKind && childKind.IsAllowedIn(this);
                // Any subtype of AbstractSystemExceptionKind is accepted. UserExceptions and
                // RoleExceptions, above, each accept only one kind instance.
                case CollectionIndex.SystemExceptions: return childKind is AbstractSystemExceptionKind && childKind.IsAllowedIn(this);
                // Only indices without an explicit case get here, so the base class decides for
                // them.
                default: return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
    }
}
