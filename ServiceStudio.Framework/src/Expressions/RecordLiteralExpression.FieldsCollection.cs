/*
 * Manages the child collection of fields of a record literal expression: reading it from undo
 * state, serializing it, loading it from XML, merging its order, and adding or removing single
 * fields. Fields starts as an empty placeholder sequence. It is replaced by a sequence owned by
 * this expression on the first child add or during load. Adds and removes run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection-update notifications.
 * Property descriptors are built on first use and cached.
 */
#pragma warning disable 1591
using ServiceStudio.CrashAPI;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using System.Diagnostics;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Merge.LCS;
using C5;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Expressions
{
	public sealed partial class RecordLiteralExpression: AbstractObjectExpression, IDraggableObject, ServiceStudio.Model.Interfaces.IParent<RecordLiteralField>
	{
		/// <summary>
		/// Getter and setter delegates handed to Operations.CreateChangeField by the Fields setter
		/// so a change to the field can be recorded.
		/// </summary>
		static readonly Func<RecordLiteralExpression, ISSSequence<RecordLiteralField>> _fieldsGetter;
		static readonly Action<RecordLiteralExpression, ISSSequence<RecordLiteralField>> _fieldsSetter;
		
		private RecordLiteralExpression(ObjectKey key): base(key)
		{
			// System will always clean out this collection on load.  Add objects like System.GetUserId to this collection and they will be removed.
			_fields = Collections.EmptySequence<RecordLiteralField>();
		
		}
		
		/// <summary>
		/// Creates an instance from the passed undo serializer.
		/// </summary>
		/// <param name="reader">Undo serializer.</param>
		public RecordLiteralExpression(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
		{
			// System will always clean out this collection on load.  Add objects like System.GetUserId to this collection and they will be removed.
			_fields = Collections.EmptySequence<RecordLiteralField>();
			reader.Read(out _fields);
			// The reader may yield null, and resetting to the empty placeholder keeps Fields
			// non-null for every other member.
			if (_fields == null)
			{
				_fields = Collections.EmptySequence<RecordLiteralField>();
			}
		}
		
		public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
		{
			base.Serialize(writer);
			// Base state is written first, and Fields is written only when the writer asks for
			// this collection's metadata.
			if (writer.ShouldSerialize(FieldsCollectionMetadata))
			{
				writer.Write(Fields);
			}
		}
		
		protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);
			// Child elements are loaded into the Fields collection only when the loader asks for
			// this collection's metadata.
			if (loader.ShouldLoad(FieldsCollectionMetadata))
			{
				loader.LoadChildren(this, CollectionIndex.Fields);
			}
		}

		public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
		{
			return new RecordLiteralExpressionScopeEntry(parent, context, this);
		}

		protected override ScopeCache CreateTopLevelScopeEntriesCache()
		{
			return new RecordLiteralExpressionScopeCache(this);
		}

		protected override List<IPropertyDescriptor> SpecificPropertyCollection
		{
			get
			{
				// Built once and reused, holding a single descriptor that exposes the Fields
				// collection under the name "Fields".
				if (specificProperties == null)
				{
					specificProperties = new List<IPropertyDescriptor>() { new ChildrenWrapperPropertyDescriptor(CollectionIndex.Fields, "Fields") };
				}
				return specificProperties;
			}
		}

		protected override List<IPropertyDescriptor> PropertyCollection
		{
			get
			{
				// Locking on the type serializes the first build so concurrent callers do not each
				// build the list. The result is the inherited descriptors followed by the specific
				// ones, reordered by CustomizePropertiesOrder.
				lock (typeof(RecordLiteralExpression))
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

		[DebuggerNonUserCode]
		public sealed override void Accept(ServiceStudio.Model.Visitor visitor)
		{
			visitor.Visit(this);
		}
		
		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
		{
			visitor.OnExit(this);
		}
		
		internal override void MergeSequencesOrder()
		{
			base.MergeSequencesOrder();
			// The matched foreign object is cast directly, so a merge match is expected to pair
			// this with another RecordLiteralExpression.
			RecordLiteralExpression matchObject = (RecordLiteralExpression)this.Match.ForeignObject;
			if (!this.Match.SkipProperty(CollectionIndex.Fields))
			{
				// ChildMoved is raised only when MergeOrderWith reports that the order changed.
				if (Fields != null && Fields.MergeOrderWith((matchObject).Fields))
				{
					OnCollectionUpdate(FieldsCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildMoved, null, null, false);
				}
			}
		}
		public ISSSequence<RecordLiteralField> Fields
		{
			get
			{
				return _fields;
			}
			private set
			{
				// A change is recorded only when the reference differs. Calling CreateChangeField
				// before the assignment lets the getter still see the old sequence.
				if (_fields != value)
				{
					Operations.CreateChangeField<RecordLiteralExpression, ISSSequence<RecordLiteralField>>(this, _fieldsGetter, _fieldsSetter);
					_fields = value;
				}
			}
		}

		public sealed override IEnumerable<ServiceStudio.Model.CollectionMetadata> ChildCollections
		{
			get
			{
				yield return FieldsCollectionMetadata;
			}
		}
		
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
		{
			if (collectionIndex == CollectionIndex.Fields)
			{
                // With the feature flag off, the sequence must still be the read-only placeholder.
                // With it on, a writable sequence is also accepted when this index may contain
                // system objects.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _fields.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_fields.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                if (_fields.IsEmpty())
				{
					_fields = Collections.CreateSSSequence<RecordLiteralField>(this, FieldsCollectionMetadata, capacity);
				}
				else
				{
					// At this time collection was already cleaned of existing System Expressions
					//
					_fields.All(x => x.FromSystemStructure).MustBeTrue();
					var sequence = _fields;
					// Existing system fields are kept ahead of the loaded ones, and capacity grows
					// by their count. For example, capacity 3 with 2 existing fields gives a
					// sequence of capacity 5.
					_fields = Collections.CreateSSSequence<RecordLiteralField>(this, FieldsCollectionMetadata, capacity + sequence.Count);
					_fields.AddAll(sequence);
				}
				return;
			}
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}
		
		void ServiceStudio.Model.Interfaces.IParent<RecordLiteralField>.AddChild(RecordLiteralField child, bool isLazyLoading)
		{
			// When loading this object we don't want to invalidate a compile essentailly taking place in another thread          
			OwnerESpace.DoModelChangeAffectingScopeCaches( isLazyLoading, () => 
			{
				// Initialize turns the placeholder into an owned sequence before the add.
				// AndCheckResult asserts that the add succeeded.
				Fields = Fields.Initialize(this, FieldsCollectionMetadata);
				Fields.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(FieldsCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildCreated, null, null, false);
			
		}
		
		void ServiceStudio.Model.Interfaces.IParent<RecordLiteralField>.RemoveChild(RecordLiteralField child)
		{
			// The index is taken before removal because OnAfterChildRemoved needs the position the
			// child held.
			int indexInParent = Fields.IndexOf(child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches( false, () => 
			{
				Fields.RemoveAt(indexInParent);
			});
			OnCollectionUpdate(FieldsCollectionMetadata, ServiceStudio.Model.UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, indexInParent);
		}
		
		public override sealed AbstractObjectExpressionKind AbstractObjectExpressionKind
		{
			get
			{
				// Each instance reports the same singleton kind object.
				return AbstractObjectExpressionKind<Kind>.Instance;
			}
		}
	}
}
