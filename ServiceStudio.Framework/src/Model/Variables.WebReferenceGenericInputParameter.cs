/*
 * Gives a web reference method's generic input parameter its model behaviour. It maps the external
 * IParameter interface onto its own Type, Name and Metadata, and holds values taken from the web
 * reference: original name, namespace, description and default value, min and max occurs,
 * nillable, default value behaviour and a test value. Every private Set method follows the same
 * pattern. It normalizes the value if it is a string and compares it to the current field. Only
 * when they differ does it take the write lock, call Operations.CreateChangeField with the field's
 * static getter and setter, assign the field and raise OnPropertyUpdate, then release the lock in
 * a finally. Descriptor lookup, validation, child collections and merge of the metadata order are
 * also defined here.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WebReferences;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.API;
using ServiceStudio.Undo;
using ServiceStudio.Hashes;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        #region WebReferenceGenericInputParameter

        #region OM

        public sealed partial class WebReferenceGenericInputParameter
        {
            #region Model.WebReferenceGenericInputParameter implementation

            /// <summary>
            /// Reading returns Type; writing passes the incoming signature through TryCast to
            /// AbstractType, labelled "DataType", before assigning Type.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
            {
                get { return Type; }
                set { Type = this.TryCast<AbstractType>(value, "DataType"); }
            }

            string BridaNia.Model.IParameter.Name
            {
                get { return Name; }
                // Renaming through the interface goes through SetName rather than writing the
                // field directly.
                set { SetName(value); }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata
            {
                // Each read returns a new adapter over the Metadata sequence, with an identity
                // conversion from AbstractMetadata to IMetadata.
                get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates metadata through ModelFactory with this parameter as owner and null as
                // the second argument.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            public sealed override AbstractGenericInputParameterKind AbstractGenericInputParameterKind
            {
                // Every instance returns the same shared kind singleton.
                get { return AbstractGenericInputParameterKind<Kind>.Instance; }
            }

            #endregion
        }

        #endregion

        public sealed partial class WebReferenceGenericInputParameter
        {
            /// <summary>
            /// One static getter and setter pair per backing field, shared by all instances. The
            /// Set methods hand these pairs to Operations.CreateChangeField so it can read and
            /// write that field on this object.
            /// </summary>
            private static readonly System.Func<WebReferenceGenericInputParameter, DefaultValueBehavior> _defaultValueBehaviorGetter = obj => obj._defaultValueBehavior;
            private static readonly System.Func<WebReferenceGenericInputParameter, string> _maxOccursGetter = obj => obj._maxOccurs;
            private static readonly System.Func<WebReferenceGenericInputParameter, string> _minOccursGetter = obj => obj._minOccurs;
            private static readonly System.Func<WebReferenceGenericInputParameter, bool> _nillableGetter = obj => obj._nillable;
            private static readonly System.Func<WebReferenceGenericInputParameter, string> _originalDescriptionGetter = obj => obj._originalDescription;
            private static readonly System.Func<WebReferenceGenericInputParameter, string> _originalNameGetter = obj => obj._originalName;
            private static readonly System.Func<WebReferenceGenericInputParameter, string> _originalNameSpaceGetter = obj => obj._originalNameSpace;
            private static readonly System.Action<WebReferenceGenericInputParameter, DefaultValueBehavior> _defaultValueBehaviorSetter = (obj, val) => obj._defaultValueBehavior = val;
            private static readonly System.Action<WebReferenceGenericInputParameter, string> _maxOccursSetter = (obj, val) => obj._maxOccurs = val;
            private static readonly System.Action<WebReferenceGenericInputParameter, string> _minOccursSetter = (obj, val) => obj._minOccurs = val;
            private static readonly System.Action<WebReferenceGenericInputParameter, bool> _nillableSetter = (obj, val) => obj._nillable = val;
            private static readonly System.Action<WebReferenceGenericInputParameter, string> _originalDescriptionSetter = (obj, val) => obj._originalDescription = val;
            private static readonly System.Action<WebReferenceGenericInputParameter, string> _originalNameSetter = (obj, val) => obj._originalName = val;
            private static readonly System.Action<WebReferenceGenericInputParameter, string> _originalNameSpaceSetter = (obj, val) => obj._originalNameSpace = val;
            /// <summary>
            /// Per-instance cache for the Properties list, filled on first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Newlines are normalized here, not removed as for the name fields. Since the
            /// comparison uses the normalized value, input that normalizes to the current value
            /// makes no change and raises no event.
            /// </summary>
            private void SetOriginalDescription(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
                if (_originalDescription != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _originalDescriptionGetter, _originalDescriptionSetter, OriginalDescriptionPropertyDescriptor.PropertyCSharpType);
                        _originalDescription = value;
                        OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Compares expression references, not expression contents. The field still changes
            /// when SkipPropertyUpdate returns true; only the update event is suppressed.
            /// </summary>
            private void SetTestValue(AbstractExpression value, SetReason reason)
            {
                if (_testValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _testValueGetter, _testValueSetter, TestValuePropertyDescriptor.PropertyCSharpType);
                        _testValue = value;
                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(TestValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Newlines are removed, so the stored name is always single-line.
            /// </summary>
            private void SetOriginalName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_originalName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // CreateChangeField runs before the assignment, so the getter it is given
                        // still reads the old value.
                        Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                        _originalName = value;
                        OnPropertyUpdate(OriginalNamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Enum values compare by value; setting the current value again does nothing.
            /// </summary>
            private void SetDefaultValueBehavior(DefaultValueBehavior value, SetReason reason)
            {
                if (_defaultValueBehavior != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _defaultValueBehaviorGetter, _defaultValueBehaviorSetter, DefaultValueBehaviorPropertyDescriptor.PropertyCSharpType);
                        _defaultValueBehavior = value;
                        OnPropertyUpdate(DefaultValueBehaviorPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same pattern as SetTestValue: reference comparison, and the event is skipped when
            /// SkipPropertyUpdate says so.
            /// </summary>
            private void SetOriginalDefaultValue(AbstractExpression value, SetReason reason)
            {
                if (_originalDefaultValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _originalDefaultValueGetter, _originalDefaultValueSetter, OriginalDefaultValuePropertyDescriptor.PropertyCSharpType);
                        _originalDefaultValue = value;
                        if (!SkipPropertyUpdate(value))
                            OnPropertyUpdate(OriginalDefaultValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Occurrence bounds are kept as text and are not parsed or range-checked here; only
            /// empty-string fixing and newline removal apply.
            /// </summary>
            private void SetMinOccurs(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_minOccurs != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _minOccursGetter, _minOccursSetter, MinOccursPropertyDescriptor.PropertyCSharpType);
                        _minOccurs = value;
                        OnPropertyUpdate(MinOccursPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Handled exactly like MinOccurs; nothing here compares the two bounds with each
            /// other.
            /// </summary>
            private void SetMaxOccurs(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_maxOccurs != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _maxOccursGetter, _maxOccursSetter, MaxOccursPropertyDescriptor.PropertyCSharpType);
                        _maxOccurs = value;
                        OnPropertyUpdate(MaxOccursPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// A plain boolean change: no normalization, and an event only on a real change.
            /// </summary>
            private void SetNillable(bool value, SetReason reason)
            {
                if (_nillable != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _nillableGetter, _nillableSetter, NillablePropertyDescriptor.PropertyCSharpType);
                        _nillable = value;
                        OnPropertyUpdate(NillablePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same single-line normalization as OriginalName.
            /// </summary>
            private void SetOriginalNameSpace(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_originalNameSpace != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _originalNameSpaceGetter, _originalNameSpaceSetter, OriginalNameSpacePropertyDescriptor.PropertyCSharpType);
                        _originalNameSpace = value;
                        OnPropertyUpdate(OriginalNameSpacePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// OriginalDescription, OriginalName and OriginalNameSpace have private setters, so
            /// outside code can only read them; the other properties here are publicly settable.
            /// </summary>
            public string OriginalDescription
            {
                get { return _originalDescription; }
                private set { SetOriginalDescription(value, SetReason.PropertyChanged); }
            }

            public string OriginalName
            {
                get { return _originalName; }
                private set { SetOriginalName(value, SetReason.PropertyChanged); }
            }

            public DefaultValueBehavior DefaultValueBehavior
            {
                get { return _defaultValueBehavior; }
                set { SetDefaultValueBehavior(value, SetReason.PropertyChanged); }
            }

            public string MinOccurs
            {
                get { return _minOccurs; }
                set { SetMinOccurs(value, SetReason.PropertyChanged); }
            }

            public string MaxOccurs
            {
                get { return _maxOccurs; }
                set { SetMaxOccurs(value, SetReason.PropertyChanged); }
            }

            public bool Nillable
            {
                get { return _nillable; }
                set { SetNillable(value, SetReason.PropertyChanged); }
            }

            public string OriginalNameSpace
            {
                get { return _originalNameSpace; }
                private set { SetOriginalNameSpace(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Hides the base Parent with a typed view; GetParent must return a WebReferenceMethod
            /// or the cast throws.
            /// </summary>
            public new WebReferenceMethod Parent
            {
                get { return (WebReferenceMethod)GetParent(); }
            }

            /// <summary>
            /// Runs the action with the typed parent and this parameter.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }

            #region Accept methods

            /// <summary>
            /// Double dispatch: the overload of Visit chosen is the one for this concrete class.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region ISSPropertyContainer implementation

            /// <summary>
            /// The base descriptors come first, followed by these nine. ToArray stores a
            /// materialized array, so later reads do not re-run the Concat.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                        properties = (base.Properties)
                            .Concat(
                            new PropertyDescriptor[]
                            {
                                OriginalDescriptionPropertyDescriptor,
                                TestValuePropertyDescriptor,
                                OriginalNamePropertyDescriptor,
                                DefaultValueBehaviorPropertyDescriptor,
                                OriginalDefaultValuePropertyDescriptor,
                                MinOccursPropertyDescriptor,
                                MaxOccursPropertyDescriptor,
                                NillablePropertyDescriptor,
                                OriginalNameSpacePropertyDescriptor
                            })
                            .ToArray();
                    return properties;
                }
            }

            /// <summary>
            /// Checks this class's nine names before the base. If a name also exists on the base,
            /// this class's descriptor wins.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == OriginalDescriptionPropertyDescriptor.Name)
                    return OriginalDescriptionPropertyDescriptor;
                if (name == TestValuePropertyDescriptor.Name)
                    return TestValuePropertyDescriptor;
                if (name == OriginalNamePropertyDescriptor.Name)
                    return OriginalNamePropertyDescriptor;
                if (name == DefaultValueBehaviorPropertyDescriptor.Name)
                    return DefaultValueBehaviorPropertyDescriptor;
                if (name == OriginalDefaultValuePropertyDescriptor.Name)
                    return OriginalDefaultValuePropertyDescriptor;
                if (name == MinOccursPropertyDescriptor.Name)
                    return MinOccursPropertyDescriptor;
                if (name == MaxOccursPropertyDescriptor.Name)
                    return MaxOccursPropertyDescriptor;
                if (name == NillablePropertyDescriptor.Name)
                    return NillablePropertyDescriptor;
                if (name == OriginalNameSpacePropertyDescriptor.Name)
                    return OriginalNameSpacePropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Only the two expression-valued properties get extra validation, run after the base
            /// checks.
            /// </summary>
            protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                TestValuePropertyDescriptor.Validate(this, addMessage);
                OriginalDefaultValuePropertyDescriptor.Validate(this, addMessage);
            }
            #endregion

            /// <summary>
            /// Returns the type unchanged, so every type passes this filter.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                return type;
            }

            /// <summary>
            /// Explicit interface implementation that exposes the same TestValue descriptor used
            /// elsewhere in this class.
            /// </summary>
            PropertyDescriptor IObjectWithTestValue.TestValuePropertyDescriptor
            {
                get { return TestValuePropertyDescriptor; }
            }
        }

        public sealed partial class WebReferenceGenericInputParameter
        {
            #region Properties allowed

            /// <summary>
            /// Because this is an iterator, nothing runs until it is enumerated.
            /// IIntermediateObject yields two collections and IObjectWithMetadata only
            /// TestAttributeValues. Any other type yields nothing and only reaches
            /// CheckIfTypeIsInTypesForESpaceElementSelector.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Gives the same answers as GetCollectionsThatMayHaveChildrenOfType; direct and
            /// indirect children coincide for this class.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion
        }

        public sealed partial class WebReferenceGenericInputParameter
        {
            /// <summary>
            /// Getter and setter pair for the metadata sequence, passed to CreateChangeField by the
            /// Metadata setter.
            /// </summary>
            private static readonly System.Func<WebReferenceGenericInputParameter, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly System.Action<WebReferenceGenericInputParameter, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
            /// <summary>
            /// Unlike the scalar Set methods, this setter takes no write lock, passes no property
            /// type and raises no event.
            /// </summary>
            public ISSCollection<TestAttributeValue> TestAttributeValues
            {
                get { return _testAttributeValues; }
                private set
                {
                    if (_testAttributeValues != value)
                    {
                        Operations.CreateChangeField(this, _testAttributeValuesGetter, _testAttributeValuesSetter);
                        _testAttributeValues = value;
                    }
                }
            }

            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                private set
                {
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            /// <summary>
            /// The metadata order is merged only when Match does not skip it and Metadata exists. A
            /// ChildMoved update is raised only when MergeOrderWith reports a change.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                WebReferenceGenericInputParameter f = (WebReferenceGenericInputParameter) Match.ForeignObject;
                if (!Match.SkipProperty(MetadataCollectionMetadata.Index) && Metadata != null && Metadata.MergeOrderWith(f.Metadata))
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }

            /// <summary>
            /// Six collections are listed. TestValue, OriginalDefaultValue and DefaultValue are
            /// single expressions exposed as collections.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return TestAttributeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return TestValueCollectionMetadata;
                    yield return OriginalDefaultValueCollectionMetadata;
                    yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }

            /// <summary>
            /// The test attribute values collection accepts exactly the TestAttributeValue kind,
            /// the metadata collection any metadata kind, and the two expression slots any
            /// expression kind. Each also requires IsAllowedIn(this); other indices go to the base.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == TestAttributeValuesCollectionMetadata.CollectionIndex)
                    return childKind == AbstractExternalAttributeValueKind<TestAttributeValue.Kind>.Instance && childKind.IsAllowedIn(this);
                else if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                else if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex)
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                else if (collectionIndex == OriginalDefaultValuePropertyDescriptor.CollectionIndex)
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// The two expression properties are wrapped on each call with ToSSSequence.
            /// skipUnloadedObjects only affects the base lookup.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == TestAttributeValuesCollectionMetadata.CollectionIndex)
                    return _testAttributeValues;
                else if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
                    return _metadata;
                else if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex)
                    return TestValue.ToSSSequence();
                else if (collectionIndex == OriginalDefaultValuePropertyDescriptor.CollectionIndex)
                    return OriginalDefaultValue.ToSSSequence();
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        #endregion
    }
}
