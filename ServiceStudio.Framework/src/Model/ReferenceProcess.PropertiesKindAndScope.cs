/*
 * Describes a reference process: the properties it shows, how it reacts to changes, and how it
 * fits into the model. Its property descriptor lists are static, built once on first use and
 * shared by every instance. Start-up, merge, import, child moves and signature loading all resync
 * its process actions through RefreshProcessActions. Changes to the name, label or image clear the
 * hashes, verify caches or icon cache that depend on them. The nested Kind class holds the
 * type-level metadata, and the scope classes make its input and output parameters visible in
 * scope.
 */
using static global::ServiceStudio.Model.Variables;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NameClashing;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Hashes;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceProcess :
        AbstractObject,
        IProcess,
        IReferedInScope
    {
        /// <summary>
        /// Cached icon passed by reference to GetEffectiveIcon; InnerOnPropertyUpdate sets it back
        /// to Icon.Empty when the image property changes.
        /// </summary>
        private Icon icon;
        /// <summary>
        /// These three lists are static, so every ReferenceProcess instance shares the same
        /// descriptor lists once they are built.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built on first access and reused afterwards; the four trailing wrappers expose
                // the child collections, listed in the same order as the collections that
                // Kind.Children yields.
                return specificProperties ?? (specificProperties =
                new List<IPropertyDescriptor>
                {
                    NamePropertyDescriptor,
                    DescriptionPropertyDescriptor,
                    LabelPropertyDescriptor,
                    ExposeEntityPropertyDescriptor,
                    ImagePropertyDescriptor,
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    OriginalKeyPropertyDescriptor,
                    OriginalNamePropertyDescriptor,
                    FullSignatureHashPropertyDescriptor,
                    CompatibilitySignatureHashPropertyDescriptor,
                    FolderPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, "OutputParameters"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ProcessActions, "ProcessActions"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceActivities, "ReferenceActivities"),
                });
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type makes the null checks and list building atomic, so
                // concurrent first callers cannot each build and publish a separate list.
                lock (typeof(ReferenceProcess))
                {
                    // Nothing in this class adds to inheritedProperties, so here it only
                    // contributes an empty prefix to the combined list.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        // Built once: later changes to specificProperties are not reflected unless
                        // propertyCollection is reset to null.
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Reordering runs after both lists are merged so that the original-name
                        // descriptor, twelfth in the specific list, ends up next to the name
                        // descriptor.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // Renaming the process changes the compilation interface of its action signatures, so
            // their cached hashes of that type are dropped; only direct children are visited.
            if (metadata == NamePropertyMetadata)
            {
                this.GetDirectChildrenOfType<AbstractActionSignature>().Apply(
                    o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
                return;
            }
        }

        public override void OnAfterInit()
        {
            base.OnAfterInit();
            // Runs after base initialization so that the process actions are synchronized against
            // a fully initialized object.
            RefreshProcessActions();
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            // Merged or imported objects may bring a different set of parameters or activities, so
            // the process actions are synchronized again; other refresh reasons skip this.
            if (reason == RefreshReason.MergedObject || reason == RefreshReason.ImportedObject)
            {
                RefreshProcessActions();
            }
            // A label change alters the displayed name, so every referring object must refresh any
            // cached verify messages and its own reference to this process.
            if (wasSet(LabelPropertyMetadata))
            {
                GetRefererCompoundKeys().Apply(refererCompoundKey => 
                    {
                        // Each referer's compound key is resolved to an object key so the owning
                        // eSpace can clear only the cache entries that hold messages for it.
                        OwnerESpace.InvalidateVerifyCacheIfContainsMessages(CompoundKeyResolver.GetObjectKey(refererCompoundKey, this));
                    }
                );
                Referers.Apply(referer => referer.OnReferedObjectNameChangeWhenLoaded(this));
            }
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            // Only a reorder of children (ChildMoved) triggers a resync here; other collection
            // updates rely on the base handling.
            if (reason == UpdateReason.ChildMoved)
            {
                RefreshProcessActions();
            }
        }

        public override void OnAfterSignatureDeserialization()
        {
            base.OnAfterSignatureDeserialization();
            // After the signature is loaded from storage the process actions are rebuilt to match
            // it.
            RefreshProcessActions();
        }

        public void RefreshProcessActions()
        {
            // Single entry point used by every lifecycle hook in this class, so any change to the
            // sync logic belongs in SynchronizeProcessActions.
            AbstractProcessAction.SynchronizeProcessActions(this);
        }

        #region IProcess Members

        IEnumerable<AbstractProcessInput> IProcess.InputParameters
        {
            // Cast is lazy: each element is converted only as the caller enumerates, and a
            // non-matching element fails at that point.
            get { return InputParameters.Cast<AbstractProcessInput>(); }
        }

        IEnumerable<AbstractProcessOutput> IProcess.OutputParameters
        {
            get { return OutputParameters.Cast<AbstractProcessOutput>(); }
        }

        public bool MayAddNewParameter
        {
            // Parameters of a reference process are not user-editable, so this always reports
            // false.
            get { return false; }
        }

        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
        }

        #endregion

        /// <summary>
        /// Always visible; the setter throws InvalidOperationException, so callers must not try to
        /// hide a reference process.
        /// </summary>
        public bool Hidden
        {
            get { return false; }
            set { throw new InvalidOperationException(); }
        }

        #region IReferedInScope Members

        public ISSCollection<SyntheticEntity> ProcessEntities
        {
            // Returns an empty collection on every call rather than holding process entities.
            get { return Collections.EmptyCollection<SyntheticEntity>(); }
        }

        /// <summary>
        /// Removes attributes of the first process entity that match no input parameter by name,
        /// leaving the handler's fixed attribute names untouched. Example: attributes {fixed...,
        /// OrderId, Old} with input OrderId leaves OrderId and deletes Old.
        /// </summary>
        public void RemoveUnusedEntityAttributes()
        {
            List<EntityAttribute> attributesToRemove = new List<EntityAttribute>();
            foreach (EntityAttribute att in ProcessEntities.First()
                .Attributes.Where(att => !AutoRegistryType<ProcessInputHandler>.Instance.GetFixedProcessEntityAttributeNames().Contains(att.Name)))
            {
                if (InputParameters.FirstOrDefault(inp => inp.Name == att.Name) == null)
                {
                    attributesToRemove.Add(att);
                }
            }
            // Deletion is done in a second loop so the attribute collection is not modified while
            // the first loop is enumerating it.
            foreach (EntityAttribute att in attributesToRemove)
            {
                att.Delete();
            }
        }

        /// <summary>
        /// Aligns attribute order with input parameter order, with input i matched to attribute i +
        /// 4.
        /// </summary>
        public void ReorderEntityAttributes()
        {
            for (int i = 0; i < InputParameters.Count; i++)
            {
                // The count check stops at the end of the attribute list. Example: input 0 named A
                // while attribute 4 is B moves the attribute named A to index 4.
                if (ProcessEntities.First().Attributes.Count > (i + 4) && 
                    (InputParameters[i].Name !=
                    ProcessEntities.First().Attributes[i + 4].Name))
                {
                    ProcessEntities.First().Attributes.ChangeIndex(ProcessEntities.First().Attributes.First(att => att.Name == InputParameters[i].Name), i + 4, false);
                }
            }
        }

        #endregion

        public override Icon Icon
        {
            get
            {
                // GetEffectiveIcon works from the base icon and may fill the icon field passed by
                // reference, which InnerOnPropertyUpdate clears.
                return
                    this.GetEffectiveIcon(base.Icon, ref icon);
            }
        }

        protected override void ForEachNameUsedInReferenceDependentChildren(System.Action<AbstractObject> action)
        {
            base.ForEachNameUsedInReferenceDependentChildren(action);
            // Unlike the hash invalidation above, this visits every descendant activity element
            // action, not just direct children, so nested ones are included in name checks.
            this.GetAllChildrenOfType<AbstractActivityElementAction>().Apply(obj => action(obj));
        }

        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);

            // Keeps the original-name descriptor next to the name descriptor after the base
            // ordering has been applied.
            properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        }

        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);

            // Only an image change makes the cached icon stale; other property updates keep it.
            if (metadata == ImagePropertyMetadata)
            {
                icon = Icon.Empty;
            }
        }

        #region static data

        public sealed partial class Kind : AbstractObjectKind<Kind>
        {
            private static readonly Icon _icon;
            static Kind()
            {
                // Loaded once in the static constructor and shared by every lookup of the kind's
                // icon.
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Process.ico");
            }

            public override string TagName
            {
                get { return "ReferenceProcess"; }
            }

            public override string DisplayName
            {
                get { return "Process"; }
            }

            public override Icon Icon
            {
                get { return _icon; }
            }

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceProcess(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new ReferenceProcess(key);
            }

            protected override string ESpaceTreeFolder
            {
                get { return "Processes"; }
            }

            public override string ESpaceTreeTab
            {
                get { return "Processes"; }
            }

            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                return ESpaceTreeTab;
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both the base rule and the parent check must pass, so a reference process can
                // only sit under a Reference.
                return BaseIsAllowedInKind(parentKind) &&
                    parentKind == AbstractObjectKind<Reference.Kind>.Instance;
            }

            public override bool IsShownInESpaceTree
            {
                get
                {
                    return true;
                }
            }

            public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind
            {
                get
                {
                    return BridaNia.MetaModel.Enumerations.RuntimeKind.REFERENCEPROCESS;
                }
            }

            public override Int32 PropertyHelpId
            {
                get { return 17016; }
            }

            public override Int32 HelpId
            {
                get { return 17114; }
            }

            public override bool StoresTextResources
            {
                get { return false; }
            }

            public override string DocName
            {
                get { return "ProcessReference"; }
            }

            public override bool DocSummary
            {
                get { return true; }
            }

            public override bool IsTopLevelReferenceElement
            {
                get { return true; }
            }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return BridaNia.Model.Implementation.SoftwareUnitClass.Owner_ReferenceProcess; }
            }

            /// <summary>
            /// Yields each scalar property with its metadata, in the same order as the specific
            /// descriptor list but without the child collection wrappers.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ExposeEntityPropertyDescriptor, ExposeEntityPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }

            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // Declares no runtime properties for this kind.
                    return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// The four child collections; their order matches the
            /// ChildrenWrapperPropertyDescriptor entries.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ReferenceProcess.InputParametersCollectionMetadata;
                    yield return ReferenceProcess.OutputParametersCollectionMetadata;
                    yield return ReferenceProcess.ProcessActionsCollectionMetadata;
                    yield return ReferenceProcess.ReferenceActivitiesCollectionMetadata;
                }
            }

            public override bool AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                // Any child kind must pass the base check; top-level reference element kinds must
                // also pass the ImportExtensions check, with self cast to
                // ITopLevelReferenceElementParent.
                return base.AllowImportOf(self, childKind, childAdditionalDataGetter) &&
                    (!childKind.IsTopLevelReferenceElement || ImportExtensions.AllowImportOf((ITopLevelReferenceElementParent)self, childKind, childAdditionalDataGetter));
            }

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // The ImportExtensions lookup runs only when the base returns null, using the
                // referer, the originally referred identifier and the importer.
                return base.CreateReferenceOnImport(args) ??
                    ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            protected override void SetAdditionalData(AbstractObject self, System.Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // After the base data is set, self is cast to ITopLevelReferenceElement so the
                // element can add its own import data.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }

        /// <summary>
        /// Conversion that turns a ReferenceProcess into a Reference while it is still perceived as
        /// a ReferenceProcess, as the three kind overrides state.
        /// </summary>
        public sealed class FromReferenceProcessToReferenceConversion :
            FromTopLevelReferenceElementToReferenceConversion<FromReferenceProcessToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return ReferenceProcess.Kind.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return Reference.Kind.Instance; }
            }

            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return AbstractObjectKind<ReferenceProcess.Kind>.Instance; }
            }
        }

        #endregion

        #region accessory classes

        /// <summary>
        /// Fills the scope cache of a reference process with its parameters so they can be resolved
        /// by name.
        /// </summary>
        private class ReferenceProcessScopeCache : AbstractObjectScopeCache
        {
            private new ReferenceProcess Owner
            {
                get
                {
                    // Casts the base owner to the concrete type; the constructor only accepts a
                    // ReferenceProcess, so the cast holds for instances built here.
                    return (ReferenceProcess)base.owner;
                }
            }

            public ReferenceProcessScopeCache(ReferenceProcess owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Base entries come first; then inputs and outputs are added unless AvoidEntry
            /// excludes their collection.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();

                if (!AvoidEntry(ReferenceProcess.InputParametersCollectionMetadata))
                {
                    Owner.InputParameters.Apply(obj =>
                    {
                        Add(obj);
                    });
                }
                if (!AvoidEntry(ReferenceProcess.OutputParametersCollectionMetadata))
                {
                    Owner.OutputParameters.Apply(obj =>
                    {
                        Add(obj);
                    });
                }
            }
        }

        /// <summary>
        /// Scope entry whose Owner property returns the owning object already cast to
        /// ReferenceProcess.
        /// </summary>
        private class ReferenceProcessScopeEntry : AbstractObjectScopeEntry
        {
            private new ReferenceProcess Owner
            {
                get
                {
                    return (ReferenceProcess)base.OwnerObject;
                }
            }

            public ReferenceProcessScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceProcess owner)
                : base(parent, context, owner)
            {
            }
        }

        #endregion
    }
}
