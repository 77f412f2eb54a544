#region Header
// This file was automatically generated. Do not modify it directly.
// The code will be regenerated every time the model is modified.
// All changes made to this file will be lost!
#endregion
#region Usings
using System;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using ServiceStudio.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using System.Linq.Expressions;
using ServiceStudio.Properties;
#endregion
#region Custom Usings
using System.Linq.Expressions;
#endregion


namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class SendEmail : AbstractNode, BridaNia.Model.Logic.Nodes.ISendEmailNode, Interfaces.IReferedInScope
        {
            #region Accessors
            /// <summary>
            /// Each accessor pair is a static delegate that reads or writes the backing field
            /// directly, so a write through a setter delegate skips the matching Set method and its
            /// SetReason that the public properties use.
            /// </summary>
            private static Func<SendEmail, string> _nameGetter = 
                obj => obj._name;
            private static Action<SendEmail, string> _nameSetter = 
                (obj, val) => {
                    obj._name = val;
                };
            private static Func<SendEmail, bool> _storeContentGetter = 
                obj => obj._storeContent;
            private static Action<SendEmail, bool> _storeContentSetter = 
                (obj, val) => {
                    obj._storeContent = val;
                };
            /// <summary>
            /// Stores the referenced screen itself; the public property, the metadata, the
            /// descriptors and both serialization paths all go through this one field.
            /// </summary>
            private static Func<SendEmail, EmailScreen> _emailScreenGetter = 
                obj => obj._emailScreen;
            private static Action<SendEmail, EmailScreen> _emailScreenSetter = 
                (obj, val) => {
                    obj._emailScreen = val;
                };
            /// <summary>
            /// The previous-value slot is kept beside the screen reference; the EmailScreen
            /// descriptor gets and sets it through the PreviousEmailScreenValue property together
            /// with the screen.
            /// </summary>
            private static Func<SendEmail, PreviousValue> _previousEmailScreenValueGetter = 
                obj => obj._previousEmailScreenValue;
            private static Action<SendEmail, PreviousValue> _previousEmailScreenValueSetter = 
                (obj, val) => {
                    obj._previousEmailScreenValue = val;
                };
            private static Func<SendEmail, string> _customNameGetter = 
                obj => obj._customName;
            private static Action<SendEmail, string> _customNameSetter = 
                (obj, val) => {
                    obj._customName = val;
                };
            /// <summary>
            /// CustomNameIsSuffix is a plain flag here; its descriptor reports a constant false
            /// default, unlike StoreContent, whose default depends on the node.
            /// </summary>
            private static Func<SendEmail, bool> _customNameIsSuffixGetter = 
                obj => obj._customNameIsSuffix;
            private static Action<SendEmail, bool> _customNameIsSuffixSetter = 
                (obj, val) => {
                    obj._customNameIsSuffix = val;
                };
            // Backing fields, the metadata of StoreContent, EmailScreen, CustomName and CustomNameIsSuffix and their properties
            // (SendEmail.PropertySetHandlers.cs holds them in another generator's form).
            private ServiceStudio.Expressions.AbstractExpression _from;
            /// <summary>
            /// To, CC and BCC, like From just above, hold expression trees; LoadPropertyAttributes
            /// fills them either from an element or from a string attribute.
            /// </summary>
            private ServiceStudio.Expressions.AbstractExpression _to;
            private ServiceStudio.Expressions.AbstractExpression _cc;
            private ServiceStudio.Expressions.AbstractExpression _bcc;
            /// <summary>
            /// The name is written by Serialize only for undo snapshots, and the undo constructor
            /// reads it back first; in other cases SetName gives it its value in the constructors.
            /// </summary>
            private string _name;
            private bool _storeContent;
            private EmailScreen _emailScreen;
            private PreviousValue _previousEmailScreenValue;
            private string _customName;
            private bool _customNameIsSuffix;
            /// <summary>
            /// Both collections start as shared empty instances and each constructor sets them
            /// again, so code reading them never sees null, even before loading.
            /// </summary>
            private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// True when the property holds the value its descriptor gives as default for this node.
            /// </summary>
            private bool HasDefaultValue(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor descriptor)
            {
                // The static object.Equals is used, so two nulls count as equal and boxed values
                // such as a bool false and a default false compare by value, not by reference.
                return Equals(descriptor.GetValue(this), descriptor.GetDefaultValue(this));
            }
            /// <summary>
            /// The property is registered as StoreContent but with the second string "LogContent"
            /// and the default text "false", which fits the "Log Content" label of its descriptor.
            /// </summary>
            public static PropertyMetadata StoreContentPropertyMetadata = 
                new PropertyMetadata(nameof(ServiceStudio.Model.Nodes.SendEmail.StoreContent), "LogContent", false, 
                                     "false", true, false, false, false, false, false, false, false, false, false, false, false, false, 
                                     false, null);
            /// <summary>
            /// An empty EmailScreen is created as an email screen, except in new-runtime modules, where no kind is requested.
            /// </summary>
            public static PropertyMetadata EmailScreenPropertyMetadata = 
                new PropertyMetadata(nameof(ServiceStudio.Model.Nodes.SendEmail.EmailScreen), "Email", false, 
                                     string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, 
                                     false, obj => obj.OwnerESpace.IsNewRuntime ? null : Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance);
            /// <summary>
            /// CustomName and CustomNameIsSuffix get the same flag set and an empty second string,
            /// so they are configured the same way apart from their value type.
            /// </summary>
            public static PropertyMetadata CustomNamePropertyMetadata = 
                new PropertyMetadata(nameof(ServiceStudio.Model.Nodes.SendEmail.CustomName), "", false, 
                                     string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, 
                                     true, null);
            public static PropertyMetadata CustomNameIsSuffixPropertyMetadata = 
                new PropertyMetadata(nameof(ServiceStudio.Model.Nodes.SendEmail.CustomNameIsSuffix), "", false, 
                                     string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, 
                                     true, null);
            /// <summary>
            /// Reading gives the field; writing goes through SetStoreContent with
            /// SetReason.PropertyChanged instead of assigning the field.
            /// </summary>
            public bool StoreContent
            {
                get { return _storeContent; }
                set { SetStoreContent(value, SetReason.PropertyChanged); }
            }
            /// <summary>
            /// Assignment is routed through SetEmailScreen with SetReason.PropertyChanged; the
            /// getter returns the field without a lookup.
            /// </summary>
            public EmailScreen EmailScreen
            {
                get { return _emailScreen; }
                set { SetEmailScreen(value, SetReason.PropertyChanged); }
            }
            /// <summary>
            /// Like the other public setters, this one passes SetReason.PropertyChanged to
            /// SetCustomName rather than storing the value directly.
            /// </summary>
            public string CustomName
            {
                get { return _customName; }
                set { SetCustomName(value, SetReason.PropertyChanged); }
            }
            public bool CustomNameIsSuffix
            {
                get { return _customNameIsSuffix; }
                set { SetCustomNameIsSuffix(value, SetReason.PropertyChanged); }
            }
            /// <summary>
            /// Name is the only metadata here created with true as its third argument; both of its
            /// name strings come from nameof, so renaming the property renames the metadata key.
            /// </summary>
            public static PropertyMetadata NamePropertyMetadata = 
                new PropertyMetadata(nameof(ServiceStudio.Model.Nodes.SendEmail.Name), nameof(ServiceStudio.Model.Nodes.SendEmail.Name), true, 
                                     string.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, 
                                     false, null);
            /// <summary>
            /// The four expression metadata objects differ only in name; Serialize passes them to
            /// ShouldSerialize and LoadPropertyAttributes passes them to the loader, so one object
            /// covers both directions.
            /// </summary>
            public static PropertyMetadata FromPropertyMetadata = 
                new PropertyMetadata(nameof(ServiceStudio.Model.Nodes.SendEmail.From), nameof(ServiceStudio.Model.Nodes.SendEmail.From), false, 
                                     string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, 
                                     false, null);
            public static PropertyMetadata ToPropertyMetadata = 
                new PropertyMetadata(nameof(ServiceStudio.Model.Nodes.SendEmail.To), nameof(ServiceStudio.Model.Nodes.SendEmail.To), false, 
                                     string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, 
                                     false, null);
            public static PropertyMetadata CCPropertyMetadata = 
                new PropertyMetadata(nameof(ServiceStudio.Model.Nodes.SendEmail.CC), nameof(ServiceStudio.Model.Nodes.SendEmail.CC), false, 
                                     string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, 
                                     false, null);
            public static PropertyMetadata BCCPropertyMetadata = 
                new PropertyMetadata(nameof(ServiceStudio.Model.Nodes.SendEmail.BCC), nameof(ServiceStudio.Model.Nodes.SendEmail.BCC), false, 
                                     string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, 
                                     false, null);
            /// <summary>
            /// This metadata is checked by Serialize and read with GetPreviousValue on load, so the
            /// previous value is written and loaded along with the screen reference.
            /// </summary>
            public static PropertyMetadata PreviousEmailScreenValuePropertyMetadata = 
                new PropertyMetadata(nameof(ServiceStudio.Model.Nodes.SendEmail.PreviousEmailScreenValue), "", false, 
                                     string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, 
                                     true, null);
            /// <summary>
            /// The collection accessors follow the same pattern as the scalar ones and replace the
            /// whole collection object rather than editing its items.
            /// </summary>
            private static Func<SendEmail, ISSCollection<Argument>> _argumentsGetter = 
                        obj => obj._arguments;
            private static Action<SendEmail, ISSCollection<Argument>> _argumentsSetter = 
                (obj, val) => {
                    obj._arguments = val;
                };
            private static Func<SendEmail, ISSSequence<AbstractMetadata>> _metadataGetter = 
                        obj => obj._metadata;
            private static Action<SendEmail, ISSSequence<AbstractMetadata>> _metadataSetter = 
                (obj, val) => {
                    obj._metadata = val;
                };
            /// <summary>
            /// Arguments are indexed by CollectionIndex.Arguments and typed by Argument.Kind;
            /// Serialize checks this metadata before it writes the Arguments collection.
            /// </summary>
            public static CollectionMetadata ArgumentsCollectionMetadata = 
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Arguments, nameof(ServiceStudio.Model.Nodes.SendEmail.Arguments), false, false, false, false, false, false, 
                                       false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, true, false, false);
            /// <summary>
            /// The metadata collection is registered with a null name and typed by
            /// AbstractMetadataKind, so it has no property name, unlike Arguments.
            /// </summary>
            public static CollectionMetadata MetadataCollectionMetadata = 
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, 
                                       false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            /// <summary>
            /// The expression accessors read and write the raw AbstractExpression fields, bypassing
            /// SetFrom and its siblings used during load.
            /// </summary>
            private static Func<SendEmail, ServiceStudio.Expressions.AbstractExpression> _fromGetter = 
                obj => obj._from;
            private static Action<SendEmail, ServiceStudio.Expressions.AbstractExpression> _fromSetter = 
                (obj, val) => {
                    obj._from = val;
                };
            private static Func<SendEmail, ServiceStudio.Expressions.AbstractExpression> _toGetter = 
                obj => obj._to;
            private static Action<SendEmail, ServiceStudio.Expressions.AbstractExpression> _toSetter = 
                (obj, val) => {
                    obj._to = val;
                };
            private static Func<SendEmail, ServiceStudio.Expressions.AbstractExpression> _ccGetter = 
                obj => obj._cc;
            private static Action<SendEmail, ServiceStudio.Expressions.AbstractExpression> _ccSetter = 
                (obj, val) => {
                    obj._cc = val;
                };
            private static Func<SendEmail, ServiceStudio.Expressions.AbstractExpression> _bccGetter = 
                obj => obj._bcc;
            private static Action<SendEmail, ServiceStudio.Expressions.AbstractExpression> _bccSetter = 
                (obj, val) => {
                    obj._bcc = val;
                };
            /// <summary>
            /// Each expression also has collection metadata under its own CollectionIndex; the
            /// expression descriptors below are given the same index, which links the property to
            /// this collection.
            /// </summary>
            public static CollectionMetadata FromCollectionMetadata = 
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.From, nameof(ServiceStudio.Model.Nodes.SendEmail.From), false, false, false, true, false, false, 
                                       false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            public static CollectionMetadata ToCollectionMetadata = 
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.To, nameof(ServiceStudio.Model.Nodes.SendEmail.To), false, false, false, true, false, false, 
                                       false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            public static CollectionMetadata CCCollectionMetadata = 
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.CC, nameof(ServiceStudio.Model.Nodes.SendEmail.CC), false, false, false, true, false, false, 
                                       false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
            public static CollectionMetadata BCCCollectionMetadata = 
                new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.BCC, nameof(ServiceStudio.Model.Nodes.SendEmail.BCC), false, false, false, true, false, false, 
                                       false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

            #endregion
            /// <summary>
            /// StoreContent is assigned only while it is false. With a default of true the setter
            /// runs and stores true; with a default of false it stores false again. A value that is
            /// already true is never reset here.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (!StoreContent)
                    StoreContent = StoreContentDefaultValue;
            }
            
            
            #region Constructors

            /// <summary>
            /// These overloads accept specific parent types, cast them to
            /// IParent&lt;AbstractNode&gt; and delegate to the main constructor, so all of them
            /// share one initialization path.
            /// </summary>
            public SendEmail(AbstractEntity parent, string name)
                : this((Interfaces.IParent<AbstractNode>)parent, name)
            {
            }

            public SendEmail(AbstractFlow parent, string name)
                : this((Interfaces.IParent<AbstractNode>)parent, name)
            {
            }

            public SendEmail(NRNodes.AbstractWebInteractiveContentNode parent, string name)
                : this((Interfaces.IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            /// The collections are set before the write lock is taken; SetName, then
            /// InitializeDefaultValues, then OnAfterInit run under the lock, and finally releases
            /// it even when one of those calls throws.
            /// </summary>
            public SendEmail(Interfaces.IParent<AbstractNode> parent, string name) 
                         : base(parent)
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
            /// This key-only constructor sets the empty collections but not a name, default values
            /// or OnAfterInit, and takes no lock, so the other fields keep their type defaults
            /// until something else fills them.
            /// </summary>
            private SendEmail(BridaNia.ObjectKeys.ObjectKey key) 
                : base(key)
            {
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Marked for the model API, this constructor takes an explicit object key and
            /// otherwise repeats the main constructor's locked sequence: name, defaults, then
            /// OnAfterInit.
            /// </summary>
            [ModelAPIConstructor]
            internal SendEmail(Interfaces.IParent<AbstractNode> parent,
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

            #endregion

            #region Serialization

            #region Undo subsystem

            /// <summary>
            /// The reads follow exactly the order Serialize writes in for undo: name, the four
            /// expressions, StoreContent, screen, previous value, custom name, suffix flag,
            /// arguments, metadata. Adding or moving a field means changing both methods in the
            /// same way.
            /// </summary>
            public SendEmail(IUndoDeserializer reader) 
                : base(reader)
            {
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _name);
                reader.Read(out _from);
                reader.Read(out _to);
                reader.Read(out _cc);
                reader.Read(out _bcc);
                reader.Read(out _storeContent);
                reader.Read(out _emailScreen);
                reader.Read(out _previousEmailScreenValue);
                reader.Read(out _customName);
                reader.Read(out _customNameIsSuffix);
                reader.Read(out _arguments);
                // A null from the reader is replaced by the shared empty collection, so a snapshot
                // without arguments still leaves the field non-null.
                if (_arguments == null)
                {
                    _arguments = Collections.EmptyCollection<Argument>();
                }
                reader.Read(out _metadata);
                // Metadata gets the same null-to-empty replacement, keeping the non-null rule that
                // every constructor sets up.
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }
            #endregion

            /// <summary>
            /// The base fields are written first, then each field only when the writer accepts its
            /// metadata. The name is written only for undo, since it is not checked through
            /// ShouldSerialize like the rest.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ForUndo)
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(FromPropertyMetadata))
                {
                    writer.Write(_from);
                }
                if (writer.ShouldSerialize(ToPropertyMetadata))
                {
                    writer.Write(_to);
                }
                if (writer.ShouldSerialize(CCPropertyMetadata))
                {
                    writer.Write(_cc);
                }
                if (writer.ShouldSerialize(BCCPropertyMetadata))
                {
                    writer.Write(_bcc);
                }
                if (writer.ShouldSerialize(StoreContentPropertyMetadata))
                {
                    writer.Write(_storeContent);
                }
                if (writer.ShouldSerialize(EmailScreenPropertyMetadata))
                {
                    writer.Write(_emailScreen);
                }
                if (writer.ShouldSerialize(PreviousEmailScreenValuePropertyMetadata))
                {
                    writer.Write(_previousEmailScreenValue);
                }
                if (writer.ShouldSerialize(CustomNamePropertyMetadata))
                {
                    writer.Write(_customName);
                }
                if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata))
                {
                    writer.Write(_customNameIsSuffix);
                }
                // Arguments and Metadata are written through their properties, not the _arguments
                // and _metadata fields, unlike the scalar values above.
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
                {
                    writer.Write(Arguments);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    writer.Write(this.Metadata);
                }
            }
            #region ImportProperties

            /// <summary>
            /// Scalars and the screen reference are loaded straight into fields, so no setter or
            /// SetReason runs for them; the base attributes are loaded first.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                this._storeContent = loader.GetBoolean(StoreContentPropertyMetadata);
                this._emailScreen = loader.LoadReference<EmailScreen>(this, EmailScreenPropertyMetadata);
                this._previousEmailScreenValue = loader.GetPreviousValue(PreviousEmailScreenValuePropertyMetadata);
                this._customName = loader.GetString(CustomNamePropertyMetadata);
                this._customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
                // When the expression is not present as an element, the string attribute is read
                // instead and passed to SetFrom inside ExecuteDuringLoadOrImport, rather than
                // stored in the field at once.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(FromPropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() => SetFrom(loader.GetString(FromPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ToPropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() => SetTo(loader.GetString(ToPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(CCPropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() => SetCC(loader.GetString(CCPropertyMetadata)));
                }
                if (!loader.LoadExpressionOrSQLExpressionAsElement(BCCPropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() => SetBCC(loader.GetString(BCCPropertyMetadata)));
                }
            }            

            #endregion

            #endregion
            #region Descriptors

            // Properties

            public static Model.PropertyDescriptors.NamePropertyDescriptor<SendEmail> NamePropertyDescriptor = new Model.PropertyDescriptors.NamePropertyDescriptor<SendEmail>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, true, true, true, false, false, _ => null, null), 
                o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));

            // Expressions

            public static ExpressionPropertyDescriptor<SendEmail> FromPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmail>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "From", "From", null, null, false, false, false, true, true, true, false, _ => null, null), 
                o => FromPropertyMetadata, obj => obj.From, null, null, BridaNia.Model.Implementation.CollectionIndex.From, FromPropertyMetadata, false);

            /// <summary>
            /// No setter delegate is passed, only a getter; the descriptor is instead given
            /// CollectionIndex.To and ToPropertyMetadata, matching ToCollectionMetadata.
            /// </summary>
            public static ExpressionPropertyDescriptor<SendEmail> ToPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmail>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "To", "To", null, null, false, false, false, true, true, false, false, _ => null, null), 
                o => ToPropertyMetadata, obj => obj.To, null, null, BridaNia.Model.Implementation.CollectionIndex.To, ToPropertyMetadata, false);

            /// <summary>
            /// The CC descriptor is shown with the label "Cc" while its internal name stays "CC";
            /// BCC below follows the same pattern with "Bcc".
            /// </summary>
            public static ExpressionPropertyDescriptor<SendEmail> CCPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmail>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "CC", "Cc", null, null, false, false, false, true, true, true, false, _ => null, null), 
                o => CCPropertyMetadata, obj => obj.CC, null, null, BridaNia.Model.Implementation.CollectionIndex.CC, CCPropertyMetadata, false);

            public static ExpressionPropertyDescriptor<SendEmail> BCCPropertyDescriptor = new ExpressionPropertyDescriptor<SendEmail>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "BCC", "Bcc", null, null, false, false, false, true, true, true, false, _ => null, null), 
                o => BCCPropertyMetadata, obj => obj.BCC, null, null, BridaNia.Model.Implementation.CollectionIndex.BCC, BCCPropertyMetadata, false);

            /// <summary>
            /// The default-value delegate casts its argument to SendEmail and reads
            /// StoreContentDefaultValue, so the default is taken per node; HasDefaultValue compares
            /// against that value, and the setter goes through the property.
            /// </summary>
            public static Model.PropertyDescriptors.BooleanPropertyDescriptor<SendEmail> StoreContentPropertyDescriptor = new Model.PropertyDescriptors.BooleanPropertyDescriptor<SendEmail>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "StoreContent", "Log Content", null, null, false, false, false, true, true, false, false, _ => ((SendEmail)_).StoreContentDefaultValue, null), 
                o => StoreContentPropertyMetadata, obj => obj.StoreContent, (obj, val) => obj.StoreContent = val);

            // References

            public static Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<SendEmail,EmailScreen> EmailScreenPropertyDescriptor = new Model.PropertyDescriptors.ReferedByNamePropertyDescriptor<SendEmail, EmailScreen>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ScreenReference, "EmailScreen", "Email", "ServiceStudio.Framework/Images/SendEmail.ico", null, false, false, false, true, true, false, false, _ => null, null), 
                o => EmailScreenPropertyMetadata, obj => obj.EmailScreen, (obj, val) => obj.EmailScreen = val, obj => obj.PreviousEmailScreenValue, (obj, val) => obj.PreviousEmailScreenValue = val);

            // Others Properties

            public static Model.PropertyDescriptors.PreviousValuePropertyDescriptor<SendEmail> PreviousEmailScreenValuePropertyDescriptor = new Model.PropertyDescriptors.PreviousValuePropertyDescriptor<SendEmail>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousEmailScreenValue", "PreviousEmailScreenValue", null, null, true, false, false, false, false, false, false, _ => null, null), 
                o => PreviousEmailScreenValuePropertyMetadata, obj => obj.PreviousEmailScreenValue, EmailScreenPropertyDescriptor);

            /// <summary>
            /// Writes through this descriptor use the CustomName property, so they reach
            /// SetCustomName with SetReason.PropertyChanged.
            /// </summary>
            public static Model.PropertyDescriptors.StringPropertyDescriptor<SendEmail> CustomNamePropertyDescriptor = new Model.PropertyDescriptors.StringPropertyDescriptor<SendEmail>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.String, "CustomName", "CustomName", null, null, false, false, false, false, false, true, false, _ => null, null), 
                o => CustomNamePropertyMetadata, obj => obj.CustomName, (obj, val) => obj.CustomName = val, false);

            /// <summary>
            /// Its default delegate returns a constant false, so HasDefaultValue is true exactly
            /// when the flag is false.
            /// </summary>
            public static Model.PropertyDescriptors.BooleanPropertyDescriptor<SendEmail> CustomNameIsSuffixPropertyDescriptor = new Model.PropertyDescriptors.BooleanPropertyDescriptor<SendEmail>(
                new Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, _ => false, null), 
                o => CustomNameIsSuffixPropertyMetadata, obj => obj.CustomNameIsSuffix, (obj, val) => obj.CustomNameIsSuffix = val);
            
            #endregion
        }
    }
}
