/*
 * Defines a named top-level widget that holds one optional expression (Value) and an optional
 * Example text, and renders as an HTML span. Each property has static metadata plus a descriptor.
 * Its private SetX method normalizes the input and takes the write lock. It then records the
 * change through Operations.CreateChangeField before writing the field, and raises
 * OnPropertyUpdate. Value is handled as a single-slot child collection, so AddExpression,
 * RemoveExpression and the collection-index overrides answer for it alongside the base
 * collections. Name and Example are persisted as attributes, while Value goes out as an attribute
 * or as a child element, depending on what the loader or saver reports.
 */
#nullable enable

using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using OSE = BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class SMSWidgets
    {
        public sealed partial class InlineExpression : AbstractTopLevelWidget, IInlineExpressionWidget, INonReferenceInlineExpressionWidget, IHtmlElementWidget, IObjectWithWritableName
        {
            /// <summary>
            /// Written by SetName and also written directly by the deserializing constructor,
            /// attribute loading and nameSetter, which skip normalization, clash handling and
            /// events.
            /// </summary>
            private string _name;
            /// <summary>
            /// Static caches shared by every instance, filled lazily by SpecificPropertyCollection
            /// and PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;

#             region Properties
        
            /// <summary>
            /// Its setter calls the public SetName, so edits through the descriptor use
            /// SetReason.PropertyChanged and get name-clash resolution.
            /// </summary>
            public static readonly NamePropertyDescriptor<InlineExpression> NamePropertyDescriptor = new NamePropertyDescriptor<InlineExpression>(
                new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                pd => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val)
            );

            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        
            /// <summary>
            /// With reason PropertyChanged the normalized name is passed through NameClash, so a
            /// user edit or construction can end up with a different name than requested. With
            /// SetReason.Merge the incoming name is kept as is. The equality check runs after
            /// normalization, so a value that normalizes to the current name changes nothing and
            /// raises no events.
            /// </summary>
            void SetName(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (reason == SetReason.PropertyChanged)
                    value = NameClash(this, value);
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Listeners get the old Name and the new value before the field changes,
                        // unless the owning eSpace has set SkipOnBeforeNameChange.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);
                        // Called before the assignment, so anything it reads through nameGetter
                        // still sees the old name.
                        Operations.CreateChangeField(this, nameGetter, nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value; 
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                    
                }
            }

            /// <summary>
            /// Gets the name of the variable for the expression.
            /// </summary>
            public sealed override string Name => _name;

            /// <summary>
            /// Sets the name of the InlineExpression.
            /// </summary>
            public void SetName(string value) => SetName(value, SetReason.PropertyChanged);

            public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "Expression", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);


            /// <summary>
            /// The Value slot is registered as a collection typed by AbstractExpressionKind.
            /// GetExpressionCollectionId, ChildCollections and Expressions return this object for
            /// the Value child.
            /// </summary>
            public static readonly CollectionMetadata ValueCollectionMetadata = new CollectionMetadata(
                                CollectionIndex.Value,
                                "Expression",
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
                                typeof(AbstractExpressionKind),
                                false);
            
            /// <summary>
            /// No setter delegate is given. Value changes arrive through
            /// AbstractExpression.SetExpression and the AddExpression and RemoveExpression
            /// overrides, not through the descriptor.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<InlineExpression> ValuePropertyDescriptor = new ExpressionPropertyDescriptor<InlineExpression>(
                new PropertyDescriptorInfo(PropertyType.Expression, "Value", "Expression", null, null, false, false, false, true, true, false, false, obj => null, null),
                pd => ValuePropertyMetadata,
                obj => obj.Value,
                null,
                null,
                ValueCollectionMetadata.Index,
                ValuePropertyMetadata, false);

            AbstractExpression? _value;

            /// <summary>
            /// Plain reference comparison, so only assigning a different expression object, or
            /// null, is recorded. The update event is raised only when SkipPropertyUpdate does not
            /// exempt the new value.
            /// </summary>
            void SetValue(AbstractExpression? value, SetReason reason)
            {
                if (_value != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, valueGetter, valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                        _value = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(ValuePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public AbstractExpression? Value => _value;

            /// <summary>
            /// Takes expression text rather than an expression object and delegates to
            /// AbstractExpression.SetExpression with the Value descriptor. Attribute loading uses
            /// this path to turn stored text into Value.
            /// </summary>
            public void SetValue(string value) =>
                AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);

            public static readonly PropertyMetadata ExamplePropertyMetadata = new PropertyMetadata(
                "Example", "Example", false, string.Empty, false, false, false, false, true, false,
                false, false, false, false, false, false, false, false, null
                );

            public static readonly StringPropertyDescriptor<InlineExpression> ExamplePropertyDescriptor = new StringPropertyDescriptor<InlineExpression>(
                new PropertyDescriptorInfo(PropertyType.Text, "Example", "Example", null, null, false, false, false, true, true, true, false, obj => null, null),
                pd => ExamplePropertyMetadata,
                obj => obj.Example,
                (obj, val) => obj.Example = val,
                false
            );

            string? _example;
        
            /// <summary>
            /// Normalizes like SetName but applies no clash check and ignores reason. Both the
            /// Example setter and merge go through it.
            /// </summary>
            void SetExample(string? value, SetReason reason){
                value = value.FixEmptyStringAndRemoveNewLines();
                if (_example != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Recorded before the assignment, so exampleGetter still returns the
                        // previous text at this point.
                        Operations.CreateChangeField(this, exampleGetter, exampleSetter, ExamplePropertyDescriptor.PropertyCSharpType);
                        _example = value;
                        OnPropertyUpdate(ExamplePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }

            }

            public string? Example
            {
                get { return _example; }
                set { SetExample(value, SetReason.PropertyChanged); }
            }
#             endregion

            /// <summary>
            /// Treats Value as a one-item collection. In debug builds it asserts the slot is empty,
            /// stores the child, then runs OnAfterChildAdded. Expressions for any other property go
            /// to the base class.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(Value);
                    SetValue(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }

            /// <summary>
            /// Clearing is only checked in debug builds, which assert that Value is set. The slot
            /// is then set to null, which raises the Value update event.
            /// </summary>
            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(Value);
                    SetValue(null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }

            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
                {
                    return ValueCollectionMetadata;
                }
                else
                {
                    return base.GetExpressionCollectionId(child);
                }
            }
#             region Validations
            /// <summary>
            /// The Value expression may produce any type, resolved against OwnerESpace. Other
            /// expression properties keep the base rules.
            /// </summary>
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                return exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor
                    ? new RequiredTypes(OwnerESpace, TypeKind.Any)
                    : base.GetRequiredExpressionTypes(exprProperty);
            }

            /// <summary>
            /// The Value descriptor supplies its own mandatory-value messages. Other expressions
            /// fall back to the base validation.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
                {
                    ValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                }
                else
                {
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                }
            }
