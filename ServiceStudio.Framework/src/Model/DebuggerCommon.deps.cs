/*
 * Defines the email-sending flow node: accessor delegates, property and collection metadata,
 * property descriptors, constructors, binary serialization and undo deserialization. The static
 * constructor first builds getter and setter lambdas over the backing fields. It then builds the
 * metadata objects, and after them the descriptors, which take those metadata objects and one
 * another as arguments. Constructors that take a name hold the write lock while they set the name,
 * apply defaults and call OnAfterInit. Serialize and the IUndoDeserializer constructor must move
 * the same fields in the same order, or an undo stream will load values into the wrong fields.
 */
namespace ServiceStudio.Model {
    using System;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Interfaces;

    public static partial class NRNodes
    {
        public sealed partial class SendEmail : AbstractNode,
            BridaNia.Model.IFlowNode
        {
            /// <summary>
            /// Getter delegates are assigned once in the static constructor. Each reads its backing
            /// field directly, bypassing the public property.
            /// </summary>
            private static readonly Func<SendEmail, string> _nameGetter;
            private static readonly Func<SendEmail, bool> _storeContentGetter;
            private static readonly Func<SendEmail, EmailScreen> _emailScreenGetter;
            private static readonly Func<SendEmail, PreviousValue> _previousEmailScreenValueGetter;
            private static readonly Func<SendEmail, string> _customNameGetter;
            private static readonly Func<SendEmail, bool> _customNameIsSuffixGetter;
            private static readonly Func<SendEmail, ISSCollection<Argument>> _argumentsGetter;
            private static readonly Func<SendEmail, TypeConversion> _attachmentsTypeConversionGetter;
            private static readonly Func<SendEmail, ISSSequence<AbstractMetadata>> _metadataGetter;
            private static readonly Func<SendEmail, AbstractExpression> _fromGetter;
            private static readonly Func<SendEmail, AbstractExpression> _toGetter;
            private static readonly Func<SendEmail, AbstractExpression> _ccGetter;
            private static readonly Func<SendEmail, AbstractExpression> _bccGetter;
            private static readonly Func<SendEmail, AbstractExpression> _attachmentsGetter;
            /// <summary>
            /// Setter delegates assign the backing field directly. The lambdas take no lock and
            /// raise nothing, so any locking or change tracking is up to the caller.
            /// </summary>
            private static readonly Action<SendEmail, string> _nameSetter;
            private static readonly Action<SendEmail, bool> _storeContentSetter;
            private static readonly Action<SendEmail, EmailScreen> _emailScreenSetter;
            private static readonly Action<SendEmail, PreviousValue> _previousEmailScreenValueSetter;
            private static readonly Action<SendEmail, string> _customNameSetter;
            private static readonly Action<SendEmail, bool> _customNameIsSuffixSetter;
            private static readonly Action<SendEmail, ISSCollection<Argument>> _argumentsSetter;
            private static readonly Action<SendEmail, TypeConversion> _attachmentsTypeConversionSetter;
            private static readonly Action<SendEmail, ISSSequence<AbstractMetadata>> _metadataSetter;
            private static readonly Action<SendEmail, AbstractExpression> _fromSetter;
            private static readonly Action<SendEmail, AbstractExpression> _toSetter;
            private static readonly Action<SendEmail, AbstractExpression> _ccSetter;
            private static readonly Action<SendEmail, AbstractExpression> _bccSetter;
            private static readonly Action<SendEmail, AbstractExpression> _attachmentsSetter;
            /// <summary>
            /// One PropertyMetadata per scalar property. Serialize passes each to
            /// writer.ShouldSerialize to decide whether the matching field is written.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata FromPropertyMetadata;
            public static readonly PropertyMetadata ToPropertyMetadata;
            public static readonly PropertyMetadata CCPropertyMetadata;
            public static readonly PropertyMetadata BCCPropertyMetadata;
            public static readonly PropertyMetadata StoreContentPropertyMetadata;
            public static readonly PropertyMetadata EmailScreenPropertyMetadata;
            public static readonly PropertyMetadata PreviousEmailScreenValuePropertyMetadata;
            public static readonly PropertyMetadata AttachmentsPropertyMetadata;
            public static readonly PropertyMetadata CustomNamePropertyMetadata;
            public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata;
            /// <summary>
            /// Each CollectionMetadata is bound to a CollectionIndex value. Serialize consults
            /// Arguments, AttachmentsTypeConversion and Metadata, while From, To, CC, BCC and
            /// Attachments share their index with the expression descriptors below.
            /// </summary>
            public static readonly CollectionMetadata ArgumentsCollectionMetadata;
            public static readonly CollectionMetadata AttachmentsTypeConversionCollectionMetadata;
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            public static readonly CollectionMetadata FromCollectionMetadata;
            public static readonly CollectionMetadata ToCollectionMetadata;
            public static readonly CollectionMetadata CCCollectionMetadata;
            public static readonly CollectionMetadata BCCCollectionMetadata;
            public static readonly CollectionMetadata AttachmentsCollectionMetadata;
            /// <summary>
            /// Each descriptor bundles a PropertyDescriptorInfo, a lambda returning its metadata, a
            /// getter and, for editable kinds, a setter. The expression descriptors are given null
            /// in the setter slot.
            /// </summary>
            public static readonly PropertyDescriptors.NamePropertyDescriptor<SendEmail> NamePropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<SendEmail> FromPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<SendEmail> ToPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<SendEmail> CCPropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<SendEmail> BCCPropertyDescriptor;
            public static readonly PropertyDescriptors.BooleanPropertyDescriptor<SendEmail> StoreContentPropertyDescriptor;
            public static readonly PropertyDescriptors.ReferedByNamePropertyDescriptor<SendEmail, EmailScreen> EmailScreenPropertyDescriptor;
            public static readonly PropertyDescriptors.PreviousValuePropertyDescriptor<SendEmail> PreviousEmailScreenValuePropertyDescriptor;
            public static readonly ExpressionPropertyDescriptor<SendEmail> AttachmentsPropertyDescriptor;
            public static readonly PropertyDescriptors.StringPropertyDescriptor<SendEmail> CustomNamePropertyDescriptor;
            public static readonly PropertyDescriptors.BooleanPropertyDescriptor<SendEmail> CustomNameIsSuffixPropertyDescriptor;
            /// <summary>
            /// The cast makes this call resolve to the IParent&lt;AbstractNode&gt; overload.
            /// Without it the call would pick this same overload again and fail to compile. The
            /// next two overloads work the same way.
            /// </summary>
            public SendEmail(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            public SendEmail(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            public SendEmail(AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name) { }

            /// <summary>
            /// Main public constructor. Any parent overload ends up here, and it performs the full
            /// locked initialization.
            /// </summary>
            public SendEmail(IParent<AbstractNode> parent, string name) : base(parent)
            {
                // Both collections start empty rather than null, so Serialize and other readers
                // never see null before anything is added.
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                // The lock covers naming, defaults and OnAfterInit as one unit. The finally block
                // releases it even if any of the three throws.
                EnterWriteLock();
                try
                {
                    // The name is set before defaults, so InitializeDefaultValues and OnAfterInit
                    // run on an already named node.
                    SetName(name);

                    InitializeDefaultValues();

                    // OnAfterInit runs last and still inside the lock, after StoreContent has its
                    // default.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only constructor. It takes no parent, no lock and no name, and it skips
            /// InitializeDefaultValues and OnAfterInit. Its only work is to leave both collections
            /// non-null.
            /// </summary>
            private SendEmail(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Same steps as the public constructor, except the caller supplies the object key and
            /// it goes to the base constructor along with the parent.
            /// </summary>
            [ModelAPIConstructor]
            internal SendEmail(IParent<AbstractNode> parent,
                BridaNia.ObjectKeys.ObjectKey key,
                string name)
                : base(parent, key)
            {
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                EnterWriteLock();
                try
                {
                    SetName(name);

                    InitializeDefaultValues();

                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds a node from an undo stream. The read order is name, From, To, CC, BCC,
            /// StoreContent, EmailScreen, PreviousEmailScreenValue, Attachments, CustomName,
            /// CustomNameIsSuffix, Arguments, AttachmentsTypeConversion, Metadata. That matches the
            /// write order in Serialize, so a new field must be added at the same position in both.
            /// No lock is taken, and neither defaults nor OnAfterInit are applied here.
            /// </summary>
            public SendEmail(Undo.IUndoDeserializer reader)
                : base(reader)
            {
                // Empty collections are set before reading so the fields hold a value from the
                // start. The reads below then overwrite them.
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                reader.Read(out _name);
                reader.Read(out _from);
                reader.Read(out _to);
                reader.Read(out _cc);
                reader.Read(out _bcc);
                reader.Read(out _storeContent); reader.Read(out _emailScreen);
                reader.Read(out _previousEmailScreenValue);
                reader.Read(out _attachments); reader.Read(out _customName);
                reader.Read(out _customNameIsSuffix);
                reader.Read(out _arguments);
                if (_arguments == null)
                {
                    _arguments = Collections.EmptyCollection<Argument>();
                }
                reader.Read(out _attachmentsTypeConversion);
                reader.Read(out _metadata);
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            /// <summary>
            /// The base state is written first, then each field in the fixed order the undo
            /// constructor reads back. Each write is gated by its own metadata check.
            /// </summary>
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);

                // The name is written only when the writer is producing an undo stream. For other
                // writers this check skips it, whatever ShouldSerialize would return.
                if (writer.ForUndo)
                    writer.Write(_name);
                if (writer.ShouldSerialize(FromPropertyMetadata))
                    writer.Write(_from);
                if (writer.ShouldSerialize(ToPropertyMetadata))
                    writer.Write(_to);
                if (writer.ShouldSerialize(CCPropertyMetadata))
                    writer.Write(_cc);
                if (writer.ShouldSerialize(BCCPropertyMetadata))
                    writer.Write(_bcc);
                if (writer.ShouldSerialize(StoreContentPropertyMetadata))
                    writer.Write(_storeContent);
                if (writer.ShouldSerialize(EmailScreenPropertyMetadata))
                    writer.Write(_emailScreen);
                if (writer.ShouldSerialize(PreviousEmailScreenValuePropertyMetadata))
                    writer.Write(_previousEmailScreenValue);
                if (writer.ShouldSerialize(AttachmentsPropertyMetadata))
                    writer.Write(_attachments);
                if (writer.ShouldSerialize(CustomNamePropertyMetadata))
                    writer.Write(_customName);
                if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata))
                    writer.Write(_customNameIsSuffix);
                // The three collections are written through their public properties, not their
                // backing fields, which the scalar writes above use.
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
                {
                    writer.Write(this.Arguments);
                }
                if (writer.ShouldSerialize(AttachmentsTypeConversionCollectionMetadata))
                {
                    writer.Write(this.AttachmentsTypeConversion);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    writer.Write(this.Metadata);
                }
            }

            #region Properties

            /// <summary>
            /// Order matters here. The metadata must be assigned before the descriptors because
            /// several descriptor calls pass the metadata field itself, not only a lambda. The
            /// PreviousEmailScreenValue descriptor also receives EmailScreenPropertyDescriptor, so
            /// it must come after that one is built.
            /// </summary>
            static SendEmail()
            {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _storeContentGetter = obj => obj._storeContent;
                _storeContentSetter = (obj, val) => obj._storeContent = val;
                _emailScreenGetter = obj => obj._emailScreen;
                _emailScreenSetter = (obj, val) => obj._emailScreen = val;
                _previousEmailScreenValueGetter = obj => obj._previousEmailScreenValue;
                _previousEmailScreenValueSetter = (obj, val) => obj._previousEmailScreenValue = val;
                _customNameGetter = obj => obj._customName;
                _customNameSetter = (obj, val) => obj._customName = val;
                _customNameIsSuffixGetter = obj => obj._customNameIsSuffix;
                _customNameIsSuffixSetter = (obj, val) => obj._customNameIsSuffix = val;
                // Each PropertyMetadata receives the property name, a second name string, a
                // default-value string, a row of positional flags and an optional lambda. The
                // trailing comment records which descriptor type pairs with it.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, "", false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);// ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<SendEmail>
                FromPropertyMetadata = new PropertyMetadata("From", "From", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);// ServiceStudio.Model.PropertyDescriptors.ExpressionPropertyDescriptor<SendEmail>
                ToPropertyMetadata = new PropertyMetadata("To", "To", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);// ServiceStudio.Model.PropertyDescriptors.ExpressionPropertyDescriptor<SendEmail>
                CCPropertyMetadata = new PropertyMetadata("CC", "CC", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);// ServiceStudio.Model.PropertyDescriptors.ExpressionPropertyDescriptor<SendEmail>
                BCCPropertyMetadata = new PropertyMetadata("BCC", "BCC", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);// ServiceStudio.Model.PropertyDescriptors.ExpressionPropertyDescriptor<SendEmail>
                // The second name string here, "LogContent", differs from the property name, and
                // the default-value string is "false".
                StoreContentPropertyMetadata = new PropertyMetadata("StoreContent", "LogContent", false, "false", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);// ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<SendEmail>
                // This is the only PropertyMetadata in the class with a non-null final argument.
                // It is a lambda returning the EmailScreen Kind singleton, whatever object it
                // receives.
                EmailScreenPropertyMetadata = new PropertyMetadata("EmailScreen", "Email", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, (obj) => NRNodes.AbstractWebContentNodeKind<NRNodes.EmailScreen.Kind>.Instance);// ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<SendEmail, EmailScreen>
                // Like CustomName and CustomNameIsSuffix, this metadata has an empty second name
                // string.
                PreviousEmailScreenValuePropertyMetadata = new PropertyMetadata("PreviousEmailScreenValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);// ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<SendEmail>
                AttachmentsPropertyMetadata = new PropertyMetadata("Attachments", "Attachments", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);// ServiceStudio.Model.PropertyDescriptors.ExpressionPropertyDescriptor<SendEmail>
                CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, String.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);// ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<SendEmail>
                CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, String.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);// ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<SendEmail>
                _argumentsGetter = obj => obj._arguments;
                _argumentsSetter = (obj, val) => obj._arguments = val;
                _attachmentsTypeConversionGetter = obj => obj._attachmentsTypeConversion;
                _attachmentsTypeConversionSetter = (obj, val) => obj._attachmentsTypeConversion = val;
                _metadataGetter = obj => obj._metadata;
                _metadataSetter = (obj, val) => obj._metadata = val;
                // Each of these three collection metadata objects carries a different element kind
                // type: Argument.Kind, TypeConversion.Kind and AbstractMetadataKind. Only
                // Arguments is given a name string; the other two pass null.
                ArgumentsCollectionMetadata = new CollectionMetadata(collectionIndex: BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, true, false, false);
                AttachmentsTypeConversionCollectionMetadata = new CollectionMetadata(collectionIndex: BridaNia.Model.Implementation.CollectionIndex.AttachmentsTypeConversion, null, false, false, true, true, false, false, false, null, "All", false, typeof(TypeConversion.Kind), false, false, false, false, true, false, false, false, false, false);
                MetadataCollectionMetadata = new CollectionMetadata(collectionIndex: BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
                _fromGetter = obj => obj._from;
                _fromSetter = (obj, val) => obj._from = val;
                _toGetter = obj => obj._to;
                _toSetter = (obj, val) => obj._to = val;
                _ccGetter = obj => obj._cc;
                _ccSetter = (obj, val) => obj._cc = val;
                _bccGetter = obj => obj._bcc;
                _bccSetter = (obj, val) => obj._bcc = val;
                _attachmentsGetter = obj => obj._attachments;
                _attachmentsSetter = (obj, val) => obj._attachments = val;
                // The five expression collection metadata objects use AbstractExpressionKind and
                // identical flags. They differ only in CollectionIndex and name.
                FromCollectionMetadata = new CollectionMetadata(collectionIndex: BridaNia.Model.Implementation.CollectionIndex.From, "From", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                ToCollectionMetadata = new CollectionMetadata(collectionIndex: BridaNia.Model.Implementation.CollectionIndex.To, "To", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                CCCollectionMetadata = new CollectionMetadata(collectionIndex: BridaNia.Model.Implementation.CollectionIndex.CC, "CC", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                BCCCollectionMetadata = new CollectionMetadata(collectionIndex: BridaNia.Model.Implementation.CollectionIndex.BCC, "BCC", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
                AttachmentsCollectionMetadata = new CollectionMetadata(collectionIndex: BridaNia.Model.Implementation.CollectionIndex.Attachments, "Attachments", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

                // Unlike the other setter lambdas, the Name descriptor's setter goes through
                // SetName, not a plain property assignment.
                NamePropertyDescriptor = new  ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<SendEmail > (new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.PropertyName, name: "Name", displayName: "Name", null, null, false, false, true, true, true, false, false, (obj) => (object)null, modelFeature: null), (o) => NamePropertyMetadata, (obj) => obj.Name, (obj, val) => obj.SetName((System.String)val));
                // Expression descriptors receive the same CollectionIndex and PropertyMetadata as
                // their collection counterparts and pass null where a setter would go. Among From,
                // To, CC and BCC, the To info differs in one positional flag: the third true in
                // the row is false.
                FromPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmail > (new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Expression, name: "From", displayName: "From", null, null, false, false, false, true, true, true, false, (obj) => (object)null, modelFeature: null), (o) => FromPropertyMetadata, (obj) => obj.From, null, null, collectionIndex: BridaNia.Model.Implementation.CollectionIndex.From, FromPropertyMetadata, false);
                ToPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmail > (new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Expression, name: "To", displayName: "To", null, null, false, false, false, true, true, false, false, (obj) => (object)null, modelFeature: null), (o) => ToPropertyMetadata, (obj) => obj.To, null, null, collectionIndex: BridaNia.Model.Implementation.CollectionIndex.To, ToPropertyMetadata, false);
                CCPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmail > (new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Expression, name: "CC", displayName: "Cc", null, null, false, false, false, true, true, true, false, (obj) => (object)null, modelFeature: null), (o) => CCPropertyMetadata, (obj) => obj.CC, null, null, collectionIndex: BridaNia.Model.Implementation.CollectionIndex.CC, CCPropertyMetadata, false);
                BCCPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmail > (new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Expression, name: "BCC", displayName: "Bcc", null, null, false, false, false, true, true, true, false, (obj) => (object)null, modelFeature: null), (o) => BCCPropertyMetadata, (obj) => obj.BCC, null, null, collectionIndex: BridaNia.Model.Implementation.CollectionIndex.BCC, BCCPropertyMetadata, false);
                // The default-value lambda casts through object to SendEmail and reads the
                // instance's StoreContentDefaultValue, so the reported default can vary per node
                // rather than being a constant.
                StoreContentPropertyDescriptor = new  ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<SendEmail > (new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Boolean, name: "StoreContent", displayName: "Log Content", null, null, false, false, false, true, true, false, false, (obj) => (object)(System.Boolean)((NRNodes.SendEmail)(object)obj).StoreContentDefaultValue, modelFeature: null), (o) => StoreContentPropertyMetadata, (obj) => obj.StoreContent, (obj, val) => obj.StoreContent = (System.Boolean)val);
                // This descriptor has an icon path and two getter/setter pairs: one for
                // EmailScreen and one for PreviousEmailScreenValue. That lets it update both
                // values together.
                EmailScreenPropertyDescriptor = new  ServiceStudio.Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<SendEmail, EmailScreen >(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.ReferedByName, name: "EmailScreen", displayName: "Email", "ServiceStudio.Framework/Images/SendEmail.ico", null, false, false, false, true, true, false, false, (obj) => (object)null, modelFeature: null), (o) => EmailScreenPropertyMetadata, (obj) => obj.EmailScreen, (obj, val) => obj.EmailScreen = (EmailScreen)val, (obj) => obj.PreviousEmailScreenValue, (obj, val) => obj.PreviousEmailScreenValue = (PreviousValue)val);
                PreviousEmailScreenValuePropertyDescriptor = new  ServiceStudio.Model.PropertyDescriptors.PreviousValuePropertyDescriptor<SendEmail > (new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, name: "PreviousEmailScreenValue", displayName: "PreviousEmailScreenValue", null, null, true, false, false, false, false, false, false, (obj) => (object)null, modelFeature: null), (o) => PreviousEmailScreenValuePropertyMetadata, (obj) => obj.PreviousEmailScreenValue, EmailScreenPropertyDescriptor);
                // This is the only descriptor here with a model feature. It is also the only
                // expression descriptor given a lambda in the fourth slot, one that returns
                // AttachmentsTypeConversion.
                AttachmentsPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmail > (new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Expression, name: "Attachments", displayName: "Attachments", null, null, false, false, false, true, true, true, false, (obj) => (object)null, modelFeature: ServiceStudio.ModelFeatures.ModelFeatures.ReactiveEmailAttachments), (o) => AttachmentsPropertyMetadata, (obj) => obj.Attachments, null, (o) => o.AttachmentsTypeConversion, collectionIndex: BridaNia.Model.Implementation.CollectionIndex.Attachments, AttachmentsPropertyMetadata, false);
                CustomNamePropertyDescriptor = new  ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<SendEmail > (new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.String, name: "CustomName", displayName: "CustomName", null, null, false, false, false, false, false, true, false, (obj) => (object)null, modelFeature: null), (o) => CustomNamePropertyMetadata, (obj) => obj.CustomName, (obj, val) => obj.CustomName = (System.String)val, false);
                // The default lambda returns a boxed false constant, unlike StoreContent, whose
                // default comes from the instance.
                CustomNameIsSuffixPropertyDescriptor = new  ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<SendEmail > (new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Boolean, name: "CustomNameIsSuffix", displayName: "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, (obj) => (object)(System.Boolean)false, modelFeature: null), (o) => CustomNameIsSuffixPropertyMetadata, (obj) => obj.CustomNameIsSuffix, (obj, val) => obj.CustomNameIsSuffix = (System.Boolean)val);
            }

            #endregion Properties

            /// <summary>
            /// Called only from the two constructors that take a name, after SetName and while the
            /// write lock is held.
            /// </summary>
            private void InitializeDefaultValues()
            {
                // Assigns only when StoreContent is currently false. For example, on a fresh node
                // with the field false and StoreContentDefaultValue true, it becomes true. If the
                // default is false, the assignment is skipped and nothing changes. A value that is
                // already true is never reset.
                if (!StoreContent)
                {
                    StoreContent = StoreContentDefaultValue;
                }
            }
        }
    }
}
