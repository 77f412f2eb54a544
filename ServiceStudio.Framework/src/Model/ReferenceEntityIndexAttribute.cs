/*
 * Models one attribute entry of a reference entity index as a single link to a
 * ReferenceEntityAttribute. That link lives in one field, which the setter, merge, import refresh,
 * reference replacement, undo and XML persistence all read or write. Writes from the setter, merge
 * and replacement go through SetAttribute: it takes the write lock, records the change, moves
 * referer registration from the old target to the new one, and raises a property update. Setting
 * the link to null deletes the element. The static constructor builds metadata and a descriptor
 * that expose this one property to the shared property, validation and persistence code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using GoldParser;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model;

public sealed class ReferenceEntityIndexAttribute : AbstractEntityIndexAttribute, IReferenceElement, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectSignature, IReferer
{
	/// <summary>
	/// Backing field for Attribute. The loader, undo deserialization and CleanupReferences assign
	/// it directly, so those paths skip SetAttribute's referer bookkeeping, change record and
	/// deletion.
	/// </summary>
	private ReferenceEntityAttribute _attribute;
	/// <summary>
	/// Raw field accessors handed to Operations.CreateChangeField in SetAttribute; they read and
	/// write _attribute without going through the Attribute setter.
	/// </summary>
	private static readonly Func<ReferenceEntityIndexAttribute, ReferenceEntityAttribute> _attributeGetter;
	private static readonly Action<ReferenceEntityIndexAttribute, ReferenceEntityAttribute> _attributeSetter;
	public static readonly PropertyMetadata AttributePropertyMetadata;
	public static readonly AbstractEntityIndexAttributePropertyDescriptor<ReferenceEntityIndexAttribute, ReferenceEntityAttribute> AttributePropertyDescriptor;
	/// <summary>
	/// Per-instance cache for Properties, filled on its first read.
	/// </summary>
	private IEnumerable<PropertyDescriptor> properties;
	/// <summary>
	/// Static lists shared by every instance and built lazily on first use.
	/// </summary>
	private static List<IPropertyDescriptor> specificProperties;
	private static List<IPropertyDescriptor> inheritedProperties;
	private static List<IPropertyDescriptor> propertyCollection;
	public sealed class Kind : AbstractEntityIndexAttributeKind<Kind>
	{
		public override string TagName => "ReferenceEntityIndexAttribute";

		public override string DisplayName => "Entity Index Attribute";

		public override bool ExcludeFromAutoDoc => true;

		protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
		{
			return new ReferenceEntityIndexAttribute(key);
		}

		protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
		{
			return new ReferenceEntityIndexAttribute(key);
		}

		/// <summary>
		/// Accepts a parent only when the base check passes and the parent kind is exactly the
		/// ReferenceEntityIndex kind.
		/// </summary>
		public override bool IsAllowedInKind(AbstractObjectKind parentKind)
		{
			if (BaseIsAllowedInKind(parentKind))
			{
				return parentKind == AbstractEntityIndexKind<ReferenceEntityIndex.Kind>.Instance;
			}
			return false;
		}

		public override bool StoresTextResources => false;

		public override global::BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass => (global::BridaNia.Model.Implementation.SoftwareUnitClass)151;

		public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
		{
			get
			{
				yield return Pair.Create((PropertyDescriptor)AttributePropertyDescriptor, AttributePropertyMetadata);
			}
		}

		public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

		public override IEnumerable<CollectionMetadata> Children => Enumerable.Empty<CollectionMetadata>();
	}

	private class ReferenceEntityIndexAttributeScopeCache : AbstractEntityIndexAttributeScopeCache
	{
		private ReferenceEntityIndexAttribute Owner => (ReferenceEntityIndexAttribute)base.owner;

		public ReferenceEntityIndexAttributeScopeCache(ReferenceEntityIndexAttribute owner)
			: base(owner)
		{
		}

		protected override void AddEntries()
		{
			base.AddEntries();
		}
	}

	private class ReferenceEntityIndexAttributeScopeEntry : AbstractEntityIndexAttributeScopeEntry
	{
		private ReferenceEntityIndexAttribute Owner => (ReferenceEntityIndexAttribute)base.OwnerObject;

		public ReferenceEntityIndexAttributeScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceEntityIndexAttribute owner)
			: base(parent, context, owner)
		{
		}
	}

	public sealed override AbstractEntityIndexAttributeKind AbstractEntityIndexAttributeKind => Model.AbstractEntityIndexAttributeKind<Kind>.Instance;

	/// <summary>
	/// Every reassignment except loading, deserialization and cleanup funnels through here. The
	/// reason argument is accepted but does not change what the method does.
	/// </summary>
	private void SetAttribute(ReferenceEntityAttribute value, SetReason reason)
	{
		// Assigning the current value skips the lock, the change record and the event; a null
		// value still reaches the deletion below.
		if (_attribute != value)
		{
			EnterWriteLock();
			try
			{
				ReferenceEntityAttribute attribute = _attribute;
				// Runs before the field is overwritten, while _attribute still holds the old
				// value.
				Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, ((PropertyDescriptor)AttributePropertyDescriptor).PropertyCSharpType);
				_attribute = value;
				// The new target is registered before the old one is released, and both happen
				// before OnPropertyUpdate, so listeners see the final referer sets.
				if (_attribute != null)
				{
					_attribute.AddReferer(this);
				}
				if (attribute != null)
				{
					attribute.RemoveReferer(this);
				}
				OnPropertyUpdate(AttributePropertyMetadata);
			}
			finally
			{
				ExitWriteLock();
			}
		}
		// Runs after the lock is released and whether or not the value changed. Any path that ends
		// with null, such as a merge with no live counterpart, removes this element.
		if (value == null)
		{
			Delete();
		}
	}

	public ReferenceEntityAttribute Attribute
	{
		get
		{
			return _attribute;
		}
		set
		{
			SetAttribute(value, SetReason.PropertyChanged);
		}
	}

	/// <summary>
	/// Asks the referenced attribute for its display name as used from this reference; with no
	/// attribute it falls back to the base name.
	/// </summary>
	public sealed override string DisplayName
	{
		get
		{
			if (Attribute != null)
			{
				return Attribute.GetDisplayNameUsedInReference(this);
			}
			return base.DisplayName;
		}
	}

	public ReferenceEntityIndex Parent => (ReferenceEntityIndex)GetParent();

	public sealed override void Execute(ParentDependentAction action)
	{
		action.Execute<ReferenceEntityIndexAttribute>(Parent, this);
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

	public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
	{
		get
		{
			yield return AttributePropertyDescriptor;
		}
	}

	/// <summary>
	/// Built once per instance as the base properties followed by the Attribute descriptor; later
	/// changes to base.Properties are not picked up.
	/// </summary>
	public override IEnumerable<PropertyDescriptor> Properties
	{
		get
		{
			if (properties == null)
			{
				properties = base.Properties.Concat(new PropertyDescriptor[1] { AttributePropertyDescriptor }).ToArray();
			}
			return properties;
		}
	}

	public override PropertyDescriptor GetPropertyByName(string name)
	{
		if (name == AttributePropertyDescriptor.Name)
		{
			return AttributePropertyDescriptor;
		}
		return base.GetPropertyByName(name);
	}

	/// <summary>
	/// Adds the mandatory check for Attribute on top of the base validation messages.
	/// </summary>
	protected override void ValidateProperties(Action<VerifyMessage> addMessage)
	{
		base.ValidateProperties(addMessage);
		AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
	}
	static ReferenceEntityIndexAttribute()
	{
		_attributeGetter = (ReferenceEntityIndexAttribute obj) => obj._attribute;
		_attributeSetter = delegate(ReferenceEntityIndexAttribute obj, ReferenceEntityAttribute val)
		{
			obj._attribute = val;
		};
		AttributePropertyMetadata = new PropertyMetadata("Attribute", "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		// The descriptor's getter and setter use the public Attribute property, so edits through
		// the descriptor also go through SetAttribute and its delete-on-null rule.
		AttributePropertyDescriptor = new AbstractEntityIndexAttributePropertyDescriptor<ReferenceEntityIndexAttribute, ReferenceEntityAttribute>(new PropertyDescriptorInfo(PropertyType.ObjectReference, "Attribute", "Attribute", null, null, false, false, false, true, true, false, true, (IObject obj) => null, null), (ReferenceEntityIndexAttribute o) => AttributePropertyMetadata, (ReferenceEntityIndexAttribute obj) => obj.Attribute, delegate(ReferenceEntityIndexAttribute obj, ReferenceEntityAttribute val)
		{
			obj.Attribute = val;
		});
	}

	public ReferenceEntityIndexAttribute(ReferenceEntityIndex parent, ReferenceEntityAttribute attribute)
		: this((IParent<ReferenceEntityIndexAttribute>)parent, attribute)
	{
	}

	/// <summary>
	/// The attribute passes through AndCheckNotNull before assignment, and the setter and
	/// OnAfterInit both run inside the write lock taken here.
	/// </summary>
	[ModelAPIConstructor]
	public ReferenceEntityIndexAttribute(IParent<ReferenceEntityIndexAttribute> parent, ReferenceEntityAttribute attribute)
		: base(parent.AsAbstractObject)
	{
		EnterWriteLock();
		try
		{
			Attribute = attribute.AndCheckNotNull();
			OnAfterInit();
		}
		finally
		{
			ExitWriteLock();
		}
	}

	/// <summary>
	/// Used by the Kind factories for loading and merging; the link stays null until
	/// LoadPropertyAttributes or MergeRegularProperties fills it.
	/// </summary>
	private ReferenceEntityIndexAttribute(ObjectKey key)
		: base(key)
	{
	}

	/// <summary>
	/// Reads the base data first and then the attribute reference, the same order Serialize writes
	/// them.
	/// </summary>
	public ReferenceEntityIndexAttribute(IUndoDeserializer reader)
		: base(reader)
	{
		((IBinaryDeserializer)reader).Read(out _attribute);
	}

	public override void Serialize(IBinarySerializer writer)
	{
		base.Serialize(writer);
		if (writer.ShouldSerialize(AttributePropertyMetadata))
		{
			writer.Write((ISSSerializable)_attribute);
		}
	}

	public override void LoadPropertyAttributes(IObjectAttributeReader loader)
	{
		base.LoadPropertyAttributes(loader);
		_attribute = loader.LoadReference<ReferenceEntityAttribute>(this, AttributePropertyMetadata);
	}

	public override void SavePropertyAttributes(IXmlSerializer saver)
	{
		base.SavePropertyAttributes(saver);
		if (saver.ShouldSave(this, AttributePropertyMetadata))
		{
			saver.SaveReference(this, AttributePropertyMetadata, null, (_attribute == null) ? null : _attribute);
		}
	}

	/// <summary>
	/// Acts only when the current link is previousObject. The new object is cast with as, so a
	/// replacement that is not a ReferenceEntityAttribute becomes null and the element deletes
	/// itself.
	/// </summary>
	public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
	{
		base.ReplaceReferences(previousObject, newObject);
		if (_attribute != null && previousObject == _attribute)
		{
			ReferenceEntityAttribute value = newObject as ReferenceEntityAttribute;
			SetAttribute(value, SetReason.ReferenceReplaced);
		}
	}

	/// <summary>
	/// Requires change tracking to be off, then clears the field directly: no referer removal, no
	/// change record, no event and no deletion.
	/// </summary>
	public override void CleanupReferences(AbstractObject previousObject)
	{
		base.CleanupReferences(previousObject);
		OwnerESpace.TrackChanges.MustBeFalse();
		if (_attribute != null && previousObject == _attribute)
		{
			_attribute = null;
		}
	}

	/// <summary>
	/// Yields the base references first, then the attribute when one is set.
	/// </summary>
	public override IEnumerable<AbstractObject> ReferedObjects
	{
		get
		{
			foreach (AbstractObject referedObject in base.ReferedObjects)
			{
				yield return referedObject;
			}
			if (_attribute != null)
			{
				yield return _attribute;
			}
		}
	}

	protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
	{
		base.CallEventsForMergedProperties(wasSet);
		if (wasSet(AttributePropertyMetadata))
		{
			OnPropertyUpdate(AttributePropertyMetadata);
		}
	}

	/// <summary>
	/// When the match marks Attribute as skipped, the property is recorded in skippedProperties and
	/// the local value is kept. Otherwise the foreign attribute is mapped to its local counterpart.
	/// A missing or zombie counterpart becomes null, and SetAttribute then deletes this element.
	/// </summary>
	internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
	{
		base.MergeRegularProperties(skippedProperties);
		ReferenceEntityIndexAttribute referenceEntityIndexAttribute = (ReferenceEntityIndexAttribute)Match.ForeignObject;
		if (Match.SkipProperty(AttributePropertyMetadata))
		{
			skippedProperties.Add(AttributePropertyMetadata);
			return;
		}
		ReferenceEntityAttribute referenceEntityAttribute = referenceEntityIndexAttribute.Attribute;
		ReferenceEntityAttribute value = ((referenceEntityAttribute != null) ? ((ReferenceEntityAttribute)MatchTree.ForeignToLocal(referenceEntityAttribute)) : null);
		if (value != null && value.IsZombie)
		{
			value = null;
		}
		SetAttribute(value, SetReason.Merge);
	}

	public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
	{
		return new ReferenceEntityIndexAttributeScopeEntry(parent, context, this);
	}

	protected override ScopeCache CreateTopLevelScopeEntriesCache()
	{
		return new ReferenceEntityIndexAttributeScopeCache(this);
	}

	/// <summary>
	/// After an import or merge, an element left without an attribute is deleted, and the method
	/// returns before coercion. Other refresh reasons leave the attribute untouched.
	/// </summary>
	protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
	{
		base.InnerRefreshState(reason, wasSet, additionalDataGetter);
		if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
		{
			if (Attribute == null)
			{
				Delete();
				return;
			}
		}
		if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
		{
			AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
		}
	}

	protected override List<IPropertyDescriptor> SpecificPropertyCollection
	{
		get
		{
			if (specificProperties == null)
			{
				specificProperties = new List<IPropertyDescriptor> { AttributePropertyDescriptor };
			}
			return specificProperties;
		}
	}

	/// <summary>
	/// Built once under a lock on the type and shared by all instances. inheritedProperties is
	/// always empty here, so the result is the specific list in the order set by
	/// CustomizePropertiesOrder.
	/// </summary>
	protected override List<IPropertyDescriptor> PropertyCollection
	{
		get
		{
			lock (typeof(ReferenceEntityIndexAttribute))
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

	/// <summary>
	/// Exposes the link through the base-typed accessor; returns null when no attribute is set.
	/// </summary>
	public sealed override AbstractEntityAttribute GetAttribute()
	{
		return Attribute;
	}
}
