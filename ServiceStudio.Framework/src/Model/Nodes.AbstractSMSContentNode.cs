/*
 * Holds the per-property plumbing of an abstract SMS content node: static delegates that read and
 * write each backing field, metadata objects and property descriptors for the scalar properties,
 * metadata for the InputParameters and Widgets collections, and the constructors. The static
 * constructor builds all of these once for the type and shares them across every instance.
 * Descriptors reach values through the public properties, while the _xGetter and _xSetter
 * delegates touch the backing fields directly. Constructors that take a parent start both
 * collections empty and, under the object's write lock, replace Encoding, PhoneSlot and MaxLength
 * with their default values while they still hold the enum's zero value. The key-only and
 * deserializing constructors skip that step, and the deserializing one reads every field from a
 * binary stream in a fixed order.
 */
namespace ServiceStudio.Model
{
    public static partial class Nodes {
        public abstract partial class AbstractSMSContentNode : Nodes.AbstractContentNode, ServiceStudio.Model.Interfaces.ITopLevelSMSWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithDescription {
            /// <summary>
            /// Static getter delegates, one per backing field, assigned once in the static
            /// constructor. Each lambda returns the private field itself, so callers read the
            /// stored value without going through the public property and any logic that property
            /// may add.
            /// </summary>
            private static readonly System.Func<AbstractSMSContentNode, string> _descriptionGetter;
            private static readonly System.Func<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSEncodingWithInheritance> _encodingGetter;
            private static readonly System.Func<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSSlotWithInheritance> _phoneSlotGetter;
            private static readonly System.Func<AbstractSMSContentNode, string> _billingDescriptionGetter;
            private static readonly System.Func<AbstractSMSContentNode, string> _billingCodeGetter;
            private static readonly System.Func<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSMaxLength> _maxLengthGetter;
            private static readonly System.Func<AbstractSMSContentNode, string> _createdByGetter;
            private static readonly System.Func<AbstractSMSContentNode, string> _lastModifiedByGetter;
            private static readonly System.Func<AbstractSMSContentNode, System.DateTime> _lastModifiedDateGetter;
            private static readonly System.Func<AbstractSMSContentNode, string> _lastMergedByGetter;
            private static readonly System.Func<AbstractSMSContentNode, System.DateTime> _lastMergedDateGetter;
            private static readonly System.Func<AbstractSMSContentNode, ISSSequence<Variables.SerializableInputParameter>> _inputParametersGetter;
            private static readonly System.Func<AbstractSMSContentNode, ISSSequence<SMSWidgets.AbstractTopLevelWidget>> _widgetsGetter;
            /// <summary>
            /// Setter counterparts of the getter delegates above. Each one assigns the private
            /// field directly rather than calling the public property setter, so whatever that
            /// setter does beyond storing the value is bypassed when these are used.
            /// </summary>
            private static readonly System.Action<AbstractSMSContentNode, string> _descriptionSetter;
            private static readonly System.Action<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSEncodingWithInheritance> _encodingSetter;
            private static readonly System.Action<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSSlotWithInheritance> _phoneSlotSetter;
            private static readonly System.Action<AbstractSMSContentNode, string> _billingDescriptionSetter;
            private static readonly System.Action<AbstractSMSContentNode, string> _billingCodeSetter;
            private static readonly System.Action<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSMaxLength> _maxLengthSetter;
            private static readonly System.Action<AbstractSMSContentNode, string> _createdBySetter;
            private static readonly System.Action<AbstractSMSContentNode, string> _lastModifiedBySetter;
            private static readonly System.Action<AbstractSMSContentNode, System.DateTime> _lastModifiedDateSetter;
            private static readonly System.Action<AbstractSMSContentNode, string> _lastMergedBySetter;
            private static readonly System.Action<AbstractSMSContentNode, System.DateTime> _lastMergedDateSetter;
            private static readonly System.Action<AbstractSMSContentNode, ISSSequence<Variables.SerializableInputParameter>> _inputParametersSetter;
            private static readonly System.Action<AbstractSMSContentNode, ISSSequence<SMSWidgets.AbstractTopLevelWidget>> _widgetsSetter;
            /// <summary>
            /// Per-property metadata shared by all instances of the type. The descriptors below do
            /// not hold these objects; each descriptor receives a lambda that returns the matching
            /// field when it is called.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata;
            public static readonly PropertyMetadata EncodingPropertyMetadata;
            public static readonly PropertyMetadata PhoneSlotPropertyMetadata;
            public static readonly PropertyMetadata BillingDescriptionPropertyMetadata;
            public static readonly PropertyMetadata BillingCodePropertyMetadata;
            public static readonly PropertyMetadata MaxLengthPropertyMetadata;
            public static readonly PropertyMetadata CreatedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
            public static readonly PropertyMetadata LastMergedByPropertyMetadata;
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
            /// <summary>
            /// Collection metadata for the two child sequences. It is built in the static
            /// constructor from a CollectionIndex value, the collection name, a kind type and a
            /// fixed set of flags.
            /// </summary>
            public static readonly CollectionMetadata InputParametersCollectionMetadata;
            public static readonly CollectionMetadata WidgetsCollectionMetadata;
            /// <summary>
            /// Public property descriptors, one per scalar property. Each is built from a
            /// PropertyDescriptorInfo, a lambda returning the matching metadata, and a getter and
            /// setter that go through the public property.
            /// </summary>
            public static readonly PropertyDescriptors.DescriptionPropertyDescriptor<AbstractSMSContentNode> DescriptionPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSEncodingWithInheritance> EncodingPropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSSlotWithInheritance> PhoneSlotPropertyDescriptor;
            public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractSMSContentNode> BillingDescriptionPropertyDescriptor;
            public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractSMSContentNode> BillingCodePropertyDescriptor;
            public static readonly PropertyDescriptors.EnumPropertyDescriptor<AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSMaxLength> MaxLengthPropertyDescriptor;
            public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractSMSContentNode> CreatedByPropertyDescriptor;
            public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractSMSContentNode> LastModifiedByPropertyDescriptor;
            public static readonly PropertyDescriptors.DateTimePropertyDescriptor<AbstractSMSContentNode> LastModifiedDatePropertyDescriptor;
            public static readonly PropertyDescriptors.StringPropertyDescriptor<AbstractSMSContentNode> LastMergedByPropertyDescriptor;
            public static readonly PropertyDescriptors.DateTimePropertyDescriptor<AbstractSMSContentNode> LastMergedDatePropertyDescriptor;

