/*
 * Defines the model element for a fixed option under a referenced combo box, together with its
 * Kind metadata. Instances are made in three ways: the parent constructors run OnAfterInit under
 * the write lock, the key-only constructor used by Kind's loader and merge factories skips that
 * step, and the undo constructor rebuilds the entry from a reader. Visitor, action and scope calls
 * each dispatch on this concrete type, so callers reach the overloads written for it. Kind limits
 * where the entry may sit, exposes value and label as its only properties, and reports no runtime
 * properties or child collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ServiceStudio.Serialization;
using BridaNia.Internal.Db;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Drawing.Design;
using System.ComponentModel;
using ServiceStudio.DragDrop;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;

using BridaNia.Model;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using FRAMEWORKWidgets = ServiceStudio.Model.WebWidgets;
using VariableSharedKey = System.Tuple<ServiceStudio.Model.AbstractObject, BridaNia.ObjectKeys.ObjectKey>;
using System.Drawing.Design;
using System.ComponentModel;

namespace ServiceStudio.Model
{
    /// <summary>
    /// A fixed option of a referenced combo box, carrying only a value and a label.
    /// </summary>
    public sealed class ReferenceSpecialListEntry : AbstractSpecialListEntry, IReferenceElement
    {
        /// <summary>
        /// Casts the typed combo box to its IParent view so both public constructors share one
        /// setup path.
        /// </summary>
        public ReferenceSpecialListEntry(FRAMEWORKWidgets.ReferenceComboBox parent)
            : this((IParent<ReferenceSpecialListEntry>)parent)
        {
        }

        [ModelAPIConstructor]
        public ReferenceSpecialListEntry(IParent<ReferenceSpecialListEntry> parent)
            : base(parent.AsAbstractObject)
        {
            // OnAfterInit runs under the write lock, and finally always releases it, even if
            // initialisation throws.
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
        /// Reached only through Kind's loader and merge factories, which rebuild the entry from an
        /// existing key.
        /// </summary>
        private ReferenceSpecialListEntry(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Rebuilds the entry from an undo stream; unlike the parent constructors, it does not call
        /// OnAfterInit here.
        /// </summary>
        public ReferenceSpecialListEntry(IUndoDeserializer reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Returns the per-type singleton, so every instance shares one Kind object and kind checks
        /// can compare references.
        /// </summary>
        public sealed override AbstractSpecialListEntryKind AbstractSpecialListEntryKind
        {
            get { return AbstractSpecialListEntryKind<Kind>.Instance; }
        }
        public FRAMEWORKWidgets.ReferenceComboBox Parent
        {
            // The cast throws unless the parent is a ReferenceComboBox, as required by
            // Kind.IsAllowedInKind.
            get { return (FRAMEWORKWidgets.ReferenceComboBox)GetParent(); }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes Parent along with this entry, so the action receives the entry typed as
            // ReferenceSpecialListEntry; the cast in Parent applies here as well.
            action.Execute<ReferenceSpecialListEntry>(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Calls the visitor overload for this concrete type, so visitors can handle this entry
            // apart from other special list entries.
            visitor.Visit(this);
        }
        
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // The result of OnEnter is returned unchanged, so the visitor decides whether
            // traversal goes on into this entry.
            return visitor.OnEnter(this);
        }
        
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // A new scope entry is built on every call, wrapping this entry with the given parent
            // and context.
            return new ReferenceSpecialListEntryScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Supplies the cache the base class uses to hold this entry's top-level scope entries.
            return new ReferenceSpecialListEntryScopeCache(this);
        }

        private class ReferenceSpecialListEntryScopeCache : AbstractSpecialListEntry.AbstractSpecialListEntryScopeCache
        {
            private ReferenceSpecialListEntry Owner
            {
                get { return (ReferenceSpecialListEntry)owner; }
            }

            public ReferenceSpecialListEntryScopeCache(ReferenceSpecialListEntry owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                // Adds nothing beyond the base cache, so scope lookups see only the entries the
                // base special list entry cache provides.
                base.AddEntries();
            }
        }

        private class ReferenceSpecialListEntryScopeEntry : AbstractSpecialListEntry.AbstractSpecialListEntryScopeEntry
        {
            private ReferenceSpecialListEntry Owner
            {
                // The cast holds because this private class is created only in AsScopeEntry, with
                // this entry as owner.
                get { return (ReferenceSpecialListEntry)OwnerObject; }
            }

            public ReferenceSpecialListEntryScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceSpecialListEntry owner)
                : base(parent, context, owner)
            {
            }
        }
        
        public sealed class Kind : AbstractSpecialListEntryKind<Kind>
        {
            public override string TagName
            {
                get { return "ReferenceSpecialListEntry"; }
            }
            
            public override string DisplayName
            {
                get { return "Special List Entry"; }
            }
            
            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }
            
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Loader and merge both use the key-only constructor, so loaded or merged entries
                // keep their stored key and skip OnAfterInit.
                return new ReferenceSpecialListEntry(key);
            }
            
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceSpecialListEntry(key);
            }
            
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // The parent kind must be exactly the ReferenceComboBox kind within the referenced
                // top-level widget kinds; other referenced widgets cannot hold these entries.
                return BaseIsAllowedInKind(parentKind) && parentKind == FRAMEWORKWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<FRAMEWORKWidgets.ReferenceComboBox.Kind>.Instance;
            }
            
            public override bool StoresTextResources
            {
                // No text resources are stored for this entry, so its label is not collected for
                // translation through it.
                get { return false; }
            }
            
            public override string DocName
            {
                // An empty doc name, together with ExcludeFromAutoDoc, keeps the entry out of
                // generated documentation.
                get { return ""; }
            }
            
            public override SoftwareUnitClass SoftwareUnitClass
            {
                // Classed as a combo box option rather than under a unit class of its own.
                get { return SoftwareUnitClass.COMBOBOXOPTION; }
            }
            
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // The order here sets the order of the value and label in the property
                    // metadata, with value before label.
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)ValuePropertyDescriptor, ValuePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)LabelPropertyDescriptor, LabelPropertyMetadata);
                }
            }
            
            public override IEnumerable<Triplet<String, bool, String>> RuntimeProperties
            {
                get
                {
                    // No runtime properties here and no child collections below, so the entry is a
                    // leaf holding only its value and label.
                    return Enumerable.Empty<Triplet<String, bool, String>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }
        }
    }
}
