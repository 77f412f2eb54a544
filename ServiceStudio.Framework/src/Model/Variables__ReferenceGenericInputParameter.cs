/*
 * Implements a model element for an input parameter that holds a position index, an original
 * object key, an optional test-value expression and a child collection of TestAttributeValue
 * objects. The static constructor builds getter and setter delegates, metadata and property
 * descriptors. These feed undo change records, validation, binary and XML serialization, and
 * merge. Field writes run under the element's write lock, and a change record is made before the
 * field is assigned. Children reach the element through the explicit IParent<TestAttributeValue>
 * methods and the expression add and remove overrides. Each of these raises collection or child
 * notifications after the change.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using BridaNia.MetaModel;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using ServiceStudio.Expressions;
    using ServiceStudio.Merge;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Model.Interfaces;

    public static partial class Variables
    {
        public sealed partial class ReferenceGenericInputParameter : Variables.AbstractGenericInputParameter, BridaNia.Model.IInputParameterSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement, ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement, ServiceStudio.Model.Interfaces.IExtensionReferenceParameter, ServiceStudio.Model.Interfaces.IInputParameterWithTestValue, ServiceStudio.Model.Interfaces.IObjectWithTestValue, ServiceStudio.Model.Interfaces.IInputParameter, ServiceStudio.Model.Interfaces.IInputOrReferenceParameter, ServiceStudio.Model.Interfaces.IArgumentParameter, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IInputOrOutputParameter, ServiceStudio.Model.Interfaces.IParameter, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IParent<TestAttributeValue>
        {
            // Position value, default 0 per its descriptor; written by the Index setter, by merge,
            // and directly by load and undo deserialization.
            private int _index;
            // The test value expression, or null when there is none; ChildCollectionIsEmpty
            // reports the TestValue slot as empty exactly when this is null.
            private AbstractExpression _testValue;
            // Key supplied at construction; ValidateProperties reports it as mandatory, and it is
            // read in the critical attributes load pass.
            private ObjectKey _originalKey;
            // Starts as the shared empty placeholder; AddChild or InitializeCollectionDuringLoad
            // replace it with a real collection owned by this element.
            private ISSCollection<TestAttributeValue> _testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
            // Static accessor delegates let Operations.CreateChangeField read and later restore a
            // field on a given instance, so undo can reverse a change without knowing the field.
            private static readonly Func<ReferenceGenericInputParameter, int> _indexGetter;
            private static readonly Func<ReferenceGenericInputParameter, ObjectKey> _originalKeyGetter;
            private static readonly Func<ReferenceGenericInputParameter, ISSCollection<TestAttributeValue>> _testAttributeValuesGetter;
            private static readonly Func<ReferenceGenericInputParameter, AbstractExpression> _testValueGetter;
            private static readonly Action<ReferenceGenericInputParameter, int> _indexSetter;
            private static readonly Action<ReferenceGenericInputParameter, ObjectKey> _originalKeySetter;
            private static readonly Action<ReferenceGenericInputParameter, ISSCollection<TestAttributeValue>> _testAttributeValuesSetter;
            private static readonly Action<ReferenceGenericInputParameter, AbstractExpression> _testValueSetter;
            // Metadata objects identify each property and collection to serialization checks,
            // change notifications and merge skip decisions.
            public static readonly PropertyMetadata IndexPropertyMetadata;
            public static readonly PropertyMetadata TestValuePropertyMetadata;
            public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
            public static readonly CollectionMetadata TestAttributeValuesCollectionMetadata;
            public static readonly CollectionMetadata TestValueCollectionMetadata;
            // Typed descriptors pairing metadata with accessors; they are exposed through
            // Properties and GetPropertyByName and used for validation.
            public static readonly PropertyDescriptors.IntegerPropertyDescriptor<ReferenceGenericInputParameter> IndexPropertyDescriptor;
            public static readonly PropertyDescriptors.TestValuePropertyDescriptor<ReferenceGenericInputParameter> TestValuePropertyDescriptor;
            public static readonly PropertyDescriptors.PropertyDescriptor<ReferenceGenericInputParameter, ObjectKey> OriginalKeyPropertyDescriptor;
            // Per-instance cache of the full descriptor list, filled on the first read of
            // Properties.
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            // Does nothing when the key is unchanged, so equal assignments take no lock and raise
            // no notification.
            private void SetOriginalKey(ObjectKey value, SetReason reason)
            {
                if (_originalKey != value)
                {
                    // The finally block releases the write lock even if change recording or
                    // notification throws.
                    EnterWriteLock();
                    try
                    {
                        // Must run before the assignment: the change record reads the current, old
                        // value through _originalKeyGetter so undo can restore it.
                        Operations.CreateChangeField<Variables.ReferenceGenericInputParameter, ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                        _originalKey = value;
                        // Raised after the field holds the new value, so listeners reading
                        // OriginalKey see the update.
                        OnPropertyUpdate(OriginalKeyPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            // Writes go through SetIndex with the PropertyChanged reason, while merge calls
            // SetIndex with the Merge reason.
            public int Index
            {
                get
                {
                    return _index;
                }
                
                set
                {
                    SetIndex(value, SetReason.PropertyChanged);
                }
            }
            
            // The setter is used by the public constructor and by OriginalKeyPropertyDescriptor,
            // so every such write gets a change record and notification from SetOriginalKey.
            public ObjectKey OriginalKey
            {
                get
                {
                    return _originalKey;
                }
                
                set
                {
                    SetOriginalKey(value, SetReason.PropertyChanged);
                }
            }
 
            /// <summary>
            /// Type-safe accessor for the current parent.
            /// </summary>
            public new ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceGenericInputParameter> Parent
            {
                // A null parent stays null through the cast; a parent of another type throws
                // InvalidCastException.
                get
                {
                    return (ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceGenericInputParameter>)GetParent();
                }
            }

            // Hands the action both the typed parent and this element, so it can act in the
            // parent's context.
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute<Variables.ReferenceGenericInputParameter>(Parent, this);
            }

            // Double dispatch: the visitor's overload for this concrete type is chosen.
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            // Gives RecursiveVisitor the concrete type on entry; its result is returned to the
            // caller unchanged.
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            // Matching exit callback with the concrete type.
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
 
            // Base descriptors come first, followed by Index, TestValue and OriginalKey. The array
            // is built once per instance, so it reflects base.Properties as it was at the first
            // read.
            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (this.properties == null)
                    {
                        this.properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {IndexPropertyDescriptor, TestValuePropertyDescriptor, OriginalKeyPropertyDescriptor}).ToArray();
                    }
                    return this.properties;
                }
            }

            // The three own names are checked before the base lookup, so they take precedence over
            // any base descriptor with the same name.
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == IndexPropertyDescriptor.Name)
                {
                    return IndexPropertyDescriptor;
                }
                
                if (name == TestValuePropertyDescriptor.Name)
                {
                    return TestValuePropertyDescriptor;
                }
                
                if (name == OriginalKeyPropertyDescriptor.Name)
                {
                    return OriginalKeyPropertyDescriptor;
                }
                
                return base.GetPropertyByName(name);
            }

            // Base rules run first, then the test value is checked, then a missing original key is
            // reported through addMessage.
            protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                TestValuePropertyDescriptor.Validate(this, addMessage);
                OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            // Every type is accepted unchanged.
            public AbstractType FilterValidType(AbstractType type)
            {
                return type;
            }

            // The setter is private: only AddChild replaces the collection, and it raises the
            // notifications itself. The setter does not notify.
            public ISSCollection<TestAttributeValue> TestAttributeValues
            {
                get
                {
                    return _testAttributeValues;
                }
                
                private set
                {
                    // Casting both sides to object forces a reference comparison. A change record
                    // is made only when a different collection instance is stored.
                    if ((object)_testAttributeValues != (object)value)
                    {
                        Operations.CreateChangeField<Variables.ReferenceGenericInputParameter, ISSCollection<TestAttributeValue>>(this, _testAttributeValuesGetter, _testAttributeValuesSetter);
                        _testAttributeValues = value;
                    }
                }
            }
            
            // Explicit interface implementation exposing the static TestValue descriptor to code
            // that holds only IObjectWithTestValue.
            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithTestValue.TestValuePropertyDescriptor
            {
                get
                {
                    return TestValuePropertyDescriptor;
                }
            }
 
            // An iterator, so nothing runs until the caller enumerates. For IIntermediateObject
            // and IObjectWithMetadata the only candidate is TestAttributeValues. For any other
            // type, CheckIfTypeIsInTypesForESpaceElementSelector is called and the sequence ends
            // empty.
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield break;
                }
                
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield break;
                }
                
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            // Gives the same answers as the indirect query, since TestAttributeValues is the only
            // collection that holds objects of those two types.
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield break;
                }
                
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield break;
                }
                
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
 
            // Lists the own collections (test attribute values, test value) and then the inherited
            // default value expression.
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TestAttributeValuesCollectionMetadata;
                    yield return TestValueCollectionMetadata;
                    yield return Variables.AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }

            // The test attribute values collection takes only the TestAttributeValue kind, and
            // only if that kind allows this parent. The TestValue slot takes any expression kind
            // allowed here. Other indexes are decided by the base class.
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.TestAttributeValues)
                {
                    return childKind == AbstractExternalAttributeValueKind<TestAttributeValue.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                
                if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            
            // The single TestValue expression is wrapped as a sequence so callers can treat every
            // child slot as a collection.
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.TestAttributeValues)
                {
                    return _testAttributeValues;
                }
                
                if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex)
                {
                    return Collections.ToSSSequence<AbstractExpression>(TestValue);
                }
                
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            
            // Before loading, the collection must be read-only: either the empty placeholder or
            // one already filled with system members. With the feature flag on, an index that may
            // contain system objects also passes.
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.TestAttributeValues)
                {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _testAttributeValues.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_testAttributeValues.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // An empty collection is replaced with a fresh collection sized to the
                    // expected count.
                    if (_testAttributeValues.IsEmpty())
                    {
                        _testAttributeValues = Collections.CreateSSCollection<TestAttributeValue>(this, TestAttributeValuesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Any existing members must all come from the system structure. They are
                        // kept and placed ahead of the loaded ones: for 2 system members and
                        // capacity 5, the new collection is sized 7 and the 2 members are added
                        // first.
                        _testAttributeValues.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<TestAttributeValue> systemMembers = _testAttributeValues;
                        _testAttributeValues = Collections.CreateSSCollection<TestAttributeValue>(this, TestAttributeValuesCollectionMetadata, capacity + systemMembers.Count);
                        _testAttributeValues.AddAll(systemMembers);
                    }
                    // Returns early so the base class never reinitializes this index.
                    return;
                }
                
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
            
            // The TestValue slot counts as empty when no expression is set; other indexes are
            // decided by the base class.
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.TestAttributeValues)
                {
                    return TestAttributeValues.IsEmpty();
                }
                
                if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex)
                {
                    return TestValue == null;
                }
                
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
 
            // The collection update runs inside the owner's scope-cache wrapper, and isLazyLoading
            // is passed through. Collections.Initialize receives the current collection, and its
            // result is stored through the private setter, which records undo only if a new
            // instance is returned. AndCheckResult checks the result of Add.
            void ServiceStudio.Model.Interfaces.IParent<TestAttributeValue>.AddChild(TestAttributeValue child, bool isLazyLoading)
            {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    TestAttributeValues = Collections.Initialize<TestAttributeValue>(TestAttributeValues, this, TestAttributeValuesCollectionMetadata, null);
                    TestAttributeValues.Add(child).AndCheckResult();
                });
                 
                // Notifications fire after the wrapper has finished, so listeners see the child
                // already in the collection.
                OnAfterChildAdded(child);
                OnCollectionUpdate(TestAttributeValuesCollectionMetadata, UpdateReason.ChildCreated, null);
            }

            // Removal runs inside the same scope-cache wrapper with lazy loading off, and
            // AndCheckResult checks the result of Remove. Afterwards the collection update is
            // raised, then OnAfterChildRemoved with the index value -1.
            void ServiceStudio.Model.Interfaces.IParent<TestAttributeValue>.RemoveChild(TestAttributeValue child)
            {
                int childIndex = -1;
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    TestAttributeValues.Remove(child).AndCheckResult();
                });
                 
                OnCollectionUpdate(TestAttributeValuesCollectionMetadata, UpdateReason.ChildDeleted, null);
                OnAfterChildRemoved(child, childIndex);
             }

            // Passes the child's original change metadata, its owner and the change-tracking flag
            // upward, so parents learn which property of which object changed. OnAfterChildUpdated
            // follows.
            void ServiceStudio.Model.Interfaces.IParent<TestAttributeValue>.OnChildUpdate(ServiceStudio.Model.TestAttributeValue child, Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(TestAttributeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            
            // Every TestAttributeValue child belongs to the single test attribute values
            // collection, whatever the argument.
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<TestAttributeValue>.GetChildCollectionMetadata(TestAttributeValue child)
            {
                return Variables.ReferenceGenericInputParameter.TestAttributeValuesCollectionMetadata;
            }
            
            ISSCollection<TestAttributeValue> ServiceStudio.Model.Interfaces.IParent<TestAttributeValue>.GetChildCollection(TestAttributeValue child)
            {
                return TestAttributeValues;
            }

            // Maps the TestAttributeValue kind to its collection; other kinds are resolved by the
            // base class.
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractExternalAttributeValueKind<TestAttributeValue.Kind>.Instance)
                {
                    return TestAttributeValuesCollectionMetadata;
                }
                
                return base.GetChildCollectionMetadataForKind(kind);
            }

            // Read-only: changes go through SetTestValue, AddExpression or RemoveExpression, which
            // keep undo and notifications consistent.
            public AbstractExpression TestValue
            {
                get
                {
                    Runtime.Instance.GetUserState(this, TestValuePropertyMetadata.Name);
                    return _testValue;
                }
            }
            
            // Turns text into an expression for the TestValue property via
            // AbstractExpression.SetExpression; load uses it when the value is stored as an
            // attribute.
            public void SetTestValue(string value)
            {
                AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, value);
            }
            
            // Lists the expression slots: the test value and the inherited default value.
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return TestValueCollectionMetadata;
                    yield return Variables.AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }
            
            // Returns the test value for its own index and lets the base class resolve the default
            // value and any other index.
            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == TestValuePropertyDescriptor.CollectionIndex)
                {
                    return TestValue;
                }
                
                return base.GetExpression(expressionIndex);
            }
            
            // An expression tied to the TestValue descriptor fills the slot only if the slot is
            // empty, which MustNotBeSet checks. OnAfterChildAdded then notifies. Any other
            // expression, such as the default value, goes to the base class.
            protected sealed override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == TestValuePropertyDescriptor)
                {
                    TestValue.MustNotBeSet();
                    SetTestValue(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }
            
            // Clears the slot by setting null with the PropertyChanged reason; the slot must hold
            // a value first, which MustBeSet checks.
            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == TestValuePropertyDescriptor)
                {
                    TestValue.MustBeSet();
                    SetTestValue(null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }
            
            // Routes the test value to its own collection metadata and every other expression to
            // the base class.
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == TestValuePropertyDescriptor)
                {
                    return TestValueCollectionMetadata;
                }
                
                return base.GetExpressionCollectionId(child);
            }
            
            // The test value must match the parameter's own Type; other expression properties get
            // their required types from the base class.
            public sealed override RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes result;
                if (exprProperty.AsPropertyDescriptor == TestValuePropertyDescriptor)
                {
                    result = new RequiredTypes(Type);
                }
                else
                {
                    result = base.GetRequiredExpressionTypes(exprProperty);
                }
                return result;
            }

            // Order matters here. The field delegates and metadata are created before the
            // descriptors, because the TestValue descriptor takes TestValuePropertyMetadata as a
            // direct argument, which must already be set.
            static ReferenceGenericInputParameter()
            {
                _indexGetter = (Variables.ReferenceGenericInputParameter obj) => obj._index;
                _indexSetter = (Variables.ReferenceGenericInputParameter obj, int val) => obj._index = val;
                _originalKeyGetter = (Variables.ReferenceGenericInputParameter obj) => obj._originalKey;
                _originalKeySetter = (Variables.ReferenceGenericInputParameter obj, ObjectKey val) => obj._originalKey = val;
                IndexPropertyMetadata = new PropertyMetadata("Index", "", false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, true);
                TestValuePropertyMetadata = new PropertyMetadata("TestValue", "", false, "", true, false, false, false, true, false, true, false, true, false, true, false, false, true);
                OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, "", true, false, false, false, false, false, false, true, false, false, false, false, false, true);
                _testAttributeValuesGetter = (Variables.ReferenceGenericInputParameter obj) => obj._testAttributeValues;
                _testAttributeValuesSetter = (Variables.ReferenceGenericInputParameter obj, ISSCollection<TestAttributeValue> val) => obj._testAttributeValues = val;
                TestAttributeValuesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.TestAttributeValues, "", false, false, false, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.TestAttributeValue.Kind), false, true, false, false, true, false, true, false, false, false);
                _testValueGetter = (Variables.ReferenceGenericInputParameter obj) => obj._testValue;
                _testValueSetter = (Variables.ReferenceGenericInputParameter obj, AbstractExpression val) => obj._testValue = val;
                TestValueCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.TestValue, "", false, false, false, true, false, false, false, null, null, false, typeof(ServiceStudio.Expressions.AbstractExpressionKind), false, true, true, false, true, false, true, false, true, false);
                // An integer property named Index whose default is 0. The setter lambda assigns
                // through the Index property, so writes made through the descriptor still go
                // through SetIndex.
                IndexPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.IntegerPropertyDescriptor
                    <Variables.ReferenceGenericInputParameter>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Integer, 
                        "Index", 
                        "Index", 
                        null, 
                        null,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        (ServiceStudio.Model.Interfaces.IObject obj) => (object) 0),
                    (Variables.ReferenceGenericInputParameter o) => IndexPropertyMetadata, 
                    (Variables.ReferenceGenericInputParameter obj) => obj.Index, 
                    (Variables.ReferenceGenericInputParameter obj, int val) => obj.Index = val);
                // An expression property with display name "Test Value" and default null. It has
                // no plain setter; it is bound to the TestValue collection index so edits go
                // through the expression add and remove path.
                TestValuePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.TestValuePropertyDescriptor
                    <Variables.ReferenceGenericInputParameter>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Expression, 
                        "TestValue", 
                        "Test Value", 
                        null, 
                        null,
                        false,
                        true,
                        false,
                        true,
                        false,
                        true,
                        false,
                        (ServiceStudio.Model.Interfaces.IObject obj) => (object) null),
                    (Variables.ReferenceGenericInputParameter o) => TestValuePropertyMetadata, 
                    (Variables.ReferenceGenericInputParameter obj) => obj.TestValue, 
                    null, 
                    null, 
                    BridaNia.Model.Implementation.CollectionIndex.TestValue, TestValuePropertyMetadata);
                // A key property with default null; the setter lambda writes through OriginalKey,
                // so change recording and notification still apply.
                OriginalKeyPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor
                    <Variables.ReferenceGenericInputParameter, ObjectKey>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Key, 
                        "OriginalKey", 
                        "OriginalKey", 
                        null, 
                        null,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        (ServiceStudio.Model.Interfaces.IObject obj) => (object) null),
                    (Variables.ReferenceGenericInputParameter o) => OriginalKeyPropertyMetadata, 
                    (Variables.ReferenceGenericInputParameter obj) => obj.OriginalKey, 
                    (Variables.ReferenceGenericInputParameter obj, ObjectKey val) => obj.OriginalKey = val);
            }
 
            // After the base initializes user state, the test value is rebound only if it is a
            // ParsedExpression. A null test value or another expression type is skipped by the
            // null-conditional call.
            protected override void InitializeUserState()
            {
                base.InitializeUserState();
                (TestValue as ParsedExpression)?.Rebind();
            }
 
            // Typed constructor for a custom event parent; the cast throws if that parent does not
            // implement IParent for this element.
            public ReferenceGenericInputParameter(ReferenceWebBlockCustomEvent parent, string name, ObjectKey originalKey) : this((IParent<Variables.ReferenceGenericInputParameter>) parent, name, originalKey)
            {
            }
            
            // Typed constructor for a reference action parent; the same cast rule applies.
            public ReferenceGenericInputParameter(AbstractReferenceAction parent, string name, ObjectKey originalKey) : this((IParent<Variables.ReferenceGenericInputParameter>) parent, name, originalKey)
            {
            }

            // Passes the parent's AsAbstractObject and the name to the base class. Inside the
            // write lock, the key is set through the property, so SetOriginalKey records and
            // notifies, and then OnAfterInit runs. The finally block releases the lock even if
            // either step throws.
            public ReferenceGenericInputParameter(ServiceStudio.Model.Interfaces.IParent<ReferenceGenericInputParameter> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject, name)
            {
                _testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
                EnterWriteLock();
                try
                {
                    OriginalKey = originalKey;
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // Key-only constructor that sets just the empty placeholder, leaving every other field
            // at its default.
            private ReferenceGenericInputParameter(ObjectKey key) : base(key)
            {
                _testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
            }
            
            // Reads index, test value, key and collection in the same order Serialize writes them.
            // A null collection is replaced with the empty placeholder, so later code never sees
            // null.
            public ReferenceGenericInputParameter(IUndoDeserializer reader) : base(reader)
            {
                _testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
                reader.Read(out _index);
                reader.Read(out _testValue);
                reader.Read(out _originalKey);
                reader.Read(out _testAttributeValues);
                if (_testAttributeValues == null)
                {
                    _testAttributeValues = Collections.EmptyCollection<TestAttributeValue>();
                }
            }

            // After the base data, each field is written only when the writer's ShouldSerialize
            // check passes for its metadata, in the order the undo constructor reads them.
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(IndexPropertyMetadata))
                {
                    writer.Write(_index);
                }
                if (writer.ShouldSerialize(TestValuePropertyMetadata))
                {
                    writer.Write(_testValue);
                }
                if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                {
                    writer.Write(_originalKey);
                }
                if (writer.ShouldSerialize(TestAttributeValuesCollectionMetadata))
                {
                    writer.Write(TestAttributeValues);
                }
            }
            
            // The index comes straight from its attribute. If the test value is stored as a child
            // element, InnerLoadChildren loads it. Otherwise its text attribute is parsed through
            // SetTestValue, deferred with ExecuteDuringLoadOrImport.
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _index = loader.GetInteger(IndexPropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() =>
                    {
                        SetTestValue(loader.GetString(TestValuePropertyMetadata));
                    });
                }
            }

            // The original key is read in the critical attributes pass, which reads only simple
            // attributes.
            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);
                _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
            }

            // Writes index and key when ShouldSave passes. The test value is written as an
            // attribute only when expressions are not saved as elements; SaveChildren handles the
            // element case, so each test value is written only once.
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, IndexPropertyMetadata))
                {
                    saver.AddAttribute(IndexPropertyMetadata, _index);
                }
                if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                {
                    saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
                }
                if (!saver.SaveExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata) && saver.ShouldSave(this, TestValuePropertyMetadata))
                {
                    saver.AddAttribute(TestValuePropertyMetadata, _testValue);
                }
            }
            
            // Mirrors SaveChildren: the test value is loaded as a child element only when
            // expressions are stored that way, and test attribute values only when ShouldLoad
            // passes.
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata))
                {
                    loader.LoadChildren(this, TestValuePropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(TestAttributeValuesCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.TestAttributeValues);
                }
            }

            // Test attribute values are written sorted by Key, so the output order does not depend
            // on insertion order; the count is passed alongside.
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata) && saver.ShouldSave(this, TestValuePropertyMetadata))
                {
                    saver.SaveChild(TestValuePropertyMetadata, TestValuePropertyDescriptor.CollectionIndex, TestValue);
                }
                if (saver.ShouldSave(this, TestAttributeValuesCollectionMetadata))
                {
                    saver.SaveChildren<TestAttributeValue>(this, TestAttributeValuesCollectionMetadata, TestAttributeValues.OrderBy(o => o.Key), TestAttributeValues.Count);
                }
            }
            
            // After a merge, a property update is raised for each own property that wasSet
            // reports, so listeners refresh only what changed.
            protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                
                if (wasSet(IndexPropertyMetadata))
                {
                    OnPropertyUpdate(IndexPropertyMetadata);
                }
                if (wasSet(TestValuePropertyMetadata))
                {
                    OnPropertyUpdate(TestValuePropertyMetadata);
                }
                if (wasSet(OriginalKeyPropertyMetadata))
                {
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
            }

            // The matched foreign object is cast to this type. Index and OriginalKey are each
            // either added to skippedProperties or copied with the Merge reason. Copying goes
            // through SetIndex and SetOriginalKey, so merged values get change records.
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreign = (ReferenceGenericInputParameter)Match.ForeignObject;

                if (Match.SkipProperty(IndexPropertyMetadata))
                {
                    skippedProperties.Add(IndexPropertyMetadata);
                }
                else
                {
                    SetIndex(foreign.Index, SetReason.Merge);
                }
                
                if (Match.SkipProperty(OriginalKeyPropertyMetadata))
                {
                    skippedProperties.Add(OriginalKeyPropertyMetadata);
                }
                else
                {
                    SetOriginalKey(foreign.OriginalKey, SetReason.Merge);
                }
            }
        }
    }
}