#             endregion     

            public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind => Kind.Instance;

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

#             region Overrides of AbstractObject
            IEnumerable<PropertyDescriptor> properties;

            /// <summary>
            /// Built once per instance on first read: the base properties followed by Name, Value
            /// and Example, copied into an array so later reads return the same sequence.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(NamePropertyDescriptor, ValuePropertyDescriptor, ExamplePropertyDescriptor).ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// The three own descriptors are matched first by name, then the lookup falls back to
            /// the base class. A base property with one of these names would be shadowed.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                    return NamePropertyDescriptor;
                if (name == ValuePropertyDescriptor.Name)
                    return ValuePropertyDescriptor;
                if (name == ExamplePropertyDescriptor.Name)
                    return ExamplePropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Runs the base checks first, then appends any messages from the Value descriptor's
            /// validation.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                ValuePropertyDescriptor.Validate(this, addMessage);
            }

            /// <summary>
            /// Only IIntermediateObject maps to a collection, the metadata collection. For any
            /// other type, CheckIfTypeIsInTypesForESpaceElementSelector is called and nothing is
            /// yielded. Because this is an iterator, that check runs only when the result is
            /// enumerated.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Same mapping as GetCollectionsThatMayHaveChildrenOfType. The check for other types
            /// likewise runs only when the result is enumerated.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Lists text resources, metadata and the Value slot in that order. This is the full
            /// set of child collections this widget reports.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ValueCollectionMetadata;
                }
            }

            /// <summary>
            /// The Value slot accepts only expression kinds that also report themselves allowed in
            /// this widget. Every other collection index goes to the base.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Wraps the single Value reference as a sequence for callers that walk child
            /// collections generically. Other indexes go to the base.
            /// </summary>
            protected override ISSCollection? TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                    return Collections.ToSSSequence(Value);
                else
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// The Value slot counts as empty exactly when Value is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == ValuePropertyDescriptor.CollectionIndex)
                    return Value == null;
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return ValueCollectionMetadata;
                }
            }

            public sealed override AbstractExpression? GetExpression(CollectionIndex expressionIndex) =>
                expressionIndex == ValuePropertyDescriptor.CollectionIndex ? Value : base.GetExpression(expressionIndex);
            

            // !!!! Always use static readonly instance of Func to avoid allocations !!!!

            static readonly Func<InlineExpression, string> nameGetter = obj => obj._name;
            /// <summary>
            /// The getter and setter pairs read and write the backing fields directly, with no
            /// normalization, lock or events. They are handed to Operations.CreateChangeField by
            /// the SetX methods.
            /// </summary>
            static readonly Action<InlineExpression, string> nameSetter = (obj, val) => obj._name = val;

            static readonly Func<InlineExpression, AbstractExpression?> valueGetter = obj => obj._value;
            static readonly Action<InlineExpression, AbstractExpression?> valueSetter = (obj, val) => obj._value = val;

            static readonly Func<InlineExpression, string?> exampleGetter = obj => obj._example;
            static readonly Action<InlineExpression, string?> exampleSetter = (obj, val) => obj._example = val;

