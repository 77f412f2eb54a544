/*
 * Models the output record of an advanced query: a node that ties an AdvancedQuery to the entity
 * or structure it returns and carries that record's name, audit fields, metadata and text
 * resources. The nested Kind supplies the metadata shared by all instances, including display
 * name, allowed parent, property list and child collections, and is reached through
 * AbstractQueryRecordKind<AdvancedQueryRecord.Kind>.Instance. The ISQLOutput interface is
 * implemented explicitly, with each member forwarding to an inherited property or method. Records
 * built through the model API run OnAfterInit under the write lock, while loader and merge
 * instances are created from a key alone. Visitor and scope calls dispatch to this concrete type,
 * and its scope cache and scope entry subclasses add nothing beyond their base classes.
 */
namespace ServiceStudio.Model
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Linq;
    using global::ServiceStudio.Commands;
    using global::ServiceStudio.Import;
    using global::ServiceStudio.Model.PropertyDescriptors;
    using global::ServiceStudio.Serialization;
    using global::ServiceStudio.Undo;
    using global::ServiceStudio.WeakReferences;
    using global::ServiceStudio.Scope;
    using global::ServiceStudio.CopyPaste;
    using global::System.Runtime.Serialization;
    using global::BridaNia.ObjectKeys;
    using global::BridaNia.Model;
    using global::BridaNia.Model.Enumerations;
    using global::BridaNia.Model.Implementation;
    using global::BridaNia.Model.Types;
    using global::BridaNia.Model.Logic;
    using global::ServiceStudio.DragDrop;
    using RuntimeCommon = global::BridaNia.RuntimeCommon;
    using AbstractQueryRecordScopeEntry = AbstractQueryRecord.AbstractQueryRecordScopeEntry;
    using AbstractQueryRecordScopeCache = AbstractQueryRecord.AbstractQueryRecordScopeCache;
    
    public sealed class AdvancedQueryRecord : global::ServiceStudio.Model.AbstractQueryRecord, global::BridaNia.Model.Logic.Nodes.ISQLOutput
    {
        /// <summary>
        /// Singleton metadata for this node type; the class and its constructors refer to it
        /// through AbstractQueryRecordKind&lt;AdvancedQueryRecord.Kind&gt;.Instance rather than
        /// creating it.
        /// </summary>
        public sealed class Kind : AbstractQueryRecordKind<AdvancedQueryRecord.Kind>
        {
            /// <summary>
            /// Casts obj to AbstractQueryRecord, so any other object type throws; with no Record,
            /// or a null kind name, the text falls back to "Output Structure".
            /// </summary>
            public override string GetDisplayName(AbstractObject obj)
            {
                return "Output " + (((AbstractQueryRecord)obj).Record?.KindDisplayName() ?? "Structure");
            }

            public override string TagName {
                get { return "AdvancedQueryRecord"; }
            }
            
            public override string DisplayName {
                get { return "AdvancedQueryRecord"; }
            }
            
            public override bool ExcludeFromAutoDoc {
                get { return true; }
            }
            
            /// <summary>
            /// Loading and merging both use the private key constructor, which skips OnAfterInit
            /// and the write lock taken by the model API constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new AdvancedQueryRecord(key);
            }
            
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new AdvancedQueryRecord(key);
            }

            protected override string ESpaceTreeFolder {
                get { return "Output Entities / Structures"; }
            }
            
            /// <summary>
            /// Both checks must pass: the base rule, and a parent kind that is exactly the
            /// AdvancedQuery kind instance, so any other parent is refused.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind == Nodes.AbstractQueryKind<global::ServiceStudio.Model.Nodes.AdvancedQuery.Kind>.Instance;
            }
            
            public override string DocName {
                get { return "OutputStructure"; }
            }
            
            public override SoftwareUnitClass SoftwareUnitClass {
                get { return SoftwareUnitClass.SOAPStructure; }
            }
            
            /// <summary>
            /// Yields nine descriptor and metadata pairs, all taken from AbstractQueryRecord
            /// statics, in the order listed here; callers enumerate them lazily.
            /// </summary>
            public override IEnumerable<RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQueryRecord.NamePropertyDescriptor, AbstractQueryRecord.NamePropertyMetadata);
                    yield return RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQueryRecord.RecordPropertyDescriptor, AbstractQueryRecord.RecordPropertyMetadata);
                    yield return RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQueryRecord.CustomNamePropertyDescriptor, AbstractQueryRecord.CustomNamePropertyMetadata);
                    yield return RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQueryRecord.CustomNameIsSuffixPropertyDescriptor, AbstractQueryRecord.CustomNameIsSuffixPropertyMetadata);
                    yield return RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQueryRecord.CreatedByPropertyDescriptor, AbstractQueryRecord.CreatedByPropertyMetadata);
                    yield return RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQueryRecord.LastModifiedByPropertyDescriptor, AbstractQueryRecord.LastModifiedByPropertyMetadata);
                    yield return RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQueryRecord.LastModifiedDatePropertyDescriptor, AbstractQueryRecord.LastModifiedDatePropertyMetadata);
                    yield return RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQueryRecord.LastMergedByPropertyDescriptor, AbstractQueryRecord.LastMergedByPropertyMetadata);
                    yield return RuntimeCommon.Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractQueryRecord.LastMergedDatePropertyDescriptor, AbstractQueryRecord.LastMergedDatePropertyMetadata);
                }
            }
            
            /// <summary>
            /// This kind declares no runtime properties, so readers always get an empty sequence.
            /// </summary>
            public override IEnumerable<RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                get { return Enumerable.Empty<RuntimeCommon.Triplet<string, bool, string>>(); }
            }
            
            /// <summary>
            /// Only the metadata collection is declared at kind level, whereas the instance's
            /// ChildCollections also yields the text resources collection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return AbstractQueryRecord.MetadataCollectionMetadata;
                }
            }
        }

        public sealed override AbstractQueryRecordKind AbstractQueryRecordKind {
            get { return AbstractQueryRecordKind<AdvancedQueryRecord.Kind>.Instance; }
        }
        
        /// <summary>
        /// Fixed at false for every record of this type.
        /// </summary>
        public override bool SupportsFind {
            get { return false; }
        }
        
        /// <summary>
        /// The explicit ISQLOutput members below are reachable only through the interface and
        /// forward to the inherited members of the same meaning.
        /// </summary>
        string global::BridaNia.Model.Logic.Nodes.ISQLOutput.CreatedBy {
            get { return CreatedBy; }
            set { CreatedBy = value; }
        }

        IRecordTypeSignature global::BridaNia.Model.Logic.Nodes.ISQLOutput.EntityOrStructure {
            get { return Record; }
            // The setter does not assign the incoming value directly: it passes this object, the
            // value and the interface property name to TryCast and stores the AbstractNamedRecord
            // that comes back.
            set { Record = API.V1.ModelExtensions.TryCast<AbstractNamedRecord>(this, value, nameof(global::BridaNia.Model.Logic.Nodes.ISQLOutput.EntityOrStructure)); }
        }

        string global::BridaNia.Model.Logic.Nodes.ISQLOutput.LastMergedBy {
            get { return LastMergedBy; }
            set { LastMergedBy = value; }
        }

        DateTime global::BridaNia.Model.Logic.Nodes.ISQLOutput.LastMergedDate {
            get { return LastMergedDate; }
            set { LastMergedDate = value; }
        }

        string global::BridaNia.Model.Logic.Nodes.ISQLOutput.LastModifiedBy {
            get { return LastModifiedBy; }
            set { LastModifiedBy = value; }
        }

        DateTime global::BridaNia.Model.Logic.Nodes.ISQLOutput.LastModifiedDate {
            get { return LastModifiedDate; }
            set { LastModifiedDate = value; }
        }
        
        string global::BridaNia.Model.Logic.Nodes.ISQLOutput.Name {
            get { return Name; }
            // Renaming goes through SetName instead of a plain property assignment.
            set { SetName(value); }
        }

        IEnumerable<string> global::BridaNia.Model.Logic.Nodes.ISQLOutput.TextResourcesIds {
            get { return GetTextResourcesIds(); }
        }
        
        ISequence<IMetadata> global::BridaNia.Model.Logic.Nodes.ISQLOutput.Metadata {
            // Each read builds a new sequence wrapper, given a lambda over Metadata rather than
            // the collection itself, plus an identity conversion for each element.
            get { return new API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        }

        IEnumerable<ITextResource> global::BridaNia.Model.Logic.Nodes.ISQLOutput.TextResources {
            // With no TextResources object the result is an empty sequence, never null.
            get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
        }
        
        T global::BridaNia.Model.Logic.Nodes.ISQLOutput.CreateMetadata<T>(string name, string managedBy) {
            // Passes this object as the owner and null as the second argument, along with the
            // requested name and managedBy value.
            return API.ModelFactory.Create<T>(this, null, name, managedBy);
        }

        void global::BridaNia.Model.Logic.Nodes.ISQLOutput.CreateOrUpdateTranslation(Culture culture, string id, string value) {
            // Converts the interface's Culture to a CultureInfo before calling the inherited
            // method.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void global::BridaNia.Model.Logic.Nodes.ISQLOutput.SetTranslationBehavior(string id, TranslationBehavior behavior) {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
        
        #region Kind

        /// <summary>
        /// An iterator, so nothing runs until enumeration: for IIntermediateObject it yields only
        /// the metadata collection; for any other type it runs the type check and yields nothing.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                yield return AbstractQueryRecord.MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same logic as the method above, for direct children.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                yield return AbstractQueryRecord.MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Instance collections come in this order: text resources first, then metadata.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return AbstractQueryRecord.MetadataCollectionMetadata;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Hands the kind instance to the base constructor explicitly, unlike the name-based
        /// constructors below.
        /// </summary>
        public AdvancedQueryRecord(AbstractObject parent, AbstractNamedRecord record)
            : base(parent, record, AbstractQueryRecordKind<AdvancedQueryRecord.Kind>.Instance)
        {
        }

        /// <summary>
        /// Gets a reference to the parent from the model.
        /// </summary>
        /// <returns>The parent object as given by the model</returns>
        public Nodes.AdvancedQuery Parent
        {
            // Casts the base parent to AdvancedQuery, which IsAllowedInKind requires as parent
            // kind; a parent of any other type throws InvalidCastException.
            get { return (Nodes.AdvancedQuery)GetParent(); }
        }
        
        /// <summary>
        /// Casts the query to the IParent interface so construction chains into the model API
        /// constructor and its OnAfterInit call.
        /// </summary>
        public AdvancedQueryRecord(Nodes.AdvancedQuery parent, string name, AbstractNamedRecord record)
            : this((Interfaces.IParent<AdvancedQueryRecord>)parent, name, record)
        {
        }

        [ModelAPIConstructor]
        public AdvancedQueryRecord(Interfaces.IParent<AdvancedQueryRecord> parent, string name, AbstractNamedRecord record)
            : base(parent.AsAbstractObject, name, record)
        {
            // OnAfterInit runs while the write lock is held, and finally releases the lock even
            // when OnAfterInit throws.
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Private, so within this file only Kind reaches it, for loading and merging.
        /// </summary>
        private AdvancedQueryRecord(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Rebuilds the record from an undo deserializer; all work is left to the base constructor.
        /// </summary>
        public AdvancedQueryRecord(Undo.IUndoDeserializer reader)
            : base(reader)
        {
        }

        #endregion

        #region Navigation

        /// <summary>
        /// Supplies the action with the AdvancedQuery parent together with this record.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Passes this record to the visitor's OnEnter and returns its result unchanged, so the
            // visitor decides how traversal continues.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        #endregion

        #region ScopeEntries

        /// <summary>
        /// Each call returns a new scope entry for the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new AdvancedQueryRecordScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Builds the cache that holds this record's top-level scope entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new AdvancedQueryRecordScopeCache(this);
        }

        #endregion


        private class AdvancedQueryRecordScopeCache : AbstractQueryRecordScopeCache
        {
            private AdvancedQueryRecord Owner {
                get { return (AdvancedQueryRecord)this.owner; }
            }

            public AdvancedQueryRecordScopeCache(AdvancedQueryRecord owner) : base(owner)
            {
            }

            /// <summary>
            /// Adds no entries of its own; the result is whatever the base class adds.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        
        /// <summary>
        /// Passes parent, context and owner straight to the base entry and adds no behavior.
        /// </summary>
        private class AdvancedQueryRecordScopeEntry : AbstractQueryRecordScopeEntry
        {
            private AdvancedQueryRecord Owner {
                get { return (AdvancedQueryRecord)this.OwnerObject; }
            }

            public AdvancedQueryRecordScopeEntry(ScopeEntry parent, AbstractObject context, AdvancedQueryRecord owner) : base(parent, context, owner)
            {
            }
        }
    }
}
