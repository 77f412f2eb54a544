/*
 * Models a single theme value (a name, a value and a display name) that sits under a reference
 * theme, which can be either of the two ReferenceTheme types. The nested Kind describes the
 * element to the model machinery: its tag, the parents it allows, its three properties, and that
 * it has no children. Kind also creates bare instances by key during load and merge. Visitor,
 * action and scope calls are sent back to this instance, and the private scope cache and entry
 * types add nothing beyond their bases.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public sealed class ReferenceThemeValues : AbstractThemeValues, IReferenceElement {
        public sealed override AbstractThemeValuesKind AbstractThemeValuesKind => ReferenceThemeValues.Kind.Instance;

        public override bool IsUserVisible => false;

        /// <summary>
        /// GetParent is cast to IParent&lt;ReferenceThemeValues&gt;, so a parent that does not
        /// implement that interface throws InvalidCastException here.
        /// </summary>
        public IParent<ReferenceThemeValues> Parent => (IParent<ReferenceThemeValues>) GetParent();

        public sealed override void Execute(ParentDependentAction action) => action.Execute(Parent, this);

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

        /// <summary>
        /// Both ReferenceTheme overloads forward to the IParent constructor; the cast succeeds only
        /// if that theme type implements IParent&lt;ReferenceThemeValues&gt;.
        /// </summary>
        public ReferenceThemeValues(ReferenceTheme parent)
            : this((IParent<ReferenceThemeValues>) parent) { }
        public ReferenceThemeValues(ServiceStudio.Model.NewRuntime.ReferenceTheme parent)
            : this((IParent<ReferenceThemeValues>) parent) { }

        public ReferenceThemeValues(IParent<ReferenceThemeValues> parent)
            : base(parent.AsAbstractObject) {
            // OnAfterInit runs under the write lock, and the finally block releases the lock even
            // if initialisation throws.
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Bare key-only instance used by Kind's loader and merge factories; it gets no parent and
        /// OnAfterInit does not run.
        /// </summary>
        private ReferenceThemeValues(ObjectKey key)
            : base(key) { }

        [ModelAPIConstructor]
        internal ReferenceThemeValues(IParent<ReferenceThemeValues> parent, ObjectKey key)
            : base(parent.AsAbstractObject, key) {
            // Same locked initialisation as the public parent constructor, but with a
            // caller-supplied key.
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Restores the object from undo data; unlike the parent constructors it does not call
        /// OnAfterInit.
        /// </summary>
        public ReferenceThemeValues(Undo.IUndoDeserializer reader)
            : base(reader) { }

        public sealed class Kind : AbstractThemeValuesKind<Kind> {
            public override string TagName => "ReferenceThemeValues";

            public override string DisplayName => "ReferenceThemeValues";

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) => new ReferenceThemeValues(key);

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) => new ReferenceThemeValues(key);

            /// <summary>
            /// A parent kind passes only if the base check succeeds and it is the AbstractThemeKind
            /// instance of either ReferenceTheme.Kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) => BaseIsAllowedInKind(parentKind) &&
                                                                                  (parentKind == AbstractThemeKind<ReferenceTheme.Kind>.Instance ||
                                                                                   parentKind == ServiceStudio.Model.NewRuntime.AbstractThemeKind<ServiceStudio.Model.NewRuntime.ReferenceTheme.Kind>.Instance);


            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature => ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditor;

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => BridaNia.Model.Implementation.SoftwareUnitClass.styles;

            /// <summary>
            /// Yields the descriptor and metadata pairs for name, value and display name, in that
            /// order, all taken from AbstractThemeValues.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractThemeValues.PropertyNamePropertyDescriptor, AbstractThemeValues.PropertyNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractThemeValues.PropertyValuePropertyDescriptor, AbstractThemeValues.PropertyValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractThemeValues.PropertyDisplayNamePropertyDescriptor, AbstractThemeValues.PropertyDisplayNamePropertyMetadata);
                }
            }

            /// <summary>
            /// No runtime properties and no child collections, so this element is always a leaf.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            public override IEnumerable<CollectionMetadata> Children => Enumerable.Empty<CollectionMetadata>();
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new ReferenceThemeValuesScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new ReferenceThemeValuesScopeCache(this);
        }

        /// <summary>
        /// The merge id is built from this object and its PropertyName, so PropertyName takes part
        /// in matching during a merge.
        /// </summary>
        protected override ServiceStudio.Hashes.MergeId InnerGetMergeId() {
            return new ServiceStudio.Hashes.MergeId(this, PropertyName);
        }

        private class ReferenceThemeValuesScopeCache : AbstractThemeValuesScopeCache {
            private ReferenceThemeValues Owner => (ReferenceThemeValues)this.owner;

            public ReferenceThemeValuesScopeCache(ReferenceThemeValues owner) : base(owner) {
            }

            /// <summary>
            /// Only calls the base; this cache adds no scope entries of its own.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        private class ReferenceThemeValuesScopeEntry : AbstractThemeValuesScopeEntry {
            private ReferenceThemeValues Owner => (ReferenceThemeValues)this.OwnerObject;

            public ReferenceThemeValuesScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceThemeValues owner) : base(parent, context,
                owner) {
            }
        }
    }
}