            /// <summary>
            /// Runs once before the type is first used and fills every static field above. Each
            /// metadata lambda reads its static field only when it is called, so assigning the
            /// metadata before the descriptors is not what makes them work; the only requirement is
            /// that every field is set before this constructor returns.
            /// </summary>
            static AbstractSMSContentNode() {
                // The Description getter and setter pair. Every pair that follows has the same
                // shape, each one reading or writing a single backing field.
                _descriptionGetter = (obj) => {
                    return obj._description;
                };
                _descriptionSetter = (obj, val) => {
                    obj._description = val;
                };
                _encodingGetter = (obj) => {
                    return obj._encoding;
                };
                _encodingSetter = (obj, val) => {
                    obj._encoding = val;
                };
                _phoneSlotGetter = (obj) => {
                    return obj._phoneSlot;
                };
                _phoneSlotSetter = (obj, val) => {
                    obj._phoneSlot = val;
                };
                _billingDescriptionGetter = (obj) => {
                    return obj._billingDescription;
                };
                _billingDescriptionSetter = (obj, val) => {
                    obj._billingDescription = val;
                };
                _billingCodeGetter = (obj) => {
                    return obj._billingCode;
                };
                _billingCodeSetter = (obj, val) => {
                    obj._billingCode = val;
                };
                _maxLengthGetter = (obj) => {
                    return obj._maxLength;
                };
                _maxLengthSetter = (obj, val) => {
                    obj._maxLength = val;
                };
                _createdByGetter = (obj) => {
                    return obj._createdBy;
                };
                _createdBySetter = (obj, val) => {
                    obj._createdBy = val;
                };
                _lastModifiedByGetter = (obj) => {
                    return obj._lastModifiedBy;
                };
                _lastModifiedBySetter = (obj, val) => {
                    obj._lastModifiedBy = val;
                };
                _lastModifiedDateGetter = (obj) => {
                    return obj._lastModifiedDate;
                };
                _lastModifiedDateSetter = (obj, val) => {
                    obj._lastModifiedDate = val;
                };
                _lastMergedByGetter = (obj) => {
                    return obj._lastMergedBy;
                };
                _lastMergedBySetter = (obj, val) => {
                    obj._lastMergedBy = val;
                };
                _lastMergedDateGetter = (obj) => {
                    return obj._lastMergedDate;
                };
                _lastMergedDateSetter = (obj, val) => {
                    obj._lastMergedDate = val;
                };
                // The scalar metadata rows differ only in their boolean flags. Description,
                // LastModifiedBy, LastModifiedDate, LastMergedBy and LastMergedDate pass true as
                // the third argument; Encoding, PhoneSlot, BillingDescription, BillingCode,
                // MaxLength and CreatedBy pass false.
                DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                // Encoding, PhoneSlot, BillingDescription, BillingCode and MaxLength share an
                // identical flag set. Any change meant for all five has to be repeated on each
                // row.
                EncodingPropertyMetadata = new PropertyMetadata("Encoding", "Encoding", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                PhoneSlotPropertyMetadata = new PropertyMetadata("PhoneSlot", "PhoneSlot", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                BillingDescriptionPropertyMetadata = new PropertyMetadata("BillingDescription", "BillingDescription", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                BillingCodePropertyMetadata = new PropertyMetadata("BillingCode", "BillingCode", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MaxLengthPropertyMetadata = new PropertyMetadata("MaxLength", "MaxLength", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // CreatedBy uses the same flag set as the four LastModified and LastMerged rows
                // below, except for its third argument, which is false where theirs is true.
                CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                // The collection accessor pairs are assigned after the scalar metadata. They
                // depend on no other static field, so their position in this constructor does not
                // matter.
                _inputParametersGetter = (obj) => {
                    return obj._inputParameters;
                };
                _inputParametersSetter = (obj, val) => {
                    obj._inputParameters = val;
                };
                _widgetsGetter = (obj) => {
                    return obj._widgets;
                };
                _widgetsSetter = (obj, val) => {
                    obj._widgets = val;
                };
                // Metadata for InputParameters, indexed by CollectionIndex.InputParameters. Its
                // allowed kinds come from SerializableInputParameter.Kind, and its flag set
                // differs from the Widgets row below in several positions.
                InputParametersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.InputParameters, "InputParameters", false, false, true, false, true, true, false, null, "All", false, typeof(ServiceStudio.Model.Variables.SerializableInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
                // Metadata for Widgets, indexed by CollectionIndex.Widgets, with kinds from
                // AbstractTopLevelWidgetKind. After the kind type, every remaining flag is false.
                WidgetsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Widgets, "Widgets", false, true, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);
                // The Description descriptor is typed as PropertyType.String. Its default-value
                // lambda always returns null, so no default is supplied for it.
                DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<Nodes.AbstractSMSContentNode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.String, "Description", "Description", (string)(null), (string)(null), false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return DescriptionPropertyMetadata;
                }, (obj) => {
                    return obj.Description;
                }, (obj, val) => {
                    obj.Description = val;
                });
                // Encoding is an ExtendedEnum descriptor. Its default-value lambda casts the
                // IObject it receives to this node type and returns that instance's
                // EncodingDefaultValue. Passing any object that is not an AbstractSMSContentNode
                // makes the cast throw InvalidCastException.
                EncodingPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Nodes.AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSEncodingWithInheritance>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ExtendedEnum, "Encoding", "Encoding", (string)(null), (string)(null), false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return ((ServiceStudio.Model.Nodes.AbstractSMSContentNode)(object)obj).EncodingDefaultValue;
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return EncodingPropertyMetadata;
                }, (obj) => {
                    return obj.Encoding;
                }, (obj, val) => {
                    obj.Encoding = val;
                });
                // PhoneSlot follows the same pattern as Encoding. Its default comes from the
                // instance's PhoneSlotDefaultValue, reached through the same cast.
                PhoneSlotPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Nodes.AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSSlotWithInheritance>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ExtendedEnum, "PhoneSlot", "Phone Slot", (string)(null), (string)(null), false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return ((ServiceStudio.Model.Nodes.AbstractSMSContentNode)(object)obj).PhoneSlotDefaultValue;
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return PhoneSlotPropertyMetadata;
                }, (obj) => {
                    return obj.PhoneSlot;
                }, (obj, val) => {
                    obj.PhoneSlot = val;
                });
                // Billing Description is typed as Text, and its default-value lambda returns null.
                // This StringPropertyDescriptor constructor also takes a trailing false argument
                // that the enum and date descriptors do not have.
                BillingDescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractSMSContentNode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "BillingDescription", "Billing Description", (string)(null), (string)(null), false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return BillingDescriptionPropertyMetadata;
                }, (obj) => {
                    return obj.BillingDescription;
                }, (obj, val) => {
                    obj.BillingDescription = val;
                }, false);
                // Billing Code is configured exactly like Billing Description: Text type, null
                // default and the same trailing false.
                BillingCodePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractSMSContentNode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "BillingCode", "Billing Code", (string)(null), (string)(null), false, false, false, true, true, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return BillingCodePropertyMetadata;
                }, (obj) => {
                    return obj.BillingCode;
                }, (obj, val) => {
                    obj.BillingCode = val;
                }, false);
                // Max. Length is the third ExtendedEnum descriptor. It reads its default from
                // MaxLengthDefaultValue on the cast instance.
                MaxLengthPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<Nodes.AbstractSMSContentNode, BridaNia.Model.Implementation.Enumerations.SMSMaxLength>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ExtendedEnum, "MaxLength", "Max. Length", (string)(null), (string)(null), false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return ((ServiceStudio.Model.Nodes.AbstractSMSContentNode)(object)obj).MaxLengthDefaultValue;
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return MaxLengthPropertyMetadata;
                }, (obj) => {
                    return obj.MaxLength;
                }, (obj, val) => {
                    obj.MaxLength = val;
                });
                // CreatedBy uses its own PropertyType.CreatedBy. Its flag run differs from the
                // editable string properties above in two positions, where false appears instead
                // of true.
                CreatedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractSMSContentNode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", (string)(null), (string)(null), false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return CreatedByPropertyMetadata;
                }, (obj) => {
                    return obj.CreatedBy;
                }, (obj, val) => {
                    obj.CreatedBy = val;
                }, false);
                // LastModifiedBy uses PropertyType.LastModifiedBy with the same flags as
                // CreatedBy. Its default is null.
                LastModifiedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractSMSContentNode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", (string)(null), (string)(null), false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return LastModifiedByPropertyMetadata;
                }, (obj) => {
                    return obj.LastModifiedBy;
                }, (obj, val) => {
                    obj.LastModifiedBy = val;
                }, false);
                // The date descriptors return default(System.DateTime) as their default value, not
                // null, because DateTime is a value type. They also take no trailing boolean.
                LastModifiedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<Nodes.AbstractSMSContentNode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", (string)(null), (string)(null), false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return default(System.DateTime);
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return LastModifiedDatePropertyMetadata;
                }, (obj) => {
                    return obj.LastModifiedDate;
                }, (obj, val) => {
                    obj.LastModifiedDate = val;
                });
                // LastMergedBy mirrors LastModifiedBy, with PropertyType.LastMergedBy and a null
                // default.
                LastMergedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<Nodes.AbstractSMSContentNode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", (string)(null), (string)(null), false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return null;
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return LastMergedByPropertyMetadata;
                }, (obj) => {
                    return obj.LastMergedBy;
                }, (obj, val) => {
                    obj.LastMergedBy = val;
                }, false);
                // LastMergedDate mirrors LastModifiedDate, returning default(System.DateTime) as
                // its default.
                LastMergedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<Nodes.AbstractSMSContentNode>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", (string)(null), (string)(null), false, false, false, false, false, true, false, (ServiceStudio.Model.Interfaces.IObject obj) => {
                    return default(System.DateTime);
                }, (BridaNia.MetaModel.ModelFeatures.ModelFeature)null), (Nodes.AbstractSMSContentNode o) => {
                    return LastMergedDatePropertyMetadata;
                }, (obj) => {
                    return obj.LastMergedDate;
                }, (obj, val) => {
                    obj.LastMergedDate = val;
                });
            }

            /// <summary>
            /// Replaces each of the three enum properties with its computed default only while it
            /// still equals the enum's default(T), which is the zero value. A value that is already
            /// non-zero is kept, so calling this twice changes nothing the second time. It assigns
            /// through the public properties, and the constructors that call it hold the write lock
            /// while it runs.
            /// </summary>
            private void InitializeDefaultValues() {
                // For example, a new node whose Encoding is still
                // default(SMSEncodingWithInheritance) gets EncodingDefaultValue here. If the
                // default value is itself the zero value, the assignment leaves Encoding
                // unchanged.
                if (Encoding == default(BridaNia.Model.Implementation.Enumerations.SMSEncodingWithInheritance)) {
                    Encoding = EncodingDefaultValue;
                }
                if (PhoneSlot == default(BridaNia.Model.Implementation.Enumerations.SMSSlotWithInheritance)) {
                    PhoneSlot = PhoneSlotDefaultValue;
                }
                if (MaxLength == default(BridaNia.Model.Implementation.Enumerations.SMSMaxLength)) {
                    MaxLength = MaxLengthDefaultValue;
                }
            }

            /// <summary>
            /// This constructor and the next two accept specific parent types. Each casts the
            /// parent to IParent&lt;AbstractNode&gt; and forwards to the general parent
            /// constructor, so they all share its initialisation.
            /// </summary>
            protected AbstractSMSContentNode(ServiceStudio.Model.AbstractEntity parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)(parent), name) {
            }

            protected AbstractSMSContentNode(ServiceStudio.Model.AbstractFlow parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)(parent), name) {
            }

            protected AbstractSMSContentNode(ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode>)(parent), name) {
            }

            /// <summary>
            /// The general constructor for a new node under a parent. Both collections start as
            /// empty sequences, so later code can enumerate them without a null check. The enum
            /// defaults are then applied inside the write lock.
            /// </summary>
            protected AbstractSMSContentNode(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode> parent, string name) : base(parent, name) {
                _inputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.SerializableInputParameter>();
                _widgets = Collections.EmptySequence<ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget>();
                // The finally block releases the write lock even when InitializeDefaultValues or a
                // property setter throws, so an exception never leaves the lock held.
                this.EnterWriteLock();
                try {
                    this.InitializeDefaultValues();
                }
                finally {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// The key-only constructor creates both empty collections but does not call
            /// InitializeDefaultValues. Encoding, PhoneSlot and MaxLength therefore stay at
            /// default(T) unless something assigns them later.
            /// </summary>
            protected AbstractSMSContentNode(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
                _inputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.SerializableInputParameter>();
                _widgets = Collections.EmptySequence<ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget>();
            }

            /// <summary>
            /// Same sequence as the general parent constructor: empty collections, then the enum
            /// defaults under the write lock. The only difference is that an explicit ObjectKey is
            /// passed to the base constructor.
            /// </summary>
            protected internal AbstractSMSContentNode(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key, name) {
                _inputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.SerializableInputParameter>();
                _widgets = Collections.EmptySequence<ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget>();
                this.EnterWriteLock();
                try {
                    this.InitializeDefaultValues();
                }
                finally {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds the node from an undo deserializer viewed as an IBinaryDeserializer. The
            /// fields are read strictly one after another, so the order of these Read calls is the
            /// order of values in the stream. Reordering, adding or removing a read shifts every
            /// later value onto the wrong field. InitializeDefaultValues is not called, so enum
            /// values are kept exactly as read, including zero.
            /// </summary>
            protected AbstractSMSContentNode(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
                // These empty sequences are overwritten by the Read calls further down. A null
                // read result is put back to empty by the two checks that follow.
                _inputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.SerializableInputParameter>();
                _widgets = Collections.EmptySequence<ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget>();
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._description);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._encoding);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._phoneSlot);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._billingDescription);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._billingCode);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._maxLength);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._createdBy);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._lastModifiedBy);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._lastModifiedDate);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._lastMergedBy);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._lastMergedDate);
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._inputParameters);
                // A null InputParameters sequence from the stream becomes an empty sequence. This
                // keeps the rule that the collection is never null after construction.
                if (_inputParameters == null) {
                    _inputParameters = Collections.EmptySequence<ServiceStudio.Model.Variables.SerializableInputParameter>();
                }
                ((ServiceStudio.Serialization.IBinaryDeserializer)(reader)).Read(out this._widgets);
                // The same rule applied to Widgets: a null read becomes an empty sequence, so both
                // collections are always non-null once the constructor returns.
                if (_widgets == null) {
                    _widgets = Collections.EmptySequence<ServiceStudio.Model.SMSWidgets.AbstractTopLevelWidget>();
                }
            }
        }
    }
}
