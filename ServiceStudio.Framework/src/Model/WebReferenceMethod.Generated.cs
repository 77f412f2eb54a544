/*
 * Models one method of a web reference as a read-only action signature. It holds scalar properties
 * and three child sequences: input parameters, output parameters and metadata. Each scalar
 * property has a private Set* routine that normalizes the value and returns early when nothing
 * changes; otherwise it takes the write lock, records undo through the static field accessors,
 * stores the value and raises a property update. Static descriptors and metadata drive editing,
 * merging, validation and binary and XML persistence, and the read and write orders of that
 * persistence must match. Child changes pass through the IParent implementations, while the nested
 * Kind, scope cache and scope entry expose the method to the tree and to scope lookup.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.ObjectKeys;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Interfaces;
    using global::ServiceStudio.Import;
    using ServiceStudio.WeakReferences;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Common.FeatureManagement;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Verify;
    using ServiceStudio.Hashes;
    using System.Collections;
    using global::ServiceStudio.Scope;
    using BridaNia.MetaModel;
    using ServiceStudio.Merge;
    using ServiceStudio.ModelFeatures;
    
    
    
    public sealed partial class WebReferenceMethod : AbstractActionSignature, IObjectWithOriginalName, IObjectWithDescription, IObjectWithWritableName, IParent<AbstractMetadata>, IParent<Variables.WebReferenceGenericInputParameter>, IParent<Variables.WebReferenceGenericOutputParameter>, ITestableObject, ITestableAction
    {
         /// <summary>
         /// Lazily computed test cases that depend on this method. GetDependentTestCases fills it,
         /// and both invalidation methods reset it to null, so null means the value has not been
         /// computed yet.
         /// </summary>
         private IEnumerable<TestFlows.AbstractTestCase> dependentTestCases;
         /// <summary>
         /// Lazily computed user actions that depend on this method. GetDependentUserActions fills
         /// it, and InvalidateDependentUserActions clears it together with the test-case cache.
         /// </summary>
         private IEnumerable<Flows.AbstractUserAction> dependentUserActions;
         /// <summary>
         /// Starts as an empty placeholder sequence rather than null, so the scope cache,
         /// ChildCollectionIsEmpty and the serializers can use it before any child exists. It is
         /// replaced in InitializeCollectionDuringLoad, or through Collections.Initialize in
         /// AddChild.
         /// </summary>
         private ISSSequence<Variables.WebReferenceGenericInputParameter> _inputParameters = Collections.EmptySequence<Variables.WebReferenceGenericInputParameter>();
         /// <summary>
         /// Same empty-placeholder rule as the input sequence. Its element count also decides
         /// whether IsFunction may be edited and whether an existing function flag is cleared.
         /// </summary>
         private ISSSequence<Variables.WebReferenceGenericOutputParameter> _outputParameters = Collections.EmptySequence<Variables.WebReferenceGenericOutputParameter>();
         /// <summary>
         /// Metadata children start as an empty placeholder. Only this sequence feeds
         /// InnerAddModelFeaturesUsages, and the scope cache never adds its elements as entries.
         /// </summary>
         private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
         /// <summary>
         /// Backing field for Name. Outside the undo accessors it is written by SetName, which
         /// normalizes it and checks clashes, and directly by the deserializing constructor and
         /// LoadPropertyAttributes, which skip both steps.
         /// </summary>
         private string _name;
         private string _originalDescription;
         private string _description;
         private string _originalName;
         /// <summary>
         /// Timeout in seconds according to its descriptor label. Null means no value is set, and
         /// ValidateProperties reports any value below 1.
         /// </summary>
         private int? _timeout;
         /// <summary>
         /// Cache duration in minutes according to its descriptor label. Null or 0 skips the
         /// parameter checks in InnerVerify, and a change reported to InnerRefreshState invalidates
         /// the eSpace's licensed-use cache.
         /// </summary>
         private int? _cache;
         private string _originalWSDLName;
         /// <summary>
         /// Marks the method as usable as a function. PropertyIsReadOnly lets users edit it only
         /// while there is a single output parameter, and OnAfterCollectionUpdate clears it when
         /// outputs are added or removed and the single-output condition is lost.
         /// </summary>
         private bool _isFunction;
         private string _createdBy;
         private string _lastModifiedBy;
         /// <summary>
         /// DateTime is a value type, so default(DateTime) is the unset state here. Equality in the
         /// setter ignores DateTimeKind and compares ticks only.
         /// </summary>
         private DateTime _lastModifiedDate;
         private string _lastMergedBy;
         private DateTime _lastMergedDate;
         /// <summary>
         /// Per-instance cache of the Properties result. It is built on first access from
         /// base.Properties plus this type's thirteen descriptors and is never rebuilt afterwards.
         /// </summary>
         private IEnumerable<PropertyDescriptor> properties;
         /// <summary>
         /// Static, so one list is shared by every instance. SpecificPropertyCollection builds it
         /// lazily on first access.
         /// </summary>
         private static List<IPropertyDescriptor> specificProperties;
         /// <summary>
         /// Static list that PropertyCollection sets to a new empty list before combining. In the
         /// shown code it never receives entries, so the combined list holds only the specific
         /// descriptors.
         /// </summary>
         private static List<IPropertyDescriptor> inheritedProperties;
         /// <summary>
         /// Static combined list built once inside the type lock in PropertyCollection. All
         /// instances receive the same list object.
         /// </summary>
         private static List<IPropertyDescriptor> propertyCollection;
         /// <summary>
         /// Returns the singleton instance of the nested Kind, so every method object reports the
         /// same kind object.
         /// </summary>
         public override sealed AbstractActionSignatureKind AbstractActionSignatureKind { get { return AbstractActionSignatureKind<Kind>.Instance; } }

#region Field Accessors
/// <summary>
/// Static getter and setter pairs, one pair for each backing field. The Set* methods and the
/// collection setters hand them to the undo operations, which can then read and write the private
/// field of any instance without going through the public properties.
/// </summary>
private static readonly Func<WebReferenceMethod, string> _nameGetter = obj => obj._name;
private static readonly Action<WebReferenceMethod, string> _nameSetter = (obj, val) => obj._name = val;
private static readonly Func<WebReferenceMethod, string> _originalDescriptionGetter = obj => obj._originalDescription;
private static readonly Action<WebReferenceMethod, string> _originalDescriptionSetter = (obj, val) => obj._originalDescription = val;
private static readonly Func<WebReferenceMethod, string> _descriptionGetter = obj => obj._description;
private static readonly Action<WebReferenceMethod, string> _descriptionSetter = (obj, val) => obj._description = val;
private static readonly Func<WebReferenceMethod, string> _originalNameGetter = obj => obj._originalName;
private static readonly Action<WebReferenceMethod, string> _originalNameSetter = (obj, val) => obj._originalName = val;
private static readonly Func<WebReferenceMethod, int?> _timeoutGetter = obj => obj._timeout;
private static readonly Action<WebReferenceMethod, int?> _timeoutSetter = (obj, val) => obj._timeout = val;
private static readonly Func<WebReferenceMethod, int?> _cacheGetter = obj => obj._cache;
private static readonly Action<WebReferenceMethod, int?> _cacheSetter = (obj, val) => obj._cache = val;
private static readonly Func<WebReferenceMethod, string> _originalWSDLNameGetter = obj => obj._originalWSDLName;
private static readonly Action<WebReferenceMethod, string> _originalWSDLNameSetter = (obj, val) => obj._originalWSDLName = val;
private static readonly Func<WebReferenceMethod, bool> _isFunctionGetter = obj => obj._isFunction;
private static readonly Action<WebReferenceMethod, bool> _isFunctionSetter = (obj, val) => obj._isFunction = val;
private static readonly Func<WebReferenceMethod, string> _createdByGetter = obj => obj._createdBy;
private static readonly Action<WebReferenceMethod, string> _createdBySetter = (obj, val) => obj._createdBy = val;
private static readonly Func<WebReferenceMethod, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
private static readonly Action<WebReferenceMethod, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
private static readonly Func<WebReferenceMethod, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
private static readonly Action<WebReferenceMethod, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
private static readonly Func<WebReferenceMethod, string> _lastMergedByGetter = obj => obj._lastMergedBy;
private static readonly Action<WebReferenceMethod, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
private static readonly Func<WebReferenceMethod, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
private static readonly Action<WebReferenceMethod, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
/// <summary>
/// The sequence accessors act on the whole sequence reference. They are used when a sequence object
/// is swapped, not when elements are added or removed inside it.
/// </summary>
private static readonly Func<WebReferenceMethod, ISSSequence<Variables.WebReferenceGenericInputParameter>> _inputParametersGetter = obj => obj._inputParameters;
private static readonly Action<WebReferenceMethod, ISSSequence<Variables.WebReferenceGenericInputParameter>> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
private static readonly Func<WebReferenceMethod, ISSSequence<Variables.WebReferenceGenericOutputParameter>> _outputParametersGetter = obj => obj._outputParameters;
private static readonly Action<WebReferenceMethod, ISSSequence<Variables.WebReferenceGenericOutputParameter>> _outputParametersSetter = (obj, val) => obj._outputParameters = val;
private static readonly Func<WebReferenceMethod, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
private static readonly Action<WebReferenceMethod, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
#endregion Field Accessors

#region Constructors
/// <summary>
/// Overload for the usual parent. The WebReference is viewed as IParent&lt;WebReferenceMethod&gt;,
/// and the general constructor below does all the work.
/// </summary>
public WebReferenceMethod(WebReference parent, string name, string originalDescription, string originalName, string originalWSDLName)
    : this((IParent<WebReferenceMethod>)parent, name, originalDescription, originalName, originalWSDLName)
{
}

/// <summary>
/// Builds a new method under the given parent and applies the initial values through the regular
/// setters. The values are therefore normalized, recorded for undo and announced the same way later
/// edits are.
/// </summary>
public WebReferenceMethod(IParent<WebReferenceMethod> parent, string name, string originalDescription, string originalName, string originalWSDLName)
    : base(parent.AsAbstractObject)
{
    // The child sequences are set to empty placeholders before any setter runs, so code reached
    // from the setters or from OnAfterInit never finds a null collection.
    _inputParameters = Collections.EmptySequence<Variables.WebReferenceGenericInputParameter>();
    _outputParameters = Collections.EmptySequence<Variables.WebReferenceGenericOutputParameter>();
    _metadata = Collections.EmptySequence<AbstractMetadata>();
    // The write lock covers every initial assignment and OnAfterInit. The finally block releases
    // it even when a setter or OnAfterInit throws.
    EnterWriteLock();
    try
    {
        // Uses the PropertyChanged path, so the requested name goes through NameClash and may be
        // stored in changed form if it collides with another name.
        SetName(name);
        // These three properties have only private setters. Outside this type their values come
        // from construction, merge, undo or loading, never from a direct edit.
        OriginalDescription = originalDescription;
        OriginalName = originalName;
        OriginalWSDLName = originalWSDLName;
        // Runs after all constructor values are stored and while the write lock is still held.
        OnAfterInit();
    }
    finally
    {
        ExitWriteLock();
    }
}

/// <summary>
/// Binds an object to an existing key with empty child sequences and every scalar field at its
/// default. No lock is taken, no setter runs and no update is raised, so field values must come
/// from a later load such as LoadPropertyAttributes or from the accessors.
/// </summary>
private WebReferenceMethod(ObjectKey key)
    : base(key)
{
    _inputParameters = Collections.EmptySequence<Variables.WebReferenceGenericInputParameter>();
    _outputParameters = Collections.EmptySequence<Variables.WebReferenceGenericOutputParameter>();
    _metadata = Collections.EmptySequence<AbstractMetadata>();
}

/// <summary>
/// Rebuilds the object from an undo stream by reading each field directly. The setters are
/// bypassed, so no normalization, clash handling, undo record or notification happens.
/// </summary>
public WebReferenceMethod(IUndoDeserializer reader)
    : base(reader)
{
    _inputParameters = Collections.EmptySequence<Variables.WebReferenceGenericInputParameter>();
    _outputParameters = Collections.EmptySequence<Variables.WebReferenceGenericOutputParameter>();
    _metadata = Collections.EmptySequence<AbstractMetadata>();
    // The reader must also implement IBinaryDeserializer; otherwise this explicit cast throws
    // InvalidCastException.
    var deserializer = (IBinaryDeserializer)reader;
    // Fields are read in the exact order Serialize writes them: name, both descriptions, original
    // name, timeout, cache, WSDL name, function flag, the five audit fields, then the three
    // sequences. Changing one side without the other shifts every later field.
    deserializer.Read(out _name);
    deserializer.Read(out _originalDescription);
    deserializer.Read(out _description);
    deserializer.Read(out _originalName);
    deserializer.Read(out _timeout);
    deserializer.Read(out _cache);
    deserializer.Read(out _originalWSDLName);
    deserializer.Read(out _isFunction);
    deserializer.Read(out _createdBy);
    deserializer.Read(out _lastModifiedBy);
    deserializer.Read(out _lastModifiedDate);
    deserializer.Read(out _lastMergedBy);
    deserializer.Read(out _lastMergedDate);
    // A sequence that comes back as null is replaced by an empty placeholder. The non-null rule
    // for child collections therefore still holds after undo deserialization.
    deserializer.Read<ISSSequence<Variables.WebReferenceGenericInputParameter>>(out _inputParameters);
    if (_inputParameters == null)
    {
        _inputParameters = Collections.EmptySequence<Variables.WebReferenceGenericInputParameter>();
    }
    deserializer.Read<ISSSequence<Variables.WebReferenceGenericOutputParameter>>(out _outputParameters);
    if (_outputParameters == null)
    {
        _outputParameters = Collections.EmptySequence<Variables.WebReferenceGenericOutputParameter>();
    }
    deserializer.Read<ISSSequence<AbstractMetadata>>(out _metadata);
    if (_metadata == null)
    {
        _metadata = Collections.EmptySequence<AbstractMetadata>();
    }
}
#endregion Constructors

        
#region Name
#region Name Setters
///<summary>
/// Name property setter
///</summary>
private void SetName(string value, SetReason reason)
{
    // Normalization runs first, so the equality check below compares normalized forms. Two inputs
    // that normalize to the same text count as no change.
    value = value.FixEmptyStringAndRemoveNewLines();
    
	// Only the PropertyChanged path resolves clashes. MergeRegularProperties calls this with
	// SetReason.Merge, so a merged name is kept as it arrives.
	if (reason == SetReason.PropertyChanged)
	{
	    value = NameClash(this, value);
    }
    
    // Returns before taking the lock, so an unchanged name creates no undo entry, no before-change
    // callback and no property update.
    if (_name == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        // The callback receives the old Name and the new value before anything is written, so
        // handlers can still read the old name. The owning eSpace can turn this callback off
        // through SkipOnBeforeNameChange.
        if (!OwnerESpace.SkipOnBeforeNameChange)
        {
            CallOnBeforeNameChange(Name, value, reason);
        }
        // The undo change is registered before the field is overwritten, while _nameGetter still
        // returns the old name.
        Undo.Operations.CreateChangeField<WebReferenceMethod, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
        _name = value;
        // The update is raised only after the new value is stored, so listeners reading Name see
        // the new value.
        OnPropertyUpdate(NamePropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion Name Setters
#region Name Property Descriptor
///<summary>
/// Public read only Property Descriptor for the Name property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultNameGetter = obj => null;
/// <summary>
/// Describes Name to property consumers. Its setter lambda calls the public SetName, so edits
/// through the descriptor also go through NameClash, and the default getter returns null.
/// </summary>
public static readonly NamePropertyDescriptor<WebReferenceMethod> NamePropertyDescriptor = new NamePropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.Name,
            "Name",
            "Name",
            null,
            null,
            false,
            false,
            false,
            true,
            true,
            false,
            false,
            DefaultNameGetter,
            null),
        o => NamePropertyMetadata,
        obj => obj.Name,
        (obj, val) => obj.SetName(val)
    );
#endregion Name Property Descriptor
#region Name Metadata
///<summary>
/// Metadata of the Name property
///</summary>
public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
	"Name",
	"Name",
	true,
	string.Empty,
	false, false, false, false, false, true, false, false, false, false, false, true, false, false,
	null);
#endregion Name Metadata
#region Name Accessors
///<summary>
/// Name
///</summary>
public override sealed string Name
{
	// Name has no setter here. Outside this type it can be changed only through SetName.
	get { return _name; }
}

///<summary>
/// Sets the value of Name property
///</summary>
///<param name="value"></param>
public void SetName(string value)
{
	// Public rename entry point. It always passes PropertyChanged, so NameClash always runs for
	// renames made this way.
	SetName(value, SetReason.PropertyChanged);
}
#endregion Name Accessors
#endregion Name

        
#region OriginalDescription
#region OriginalDescription Setter
///<summary>
/// OriginalDescription property setter
///</summary>
private void SetOriginalDescription(string value, SetReason reason)
{
    // Line breaks are normalized rather than removed, so multi-line text survives here. Name-like
    // properties strip line breaks instead.
    value = value.FixEmptyStringAndNormalizeNewLines();
    
    // An unchanged value ends the call before the lock, undo and update steps.
    if (_originalDescription == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        // Same order as in SetName: register undo, assign, then raise the update, all under the
        // write lock. This property has no before-change callback and no clash check.
        Undo.Operations.CreateChangeField<WebReferenceMethod, string>(this, _originalDescriptionGetter, _originalDescriptionSetter, OriginalDescriptionPropertyDescriptor.PropertyCSharpType);
        _originalDescription = value;
        OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion OriginalDescription Setter
#region OriginalDescription Property Descriptor
///<summary>
/// Public read only Property Descriptor for the OriginalDescription property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultOriginalDescriptionGetter = obj => null;
/// <summary>
/// The setter slot is null, so this descriptor only reads the value. The value still changes
/// through the constructor, merge, undo and loading.
/// </summary>
public static readonly OriginalDescriptionPropertyDescriptor<WebReferenceMethod> OriginalDescriptionPropertyDescriptor = new OriginalDescriptionPropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.OriginalDescription,
            "OriginalDescription",
            "Original Description",
            null,
            "Advanced",
            true,
            false,
            false,
            true,
            true,
            true,
            false,
            DefaultOriginalDescriptionGetter,
            null),
        o => OriginalDescriptionPropertyMetadata,
        obj => obj.OriginalDescription,
        null
    );
#endregion OriginalDescription Property Descriptor
#region OriginalDescription Metadata
///<summary>
/// Metadata of the OriginalDescription property
///</summary>
public static readonly PropertyMetadata OriginalDescriptionPropertyMetadata = new PropertyMetadata(
	"OriginalDescription",
	null,
	false,
	string.Empty,
	false, false, false, false, true, false, true, false, false, false, false, false, false, false,
	null);
#endregion OriginalDescription Metadata
#region OriginalDescription Accessors
///<summary>
/// OriginalDescription
///</summary>
public string OriginalDescription
{
	get { return _originalDescription; }
	// Private setter. It forwards to SetOriginalDescription, which ignores the reason and only
	// normalizes and compares.
	private set { SetOriginalDescription(value, SetReason.PropertyChanged); }
}
#endregion OriginalDescription Accessors
#endregion OriginalDescription

        
#region Description
#region Description Setter
///<summary>
/// Description property setter
///</summary>
private void SetDescription(string value, SetReason reason)
{
    // Keeps line breaks like the original description. The 2000-character limit is not enforced
    // here: longer text is stored, and ValidateProperties reports it later.
    value = value.FixEmptyStringAndNormalizeNewLines();
    
    // An equal value after normalization produces no undo entry and no update.
    if (_description == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, string>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
        _description = value;
        OnPropertyUpdate(DescriptionPropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion Description Setter
#region Description Property Descriptor
///<summary>
/// Public read only Property Descriptor for the Description property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultDescriptionGetter = obj => null;
/// <summary>
/// Writable descriptor. Its setter goes through the public Description property and so through
/// SetDescription.
/// </summary>
public static readonly DescriptionPropertyDescriptor<WebReferenceMethod> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.Description,
            "Description",
            "Description",
            null,
            null,
            false,
            false,
            false,
            true,
            true,
            true,
            false,
            DefaultDescriptionGetter,
            null),
        o => DescriptionPropertyMetadata,
        obj => obj.Description,
        (obj, val) => obj.Description = val
    );
#endregion Description Property Descriptor
#region Description Metadata
///<summary>
/// Metadata of the Description property
///</summary>
public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(
	"Description",
	"Description",
	true,
	string.Empty,
	true, false, false, false, true, false, false, false, false, false, false, false, false, false,
	null);
#endregion Description Metadata
#region Description Accessors
///<summary>
/// Description
///</summary>
public string Description
{
	get { return _description; }
	// SetDescription does not read the reason argument, so edits and merges take the same path for
	// this property.
	set { SetDescription(value, SetReason.PropertyChanged); }
}
#endregion Description Accessors
#endregion Description

        
#region OriginalName
#region OriginalName Setter
///<summary>
/// OriginalName property setter
///</summary>
private void SetOriginalName(string value, SetReason reason)
{
    // Line breaks are removed as for Name, but no clash resolution applies, so duplicate original
    // names are stored as given.
    value = value.FixEmptyStringAndRemoveNewLines();
    
    if (_originalName == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, string>(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
        _originalName = value;
        OnPropertyUpdate(OriginalNamePropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion OriginalName Setter
#region OriginalName Property Descriptor
///<summary>
/// Public read only Property Descriptor for the OriginalName property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultOriginalNameGetter = obj => null;
/// <summary>
/// Read-only descriptor with a null setter. For signature serializers, SavePropertyAttributes
/// writes OriginalName in place of Name.
/// </summary>
public static readonly StringPropertyDescriptor<WebReferenceMethod> OriginalNamePropertyDescriptor = new StringPropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.OriginalName,
            "OriginalName",
            "Original Name",
            null,
            "Advanced",
            true,
            false,
            false,
            true,
            true,
            true,
            false,
            DefaultOriginalNameGetter,
            null),
        o => OriginalNamePropertyMetadata,
        obj => obj.OriginalName,
        null,
        false
    );
#endregion OriginalName Property Descriptor
#region OriginalName Metadata
///<summary>
/// Metadata of the OriginalName property
///</summary>
public static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata(
	"OriginalName",
	"OriginalName",
	false,
	string.Empty,
	false, false, false, false, false, false, false, false, false, false, false, false, false, false,
	null);
#endregion OriginalName Metadata
#region OriginalName Accessors
///<summary>
/// OriginalName
///</summary>
public string OriginalName
{
	get { return _originalName; }
	// Private setter. Outside this type the value changes only through construction, merge, undo
	// or loading.
	private set { SetOriginalName(value, SetReason.PropertyChanged); }
}
#endregion OriginalName Accessors
#endregion OriginalName

        
#region Timeout
#region Timeout Setter
///<summary>
/// Timeout property setter
///</summary>
private void SetTimeout(int? value, SetReason reason)
{
    // Nullable comparison: null equals null, and null never equals a number. Setting 5 over null,
    // or null over 5, both continue and record a change.
    if (_timeout == value)
    {
        return;
    }
    
	// As in the string setters, the lock is taken only after the no-change check has passed.
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, int? >(this, _timeoutGetter, _timeoutSetter, TimeoutPropertyDescriptor.PropertyCSharpType);
        _timeout = value;
        OnPropertyUpdate(TimeoutPropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion Timeout Setter
#region Timeout Property Descriptor
///<summary>
/// Public read only Property Descriptor for the Timeout property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultTimeoutGetter = obj => null;
/// <summary>
/// Writable descriptor labelled Timeout in Seconds. PropertyIsReadOnly keeps it editable even
/// though the object reports IsReadOnly.
/// </summary>
public static readonly NullableIntegerPropertyDescriptor<WebReferenceMethod> TimeoutPropertyDescriptor = new NullableIntegerPropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.Integer,
            "Timeout",
            "Timeout in Seconds",
            null,
            "Advanced",
            false,
            false,
            false,
            true,
            true,
            true,
            false,
            DefaultTimeoutGetter,
            null),
        o => TimeoutPropertyMetadata,
        obj => obj.Timeout,
        (obj, val) => obj.Timeout = val
    );
#endregion Timeout Property Descriptor
#region Timeout Metadata
///<summary>
/// Metadata of the Timeout property
///</summary>
public static readonly PropertyMetadata TimeoutPropertyMetadata = new PropertyMetadata(
	"Timeout",
	"TimeoutInSeconds",
	false,
	string.Empty,
	true, false, false, false, false, false, false, false, false, false, false, false, false, false,
	null);
#endregion Timeout Metadata
#region Timeout Accessors
///<summary>
/// Timeout
///</summary>
public int? Timeout
{
	get { return _timeout; }
	// Public setter. A value below 1 is accepted here and reported later by ValidateProperties.
	set { SetTimeout(value, SetReason.PropertyChanged); }
}
#endregion Timeout Accessors
#endregion Timeout

        
#region Cache
#region Cache Setter
///<summary>
/// Cache property setter
///</summary>
private void SetCache(int? value, SetReason reason)
{
    // Same nullable comparison as Timeout. Setting null over 0 counts as a change even though both
    // mean no caching to InnerVerify.
    if (_cache == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, int? >(this, _cacheGetter, _cacheSetter, CachePropertyDescriptor.PropertyCSharpType);
        _cache = value;
        OnPropertyUpdate(CachePropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion Cache Setter
#region Cache Property Descriptor
///<summary>
/// Public read only Property Descriptor for the Cache property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultCacheGetter = obj => null;
/// <summary>
/// Writable descriptor for the cache duration in minutes. Like Timeout, it stays editable despite
/// IsReadOnly, and ValidateProperties only requires a value of at least 0.
/// </summary>
public static readonly NullableIntegerPropertyDescriptor<WebReferenceMethod> CachePropertyDescriptor = new NullableIntegerPropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.Integer,
            "Cache",
            "Cache in Minutes",
            null,
            "Advanced",
            false,
            false,
            false,
            true,
            true,
            true,
            false,
            DefaultCacheGetter,
            null),
        o => CachePropertyMetadata,
        obj => obj.Cache,
        (obj, val) => obj.Cache = val
    );
#endregion Cache Property Descriptor
#region Cache Metadata
///<summary>
/// Metadata of the Cache property
///</summary>
public static readonly PropertyMetadata CachePropertyMetadata = new PropertyMetadata(
	"Cache",
	"CacheInMinutes",
	true,
	string.Empty,
	true, false, false, false, false, false, true, false, false, false, false, false, false, false,
	null);
#endregion Cache Metadata
#region Cache Accessors
///<summary>
/// Cache
///</summary>
public int? Cache
{
	get { return _cache; }
	// A positive value enables the parameter checks in InnerVerify. For example, Cache = 10 with
	// an input whose type is not a constant database type yields a verification message.
	set { SetCache(value, SetReason.PropertyChanged); }
}
#endregion Cache Accessors
#endregion Cache

        
#region OriginalWSDLName
#region OriginalWSDLName Setter
///<summary>
/// OriginalWSDLName property setter
///</summary>
private void SetOriginalWSDLName(string value, SetReason reason)
{
    // Line breaks are removed and no clash check applies, the same as for OriginalName.
    value = value.FixEmptyStringAndRemoveNewLines();
    
    if (_originalWSDLName == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, string>(this, _originalWSDLNameGetter, _originalWSDLNameSetter, OriginalWSDLNamePropertyDescriptor.PropertyCSharpType);
        _originalWSDLName = value;
        OnPropertyUpdate(OriginalWSDLNamePropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion OriginalWSDLName Setter
#region OriginalWSDLName Property Descriptor
///<summary>
/// Public read only Property Descriptor for the OriginalWSDLName property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultOriginalWSDLNameGetter = obj => null;
/// <summary>
/// Read-only descriptor that uses the same property type as OriginalNamePropertyDescriptor. It
/// differs only in name, label and flags.
/// </summary>
public static readonly StringPropertyDescriptor<WebReferenceMethod> OriginalWSDLNamePropertyDescriptor = new StringPropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.OriginalName,
            "OriginalWSDLName",
            "Original WSDL Name",
            null,
            "Advanced",
            true,
            false,
            false,
            false,
            false,
            true,
            false,
            DefaultOriginalWSDLNameGetter,
            null),
        o => OriginalWSDLNamePropertyMetadata,
        obj => obj.OriginalWSDLName,
        null,
        false
    );
#endregion OriginalWSDLName Property Descriptor
#region OriginalWSDLName Metadata
///<summary>
/// Metadata of the OriginalWSDLName property
///</summary>
public static readonly PropertyMetadata OriginalWSDLNamePropertyMetadata = new PropertyMetadata(
	"OriginalWSDLName",
	"OriginalWSDLName",
	false,
	string.Empty,
	false, false, false, false, false, false, true, false, false, false, false, false, false, true,
	null);
#endregion OriginalWSDLName Metadata
#region OriginalWSDLName Accessors
///<summary>
/// OriginalWSDLName
///</summary>
public string OriginalWSDLName
{
	get { return _originalWSDLName; }
	// Private setter. Only construction, merge, undo and loading change the value.
	private set { SetOriginalWSDLName(value, SetReason.PropertyChanged); }
}
#endregion OriginalWSDLName Accessors
#endregion OriginalWSDLName

        
#region IsFunction
#region IsFunction Setter
///<summary>
/// IsFunction property setter
///</summary>
private void SetIsFunction(bool value, SetReason reason)
{
    // Plain bool comparison. The edit restriction lives in PropertyIsReadOnly, not here, so code
    // paths such as the automatic reset in OnAfterCollectionUpdate always get through.
    if (_isFunction == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, bool>(this, _isFunctionGetter, _isFunctionSetter, IsFunctionPropertyDescriptor.PropertyCSharpType);
        _isFunction = value;
        OnPropertyUpdate(IsFunctionPropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion IsFunction Setter
#region IsFunction Property Descriptor
///<summary>
/// Public read only Property Descriptor for the IsFunction property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultIsFunctionGetter = obj => false;
/// <summary>
/// The default getter returns false instead of null because the property is a bool.
/// </summary>
public static readonly BooleanPropertyDescriptor<WebReferenceMethod> IsFunctionPropertyDescriptor = new BooleanPropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.Boolean,
            "IsFunction",
            "Function",
            null,
            null,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            DefaultIsFunctionGetter,
            null),
        o => IsFunctionPropertyMetadata,
        obj => obj.IsFunction,
        (obj, val) => obj.IsFunction = val
    );
#endregion IsFunction Property Descriptor
#region IsFunction Metadata
///<summary>
/// Metadata of the IsFunction property
///</summary>
public static readonly PropertyMetadata IsFunctionPropertyMetadata = new PropertyMetadata(
	"IsFunction",
	"Function",
	true,
	string.Empty,
	true, true, true, false, false, true, false, false, false, false, false, false, false, true,
	null);
#endregion IsFunction Metadata
#region IsFunction Accessors
///<summary>
/// IsFunction
///</summary>
public bool IsFunction
{
	get { return _isFunction; }
	// When RefreshState later sees this property reported as set, turning it on forces a name
	// clash check, and either direction invalidates the eSpace's top-level scope caches.
	set { SetIsFunction(value, SetReason.PropertyChanged); }
}
#endregion IsFunction Accessors
#endregion IsFunction

        
#region CreatedBy
#region CreatedBy Setter
///<summary>
/// CreatedBy property setter
///</summary>
private void SetCreatedBy(string value, SetReason reason)
{
    // Audit strings are normalized like names but have no clash handling. An equal normalized
    // value leaves the object untouched.
    value = value.FixEmptyStringAndRemoveNewLines();
    
    if (_createdBy == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
        _createdBy = value;
        OnPropertyUpdate(CreatedByPropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion CreatedBy Setter
#region CreatedBy Property Descriptor
///<summary>
/// Public read only Property Descriptor for the CreatedBy property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultCreatedByGetter = obj => null;
/// <summary>
/// Writable descriptor. The load and merge paths also write CreatedBy without going through it.
/// </summary>
public static readonly StringPropertyDescriptor<WebReferenceMethod> CreatedByPropertyDescriptor = new StringPropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.User,
            "CreatedBy",
            "Created By",
            null,
            null,
            false,
            false,
            false,
            false,
            false,
            true,
            false,
            DefaultCreatedByGetter,
            null),
        o => CreatedByPropertyMetadata,
        obj => obj.CreatedBy,
        (obj, val) => obj.CreatedBy = val,
        false
    );
#endregion CreatedBy Property Descriptor
#region CreatedBy Metadata
///<summary>
/// Metadata of the CreatedBy property
///</summary>
public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
	"CreatedBy",
	"CreatedBy",
	false,
	string.Empty,
	false, false, false, false, true, false, true, false, true, false, false, false, false, true,
	null);
#endregion CreatedBy Metadata
#region CreatedBy Accessors
///<summary>
/// CreatedBy
///</summary>
public string CreatedBy
{
	get { return _createdBy; }
	set { SetCreatedBy(value, SetReason.PropertyChanged); }
}
#endregion CreatedBy Accessors
#endregion CreatedBy

        
#region LastModifiedBy
#region LastModifiedBy Setter
///<summary>
/// LastModifiedBy property setter
///</summary>
private void SetLastModifiedBy(string value, SetReason reason)
{
    // Same normalization and early exit as CreatedBy; this setter differs only in the field and
    // metadata it uses.
    value = value.FixEmptyStringAndRemoveNewLines();
    
    if (_lastModifiedBy == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
        _lastModifiedBy = value;
        OnPropertyUpdate(LastModifiedByPropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion LastModifiedBy Setter
#region LastModifiedBy Property Descriptor
///<summary>
/// Public read only Property Descriptor for the LastModifiedBy property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultLastModifiedByGetter = obj => null;
public static readonly StringPropertyDescriptor<WebReferenceMethod> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy,
            "LastModifiedBy",
            "Last Modified By",
            null,
            null,
            false,
            false,
            false,
            false,
            false,
            true,
            false,
            DefaultLastModifiedByGetter,
            null),
        o => LastModifiedByPropertyMetadata,
        obj => obj.LastModifiedBy,
        (obj, val) => obj.LastModifiedBy = val,
        false
    );
#endregion LastModifiedBy Property Descriptor
#region LastModifiedBy Metadata
///<summary>
/// Metadata of the LastModifiedBy property
///</summary>
public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
	"LastModifiedBy",
	"LastModifiedBy",
	true,
	string.Empty,
	false, false, false, false, true, false, true, false, true, false, false, false, false, true,
	null);
#endregion LastModifiedBy Metadata
#region LastModifiedBy Accessors
///<summary>
/// LastModifiedBy
///</summary>
public string LastModifiedBy
{
	get { return _lastModifiedBy; }
	set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
}
#endregion LastModifiedBy Accessors
#endregion LastModifiedBy

        
#region LastModifiedDate
#region LastModifiedDate Setter
///<summary>
/// LastModifiedDate property setter
///</summary>
private void SetLastModifiedDate(DateTime value, SetReason reason)
{
    // DateTime equality compares ticks and ignores DateTimeKind. A value that differs only in kind
    // is treated as equal and is not recorded.
    if (_lastModifiedDate == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
        _lastModifiedDate = value;
        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion LastModifiedDate Setter
#region LastModifiedDate Property Descriptor
///<summary>
/// Public read only Property Descriptor for the LastModifiedDate property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultLastModifiedDateGetter = obj => default(DateTime);
/// <summary>
/// The default getter returns default(DateTime) because DateTime is a value type and cannot be
/// null.
/// </summary>
public static readonly DateTimePropertyDescriptor<WebReferenceMethod> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate,
            "LastModifiedDate",
            "Last Modified Date",
            null,
            null,
            false,
            false,
            false,
            false,
            false,
            true,
            false,
            DefaultLastModifiedDateGetter,
            null),
        o => LastModifiedDatePropertyMetadata,
        obj => obj.LastModifiedDate,
        (obj, val) => obj.LastModifiedDate = val
    );
#endregion LastModifiedDate Property Descriptor
#region LastModifiedDate Metadata
///<summary>
/// Metadata of the LastModifiedDate property
///</summary>
public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
	"LastModifiedDate",
	"LastModifiedDate",
	true,
	string.Empty,
	false, false, false, false, true, false, true, false, true, false, false, false, false, true,
	null);
#endregion LastModifiedDate Metadata
#region LastModifiedDate Accessors
///<summary>
/// LastModifiedDate
///</summary>
public DateTime LastModifiedDate
{
	get { return _lastModifiedDate; }
	set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
}
#endregion LastModifiedDate Accessors
#endregion LastModifiedDate

        
#region LastMergedBy
#region LastMergedBy Setter
///<summary>
/// LastMergedBy property setter
///</summary>
private void SetLastMergedBy(string value, SetReason reason)
{
    // Same normalize-and-compare pattern as the other audit strings. An unchanged value raises
    // nothing.
    value = value.FixEmptyStringAndRemoveNewLines();
    
    if (_lastMergedBy == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
        _lastMergedBy = value;
        OnPropertyUpdate(LastMergedByPropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion LastMergedBy Setter
#region LastMergedBy Property Descriptor
///<summary>
/// Public read only Property Descriptor for the LastMergedBy property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultLastMergedByGetter = obj => null;
public static readonly StringPropertyDescriptor<WebReferenceMethod> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy,
            "LastMergedBy",
            "Last Merged By",
            null,
            null,
            false,
            false,
            false,
            false,
            false,
            true,
            false,
            DefaultLastMergedByGetter,
            null),
        o => LastMergedByPropertyMetadata,
        obj => obj.LastMergedBy,
        (obj, val) => obj.LastMergedBy = val,
        false
    );
#endregion LastMergedBy Property Descriptor
#region LastMergedBy Metadata
///<summary>
/// Metadata of the LastMergedBy property
///</summary>
public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
	"LastMergedBy",
	"LastMergedBy",
	true,
	string.Empty,
	false, false, false, false, true, false, true, false, true, false, false, false, false, true,
	null);
#endregion LastMergedBy Metadata
#region LastMergedBy Accessors
///<summary>
/// LastMergedBy
///</summary>
public string LastMergedBy
{
	get { return _lastMergedBy; }
	set { SetLastMergedBy(value, SetReason.PropertyChanged); }
}
#endregion LastMergedBy Accessors
#endregion LastMergedBy

        
#region LastMergedDate
#region LastMergedDate Setter
///<summary>
/// LastMergedDate property setter
///</summary>
private void SetLastMergedDate(DateTime value, SetReason reason)
{
    // Same tick-based equality as LastModifiedDate, so kind-only differences are ignored.
    if (_lastMergedDate == value)
    {
        return;
    }
    
	EnterWriteLock();
	try
	{
        Undo.Operations.CreateChangeField<WebReferenceMethod, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
        _lastMergedDate = value;
        OnPropertyUpdate(LastMergedDatePropertyMetadata);
    }
    finally
    {
        ExitWriteLock();
    }
}
#endregion LastMergedDate Setter
#region LastMergedDate Property Descriptor
///<summary>
/// Public read only Property Descriptor for the LastMergedDate property
///</summary>
static readonly Func<ServiceStudio.Model.Interfaces.IObject, Object> DefaultLastMergedDateGetter = obj => default(DateTime);
public static readonly DateTimePropertyDescriptor<WebReferenceMethod> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<WebReferenceMethod>
    (
        new PropertyDescriptorInfo(
            BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate,
            "LastMergedDate",
            "Last Merged Date",
            null,
            null,
            false,
            false,
            false,
            false,
            false,
            true,
            false,
            DefaultLastMergedDateGetter,
            null),
        o => LastMergedDatePropertyMetadata,
        obj => obj.LastMergedDate,
        (obj, val) => obj.LastMergedDate = val
    );
#endregion LastMergedDate Property Descriptor
#region LastMergedDate Metadata
///<summary>
/// Metadata of the LastMergedDate property
///</summary>
public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
	"LastMergedDate",
	"LastMergedDate",
	true,
	string.Empty,
	false, false, false, false, true, false, true, false, true, false, false, false, false, true,
	null);
#endregion LastMergedDate Metadata
#region LastMergedDate Accessors
///<summary>
/// LastMergedDate
///</summary>
public DateTime LastMergedDate
{
	get { return _lastMergedDate; }
	set { SetLastMergedDate(value, SetReason.PropertyChanged); }
}
#endregion LastMergedDate Accessors
#endregion LastMergedDate

        
        
        
        
        /// <summary>
        /// Users may delete the method even though IsReadOnly is true.
        /// </summary>
        public override bool CanBeUserDeleted { get { return true; } }
        
        /// <summary>
        /// Always true for this sealed type. This makes MayAddNewParameter always false, and
        /// PropertyIsReadOnly exempts Timeout, Cache and IsFunction one by one.
        /// </summary>
        public override bool IsReadOnly { get { return true; } }
        
        /// <summary>
        /// Not a merge unit itself. When matched, MergeRegularProperties and MergeSequencesOrder
        /// still merge its properties and child order.
        /// </summary>
        public override bool IsMergeUnit { get { return false; } }
        
        /// <summary>
        /// Hides the base Parent with a typed view. The explicit cast throws InvalidCastException
        /// if GetParent returns anything but a WebReference, and Kind.IsAllowedInKind limits
        /// parents to that kind.
        /// </summary>
        public new WebReference Parent { get { return (WebReference)GetParent(); } }

        public override sealed void Execute(ParentDependentAction action)
        {
             // Gives the action both the typed parent and this method. The as-cast changes nothing
             // because Parent is already a WebReference.
             action.Execute(Parent as WebReference, this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public override sealed void Accept(Visitor visitor)
        {
            // Double dispatch: the visitor's overload for this concrete type is chosen at compile
            // time.
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // Lets a recursive visitor handle entry into this concrete type through its matching
            // OnEnter overload and returns that overload's result.
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            // Matching exit hook for recursive visitors, called through the overload for this
            // concrete type.
            visitor.OnExit(this);
        }
        

        #region Scope
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance on first read by appending this type's descriptors after
                // base.Properties and materializing with ToArray. Later reads reuse that array and
                // see the base list as it was at first access.
                if (properties == null)
                {
                    properties = base.Properties.
                        Concat(new PropertyDescriptor[] {
                            NamePropertyDescriptor,
OriginalDescriptionPropertyDescriptor,
DescriptionPropertyDescriptor,
OriginalNamePropertyDescriptor,
TimeoutPropertyDescriptor,
CachePropertyDescriptor,
OriginalWSDLNamePropertyDescriptor,
IsFunctionPropertyDescriptor,
CreatedByPropertyDescriptor,
LastModifiedByPropertyDescriptor,
LastModifiedDatePropertyDescriptor,
LastMergedByPropertyDescriptor,
LastMergedDatePropertyDescriptor,
}).ToArray();
                    
                }
                // Always returns the cached array, even if the base properties change later.
                return properties;
            }
        }

        /// <summary>
        /// Compares the name with each descriptor's Name in turn and returns the first match. Names
        /// not declared here, including inherited properties, are resolved by the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == OriginalDescriptionPropertyDescriptor.Name)
            {
                return OriginalDescriptionPropertyDescriptor;
            }
            if (name == DescriptionPropertyDescriptor.Name)
            {
                return DescriptionPropertyDescriptor;
            }
            if (name == OriginalNamePropertyDescriptor.Name)
            {
                return OriginalNamePropertyDescriptor;
            }
            if (name == TimeoutPropertyDescriptor.Name)
            {
                return TimeoutPropertyDescriptor;
            }
            if (name == CachePropertyDescriptor.Name)
            {
                return CachePropertyDescriptor;
            }
            if (name == OriginalWSDLNamePropertyDescriptor.Name)
            {
                return OriginalWSDLNamePropertyDescriptor;
            }
            if (name == IsFunctionPropertyDescriptor.Name)
            {
                return IsFunctionPropertyDescriptor;
            }
            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            
            // Reached only when no descriptor of this type matched the name.
            return base.GetPropertyByName(name);
        }
        #endregion

        #region Validations
        /// <summary>
        /// Implements property validations for the specific object.
        /// </summary>
        /// <param name="addMessage">The action to be invoked to include messages in the verification process.</param>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
// Base checks run first. The three limits that follow are Description up to 2000 characters,
// Timeout at least 1 and Cache at least 0; Timeout = 0 or Cache = -1 each add a message.
base.ValidateProperties(addMessage);
DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
TimeoutPropertyDescriptor.ValidateMinValue(this, 1, addMessage);
CachePropertyDescriptor.ValidateMinValue(this, 0, addMessage);
        }
        #endregion
        #region Children

        /// <summary>
        /// Iterates all the child collections. In addition, it can also check that the child kind if of the specific type.
        /// </summary>
        /// <typeparam name="Type">The type to check as a child</typeparam>
        /// <returns>The child collections that may contain elements of the type.</returns>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Answers which child sequences may hold objects of the requested type at any depth.
            // Matching uses exact typeof equality, so an unlisted type, even a subtype of a listed
            // one, falls to the check at the end and yields nothing.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // Unlike the direct variant, this case also yields both parameter sequences besides
            // Metadata. Objects of this type are treated as reachable below the parameters as
            // well.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            // Input-only cases yield just the input sequence, and the output-only case yields just
            // the output sequence.
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.WebReferenceGenericInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // This is an iterator, so the check runs only when the sequence is enumerated past
            // every listed type, and nothing is yielded after it.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Iterates all the child collections. In addition, it can also check that the child kind if of the specific type.
        /// </summary>
        /// <typeparam name="Type">The type to check as a child</typeparam>
        /// <returns>The child collections that may contain elements of the type.</returns>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same mapping limited to direct children. It differs from the method above only for
            // IIntermediateObject, where just Metadata is yielded.
            if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                // Only Metadata holds these objects as direct children.
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return OutputParametersCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(Variables.WebReferenceGenericInputParameter))
            {
                yield return InputParametersCollectionMetadata;
                yield break;
            }
            // As above, this fallback check runs lazily during enumeration, and no collection is
            // yielded for unlisted types.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Metadata of the InputParameters collection
        /// </summary>
        public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.WebReferenceGenericInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);

        /// <summary>
        /// Metadata of the OutputParameters collection
        /// </summary>
        public static readonly CollectionMetadata OutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.OutputParameters, "OutputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.WebReferenceGenericOutputParameter.Kind), true, false, false, true, false, true, false, false, false, false);

        /// <summary>
        /// Metadata of the Metadata collection
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        
        /// <summary>
        /// Collection of InputParameters
        /// </summary>
        public ISSSequence<Variables.WebReferenceGenericInputParameter> InputParameters
        {
            get
            {
                return _inputParameters;
            }
            // Private setter used by AddChild. It records undo only when a different sequence
            // instance is assigned, and it neither takes the write lock nor raises an update.
            private set
            {
                if (_inputParameters != value)
                {
                    Undo.Operations.CreateChangeField<WebReferenceMethod, ISSSequence<Variables.WebReferenceGenericInputParameter>>(this, _inputParametersGetter, _inputParametersSetter);
                    _inputParameters = value;
                }
            }
        }
        

        /// <summary>
        /// Collection of OutputParameters
        /// </summary>
        public ISSSequence<Variables.WebReferenceGenericOutputParameter> OutputParameters
        {
            get
            {
                return _outputParameters;
            }
            // Same reference-change rule as the input sequence: assigning the same instance is a
            // no-op.
            private set
            {
                if (_outputParameters != value)
                {
                    Undo.Operations.CreateChangeField<WebReferenceMethod, ISSSequence<Variables.WebReferenceGenericOutputParameter>>(this, _outputParametersGetter, _outputParametersSetter);
                    _outputParameters = value;
                }
            }
        }
        

        /// <summary>
        /// Collection of Metadata
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            // Same reference-change rule for the metadata sequence, with undo recorded only on an
            // actual swap.
            private set
            {
                if (_metadata != value)
                {
                    Undo.Operations.CreateChangeField<WebReferenceMethod, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        
        /// <summary>
        /// Reorders each child sequence to follow the matched foreign object, unless the match
        /// skips that collection. A ChildMoved update is raised only when MergeOrderWith reports a
        /// change.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // Match.ForeignObject must be a WebReferenceMethod here; otherwise the explicit cast
            // throws.
            var foreignObject = (WebReferenceMethod)Match.ForeignObject;
            // The null check guards the local sequence, but the foreign sequence is passed on
            // without a check.
            if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && InputParameters.MergeOrderWith(foreignObject.InputParameters))
            {
                // ChildMoved on InputParameters is the case that InnerOnAfterCollectionUpdate
                // handles by rebinding expressions that refer to this method.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }

            if (!Match.SkipProperty(CollectionIndex.OutputParameters) && OutputParameters != null && OutputParameters.MergeOrderWith(foreignObject.OutputParameters))
            {
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }

            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignObject.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }

        }

        /// <summary>
        /// Provides the child collections.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            // Lists the inherited text resources collection first, then this type's three
            // sequences. Kind.Children lists only those three.
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Checks if a specific kind is accepted in the collection.
        /// </summary>
        /// <param name="collectionIndex">The collection to check.</param>
        /// <param name="childKind">The child kind to check.</param>
        /// <returns>True if it's accepted, false otherwise.</returns>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // The input and output sequences accept only their exact generic parameter kinds,
            // while Metadata accepts any metadata kind. In every case the kind must also allow
            // this object as its parent.
            switch(collectionIndex)
            {
            
                case CollectionIndex.InputParameters:

                    
                    return childKind == Variables.AbstractGenericInputParameterKind<Variables.WebReferenceGenericInputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.OutputParameters:

                    
                    return childKind == Variables.AbstractGenericOutputParameterKind<Variables.WebReferenceGenericOutputParameter.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:

                    
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the raw fields for the three local collections whatever skipUnloadedObjects
        /// says. Other indexes are resolved by the base class.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
        {
            switch(collectionIndex)
            {
            
                case CollectionIndex.InputParameters:

                    
                    return _inputParameters;
                case CollectionIndex.OutputParameters:

                    
                    return _outputParameters;
                case CollectionIndex.Metadata:

                    
                    return _metadata;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Prepares a child sequence to receive a given number of loaded children.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
            
                case (CollectionIndex.InputParameters):
                    // Debug assertions only. With the feature off, the current sequence must be
                    // read-only; with it on, a writable one is also allowed when the index may
                    // contain system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    // Empty case: the placeholder is replaced by a new sequence sized for the
                    // expected count. For example, capacity 4 leaves room for 4 children.
                    if (_inputParameters.IsEmpty())
                    {
                        _inputParameters = Collections.CreateSSSequence<Variables.WebReferenceGenericInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        return;
                    }
                    // Non-empty case: every existing entry must come from the system structure.
                    // They are copied into a new sequence with room for both; 2 existing entries
                    // plus capacity 4 gives capacity 6.
                    DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                    var oldCollection1 = _inputParameters;
                    _inputParameters = Collections.CreateSSSequence<Variables.WebReferenceGenericInputParameter>(this, InputParametersCollectionMetadata, capacity + oldCollection1.Count);
                    _inputParameters.AddAll(oldCollection1);
                    break;
                case (CollectionIndex.OutputParameters):
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_outputParameters.IsEmpty())
                    {
                        _outputParameters = Collections.CreateSSSequence<Variables.WebReferenceGenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
                        return;
                    }
                    DebugExtensions.MustBeTrue(_outputParameters.All(x => x.FromSystemStructure));
                    var oldCollection2 = _outputParameters;
                    _outputParameters = Collections.CreateSSSequence<Variables.WebReferenceGenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity + oldCollection2.Count);
                    _outputParameters.AddAll(oldCollection2);
                    break;
                case (CollectionIndex.Metadata):
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        return;
                    }
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    var oldCollection3 = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection3.Count);
                    _metadata.AddAll(oldCollection3);
                    break;
                default:
                    // Other indexes, such as text resources, are prepared by the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Checks if a collection is empty.
        /// </summary>
        /// <param name="collectionIndex">The collection to check.</param>
        /// <returns>True if it's empty, false otherwise.</returns>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // Reads through the properties, which return the backing fields, so an untouched
            // placeholder reports empty.
            switch (collectionIndex)
            {
            
                case (CollectionIndex.InputParameters):
                    return InputParameters.IsEmpty();
                case (CollectionIndex.OutputParameters):
                    return OutputParameters.IsEmpty();
                case (CollectionIndex.Metadata):
                    return Metadata.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Adds an input parameter, during lazy loading or as a new child. Inside the eSpace's
        /// scope-cache wrapper, Collections.Initialize's result is assigned through the private
        /// setter, and then the child is appended.
        /// </summary>
        void IParent<Variables.WebReferenceGenericInputParameter>.AddChild(Variables.WebReferenceGenericInputParameter child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                InputParameters = Collections.Initialize(InputParameters, this, InputParametersCollectionMetadata);
                InputParameters.Add(child).AndCheckResult();
            });
            // On add, the child-added hook runs before the collection update. Removal does the
            // reverse: update first, then the hook.
            OnAfterChildAdded(child);
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            
        }

        /// <summary>
        /// The child's index is taken before removal, so OnAfterChildRemoved receives the position
        /// the child held. Removal always passes false for the lazy-loading flag.
        /// </summary>
        void IParent<Variables.WebReferenceGenericInputParameter>.RemoveChild(Variables.WebReferenceGenericInputParameter child)
        {
            var indexInParent = InputParameters.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                InputParameters.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change as a ChildUpdated update on the input sequence, keeping the
        /// original change metadata, its owner and the tracking flag, and then runs the
        /// child-updated hook.
        /// </summary>
        void IParent<Variables.WebReferenceGenericInputParameter>.OnChildUpdate(Variables.WebReferenceGenericInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every input parameter lives in the same sequence, so the child argument is not
        /// consulted.
        /// </summary>
        CollectionMetadata IParent<Variables.WebReferenceGenericInputParameter>.GetChildCollectionMetadata(Variables.WebReferenceGenericInputParameter child)
        {
            return InputParametersCollectionMetadata;
        }
        
        ISSCollection<Variables.WebReferenceGenericInputParameter> IParent<Variables.WebReferenceGenericInputParameter>.GetChildCollection(Variables.WebReferenceGenericInputParameter child)
        {
            return InputParameters;
        }

        /// <summary>
        /// Same add sequence for outputs. The collection update raised here can clear IsFunction
        /// through OnAfterCollectionUpdate.
        /// </summary>
        void IParent<Variables.WebReferenceGenericOutputParameter>.AddChild(Variables.WebReferenceGenericOutputParameter child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                OutputParameters = Collections.Initialize(OutputParameters, this, OutputParametersCollectionMetadata);
                OutputParameters.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            
        }

        /// <summary>
        /// Same index-then-remove order as for inputs. The ChildDeleted update can also switch off
        /// IsFunction.
        /// </summary>
        void IParent<Variables.WebReferenceGenericOutputParameter>.RemoveChild(Variables.WebReferenceGenericOutputParameter child)
        {
            var indexInParent = OutputParameters.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                OutputParameters.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<Variables.WebReferenceGenericOutputParameter>.OnChildUpdate(Variables.WebReferenceGenericOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<Variables.WebReferenceGenericOutputParameter>.GetChildCollectionMetadata(Variables.WebReferenceGenericOutputParameter child)
        {
            return OutputParametersCollectionMetadata;
        }
        
        ISSCollection<Variables.WebReferenceGenericOutputParameter> IParent<Variables.WebReferenceGenericOutputParameter>.GetChildCollection(Variables.WebReferenceGenericOutputParameter child)
        {
            return OutputParameters;
        }

        /// <summary>
        /// Same add sequence for metadata children, using the metadata collection's metadata.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            
        }

        /// <summary>
        /// Captures the index before removal, then raises ChildDeleted and the removal hook with
        /// that index.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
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

        /// <summary>
        /// Mirrors AcceptsKindInCollection without the IsAllowedIn check: exact parameter kinds map
        /// to their sequences, and any metadata kind maps to Metadata.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == Variables.AbstractGenericInputParameterKind<Variables.WebReferenceGenericInputParameter.Kind>.Instance)
            {
                return InputParametersCollectionMetadata;
            }
            if (kind == Variables.AbstractGenericOutputParameterKind<Variables.WebReferenceGenericOutputParameter.Kind>.Instance)
            {
                return OutputParametersCollectionMetadata;
            }
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        
        #endregion Children

        #region Kind
    
        /// <summary>
        /// The Kind of objects of type WebReferenceMethod
        /// </summary>
         public sealed partial class Kind : AbstractActionSignatureKind<Kind> 
        {
            /// <summary>
            /// Icon loaded once for the kind from the given resource path and shared by every
            /// method.
            /// </summary>
            private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Action.ico");

            public override string TagName { get { return "WebReferenceMethod"; } }
    
            public override string DisplayName { get { return "Web Service Method"; } }

            public override Icon Icon { get { return _icon; } }

            #region Structure
            public override string ESpaceTreeTab { get { return "Logic"; } }

            /// <summary>
            /// Every method goes to the same tree tab, whatever object is passed.
            /// </summary>
            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                return ESpaceTreeTab;
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Allowed only directly under a WebReference, and only when the base rules also
                // accept that parent kind.
                return BaseIsAllowedInKind(parentKind) && parentKind == Model.AbstractObjectKind<WebReference.Kind>.Instance;
            }

            protected override bool DisallowImportFromIfRoot { get { return true; } }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WebReferenceMethod; } }
            #endregion Structure
            #region Documentation

            public override int HelpId { get { return 11004; } }

            public override bool IsSoftwareUnit { get { return true; } }

            public override string DocName {
                get { return "WebReferenceMethod"; }
            }

            public override bool CountReferers { get { return true; } }
            
            public override bool DocSummary { get { return true; } }
            
            public override bool IsTopLevelScopeEntry { get { return true; } }
            #endregion Documentation

            /// <summary>
            /// Pairs each descriptor with its metadata. This order places Description and
            /// OriginalName before Timeout and Cache, with OriginalDescription after them, unlike
            /// the instance Properties order.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.NamePropertyDescriptor, WebReferenceMethod.NamePropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.DescriptionPropertyDescriptor, WebReferenceMethod.DescriptionPropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.OriginalNamePropertyDescriptor, WebReferenceMethod.OriginalNamePropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.TimeoutPropertyDescriptor, WebReferenceMethod.TimeoutPropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.CachePropertyDescriptor, WebReferenceMethod.CachePropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.OriginalDescriptionPropertyDescriptor, WebReferenceMethod.OriginalDescriptionPropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.OriginalWSDLNamePropertyDescriptor, WebReferenceMethod.OriginalWSDLNamePropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.IsFunctionPropertyDescriptor, WebReferenceMethod.IsFunctionPropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.CreatedByPropertyDescriptor, WebReferenceMethod.CreatedByPropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.LastModifiedByPropertyDescriptor, WebReferenceMethod.LastModifiedByPropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.LastModifiedDatePropertyDescriptor, WebReferenceMethod.LastModifiedDatePropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.LastMergedByPropertyDescriptor, WebReferenceMethod.LastMergedByPropertyMetadata);
yield return Pair.Create((PropertyDescriptor)WebReferenceMethod.LastMergedDatePropertyDescriptor, WebReferenceMethod.LastMergedDatePropertyMetadata);

                }
            }

            /// <summary>
            /// This kind declares no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
                        
            /// <summary>
            /// The kind lists three child collections, without the inherited text resources that
            /// ChildCollections adds.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return WebReferenceMethod.InputParametersCollectionMetadata;
                    yield return WebReferenceMethod.OutputParametersCollectionMetadata;
                    yield return WebReferenceMethod.MetadataCollectionMetadata;
                }
            }
        }
        #endregion

        #region Generated Scope Entry and Cache
        #region Cache
        /// <summary>
        /// Top-level scope cache for a method. It adds the input and output parameters as entries
        /// on top of what the base cache adds; metadata children are never added.
        /// </summary>
        private class WebReferenceMethodScopeCache : AbstractActionSignatureScopeCache
        {
            private new WebReferenceMethod Owner { get { return (WebReferenceMethod)owner; } }

            public WebReferenceMethodScopeCache(WebReferenceMethod owner)
                : base(owner)
            {
            }

        #region Cache generated methods
            protected override void AddEntries()
            {
                base.AddEntries();
                // AvoidEntry lets the base cache exclude a whole collection; otherwise each
                // parameter is added individually.
                if (!AvoidEntry(InputParametersCollectionMetadata))
                {
                    Owner.InputParameters.Apply(obj=>Add(obj));
                }
                if (!AvoidEntry(OutputParametersCollectionMetadata))
                {
                    Owner.OutputParameters.Apply(obj=>Add(obj));
                }
            }
        #endregion
        }

        #endregion Cache

        #region Scope Entry

        /// <summary>
        /// Scope entry through which a method takes part in scope lookups. It acts as a function
        /// entry only while IsFunction is set.
        /// </summary>
        private class WebReferenceMethodScopeEntry : AbstractActionSignatureScopeEntry
        {
            private FunctionScopeEntryHelper helper;
            private new WebReferenceMethod Owner { get { return (WebReferenceMethod)OwnerObject; } }
    
            public WebReferenceMethodScopeEntry(ScopeEntry parent, AbstractObject context, WebReferenceMethod owner) : base(parent, context, owner)
            {
            }
        
            public override string ScopeTreeFolder { get { return "User Functions"; } }
    
            /// <summary>
            /// Created on first use and then reused, bound to this entry, the owning method and the
            /// context given at construction.
            /// </summary>
            private FunctionScopeEntryHelper Helper
            {
                get
                {
                    if (helper == null)
                    {
                        helper = new FunctionScopeEntryHelper(this, Owner, context);
                    }
                    return helper;
                }
            }

            public override Icon Icon
            {
                get
                {
                    return Owner.Icon;
                }
            }
    
            public override AbstractType Type
            {
                get
                {
                    // Computed by the helper from the current IsFunction value on each read, so
                    // toggling the flag affects later reads.
                    return Helper.GetType(Owner.IsFunction, Owner);
                }
            }
    
            public override IFunctionScopeEntry FunctionScopeEntry
            {
                get
                {
                     // Returns the helper only while IsFunction holds; otherwise callers get null
                     // and see no function entry.
                     return Owner.IsFunction ? Helper : null;
                }
            }
        }

        #endregion Scope Entry

        #endregion

        #region Interfaces

        #region IParameterProvider

        IEnumerable<Model.Interfaces.IInputParameter> IArgumentParametersProvider<Model.Interfaces.IInputParameter>.Parameters
        {
            get
            {
                // Views the inputs through the interface. Cast throws InvalidCastException during
                // enumeration if an element does not implement it.
                return InputParameters.Cast<Model.Interfaces.IInputParameter>();
            }
        }
        #endregion IParameterProvider

        #region IParameterReferenceProvider
        bool IInputOrReferenceParametersProvider<Model.Interfaces.IInputParameter>.MayAddNewParameter
        {
            get
            {
                // IsReadOnly always returns true here, so the && short-circuits, this is always
                // false, and AllowImportOf is never reached.
                return !IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractGenericInputParameterKind<Variables.WebReferenceGenericInputParameter.Kind>.Instance, tagName => null);
            }
        }
        
        AbstractObjectKind IInputOrReferenceParametersProvider<Model.Interfaces.IInputParameter>.ParametersKind
        {
            get
            {
                return Variables.AbstractGenericInputParameterKind<Variables.WebReferenceGenericInputParameter.Kind>.Instance;
            }
        }

        Model.Interfaces.IInputParameter IInputOrReferenceParametersProvider<Model.Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type)
        {
            // Always throws, which matches MayAddNewParameter always being false.
            throw new InvalidOperationException("Cannot add parameters because the object is readonly");
        }
        #endregion IParameterReferenceProvider

        #region ITestableObject

        IEnumerable<IInputParameterWithTestValue> ITestableObject.InputParameters
        {
            get
            {
                // Exposes the inputs as parameters with test values through the same lazy cast.
                return InputParameters.Cast<IInputParameterWithTestValue>();
            }
        }

        public IEnumerable<Flows.AbstractUserAction> GetDependentUserActions()
        {
            // Computes the dependent user actions on the first call and caches them until
            // InvalidateDependentUserActions clears the field.
            if (dependentUserActions == null)
            {
                dependentUserActions = ModelExtensions.CalculateDependentUserActions(this);
            }
            return dependentUserActions;
        }

        public IEnumerable<TestFlows.AbstractTestCase> GetDependentTestCases()
        {
            // Computed on demand and cached. Either invalidation method clears it, and the next
            // call recomputes it.
            if (dependentTestCases == null)
            {
                dependentTestCases = ModelExtensions.CalculateDependentTestCases(this);
            }
            return dependentTestCases;
        }

        public void InvalidateDependentUserActions()
        {
            // Registers the invalidation with undo before clearing. The test-case cache is cleared
            // too, so the next call to either getter recomputes.
            Undo.Operations.CreateInvalidateCache<WebReferenceMethod>(this, Undo.Operations.CacheType.DependentUserActions, obj => obj.InvalidateDependentUserActions());
            dependentUserActions = null;
            dependentTestCases = null;
        }

        public void InvalidateDependentTestCases()
        {
            // Clears only the test-case cache; cached user actions are kept.
            Undo.Operations.CreateInvalidateCache(this, Undo.Operations.CacheType.DependentTestCases, (WebReferenceMethod obj) => obj.InvalidateDependentTestCases());
            dependentTestCases = null;
        }

        internal override void OnAfterRefererAdded(IReferer referer)
        {
            // Base handling runs first, then the testable-action hook. Removal below follows the
            // same order.
            base.OnAfterRefererAdded(referer);
            this.OnAfterRefererAddedToOrRemovedFromTestableAction(referer);
        }

        internal override void OnAfterRefererRemoved(IReferer referer)
        {
            base.OnAfterRefererRemoved(referer);
            this.OnAfterRefererAddedToOrRemovedFromTestableAction(referer);
        }

        protected override void OnAfterHashInvalidation(HashType invalidatedHashes)
        {
            // Base hash invalidation runs before the testable-action handling of the same hash
            // types.
            base.OnAfterHashInvalidation(invalidatedHashes);
            this.OnAfterTestableActionHashInvalidation(invalidatedHashes);
        }

        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            // When input parameters are reordered, every parsed expression referring to this
            // method is bound again against the new order.
            if ( reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata) 
            {
                ReferersOfType<ServiceStudio.Expressions.ParsedExpression>().Apply((expr) => expr.Rebind());
            }
        }



        #endregion ITestableObject
        #endregion Interfaces

        #region ScopeEntries

        /// <summary>
        /// After a merge, raises a property update for each property that wasSet reports, in
        /// declaration order. The base class first does the same for its own properties.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
if (wasSet(NamePropertyMetadata))
{
	OnPropertyUpdate(NamePropertyMetadata);
}
if (wasSet(OriginalDescriptionPropertyMetadata))
{
	OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
}
if (wasSet(DescriptionPropertyMetadata))
{
	OnPropertyUpdate(DescriptionPropertyMetadata);
}
if (wasSet(OriginalNamePropertyMetadata))
{
	OnPropertyUpdate(OriginalNamePropertyMetadata);
}
if (wasSet(TimeoutPropertyMetadata))
{
	OnPropertyUpdate(TimeoutPropertyMetadata);
}
if (wasSet(CachePropertyMetadata))
{
	OnPropertyUpdate(CachePropertyMetadata);
}
if (wasSet(OriginalWSDLNamePropertyMetadata))
{
	OnPropertyUpdate(OriginalWSDLNamePropertyMetadata);
}
if (wasSet(IsFunctionPropertyMetadata))
{
	OnPropertyUpdate(IsFunctionPropertyMetadata);
}
if (wasSet(CreatedByPropertyMetadata))
{
	OnPropertyUpdate(CreatedByPropertyMetadata);
}
if (wasSet(LastModifiedByPropertyMetadata))
{
	OnPropertyUpdate(LastModifiedByPropertyMetadata);
}
if (wasSet(LastModifiedDatePropertyMetadata))
{
	OnPropertyUpdate(LastModifiedDatePropertyMetadata);
}
if (wasSet(LastMergedByPropertyMetadata))
{
	OnPropertyUpdate(LastMergedByPropertyMetadata);
}
if (wasSet(LastMergedDatePropertyMetadata))
{
	OnPropertyUpdate(LastMergedDatePropertyMetadata);
}

        }

        /// <summary>
        /// Copies each property from the matched foreign object unless the match skips it; skipped
        /// metadata is added to skippedProperties. Values go through the Set* routines with
        /// SetReason.Merge, so equal values do nothing and changes are normalized and recorded for
        /// undo.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignObject = (WebReferenceMethod)Match.ForeignObject;
if (Match.SkipProperty(NamePropertyMetadata))
{
	skippedProperties.Add(NamePropertyMetadata);
}
else
{
	// The Merge reason skips NameClash, so the foreign name is taken as-is even if it collides
	// locally.
	SetName(foreignObject.Name, SetReason.Merge);
}
if (Match.SkipProperty(OriginalDescriptionPropertyMetadata))
{
	skippedProperties.Add(OriginalDescriptionPropertyMetadata);
}
else
{
	SetOriginalDescription(foreignObject.OriginalDescription, SetReason.Merge);
}
if (Match.SkipProperty(DescriptionPropertyMetadata))
{
	skippedProperties.Add(DescriptionPropertyMetadata);
}
else
{
	SetDescription(foreignObject.Description, SetReason.Merge);
}
if (Match.SkipProperty(OriginalNamePropertyMetadata))
{
	skippedProperties.Add(OriginalNamePropertyMetadata);
}
else
{
	SetOriginalName(foreignObject.OriginalName, SetReason.Merge);
}
if (Match.SkipProperty(TimeoutPropertyMetadata))
{
	skippedProperties.Add(TimeoutPropertyMetadata);
}
else
{
	SetTimeout(foreignObject.Timeout, SetReason.Merge);
}
if (Match.SkipProperty(CachePropertyMetadata))
{
	skippedProperties.Add(CachePropertyMetadata);
}
else
{
	SetCache(foreignObject.Cache, SetReason.Merge);
}
if (Match.SkipProperty(OriginalWSDLNamePropertyMetadata))
{
	skippedProperties.Add(OriginalWSDLNamePropertyMetadata);
}
else
{
	SetOriginalWSDLName(foreignObject.OriginalWSDLName, SetReason.Merge);
}
if (Match.SkipProperty(IsFunctionPropertyMetadata))
{
	skippedProperties.Add(IsFunctionPropertyMetadata);
}
else
{
	SetIsFunction(foreignObject.IsFunction, SetReason.Merge);
}
if (Match.SkipProperty(CreatedByPropertyMetadata))
{
	skippedProperties.Add(CreatedByPropertyMetadata);
}
else
{
	SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
}
if (Match.SkipProperty(LastModifiedByPropertyMetadata))
{
	skippedProperties.Add(LastModifiedByPropertyMetadata);
}
else
{
	SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
}
if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
{
	skippedProperties.Add(LastModifiedDatePropertyMetadata);
}
else
{
	SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
}
if (Match.SkipProperty(LastMergedByPropertyMetadata))
{
	skippedProperties.Add(LastMergedByPropertyMetadata);
}
else
{
	SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
}
if (Match.SkipProperty(LastMergedDatePropertyMetadata))
{
	skippedProperties.Add(LastMergedDatePropertyMetadata);
}
else
{
	SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
}

        }

        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // Never excludes at this level. ExcludeFromScope in the other part of this class
            // decides from IsFunction instead.
            return false;
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Creates a new entry on every call; the entry object itself is not cached.
            return new WebReferenceMethodScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Supplies the cache that adds the parameter entries described above.
            return new WebReferenceMethodScopeCache(this);
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // A change to Cache invalidates the eSpace's licensed-use cache before the base
            // refresh runs.
            if (wasSet(CachePropertyMetadata))
            {
                OwnerESpace.InvalidateUsesLicensedCache();
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        bool IObjectWithWritableName.NameIsOptional
        {
            get
            {
                // A name is always required for this type.
                return false;
            }
        }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get
            {
                return NamePropertyDescriptor;
            }
        }

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get
            {
                return DescriptionPropertyMetadata;
            }
        }

        string IObjectWithDescription.CompleteDescription
        {
            get
            {
                // Joins both descriptions and drops whichever is empty. OriginalDescription "A"
                // with Description "B" gives "A", a newline, then "B"; with Description empty the
                // result is just "A".
                if ((OriginalDescription).IsEmpty())
                {
                    return Description;
                }
                else if ((Description).IsEmpty())
                {
                    return OriginalDescription;
                }
                else
                {
                    return OriginalDescription + Environment.NewLine + Description;
                }
                
            }
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once and shared by all instances: the thirteen descriptors in kind order,
                // plus wrapper descriptors for the three child collections.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>{NamePropertyDescriptor, DescriptionPropertyDescriptor, OriginalNamePropertyDescriptor, TimeoutPropertyDescriptor, CachePropertyDescriptor, OriginalDescriptionPropertyDescriptor, OriginalWSDLNamePropertyDescriptor, IsFunctionPropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"), new ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, "OutputParameters"), new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")};
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type object so that only one thread builds the combined list; other
                // threads then receive that same instance.
                lock (typeof(WebReferenceMethod))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // inheritedProperties is an empty list here, so the result is the specific
                        // list reordered by CustomizePropertiesOrder.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Reports ElementsMetadata once if any metadata child has a kind whose feature is
            // missing or different. Empty Metadata, or children that all report that feature, add
            // nothing.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        #endregion

        #region MethodsGeneratedFromModel
        public override void Serialize(IBinarySerializer writer)
        {
            // Writes base data, then each field the writer asks for, in the same order the
            // deserializing constructor reads them.
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(OriginalDescriptionPropertyMetadata))
            {
                writer.Write(_originalDescription);
            }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
            {
                writer.Write(_description);
            }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
            {
                writer.Write(_originalName);
            }
            if (writer.ShouldSerialize(TimeoutPropertyMetadata))
            {
                writer.Write(_timeout);
            }
            if (writer.ShouldSerialize(CachePropertyMetadata))
            {
                writer.Write(_cache);
            }
            if (writer.ShouldSerialize(OriginalWSDLNamePropertyMetadata))
            {
                writer.Write(_originalWSDLName);
            }
            if (writer.ShouldSerialize(IsFunctionPropertyMetadata))
            {
                writer.Write(_isFunction);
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
            if (writer.ShouldSerialize(InputParametersCollectionMetadata))
            {
                writer.Write(InputParameters);
            }
            if (writer.ShouldSerialize(OutputParametersCollectionMetadata))
            {
                writer.Write(OutputParameters);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // Assigns the fields straight from the loader, so values are kept as stored with no
            // normalization, clash handling, undo or update. The three sequences are loaded
            // separately in InnerLoadChildren.
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _originalDescription = loader.GetString(OriginalDescriptionPropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _timeout = loader.GetNullableInteger(TimeoutPropertyMetadata);
            _cache = loader.GetNullableInteger(CachePropertyMetadata);
            _originalWSDLName = loader.GetString(OriginalWSDLNamePropertyMetadata);
            _isFunction = loader.GetBoolean(IsFunctionPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            // Writes each requested property as an XML attribute. Except for Name, the raw field
            // is written.
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                // When saving signatures always use the original name
                // to guarantee that signatures do not change.
                saver.AddAttribute(NamePropertyMetadata, saver.IsSignatureSerializer ? OriginalName : Name);
            }
            if (saver.ShouldSave(this, OriginalDescriptionPropertyMetadata))
            {
                saver.AddAttribute(OriginalDescriptionPropertyMetadata, _originalDescription);
            }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
            {
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
            {
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            }
            if (saver.ShouldSave(this, TimeoutPropertyMetadata))
            {
                saver.AddAttribute(TimeoutPropertyMetadata, _timeout);
            }
            if (saver.ShouldSave(this, CachePropertyMetadata))
            {
                saver.AddAttribute(CachePropertyMetadata, _cache);
            }
            if (saver.ShouldSave(this, OriginalWSDLNamePropertyMetadata))
            {
                saver.AddAttribute(OriginalWSDLNamePropertyMetadata, _originalWSDLName);
            }
            if (saver.ShouldSave(this, IsFunctionPropertyMetadata))
            {
                saver.AddAttribute(IsFunctionPropertyMetadata, _isFunction);
            }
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
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            // Loads each child sequence that the loader asks for, after the base class has loaded
            // its own children.
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(InputParametersCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.InputParameters);
            }
            if (loader.ShouldLoad(OutputParametersCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.OutputParameters);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            // Passes each sequence together with its current count, after the base class has saved
            // its children.
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, InputParametersCollectionMetadata)) 
            {
                saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
            }
            if (saver.ShouldSave(this, OutputParametersCollectionMetadata)) 
            {
                saver.SaveChildren(this, OutputParametersCollectionMetadata, OutputParameters, OutputParameters.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) 
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        #endregion
    
    }
}
