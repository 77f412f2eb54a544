/*
 * Represents one entity or structure used inside a simple query and keeps the rest of that query
 * in step with it. The nested Kind supplies its metadata: tag and display names, the properties it
 * carries, its child collections, and the rule that its parent must be a simple query. When the
 * record or name changes, RefreshState re-sets the names of the query parameters and, for user
 * actions, clears order-by attributes on this entity and may ask the parent query for an automatic
 * join. SkipAutoJoinsIn and Rebind hold a shared flag around a call so that RefreshState skips
 * that join while the call runs.
 */
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ServiceStudio.Model
{
    public sealed partial class SimpleQueryRecord : AbstractQueryRecord, IReferedInScope
    {
        /// <summary>
        /// While true, RefreshState does not call Parent.AddAutoJoin. SkipAutoJoinsIn and Rebind
        /// set it only for the length of one call and restore it in a finally block.
        /// </summary>
        private bool skipAutoJoins;
        public sealed override AbstractQueryRecordKind AbstractQueryRecordKind
        {
            get
            {
                return AbstractQueryRecordKind<Kind>.Instance;
            }
        }

        /// <summary>
        /// The cast agrees with Kind.IsAllowedInKind, which accepts only the SimpleQuery kind as
        /// parent. A parent of any other type would make this getter throw InvalidCastException.
        /// </summary>
        public new Nodes.SimpleQuery Parent
        {
            get
            {
                return (Nodes.SimpleQuery)base.GetParent();
            }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        //Visitor-generated RunTime method {{{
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
        //}}}

        //ESpace model RunTime methods {{{
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Only IIntermediateObject children have a collection here, the metadata one. Any
            // other type is passed to the shared type check instead. Because this is an iterator,
            // neither branch runs until the result is enumerated.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// An instance exposes both the text resources and the metadata collections, while
        /// Kind.Children lists only the metadata collection.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }
        //}}}

        public sealed class Kind : AbstractQueryRecordKind<Kind>
        {
            public override string TagName
            {
                get
                {
                    return "SimpleQueryRecord";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "Query Entity";
                }
            }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            /// <summary>
            /// Loading and merging both build an empty instance from the key alone, through the
            /// private key constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SimpleQueryRecord(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SimpleQueryRecord(key);
            }

            protected override string ESpaceTreeFolder
            {
                get { return "Entities / Structures"; }
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both conditions must hold: the base check, and a parent that is exactly the
                // SimpleQuery kind.
                return BaseIsAllowedInKind(parentKind) && parentKind == Nodes.AbstractQueryKind<Nodes.SimpleQuery.Kind>.Instance;
            }

            public override string DocName
            {
                get { return "OutputStructure"; }
            }

            #region SoftwareUnit
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.ESpace; }
            }
            #endregion

            #region Properties

            /// <summary>
            /// Pairs each property descriptor with the matching metadata declared on
            /// AbstractQueryRecord, so this class adds no properties of its own.
            /// </summary>
            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, AbstractQueryRecord.NamePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(RecordPropertyDescriptor, AbstractQueryRecord.RecordPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor, AbstractQueryRecord.CustomNamePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor, AbstractQueryRecord.CustomNameIsSuffixPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, AbstractQueryRecord.CreatedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, AbstractQueryRecord.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, AbstractQueryRecord.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, AbstractQueryRecord.LastMergedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, AbstractQueryRecord.LastMergedDatePropertyMetadata);
                }
            }

            #endregion Properties

            #region Runtime properties
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // This kind declares no runtime properties, so callers get an empty sequence
                    // rather than null.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
            #endregion

            //ESpace model RunTime methods {{{
            #region Children
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AbstractQueryRecord.MetadataCollectionMetadata;
                }
            }
            #endregion
            //}}}
        }


        /// <summary>
        /// Forwards to the IParent overload, so both public constructors share the same locked
        /// initialization.
        /// </summary>
        public SimpleQueryRecord(Nodes.SimpleQuery parent, string name, AbstractNamedRecord record) : this((IParent<SimpleQueryRecord>)parent, name, record)
        {
        }

        [ModelAPIConstructor]
        public SimpleQueryRecord(IParent<SimpleQueryRecord> parent, string name, AbstractNamedRecord record) : base(((IObject)parent).AsAbstractObject, name, record)
        {
            // OnAfterInit runs under the write lock, and the finally block releases the lock even
            // if it throws.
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

        private SimpleQueryRecord(ObjectKey key) : base(key)
        {
        }

        public SimpleQueryRecord(Undo.IUndoDeserializer reader)
            : base(reader)
        {
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return (ScopeEntry)new SimpleQueryRecordScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return (ScopeCache)new SimpleQueryRecordScopeCache(this);
        }

        private class SimpleQueryRecordScopeEntry : AbstractQueryRecord.AbstractQueryRecordScopeEntry
        {
            private SimpleQueryRecord Owner
            {
                get
                {
                    return (SimpleQueryRecord)OwnerObject;
                }
            }

            public SimpleQueryRecordScopeEntry(ScopeEntry parent, AbstractObject context, SimpleQueryRecord owner) :
                base(parent, context, owner)
            {
            }
        }

        private class SimpleQueryRecordScopeCache : AbstractQueryRecord.AbstractQueryRecordScopeCache
        {
            private SimpleQueryRecord Owner
            {
                get
                {
                    return (SimpleQueryRecord)owner;
                }
            }

            public SimpleQueryRecordScopeCache(SimpleQueryRecord owner) :
                base(owner)
            {
            }

            /// <summary>
            /// Adds no entries beyond those of the base cache.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        public SimpleQueryRecord(AbstractObject parent, AbstractNamedRecord record) :
                base(parent, record, AbstractQueryRecordKind<Kind>.Instance)
        {
        }

        /// <summary>
        /// Runs action with automatic joins suppressed, for example so that setting Record inside
        /// it does not add a join.
        /// </summary>
        public void SkipAutoJoinsIn(Action action)
        {
            // The debug check expects the flag to be false on entry, so these calls are not meant
            // to nest.
            DebugExtensions.MustBeFalse(skipAutoJoins);
            skipAutoJoins = true;
            try
            {
                action();
            }
            finally
            {
                // The flag is reset even if action throws, so later record changes add joins
                // again.
                skipAutoJoins = false;
            }
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // After the record or the name changes, each query parameter is passed its own current
            // name through SetName. This only happens while a record is set.
            if (wasSet(RecordPropertyMetadata) || wasSet(NamePropertyMetadata))
            {
                if (Record != null)
                {
                    Parent.QueryParameters.Apply(param => param.SetName(param.Name));
                }
            }

            // The base refresh runs after the parameter names are re-set and before the changes
            // below that depend on the reason.
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.UserAction)
            {
                if (wasSet(RecordPropertyMetadata))
                {
                    // Order-by items on this entity that still point to an attribute have that
                    // reference replaced with null. This is because the attribute belongs to the
                    // record that was just replaced.
                    Parent.QueryOrderItems.OfType<QueryOrderByAttribute>().Where(orderBy => ((orderBy.QueryRecord == this) && (orderBy.Attribute != null))).Apply(orderBy => ((IReferer)orderBy).ReplaceReferences(orderBy.Attribute, null));
                    if (Record != null)
                    {
                        // Each attribute of the new record is reported to the owning eSpace as a
                        // name change.
                        Record.GetAttributes().Apply(attr => OwnerESpace.OnReferedByNameNameChange(attr));
                        if (!skipAutoJoins)
                        {
                            // For example, a user who picks an entity outside SkipAutoJoinsIn gets
                            // an automatic join. The same pick inside SkipAutoJoinsIn gets none.
                            Parent.AddAutoJoin(this);
                        }
                    }
                }
            }
            else if ((reason == RefreshReason.ImportedObject) && additionalDataGetter("IsRootOfImport") != null)
            {
                // On import, a join is added only when the additional data marks this object as
                // the import root, it has a record, and joins are not suppressed.
                if (Record != null && !skipAutoJoins)
                {
                    Parent.AddAutoJoin(this);
                }
            }
        }

        protected override bool Rebind(IReferedByName renamedObj)
        {
            // Unlike SkipAutoJoinsIn, this saves and restores the previous value instead of
            // asserting it. A Rebind that runs inside SkipAutoJoinsIn therefore leaves suppression
            // on when it returns.
            bool keepSkipAutoJoins = skipAutoJoins;
            skipAutoJoins = true;
            try
            {
                return base.Rebind(renamedObj);
            }
            finally
            {
                skipAutoJoins = keepSkipAutoJoins;
            }
        }

        public void InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            // The scope caches of possible referers are reached through the parent query, which
            // invalidates them.
            Parent.InvalidateTopLevelScopeEntriesCaches();
        }

        internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
        {
            base.OnReferedObjectNameChangeWhenLoaded(referedObject);

            // Debug check that the renamed object is this entity's own record.
            DebugExtensions.MustBe(referedObject, Record);
            // Forces the conditions and order items of the parent query to redraw, then re-sets
            // the parameter names, as RefreshState does after a rename.
            Parent.QueryConditions.Apply(qc => qc.ForceViewRefresh());
            Parent.QueryOrderItems.Apply(qoi => qoi.ForceViewRefresh());
            Parent.QueryParameters.Apply(param => param.SetName(param.Name));
        }
    }
}