#             endregion
            /// <summary>
            /// These typed overloads only cast the parent and forward to the general constructor.
            /// The cast lets one constructor body serve content nodes, paragraphs, If branches,
            /// ShowRecord and ListRecords.
            /// </summary>
            public InlineExpression(Nodes.AbstractSMSContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public InlineExpression(Paragraph parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public InlineExpression(IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public InlineExpression(ShowRecord parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            public InlineExpression(ListRecords parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }

            /// <summary>
            /// Under the write lock, the name goes through the public SetName, so it is normalized
            /// and clash-resolved, and OnAfterInit runs only once the name is in place. Value and
            /// Example start unset.
            /// </summary>
            public InlineExpression(IParent<AbstractTopLevelWidget> parent, string name) : base(parent)
            {
                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Only passes the key to the base constructor. Name, Value and Example are left at
            /// their defaults.
            /// </summary>
            private InlineExpression(OSE.ObjectKey key) : base(key) { }

            /// <summary>
            /// ModelAPI Constructor
            /// </summary>
            [ModelAPIConstructor]
            internal InlineExpression(IParent<AbstractTopLevelWidget> parent, OSE.ObjectKey key, string name) : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                    SetName(name);
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Reads name, value and example in the same order that Serialize writes them. The
            /// fields are assigned directly, so no lock, clash check or update events are involved.
            /// </summary>
            public InlineExpression(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _name);
                reader.Read(out _value);
                reader.Read(out _example);
            }

            #region Serialization

            /// <summary>
            /// The base state is written first. Each field is then written only if the writer
            /// accepts its metadata, in the fixed order name, value, example.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                    writer.Write(_name);
                if (writer.ShouldSerialize(ValuePropertyMetadata))
                    writer.Write(_value);
                if (writer.ShouldSerialize(ExamplePropertyMetadata))
                    writer.Write(_example);
            }

            /// <summary>
            /// Name and Example are loaded straight into their fields, bypassing normalization and
            /// clash checks. If the loader reports Value as stored in an element, it is left for
            /// InnerLoadChildren. Otherwise the attribute text is parsed through SetValue(string),
            /// deferred by ExecuteDuringLoadOrImport.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _example = loader.GetString(ExamplePropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
                    ExecuteDuringLoadOrImport(() => SetValue(loader.GetString(ValuePropertyMetadata)));
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                    saver.AddAttribute(NamePropertyMetadata, _name);
                if (saver.ShouldSave(this, ExamplePropertyMetadata))
                    saver.AddAttribute(ExamplePropertyMetadata, _example);
                // Value is written as an attribute only when the saver does not store expressions
                // as elements. SaveChildren covers the element case, so Value is emitted in at
                // most one of the two forms.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
                    saver.AddAttribute(ValuePropertyMetadata, _value);
            }

            /// <summary>
            /// Element-stored Value is read as a child of the Value collection index, so it arrives
            /// through AddExpression.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
                    loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                // Mirrors SavePropertyAttributes: the element form is used only when the saver
                // stores expressions as elements and ShouldSave accepts Value.
                if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
                    saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
            }

            #endregion

            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) => visitor.Visit(this);
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) => visitor.OnEnter(this);
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) => visitor.OnExit(this);

            /// <summary>
            /// Renders as an HTML span. It has no CSS classes, and the two CSS-property methods
            /// below add nothing to the dictionaries they get.
            /// </summary>
            [DebuggerNonUserCode]
            public string HtmlTag
            {
                [DebuggerNonUserCode]
                get { return "span"; }
            }

            [DebuggerNonUserCode]
            public string[] CssClasses
            {
                [DebuggerNonUserCode]
                get { return EmptyArray<string>.Instance; }
            }

            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) { }

            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary) { }

            /// <summary>
            /// After a merge, an update event is raised for each of Name, Value and Example that
            /// wasSet reports as changed, after the base class has raised its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata))
                    OnPropertyUpdate(NamePropertyMetadata);
                if (wasSet(ValuePropertyMetadata))
                    OnPropertyUpdate(ValuePropertyMetadata);
                if (wasSet(ExamplePropertyMetadata))
                    OnPropertyUpdate(ExamplePropertyMetadata);
            }

            /// <summary>
            /// Name and Example are copied from the matched foreign object unless the match says to
            /// skip them, in which case they are added to skippedProperties. SetReason.Merge keeps
            /// the foreign name without clash resolution.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var match = (InlineExpression)Match.ForeignObject;
                if (Match.SkipProperty(NamePropertyMetadata))
                    skippedProperties.Add(NamePropertyMetadata);
                else
                {
                    SetName(match.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(ExamplePropertyMetadata))
                    skippedProperties.Add(ExamplePropertyMetadata);
                else
                    SetExample(match.Example, SetReason.Merge);
            }

            /// <summary>
            /// Value is rebuilt through SetExpression, mapping foreign objects to local ones with
            /// MatchTree.ForeignToLocal. When the foreign side has a value, its match record is
            /// then attached to the new local expression, and the record's LocalObject is pointed
            /// back at it.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                var match = (InlineExpression)Match.ForeignObject;

                if (Match.SkipProperty(ValuePropertyMetadata, match?.Value))
                    skippedProperties.Add(ValuePropertyMetadata);
                else
                {
                    AbstractExpression.SetExpression(this, ValuePropertyDescriptor, match.Value!, obj => MatchTree.ForeignToLocal(obj));
                    if (match.Value != null)
                    {
                        Value.Match = match.Value.Match;
                        Value.Match.LocalObject = Value;
                    }
                }
            }
            
            /// <summary>
            /// Value's text resources are visited only when it exists and its kind reports
            /// translation resources for the Value property.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (Value != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, nameof(Value), Value))
                    Value.ApplyToTextResources(action);
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new InlineExpressionScopeEntry(parent, context, this);

            protected override ScopeCache CreateTopLevelScopeEntriesCache() => new InlineExpressionScopeCache(this);

            /// <summary>
            /// A change to Example increments the preview generation of this widget and of its
            /// referers. Changes to Name or Value cause no extra step here.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (wasSet(ExamplePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// Marks the name as optional for code that handles writable names through this
            /// interface.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => true;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            /// <summary>
            /// This static list is created on first read without a lock and then shared by every
            /// instance. It holds Name, Value and Example in that order.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties is null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                                        {
                                            NamePropertyDescriptor,
                                            ValuePropertyDescriptor,
                                            ExamplePropertyDescriptor
                                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Built once under a lock on the type and then shared. In the code shown,
            /// inheritedProperties starts empty, so the result is the specific properties reordered
            /// by CustomizePropertiesOrder.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(InlineExpression))
                    {
                        if (inheritedProperties is null)
                            inheritedProperties = new List<IPropertyDescriptor>();

                        if (propertyCollection is null)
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
        }
    }
}
