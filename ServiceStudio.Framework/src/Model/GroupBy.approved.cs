/*
 * Defines two table operations nested in DataSetOperations. GroupBy holds a reference to a source
 * operation and owns three children: a collection of group-by attributes, a collection of
 * aggregate attributes and a single details attribute. Its static constructor wires field
 * accessors, metadata and a property descriptor. Every persistence path checks that metadata
 * before touching a member: binary undo serialization, XML attributes and children, merging and
 * reference replacement. Changes to the source during merge or replacement go through
 * SetSourceOperation. AddSource contributes a scope entry and cache that expose its source's
 * children, plus a Kind that tells the framework how to name, create and describe AddSource
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class DataSetOperations
	{
        public sealed partial class GroupBy : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IOperation, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.Logic.Aggregates.Full.IGroupByOperation, ServiceStudio.Model.Interfaces.ITableOperationConsumer, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IReferer
		{
			/// <summary>
			/// These delegates read and write the private backing fields directly, without going
			/// through the public properties or SetSourceOperation. They are assigned once in the
			/// static constructor.
			/// </summary>
			private static readonly Func<GroupBy, ITableOperation> _sourceOperationGetter;
			private static readonly Func<GroupBy, ISSCollection<GroupByAttribute>> _groupByAttributesGetter;
			private static readonly Func<GroupBy, ISSCollection<AggregateAttribute>> _aggregateAttributesGetter;
			private static readonly Func<GroupBy, DetailsAttribute> _detailsAttributeGetter;
			private static readonly Action<GroupBy, ITableOperation> _sourceOperationSetter;
			private static readonly Action<GroupBy, ISSCollection<GroupByAttribute>> _groupByAttributesSetter;
			private static readonly Action<GroupBy, ISSCollection<AggregateAttribute>> _aggregateAttributesSetter;
			private static readonly Action<GroupBy, DetailsAttribute> _detailsAttributeSetter;
			/// <summary>
			/// This metadata object is the key that Serialize, SavePropertyAttributes,
			/// LoadPropertyAttributes, merging and CallEventsForMergedProperties consult before
			/// reading or writing _sourceOperation.
			/// </summary>
			public static readonly PropertyMetadata SourceOperationPropertyMetadata;
			public static readonly CollectionMetadata GroupByAttributesCollectionMetadata;
			public static readonly CollectionMetadata AggregateAttributesCollectionMetadata;
			/// <summary>
			/// Unlike the two collection metadata objects above, this one is built with a null
			/// name. SaveChildren writes it with SaveChild as one object, not as a sorted list.
			/// </summary>
			public static readonly CollectionMetadata DetailsAttributeCollectionMetadata;
			public static readonly SourceOperationPropertyDescriptor<GroupBy> SourceOperationPropertyDescriptor;
			/// <summary>
			/// These lists are shared by all GroupBy instances and built lazily on first read.
			/// propertyCollection is assembled once, under a lock on the type.
			/// </summary>
			private static List<IPropertyDescriptor> specificProperties;
			private static List<IPropertyDescriptor> inheritedProperties;
			private static List<IPropertyDescriptor> propertyCollection;
			static GroupBy()
			{
				_sourceOperationGetter = obj => obj._sourceOperation;
				_sourceOperationSetter = (obj, val) => obj._sourceOperation = val;
				SourceOperationPropertyMetadata = new PropertyMetadata("SourceOperation", "SourceOperation", false, string.Empty, true, true, false, true, false, false, false, false, false, false, false, false, false, false, null);
				_groupByAttributesGetter = obj => obj._groupByAttributes;
				_groupByAttributesSetter = (obj, val) => obj._groupByAttributes = val;
				_aggregateAttributesGetter = obj => obj._aggregateAttributes;
				_aggregateAttributesSetter = (obj, val) => obj._aggregateAttributes = val;
				_detailsAttributeGetter = obj => obj._detailsAttribute;
				_detailsAttributeSetter = (obj, val) => obj._detailsAttribute = val;
				GroupByAttributesCollectionMetadata = new CollectionMetadata(CollectionIndex.GroupByAttributes, "GroupByAttributes", false, false, false, false, false, false, false, null, "All", false, typeof(GroupByAttribute.Kind), false, false, false, false, false, false, false, false, false, false);
				AggregateAttributesCollectionMetadata = new CollectionMetadata(CollectionIndex.AggregateAttributes, "AggregateAttributes", false, false, false, false, false, false, false, null, "All", false, typeof(AggregateAttribute.Kind), false, false, false, false, false, false, false, false, false, false);
				DetailsAttributeCollectionMetadata = new CollectionMetadata(CollectionIndex.DetailsAttribute, null, false, false, true, true, false, false, false, null, "All", false, typeof(DetailsAttribute.Kind), false, false, false, false, false, false, false, false, false, false);
				// Unlike the field delegates, this descriptor reads and writes through the public
				// SourceOperation property, and its default-value factory returns null.
				SourceOperationPropertyDescriptor = new SourceOperationPropertyDescriptor<GroupBy>(new PropertyDescriptorInfo(PropertyType.GroupByOperation_SourceOperation, "SourceOperation", "SourceOperation", null, null, false, false, false, true, true, false, false, obj => null, null), o => SourceOperationPropertyMetadata, obj => obj.SourceOperation, (obj, val) => obj.SourceOperation = val);
			}
			
			/// <summary>
			/// Forwards to the IParent constructor so a GroupBy can be created directly under a
			/// DataTable.
			/// </summary>
			public GroupBy(DataTable parent)
                : this((IParent<AbstractTableOperation>)parent)
			{
			}
			
			/// <summary>
			/// Both collections start empty rather than null, so later Count and OrderBy calls need
			/// no null checks. OnAfterInit runs while the write lock is held, and the finally block
			/// releases the lock even if initialization throws.
			/// </summary>
			[ModelAPIConstructor]
			public GroupBy(IParent<AbstractTableOperation> parent) : base(parent)
			{
				this._groupByAttributes = Collections.EmptyCollection<GroupByAttribute>();
				this._aggregateAttributes = Collections.EmptyCollection<AggregateAttribute>();
				this.EnterWriteLock();
				try
				{
					this.OnAfterInit();
				}
				finally
				{
					this.ExitWriteLock();
				}
			}
			
			/// <summary>
			/// The base initialization runs first, then a DetailsAttribute is constructed with this
			/// GroupBy as its parent. The new instance is not kept here.
			/// </summary>
			public override void OnAfterInit()
			{
				base.OnAfterInit();
				new DetailsAttribute(this);
			}
			
			/// <summary>
			/// This key-only constructor does not run OnAfterInit, so no DetailsAttribute is
			/// created. For imported or merged objects, InnerRefreshState supplies one later if it
			/// is still missing.
			/// </summary>
			private GroupBy(ObjectKey key) : base(key)
			{
				this._groupByAttributes = Collections.EmptyCollection<GroupByAttribute>();
				this._aggregateAttributes = Collections.EmptyCollection<AggregateAttribute>();
			}
			
			/// <summary>
			/// Reads fields in the same order Serialize writes them: base, source, group-by
			/// attributes, aggregate attributes, details. A null collection read back is replaced
			/// by an empty one to keep the non-null rule. The details attribute and the source may
			/// remain null.
			/// </summary>
			public GroupBy(IUndoDeserializer reader) : base(reader)
			{
				this._groupByAttributes = Collections.EmptyCollection<GroupByAttribute>();
				this._aggregateAttributes = Collections.EmptyCollection<AggregateAttribute>();
				reader.Read<ServiceStudio.Model.Interfaces.ITableOperation>(out this._sourceOperation);
				reader.Read<ISSCollection<GroupByAttribute>>(out this._groupByAttributes);
				if (this._groupByAttributes == null)
				{
					this._groupByAttributes = Collections.EmptyCollection<GroupByAttribute>();
				}
				reader.Read<ISSCollection<AggregateAttribute>>(out this._aggregateAttributes);
				if (this._aggregateAttributes == null)
				{
					this._aggregateAttributes = Collections.EmptyCollection<AggregateAttribute>();
				}
				reader.Read<DetailsAttribute>(out this._detailsAttribute);
			}
			
			/// <summary>
			/// Each member is written only when the writer asks for it by metadata. The write order
			/// must stay aligned with the reading constructor above.
			/// </summary>
			public override void Serialize(IBinarySerializer writer)
			{
				base.Serialize(writer);
				if (writer.ShouldSerialize(SourceOperationPropertyMetadata))
				{
					writer.Write(this._sourceOperation);
				}
				if (writer.ShouldSerialize(GroupByAttributesCollectionMetadata))
				{
					writer.Write(GroupByAttributes);
				}
				if (writer.ShouldSerialize(AggregateAttributesCollectionMetadata))
				{
					writer.Write(AggregateAttributes);
				}
				if (writer.ShouldSerialize(DetailsAttributeCollectionMetadata))
				{
					writer.Write(DetailsAttribute);
				}
			}
			
			/// <summary>
			/// Only the source reference is loaded as an XML attribute; the three child collections
			/// are loaded separately in InnerLoadChildren.
			/// </summary>
			public override void LoadPropertyAttributes(IObjectAttributeReader loader)
			{
				base.LoadPropertyAttributes(loader);
				this._sourceOperation = loader.LoadReference<ServiceStudio.Model.Interfaces.ITableOperation>(this, SourceOperationPropertyMetadata);
			}
			
			public override void SavePropertyAttributes(IXmlSerializer saver)
			{
				base.SavePropertyAttributes(saver);
				if (saver.ShouldSave(this, SourceOperationPropertyMetadata))
				{
					// The reference is saved as the source's AsAbstractObject, or as null when no
					// source is set.
					saver.SaveReference(this, SourceOperationPropertyMetadata, null, this._sourceOperation == null ? null : this._sourceOperation.AsAbstractObject);
				}
			}
			
			/// <summary>
			/// Each child collection is loaded by its CollectionIndex, and only when the loader
			/// accepts that collection's metadata.
			/// </summary>
			protected override void InnerLoadChildren(IXmlDeserializer loader)
			{
				base.InnerLoadChildren(loader);
				if (loader.ShouldLoad(GroupByAttributesCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.GroupByAttributes);
				}
				if (loader.ShouldLoad(AggregateAttributesCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.AggregateAttributes);
				}
				if (loader.ShouldLoad(DetailsAttributeCollectionMetadata))
				{
					loader.LoadChildren(this, CollectionIndex.DetailsAttribute);
				}
			}
			
			public override void SaveChildren(IXmlSerializer saver)
			{
				base.SaveChildren(saver);
				if (saver.ShouldSave(this, GroupByAttributesCollectionMetadata))
				{
					// Children are written sorted by Key, so the output does not depend on
					// in-memory order. For example, attributes added with keys B then A are saved
					// as A then B.
					saver.SaveChildren(this, GroupByAttributesCollectionMetadata, GroupByAttributes.OrderBy(o => o.Key), GroupByAttributes.Count);
				}
				if (saver.ShouldSave(this, AggregateAttributesCollectionMetadata))
				{
					saver.SaveChildren(this, AggregateAttributesCollectionMetadata, AggregateAttributes.OrderBy(o => o.Key), AggregateAttributes.Count);
				}
				if (saver.ShouldSave(this, DetailsAttributeCollectionMetadata))
				{
					saver.SaveChild(this, DetailsAttributeCollectionMetadata, DetailsAttribute);
				}
			}
			
			/// <summary>
			/// Acts only when the replaced object is the current source. If newObject is not an
			/// ITableOperation, the `as` cast yields null and the source is cleared, still through
			/// SetSourceOperation with ReferenceReplaced.
			/// </summary>
			public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
			{
				base.ReplaceReferences(previousObject, newObject);
				if (this._sourceOperation != null && previousObject == this._sourceOperation.AsAbstractObject)
				{
					ServiceStudio.Model.Interfaces.ITableOperation val = newObject as ServiceStudio.Model.Interfaces.ITableOperation;
					this.SetSourceOperation(val, SetReason.ReferenceReplaced);
				}
			}
			
			/// <summary>
			/// Unlike ReplaceReferences, this assigns the field directly, without calling
			/// SetSourceOperation.
			/// </summary>
			public override void CleanupReferences(AbstractObject previousObject)
			{
				base.CleanupReferences(previousObject);
				if (this._sourceOperation != null && previousObject == this._sourceOperation.AsAbstractObject)
				{
					this._sourceOperation = null;
				}
			}
			
			/// <summary>
			/// A lazy iterator that yields the base class's references first, then the source
			/// operation when one is set.
			/// </summary>
			public override IEnumerable<AbstractObject> ReferedObjects
			{
				get
				{
					foreach (AbstractObject reference in base.ReferedObjects)
					{
						yield return reference;
					}
					if (this._sourceOperation != null)
					{
						yield return this._sourceOperation.AsAbstractObject;
					}
				}
			}
			
			/// <summary>
			/// Raises a property update for the source only when the merge reports that
			/// SourceOperation was set.
			/// </summary>
			protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
			{
				base.CallEventsForMergedProperties(wasSet);
				if (wasSet(SourceOperationPropertyMetadata))
				{
					this.OnPropertyUpdate(SourceOperationPropertyMetadata);
				}
			}
			
			/// <summary>
			/// The cast assumes the matched foreign object is also a GroupBy. A skipped property is
			/// recorded in skippedProperties instead of being merged.
			/// </summary>
			internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
			{
				base.MergeRegularProperties(skippedProperties);
				GroupBy foreignGroupByOperation = (GroupBy)this.Match.ForeignObject;
				if (this.Match.SkipProperty(SourceOperationPropertyMetadata))
				{
					skippedProperties.Add(SourceOperationPropertyMetadata);
				}
				else
				{
					ServiceStudio.Model.Interfaces.ITableOperation foreignSourceOperation = foreignGroupByOperation.SourceOperation;
					// Maps the foreign source to its local counterpart in the match tree. A null
					// foreign source stays null.
					ServiceStudio.Model.Interfaces.ITableOperation value = (foreignSourceOperation == null) ? null : ((ServiceStudio.Model.Interfaces.ITableOperation)this.MatchTree.ForeignToLocal(foreignSourceOperation.AsAbstractObject));
					// A local counterpart marked as a zombie is not kept as a reference; the
					// source is set to null instead.
					if (value != null && value.AsAbstractObject.IsZombie)
					{
						value = null;
					}
					this.SetSourceOperation(value, SetReason.Merge);
				}
			}
			
			
			/// <summary>
			/// Scope lookups for this operation are served by a GroupByScopeEntry bound to the
			/// given parent and context.
			/// </summary>
			public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
			{
				return new GroupByScopeEntry(parent, context, this);
			}
			
			protected override ScopeCache CreateTopLevelScopeEntriesCache()
			{
				return new GroupByScopeCache(this);
			}
			
			/// <summary>
			/// On import or merge, the DetailsAttribute is ensured before the base refresh runs, so
			/// the base sees it. The source value is coerced afterwards, and
			/// CoerceValueAndKeepPrevious retains the previous value. Other refresh reasons only
			/// run the base refresh.
			/// </summary>
			protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
			{
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					if (this.DetailsAttribute == null)
					{
						new DetailsAttribute(this);
					}
				}
				base.InnerRefreshState(reason, wasSet, additionalDataGetter);
				if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
				{
					SourceOperationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
				}
			}
			
			/// <summary>
			/// Built once on first read. PropertyCollection reads it while holding its lock.
			/// </summary>
			protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
			{
				get
				{
					if (specificProperties == null)
					{
						specificProperties = new List<IPropertyDescriptor>()
						{
							SourceOperationPropertyDescriptor,
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.GroupByAttributes, "GroupByAttributes"),
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.AggregateAttributes, "AggregateAttributes"),
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.DetailsAttribute, "DetailsAttribute")
						};
					}
					return specificProperties;
				}
			}
			
			/// <summary>
			/// inheritedProperties is only ever set to an empty list here. The combined list
			/// therefore holds the four specific descriptors, reordered by
			/// CustomizePropertiesOrder.
			/// </summary>
			protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
			{
				get
				{
					lock (typeof(GroupBy))
					{
						if (inheritedProperties == null)
						{
							inheritedProperties = new List<IPropertyDescriptor>();
						}
						if (propertyCollection == null)
						{
							propertyCollection = new List<IPropertyDescriptor>();
							propertyCollection.AddRange(inheritedProperties);
							propertyCollection.AddRange(SpecificPropertyCollection);
							CustomizePropertiesOrder(propertyCollection);
						}
						return propertyCollection;
					}
				}
			}
		}

        public sealed partial class AddSource : AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IOperation, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.Logic.Aggregates.Full.IAddSourceOperation, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IReferer
		{
			/// <summary>
			/// Scope entry for AddSource. Its children are the source object's own scope children,
			/// built with this entry's parent and context.
			/// </summary>
			private class AddSourceScopeEntry : AbstractTableOperation.AbstractTableOperationScopeEntry
			{
				protected override System.Collections.Generic.IEnumerable<ScopeEntry> GetChildren()
				{
					// Yields no children when Source or its ElementType is null, so an AddSource
					// without a resolved source shows nothing beneath it.
					if (Owner.Source != null && Owner.Source.ElementType != null)
					{
						return ((IImportTarget)Owner.Source).Object.AsScopeEntry(parent, context).Children;
					}
					return Enumerable.Empty<ScopeEntry>();
				}
				
				private AddSource Owner
				{
					get
					{
						return (AddSource)base.OwnerObject;
					}
				}
				
				public AddSourceScopeEntry(ScopeEntry parent, AbstractObject context, AddSource owner) : base(parent, context, owner)
				{
				}
				
				/// <summary>
				/// Entries from this scope are grouped under the folder name "Attributes".
				/// </summary>
				public override string ScopeTreeFolder
				{
					get { return "Attributes"; }
				}
			}
			
			/// <summary>
			/// Scope cache whose extra entries are the owning AddSource itself, added on top of the
			/// base entries.
			/// </summary>
			private class AddSourceScopeCache : AbstractTableOperation.AbstractTableOperationScopeCache
			{
				protected override void AddExtraEntries()
				{
					Add(Owner);
				}
				
				private AddSource Owner
				{
					get
					{
						return (AddSource)owner;
					}
				}
				
				public AddSourceScopeCache(AddSource owner) : base(owner)
				{
				}

				/// <summary>
				/// Adds nothing beyond the base entries; the owner is added in AddExtraEntries.
				/// </summary>
				protected override void AddEntries()
				{
					base.AddEntries();
				}
			}
			
			public sealed partial class Kind : ServiceStudio.Model.AbstractTableOperationKind<AddSource.Kind>
			{
				/// <summary>
				/// Tag name for AddSource objects, qualified with the enclosing DataSetOperations
				/// class.
				/// </summary>
				public override string TagName
				{
					get { return "DataSetOperations.AddSource"; }
				}
    
				public override string DisplayName
				{
					get { return "Data Source";}
				}

				/// <summary>
				/// Returns true, so AddSource objects are marked to be left out of generated
				/// documentation.
				/// </summary>
				public override bool ExcludeFromAutoDoc
				{
					get
                    {
                        return true;
					}
				}
				
				/// <summary>
				/// The loader path and the merge path below both create a bare AddSource from its
				/// key alone.
				/// </summary>
				protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new AddSource(key);
				}
				
				protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
				{
					return new AddSource(key);
				}
				
				public override string DocName
				{
					get { return "AddSource"; }
				}
				
				/// <summary>
				/// Returns true, marking AddSource as a top-level scope entry.
				/// </summary>
				public override bool IsTopLevelScopeEntry
				{
					get { return true; }
				}
				
				/// <summary>
				/// Navigation for an AddSource goes through its Source property descriptor.
				/// </summary>
				public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NavigationProperty
				{
					get { return AddSource.SourcePropertyDescriptor; }
				}

				public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
				{
					get
					{
						return SoftwareUnitClass.DataTableOperationAddSource;
					}
				}
				
				/// <summary>
				/// Yields two descriptor–metadata pairs in a fixed order: the inherited resulting
				/// type first, then Source.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
				{
					get
					{
						yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractTableOperation.ResultingTypePropertyDescriptor, AbstractTableOperation.ResultingTypePropertyMetadata);
						yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AddSource.SourcePropertyDescriptor, AddSource.SourcePropertyMetadata);
					}

				}

				/// <summary>
				/// AddSource declares no runtime properties, so this is always an empty sequence.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<Triplet<string, bool, string>> RuntimeProperties
				{
					get
					{
						return Enumerable.Empty<Triplet<string, bool, string>>();
					}
				}

				/// <summary>
				/// Lists the two child collections of an AddSource: the inherited Metadata
				/// collection and AttributesInPreview.
				/// </summary>
				public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
				{
					get
					{
						yield return AbstractTableOperation.MetadataCollectionMetadata;
						yield return AddSource.AttributesInPreviewCollectionMetadata;
					}
				}
			}
		}
    }
}
