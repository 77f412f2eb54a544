/*
 * Holds a module's extensibility configuration text, a syntax-error flag and a sequence of
 * metadata children, as one node of the model tree under an eSpace. Every edit goes through
 * SetValue or SetHasSyntaxErrors, which take a write lock, record a change with the raw field
 * accessors and then raise a property update. When Value changes, that update sends telemetry
 * about manifest keys and forces every resource of the eSpace to verify again. The static
 * constructor builds the shared metadata and descriptors that the binary, XML and merge paths use
 * to decide which fields to read and write.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model;

public sealed partial class EspaceConfigurations : AbstractObject, IIntermediateObject, IObjectWithSyntaxValidation, IParent<AbstractMetadata>
{
	// The top-level keys of the configuration text: a resource the module uses, by name, and the
	// object of the installable web app's manifest settings.
	private const string ResourceExtensibilityKey = "resource"; // chosen: the tree holds no value for this
	private const string PWAManifestExtensibilityKey = "manifest"; // chosen: the tree holds no value for this

	/// <summary>
	/// Comma-joined manifest keys from the last telemetry send, kept so that an edit which leaves
	/// the key set unchanged is not reported again. It belongs to this instance and is never
	/// serialized.
	/// </summary>
	private string lastPWAKeysSent;
	private IEnumerable<PropertyDescriptor> properties;
	private static List<IPropertyDescriptor> specificProperties;
	private static List<IPropertyDescriptor> inheritedProperties;
	private static List<IPropertyDescriptor> propertyCollection;
	private string _value;

	private bool _hasSyntaxErrors;

	private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

	/// <summary>
	/// Raw field accessors, given to change recording so that replaying a change writes the field
	/// directly, without re-entering the property setters or raising notifications again.
	/// </summary>
	private static readonly Func<EspaceConfigurations, string> _valueGetter;

	private static readonly Action<EspaceConfigurations, string> _valueSetter;

	private static readonly Func<EspaceConfigurations, bool> _hasSyntaxErrorsGetter;

	private static readonly Action<EspaceConfigurations, bool> _hasSyntaxErrorsSetter;

	private static readonly Func<EspaceConfigurations, ISSSequence<AbstractMetadata>> _metadataGetter;

	private static readonly Action<EspaceConfigurations, ISSSequence<AbstractMetadata>> _metadataSetter;

	public static readonly PropertyMetadata ValuePropertyMetadata;

	public static readonly PropertyMetadata HasSyntaxErrorsPropertyMetadata;

	public static readonly CollectionMetadata MetadataCollectionMetadata;

	public static readonly ESpaceConfigurationsPropertyDescriptor ValuePropertyDescriptor;

	public static readonly BooleanPropertyDescriptor<EspaceConfigurations> HasSyntaxErrorsPropertyDescriptor;

	bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
	{
		return true;
	}

	private void IncreasePreviewGeneration(ContentObjectChangeType changeType)
	{
	}

	internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
	{
		// Value is hidden from the user unless the owning eSpace is mobile or is of Backoffice
		// kind. The base check still applies when it is shown.
		if (prop == ValuePropertyDescriptor)
		{
			if (!OwnerESpace.IsMobileEspace && OwnerESpace.ESpaceType != SegmentationKind.Backoffice)
			{
				return false;
			}
			return base.PropertyIsUserVisible(prop);
		}
		return base.PropertyIsUserVisible(prop);
	}

	public override string DisplayName => "";

	void IObjectWithSyntaxValidation.SetHasSyntaxErrors(bool value)
	{
		HasSyntaxErrors = value;
	}

	internal override void InnerVerify(System.Action<VerifyMessage> addMessage)
	{
		base.InnerVerify(addMessage);
		// Only the stored flag is checked here; the text is not parsed again during verification.
		if (HasSyntaxErrors)
		{
			addMessage(new VerifyMessage(this, VerifyMessageId.ESpaceConfiguration_SyntaxErrors, Name));
		}
	}

	internal bool DoesConfigurationUsesResourceWithName(string resourceName)
	{
		// Any parse failure, such as text that is not a JSON object, makes this return false
		// instead of throwing.
		try
		{
			// A cheap substring test skips parsing when the key text appears nowhere. The parse
			// that follows decides the result. For example, {"resource":"logo.png"} with
			// resourceName "logo.png" returns true, and a missing key gives null, which never
			// equals a non-null name.
			if (Value?.Contains(ResourceExtensibilityKey) ?? false)
			{
				return resourceName == JObject.Parse(Value).GetValueOrDefault(ResourceExtensibilityKey)?.ToString();
			}
			return false;
		}
		catch (Exception)
		{
			return false;
		}
	}

	protected override void InnerOnPropertyUpdate(ServiceStudio.Model.PropertyMetadata metadata)
	{
		base.InnerOnPropertyUpdate(metadata);
		// Only changes to Value trigger telemetry, so changes to the syntax-error flag or to
		// metadata do not.
		if (metadata == ValuePropertyMetadata)
		{
			SendPWAExtensibilityTelemetry();
		}
	}

	protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
	{
		base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
		if (metadata == ValuePropertyMetadata)
		{
			// Whether a resource is used by this configuration can change with Value, so each
			// resource's cached verification is dropped. The array snapshot means invalidation
			// runs over a fixed list.
			foreach (Resource item in ((IEnumerable<Resource>)(object)OwnerESpace.Resources).ToArray())
			{
				item.InvalidateSelfVerifyCache();
			}
		}
	}

	private void SendPWAExtensibilityTelemetry()
	{
		try
		{
			// Runs only when the eSpace supports the installable web app and the text mentions the
			// manifest key.
			if (ESpaceConfigurationsPropertyDescriptor.IsPWASupportedInESpace(OwnerESpace) && (Value?.Contains(PWAManifestExtensibilityKey) ?? false))
			{
				// For {"manifest":{"name":"a","display":"b"}} this yields "name,display". If the
				// manifest is not an object, the null result throws. If it has no properties,
				// Aggregate throws. In both cases the catch below swallows the error and nothing
				// is sent.
				string text = (from p in (JObject.Parse(Value).Properties().FirstOrDefault((JProperty p) => p.Name == PWAManifestExtensibilityKey)?.Value as JObject).Properties()
					select p.Name).Aggregate((string x, string y) => x + "," + y);
				if (text != lastPWAKeysSent)
				{
					lastPWAKeysSent = text;
					Runtime.Instance.LogToTelemetry("PWA Extensibility", new Dictionary<string, string> { 
					{
						"Keys",
						text
					} });
				}
			}
		}
		catch (Exception)
		{
		}
	}

	public sealed override AbstractObjectKind AbstractObjectKind => AbstractObjectKind<Kind>.Instance;

	IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind => AbstractObjectKind<Kind>.Instance;

	private void SetValue(string value, SetReason reason)
	{
		// The comparison happens after normalization, so setting text that normalizes to the
		// current value records no change and raises no update.
		value = value.FixEmptyStringAndNormalizeNewLines();
		if (!(_value == value))
		{
			EnterWriteLock();
			try
			{
				// The change is recorded before the field is overwritten, so the getter captures
				// the old value. OnPropertyUpdate runs while the lock is still held.
				Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
				_value = value;
				OnPropertyUpdate(ValuePropertyMetadata);
			}
			finally
			{
				ExitWriteLock();
			}
		}
	}

	private void SetHasSyntaxErrors(bool value, SetReason reason)
	{
		// This follows the same lock, record, assign and notify order as SetValue.
		if (_hasSyntaxErrors != value)
		{
			EnterWriteLock();
			try
			{
				Operations.CreateChangeField(this, _hasSyntaxErrorsGetter, _hasSyntaxErrorsSetter, HasSyntaxErrorsPropertyDescriptor.PropertyCSharpType);
				_hasSyntaxErrors = value;
				OnPropertyUpdate(HasSyntaxErrorsPropertyMetadata);
			}
			finally
			{
				ExitWriteLock();
			}
		}
	}

	public string Value
	{
		get
		{
			return _value;
		}
		set
		{
			SetValue(value, SetReason.PropertyChanged);
		}
	}

	public bool HasSyntaxErrors
	{
		get
		{
			return _hasSyntaxErrors;
		}
		set
		{
			SetHasSyntaxErrors(value, SetReason.PropertyChanged);
		}
	}

	public override bool IsUserVisibleInMerge => false;

	public override bool IsMergeUnit => false;

	public ESpace Parent => (ESpace)GetParent();

	public sealed override void Execute(ParentDependentAction action)
	{
		// The double dispatch passes both the parent eSpace and this object to the action.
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
		return visitor.OnEnter(this);
	}

	[DebuggerNonUserCode]
	protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
	{
		visitor.OnExit(this);
	}

	public override IEnumerable<PropertyDescriptor> Properties
	{
		get
		{
			// Built lazily once per instance: the base descriptors followed by Value and
			// HasSyntaxErrors.
			if (properties == null)
			{
				properties = base.Properties.Concat(new PropertyDescriptor[2] { ValuePropertyDescriptor, HasSyntaxErrorsPropertyDescriptor }).ToArray();
			}
			return properties;
		}
	}

	public override PropertyDescriptor GetPropertyByName(string name)
	{
		if (name == ValuePropertyDescriptor.Name)
		{
			return ValuePropertyDescriptor;
		}
		if (name == HasSyntaxErrorsPropertyDescriptor.Name)
		{
			return HasSyntaxErrorsPropertyDescriptor;
		}
		return base.GetPropertyByName(name);
	}

	protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
	{
		base.ValidateProperties(addMessage);
	}

	[DebuggerNonUserCode]
	public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
	{
		// Metadata is the only collection offered for intermediate-object children. For any other
		// type the check runs and the sequence ends empty.
		if (typeof(Type) == typeof(IIntermediateObject))
		{
			yield return MetadataCollectionMetadata;
			yield break;
		}
		CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
	}

	[DebuggerNonUserCode]
	public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
	{
		if (typeof(Type) == typeof(IIntermediateObject))
		{
			yield return MetadataCollectionMetadata;
			yield break;
		}
		CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
	}

	public ISSSequence<AbstractMetadata> Metadata
	{
		get
		{
			return _metadata;
		}
		private set
		{
			// A change is recorded only when the sequence reference itself changes, not on edits
			// to its contents.
			if (_metadata != value)
			{
				Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
				_metadata = value;
			}
		}
	}

	internal override void MergeSequencesOrder()
	{
		base.MergeSequencesOrder();
		EspaceConfigurations espaceConfigurations = (EspaceConfigurations)(object)base.Match.ForeignObject;
		// Metadata is reordered to match the foreign object's order, and a ChildMoved update is
		// raised only when MergeOrderWith reports that the order changed.
		if (!MergeExtensions.SkipProperty(base.Match, CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(espaceConfigurations.Metadata))
		{
			OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, ignoreChangeTracking: false);
		}
	}

	public sealed override IEnumerable<CollectionMetadata> ChildCollections
	{
		get
		{
			// TextResources is listed before Metadata, and callers that walk the children follow
			// this order.
			yield return TextResourcesCollectionMetadata;
			yield return MetadataCollectionMetadata;
		}
	}

	public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
	{
		if (collectionIndex == CollectionIndex.Metadata)
		{
			if (childKind is AbstractMetadataKind)
			{
				return childKind.IsAllowedIn(this);
			}
			return false;
		}
		return base.AcceptsKindInCollection(collectionIndex, childKind);
	}

	protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
	{
		if (collectionIndex == CollectionIndex.Metadata)
		{
			return _metadata;
		}
		return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
	}

	internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
	{
		if (collectionIndex == CollectionIndex.Metadata)
		{
			// Before loading, the placeholder sequence is asserted to be read-only, or, when the
			// feature allows, its collection is allowed to hold system objects.
			if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
			{
				_metadata.IsReadOnly.MustBeTrue();
			}
			else
			{
				(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
			}
			// With no existing entries, a fresh sequence is sized to the loader's capacity.
			if (Collections.IsEmpty((ISSCollection<AbstractMetadata>)_metadata))
			{
				_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
				return;
			}
			// Existing entries must all come from the system structure. They are carried over into
			// a larger sequence: with 2 such entries and capacity 3, the new sequence is sized 5
			// and holds the two entries first.
			_metadata.All((AbstractMetadata x) => x.FromSystemStructure).MustBeTrue();
			ISSSequence<AbstractMetadata> metadata = _metadata;
			_metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + metadata.Count);
			_metadata.AddAll(metadata);
		}
		else
		{
			base.InitializeCollectionDuringLoad(collectionIndex, capacity);
		}
	}

	public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
	{
		if (collectionIndex == CollectionIndex.Metadata)
		{
			return Collections.IsEmpty((ISSCollection<AbstractMetadata>)Metadata);
		}
		return base.ChildCollectionIsEmpty(collectionIndex);
	}

	void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
	{
		// The insertion runs inside a scope-cache-affecting change. Initialize is applied first so
		// that Add works on the sequence it returns. AndCheckResult asserts that Add succeeded.
		OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
		{
			Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
			((C5.IList<AbstractMetadata>)Metadata).Add(child).AndCheckResult();
		});
		// The child-added hook and the collection update run only after the insertion completes.
		OnAfterChildAdded(child);
		OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, ignoreChangeTracking: false);
	}

	void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
	{
		// The index is taken before removal so that OnAfterChildRemoved can still be told where
		// the child was.
		int indexInParent = ((C5.IList<AbstractMetadata>)Metadata).IndexOf(child).AndCheckResult();
		OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
		{
			((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
		});
		OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, ignoreChangeTracking: false);
		OnAfterChildRemoved(child, indexInParent);
	}

	void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
	{
		OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
		OnAfterChildUpdated(child);
	}

	CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
	{
		return MetadataCollectionMetadata;
	}

	ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
	{
		return Metadata;
	}

	public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
	{
		if (kind is AbstractMetadataKind)
		{
			return MetadataCollectionMetadata;
		}
		return base.GetChildCollectionMetadataForKind(kind);
	}

	static EspaceConfigurations()
	{
		_valueGetter = (EspaceConfigurations obj) => obj._value;
		_valueSetter = delegate(EspaceConfigurations obj, string val)
		{
			obj._value = val;
		};
		_hasSyntaxErrorsGetter = (EspaceConfigurations obj) => obj._hasSyntaxErrors;
		_hasSyntaxErrorsSetter = delegate(EspaceConfigurations obj, bool val)
		{
			obj._hasSyntaxErrors = val;
		};
		ValuePropertyMetadata = new PropertyMetadata("Value", "EspaceConfigurations", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
		HasSyntaxErrorsPropertyMetadata = new PropertyMetadata("HasSyntaxErrors", null, false, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, true, null);
		_metadataGetter = (EspaceConfigurations obj) => obj._metadata;
		_metadataSetter = delegate(EspaceConfigurations obj, ISSSequence<AbstractMetadata> val)
		{
			obj._metadata = val;
		};
		MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
		// Unlike the raw accessors above, these go through the public properties, so edits made
		// through the descriptors take the lock, record the change and notify.
		Func<EspaceConfigurations, string> valueGetter = (EspaceConfigurations obj) => obj.Value;
		Action<EspaceConfigurations, string> valueSetter = delegate(EspaceConfigurations obj, string val)
		{
			obj.Value = val;
		};
		Func<EspaceConfigurations, bool> hasSyntaxErrorsGetter = (EspaceConfigurations obj) => obj.HasSyntaxErrors;
		Action<EspaceConfigurations, bool> hasSyntaxErrorsSetter = delegate(EspaceConfigurations obj, bool val)
		{
			obj.HasSyntaxErrors = val;
		};
		// Value is shown to users as "Extensibility Configurations"; HasSyntaxErrors keeps its own
		// name and a default of false.
		ValuePropertyDescriptor = new ESpaceConfigurationsPropertyDescriptor(new PropertyDescriptorInfo(PropertyType.ESpaceConfigurations, "Value", "Extensibility Configurations", null, null, false, false, false, true, true, true, false, (IObject obj) => null, null), (EspaceConfigurations o) => ValuePropertyMetadata, valueGetter, valueSetter, false);
		HasSyntaxErrorsPropertyDescriptor = new BooleanPropertyDescriptor<EspaceConfigurations>(new PropertyDescriptorInfo(PropertyType.Boolean, "HasSyntaxErrors", "HasSyntaxErrors", null, null, false, false, false, false, false, false, false, (IObject obj) => false, null), (EspaceConfigurations o) => HasSyntaxErrorsPropertyMetadata, hasSyntaxErrorsGetter, hasSyntaxErrorsSetter);
	}

	public EspaceConfigurations(ESpace parent)
		: this((IParent<EspaceConfigurations>)(object)parent)
	{
	}

	public EspaceConfigurations(IParent<EspaceConfigurations> parent)
		: base(parent.AsAbstractObject)
	{
		_metadata = Collections.EmptySequence<AbstractMetadata>();
	}

	private EspaceConfigurations(ObjectKey key)
		: base(key)
	{
		_metadata = Collections.EmptySequence<AbstractMetadata>();
	}

	public EspaceConfigurations(IUndoDeserializer reader)
		: base(reader)
	{
		_metadata = Collections.EmptySequence<AbstractMetadata>();
		// Fields are read in the same order Serialize writes them. A null metadata sequence read
		// back is replaced by an empty one.
		reader.Read(out _value);
		reader.Read(out _hasSyntaxErrors);
		reader.Read(out _metadata);
		if (_metadata == null)
		{
			_metadata = Collections.EmptySequence<AbstractMetadata>();
		}
	}

	public override void Serialize(IBinarySerializer writer)
	{
		base.Serialize(writer);
		// Each field or collection is written only when the serializer wants it. The write order
		// of value, flag, then metadata must match the undo reader's constructor.
		if (writer.ShouldSerialize(ValuePropertyMetadata))
		{
			writer.Write(_value);
		}
		if (writer.ShouldSerialize(HasSyntaxErrorsPropertyMetadata))
		{
			writer.Write(_hasSyntaxErrors);
		}
		if (writer.ShouldSerialize(MetadataCollectionMetadata))
		{
			writer.Write(Metadata);
		}
	}

	public override void LoadPropertyAttributes(IObjectAttributeReader loader)
	{
		base.LoadPropertyAttributes(loader);
		// Fields are assigned directly, so loading records no change and raises no update.
		_value = loader.GetString(ValuePropertyMetadata);
		_hasSyntaxErrors = loader.GetBoolean(HasSyntaxErrorsPropertyMetadata);
	}

	public override void SavePropertyAttributes(IXmlSerializer saver)
	{
		base.SavePropertyAttributes(saver);
		if (saver.ShouldSave(this, ValuePropertyMetadata))
		{
			saver.AddAttribute(ValuePropertyMetadata, _value);
		}
		if (saver.ShouldSave(this, HasSyntaxErrorsPropertyMetadata))
		{
			saver.AddAttribute(HasSyntaxErrorsPropertyMetadata, _hasSyntaxErrors);
		}
	}

	protected override void InnerLoadChildren(IXmlDeserializer loader)
	{
		base.InnerLoadChildren(loader);
		if (loader.ShouldLoad(MetadataCollectionMetadata))
		{
			loader.LoadChildren(this, CollectionIndex.Metadata);
		}
	}

	public override void SaveChildren(IXmlSerializer saver)
	{
		base.SaveChildren(saver);
		if (saver.ShouldSave(this, MetadataCollectionMetadata))
		{
			saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
		}
	}

	protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
	{
		base.CallEventsForMergedProperties(wasSet);
		// Update events are raised only for properties the merge reports as set.
		if (wasSet(ValuePropertyMetadata))
		{
			OnPropertyUpdate(ValuePropertyMetadata);
		}
		if (wasSet(HasSyntaxErrorsPropertyMetadata))
		{
			OnPropertyUpdate(HasSyntaxErrorsPropertyMetadata);
		}
	}

	internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
	{
		base.MergeRegularProperties(skippedProperties);
		EspaceConfigurations espaceConfigurations = (EspaceConfigurations)(object)base.Match.ForeignObject;
		// Properties the match says to skip are collected for the caller. Others take the foreign
		// value through the setters, which record changes and notify as usual.
		if (MergeExtensions.SkipProperty(base.Match, ValuePropertyMetadata))
		{
			skippedProperties.Add(ValuePropertyMetadata);
		}
		else
		{
			SetValue(espaceConfigurations.Value, SetReason.Merge);
		}
		if (MergeExtensions.SkipProperty(base.Match, HasSyntaxErrorsPropertyMetadata))
		{
			skippedProperties.Add(HasSyntaxErrorsPropertyMetadata);
		}
		else
		{
			SetHasSyntaxErrors(espaceConfigurations.HasSyntaxErrors, SetReason.Merge);
		}
	}

	public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
	{
		return new EspaceConfigurationsScopeEntry(parent, context, this);
	}

	protected override ScopeCache CreateTopLevelScopeEntriesCache()
	{
		return new EspaceConfigurationsScopeCache(this);
	}

	protected override List<IPropertyDescriptor> SpecificPropertyCollection
	{
		get
		{
			if (specificProperties == null)
			{
				// Value and HasSyntaxErrors come first, then a wrapper that exposes the Metadata
				// children as a property.
				specificProperties = new List<IPropertyDescriptor> { ValuePropertyDescriptor, HasSyntaxErrorsPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") };
			}
			return specificProperties;
		}
	}

	protected override List<IPropertyDescriptor> PropertyCollection
	{
		get
		{
			// The list is built once, shared by all instances and guarded by a lock on the type.
			// The inherited list starts empty, so the result is the specific descriptors reordered
			// by CustomizePropertiesOrder.
			lock (typeof(EspaceConfigurations))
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

	protected override void InnerAddModelFeaturesUsages(System.Action<ModelFeature, PropertyDescriptor> addUsage)
	{
		base.InnerAddModelFeaturesUsages(addUsage);
		// A usage of ElementsMetadata is reported if any child's kind has no feature or has a
		// different one. An empty sequence, or children all tagged ElementsMetadata, report
		// nothing.
		if (Metadata.Any((AbstractMetadata c) => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
		{
			addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
		}
	}

	public sealed class Kind : AbstractObjectKind<Kind>, IIntermediateObjectKind
	{
		string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
		{
			return "Advanced";
		}

		bool IIntermediateObjectKind.GroupIsPartOfName => false;

		public override string TagName => "EspaceConfigurations";

		public override string DisplayName => "EspaceConfigurations";

		public override bool ExcludeFromAutoDoc => true;

		/// <summary>
		/// Loading and merging both create the instance from a key alone. Fields are filled in
		/// afterwards by the loader or the merge.
		/// </summary>
		protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
		{
			return new EspaceConfigurations(key);
		}

		protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
		{
			return new EspaceConfigurations(key);
		}

		public override bool IsAllowedInKind(AbstractObjectKind parentKind)
		{
			// Beyond the base rule, the only allowed parent kind is ESpace.
			if (BaseIsAllowedInKind(parentKind))
			{
				return parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
			}
			return false;
		}

		public override bool IsShownInESpaceDiffTree => true;

		public override int HelpId => 30000;

		public override string DocName => "EspaceConfigurations";

		public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.EspaceConfigurations;

		public override IEnumerable<Pair<PropertyDescriptor, ServiceStudio.Model.PropertyMetadata>> Properties
		{
			get
			{
				yield return Pair.Create((PropertyDescriptor)ValuePropertyDescriptor, ValuePropertyMetadata);
				yield return Pair.Create((PropertyDescriptor)HasSyntaxErrorsPropertyDescriptor, HasSyntaxErrorsPropertyMetadata);
			}
		}

		public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
		{
			get
			{
				return Enumerable.Empty<Triplet<string, bool, string>>();
			}
		}

		public override IEnumerable<CollectionMetadata> Children
		{
			get
			{
				yield return MetadataCollectionMetadata;
			}
		}
	}

	private class EspaceConfigurationsScopeCache : AbstractObjectScopeCache
	{
		/// <summary>
		/// Adds no entries beyond those from the base cache.
		/// </summary>
		private EspaceConfigurations Owner => (EspaceConfigurations)(object)owner;

		public EspaceConfigurationsScopeCache(EspaceConfigurations owner)
			: base(owner)
		{
		}

		protected override void AddEntries()
		{
			base.AddEntries();
		}
	}

	private class EspaceConfigurationsScopeEntry : AbstractObjectScopeEntry
	{
		private EspaceConfigurations Owner => (EspaceConfigurations)(object)OwnerObject;

		public EspaceConfigurationsScopeEntry(ScopeEntry parent, AbstractObject context, EspaceConfigurations owner)
			: base(parent, context, owner)
		{
		}
	}
}
