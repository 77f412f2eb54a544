/*
 * Models a table row in the web widget tree: a node that belongs to a Table and holds an ordered
 * sequence of TableCell children, along with extended properties, metadata and text resources.
 * Explicit interface members expose these internal collections to the API layer through
 * SequenceOfModelObjects wrappers, which read the current collection each time they are accessed.
 * Name and Style changes follow the same steps: normalize the value, compare it ordinally, take
 * the write lock, record the change, assign the field, then raise a property update. The cell
 * collection starts as an empty sequence and is replaced by a real one during load or on the first
 * AddChild. Add, remove and update of cells are followed by collection notifications and child
 * hooks. The type-lookup methods report which child collections may hold objects of a given type,
 * either anywhere below the row or directly in it.
 */
using Collections = ServiceStudio.Model.Collections;
namespace ServiceStudio.Model
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.PropertyDescriptors;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.Common.FeatureManagement;
    using BridaNia.ObjectKeys;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model;
    using ServiceStudio.Model.API;
    using ServiceStudio.Serialization;
    using ServiceStudio.WeakReferences;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Commands;
    using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
    using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
    using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;

    public static partial class WebWidgets
    {
        public sealed partial class TableRow : IParent<TableCell>
        {
            /// <summary>
            /// Backing field for Name. It is written only by SetName(string, SetReason), after the
            /// change has been recorded.
            /// </summary>
            private string _name;
            /// <summary>
            /// Backing field for Style. It is written only by SetStyle, after the change has been
            /// recorded.
            /// </summary>
            private string _style;
            /// <summary>
            /// Cache for the Properties getter. It stays null until the first read and then holds
            /// the materialized array.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Model Interface Using Class --------------------------------------

            /// <summary>
            /// Delegates to ModelFactory.Create, passing this row, a null second argument and the
            /// given name and managedBy.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
            
            ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                // Each access builds a new wrapper. The lambda reads this.Metadata when the
                // wrapper is used, not when it is created, so the wrapper follows later
                // replacements of the collection. c => c is an identity conversion from the
                // concrete element type to the interface.
                get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                // Converts the API Culture to a CultureInfo before calling the internal overload,
                // which takes the framework culture type.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                // The API name "SetTranslationBehavior" maps onto the internal create-or-update
                // method, so the same call works whether or not a behavior already exists for the
                // id.
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            IEnumerable<ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // TextResources can be null, so the null-conditional yields null instead of
                    // throwing.
                    IEnumerable<ITextResource> resources = this.TextResources?.Resources;
                    // Falls back to an empty sequence so API callers never receive null.
                    return resources ?? Enumerable.Empty<ITextResource>();
                }
            }

            #endregion

            #region Row Model Interface Using Class ----------------------------------

            ISequence<ICellWidget> IRowWidget.Cells
            {
                // The same lazy wrapping as Metadata, applied to Cells. Because the lambda is
                // evaluated on use, the wrapper still sees the real sequence after the empty
                // placeholder in _cells has been replaced.
                get { return new SequenceOfModelObjects<ICellWidget, TableCell>(() => this.Cells, c => c); }
            }

            /// <summary>
            /// OfType both filters and casts, and it runs lazily over whatever Cells holds when the
            /// result is enumerated.
            /// </summary>
            IEnumerable<ICellWidgetSignature> IRowWidgetSignature.Cells => this.Cells.OfType<ICellWidgetSignature>();

            ICellWidget IRowWidget.CreateCell(string name, BridaNia.Model.IKey key)
            {
                // Builds a TableCell with this row as parent and converts the API key into an
                // object key with ToObjectKey.
                return new TableCell(this, ToObjectKey(key), name);
            }

            ISequence<IExtendedProperty> IRowWidget.ExtendedProperties
            {
                // Wraps ExtendedProperties lazily, in the same way as Cells and Metadata.
                get { return new SequenceOfModelObjects<IExtendedProperty, ExtendedProperty>(() => this.ExtendedProperties, c => c); }
            }

            /// <summary>
            /// Lazily filters ExtendedProperties down to the signature interface.
            /// </summary>
            IEnumerable<IExtendedPropertySignature> IRowWidgetSignature.ExtendedProperties => this.ExtendedProperties.OfType<IExtendedPropertySignature>();

            IExtendedProperty IRowWidget.CreateExtendedProperty()
            {
                // Constructs the ExtendedProperty with this row as its owner.
                return new ExtendedProperty(this);
            }
            
            #endregion

            #region Ugly Model Stuff that doesn't warrant a Pro (i.e. no ReadOnly class) -------

            /// <summary>
            /// Returns the Kind instance of this object.
            /// </summary>
            public sealed override AbstractRowKind AbstractRowKind { [DebuggerNonUserCode] get { return AbstractRowKind<Kind>.Instance; } }

            /// <summary>
            /// Applies the steps in a fixed order: normalize, resolve a name clash (only for
            /// PropertyChanged), skip if unchanged, then lock, notify before the change, record the
            /// change, assign and notify after. The change record is created while _name still
            /// holds the old value.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                // Runs before the clash check and the comparison, so both of them work on the
                // normalized string.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                // Name clash
                if (reason == SetReason.PropertyChanged)
                {
                    // Only user-driven changes go through clash resolution. For other reasons the
                    // value is kept as given, and NameClash may return a different string than the
                    // one requested.
                    value = NameClash(this, value);
                }

                // The comparison is ordinal, so a change in case counts as a rename. When the
                // value is equal, no lock, callback, change record or notification happens.
                if (! string.Equals(_name, value, System.StringComparison.Ordinal))
                {
                    // The lock covers the callback, the change record and the assignment, so
                    // readers never see the record without the new value.
                    EnterWriteLock();

                    try
                    {
                        // Name change callback
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            // Receives the current Name and the incoming value. It is skipped when
                            // the owning eSpace sets SkipOnBeforeNameChange.
                            CallOnBeforeNameChange(Name, value, reason);
                        }

                        // Records the change through the getter/setter pair. It must come before
                        // the assignment below, while the field still holds the previous value.
                        Operations.CreateChangeField<TableRow, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                        _name = value;
                        
                        // "Name" changed callback
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // Runs in finally, so the lock is released even if the callback or the
                        // change record throws.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The inline CSS style attribute.
            /// </summary>
            private void SetStyle(string value, SetReason reason)
            {
                // Same normalization as Name. Style has no name-clash step and no before-change
                // callback.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                // Ordinal comparison. An unchanged value skips the lock, the change record and the
                // notification.
                if (!string.Equals(_style, value, System.StringComparison.Ordinal))
                {
                    // The lock is held across the change record and the assignment, as in SetName.
                    EnterWriteLock();

                    try
                    {
                        // Recorded before _style is overwritten, so it runs while the field still
                        // holds the previous value.
                        Operations.CreateChangeField<TableRow, string>(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);

                        _style = value;

                        // "Style" changed callback
                        OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally
                    {
                        // Released in finally, so the lock is freed even if recording or
                        // notification throws.
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Non-ReadOnly properties ------------------------------------------

            /// <summary>
            /// The name of this TableRow. Used only for internal purposes.
            /// 
            /// Defines the readonly _name and the getter/writer for it. If no constructors with a 
            /// non-default value for _name exist, the class must define an explicit
            /// private constructor.
            /// </summary>
            public sealed override string Name { get { return _name; } }
            /// <summary>
            /// The public entry point always passes PropertyChanged, so names set here go through
            /// NameClash.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The inline CSS style attribute.
            /// 
            /// Defines the readonly _style and the getter/writer for it. If no constructors with a 
            /// non-default value for _style exist, the class must define an explicit
            /// private constructor.
            /// </summary>
            public string Style { get { return _style; } set { SetStyle(value, SetReason.PropertyChanged); } }

            /// <summary>
            /// Gets the parent Table.
            /// </summary>
            public Table Parent { get { return (Table)this.GetParent(); } }

            /// <summary>
            /// Use the action pattern to execute static methods on the runtime type of this object.
            /// 
            /// <para>The object's parent must be known statically by the execution method.</para>
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { action.Execute<TableRow>(Parent, this); }

            /// <summary>
            /// Accept <see cref="Visitor"/> 
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

            /// <summary>
            /// Accept <see cref="RecursiveVisitor"/> OnEnter
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

            /// <summary>
            /// Accept <see cref="RecursiveVisitor"/> OnExit
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            // Cache of property descriptors
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Lazy initialization. The list of descriptors is built only once per
                    // instance, on first access.
                    if (properties == null)
                    {
                        // Appends Name and then Style after the base descriptors and materializes
                        // the result with ToArray, so later reads do not enumerate base.Properties
                        // again. For example, 3 base descriptors give a cached array of 5, with
                        // Name and Style last.
                        this.properties = base.Properties.Concat(NamePropertyDescriptor, StylePropertyDescriptor).ToArray();
                    }
                    // Every later call returns the same cached array.
                    return properties;
                }
            }

            /// <summary>
            /// Returns a PropertyDescriptor based on its name. Returns null if it is not
            /// found.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Own descriptors are checked before the base class, using ordinal string equality
                // on the descriptor name.
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }

                if (name == StylePropertyDescriptor.Name)
                {
                    return StylePropertyDescriptor;
                }

                // Any other name, including null, is resolved by the base class.
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Runs the property validations overriden by the subclasses.
            /// </summary>
            protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
            {
                // Base validations run first, so their messages come before the Style messages.
                base.ValidateProperties(addMessage);
                // name property does not have verification method
                StylePropertyDescriptor.Validate(this, addMessage);
            }

            #endregion

            #region Generated Code

            #region Collections Info

            /// <summary>
            /// Enumerates the metadata of the collections that may hold children of the given type.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() 
            {
                // Matching uses exact Type equality, not assignability: a subclass of a listed
                // type does not match its base entry. The first match yields its collections and
                // stops. Because this is an iterator, none of it runs until the result is
                // enumerated.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Widgets can only sit inside cells below a row, so Cells is the only
                    // collection reported.
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Argument))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Extended properties can be held by the row itself and can also appear deeper,
                // inside cells, so both collections are reported, ExtendedProperties first.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Three collections are reported for this type: the widget Metadata collection
                // inherited from AbstractNonReferenceWidget, ExtendedProperties, and Cells for
                // anything nested in the cells.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Reported like ExtendedProperty: the row's own extended properties first, then
                // Cells for deeper occurrences.
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Reported like ExtendedProperty: ExtendedProperties first, then Cells.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Reported like ExtendedProperty: ExtendedProperties first, then Cells.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Table-related types nested in a cell are reached only through Cells, just like
                // ordinary widgets.
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Button))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ComboBox))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Container))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(CustomWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(EditRecord))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Image))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(InlineExpression))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Input))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(InputFilename))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Link))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ListBox))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ListRecords))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Placeholder))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ShowRecord))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(TableRecords))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched, so the enumeration ends empty after this
                // check on the type runs.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Enumerates the metadata of the collections that may directly hold children of the given type.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() 
            {
                // Covers only collections that hold the type as an immediate child, so it lists
                // fewer types than the method above. Types such as Button or Argument fall through
                // to the check and yield nothing here.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Cells are AbstractWidgets, so a direct AbstractWidget child can only be in
                    // Cells.
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Only ExtendedProperties here. The Cells entry of the indirect version is dropped
                // because extended properties are not direct children through Cells.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Metadata and ExtendedProperties are direct children. Cells is omitted here,
                // unlike in the indirect version.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // Both ExtendedProperties and Cells hold direct children of this type,
                    // ExtendedProperties first.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // Both collections hold direct children of this type, in the same order as
                    // above.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Unmatched types yield nothing directly after this check on the type runs.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Starts as a shared empty sequence. Load code expects it to be read-only, and it is
            /// replaced by a real sequence during load or on the first AddChild.
            /// </summary>
            private ISSSequence<TableCell> _cells = Collections.EmptySequence<TableCell>();

            /// <summary>
            /// Gets the collection of Cells. This method should never be called by custom code, and no changes should be made to the collection returned by this method 
            /// outside of generated code, since these changes may not trigger a change notification, thus making the model out of sync.
            /// </summary>
            public ISSSequence<TableCell> Cells
            {
                // Steps over the getter when debugging, since it only returns the field.
                [DebuggerStepThrough]
                get { return _cells; }
                // Private, so only this class can swap the sequence, for example in AddChild when
                // Collections.Initialize returns a new instance.
                private set
                {
                    // Reference equality check: assigning the same instance records no change.
                    if (!ReferenceEquals(_cells, value))
                    {
                        // The change is recorded before the field is replaced, while the old
                        // sequence is still in place.
                        Operations.CreateChangeField<TableRow, ISSSequence<TableCell>>(this, _cellsGetter, _cellsSetter);
                        _cells = value;
                    }
                }
            }
            

            /// <summary>
            /// Aligns the order of this row's cells with the matched object's cells during a merge.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                // The base class merges its own sequences first.
                base.MergeSequencesOrder();

                // The foreign object is cast directly, so an object that is not a TableRow throws
                // an InvalidCastException here.
                TableRow match = (TableRow)Match.ForeignObject;

                // Skips the merge when the match says to skip the Cells property or when Cells is
                // null. MergeOrderWith returns true only when the order actually changed.
                if (!this.Match.SkipProperty(CellsCollectionMetadata.Index) && this.Cells != null && this.Cells.MergeOrderWith(match.Cells))
                {
                    // Raises ChildMoved only when the merge reordered cells, so an unchanged order
                    // produces no notification.
                    this.OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            /// <summary>
            /// Enumerates the metadata of the collections of child objects.
            /// <para>
            /// If this object does no implement <see cref="ServiceStudio.Model.Interfaces.IParent{TChild}"/>, the enumeration will be empty.
            /// Custom code overriding this property must call the base method.
            /// </para>
            /// </summary>
            /// <value>An enumeration containing the metadata of child collections.</value>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Lists four collections in a fixed order: TextResources, Cells,
                    // ExtendedProperties, Metadata. Consumers that iterate child collections visit
                    // them in this order.
                    yield return TextResourcesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns whether it is allowed to add an object with a given kind into a collection.
            /// Subclasses that override this method should always call the base method when the <paramref name="collectionIndex"/>
            /// is not recognized.
            /// </summary>
            /// <param name="collectionIndex">The index of the collection metadata in the collections defined by the object.</param>
            /// <param name="childKind">The kind of the object about to be added to the collection at <paramref name="collectionIndex"/>.</param>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CellsCollectionMetadata.Index)
                {
                    // Only the TableCell kind is accepted in Cells, and it must also pass its own
                    // IsAllowedIn check for this row. Other kinds are refused without asking the
                    // base class.
                    return (childKind == AbstractCellWithColumnAndRowSpanKind<TableCell.Kind>.Instance) && childKind.IsAllowedIn(this);
                }

                // Collections other than Cells are decided by the base class.
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// <para>
            /// Lazy collections are only initialized just before the first insertion; this ensures enumerating the collection will never fail.
            /// </para>
            /// <para><seealso cref=" ISSSequence{T}.Sort()"/> will fail if the collection is concurrently accessed in read mode.</para>
            /// This method avoids creating the collection when it's empty.
            /// </summary>
            /// <param name="collectionIndex">The desired collection.</param>
            /// <param name="skipUnloadedObjects">Whether it should return <c>null</c> if the parent object isn't at least <see cref="ModelLoadStatus.Loaded"/>.</param>
            /// <returns>the child collection or <c>null</c> if it is empty and <paramref name="skipUnloadedObjects"/> is <c>false</c>. </returns>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CellsCollectionMetadata.Index)
                {
                    // Returns the field as it is, including the empty placeholder sequence,
                    // whatever the value of skipUnloadedObjects.
                    return _cells;
                }

                // Collections other than Cells are resolved by the base class.
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            
            /// <summary>
            /// Called during the load at the beginning of a collection.
            /// </summary>
            /// <param name="collectionIndex">The collection to initialize.</param>
            /// <param name="capacity">The collection initial capacity.</param>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                // Load-time replacement of the placeholder sequence with a real one sized for the
                // incoming children.
                if (collectionIndex == CellsCollectionMetadata.Index)
                {
                    // Without the feature flag, the current _cells must still be the read-only
                    // placeholder. With the flag on, a non-read-only sequence is accepted only
                    // when the collection index may contain system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        this._cells.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (this._cells.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    
                    // A non-empty sequence at this point may contain only system-structure cells,
                    // which the assertion checks.
                    if (!Collections.IsEmpty(this._cells))
                    {
                        // Usefull for recovery
                        (this._cells.All(x => x.FromSystemStructure)).MustBeTrue();
                        // Keeps the existing cells so they can be copied into the new sequence.
                        var prevValue = _cells;
                        // Capacity covers both the existing and the incoming cells. For example, 2
                        // system cells with capacity 5 give a sequence of capacity 7.
                        _cells = Collections.CreateSSSequence<TableCell>(this, CellsCollectionMetadata, capacity + prevValue.Count);
                        // The existing cells are copied first, so cells loaded afterwards are
                        // placed after them.
                        _cells.AddAll(prevValue);
                    }
                    else
                    {
                        // The usual case: a fresh sequence with exactly the announced capacity.
                        _cells = Collections.CreateSSSequence<TableCell>(this, CellsCollectionMetadata, capacity);
                    }

                    // Returns early so the base class does not also handle the Cells index.
                    return;
                }
                // Collections other than Cells are initialized by the base class.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// Returns whether a given child collection is empty.
            /// </summary>
            /// <param name="collectionIndex">The index of the child collection.</param>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CellsCollectionMetadata.Index)
                {
                    // Collections.IsEmpty works on the placeholder as well as on a real sequence.
                    return Collections.IsEmpty(_cells);
                }

                // Collections other than Cells are checked by the base class.
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            
            void IParent<TableCell>.AddChild(TableCell child, bool isLazyLoading)
            {
                // The mutation runs inside the eSpace wrapper for changes that affect scope
                // caches, and isLazyLoading is passed through.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // Ensures a real sequence exists, replacing the placeholder on the first add.
                    // Assigning through the Cells setter records a change only when a new instance
                    // is returned.
                    Cells = Collections.Initialize(this.Cells, this, CellsCollectionMetadata);
                    // Appends at the end. AndCheckResult checks the result of Add.
                    _cells.Add(child).AndCheckResult(); // new child must be added at the end
                });

                // The hook runs after the wrapped mutation has finished, so the child is already
                // in Cells.
                this.OnAfterChildAdded(child);

                // The collection notification comes last, after the child hook.
                this.OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<TableCell>.RemoveChild(TableCell child)
            {
                // The index is captured before removal, because OnAfterChildRemoved needs the
                // child's former position. AndCheckResult checks the value returned by IndexOf.
                var indexInParent = _cells.IndexOf(child).AndCheckResult();

                // Removal always runs as a non-lazy-loading change.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
                {
                    // Removes by the index found above, not by value.
                    _cells.RemoveAt(indexInParent);
                });

                // The order is the reverse of AddChild: the collection notification is raised
                // before the after-child hook.
                this.OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildDeleted);
                
                // Receives the position the child held before removal. For example, removing the
                // second of three cells passes 1.
                this.OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<TableCell>.OnChildUpdate(TableCell child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A change inside a cell is reported as a ChildUpdated update of the row's Cells
                // collection. The original metadata, its owner and the change-tracking flag are
                // passed through unchanged.
                this.OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                
                // Runs after the collection notification.
                this.OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<TableCell>.GetChildCollectionMetadata(TableCell child)
            {
                // The child argument is not used: every TableCell child of a row lives in Cells.
                return CellsCollectionMetadata;
            }

            ISSCollection<TableCell> IParent<TableCell>.GetChildCollection(TableCell child)
            {
                // Returns the public Cells sequence for any child, which may still be the empty
                // placeholder.
                return Cells;
            }
            
            /// <summary>
            /// Gets the collection metadata that has <paramref name="kind"/> as its child <see cref="AbstractObjectKind"/>.
            /// </summary>
            /// <param name="kind">The kind that belongs to the returned collection metadata.</param>
            /// <returns>The <see cref="CollectionMetadata"/> or <c>null</c> if no child collection matches that kind.</returns>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Kind comparison is by instance identity, so only the TableCell kind instance
                // maps to Cells.
                if (kind == AbstractCellWithColumnAndRowSpanKind<TableCell.Kind>.Instance)
                {
                    return CellsCollectionMetadata;
                }

                // Any other kind is resolved by the base class, which may return null.
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion Collections Info

            #endregion Generated Code
        }
    }
}
