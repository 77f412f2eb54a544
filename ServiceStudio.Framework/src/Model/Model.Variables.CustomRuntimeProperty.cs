/*
 * Defines a model element that holds one variable expression, five author and date properties, and
 * a collection of metadata children, and exposes them to the generic model machinery through
 * static metadata and descriptor objects. The expression overrides handle the single Variable slot
 * by testing for VariablePropertyDescriptor and pass every other case to the base class. Binary
 * serialization writes fields in the same order the IUndoDeserializer constructor reads them back.
 * The XML path stores Variable either as an attribute or as a child element, as the loader or
 * saver decides. The merge, child-collection and IParent members let generic code add, remove,
 * load, merge and query the metadata children by collection index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using System.ComponentModel.Design;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
	public static partial class Variables
	{
	public sealed partial class CustomRuntimeProperty : Variables.AbstractCustomRuntimeProperty,
		IUserVisibleReferenceableElement,
		IReferenceableElement,
		ServiceStudio.Model.Interfaces.IObject,
		ITrackableObject,
		ISSSerializable,
		IObjectWithIdentifier,
		ServiceStudio.Serialization.IXmlSerializable,
		ServiceStudio.Commands.ICommandTarget,
		IImportTarget,
		IPasteTarget,
		ServiceStudio.DragDrop.IDropTarget,
		ServiceStudio.DragDrop.IDraggableObject,
		ServiceStudio.PluginAPI.DragDrop.IDraggableType,
		ICustomCommandTarget,
		BridaNia.Model.IObjectSignature,
		IObjectWithChangeTracking,
		IParent<AbstractMetadata>
	{
		#region Properties
		/// <summary>
		/// Read-only accessor over _variable; changes go through SetVariable or through the
		/// expression add and remove overrides, which use the SetVariable overload that takes a
		/// SetReason.
		/// </summary>
		public ServiceStudio.Expressions.AbstractExpression Variable
		{
			get { return _variable; }
		}

		/// <summary>
		/// Builds the expression from text through AbstractExpression.SetExpression, keyed by
		/// VariablePropertyDescriptor; LoadPropertyAttributes uses it when Variable is stored as an
		/// attribute.
		/// </summary>
		public void SetVariable(string value)
		{
			AbstractExpression.SetExpression(this, VariablePropertyDescriptor, value);
		}

		#endregion

		#region Expressions
		
		// List of all expression collections in this object
		public sealed override IEnumerable<CollectionMetadata> Expressions
		{
			// Yields exactly one collection, so callers enumerating Expressions see only the
			// Variable slot and no collections from the base class.
			get
			{
		   		yield return VariableCollectionMetadata;
				
			}
		}
		
		// Map an expression collection index to the corresponding expression
		public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
		{
			// Any other index is left to the base class, so an index neither level knows is
			// resolved there.
			if (expressionIndex == VariablePropertyDescriptor.CollectionIndex) return Variable;
			return base.GetExpression(expressionIndex);
		}
		
		// Adds a new expression to this element and sets the property
		protected sealed override void AddExpression(AbstractExpression child)
		{
			// Dispatch is on the property descriptor the child is tied to; children for any other
			// expression property belong to the base class.
			if (child.AssociatedProperty.AsPropertyDescriptor ==VariablePropertyDescriptor)
			{
				// Asserts the slot is empty, because Variable holds at most one expression and
				// adding a second would silently replace the first.
				global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.Variable);
				
				// The value is stored before OnAfterChildAdded runs, so anything reacting to the
				// add already sees the expression in place.
				this.SetVariable(child, SetReason.PropertyChanged);
				
				OnAfterChildAdded(child);
			}
			else
			{
				base.AddExpression(child);
			}
		  
		}
		
		// Removes an expression from this element and clears the property
		protected sealed override void RemoveExpression(AbstractExpression child)
		{
		  AbstractExpression expression = child as AbstractExpression;

		  // Same descriptor test as AddExpression, so add and remove always agree on which
		  // expressions belong to this slot.
		  if (expression.AssociatedProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
		  {
			// Asserts an expression is present, then clears the slot by setting null with the
			// PropertyChanged reason.
			global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.Variable);
			this.SetVariable(null, SetReason.PropertyChanged);
		  }
		  else
		  {
			base.RemoveExpression(child);
		  }
		}

		// Get the collection metadata of the given expression
		protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
		{
			// Inverse of GetExpression: a Variable expression maps back to
			// VariableCollectionMetadata, and anything else is resolved by the base class.
			if (child.AssociatedProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
			{
				return VariableCollectionMetadata;
			}
			
			return base.GetExpressionCollectionId(child);
		}
		
		// Validates if a property is mandatory
		public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
		{
			if (exprProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
			{
				// The descriptor performs the mandatory check itself and reports each problem
				// through the addMessage callback instead of returning a result.
				VariablePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
			} 
			else 
			{
				base.ValidateMandatoryOfExpression(exprProperty, addMessage);
			}
		}
		#endregion

		#region Property storage
		/// <summary>
		/// One static delegate per property, shared by all instances, reads the backing field
		/// directly from a given object.
		/// </summary>
		private static readonly Func<Variables.CustomRuntimeProperty, String> _createdByGetter = (obj) => obj._createdBy;
		private static readonly Func<Variables.CustomRuntimeProperty, String> _lastModifiedByGetter = (obj) => obj._lastModifiedBy;
		private static readonly Func<Variables.CustomRuntimeProperty, DateTime> _lastModifiedDateGetter = (obj) => obj._lastModifiedDate;
		private static readonly Func<Variables.CustomRuntimeProperty, String> _lastMergedByGetter = (obj) => obj._lastMergedBy;
		private static readonly Func<Variables.CustomRuntimeProperty, DateTime> _lastMergedDateGetter = (obj) => obj._lastMergedDate;
		#endregion

		#region Property metadata
		/// <summary>
		/// These static instances are what the writer, saver, loader, merge code and update events
		/// receive, so each one serves as the key for its property across all those paths; new
		/// hides the same-named base members.
		/// </summary>
		public static new readonly PropertyMetadata VariablePropertyMetadata = new PropertyMetadata("Variable", null, false, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
		public static new readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static new readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static new readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static new readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		public static new readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
		#endregion

		#region Collection metadata
		/// <summary>
		/// Getter and setter pair over the _metadata field, which holds the metadata child
		/// collection.
		/// </summary>
		private static readonly Func<Variables.CustomRuntimeProperty, ISSSequence<AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
		private static readonly Action<Variables.CustomRuntimeProperty, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

		/// <summary>
		/// This collection index appears again in InnerLoadChildren, AcceptsKindInCollection,
		/// TryGetChildCollection, InitializeCollectionDuringLoad and ChildCollectionIsEmpty, so all
		/// of those must change together; its element kind AbstractMetadataKind matches the kind
		/// test in AcceptsKindInCollection.
		/// </summary>
		public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.collidx7f3ae02aa4eb4b5bbe5f59ac092fb14f, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
		#endregion

		#region Variable
		private static readonly Func<Variables.CustomRuntimeProperty, ServiceStudio.Expressions.AbstractExpression> _variableGetter = (obj) => obj._variable;
			
		/// <summary>
		/// Null means no variable expression; ChildCollectionIsEmpty then reports the Variable
		/// collection as empty.
		/// </summary>
		private ServiceStudio.Expressions.AbstractExpression _variable;

		/// <summary>
		/// Uses CollectionIndex.Variable, the same index given to VariablePropertyDescriptor, so
		/// lookups through VariablePropertyDescriptor.CollectionIndex land on this slot.
		/// </summary>
		public static readonly CollectionMetadata VariableCollectionMetadata = new CollectionMetadata(CollectionIndex.Variable, null, false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
		#endregion

		#region PropertyDescriptors
		/// <summary>
		/// The descriptor gets a getter but a null setter, so edits go through SetVariable; its
		/// default-value lambda yields null.
		/// </summary>
		public static readonly VariableExpressionPropertyDescriptor<Variables.CustomRuntimeProperty> VariablePropertyDescriptor = new VariableExpressionPropertyDescriptor<Variables.CustomRuntimeProperty>(
			new PropertyDescriptorInfo(PropertyType.VariableExpression, "Variable", "Variable", null, null, false, false, false, true, true, false, false, (obj) => null, null), 
			(o) => VariablePropertyMetadata, 
			(obj) => obj.Variable, 
			null, 
			null, 
			CollectionIndex.Variable, 
			VariablePropertyMetadata);
		
		/// <summary>
		/// Unlike the Variable descriptor, this one reads and writes through the public CreatedBy
		/// property instead of the field, and its default value is null.
		/// </summary>
		public static readonly StringPropertyDescriptor<Variables.CustomRuntimeProperty> CreatedByPropertyDescriptor = new StringPropertyDescriptor<Variables.CustomRuntimeProperty>(
			new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (obj) => null, null), 
			(o) => CreatedByPropertyMetadata, 
			(obj) => obj.CreatedBy, 
			(obj, val) => obj.CreatedBy = val, 
			false); 
		
		public static readonly StringPropertyDescriptor<Variables.CustomRuntimeProperty> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<Variables.CustomRuntimeProperty>(
			new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (obj) => null, null), 
			(o) => LastModifiedByPropertyMetadata, 
			(obj) => obj.LastModifiedBy, 
			(obj, val) => obj.LastModifiedBy = val, 
			false); 
		
		/// <summary>
		/// The default value is default(DateTime), which is DateTime.MinValue.
		/// </summary>
		public static readonly DateTimePropertyDescriptor<Variables.CustomRuntimeProperty> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<Variables.CustomRuntimeProperty>(
			new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (obj) => default(DateTime), null), 
			(o) => LastModifiedDatePropertyMetadata, 
			(obj) => obj.LastModifiedDate, 
			(obj, val) => obj.LastModifiedDate = val);
		
		public static readonly StringPropertyDescriptor<Variables.CustomRuntimeProperty> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<Variables.CustomRuntimeProperty>(
			new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (obj) => null, null), 
			(o) => LastMergedByPropertyMetadata, 
			(obj) => obj.LastMergedBy, 
			(obj, val) => obj.LastMergedBy = val, 
			false); 
		
		public static readonly DateTimePropertyDescriptor<Variables.CustomRuntimeProperty> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<Variables.CustomRuntimeProperty>(
			new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (obj) => default(DateTime), null), 
			(o) => LastMergedDatePropertyMetadata, 
			(obj) => obj.LastMergedDate, 
			(obj, val) => obj.LastMergedDate = val);
		
		#endregion

		#region Constructors
	
			

		/// <summary>
		/// Converts the web block parent to IParent&lt;CustomRuntimeProperty&gt; and forwards to
		/// the general constructor.
		/// </summary>
		public CustomRuntimeProperty(Nodes.WebBlock parent, String name, AbstractConstantDBType type)
			: this((IParent<Variables.CustomRuntimeProperty>)parent, name, type)
		{
			
		}

		/// <summary>
		/// _metadata starts as the empty sequence so Metadata is never null; OnAfterInit runs under
		/// the write lock, which is released in finally even if it throws.
		/// </summary>
		public CustomRuntimeProperty(IParent<Variables.CustomRuntimeProperty> parent, String name, AbstractConstantDBType type)
			: base(parent.AsAbstractObject, name, type)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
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
		/// Key-only construction sets nothing but the empty metadata sequence; every other field
		/// keeps its default until loaded.
		/// </summary>
		private CustomRuntimeProperty(ObjectKey key)
			: base(key)
		{

			
			_metadata = Collections.EmptySequence<AbstractMetadata>();
			


		} //ctor


		/// <summary>
		/// The reads follow the exact order Serialize writes: variable, created-by,
		/// last-modified-by and date, last-merged-by and date, then metadata. Reordering either
		/// side breaks the undo round trip.
		/// </summary>
		public CustomRuntimeProperty(IUndoDeserializer reader) : base(reader)
		{
			 
			
			_metadata = Collections.EmptySequence<AbstractMetadata>();


			reader.Read(out _variable);
			reader.Read(out _createdBy);
			reader.Read(out _lastModifiedBy);
			reader.Read(out _lastModifiedDate);
			reader.Read(out _lastMergedBy);
			reader.Read(out _lastMergedDate);
			reader.Read(out _metadata);
			// A null metadata read is replaced with the empty sequence, keeping Metadata non-null.
			if (_metadata == null)
			{
				_metadata = Collections.EmptySequence<AbstractMetadata>();
			}
		}
		#endregion

		#region Serialization
		/// <summary>
		/// The base state is written first, then each field only when the writer's ShouldSerialize
		/// accepts its metadata, in the order the undo constructor reads.
		/// </summary>
		sealed public override void Serialize(IBinarySerializer writer)
		{
			base.Serialize(writer);

			if (writer.ShouldSerialize(VariablePropertyMetadata))
			{
				writer.Write(_variable);
			}
			if (writer.ShouldSerialize(CreatedByPropertyMetadata))
			{
				writer.Write(_createdBy);
			}
			if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
			{
				writer.Write(_lastModifiedBy);
			}
			if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
			{
				writer.Write(_lastModifiedDate);
			}
			if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
			{
				writer.Write(_lastMergedBy);
			}
			if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
			{
				writer.Write(_lastMergedDate);
			}
			if (writer.ShouldSerialize(MetadataCollectionMetadata))
			{
				// Writes through the Metadata property instead of the _metadata field used
				// elsewhere in this method.
				writer.Write(Metadata);
			}
		}

		#endregion

		#region IXmlSerializable implementation

		/// <summary>
		/// The five author and date values are assigned straight to their fields rather than
		/// through the Set methods.
		/// </summary>
		public override void LoadPropertyAttributes(IObjectAttributeReader loader)
		{
			base.LoadPropertyAttributes(loader);

			_createdBy = loader.GetString(CreatedByPropertyMetadata);
			_lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
			_lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
			_lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
			_lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
			// When the loader treats Variable as an element, InnerLoadChildren loads it later;
			// otherwise the attribute text is applied through SetVariable, deferred by
			// ExecuteDuringLoadOrImport.
			if (!loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
			{
				ExecuteDuringLoadOrImport(() => SetVariable(loader.GetString(VariablePropertyMetadata)));
			}
			
		}

		/// <summary>
		/// Mirrors LoadPropertyAttributes: each attribute is written only when ShouldSave agrees.
		/// </summary>
		public override void SavePropertyAttributes(IXmlSerializer saver)
		{
			base.SavePropertyAttributes(saver);

			if (saver.ShouldSave(this, CreatedByPropertyMetadata))
			{
				saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
			}
			if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
			{
				saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
			}
			if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
			{
				saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
			}
			if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
			{
				saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
			}
			if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
			{
				saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
			}
			// Variable is written as an attribute only when the saver does not use element form;
			// SaveChildren writes the element form.
			if (!saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
			{
				if (saver.ShouldSave(this, VariablePropertyMetadata)) 
				{
					saver.AddAttribute(VariablePropertyMetadata, _variable);
				}
			}
			
		}

		/// <summary>
		/// Children load after the base children: the Variable element only when element form is in
		/// use, then the metadata collection if the loader asks for it.
		/// </summary>
		protected override void InnerLoadChildren(IXmlDeserializer loader)
		{
			base.InnerLoadChildren(loader);
			if (loader.LoadExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
			{
				loader.LoadChildren(this, VariablePropertyDescriptor.CollectionIndex);
			}
			if (loader.ShouldLoad(MetadataCollectionMetadata))
			{
				loader.LoadChildren(this, CollectionIndex.collidx7f3ae02aa4eb4b5bbe5f59ac092fb14f);
			}

		}

		/// <summary>
		/// Mirror of InnerLoadChildren, so the same element-form test decides where Variable ends
		/// up; the metadata count is passed along with the sequence.
		/// </summary>
		public override void SaveChildren(IXmlSerializer saver)
		{
			base.SaveChildren(saver);
			if (saver.SaveExpressionOrSQLExpressionAsElement(VariablePropertyMetadata))
			{
				if (saver.ShouldSave(this, VariablePropertyMetadata))
				{
					saver.SaveChild(VariablePropertyMetadata, VariablePropertyDescriptor.CollectionIndex, Variable);
				}
			}
			if (saver.ShouldSave(this, MetadataCollectionMetadata))
			{
				saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
			}

		}
		#endregion
		
		#region Merge

		/// <summary>
		/// After the base class, raises one property update for each property that the merge
		/// reports as set through wasSet, and none for the others.
		/// </summary>
		protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
		{
			base.CallEventsForMergedProperties(wasSet);
			if (wasSet(VariablePropertyMetadata)) OnPropertyUpdate(VariablePropertyMetadata);
			if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
			if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
			if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
			if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
			if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
			

		}
		
		/// <summary>
		/// Copies each of the five author and date properties from the matched foreign object with
		/// SetReason.Merge, unless Match says to skip it; skipped ones are recorded in
		/// skippedProperties for the caller. Variable is not copied in this method.
		/// </summary>
		internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
		{
			base.MergeRegularProperties(skippedProperties);
			// The cast requires the matched foreign object to be the same type; a different type
			// throws InvalidCastException.
			Variables.CustomRuntimeProperty match = (Variables.CustomRuntimeProperty)Match.ForeignObject;

			if (Match.SkipProperty(CreatedByPropertyMetadata))
			{
				skippedProperties.Add(CreatedByPropertyMetadata);
			}
			else
			{
				SetCreatedBy(match.CreatedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastModifiedByPropertyMetadata))
			{
				skippedProperties.Add(LastModifiedByPropertyMetadata);
			}
			else
			{
				SetLastModifiedBy(match.LastModifiedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
			{
				skippedProperties.Add(LastModifiedDatePropertyMetadata);
			}
			else
			{
				SetLastModifiedDate(match.LastModifiedDate, SetReason.Merge);
			}

			if (Match.SkipProperty(LastMergedByPropertyMetadata))
			{
				skippedProperties.Add(LastMergedByPropertyMetadata);
			}
			else
			{
				SetLastMergedBy(match.LastMergedBy, SetReason.Merge);
			}

			if (Match.SkipProperty(LastMergedDatePropertyMetadata))
			{
				skippedProperties.Add(LastMergedDatePropertyMetadata);
			}
			else
			{
				SetLastMergedDate(match.LastMergedDate, SetReason.Merge);
			}
			
		}
		#endregion

		#region Children
		/// <summary>
		/// A kind is accepted only if it fits the collection's element type and IsAllowedIn(this)
		/// also passes; unknown indexes are decided by the base class.
		/// </summary>
		public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
		{
		    if (collectionIndex == CollectionIndex.collidx7f3ae02aa4eb4b5bbe5f59ac092fb14f)
		    {
				return childKind is AbstractMetadataKind && (childKind.IsAllowedIn(this));
		    }
			if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
		    {
				return childKind is ServiceStudio.Expressions.AbstractExpressionKind && (childKind.IsAllowedIn(this));
		    }
			return base.AcceptsKindInCollection(collectionIndex, childKind);
		}

		/// <summary>
		/// The metadata index returns the live _metadata sequence, while the Variable index wraps
		/// the single expression with ToSSSequence; only the base call uses skipUnloadedObjects.
		/// </summary>
		protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
		{
		    if (collectionIndex == CollectionIndex.collidx7f3ae02aa4eb4b5bbe5f59ac092fb14f)
		    {
				return _metadata;
		    }
			if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
		    {
			    return Collections.ToSSSequence(Variable);
			}
			return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
		}
		#endregion
		#region Init collection
		/// <summary>
		/// Prepares the metadata collection before its children are loaded. If it is empty, a new
		/// sequence of the given capacity replaces it. Otherwise the existing items, asserted to
		/// come from the system structure, are copied first into a larger sequence. With capacity 3
		/// and 2 such items the new size is 5, and later children follow those 2.
		/// </summary>
		internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity) 
		{
		    if (collectionIndex == CollectionIndex.collidx7f3ae02aa4eb4b5bbe5f59ac092fb14f)
		    {
				// The assertion depends on the feature flag: with the flag off the current
				// sequence must be read-only, and with it on it may also be a collection that can
				// hold system objects.
				if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
				{
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._metadata.IsReadOnly);
				}
				else
				{
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
				}
				
				if (this._metadata.IsEmpty())
				{
					this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, Variables.CustomRuntimeProperty.MetadataCollectionMetadata, capacity);
				}
				else
				{
					global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._metadata.All(x => x.FromSystemStructure));
					var saved = this._metadata;
					this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, Variables.CustomRuntimeProperty.MetadataCollectionMetadata, capacity + saved.Count);
					this._metadata.AddAll(saved);
				}
		        
		        // Returns early so the base class never sees the metadata index.
		        return;
		    }
			
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}
		#endregion
		#region IsEmpty collection
		public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex)
		{
		    if (collectionIndex == CollectionIndex.collidx7f3ae02aa4eb4b5bbe5f59ac092fb14f)
		    {
				return Metadata.IsEmpty();
		    }
			if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
		    {
				// The Variable slot counts as empty exactly when no expression is set.
				return Variable == null;
		    }
			return base.ChildCollectionIsEmpty(collectionIndex);
		}
		#endregion

		#region IParent<AbstractMetadata> implementation
		/// <summary>
		/// Inside DoModelChangeAffectingScopeCaches, Metadata is reassigned from
		/// Collections.Initialize before Add, and the add result is checked; the child-added hook
		/// then runs before the collection update.
		/// </summary>
		void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
		{
			OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
			{
				Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
				Metadata.Add(child).AndCheckResult();
			});
			OnAfterChildAdded(child);
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
		}

		void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
		{
			// The index is taken before removal so OnAfterChildRemoved receives the child's
			// original position; IndexOf's result is checked, so the child must already be
			// present.
			int indexInParent = Metadata.IndexOf((AbstractMetadata)child).AndCheckResult();
			OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
			{
				Metadata.RemoveAt(indexInParent);
			});
			// Here the collection update runs before the child-removed hook, the reverse of the
			// order in AddChild.
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
			OnAfterChildRemoved(child, indexInParent);
		}

		/// <summary>
		/// Passes the original change metadata, its owner and the change-tracking flag on to the
		/// collection update, then runs the child-updated hook.
		/// </summary>
		void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
		{
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
			OnAfterChildUpdated(child);
		}

		/// <summary>
		/// Every metadata child belongs to the same single collection, so the child argument does
		/// not affect the result.
		/// </summary>
		CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
		{
			return MetadataCollectionMetadata;
		}

		ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
		{
			return Metadata;
		}
		#endregion
		
		#region Custom code

		public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
		{
			// Any metadata kind maps to the metadata collection; all other kinds are resolved by
			// the base class.
			if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
			return base.GetChildCollectionMetadataForKind(kind);
		}

		#endregion
	}
	}
}
