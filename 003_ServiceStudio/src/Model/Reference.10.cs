using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Verify;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;

using BridaNia.Internal.Db;
using AbstractMasterFolder = ServiceStudio.Model.MasterFolder;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ReferenceWebFlow = ServiceStudio.Model.NewRuntime.ReferenceWebFlow;
using ReferenceTheme = ServiceStudio.Model.NewRuntime.ReferenceTheme;
using System.Linq.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using ServiceStudio.DragDrop;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.CopyPaste;

namespace ServiceStudio.Model
{
    public sealed partial class Reference : AbstractObject, ITopLevelReferenceElementParent, IReferer
    {
        private AbstractScopeCache _scopeCache;
        public sealed partial class Kind : AbstractObjectKind<Kind>
        {
            static Kind()
            {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/BridaNia.ico");
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // References can only be placed directly under an eSpace.
                return BaseIsAllowedInKind(parentKind) && parentKind == ESpace.Kind.Instance;
            }

            public override bool IsShownInESpaceTree { get { return true; } }

            public override bool IsCompilationUnit { get { return true; } }

            public override int HelpId { get { return 1017; } }

            public override bool StoresTextResources { get { return false; } }

            public override string DocName { get { return "Reference"; } }

            public override bool DocSummary { get { return true; } }

            public override bool IsESpaceTreeGroupOwner { get { return true; } }

            public override bool MergeNotRequiredToBringAllChildren => true;

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ReferenceModel; } }

