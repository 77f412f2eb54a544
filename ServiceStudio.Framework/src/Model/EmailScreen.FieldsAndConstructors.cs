/*
 * Defines an email-content node that holds a description, a subject expression, sequences of input
 * parameters and extended properties, and at most one preparation flow. Static metadata and
 * descriptor objects describe each of these once per type. Instance methods recognise the subject
 * by comparing against those shared objects and hand every other case to the base class. Data
 * comes in through the constructors, the undo reader, XML loading (attributes first, then child
 * elements) and merging, and goes out through binary and XML saving. Changes to the preparation
 * run inside the e-space's scope-cache change wrapper and are then reported as collection updates.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.RuntimeCommon;
    using BridaNia.Model;
    using M = BridaNia.Model;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Merge;

    public static partial class Nodes
    {
        /// <summary>
        /// Email Screens are contents that can be sent via an Email Message.
        /// </summary>
        public sealed partial class EmailScreen : AbstractWebContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IEmail, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IWebEmail, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithPreparation, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IParent<Flows.EmailPreparation>
        {
            // Subject expression, or null when none is set. The public Subject property is
            // read-only, so this field is written by the undo-reader constructor, the setter
            // delegate and the shared expression helpers.
            private ServiceStudio.Expressions.AbstractExpression _subject;
            // Lazily built list of the descriptors declared for this type only. It is shared by
            // every instance and filled on the first read of SpecificPropertyCollection.
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            // Descriptors taken from base types, which here is only the name descriptor. It is
            // built under the type lock in PropertyCollection.
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            // Combined, reordered descriptor list returned by PropertyCollection. It is built once
            // under the type lock and then reused by every instance.
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            #region Fields
            // Delegate pair that reads and writes the raw _description field of a given instance
            // without going through the Description property.
            private static readonly System.Func<Nodes.EmailScreen, System.String> _descriptionGetter = (Nodes.EmailScreen obj) => obj._description;
            private static readonly System.Action<Nodes.EmailScreen, System.String> _descriptionSetter = (Nodes.EmailScreen obj, System.String val) => obj._description = val;
            // Metadata for the description property: display name "Description" and an
            // empty-string default. The serializers use this object as the key for ShouldSerialize
            // and ShouldSave, merge uses it in skip checks, and property-update events carry it.
            public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(
                "Description",
                "Description",
                true,
                System.String.Empty,
                true,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null
            );

            // Metadata for the subject property with an empty-string default. It decides whether
            // the subject is stored as an XML attribute or as a child element, and it is passed to
            // SubjectPropertyDescriptor both as its metadata callback and as its own argument.
            public static readonly PropertyMetadata SubjectPropertyMetadata = new PropertyMetadata(
                "Subject",
                "Subject",
                false,
                System.String.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null
            );
            // Delegate pair for the raw input-parameter sequence field, so code holding an
            // EmailScreen can access the field directly.
            private static readonly System.Func<Nodes.EmailScreen, ISSSequence<Variables.ConstantDBInputParameter>> _inputParametersGetter = (Nodes.EmailScreen obj) => obj._inputParameters;
            private static readonly System.Action<Nodes.EmailScreen, ISSSequence<Variables.ConstantDBInputParameter>> _inputParametersSetter = (Nodes.EmailScreen obj, ISSSequence<Variables.ConstantDBInputParameter> val) => obj._inputParameters = val;
            // Delegate pair for the raw extended-property sequence field.
            private static readonly System.Func<Nodes.EmailScreen, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter = (Nodes.EmailScreen obj) => obj._extendedProperties;
            private static readonly System.Action<Nodes.EmailScreen, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter = (Nodes.EmailScreen obj, ISSSequence<ExtendedProperty> val) => obj._extendedProperties = val;
            // Delegate pair for the single preparation-flow field.
            private static readonly System.Func<Nodes.EmailScreen, Flows.EmailPreparation> _preparationGetter = (Nodes.EmailScreen obj) => obj._preparation;
            private static readonly System.Action<Nodes.EmailScreen, Flows.EmailPreparation> _preparationSetter = (Nodes.EmailScreen obj, Flows.EmailPreparation val) => obj._preparation = val;

            // Collection metadata for input parameters, keyed by CollectionIndex.InputParameters
            // and typed by the constant-DB input parameter kind. InnerOnAfterCollectionUpdate
            // compares against this object to detect reordering.
            public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(
                CollectionIndex.InputParameters,
                "InputParameters",
                false,
                false,
                true,
                false,
                true,
                true,
                false,
                null,
                "All",
                false,
                typeof(Variables.ConstantDBInputParameter.Kind),
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false);
            // Collection metadata for extended properties, keyed by
            // CollectionIndex.ExtendedProperties and typed by the extended-property kind.
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(
                CollectionIndex.ExtendedProperties,
                "ExtendedProperties",
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(ExtendedProperty.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false
            );
            // Collection metadata for the preparation flow. It is returned for every preparation
            // child, by GetChildCollectionMetadata and by GetChildCollectionMetadataForKind, and
            // is reported in each preparation add, remove and update notification.
            public static readonly CollectionMetadata PreparationCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Preparation,
                "Preparation",
                false,
                false,
                true,
                true,
                true,
                true,
                false,
                null,
                "All",
                false,
                typeof(Flows.EmailPreparation.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false);
            // Delegate pair for the raw subject field.
            private static readonly System.Func<Nodes.EmailScreen, ServiceStudio.Expressions.AbstractExpression> _subjectGetter = (Nodes.EmailScreen obj) => obj._subject;
            private static readonly System.Action<Nodes.EmailScreen, ServiceStudio.Expressions.AbstractExpression> _subjectSetter = (Nodes.EmailScreen obj, ServiceStudio.Expressions.AbstractExpression val) => obj._subject = val;
            // Collection metadata under which the subject expression is listed as a child. The
            // Expressions property yields this object, and GetExpressionCollectionId returns it
            // for the subject.
            public static readonly CollectionMetadata SubjectCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Subject,
                "Subject",
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                null,
                null,
                false,
                typeof(ServiceStudio.Expressions.AbstractExpressionKind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false);
            // Five fixed email header names, kept in a static array shared by all instances.
            private static readonly string[] emailExtendedProperties = new string[] { "Importance", "X-Priority", "Return-Receipt-To", "Disposition-Notification-To", "Sensitivity" };
            // Descriptor exposing the description in the property list. Its getter and setter go
            // through the Description property rather than the raw field, so any logic in that
            // property runs.
            public static readonly ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<Nodes.EmailScreen> DescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DescriptionPropertyDescriptor<Nodes.EmailScreen>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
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
                    (ServiceStudio.Model.Interfaces.IObject obj) => null,
                    null),
                (Nodes.EmailScreen o) => DescriptionPropertyMetadata,
                (Nodes.EmailScreen obj) => obj.Description,
                (Nodes.EmailScreen obj, System.String val) => obj.Description = val);
            // Descriptor for the subject expression, tied to CollectionIndex.Subject. It supplies
            // a getter but passes null for both setter delegates. Every expression method below
            // identifies the subject by reference equality with this object.
            public static readonly ExpressionPropertyDescriptor<Nodes.EmailScreen> SubjectPropertyDescriptor = new ExpressionPropertyDescriptor<Nodes.EmailScreen>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.ptSubject,
                    "Subject",
                    "Subject",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    (ServiceStudio.Model.Interfaces.IObject obj) => null,
                    null),
                (Nodes.EmailScreen o) => SubjectPropertyMetadata,
                (Nodes.EmailScreen obj) => obj.Subject,
                null,
                null,
                CollectionIndex.Subject,
                SubjectPropertyMetadata,
                false);
            #endregion

            #region Methods
            // Attaches a preparation flow. Inside the scope-cache wrapper it checks in debug that
            // no preparation is set yet, then assigns the new one. Only after that does it fire
            // the child-added hook and a ChildCreated collection update, so listeners already see
            // the new Preparation.
            void ServiceStudio.Model.Interfaces.IParent<Flows.EmailPreparation>.AddChild(Flows.EmailPreparation child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    DebugExtensions.MustNotBeSet(Preparation);
                    Preparation = child;
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            // Detaches the preparation flow. It checks in debug that one is set and clears it
            // inside the scope-cache wrapper, always passing false for lazy loading. It raises
            // ChildDeleted before the removal hook, which receives -1 as the index because the
            // slot holds a single child with no position.
            void ServiceStudio.Model.Interfaces.IParent<Flows.EmailPreparation>.RemoveChild(Flows.EmailPreparation child)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    DebugExtensions.MustBeSet(Preparation);
                    Preparation = null;
                });
                OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, -1);
            }

            // Forwards a change inside the preparation flow as a ChildUpdated update of the
            // preparation collection. The original metadata and its owner are passed through so
            // listeners can see what actually changed.
            void ServiceStudio.Model.Interfaces.IParent<Flows.EmailPreparation>.OnChildUpdate(Flows.EmailPreparation child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(PreparationCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            // The preparation is the only child type handled through this interface, so the same
            // metadata is returned whatever child is passed.
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Flows.EmailPreparation>.GetChildCollectionMetadata(Flows.EmailPreparation child)
            {
                return PreparationCollectionMetadata;
            }

            // Wraps the single Preparation value in a sequence so callers can treat the slot like
            // any other child collection.
            ISSCollection<Flows.EmailPreparation> ServiceStudio.Model.Interfaces.IParent<Flows.EmailPreparation>.GetChildCollection(Flows.EmailPreparation child)
            {
                return Collections.ToSSSequence<Flows.EmailPreparation>(Preparation);
            }

            // Maps a child kind singleton to the collection that holds it. A constant-DB input
            // parameter kind gives InputParametersCollectionMetadata, the extended-property kind
            // gives ExtendedPropertiesCollectionMetadata, and the email preparation flow kind
            // gives PreparationCollectionMetadata. Any other kind is resolved by the base class.
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance)
                {
                    return InputParametersCollectionMetadata;
                }
                else if (kind == ServiceStudio.Model.AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance)
                {
                    return ExtendedPropertiesCollectionMetadata;
                }
                else if (kind == ServiceStudio.Model.Flows.AbstractScreenPreparationFlowKind<ServiceStudio.Model.Flows.EmailPreparation.Kind>.Instance)
                {
                    return PreparationCollectionMetadata;
                }
                else
                {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }

            /// <summary>
            /// Gets the value of the <see cref="ServiceStudio.Expressions.AbstractExpression"/> held by this object under <see cref="SubjectPropertyDescriptor"/>. 
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression Subject
            {
                get
                {
                    return _subject;
                }
            }

            /// <summary>
            /// Sets the value of the <see cref="ServiceStudio.Expressions.AbstractExpression"/> held by this object under the property 
            /// <see cref="SubjectPropertyDescriptor"/>, from <see cref="string"/>. 
            /// </summary>
            public void SetSubject(string value)
            {
                // Routes through the shared expression helper together with
                // SubjectPropertyDescriptor. The resulting expression is then recognised by the
                // descriptor identity checks in AddExpression and RemoveExpression.
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, SubjectPropertyDescriptor, value);
            }
            #endregion

            #region Properties
            // Yields exactly one entry, the subject. The override is sealed and does not include
            // the base sequence.
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return SubjectCollectionMetadata;
                }
            }
            #endregion

            #region Methods
            // The subject descriptor's collection index is CollectionIndex.Subject, so a request
            // for that index returns Subject. Any other index goes to the base class.
            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == SubjectPropertyDescriptor.CollectionIndex)
                {
                    return Subject;
                }
                else
                {
                    return base.GetExpression(expressionIndex);
                }
            }

            // Adds a child expression. When the child belongs to the subject descriptor, it checks
            // in debug that the subject is empty, stores the child with reason PropertyChanged,
            // and then fires the child-added hook. Other expressions are handled by the base
            // class.
            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == SubjectPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(Subject);
                    SetSubject(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }

            // Clears the subject when the removed expression belongs to the subject descriptor,
            // after a debug check that a subject is set. Other expressions are handled by the base
            // class.
            protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == SubjectPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(Subject);
                    SetSubject(null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            // Returns the collection under which a child expression is filed:
            // SubjectCollectionMetadata for the subject, and the base answer otherwise.
            protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == SubjectPropertyDescriptor)
                {
                    return SubjectCollectionMetadata;
                }
                else
                {
                    return base.GetExpressionCollectionId(child);
                }
            }

            // The subject must evaluate to Text within the owning e-space. Type requirements for
            // other expression properties come from the base class.
            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
            {
                ServiceStudio.Expressions.RequiredTypes result;
                if (exprProperty.AsPropertyDescriptor == SubjectPropertyDescriptor)
                {
                    result = new ServiceStudio.Expressions.RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Text);
                }
                else
                {
                    result = base.GetRequiredExpressionTypes(exprProperty);
                }
                return result;
            }

            // Mandatory-value checks for the subject are delegated to its descriptor, which
            // reports through addMessage. Other properties are checked by the base class.
            public sealed override void ValidateMandatoryOfExpression(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == SubjectPropertyDescriptor)
                {
                    SubjectPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                }
                else
                {
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                }
            }
            #endregion

            #region Constructors
            // Typed-parent constructor that casts the parent to the node-parent interface and
            // forwards to the main constructor.
            public EmailScreen(AbstractEntity parent, System.String name)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>) parent, name)
            {
            }

            // Same forwarding as above, for a flow parent.
            public EmailScreen(AbstractFlow parent, System.String name)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>) parent, name)
            {
            }

            // Same forwarding as above, for an interactive web content node parent.
            public EmailScreen(NRNodes.AbstractWebInteractiveContentNode parent, System.String name)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>) parent, name)
            {
            }

            // Main constructor for a new node. Both sequences are set to empty before OnAfterInit
            // runs, because OnAfterInit may add a layout widget and other code may read these
            // collections. The write lock is held during initialisation and released in finally
            // even if OnAfterInit throws.
            public EmailScreen(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, System.String name)
                : base(parent, name)
            {
                _inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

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

            // Key-only constructor. It only prepares empty sequences; it does not take the write
            // lock or run OnAfterInit, so no default layout is added.
            private EmailScreen(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
                _inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            }

            // Model-API constructor that keeps the given object key. Apart from that it follows
            // the same steps as the main constructor: empty sequences, then OnAfterInit under the
            // write lock.
            [ModelAPIConstructor]
            internal EmailScreen(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, System.String name)
                : base(parent, key, name)
            {
                _inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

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

            // Rebuilds the node from undo data. Fields are read in the same order that Serialize
            // writes them: description, subject, input parameters, extended properties,
            // preparation. A null sequence read back is replaced by an empty one, so later code
            // can count and iterate without null checks.
            public EmailScreen(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader)
            {
                _inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

                reader.Read(out _description);
                reader.Read(out _subject);
                reader.Read(out _inputParameters);
                if (_inputParameters == null) { _inputParameters = Collections.EmptySequence<Variables.ConstantDBInputParameter>(); }
                reader.Read(out _extendedProperties);
                if (_extendedProperties == null) { _extendedProperties = Collections.EmptySequence<ExtendedProperty>(); }
                reader.Read(out _preparation);
            }

            // Writes base data first, then each own member guarded by writer.ShouldSerialize. The
            // order here must match the reads in the undo-reader constructor.
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(SubjectPropertyMetadata))
                {
                    writer.Write(_subject);
                }
                if (writer.ShouldSerialize(InputParametersCollectionMetadata))
                {
                    writer.Write<ServiceStudio.Model.Variables.ConstantDBInputParameter>(InputParameters);
                }
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write<ServiceStudio.Model.ExtendedProperty>(this.ExtendedProperties);
                }
                if (writer.ShouldSerialize(Nodes.EmailScreen.PreparationCollectionMetadata))
                {
                    writer.Write(Preparation);
                }
            }
            #endregion

            #region Methods
            // Reads the description straight from its attribute. The subject is read as an
            // attribute string only when the loader says it is not stored as an element; the
            // element form is loaded in InnerLoadChildren. The string is applied through
            // ExecuteDuringLoadOrImport instead of immediately.
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _description = loader.GetString(DescriptionPropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(SubjectPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetSubject(loader.GetString(SubjectPropertyMetadata)));
                }
            }

            // Mirrors LoadPropertyAttributes. The subject is written as an attribute only when it
            // is not saved as an element and ShouldSave allows it, so it is never written in both
            // forms.
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(SubjectPropertyMetadata)
                        && saver.ShouldSave(this, SubjectPropertyMetadata))
                {
                    saver.AddAttribute(SubjectPropertyMetadata, _subject);
                }
            }

            // Loads child elements after the base children: the subject when it is stored as an
            // element, then input parameters, extended properties and preparation, each gated by
            // ShouldLoad on its metadata.
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.LoadExpressionOrSQLExpressionAsElement(SubjectPropertyMetadata))
                {
                    loader.LoadChildren(this, SubjectPropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(InputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.InputParameters);
                }
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
                }
                if (loader.ShouldLoad(Nodes.EmailScreen.PreparationCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Preparation);
                }
            }

            // Counterpart of InnerLoadChildren. The subject element is written only when it is
            // saved as an element and ShouldSave agrees. The sequences are written with their
            // current counts, and the single preparation is written last.
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.SaveExpressionOrSQLExpressionAsElement(SubjectPropertyMetadata)
                    && saver.ShouldSave(this, SubjectPropertyMetadata))
                {
                    saver.SaveChild(SubjectPropertyMetadata, SubjectPropertyDescriptor.CollectionIndex, Subject);
                }
                if (saver.ShouldSave(this, InputParametersCollectionMetadata))
                {
                    saver.SaveChildren<ServiceStudio.Model.Variables.ConstantDBInputParameter>(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
                }
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren<ServiceStudio.Model.ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, this.ExtendedProperties, this.ExtendedProperties.Count);
                }
                if (saver.ShouldSave(this, Nodes.EmailScreen.PreparationCollectionMetadata))
                {
                    saver.SaveChild(this, Nodes.EmailScreen.PreparationCollectionMetadata, Preparation);
                }
            }
            #endregion

            #region Properties
            // Exposes the input parameters as the generic parameter interface by casting each
            // element as it is enumerated.
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IInputParameter> ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.Parameters
            {
                get
                {
                    return this.InputParameters.Cast<ServiceStudio.Model.Interfaces.IInputParameter>();
                }
            }

            // New parameters are allowed only when the node is not read-only and its kind accepts
            // importing the constant-DB input parameter kind. The tag-name resolver passed to that
            // check always returns null.
            bool ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.MayAddNewParameter
            {
                get
                {
                    return (!this.IsReadOnly && this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance, (tagName) => null));
                }
            }

            // Kind used for parameters created through this provider; it matches the check in
            // MayAddNewParameter.
            AbstractObjectKind ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.ParametersKind
            {
                get
                {
                    return Variables.AbstractConstantDBInputParameterKind<Variables.ConstantDBInputParameter.Kind>.Instance;
                }
            }
            #endregion

            #region Methods
            // Throws InvalidOperationException when MayAddNewParameter is false. Otherwise it
            // constructs a parameter with this node as parent. The type is assigned with an as
            // cast, so a type that is not an AbstractConstantDBType leaves Type null.
            ServiceStudio.Model.Interfaces.IInputParameter ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                if (!((ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>)this).MayAddNewParameter)
                {
                    throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                }

                return new Variables.ConstantDBInputParameter(this, name) { Type = type as AbstractConstantDBType };
            }
            #endregion

            #region Methods
            // Double dispatch, so the visitor runs its EmailScreen-specific enter overload.
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            // Matching exit call for the visitor's EmailScreen overload.
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            // When input parameters are reordered, every parsed expression that refers to this
            // node is rebound, because its bindings may depend on parameter positions. Then, after
            // every collection update of any kind, the self-verify cache of each direct
            // extended-property child is invalidated.
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (reason == UpdateReason.ChildMoved && collection == InputParametersCollectionMetadata)
                {
                    this.ReferersOfType<ServiceStudio.Expressions.ParsedExpression>().Apply(expr => expr.Rebind(null));
                }
                this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
            }

            // After a merge, raises a property-update event for each of this type's properties
            // that the merge reported as set. The base class's own properties are handled first.
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(DescriptionPropertyMetadata))
                {
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                if (wasSet(SubjectPropertyMetadata))
                {
                    OnPropertyUpdate(SubjectPropertyMetadata);
                }
            }

            // Merges the description from the matched foreign object. If the match says to skip
            // it, the metadata is added to skippedProperties; otherwise the foreign value is
            // applied with reason Merge.
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                Nodes.EmailScreen foreignObj = (Nodes.EmailScreen)Match.ForeignObject;
                if (Match.SkipProperty(DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else
                {
                    SetDescription(foreignObj.Description, SetReason.Merge);
                }
            }

            // Merges the subject expression. If it is not skipped, the foreign subject is copied
            // in, with ForeignToLocal mapping each object it references to its local match. When
            // the foreign subject exists, the new local subject takes over its match record, and
            // that record is pointed back at the local copy so later merge steps resolve to it.
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                Nodes.EmailScreen foreignObj = (Nodes.EmailScreen)Match.ForeignObject;
                if (Match.SkipProperty(SubjectPropertyMetadata, foreignObj?.Subject))
                {
                    skippedProperties.Add(SubjectPropertyMetadata);
                }
                else
                {
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, SubjectPropertyDescriptor, foreignObj._subject, (obj) => MatchTree.ForeignToLocal(obj));
                    if (foreignObj._subject != null)
                    {
                        _subject.Match = foreignObj._subject.Match;
                        _subject.Match.LocalObject = _subject;
                    }
                }
            }

            // The subject's text resources are visited only when a subject exists and the node's
            // kind reports translation resources for the Subject property.
            internal override void ApplyToTextResources(M.Implementation.VisitTextResource action)
            {
                base.ApplyToTextResources(action);

                if (Subject != null && this.AbstractObjectKind.HasTranslationResources(this, M.Implementation.TextResourceType.Property, "Subject", Subject))
                    Subject.ApplyToTextResources(action);
            }

            // Scope entry that represents this node when it appears in another object's scope.
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new EmailScreenScopeEntry(parent, context, this);
            }

            // Cache of the top-level scope entries visible inside this node. Preparation changes
            // invalidate it through DoModelChangeAffectingScopeCaches.
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new EmailScreenScopeCache(this);
            }
            #endregion

            #region Properties

            // Returns the static description metadata through the interface, so callers can work
            // with it without knowing the concrete type.
            PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata 
            {
                get { return Nodes.EmailScreen.DescriptionPropertyMetadata; }
            }

            // The complete description is the Description value unchanged; nothing is appended.
            System.String ServiceStudio.Model.Interfaces.IObjectWithDescription.CompleteDescription
            {
                get { return Description; }
            }

            // Builds the type-specific descriptor list on first use: description, subject, then
            // wrappers for input parameters, extended properties and preparation. The list is
            // shared by every instance.
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                        {
                            DescriptionPropertyDescriptor,
                            SubjectPropertyDescriptor,
                            new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                            new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties"),
                            new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Preparation, "Preparation"),
                        };
                    }

                    return specificProperties;
                }
            }

            // Builds the full list under a lock on the type: the name descriptor, followed by the
            // type-specific descriptors, and finally reordered by CustomizePropertiesOrder. After
            // the first build the cached list is returned.
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(Nodes.EmailScreen))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                            {
                                NamePropertyDescriptor,
                            };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            // Exposes the concrete preparation flow through the interface type.
            ServiceStudio.Model.Interfaces.IPreparationFlow ServiceStudio.Model.Interfaces.IObjectWithPreparation.Preparation 
            {
                get { return this.Preparation; }
            }

            // Constructs a preparation flow with this node as its owner. The new object is not
            // kept here or assigned to Preparation by this method.
            void ServiceStudio.Model.Interfaces.IObjectWithPreparation.CreatePreparation()
            {
                new ServiceStudio.Model.Flows.EmailPreparation(this);
            }
            #endregion

            #region Methods

            // This node type has no cache value, so it returns null.
            public override int? GetCache()
            {
                return null;
            }

            // No descriptor exists for a cache value, so it returns null.
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetCachePropertyDescriptor()
            {
                return null;
            }

            #region OnAfterInit
            // Called by the creating constructors while the write lock is held. After base
            // initialisation, it asks the active theme for a default email layout. If one exists,
            // it adds an email web block instance using that layout as its source. With no theme
            // or no layout, the node starts with no layout widget.
            public override void OnAfterInit()
            {
                base.OnAfterInit();

                ServiceStudio.Model.Interfaces.ITheme theme = this.GetThemeBeingUsed();
                ServiceStudio.Model.Interfaces.IServerWebBlock newPage = theme == null ? null : theme.GetNewEmailScreenLayout();
                if (newPage != null)
                {
                    // if there is a default Email Screen Layout, let's use it...
                    new WebWidgets.EmailWebBlockInstance(this, null) { SourceWebBlock = newPage };
                }
            }
            #endregion
            #endregion
        }
    }
}
