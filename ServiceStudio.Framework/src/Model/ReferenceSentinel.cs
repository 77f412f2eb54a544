/*
 * Defines a hidden model node that sits only under a Reference and takes its name from that
 * parent, plus the Kind metadata used to load, merge and place it. Its overrides keep it out of
 * user deletion, visibility, find, diff, merge units and the eSpace tree. Instances are created
 * from a parent, with or without a given object key; from a bare key by the Kind's factories; or
 * from undo data. The parent-based paths run OnAfterInit under a write lock. Visitor calls,
 * parent-dependent actions and scope lookups are routed to this concrete type, and the
 * cache-invalidation hook for referers is a no-op.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;

using BridaNia.Internal.Db;
using ServiceStudio.DragDrop;

using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Commands;

using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.Model;

using BridaNia.Internal.Db;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Properties;

namespace ServiceStudio.Model
{
    /// <summary>
    /// A node that users cannot delete, find or see, whose name comes from its Reference parent at
    /// each read rather than from stored text.
    /// </summary>
    public sealed class ReferenceSentinel : AbstractObject, IReferedInScope, IReferedByName
    {
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractObjectKind<Kind>.Instance; }
        }

        /// <summary>
        /// Returns false unconditionally, so no user delete command can remove this node on its
        /// own.
        /// </summary>
        public override bool CanBeUserDeleted
        {
            get { return false; }
        }
        
        public override bool IsUserVisible
        {
            get { return false; }
        }
        
        /// <summary>
        /// Returns false, so this node is not handled as a separate merge unit.
        /// </summary>
        public override bool IsMergeUnit
        {
            get { return false; }
        }
        
        public override bool SupportsFind
        {
            get { return false; }
        }

        /// <summary>
        /// Computed on every read from the current parent, so renaming the parent changes this
        /// value without touching this node. The Kind sets NameDependsOnParent to match.
        /// </summary>
        public sealed override string Name
        {
            get { return RecoverParentName(); }
        }

        /// <summary>
        /// As ESpaceSentinel does: the parent's name (fixed when the parent has an extended name);
        /// the stored base name when that form is empty, and "Unknown" with no parent attached.
        /// </summary>
        private string RecoverParentName()
        {
            // Worked cases: with no parent the result is "Unknown". If the parent's name, after
            // FixName when its kind has an extended name, comes out empty, the stored base name is
            // used instead. Otherwise the parent's name is returned.
            AbstractObject parent = GetParent();
            if (parent == null)
            {
                return "Unknown";
            }
            // FixName is applied only for parent kinds that report HasExtendedName. Other parents
            // supply Name unchanged.
            string parentName = parent.AbstractObjectKind.HasExtendedName ? parent.Name.FixName() : parent.Name;
            return StringUtils.IsEmpty(parentName) ? base.Name : parentName;
        }

        /// <summary>
        /// A direct cast that throws if the parent is not a Reference. Kind.IsAllowedInKind
        /// restricts placement to that kind.
        /// </summary>
        public Reference Parent
        {
            get { return (Reference)GetParent(); }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            // Hands the action the typed Reference parent along with this sentinel.
            action.Execute<ReferenceSentinel>(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
        
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }
        
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        
        /// <summary>
        /// Forwards to the IParent constructor so that both paths run OnAfterInit under the lock.
        /// </summary>
        public ReferenceSentinel(Reference parent)
            : this((IParent<ReferenceSentinel>)parent)
        {
        }

        public ReferenceSentinel(IParent<ReferenceSentinel> parent)
            : base(parent.AsAbstractObject)
        {
            // The write lock is held around OnAfterInit, and finally releases it even when
            // initialization throws.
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
        /// Used by the Kind's loader and merge factories. It runs no OnAfterInit and takes no lock.
        /// </summary>
        private ReferenceSentinel(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Attaches the sentinel to a parent using a caller-supplied object key rather than a fresh
        /// one, and initializes it under the same lock as the keyless parent constructor.
        /// </summary>
        [ModelAPIConstructor]
        internal ReferenceSentinel(IParent<ReferenceSentinel> parent, ObjectKey key)
            : base(parent.AsAbstractObject, key)
        {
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
        /// Restores an instance from undo data without the locked OnAfterInit step.
        /// </summary>
        public ReferenceSentinel(IUndoDeserializer reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Each call builds a new scope entry for this sentinel, in the given parent entry and
        /// context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceSentinelScopeEntry(parent, context, this);
        }
        
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceSentinelScopeCache(this);
        }

        /// <summary>
        /// A top-level scope cache that adds only the base AbstractObject entries.
        /// </summary>
        private class ReferenceSentinelScopeCache : AbstractObjectScopeCache
        {
            private ReferenceSentinel Owner
            {
                get { return (ReferenceSentinel)owner;  }
            }

            public ReferenceSentinelScopeCache(ReferenceSentinel owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private class ReferenceSentinelScopeEntry : AbstractObjectScopeEntry
        {
            private ReferenceSentinel Owner
            {
                get { return (ReferenceSentinel)OwnerObject; }
            }

            public ReferenceSentinelScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceSentinel owner)
                : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// This is an explicit interface implementation with an empty body, so changes to this
        /// sentinel never clear any other object's cached top-level scope entries.
        /// </summary>
        void IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            // we don't have top level references
        }

        /// <summary>
        /// Returns true, so model comparisons skip this node.
        /// </summary>
        internal override bool IgnoreForDiff
        {
            get { return true; }
        }

        public sealed class Kind : AbstractObjectKind<Kind>
        {
            public override string TagName
            {
                get { return "ReferenceSentinel"; }
            }
            
            public override string DisplayName
            {
                get { return "ReferenceSentinel"; }
            }
            
            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }
            
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceSentinel(key);
            }
            
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceSentinel(key);
            }
            
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Requires both the base rule and an exact match on the Reference kind. Any other
                // parent kind is rejected.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<Reference.Kind>.Instance;
            }
            
            public override bool IsShownInESpaceTree
            {
                get { return false; }
            }
            
            /// <summary>
            /// Tells the framework that this node's Name follows its parent, in line with how Name
            /// is computed above.
            /// </summary>
            public override bool NameDependsOnParent
            {
                get { return true; }
            }
            
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.ReferenceSentinel; }
            }
            
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // Declares no editable properties, so there is nothing for a property grid to
                    // show.
                    return Enumerable.Empty<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>>();
                }
            }
            
            public override IEnumerable<Triplet<String, bool, String>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<String, bool, String>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                // Declares no child collections, so the sentinel is always a leaf.
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }
        }
    }
}