            /// <summary>
            /// This order fixes the order in which properties are listed.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceKeyPropertyDescriptor, ReferenceKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceKindPropertyDescriptor, ReferenceKindPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceHashPropertyDescriptor, ReferenceHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(JQueryVersionPropertyDescriptor, JQueryVersionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(EspaceTypePropertyDescriptor, EspaceTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceTypePropertyDescriptor, ReferenceTypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(IsMobilePluginPropertyDescriptor, IsMobilePluginPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByToolPropertyDescriptor, CreatedByToolPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // References expose no runtime properties.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// This order fixes the order in which child collections are listed.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ReferenceProcessesCollectionMetadata;
                    yield return ReferenceWebFlowsCollectionMetadata;
                    yield return ReferenceNRWebFlowsCollectionMetadata;
                    yield return ReferenceActionsCollectionMetadata;
                    yield return ReferenceServiceAPIMethodsCollectionMetadata;
                    yield return ReferenceClientActionsCollectionMetadata;
                    yield return ReferenceEntitiesCollectionMetadata;
                    yield return ReferenceStructuresCollectionMetadata;
                    yield return ReferenceRolesCollectionMetadata;
                    yield return ReferenceImagesCollectionMetadata;
                    yield return ReferenceExtensionContentCollectionMetadata;
                    yield return ReferenceThemesCollectionMetadata;
                    yield return NRReferenceThemesCollectionMetadata;
                    yield return ReferenceScriptsCollectionMetadata;
                    yield return ReferenceResourcesCollectionMetadata;
                    yield return SentinelCollectionMetadata;
                    yield return ReferenceFoldersCollectionMetadata;
                    yield return ReferenceDatabaseViewsCollectionMetadata;
                }
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // The base data is set first, then the reference adds its own.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((Reference)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                // Child kinds that are not top-level reference elements only need the base check.
                // Top-level ones must also pass this reference's own import rules.
                return base.AllowImportOf(self, childKind, childAdditionalDataGetter) && (!childKind.IsTopLevelReferenceElement || ((ITopLevelReferenceElementParent)self).AllowImportOf(childKind, childAdditionalDataGetter));
            }
        }

        /// <summary>
        /// These keys are created in memory, so they are unique within one process and are not
        /// meant to be persisted.
        /// </summary>
        public static readonly ObjectKey ReferenceWebFlowsPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceNRWebFlowsPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceActionsPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceServiceAPIMethodsPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceClientActionsPath = ObjectKey.NewKey();
        public static readonly ObjectKey ReferenceEntitiesPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceStructuresPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceRolesPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceImagesPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceExtensionContentPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceThemesPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceScriptsPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceResourcesPath = ObjectKey.NewKey();

        public static readonly ObjectKey ReferenceFoldersPath = ObjectKey.NewKey();

        /// <summary>
        /// True only when the reference kind is System; the WithSystemStructure filters below test
        /// the same flag on each child.
        /// </summary>
        public bool FromSystemStructure
        {
            get { return ReferenceKind == ReferenceKind.System; }
        }

        public IEnumerable<ReferenceProcess> ExtensionsWithSystemStructure
        {
            get { return ReferenceProcesses.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceWebFlow> ObsoleteExtensionsWithSystemStructure
        {
            get { return ReferenceWebFlows.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<NewRuntime.ReferenceWebFlow> ExtensionsNRWithSystemStructure
        {
            get { return ReferenceNRWebFlows.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceAction> ClientActionsWithSystemStructure
        {
            get { return ReferenceActions.Where(x => x.FromSystemStructure); }
        }
        public IEnumerable<ReferenceServiceAPIMethod> ServerActionsWithSystemStructure
        {
            get { return ReferenceServiceAPIMethods.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceClientAction> WebBlocksWithSystemStructure
        {
            get { return ReferenceClientActions.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceEntity> EntitiesWithSystemStructure
        {
            get { return ReferenceEntities.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceStructure> StructuresWithSystemStructure
        {
            get { return ReferenceStructures.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceRole> RolesWithSystemStructure
        {
            get { return ReferenceRoles.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceImage> ResourcesWithSystemStructure
        {
            get { return ReferenceImages.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceTheme> StylesWithSystemStructure
        {
            get { return ReferenceThemes.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ServiceStudio.Model.NewRuntime.ReferenceTheme> NewStylesWithSystemStructure
        {
            get { return NRReferenceThemes.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceScript> ScriptsWithSystemStructure
        {
            get { return ReferenceScripts.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceResource> ResourceFilesWithSystemStructure
        {
            get { return ReferenceResources.Where(x => x.FromSystemStructure); }
        }

        public IEnumerable<ReferenceModelFolder> ReferenceFoldersWithSystemStructure
        {
            get { return ReferenceFolders.Where(x => x.FromSystemStructure); }
        }
        public IEnumerable<ReferenceDatabaseView> ReferenceDbViewsWithSystemStructure => ReferenceDatabaseViews.Where(x => x.FromSystemStructure);

        public override ISSReadOnlyCollection<IReferedInScope> VariablesInMicroflowScope
        {
            get
            {
                // Roles, actions and client actions are the only children that microflows inside
                // this reference can see in scope.
                var result = new DeferredSSCollection<IReferedInScope>();
                result.Push(ReferenceRoles);
                result.Push(ReferenceActions);
                result.Push(ReferenceClientActions);
                return result.AsReadOnly();
            }
        }

        public AbstractMasterFolder MasterFolder
        {
            get
            {
                // Walk up through any nesting of reference folders until reaching the first folder
                // that is not one.
                AbstractModelFolder current = this.Folder;
                ReferenceModelFolder subRef = current as ReferenceModelFolder;
                while (subRef != null)
                {
                    current = subRef.Folder;
                    subRef = current as ReferenceModelFolder;
                }
                // Returns null when the top folder reached is not a master folder, for example
                // when the reference has no folder.
                AbstractMasterFolder folder = current as AbstractMasterFolder;
                if (folder == null) return null;
                return folder;
            }
        }


        #region Scope


        public override ScopeEntry ScopeEntryForChildren(ScopeEntry parent, AbstractObject context)
        {
            // A collaborative user gets its own kind of scope entry; all other users get the plain
            // reference scope entry.
            if (IsInCollaborativeUser)
            {
                return this.ToScopeEntry(parent, context, new CollaborativeReferenceScopeEntry(parent, context, this));
            }
            return this.ToScopeEntry(parent, context, new ReferenceScopeEntry(parent, context, this));
        }

        /// <summary>
        /// Tenant-identifier checks are added only when the reference sits directly in a master
        /// folder; any other folder adds nothing.
        /// </summary>
        static partial void AbstractObjectAddTenantIdChecksForReference(List<Action<VerifyMessage>> result, AbstractModelFolder folder)
        {
            if (folder is MasterFolder folderMaster)
                folderMaster.AddTenantIdChecksForReferences(result);
        }

        #endregion

        public override IEnumerable<global::ServiceStudio.Model.Interfaces.IObject> Referers
        {
            // A reference is never reported as being used by anything, so this always yields an
            // empty sequence.
            get { yield break; }
        }

        public override AbstractScopeCache ScopeCache
        {
            // The scope cache is created lazily on first access and then reused.
            get { return _scopeCache ?? (_scopeCache = new ReferenceScopeCache(this)); }
        }

        private class ReferenceScopeCache : AbstractObjectScopeCache
        {
            private Reference Owner { get { return (Reference)owner; } }

            public ReferenceScopeCache(Reference owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();

                // Only actions and client actions are added to the cache, and each collection is
                // skipped when its metadata is excluded.
                if (!AvoidEntry(ReferenceActionsCollectionMetadata))
                {
                    Owner.ReferenceActions.Apply(obj => { Add(obj); });
                }
                if (!AvoidEntry(ReferenceClientActionsCollectionMetadata))
                {
                    Owner.ReferenceClientActions.Apply(obj => { Add(obj); });
                }
            }
        }

        private class ReferenceScopeEntry : AbstractObjectScopeEntry
        {
            private Reference Owner { get { return (Reference)OwnerObject; } }

            public ReferenceScopeEntry(ScopeEntry parent, AbstractObject context, Reference owner)
                : base(parent, context, owner)
            { }

            protected override IEnumerable<ScopeEntry> GetChildren()
            {
                // in the microflow diagram we need see also all Roles in reference microflows
                return base.GetChildren().Concat(Owner.ReferenceRoles.VisibleScopeEntries(this, context));
            }
        }

        #region Processes

        public bool HasProcesses
        {
            get
            {
                // True only when none of the three process-like collections holds a system item.
                // The name reads the other way, so callers depend on this negated meaning.
                return !this.ExtensionsWithSystemStructure.Any() && !this.ObsoleteExtensionsWithSystemStructure.Any() && !this.ExtensionsNRWithSystemStructure.Any();
            }
        }

        #endregion

        #region P&B

        public bool HasPresentationAndBehavior
        {
            get
            {
                // Same negated rule as HasProcesses: true when no client action, server action or
                // web block comes from the system structure.
                return !this.ClientActionsWithSystemStructure.Any() && !this.ServerActionsWithSystemStructure.Any() && !this.WebBlocksWithSystemStructure.Any();
            }
        }

        #endregion

        #region Server Data

        public bool HasServerData
        {
            get
            {
                // True when no entity, structure or role comes from the system structure.
                return !this.EntitiesWithSystemStructure.Any() && !this.StructuresWithSystemStructure.Any() && !this.RolesWithSystemStructure.Any();
            }
        }

        #endregion

        #region Resources

        public bool HasResources
        {
            get
            {
                // True when none of the five resource kinds, old and new themes included, holds a
                // system item.
                return !this.ResourcesWithSystemStructure.Any() && !this.StylesWithSystemStructure.Any() && !NewStylesWithSystemStructure.Any() && !this.ScriptsWithSystemStructure.Any() && !this.ResourceFilesWithSystemStructure.Any();
            }
        }

        #endregion

        #region ExtensionContent
        public bool HasExtensionContent
        {
            get
            {
                // True when the extension content has no attributes, following the same negated
                // pattern as the other Has flags.
                return !this.ReferenceExtensionContent.Attributes.Any();
            }
        }
        #endregion

        #region Comparer

        private sealed class Comparer : IComparer<AbstractObject>
        {
            internal static readonly Comparer Instance = new Comparer();

            private Comparer() { }

            /// <summary>
            /// Service Center references sort ahead of every other reference. Any other pair,
            /// including non-references, compares equal, so a stable sort keeps their existing
            /// order.
            /// </summary>
            public int Compare(AbstractObject x, AbstractObject y)
            {
                if (x is Reference xReference && y is Reference yReference)
                {
                    // When both are Service Center references, x still wins with -1, so the
                    // ordering is not symmetric for that pair.
                    if (xReference.IsServiceCenterReference)
                    {
                        return -1;
                    }
                    else if (yReference.IsServiceCenterReference)
                    {
                        return 1;
                    }
                }
                return 0;
            }
        }
        #endregion

        /// <summary>
        /// Any referent change made through this object invalidates caches for the whole session.
        /// </summary>
        bool IReferer.InvalidatesCacheThroughoutSession => true;

        bool IReferer.TryAddReferent(global::ServiceStudio.Model.Interfaces.IObject value) => TryAddReferent(value);

        bool IReferer.TryRemoveReferent(global::ServiceStudio.Model.Interfaces.IObject value) => TryRemoveReferent(value);

        private sealed class TenantIdChecker : RecursiveVisitor
        {
            private readonly AbstractReferenceAction referenceAction;
            private readonly Reference reference;
            private readonly Action<VerifyMessage> addMessage;

            /// <summary>
            /// Children are visited in declared order, so messages are reported in a stable order.
            /// </summary>
            public override bool NeedsChildrenInOrder => true;

            /// <summary>
            /// Plain attributes cannot hold a record type worth checking, so their children are
            /// skipped.
            /// </summary>
            public override VisitorResult OnEnter(AbstractAttribute attribute) => VisitorResult.SkipChildren;

            /// <summary>
            /// Anonymous structure attributes are followed into their declared type so records
            /// nested inside them are still checked; with no type, the default visitor behaviour
            /// applies.
            /// </summary>
            public override VisitorResult OnEnter(AnonymousStructureAttribute anonAttribute)
            {
                if (anonAttribute.Type != null)
                    return anonAttribute.Type.Accept(this);

                return base.OnEnter(anonAttribute);
            }

            public override VisitorResult OnEnter(AbstractNamedRecord recordObject)
            {
                // A referenced entity that belongs to a different reference is not checked here;
                // only entities owned by this reference can report a tenant-identifier mismatch.
                if (recordObject is ReferenceEntity refEntity && !refEntity.Parent.Equals(reference)) return VisitorResult.SkipChildren;
                // An error is raised when the entity's tenant-identifier visibility differs from
                // its original value, because the action's parameter record type would no longer
                // match what the referenced module exposes.
                if (recordObject is ReferenceEntity refRec && refRec.OriginalShowTenantIdentifier != refRec.ShowTenantIdentifier)
                {
                    addMessage(new VerifyMessage(reference, VerifyMessageId.ErrorExtensionActionParameterRecordType, referenceAction.Name, reference.Name, refRec.Name));
                }
                // Children of a record are never visited; each record is checked on its own and
                // nested content is not walked.
                return VisitorResult.SkipChildren;
            }

            public TenantIdChecker(AbstractReferenceAction referenceAction, Reference reference, Action<VerifyMessage> addMessage)
            {
                this.referenceAction = referenceAction;
                this.reference = reference;
                this.addMessage = addMessage;
            }
        }
    }
}
