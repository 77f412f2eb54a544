/*
 * Models an exception-handling flow element that sits under a reference web flow and is read-only
 * in practice, so that it can appear in the model alongside its parent. Most members forward
 * inherited data to the interfaces the element has to satisfy. The nested Kind supplies its
 * metadata: tag name, display name, icon, editable properties and allowed parent. Kind also builds
 * instances when loading or merging and resolves references on import. The nested scope classes
 * and the two conversions tie the element into scope lookup and into conversion between kinds,
 * always naming this kind as the source or perceived target.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.UI;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Scope;
    using ServiceStudio.Undo;
    using ServiceStudio.Model.PropertyDescriptors;

    /// <summary>
    /// Implements six interfaces, and most of their members are explicit implementations over state
    /// kept by the abstract base.
    /// </summary>
    public sealed class ReferenceFlowExceptionHandlingFlow : AbstractReferenceFlowExceptionHandlingFlow, IOnExceptionActionSignature, IServerScreenFlowNode, IBreakpointable, ITopLevelReferenceElement, IServerExceptionHandler
    {
        /// <summary>
        /// The signature interface sees the same audit values as the element itself, since each of
        /// these getters reads straight from the inherited property.
        /// </summary>
        string IOnExceptionActionSignature.CreatedBy => CreatedBy;

        string IOnExceptionActionSignature.Description => Description;

        string IOnExceptionActionSignature.LastMergedBy => LastMergedBy;

        DateTime IOnExceptionActionSignature.LastMergedDate => LastMergedDate;

        string IOnExceptionActionSignature.LastModifiedBy => LastModifiedBy;

        DateTime IOnExceptionActionSignature.LastModifiedDate => LastModifiedDate;

        /// <summary>
        /// Writes through the interface go through SetName instead of a plain assignment, so
        /// renaming by either route takes the same path.
        /// </summary>
        string IOnExceptionActionSignature.Name { get => Name; set => SetName(value); }

        // The top-level reference members are handed on as ReferenceWebScreen, its sibling under a reference flow, holds them.
        public IList<ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }

        /// <summary>
        /// Unavailable only when at least one unavailable reference is recorded.
        /// </summary>
        public bool Unavailable {
            // A null list and an empty list both count as available; only a list holding at least
            // one key makes the element unavailable.
            get { return UnavailableReferences != null && !UnavailableReferences.IsEmpty(); }
        }

        /// <summary>
        /// Reference exception handlers are never hidden, and trying to change that always throws.
        /// </summary>
        public bool Hidden { get { return false; } set { throw new InvalidOperationException(); } }

        /// <summary>
        /// Never hidden, even when reached only through an indirect reference, in line with Hidden
        /// always being false.
        /// </summary>
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced { get { return false; } }

        bool IObjectWithWritableName.NameIsOptional { get { return false; } }
        /// <summary>
        /// Hands back the same name descriptor that Kind lists first among its properties.
        /// </summary>
        PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
            get { return DescriptionPropertyMetadata; }
        }

        string IObjectWithDescription.CompleteDescription {
            // The complete description adds nothing to the plain Description.
            get { return Description; }
        }

        public sealed override AbstractReferenceFlowExceptionHandlingFlowKind AbstractReferenceFlowExceptionHandlingFlowKind { get { return ReferenceFlowExceptionHandlingFlow.Kind.Instance; } }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the parent is some other type;
        /// Kind.IsAllowedInKind restricts the parent to a reference web flow.
        /// </summary>
        public ReferenceWebFlow Parent => (ReferenceWebFlow) GetParent();
        /// <summary>
        /// Passes both the typed parent and this element, so the action can work on the pair
        /// without looking the parent up again.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) => action.Execute(Parent, this);

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

        public sealed class Kind : AbstractReferenceFlowExceptionHandlingFlowKind<ReferenceFlowExceptionHandlingFlow.Kind>
        {
            public Kind()
            {
            }

            public override String TagName { get { return "ReferenceFlowExceptionHandlingFlow"; } }

            public override String DisplayName { get { return "On Exception"; } }

            /// <summary>
            /// Static, so the icon is loaded once for the type and shared by every instance.
            /// </summary>
            private static readonly Icon _icon = "ServiceStudio.Framework/Images/SystemEvent.ico".ToIcon();

            public override Icon Icon { get { return _icon; } }

            /// <summary>
            /// Loader and merge both use the private key-only constructor, which does not run
            /// OnAfterInit.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new ReferenceFlowExceptionHandlingFlow(key);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new ReferenceFlowExceptionHandlingFlow(key);

            /// <summary>
            /// Both checks must pass, and the parent kind must be the very ReferenceWebFlow kind
            /// instance, compared by reference.
            /// </summary>
            public override Boolean IsAllowedInKind(AbstractObjectKind parentKind) => BaseIsAllowedInKind(parentKind) && parentKind == ReferenceWebFlow.Kind.Instance;

            public override BridaNia.MetaModel.Enumerations.RuntimeKind RuntimeKind => BridaNia.MetaModel.Enumerations.RuntimeKind.PlatformDependent;

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.ReferenceFlowExceptionHandlingFlow;

            /// <summary>
            /// Yields twelve descriptor and metadata pairs lazily, in this fixed order, each time
            /// it is enumerated.
            /// </summary>
            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    // Only the third pair is specific to exception handling; the rest are the
                    // name, description, audit, original identity and signature hash fields.
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(HandlesAllErrorsPropertyDescriptor, HandlesAllErrorsPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                }
            }

            /// <summary>
            /// No runtime properties are declared for this kind.
            /// </summary>
            public override IEnumerable<Triplet<string, Boolean, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, Boolean, string>>();

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // Declares no child collections, so the element never owns children.
                    yield break;
                }
            }

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // The base lookup comes first; only when it returns null does the referer search
                // for a top-level reference or reference element by the original identifier
                // through the importer.
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, Boolean forReference)
            {
                // Base data is set first, then the top-level reference element adds its own
                // through the same setter; the cast is valid because self is always this kind's
                // instance.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement) self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }

        /// <summary>
        /// The typed overload only narrows the parent type and delegates, so both public
        /// constructors run the same initialization.
        /// </summary>
        public ReferenceFlowExceptionHandlingFlow(ReferenceWebFlow parent
                                                  , String name
                                                  , ObjectKey originalKey
                                                  )
            : this((IParent<ReferenceFlowExceptionHandlingFlow>) parent, name, originalKey)
        {
        }

        [ModelAPIConstructor]
        public ReferenceFlowExceptionHandlingFlow(IParent<ReferenceFlowExceptionHandlingFlow> parent
                                                  , String name
                                                  , ObjectKey originalKey
                                                  )
            : base(((IObject) parent).AsAbstractObject, name, originalKey)
        {
            // OnAfterInit runs while the write lock is held, and the finally block releases the
            // lock even if initialization throws.
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by Kind when loading or merging, where state is filled in later, so no lock is
        /// taken and OnAfterInit is not run.
        /// </summary>
        private ReferenceFlowExceptionHandlingFlow(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Rebuilds the element from undo data through the base constructor alone.
        /// </summary>
        public ReferenceFlowExceptionHandlingFlow(IUndoDeserializer reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Each call builds a new scope entry tied to the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new ReferenceFlowExceptionHandlingFlowScopeEntry(parent, context, this);

        /// <summary>
        /// The top-level scope cache is the nested cache class below.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() => new ReferenceFlowExceptionHandlingFlowScopeCache(this);

        /// <summary>
        /// The element is its own breakpoint target, so breakpoints attach here rather than to a
        /// parent or a referenced object.
        /// </summary>
        IBreakpointable IBreakpointable.BreakpointTarget => this;

        private class ReferenceFlowExceptionHandlingFlowScopeCache : AbstractReferenceFlowExceptionHandlingFlowScopeCache
        {
            private ReferenceFlowExceptionHandlingFlow Owner => (ReferenceFlowExceptionHandlingFlow) owner;

            public ReferenceFlowExceptionHandlingFlowScopeCache(ReferenceFlowExceptionHandlingFlow owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Adds no entries of its own beyond what the base cache provides.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private class ReferenceFlowExceptionHandlingFlowScopeEntry : AbstractReferenceFlowExceptionHandlingFlowScopeEntry
        {
            /// <summary>
            /// Typed view of the owning object; nothing in this class reads it yet.
            /// </summary>
            private ReferenceFlowExceptionHandlingFlow Owner => (ReferenceFlowExceptionHandlingFlow) OwnerObject;

            public ReferenceFlowExceptionHandlingFlowScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceFlowExceptionHandlingFlow owner)
                : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Converts from this kind to its reference web flow parent kind while keeping this kind as
        /// the perceived target.
        /// </summary>
        public sealed class FromReferenceFlowExceptionHandlingFlowToReferenceWebFlowConversion : FromTopLevelReferenceElementToTopLevelReferenceElementParentConversion<FromReferenceFlowExceptionHandlingFlowToReferenceWebFlowConversion>
        {
            public override AbstractObjectKind SourceKind => ReferenceFlowExceptionHandlingFlow.Kind.Instance;

            public override AbstractObjectKind TargetKind => ReferenceWebFlow.Kind.Instance;

            public override AbstractObjectKind PerceivedTargetKind => ReferenceFlowExceptionHandlingFlow.Kind.Instance;
        }

        /// <summary>
        /// Converts from this kind to the Reference kind; as with the parent conversion, the
        /// perceived target stays this kind.
        /// </summary>
        public sealed class FromReferenceFlowExceptionHandlingFlowToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceFlowExceptionHandlingFlowToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind => ReferenceFlowExceptionHandlingFlow.Kind.Instance;

            public override AbstractObjectKind TargetKind => Reference.Kind.Instance;

            public override AbstractObjectKind PerceivedTargetKind => ReferenceFlowExceptionHandlingFlow.Kind.Instance;
        }
    }
}
