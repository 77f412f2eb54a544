/*
 * Holds one optional test expression for an external attribute value, placed under one of three
 * generic input parameter kinds. The expression is stored in _testValue and always changes through
 * SetTestValue, which takes the write lock, registers the change with the undo operations and
 * raises a property update. The same value is exposed in several forms: a property descriptor, a
 * one-item child collection at CollectionIndex.TestValue, and the only entry of Expressions.
 * Binary, XML and merge paths each read or write that slot. The nested Kind describes the type to
 * the loader and merge, and the scope classes add nothing beyond their bases.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using BridaNia.MetaModel;


namespace ServiceStudio.Model {
    public sealed partial class TestAttributeValue : AbstractExternalAttributeValue, Interfaces.IObjectWithTestValue
    {
        /// <summary>
        /// Backing field for TestValue; written by SetTestValue, by the undo setter delegate and by
        /// the undo-deserializing constructor, which sets it without locking or notification.
        /// </summary>
        private AbstractExpression _testValue;
        /// <summary>
        /// Raw field accessors handed to CreateChangeField; unlike the TestValue getter they skip
        /// the user-state call.
        /// </summary>
        private static readonly Func<TestAttributeValue, AbstractExpression> _testValueGetter;
        private static readonly Action<TestAttributeValue, AbstractExpression> _testValueSetter;
        public static readonly PropertyMetadata TestValuePropertyMetadata;
        public static readonly CollectionMetadata TestValueCollectionMetadata;
        public static readonly TestValuePropertyDescriptor<TestAttributeValue> TestValuePropertyDescriptor;
        /// <summary>
        /// Per-instance cache for Properties, filled on first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, so they are built once and shared by every instance.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        public sealed override AbstractExternalAttributeValueKind AbstractExternalAttributeValueKind
        {
            get { return AbstractExternalAttributeValueKind<TestAttributeValue.Kind>.Instance; }
        }

        /// <summary>
        /// Does nothing when the same reference is passed again, so no undo entry or update event
        /// is produced. Otherwise the lock is released in finally even if recording or notification
        /// throws.
        /// </summary>
        void SetTestValue(AbstractExpression value, SetReason reason) {
            if (!ReferenceEquals(_testValue, value)) {
                EnterWriteLock();
                try {
                    // Recorded before the assignment, so the getter it receives still reads the
                    // old expression.
                    Operations.CreateChangeField<TestAttributeValue, AbstractExpression>(this, _testValueGetter, _testValueSetter, TestValuePropertyDescriptor.PropertyCSharpType);
                    _testValue = value;
                    // The update event is decided by the new value, so some assignments change the
                    // field silently.
                    if (!SkipPropertyUpdate(value)) { OnPropertyUpdate(TestValuePropertyMetadata); }
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public override bool IsUserVisible { get { return false; } }
        /// <summary>
        /// The cast via object relies on the parent implementing IParent&lt;TestAttributeValue&gt;;
        /// the public constructors only accept parent types that do.
        /// </summary>
        public new Interfaces.IParent<TestAttributeValue> Parent { get { return (Interfaces.IParent<TestAttributeValue>)(object)GetParent(); } }
        public sealed override void Execute(ParentDependentAction action) { action.Execute(Parent, this); }
        [DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
        [DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
        [DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                // Built once from base.Properties plus the test value descriptor; ToArray fixes
                // the snapshot, so later changes in the base list are not reflected.
                return properties ?? (properties = base.Properties.Concat(new[] { TestValuePropertyDescriptor }).ToArray());
            }
        }

        public override PropertyDescriptor GetPropertyByName(String name) {
            // The own descriptor is matched by name first; any other name falls through to the
            // base lookup.
            if (name == TestValuePropertyDescriptor.Name) { return TestValuePropertyDescriptor; }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            TestValuePropertyDescriptor.Validate(this, addMessage);
        }

        PropertyDescriptor Interfaces.IObjectWithTestValue.TestValuePropertyDescriptor { get { return TestValuePropertyDescriptor; } }
        [DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Only IIntermediateObject maps to the metadata collection; for any other type the
            // check is called and the sequence ends empty.
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                // Order matters to callers walking children: the metadata collection comes before
                // the test value collection.
                yield return MetadataCollectionMetadata;
                yield return TestValueCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            // The test value slot takes only expression kinds that also accept this object as
            // their parent.
            if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex) { return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this); }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            // Wraps the single expression as a sequence so generic child-collection code can treat
            // the slot like a list.
            if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex) { return Collections.ToSSSequence(TestValue); }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex) {
            if (collectionIndex == TestValuePropertyDescriptor.CollectionIndex) { return TestValue == null; }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        public AbstractExpression TestValue {
            get {
                // Called for its effect before the field is read; its result is discarded.
                Runtime.Instance.GetUserState(this, TestValuePropertyMetadata.Name);
                return _testValue;
            }
        }

        /// <summary>
        /// Parses the text into an expression through AbstractExpression.SetExpression; XML loading
        /// uses this when the value is stored as an attribute.
        /// </summary>
        public void SetTestValue(String value) {
            AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, value);
        }

        public sealed override IEnumerable<CollectionMetadata> Expressions { get { yield return TestValueCollectionMetadata; } }
        public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex) {
            if (expressionIndex == TestValuePropertyDescriptor.CollectionIndex) { return TestValue; }
            return base.GetExpression(expressionIndex);
        }

        protected sealed override void AddExpression(AbstractExpression child) {
            // Children are routed by the descriptor they are attached to, compared by reference.
            // The slot must be empty before it is filled, and OnAfterChildAdded runs only after
            // the field is set.
            if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, TestValuePropertyDescriptor)) {
                TestValue.MustNotBeSet();
                SetTestValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }
            base.AddExpression(child);
        }

        protected sealed override void RemoveExpression(AbstractExpression child) {
            if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, TestValuePropertyDescriptor)) {
                // Removal requires a current value and clears the slot; unlike adding, no
                // after-child hook runs.
                TestValue.MustBeSet();
                SetTestValue(null, SetReason.PropertyChanged);
                return;
            }
            base.RemoveExpression(child);
        }

        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
            if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, TestValuePropertyDescriptor)) {
                return TestValueCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }

        /// <summary>
        /// Sets the type a test value must have: for an identifier attribute of an entity it is the
        /// entity's IdentifierType, otherwise the attribute's own AttributeType. It replaces the
        /// result only when exprProperty is the descriptor object itself.
        /// </summary>
        void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result) {
            if (ReferenceEquals(exprProperty, TestValuePropertyDescriptor)) {
                var attribute = Attribute as AbstractEntityAttribute;
                result = new RequiredTypes(new AbstractType[] { (attribute != null && attribute.IsIdentifierAttribute) ? attribute.GetParent().IdentifierType : Attribute.AttributeType });
            }
        }

        /// <summary>
        /// Starts from Any for the test value and from the base result for other properties, then
        /// lets the override narrow it.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
            RequiredTypes result;
            if (ReferenceEquals(exprProperty.AsPropertyDescriptor, TestValuePropertyDescriptor)) { result = RequiredTypes.Any; } else { result = base.GetRequiredExpressionTypes(exprProperty); }
            GetRequiredExpressionTypesOverride(exprProperty, ref result);
            return result;
        }

        static TestAttributeValue() {
            // The metadata must exist before the descriptor below, which receives it both directly
            // and through its delegate.
            TestValuePropertyMetadata = new PropertyMetadata("TestValue", "", false, "", true, false, false, false, true, false, true, false, true, false, true, false, false, false, null);
            _testValueGetter = delegate(TestAttributeValue obj) { return obj._testValue; };
            _testValueSetter = delegate(TestAttributeValue obj, AbstractExpression val) { obj._testValue = val; };
            TestValueCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.TestValue, "", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, true, true, false, true, false, true, false, false, false);
            // Unlike _testValueGetter, this getter goes through TestValue and so includes the
            // user-state call.
            Func<TestAttributeValue, AbstractExpression> getter = delegate(TestAttributeValue obj) { return obj.TestValue; };
            TestValuePropertyDescriptor = new TestValuePropertyDescriptor<TestAttributeValue>(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.AbstractExpression, "TestValue", "Test Value", null, null, false, true, false, true, false, true, false, (Func<Interfaces.IObject, object>)delegate(Interfaces.IObject obj) { return null; }, null), delegate(TestAttributeValue o) { return TestValuePropertyMetadata; }, getter, null, null, BridaNia.Model.Implementation.CollectionIndex.TestValue, TestValuePropertyMetadata);
        }

   protected override void InitializeUserState() {
      base.InitializeUserState();
      // A parsed test value is rebound with null after the base user state is set up.
      if (TestValue is ParsedExpression expression) { expression.Rebind(null); }
   }

        /// <summary>
        /// These three overloads match the three parent kinds accepted by Kind.IsAllowedInKind.
        /// </summary>
        public TestAttributeValue(Variables.GenericInputParameter parent, AbstractAttribute attribute, int index): this((Interfaces.IParent<TestAttributeValue>)parent, attribute, index) {}
        public TestAttributeValue(Variables.ReferenceGenericInputParameter parent, AbstractAttribute attribute, int index): this((Interfaces.IParent<TestAttributeValue>)parent, attribute, index) {}
        public TestAttributeValue(Variables.WebReferenceGenericInputParameter parent, AbstractAttribute attribute, int index): this((Interfaces.IParent<TestAttributeValue>)parent, attribute, index) {}

   [ModelAPIConstructor()]
        public TestAttributeValue(Interfaces.IParent<TestAttributeValue> parent, AbstractAttribute attribute, int index): base(parent.AsAbstractObject, attribute, index) {
      EnterWriteLock();
      try {
         OnAfterInit();
      } finally {
         ExitWriteLock();
      }
        }

        /// <summary>
        /// Used by Kind when the loader or merge creates an instance from a key.
        /// </summary>
        TestAttributeValue(ObjectKey key): base(key) {}


        public TestAttributeValue(Undo.IUndoDeserializer reader): base(reader) {
      // Reads the test value after the base fields, the same order Serialize writes them.
      reader.Read(out _testValue);
        }

        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            // The expression is written only when the serializer asks for this property.
            if (writer.ShouldSerialize(TestValuePropertyMetadata)) { writer.Write(_testValue); }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            // Exactly one of two forms is used: a child element, loaded in InnerLoadChildren, or
            // an attribute string parsed here. Parsing is deferred with ExecuteDuringLoadOrImport
            // instead of running immediately.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata)) {
                ExecuteDuringLoadOrImport(delegate { SetTestValue(loader.GetString(TestValuePropertyMetadata)); });
            }
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            // Saves the attribute form only when the element form is not used, mirroring
            // LoadPropertyAttributes.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata) && saver.ShouldSave(this, TestValuePropertyMetadata)) { saver.AddAttribute(TestValuePropertyMetadata, _testValue); }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            // Loads the element form into the test value collection; the attribute form was
            // handled in LoadPropertyAttributes.
            if (loader.LoadExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata)) { loader.LoadChildren(this, TestValuePropertyDescriptor.CollectionIndex); }
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            // Element counterpart of SavePropertyAttributes; both also require ShouldSave for this
            // property.
            if (saver.SaveExpressionOrSQLExpressionAsElement(TestValuePropertyMetadata) && saver.ShouldSave(this, TestValuePropertyMetadata)) { saver.SaveChild(TestValuePropertyMetadata, TestValuePropertyDescriptor.CollectionIndex, TestValue); }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            // Merge sets fields without the usual update event, so one is raised here for a test
            // value the merge changed.
            if (wasSet(TestValuePropertyMetadata)) { OnPropertyUpdate(TestValuePropertyMetadata); }
        }


        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);

            // The matched object from the other model being merged in.
            var foreignObj = (TestAttributeValue)Match.ForeignObject;

            // A skipped test value is reported through skippedProperties and the local expression
            // is left as it is.
            if (Match.SkipProperty(TestValuePropertyMetadata, foreignObj?.TestValue))
            {
                skippedProperties.Add(TestValuePropertyMetadata);
            }
            else
            {
                // Copies the foreign expression, mapping its references to local objects with
                // MatchTree.ForeignToLocal.
                AbstractExpression.SetExpression(this, TestValuePropertyDescriptor, foreignObj.TestValue, obj => MatchTree.ForeignToLocal(obj));
                if (foreignObj.TestValue != null)
                {
                    // After SetExpression, TestValue is the local copy; it takes over the foreign
                    // match, which is then pointed back at that copy.
                    TestValue.Match = foreignObj.TestValue.Match;
                    TestValue.Match.LocalObject = TestValue;
                }
            }
        }

        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
          return new TestAttributeValueScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
          return new TestAttributeValueScopeCache(this);
        }

        /// <summary>
        /// Built lazily without the lock used below; it holds only the test value descriptor.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ?? (specificProperties = new List<IPropertyDescriptor>() { TestValuePropertyDescriptor });
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // Locking on the type keeps the shared static list from being built twice by
                // concurrent readers.
                lock (typeof(TestAttributeValue)) {
                    if (inheritedProperties == null) { inheritedProperties = new List<IPropertyDescriptor> { AttributePropertyDescriptor, IndexPropertyDescriptor }; }

                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // Inherited Attribute and Index come first, then TestValue;
                        // CustomizePropertiesOrder may then reorder this list once, before it is
                        // cached.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
          CustomizePropertiesOrder(propertyCollection);
                    }
        return propertyCollection;
      }
    }
        }

        public override PropertyDescriptor GetValuePropertyDescriptor() {
            // The test value is this object's value property.
            return TestValuePropertyDescriptor;
        }

        /// <summary>
        /// Prefixes the base name with the parent's; for a parent shown as "Input" and a base name
        /// "Street", it gives "Input.Street".
        /// </summary>
        public override string DisplayName => Parent.AsAbstractObject.DisplayName + "." + base.DisplayName;

        /// <summary>
        /// Type-level description used by loading, merging and placement checks, with one shared
        /// Instance per kind.
        /// </summary>
        public sealed class Kind : AbstractExternalAttributeValueKind<TestAttributeValue.Kind> {
            public override string TagName {
                get {
                    return "TestAttributeValue"; }
            }

            public override string DisplayName {
                get {
                    return "TestAttributeValue"; }
            }

            public override bool ExcludeFromAutoDoc {
                get {
                    return true; }
            }
                

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new TestAttributeValue(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                // Merge and the loader both create the object through the key constructor, so no
                // initialization hook runs there.
                return new TestAttributeValue(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // Besides the base check, only the three generic input parameter kinds may hold
                // this object.
                return BaseIsAllowedInKind(parentKind) && (parentKind == Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance || parentKind == Variables.AbstractGenericInputParameterKind<Variables.ReferenceGenericInputParameter.Kind>.Instance || parentKind == Variables.AbstractGenericInputParameterKind<Variables.WebReferenceGenericInputParameter.Kind>.Instance);
            }

            public override bool StoresTextResources {
                get {
                    return false;
                }
            }

            public override bool GenerateScriptingMetadata {
                get {
                    return false;
                }
            }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                get {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.Properties;
                }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
          yield return Pair.Create((PropertyDescriptor)AbstractExternalAttributeValue.AttributePropertyDescriptor, AbstractExternalAttributeValue.AttributePropertyMetadata);
          yield return Pair.Create((PropertyDescriptor)AbstractExternalAttributeValue.IndexPropertyDescriptor, AbstractExternalAttributeValue.IndexPropertyMetadata);
          // Lists the two inherited properties and the test value, each paired with its metadata.
          yield return Pair.Create((PropertyDescriptor)TestAttributeValue.TestValuePropertyDescriptor, TestAttributeValue.TestValuePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children {
                get {
          // Lists only the metadata collection, while an instance's ChildCollections also includes
          // the test value collection.
          yield return AbstractExternalAttributeValue.MetadataCollectionMetadata;
                }
            }
        }

        class TestAttributeValueScopeCache : AbstractExternalAttributeValueScopeCache {
            TestAttributeValue Owner {
                get { return (TestAttributeValue)this.owner; }
            }

            public TestAttributeValueScopeCache(TestAttributeValue owner) : base(owner) {
            }

            /// <summary>
            /// Adds only the base entries; the test value contributes no scope entries of its own.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry created by AsScopeEntry; its Owner casts OwnerObject back to this type.
        /// </summary>
        class TestAttributeValueScopeEntry : AbstractExternalAttributeValueScopeEntry {
            TestAttributeValue Owner {
                get { return (TestAttributeValue)this.OwnerObject; }
            }

            public TestAttributeValueScopeEntry(ScopeEntry parent, AbstractObject context, TestAttributeValue owner) : base(parent, context, owner) {}
        }

    }
}
