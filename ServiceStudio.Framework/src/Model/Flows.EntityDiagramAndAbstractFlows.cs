/*
 * Extends the static partial Flows class with a node comparer, the members of the EntityDiagram
 * flow, and several abstract flow base classes. EntityDiagram writes its properties to XML through
 * a saver, copies them from a matched foreign diagram during merge, and keeps its folder reference
 * in step when that folder is replaced or removed. Its property descriptor lists are built once
 * and cached in static fields that all instances share. Each abstract base exposes its own kind
 * and maps it onto the kind property its parent class declares. AbstractStandaloneActionFlow owns
 * a LocalVariables child sequence that starts as an empty sequence and is swapped for a real one
 * when the first child is added or the collection is loaded, with undo, binary serialization and
 * XML loading handled through the same field.
 */
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
#pragma warning restore CA1724, CA1003, CA1707, CA1710
    public static partial class Flows
    {
        /// <summary>
        /// Sorts nodes whose kind defines a parent scope ahead of nodes whose kind does not, and
        /// otherwise orders them by Key. For example, if x defines a parent scope and y does not,
        /// the result is -1 and x comes first; if both or neither define one, their keys decide.
        /// Both arguments are dereferenced, so a null node throws NullReferenceException.
        /// </summary>
        private class AbstractNodeComparerForSecondPassVisibleNodeCacheCalculation : System.Collections.Generic.IComparer<AbstractNode>
        {
            public int Compare(AbstractNode x, AbstractNode y)
            {
                // Returning -1 here and 1 below keeps the comparison antisymmetric, which a sort
                // needs to give a consistent order.
                if (x.AbstractNodeKind.DefinesParentScope && !y.AbstractNodeKind.DefinesParentScope)
                    return -1;
                if (!x.AbstractNodeKind.DefinesParentScope && y.AbstractNodeKind.DefinesParentScope)
                    return 1;

                // Key comparison only runs when both nodes agree on DefinesParentScope, so it
                // orders nodes within each of the two groups.
                return x.Key.CompareTo(y.Key);
            }
        }
public sealed partial class EntityDiagram : AbstractFlow, Model.Interfaces.IObjectWithChangeTracking, Model.Interfaces.IObjectWithDescription, Model.Interfaces.IObjectWithWritableName, Model.Interfaces.IObjectWithModelFolder, Model.Interfaces.IReferer
    {
         /// <summary>
         /// Static caches shared by every EntityDiagram instance; they are filled lazily on first
         /// access and never rebuilt afterwards.
         /// </summary>
         private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
         private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
         private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        #region ReferenceAndCleanup
        
         /// <summary>
         /// Writes the base attributes first, then each of this diagram's own properties, but only
         /// those the saver reports it should save. The folder is written with SaveReference rather
         /// than AddAttribute because it points to another model object, not to a plain value.
         /// </summary>
         public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                saver.AddAttribute(NamePropertyMetadata, this._name);
            }

            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
            {
                saver.AddAttribute(DescriptionPropertyMetadata, this._description);
            }

            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, this._createdBy);
            }

            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, this._lastModifiedBy);
            }

            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, this._lastModifiedDate);
            }

            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, this._lastMergedBy);
            }

            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, this._lastMergedDate);
            }

            if (saver.ShouldSave(this, FolderPropertyMetadata))
            {
                saver.SaveReference(this, FolderPropertyMetadata, null, this._folder == null ? null : this._folder);
            }
        }

        
         /// <summary>
         /// Only the folder reference is handled here; the base handles the rest. newObject is cast
         /// with as, so a replacement that is not an AbstractModelFolder leaves the folder set to
         /// null.
         /// </summary>
         public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_folder != null && previousObject == _folder)
            {
                AbstractModelFolder newReferee = newObject as AbstractModelFolder;
                // Going through SetFolder with ReferenceReplaced, rather than assigning the field,
                // passes the reason for the change along with the new value.
                this.SetFolder(newReferee, SetReason.ReferenceReplaced);
            }
        }

        
         /// <summary>
         /// Drops the folder reference when the folder being cleaned up is the one this diagram
         /// points to.
         /// </summary>
         public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Asserts that change tracking is off for the owning eSpace, because the field below
            // is cleared directly and not through SetFolder.
            OwnerESpace.TrackChanges.MustBeFalse();
            if (_folder != null && previousObject == _folder)
            {
                _folder = null;
            }
        }

        /// <summary>
        /// Lazily yields the base class's referenced objects first and then the folder, but only
        /// when a folder is set; callers therefore never receive a null entry from this level.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject o in base.ReferedObjects)
                    yield return o;
                if (_folder != null)
                    yield return _folder;
            }
        }
        #endregion

        #region Copy, Merge
        /// <summary>
        /// After a merge, raises a property update for each of this diagram's properties that
        /// wasSet reports as changed, after the base has raised its own. Properties the merge left
        /// alone produce no event.
        /// </summary>
        protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(NamePropertyMetadata))
                OnPropertyUpdate(NamePropertyMetadata);

            if (wasSet(DescriptionPropertyMetadata))
                OnPropertyUpdate(DescriptionPropertyMetadata);

            if (wasSet(CreatedByPropertyMetadata))
                OnPropertyUpdate(CreatedByPropertyMetadata);

            if (wasSet(LastModifiedByPropertyMetadata))
                OnPropertyUpdate(LastModifiedByPropertyMetadata);

            if (wasSet(LastModifiedDatePropertyMetadata))
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);

            if (wasSet(LastMergedByPropertyMetadata))
                OnPropertyUpdate(LastMergedByPropertyMetadata);

            if (wasSet(LastMergedDatePropertyMetadata))
                OnPropertyUpdate(LastMergedDatePropertyMetadata);

            if (wasSet(FolderPropertyMetadata))
                OnPropertyUpdate(FolderPropertyMetadata);
        }


        /// <summary>
        /// Copies each property from the matched foreign diagram unless the match says to skip it.
        /// Skipped properties are added to skippedProperties so the caller knows which ones were
        /// not merged. Every setter gets SetReason.Merge.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The foreign object is cast directly, so a match whose foreign side is not an
            // EntityDiagram throws InvalidCastException.
            Flows.EntityDiagram entityDiagram = (Flows.EntityDiagram)Match.ForeignObject;

            if (Match.SkipProperty(Flows.EntityDiagram.NamePropertyMetadata))
                skippedProperties.Add(Flows.EntityDiagram.NamePropertyMetadata);
            else
                SetName(entityDiagram.Name, SetReason.Merge);

            if (Match.SkipProperty(Flows.EntityDiagram.DescriptionPropertyMetadata))
                skippedProperties.Add(Flows.EntityDiagram.DescriptionPropertyMetadata);
            else
                SetDescription(entityDiagram.Description, SetReason.Merge);

            if (Match.SkipProperty(Flows.EntityDiagram.CreatedByPropertyMetadata))
                skippedProperties.Add(Flows.EntityDiagram.CreatedByPropertyMetadata);
            else
                SetCreatedBy(entityDiagram.CreatedBy, SetReason.Merge);

            if (Match.SkipProperty(Flows.EntityDiagram.LastModifiedByPropertyMetadata))
                skippedProperties.Add(Flows.EntityDiagram.LastModifiedByPropertyMetadata);
            else
                SetLastModifiedBy(entityDiagram.LastModifiedBy, SetReason.Merge);

            if (Match.SkipProperty(Flows.EntityDiagram.LastModifiedDatePropertyMetadata))
                skippedProperties.Add(Flows.EntityDiagram.LastModifiedDatePropertyMetadata);
            else
                SetLastModifiedDate(entityDiagram.LastModifiedDate, SetReason.Merge);

            if (Match.SkipProperty(Flows.EntityDiagram.LastMergedByPropertyMetadata))
                skippedProperties.Add(Flows.EntityDiagram.LastMergedByPropertyMetadata);
            else
                SetLastMergedBy(entityDiagram.LastMergedBy, SetReason.Merge);

            if (Match.SkipProperty(Flows.EntityDiagram.LastMergedDatePropertyMetadata))
                skippedProperties.Add(Flows.EntityDiagram.LastMergedDatePropertyMetadata);
            else
                SetLastMergedDate(entityDiagram.LastMergedDate, SetReason.Merge);

            if (Match.SkipProperty(Flows.EntityDiagram.FolderPropertyMetadata))
                skippedProperties.Add(Flows.EntityDiagram.FolderPropertyMetadata);
            else 
            {
                // The foreign folder belongs to the other model, so it is mapped to its local
                // counterpart through MatchTree before being assigned.
                var newModelFolder = entityDiagram.Folder;
                AbstractModelFolder folderUsedInLocalModel = newModelFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(newModelFolder);
                // A local folder that is a zombie is treated as missing, so the diagram ends up
                // with no folder rather than pointing at it.
                if (folderUsedInLocalModel != null && folderUsedInLocalModel.IsZombie)
                        folderUsedInLocalModel = null;
                this.SetFolder(folderUsedInLocalModel, SetReason.Merge);
            }
        }
        #endregion

        #region Scopes

        /// <summary>
        /// Wraps this diagram in a scope entry under the given parent and context, so it can appear
        /// in scope lookups.
        /// </summary>
        public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
        {
            return new EntityDiagramScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Supplies the cache that the base class uses for this diagram's top-level scope entries.
        /// </summary>
        protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new EntityDiagramScopeCache(this);
        }

        #endregion

        /// <summary>
        /// After the base refresh, objects that arrived by import or merge have their folder value
        /// coerced, keeping the previous value where the coercion allows it. Other refresh reasons
        /// leave the folder untouched.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, System.Func<PropertyMetadata, bool> wasSet, System.Func<string, Import.IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }

        /// <summary>
        /// A diagram must always have a name; this interface member reports that the name cannot be
        /// left out.
        /// </summary>
        bool Model.Interfaces.IObjectWithWritableName.NameIsOptional
        {
            get { return false; }
        }

        /// <summary>
        /// Exposes the name descriptor through the writable-name interface so generic code can edit
        /// the name.
        /// </summary>
        Model.PropertyDescriptors.PropertyDescriptor Model.Interfaces.IObjectWithWritableName.NamePropertyDescriptor
        {
            get { return NamePropertyDescriptor; }
        }

        /// <summary>
        /// Exposes the folder metadata through the model-folder interface, letting generic folder
        /// code reach this diagram's folder property.
        /// </summary>
        BridaNia.MetaModel.IPropertyMetadata Model.Interfaces.IObjectWithModelFolder.FolderPropertyMetadata
        {
            get { return FolderPropertyMetadata; }
        }

        /// <summary>
        /// Custom views place the diagram under its folder; with no folder this returns null.
        /// </summary>
        public override AbstractObject CustomViewParent
        {
            get { return Folder; }
        }

        /// <summary>
        /// Prefixes the base display name with the folder's display name and a backslash. For a
        /// folder shown as "Core" and a base name of "Users", the result is "Core\Users"; without a
        /// folder it is just "Users".
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            return Folder == null ? base.GetDisplayNameUsedInReference(referer) : (Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer));
        }

        PropertyMetadata Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata
        {
            get { return DescriptionPropertyMetadata; }
        }

        /// <summary>
        /// The complete description is the plain Description value, with nothing added to it.
        /// </summary>
        string Model.Interfaces.IObjectWithDescription.CompleteDescription
        {
            get { return Description; }
        }

        /// <summary>
        /// Builds the list of this type's own descriptors on first access and returns the same list
        /// afterwards. The order here is name, description, the four audit fields, then folder, and
        /// it feeds PropertyCollection below.
        /// </summary>
        protected override System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor>()
                    {
                          NamePropertyDescriptor,
                          DescriptionPropertyDescriptor,
                          CreatedByPropertyDescriptor,
                          LastModifiedByPropertyDescriptor,
                          LastModifiedDatePropertyDescriptor,
                          LastMergedByPropertyDescriptor,
                          LastMergedDatePropertyDescriptor,
                          FolderPropertyDescriptor,
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Builds the full descriptor list once, under a lock on the type, so instances that reach
        /// this property at the same moment do not build it twice.
        /// </summary>
        protected override System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(EntityDiagram))
                {
                    // inheritedProperties is only ever created empty here, so the combined list
                    // holds just the specific descriptors before the order is customised.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new System.Collections.Generic.List<Model.PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The reordering runs once, on the shared list, so every instance sees the
                        // same customised order.
                        this.CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

/// <summary>
/// Handles a change of the diagram's name by marking the hashes of some direct children as stale;
/// other metadata changes only reach the base.
/// </summary>
protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
		{
			base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
			if (object.ReferenceEquals(metadata, Flows.EntityDiagram.NamePropertyMetadata))
			{
				// Content nodes of both node families lose their Compilation, Debugger and
				// CompilationInterface hashes. Web screens and web blocks lose only Compilation
				// and Debugger, and process activities lose only CompilationInterface.
				this.GetDirectChildrenOfType<Model.Nodes.AbstractContentNode>().Apply(delegate (Nodes.AbstractContentNode o)
				{
					o.InvalidateHashes(Hashes.HashType.Compilation | Hashes.HashType.Debugger);
				});
				this.GetDirectChildrenOfType<Model.Nodes.AbstractContentNode>().Apply(delegate(Nodes.AbstractContentNode o)
				{
					o.InvalidateHashes(Hashes.HashType.CompilationInterface);
				});
				this.GetDirectChildrenOfType<Model.NRNodes.AbstractContentNode>().Apply(delegate(NRNodes.AbstractContentNode o)
				{
					o.InvalidateHashes(Hashes.HashType.Compilation | Hashes.HashType.Debugger);
				});
				this.GetDirectChildrenOfType<Model.NRNodes.AbstractContentNode>().Apply(delegate(NRNodes.AbstractContentNode o)
				{
					o.InvalidateHashes(Hashes.HashType.CompilationInterface);
				});
				this.GetDirectChildrenOfType<Model.NRNodes.WebScreen>().Apply(delegate(NRNodes.WebScreen o)
				{
					o.InvalidateHashes(Hashes.HashType.Compilation | Hashes.HashType.Debugger);
				});
				this.GetDirectChildrenOfType<Model.NRNodes.WebBlock>().Apply(delegate(NRNodes.WebBlock o)
				{
					o.InvalidateHashes(Hashes.HashType.Compilation | Hashes.HashType.Debugger);
				});
				this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(delegate(ProcessNodes.AbstractProcessActivity o)
				{
					o.InvalidateHashes(Hashes.HashType.CompilationInterface);
				});
				return;
			}
		}
    }
