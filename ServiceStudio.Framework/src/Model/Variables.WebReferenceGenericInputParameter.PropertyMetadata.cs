/*
 * Describes and stores the editable and read-only properties of a web reference input parameter,
 * and moves them between memory, binary undo streams and loaded attributes. Static
 * PropertyMetadata and CollectionMetadata records name each property and collection, and the
 * static constructor wraps them in descriptors that expose getters, optional setters and default
 * values. Serialize writes the fields in a fixed order that the undo-reader constructor reads
 * back. LoadPropertyAttributes fills the plain fields directly, while expression fields are either
 * loaded as elements or parsed later from their text form. Collections are kept non-null by
 * setting them to empty ones in every constructor.
 */
#nullable enable

using ServiceStudio.CopyPaste;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Commands;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Import;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using OS = BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Plugins;

using System;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Model {
    static public partial class Variables {

 
        public sealed partial class WebReferenceGenericInputParameter : AbstractGenericInputParameter, ServiceStudio.Model.Interfaces.IWebReferenceObjectWithSerializationAttributes {
            /// <summary>
            /// Descriptor fields are assigned only in the static constructor below, after every
            /// metadata field initializer has already run.
            /// </summary>
            public static readonly OriginalDescriptionPropertyDescriptor<WebReferenceGenericInputParameter> OriginalDescriptionPropertyDescriptor;
            public static readonly TestValuePropertyDescriptor<WebReferenceGenericInputParameter> TestValuePropertyDescriptor;
            public static readonly StringPropertyDescriptor<WebReferenceGenericInputParameter> OriginalNamePropertyDescriptor;
            public static readonly EnumPropertyDescriptor<WebReferenceGenericInputParameter, DefaultValueBehavior> DefaultValueBehaviorPropertyDescriptor;
            public static readonly DefaultValuePropertyDescriptor<WebReferenceGenericInputParameter> OriginalDefaultValuePropertyDescriptor;
            public static readonly StringPropertyDescriptor<WebReferenceGenericInputParameter> MinOccursPropertyDescriptor;
            public static readonly StringPropertyDescriptor<WebReferenceGenericInputParameter> MaxOccursPropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<WebReferenceGenericInputParameter> NillablePropertyDescriptor;
            public static readonly StringPropertyDescriptor<WebReferenceGenericInputParameter> OriginalNameSpacePropertyDescriptor;

            #region Constructors

            /// <summary>
            /// Fills fields still holding their type's default with the class's own default values,
            /// so an unset MinOccurs, MaxOccurs, DefaultValueBehavior or Nillable takes the
            /// configured default.
            /// </summary>
            private void InitializeDefaultValues()
            {
                // The enum's zero value counts as not set, so a parameter whose behaviour really
                // is the zero member is also given DefaultValueBehaviorDefaultValue.
                if (DefaultValueBehavior == default(OS.Implementation.Enumerations.DefaultValueBehavior))
                {
                    DefaultValueBehavior = DefaultValueBehaviorDefaultValue;
                }
                // Null means unset; an empty string is kept as is.
                if (MinOccurs == null)
                {
                    MinOccurs = MinOccursDefaultValue;
                }
                if (MaxOccurs == null)
                {
                    MaxOccurs = MaxOccursDefaultValue;
                }
                // Nillable is a plain bool, so false cannot be told apart from unset and is always
                // replaced by NillableDefaultValue.
                if (!Nillable)
                {
                    Nillable = NillableDefaultValue;
                }
            }

            /// <summary>
            /// After the base state is set up, only a test value that is a ParsedExpression is
            /// rebound; null and other expression kinds are left untouched.
            /// </summary>
            protected override void InitializeUserState()
            {
                base.InitializeUserState();

                if (TestValue is ParsedExpression testValueExpression)
                {
                    testValueExpression.Rebind(null);
                }
            }

            /// <summary>
            /// Forwards to the general constructor by casting the parent to IParent of this type,
            /// so both creation paths share the same locking and initialisation.
            /// </summary>
            public WebReferenceGenericInputParameter(WebReferenceMethod parent, string name, string originalDescription, string originalName, string originalNameSpace)
                : this((IParent<WebReferenceGenericInputParameter>) parent, name, originalDescription, originalName, originalNameSpace) {
            }

            /// <summary>
            /// Creates the parameter under its parent and records the names and description that
            /// the web reference gave it.
            /// </summary>
            public WebReferenceGenericInputParameter(IParent<WebReferenceGenericInputParameter> parent, string name, string originalDescription, string originalName, string originalNameSpace)
                : base(parent.AsAbstractObject, name) {
                // Both collections are made empty before any property is assigned, so setters and
                // OnAfterInit never see a null collection.
                this._testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
                // The three original values and OnAfterInit run under the object's write lock; the
                // finally block releases it even when a setter or OnAfterInit throws.
                EnterWriteLock();
                try {
                    OriginalDescription = originalDescription;
                    OriginalName = originalName;
                    OriginalNameSpace = originalNameSpace;
                    // Runs after the original values are set, so it sees the final description,
                    // name and namespace.
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only construction leaves every scalar field at its type default and only
            /// guarantees that both collections are empty rather than null.
            /// </summary>
            private WebReferenceGenericInputParameter(ObjectKey key) : base(key) {
                this._testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Rebuilds the object from an undo stream. Fields are read in exactly the order
            /// Serialize writes them, so adding or reordering a field needs the same change in both
            /// places.
            /// </summary>
            public WebReferenceGenericInputParameter(Undo.IUndoDeserializer reader) : base(reader) {
                this._testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _originalDescription); 
                // Expressions are read as AbstractExpression, so TestValue and
                // OriginalDefaultValue may come back as any expression kind or null.
                reader.Read<AbstractExpression> (out _testValue); 
                reader.Read(out _originalName); 
                reader.Read<BridaNia.Model.Implementation.Enumerations.DefaultValueBehavior> (out _defaultValueBehavior); 
                reader.Read<AbstractExpression> (out _originalDefaultValue); 
                reader.Read(out _minOccurs); 
                reader.Read(out _maxOccurs); 
                reader.Read(out _nillable); 
                reader.Read(out _originalNameSpace); 
                // A stream can yield a null collection; it is swapped for an empty one so later
                // code can enumerate it without a null check.
                reader.Read(out this._testAttributeValues);
                if (this._testAttributeValues == null) {
                    this._testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
                }
                // Same null guard for the metadata sequence, keeping the non-null rule the other
                // constructors establish.
                reader.Read(out this._metadata);
                if (this._metadata == null) {
                    this._metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            #endregion Constructors

            #region PropertySetting

            /// <summary>
            /// Writes the base object first, then each field only when the writer asks for its
            /// metadata. The order here must match the undo-reader constructor, which reads every
            /// field in this same sequence.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(OriginalDescriptionPropertyMetadata))
                    writer.Write(this._originalDescription);
                if (writer.ShouldSerialize(TestValuePropertyMetadata))
                    writer.Write(this._testValue);
                if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
                    writer.Write(this._originalName);
                if (writer.ShouldSerialize(DefaultValueBehaviorPropertyMetadata))
                    writer.Write(this._defaultValueBehavior);
                if (writer.ShouldSerialize(OriginalDefaultValuePropertyMetadata))
                    writer.Write(this._originalDefaultValue);
                if (writer.ShouldSerialize(MinOccursPropertyMetadata))
                    writer.Write(this._minOccurs);
                if (writer.ShouldSerialize(MaxOccursPropertyMetadata))
                    writer.Write(this._maxOccurs);
                if (writer.ShouldSerialize(NillablePropertyMetadata))
                    writer.Write(this._nillable);
                if (writer.ShouldSerialize(OriginalNameSpacePropertyMetadata))
                    writer.Write(this._originalNameSpace);
                // Collections are written through their properties, while scalars are written from
                // the backing fields, so no setter logic runs.
                if (writer.ShouldSerialize(TestAttributeValuesCollectionMetadata))
                    writer.Write(this.TestAttributeValues);
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                    writer.Write(this.Metadata);
            }

            /// <summary>
            /// Scalar values are read straight into backing fields, bypassing setters and change
            /// tracking, after the base class has loaded its own attributes.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                this._originalDescription = loader.GetString(OriginalDescriptionPropertyMetadata);
                this._originalName = loader.GetString(OriginalNamePropertyMetadata);
                this._defaultValueBehavior = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.DefaultValueBehavior>(DefaultValueBehaviorPropertyMetadata);
                this._minOccurs = loader.GetString(MinOccursPropertyMetadata);
                this._maxOccurs = loader.GetString(MaxOccursPropertyMetadata);
                // A missing attribute yields whatever GetBoolean returns for it;
                // InitializeDefaultValues later treats false as unset.
                this._nillable = loader.GetBoolean(NillablePropertyMetadata);
                this._originalNameSpace = loader.GetString(OriginalNameSpacePropertyMetadata);
                // When the expression cannot be loaded as an element, its text form is handed to
                // SetTestValue through ExecuteDuringLoadOrImport. The closure captures loader, so
                // the string is read whenever that action runs.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => {
                        SetTestValue(loader.GetString(TestValuePropertyMetadata));
                    });
                }
                // Same element-or-text fallback as TestValue, here for the default value taken
                // from the web reference.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(OriginalDefaultValuePropertyMetadata)) {
                    ExecuteDuringLoadOrImport(() => {
                        SetOriginalDefaultValue(loader.GetString(OriginalDefaultValuePropertyMetadata));
                    });
                }
            }

            #endregion PropertySetting

            #region Property Metadatas

            /// <summary>
            /// Each PropertyMetadata starts with the property name, a second name argument, a bool
            /// and a default text, followed by flags. OriginalDescription, like
            /// DefaultValueBehavior, passes null as the second name.
            /// </summary>
            static public readonly PropertyMetadata OriginalDescriptionPropertyMetadata = 
                new PropertyMetadata("OriginalDescription", null, false, string.Empty,
                    false, false, false, false, true, false, true, false, false, false, false, false, false, false,
                    null)
            ;

            /// <summary>
            /// TestValue sets more flags than the other properties and uses an empty string as its
            /// second name; it is also passed directly to the TestValue descriptor together with
            /// its collection index.
            /// </summary>
            static public readonly PropertyMetadata TestValuePropertyMetadata = 
                new PropertyMetadata("TestValue", "", false, string.Empty,
                    true, false, false, false, true, false, true, false, true, false, true, false, false, true,
                    null)
            ;

            static public readonly PropertyMetadata OriginalNamePropertyMetadata = 
                new PropertyMetadata("OriginalName", "OriginalName", false, string.Empty,
                    false, false, false, false, false, false, false, false, false, false, false, false, false, false,
                    null)
            ;

            static public readonly PropertyMetadata DefaultValueBehaviorPropertyMetadata = 
                new PropertyMetadata("DefaultValueBehavior", null, false, string.Empty,
                    true, false, false, false, false, true, true, false, false, false, false, false, false, false,
                    null)
            ;

            static public readonly PropertyMetadata OriginalDefaultValuePropertyMetadata = 
                new PropertyMetadata("OriginalDefaultValue", "OriginalDefaultValue", false, string.Empty,
                    true, false, false, false, false, false, true, false, false, false, false, false, false, false,
                    null)
            ;

            /// <summary>
            /// The default text is the quoted literal "1", not the number 1; MaxOccurs below uses
            /// the same text.
            /// </summary>
            static public readonly PropertyMetadata MinOccursPropertyMetadata = 
                new PropertyMetadata("MinOccurs", "MinOccurs", false, "\"1\"",
                    false, false, false, false, false, true, true, false, false, false, false, false, false, false,
                    null)
            ;

            static public readonly PropertyMetadata MaxOccursPropertyMetadata = 
                new PropertyMetadata("MaxOccurs", "MaxOccurs", false, "\"1\"",
                    false, false, false, false, false, true, true, false, false, false, false, false, false, false,
                    null)
            ;

            /// <summary>
            /// The default text is false, unquoted, unlike the string-typed MinOccurs and
            /// MaxOccurs.
            /// </summary>
            static public readonly PropertyMetadata NillablePropertyMetadata = 
                new PropertyMetadata("Nillable", "Nillable", false, "false",
                    false, false, false, false, false, true, true, false, false, false, false, false, false, false,
                    null)
            ;

            static public readonly PropertyMetadata OriginalNameSpacePropertyMetadata = 
                new PropertyMetadata("OriginalNameSpace", "OriginalNameSpace", false, string.Empty,
                    false, false, false, false, false, true, true, false, true, false, false, false, false, false,
                    null)
            ;

            /// <summary>
            /// Describes the test attribute value collection, whose items are typed by
            /// TestAttributeValue.Kind; Serialize checks this record before writing
            /// TestAttributeValues.
            /// </summary>
            static public readonly CollectionMetadata TestAttributeValuesCollectionMetadata = 
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.TestAttributeValues, "",
                    false, false, false, false, false, false, false,
                    null, "All", false, typeof(TestAttributeValue.Kind),
                    false, true, false, false, true, false, true, false, false, false)
            ;

            /// <summary>
            /// Describes the metadata sequence, whose items are typed by AbstractMetadataKind;
            /// Serialize checks it before writing Metadata.
            /// </summary>
            static public readonly CollectionMetadata MetadataCollectionMetadata =
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null,
                    false, false, true, false, false, false, false,
                    null, "All", false, typeof(AbstractMetadataKind),
                    false, true, false, false, true, false, false, false, false, false)
            ;

            /// <summary>
            /// Expression properties also get a collection record whose item type is
            /// AbstractExpressionKind and whose index matches the one passed to the TestValue
            /// descriptor.
            /// </summary>
            static public readonly CollectionMetadata TestValueCollectionMetadata = 
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.TestValue, "",
                    false, false, false, true, false, false, false,
                    null, null, false, typeof(AbstractExpressionKind),
                    false, true, true, false, true, false, true, false, true, false)
            ;

            /// <summary>
            /// Collection record for the original default value expression, with the same index
            /// passed to its descriptor.
            /// </summary>
            static public readonly CollectionMetadata OriginalDefaultValueCollectionMetadata = 
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OriginalDefaultValue, "OriginalDefaultValue",
                    false, false, false, true, false, false, false,
                    null, null, false, typeof(AbstractExpressionKind),
                    false, false, false, false, true, false, false, false, false, false)
            ;

            #endregion Property Metadatas

            #region Model Initializations

            /// <summary>
            /// Builds every descriptor once per type. Static field initializers run before this
            /// body, so the metadata fields referenced here, directly or through lambdas, are
            /// already set. Descriptors passing null as the setter are read-only from the property
            /// grid; only DefaultValueBehavior, MinOccurs, MaxOccurs and Nillable receive setters.
            /// </summary>
            static WebReferenceGenericInputParameter() {
                OriginalDescriptionPropertyDescriptor = new OriginalDescriptionPropertyDescriptor<WebReferenceGenericInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.ObjectDescription,
                        "OriginalDescription",
                        "Original Description",
                        null,
                        "Advanced",
                        true, false, false, true, true, true, false,
                        obj => null,
                        null
                    ),
                    o => OriginalDescriptionPropertyMetadata,
                    obj => obj.OriginalDescription, null
                );

                // TestValue is the only descriptor here with a null category, and its
                // default-value lambda returns null; it receives its collection index and metadata
                // as extra arguments.
                TestValuePropertyDescriptor = new TestValuePropertyDescriptor<WebReferenceGenericInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.Expression,
                        "TestValue",
                        "Test Value",
                        null,
                        null,
                        false, true, false, true, false, true, false,
                        obj => null,
                        null
                    ),
                    o => TestValuePropertyMetadata,
                    obj => obj.TestValue,
                    null,
                    null,
                    BridaNia.Model.Implementation.CollectionIndex.TestValue,
                    TestValuePropertyMetadata
                );

                OriginalNamePropertyDescriptor = new StringPropertyDescriptor<WebReferenceGenericInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.Text,
                        "OriginalName",
                        "Original Name",
                        null,
                        "Advanced",
                        true, false, false, true, true, true, false,
                        obj => null,
                        null
                    ),
                    o => OriginalNamePropertyMetadata,
                    obj => obj.OriginalName, null
                );

                // Shown to users as "Send Default Value"; its default-value lambda reads the
                // instance's DefaultValueBehaviorDefaultValue, so the default can differ per
                // object.
                DefaultValueBehaviorPropertyDescriptor = new EnumPropertyDescriptor<WebReferenceGenericInputParameter, BridaNia.Model.Implementation.Enumerations.DefaultValueBehavior>(
                    new PropertyDescriptorInfo(
                        PropertyType.ParameterDataBehavior,
                        "DefaultValueBehavior",
                        "Send Default Value",
                        null,
                        "Advanced",
                        false, false, false, true, true, false, false,
                        obj => ((WebReferenceGenericInputParameter) obj).DefaultValueBehaviorDefaultValue,
                        null
                    ),
                    o => DefaultValueBehaviorPropertyMetadata,
                    obj => obj.DefaultValueBehavior,
                    (obj, val) => obj.DefaultValueBehavior = val
                );

                // Uses the expression-aware descriptor with a collection index and metadata, like
                // TestValue, but has no setter.
                OriginalDefaultValuePropertyDescriptor = new DefaultValuePropertyDescriptor<WebReferenceGenericInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.DefaultValue,
                        "OriginalDefaultValue",
                        "Original Default Value",
                        null,
                        "Advanced",
                        true, false, false, true, true, true, false,
                        obj => null,
                        null
                    ),
                    o => OriginalDefaultValuePropertyMetadata,
                    obj => obj.OriginalDefaultValue,
                    null,
                    null,
                    BridaNia.Model.Implementation.CollectionIndex.OriginalDefaultValue,
                    OriginalDefaultValuePropertyMetadata
                );

                // Editable text descriptor whose default comes from the instance's
                // MinOccursDefaultValue, the same value InitializeDefaultValues applies when
                // MinOccurs is null.
                MinOccursPropertyDescriptor = new StringPropertyDescriptor<WebReferenceGenericInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.Text,
                        "MinOccurs",
                        "Min. Occurrences",
                        null,
                        "Advanced",
                        false, false, false, true, true, true, false,
                        obj => ((WebReferenceGenericInputParameter) obj).MinOccursDefaultValue,
                        null
                    ),
                    o => MinOccursPropertyMetadata,
                    obj => obj.MinOccurs,
                    (obj, val) => obj.MinOccurs = val
                );

                // Mirrors MinOccurs, with the default from MaxOccursDefaultValue.
                MaxOccursPropertyDescriptor = new StringPropertyDescriptor<WebReferenceGenericInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.Text,
                        "MaxOccurs",
                        "Max. Occurrences",
                        null,
                        "Advanced",
                        false, false, false, true, true, true, false,
                        obj => ((WebReferenceGenericInputParameter) obj).MaxOccursDefaultValue,
                        null
                    ),
                    o => MaxOccursPropertyMetadata,
                    obj => obj.MaxOccurs,
                    (obj, val) => obj.MaxOccurs = val
                );

                // Editable bool descriptor with its default from NillableDefaultValue; the
                // default-value lambda casts obj because the delegate receives it untyped.
                NillablePropertyDescriptor = new BooleanPropertyDescriptor<WebReferenceGenericInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.IsNillableProperty,
                        "Nillable",
                        "Nillable",
                        null,
                        "Advanced",
                        false, false, false, true, true, false, false,
                        obj => ((WebReferenceGenericInputParameter) obj).NillableDefaultValue,
                        null
                    ),
                    o => NillablePropertyMetadata,
                    obj => obj.Nillable,
                    (obj, val) => obj.Nillable = val
                );

                // Read-only, like the other Original* descriptors, and grouped under "Advanced".
                OriginalNameSpacePropertyDescriptor = new StringPropertyDescriptor<WebReferenceGenericInputParameter>(
                    new PropertyDescriptorInfo(
                        PropertyType.Text,
                        "OriginalNameSpace",
                        "Original Namespace",
                        null,
                        "Advanced",
                        true, false, false, true, true, true, false,
                        obj => null,
                        null
                    ),
                    o => OriginalNameSpacePropertyMetadata,
                    obj => obj.OriginalNameSpace, null
                );
            }

            #endregion Model Initializations

            #region TestAttributeValue Collection

            /// <summary>
            /// Backing collection for test attribute values; every constructor reassigns it to an
            /// empty collection before reading anything.
            /// </summary>
            private ISSCollection<TestAttributeValue> _testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();

            /// <summary>
            /// Static delegates read and replace the backing collection by instance, giving access
            /// to the private field without reflection.
            /// </summary>
            static readonly private Func<WebReferenceGenericInputParameter, ISSCollection<TestAttributeValue>> _testAttributeValuesGetter = obj => obj._testAttributeValues;
            static readonly private Action<WebReferenceGenericInputParameter, ISSCollection<TestAttributeValue>> _testAttributeValuesSetter = (obj, val) => obj._testAttributeValues = val;

            #endregion TestAttributeValue Collection

            #region Properties

            /// <summary>
            /// Backing fields are assigned directly by the constructors, the undo reader and
            /// LoadPropertyAttributes, so invariants kept in property setters do not apply on those
            /// paths.
            /// </summary>
            private string? _originalName;
            private string _originalNameSpace;
            private BridaNia.Model.Implementation.Enumerations.DefaultValueBehavior _defaultValueBehavior;
            /// <summary>
            /// Marked non-serializable for the accessor, yet Serialize still writes it whenever the
            /// writer asks for OriginalDescriptionPropertyMetadata.
            /// </summary>
            [PropertyAccessor(serializable: false)]
            private string? _originalDescription; 
            /// <summary>
            /// Both expression fields are flagged lockableExpression and are the only fields loaded
            /// through the element-or-text fallback.
            /// </summary>
            [PropertyAccessor(lockableExpression: true)]
            private AbstractExpression? _testValue; 
            [PropertyAccessor(lockableExpression: true)]
            private AbstractExpression? _originalDefaultValue; 
            /// <summary>
            /// Text values rather than numbers; null marks them unset for InitializeDefaultValues.
            /// </summary>
            private string? _minOccurs; 
            private string? _maxOccurs; 
            private bool _nillable; 
            /// <summary>
            /// Starts empty and is replaced with an empty sequence whenever the undo stream yields
            /// null.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            #endregion Properties
        }
    }
}
