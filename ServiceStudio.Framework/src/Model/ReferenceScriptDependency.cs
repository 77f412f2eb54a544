/*
 * Defines the model node for a script dependency that lives under a ReferenceScript, together with
 * the Kind metadata that the model loader and merge use to create and describe it. An instance is
 * created in one of three ways: from a parent, under a write lock that runs OnAfterInit; from an
 * object key, by the Kind's load and merge factories; or from an undo deserializer. Visitor calls,
 * parent-dependent actions and scope lookups all go back to this concrete type, so callers handle
 * it without casting. The Kind allows the node only under a ReferenceScript parent, exposes
 * exactly one property and declares no children.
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
using ServiceStudio.Undo;
using static ServiceStudio.Model.TextResources;
using ServiceStudio.Common;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    /// <summary>
    /// A node that is always read-only and whose parent must be a ReferenceScript, as enforced by
    /// Kind.IsAllowedInKind below.
    /// </summary>
    public sealed class ReferenceScriptDependency : AbstractScriptDependency, IReferenceElement
    {
        /// <summary>
        /// Returns the shared Kind singleton, which ties every instance to the metadata declared in
        /// the nested Kind class.
        /// </summary>
        public sealed override AbstractScriptDependencyKind AbstractScriptDependencyKind
        {
            get { return AbstractScriptDependencyKind<Kind>.Instance; }
        }
        
        /// <summary>
        /// This is fixed at true and does not depend on state, so every instance reports itself as
        /// not editable.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// This is a direct cast, so it throws if the parent is not a ReferenceScript.
        /// IsAllowedInKind is what keeps other parent kinds out.
        /// </summary>
        public ReferenceScript Parent
        {
            get { return (ReferenceScript)GetParent(); }
        }

        /// <summary>
        /// Passes both the typed parent and this node, so the action can treat the pair as
        /// ReferenceScript and ReferenceScriptDependency.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<ReferenceScriptDependency>(Parent, this);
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
        /// Forwards to the IParent constructor so that both creation paths share the same locking
        /// and OnAfterInit step.
        /// </summary>
        public ReferenceScriptDependency(ReferenceScript parent)
            : this((IParent<ReferenceScriptDependency>)parent)
        {
        }

        [ModelAPIConstructor]
        public ReferenceScriptDependency(IParent<ReferenceScriptDependency> parent)
            : base(parent.AsAbstractObject)
        {
            // OnAfterInit runs while the write lock is held. The finally block releases the lock
            // even if initialization throws, so a failed construction does not leave the object
            // locked.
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
        /// Used only by the Kind's loader and merge factories. Unlike the parent-based
        /// constructors, it does not call OnAfterInit or take the write lock here.
        /// </summary>
        private ReferenceScriptDependency(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Rebuilds an instance from serialized undo data, without the lock and OnAfterInit step
        /// that the parent-based path uses.
        /// </summary>
        public ReferenceScriptDependency(IUndoDeserializer reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Each call builds a new scope entry that wraps this node for the given parent entry and
        /// context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceScriptDependencyScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Creates this node's own top-level scope cache, which holds exactly the entries the base
        /// cache adds.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceScriptDependencyScopeCache(this);
        }

        private class ReferenceScriptDependencyScopeCache : AbstractScriptDependency.AbstractScriptDependencyScopeCache
        {
            private ReferenceScriptDependency Owner
            {
                get { return (ReferenceScriptDependency)owner; }
            }

            public ReferenceScriptDependencyScopeCache(ReferenceScriptDependency owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Adds nothing beyond the base entries. Overriding here gives a single place for
            /// dependency-specific entries.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private class ReferenceScriptDependencyScopeEntry : AbstractScriptDependency.AbstractScriptDependencyScopeEntry
        {
            private ReferenceScriptDependency Owner
            {
                get { return (ReferenceScriptDependency)OwnerObject; }
            }

            public ReferenceScriptDependencyScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceScriptDependency owner)
                : base(parent, context, owner)
            {
            }
        }
        
        /// <summary>
        /// Metadata singleton for this node type: its serialization tag, display text, allowed
        /// parent and property list.
        /// </summary>
        public sealed class Kind : AbstractScriptDependencyKind<Kind>
        {
            public override string TagName
            {
                get { return "ReferenceScriptDependency"; }
            }
            
            public override string DisplayName
            {
                get { return "Required Script"; }
            }
            
            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }
            
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceScriptDependency(key);
            }
            
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceScriptDependency(key);
            }
            
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both checks must pass. The base rule applies first, and then only the
                // ReferenceScript kind is accepted as a parent, so every other kind returns false.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractScriptKind<ReferenceScript.Kind>.Instance;
            }
            
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.ReferenceScriptDependency; }
            }
            
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // The only property exposed is the inherited dependency descriptor, paired
                    // with its metadata. This sequence always holds exactly one item.
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)DependencyPropertyDescriptor, DependencyPropertyMetadata);
                }
            }
            
            public override IEnumerable<Triplet<String, bool, String>> RuntimeProperties
            {
                get
                {
                    // Returns no runtime properties for this kind.
                    return Enumerable.Empty<Triplet<String, bool, String>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                // Declares no child collections, so this node is always a leaf in the model.
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }
        }
    }
}