public abstract partial class AbstractActivityAction : AbstractStandaloneActionFlow
    {
        /// <summary>
        /// Each concrete activity action reports its kind here; the sealed override below returns
        /// that same kind wherever a standalone action flow kind is asked for.
        /// </summary>
        public abstract global::ServiceStudio.Model.Flows.AbstractActivityActionKind AbstractActivityActionKind { get; }
        public sealed override AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind { get { return this.AbstractActivityActionKind; } }

        #region Constructors

        static AbstractActivityAction()
        {
        }

        /// <summary>
        /// The constructors that take a parent acquire the write lock and release it in finally, so
        /// it is released even if the body throws. The key-only and undo constructors do not take
        /// the lock.
        /// </summary>
        protected AbstractActivityAction(AbstractObject parent) : base(parent)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Builds the object from a key alone, with no parent and without taking the write lock.
        /// </summary>
        protected AbstractActivityAction(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
        }

        protected internal AbstractActivityAction(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
            : base(parent, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Rebuilds the object from an undo record; the base constructor reads the stored state.
        /// </summary>
        protected AbstractActivityAction(Undo.IUndoDeserializer reader)
            : base(reader)
        {
        }

		#endregion

	}
public abstract partial class AbstractContentNodeActionFlow : AbstractActionFlow
    {
        /// <summary>
        /// Concrete subclasses report their own kind here, and the sealed override below exposes it
        /// as the action flow kind.
        /// </summary>
        public abstract global::ServiceStudio.Model.Flows.AbstractContentNodeActionFlowKind AbstractContentNodeActionFlowKind { get; }
        public sealed override AbstractActionFlowKind AbstractActionFlowKind { get { return this.AbstractContentNodeActionFlowKind; } }

        #region Constructors

        static AbstractContentNodeActionFlow()
        {
        }

        /// <summary>
        /// Acquires and releases the write lock around the constructor body, with the release in
        /// finally.
        /// </summary>
        protected AbstractContentNodeActionFlow(AbstractObject parent) : base(parent)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractContentNodeActionFlow(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
        }

        protected internal AbstractContentNodeActionFlow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
            : base(parent, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractContentNodeActionFlow(Undo.IUndoDeserializer reader)
            : base(reader)
        {
        }

		#endregion

	}
public abstract partial class AbstractServerScreenFlow : AbstractScreenFlow
    {
        /// <summary>
        /// Concrete server screen flows report their kind here, and the sealed override maps it
        /// onto the screen flow kind.
        /// </summary>
        public abstract global::ServiceStudio.Model.Flows.AbstractServerScreenFlowKind AbstractServerScreenFlowKind { get; }
        public sealed override AbstractScreenFlowKind AbstractScreenFlowKind { get { return this.AbstractServerScreenFlowKind; } }

        #region Constructors

        static AbstractServerScreenFlow()
        {
        }

        /// <summary>
        /// Passes the name to the base constructor, then acquires and releases the write lock
        /// around the constructor body.
        /// </summary>
        protected AbstractServerScreenFlow(AbstractObject parent, string name) : base(parent, name)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractServerScreenFlow(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
        }

        protected internal AbstractServerScreenFlow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name)
            : base(parent, key, name)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractServerScreenFlow(Undo.IUndoDeserializer reader)
            : base(reader)
        {
        }

		#endregion

	}
public abstract partial class AbstractSMSPreparationFlow : AbstractPreparationFlow
    {
        /// <summary>
        /// Concrete SMS preparation flows report their kind here, and the sealed override maps it
        /// onto the preparation flow kind.
        /// </summary>
        public abstract global::ServiceStudio.Model.Flows.AbstractSMSPreparationFlowKind AbstractSMSPreparationFlowKind { get; }
        public sealed override AbstractPreparationFlowKind AbstractPreparationFlowKind { get { return this.AbstractSMSPreparationFlowKind; } }

        #region Constructors

        static AbstractSMSPreparationFlow()
        {
        }

        /// <summary>
        /// Acquires and releases the write lock around the constructor body, with the release in
        /// finally.
        /// </summary>
        protected AbstractSMSPreparationFlow(AbstractObject parent) : base(parent)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractSMSPreparationFlow(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
        }

        protected internal AbstractSMSPreparationFlow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
            : base(parent, key)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractSMSPreparationFlow(Undo.IUndoDeserializer reader)
            : base(reader)
        {
        }

		#endregion

	}
public abstract partial class AbstractStandaloneActionFlow : AbstractActionFlow, Model.Interfaces.IParent<Model.Variables.LocalVariable>
    {
        /// <summary>
        /// Concrete standalone action flows report their kind here, and the sealed override maps it
        /// onto the action flow kind.
        /// </summary>
        public abstract global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind { get; }
        /// <summary>
        /// Starts as an empty sequence rather than null, so readers can enumerate it or test it for
        /// emptiness before any variable exists.
        /// </summary>
        private ISSSequence<Variables.LocalVariable> _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
        public sealed override AbstractActionFlowKind AbstractActionFlowKind { get { return this.AbstractStandaloneActionFlowKind; } }

        #region Properties

        /// <summary>
        /// The list of all local variables for this scope.
        /// </summary>
        public ISSSequence<Model.Variables.LocalVariable> LocalVariables
        {
            get
            {
                return _localVariables;
            }
            private set
            {
                // An undo record is created only when the sequence instance itself changes; adding
                // to or removing from the same sequence does not pass through here.
                if (!object.ReferenceEquals(_localVariables, value))
                {
                    // The record is created before the field changes, so the getter delegate
                    // captures the old sequence for undo.
                    Undo.Operations.CreateChangeField(this, _localVariablesGetter, _localVariablesSetter);
                    _localVariables = value;
                }
            }
        }
        #endregion

        #region Merge

        /// <summary>
        /// After the base sequences, reorders the local variables to follow the foreign flow's
        /// order, unless that collection is skipped by the match.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            AbstractStandaloneActionFlow o = (Flows.AbstractStandaloneActionFlow)Match.ForeignObject;
            // ChildMoved is raised only when MergeOrderWith returns true. The null check on
            // LocalVariables guards this step, but the foreign sequence is passed as it is.
            if (!Match.SkipProperty(CollectionIndex.LocalVariables) && this.LocalVariables != null && this.LocalVariables.MergeOrderWith(o.LocalVariables))
            {
                OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        #endregion

        #region Parenthood

        /// <summary>
        /// Checks if a child of a given object kind can be moved/copied to a given reference in the collection.
        /// </summary>
        /// <param name="collectionIndex">colection identifier</param>
        /// <param name="childKind">child kind</param>
        /// <returns>true if the object kind is the expected one</returns>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Local variables accept only the LocalVariable kind, compared by reference to its
            // singleton instance, and only if that kind also allows this flow as its parent; any
            // other collection is left to the base.
            if (collectionIndex == CollectionIndex.LocalVariables)
              return ReferenceEquals(childKind, Model.Variables.AbstractScopedVariableWithDefaultValueKind<Model.Variables.LocalVariable.Kind>.Instance) && childKind.IsAllowedIn(this);
               return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the field as it stands for the local variables collection, whatever
        /// skipUnloadedObjects says; other indexes go to the base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.LocalVariables)
                return _localVariables;
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares the local variables sequence before the deserializer fills it with capacity
        /// items.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.LocalVariables)
            {
                // Normally the existing sequence must be read-only, meaning it is still the empty
                // placeholder or a cache that has not been rebuilt. With the feature flag on, a
                // collection that may contain system objects also passes.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    _localVariables.IsReadOnly.MustBeTrue();
                else
                    (_localVariables.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();

                // If cache is empty, just initialize it with new sequence
                if (Collections.IsEmpty<Model.Variables.LocalVariable>(_localVariables))
                {
                    // capacity is only a sizing hint for the new sequence; the deserializer adds
                    // the items afterwards.
                    _localVariables = Collections.CreateSSSequence<Model.Variables.LocalVariable>(this, LocalVariablesCollectionMetadata, capacity);
                }
                else
                {
                    // Cache will have previously unloaded items loaded to it.
                    _localVariables.All(x => x.FromSystemStructure).MustBeTrue();
                    // Any items already present must all come from the system structure, and they
                    // are kept. With capacity 3 and two system variables, the new sequence is
                    // sized for 5, and the two system variables come first, ahead of the three
                    // loaded ones.
                    ISSSequence<Model.Variables.LocalVariable> local = _localVariables;

                    // Create a new cache that can accommodate both the old unloaded items and whatever comes next from deserializer
                    _localVariables = Collections.CreateSSSequence<Model.Variables.LocalVariable>(this, LocalVariablesCollectionMetadata, capacity + local.Count);

                    // Add the old unloaded items to the new cache
                    _localVariables.AddAll(local);
                }
            }
            else
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Reads the current sequence, so an untouched flow with only the empty placeholder reports
        /// an empty collection.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.LocalVariables)
                return Collections.IsEmpty<Model.Variables.LocalVariable>(LocalVariables);
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        #endregion

        #region IParent<LocalVariable> Implementation

        /// <summary>
        /// Adds a local variable inside DoModelChangeAffectingScopeCaches, so the scope caches
        /// learn of the change. isLazyLoading is passed through to that call.
        /// </summary>
        void Model.Interfaces.IParent<Model.Variables.LocalVariable>.AddChild(Model.Variables.LocalVariable child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Collections.Initialize returns the sequence to add to, in place of the empty
                // placeholder where needed. Assigning it through the property records an undo
                // entry if the instance changes.
                LocalVariables = Collections.Initialize(LocalVariables, this, LocalVariablesCollectionMetadata);
                // AndCheckResult checks the result of Add, so a rejected add does not pass
                // unnoticed.
                LocalVariables.Add(child).AndCheckResult();
            });
            // The child-added hook and the collection update run after the change, outside the
            // scope-cache call.
            OnAfterChildAdded(child);
            OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// Finds the child's index before removing it, because OnAfterChildRemoved needs the
        /// position the child held. AndCheckResult checks the result of IndexOf, which covers a
        /// child that is not in this flow.
        /// </summary>
        void Model.Interfaces.IParent<Model.Variables.LocalVariable>.RemoveChild(Model.Variables.LocalVariable child)
        {
            int indexInParent = LocalVariables.IndexOf(child).AndCheckResult();
            // Removal is never treated as lazy loading, so false is passed where AddChild passes
            // its isLazyLoading flag.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                LocalVariables.RemoveAt(indexInParent);
            });
            // Unlike AddChild, the collection update is raised before the child hook here.
            OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change as an update of the local variables collection, keeping the
        /// original metadata, its owner and the change-tracking flag, then runs the child-updated
        /// hook.
        /// </summary>
        void Model.Interfaces.IParent<Model.Variables.LocalVariable>.OnChildUpdate(Model.Variables.LocalVariable child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every local variable child lives in the one collection, so the child argument does not
        /// affect the answer.
        /// </summary>
        CollectionMetadata Model.Interfaces.IParent<Model.Variables.LocalVariable>.GetChildCollectionMetadata(Model.Variables.LocalVariable child)
        {
            return LocalVariablesCollectionMetadata;
        }

        ISSCollection<Model.Variables.LocalVariable> Model.Interfaces.IParent<Model.Variables.LocalVariable>.GetChildCollection(Model.Variables.LocalVariable child)
        {
            return LocalVariables;
        }

        /// <summary>
        /// Maps the LocalVariable kind, compared by reference, to this collection's metadata; other
        /// kinds are resolved by the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (object.ReferenceEquals(kind, Model.Variables.AbstractScopedVariableWithDefaultValueKind<Model.Variables.LocalVariable.Kind>.Instance))
                return LocalVariablesCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Each constructor sets the empty placeholder again. The constructors that take a parent
        /// also acquire and release the write lock around the constructor body.
        /// </summary>
        protected AbstractStandaloneActionFlow(AbstractObject parent) : base(parent)
        {
            _localVariables = Collections.EmptySequence<Model.Variables.LocalVariable>();
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        protected AbstractStandaloneActionFlow(BridaNia.ObjectKeys.ObjectKey key)
            : base(key)
        {
            _localVariables = Collections.EmptySequence<Model.Variables.LocalVariable>();
        }

        protected internal AbstractStandaloneActionFlow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
            : base(parent, key)
        {
            _localVariables = Collections.EmptySequence<Model.Variables.LocalVariable>();
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        #endregion

        #region (De)Serialization

        /// <summary>
        /// Static accessors for the private field, used by Undo.Operations.CreateChangeField in the
        /// LocalVariables setter to read and restore the field on a given instance.
        /// </summary>
        private static readonly System.Func<AbstractStandaloneActionFlow, ISSSequence<Model.Variables.LocalVariable>> _localVariablesGetter = obj => obj._localVariables;
        private static readonly System.Action<AbstractStandaloneActionFlow, ISSSequence<Model.Variables.LocalVariable>> _localVariablesSetter = (obj, val) => obj._localVariables = val;

        /// <summary>
        /// Metadata object for the LocalVariables collection which contains the list of all local variables for this scope.
        /// </summary>
        public static readonly CollectionMetadata LocalVariablesCollectionMetadata = new CollectionMetadata(
            CollectionIndex.LocalVariables,
            nameof(LocalVariables),
            false,
            false,
            true,
            false,
            true,
            true,
            false,
            null,
            "All",
            false,
            typeof(ServiceStudio.Model.Variables.LocalVariable.Kind),
            false,
            false,
            false,
            false,
            true,
            false,
            false,
            false,
            false,
            false);

        /// <summary>
        /// Reads the local variables after the base constructor has read its own state, the same
        /// order Serialize writes them in. If the stored sequence is null, it is replaced with the
        /// empty placeholder so later code never sees null.
        /// </summary>
        protected AbstractStandaloneActionFlow(Undo.IUndoDeserializer reader) : base(reader)
        {
            _localVariables = Collections.EmptySequence<Model.Variables.LocalVariable>();

            reader.Read(out _localVariables);

            if (_localVariables == null)
                _localVariables = Collections.EmptySequence<Model.Variables.LocalVariable>();
        }

        /// <summary>
        /// Writes the base state first and then the local variables, only if the writer asks for
        /// that collection. Any change to this order must be matched in the undo constructor above.
        /// </summary>
        public override void Serialize(Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(LocalVariablesCollectionMetadata))
            {
                writer.Write(LocalVariables);
            }
        }

        /// <summary>
        /// After the base children, loads the local variables from XML into the LocalVariables
        /// collection index, when the loader asks for that collection.
        /// </summary>
        protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(LocalVariablesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.LocalVariables);
            }
        }
        #endregion

    }
    }
}
#pragma warning disable CA1724, CA1003, CA1707, CA1710
