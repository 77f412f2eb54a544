/*
 * AbstractInput is an abstract page-widget model node that holds a name, width and margin strings,
 * two unit enums, and two expression children: a bound variable and a mandatory flag. Every setter
 * follows one path: normalize the value, return early if it is unchanged, take the write lock,
 * record the change with Operations.CreateChangeField while the old value is still in place,
 * assign the field, raise OnPropertyUpdate, and release the lock in a finally block. Property
 * descriptors drive name lookup, validation, child-collection routing and expression dispatch,
 * always checking Variable before Mandatory and then falling back to the base class. Explicit
 * interface members expose the widget's metadata, text resources and translations through an
 * external widget API. A grid layout helper is built lazily, consulted before width changes, and
 * can be dropped with InvalidateGridLayout.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Concurrency;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Model;
using ServiceStudio.Telemetry;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;
using SkiaSharp;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region AbstractInput

        public abstract partial class AbstractInput : AbstractTopLevelWidgetWithParentEditRecordAndValidation, Interfaces.WebWidgetInterfaces.IAbstractInput, BridaNia.Model.UI.IWidget
        {
            /// <summary>
            /// Null until GridLayout is first read, and null again after InvalidateGridLayout; read
            /// it through GridLayout, not directly, so a helper always exists.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            private string _name;
            private string _width;
            private string _marginLeft;
            private string _marginTop;
            /// <summary>
            /// Null when the input has no variable expression; it is changed only through the
            /// private SetVariable overload, which AddExpression and RemoveExpression call.
            /// </summary>
            private AbstractExpression _variable;
            private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
            private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
            private AbstractExpression _mandatory;
            /// <summary>
            /// Cache for Properties: null until first read, then an array of the base descriptors
            /// followed by this class's eight, so later reads skip the Concat.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            #region API

            /// <summary>
            /// Wraps the Metadata collection rather than copying it; the first delegate supplies
            /// the collection and the second converts each AbstractMetadata to the interface type,
            /// which is an identity cast here.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () =>
                        {
                            return Metadata;
                        },
                        (AbstractMetadata c) =>
                        {
                            return c;
                        });
                }
            }

            /// <summary>
            /// Hands creation to ModelFactory with this widget as owner and null as the second
            /// argument, then casts the result to the requested T.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                return (T)API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // Either TextResources or its Resources can be null; both cases fall through
                    // to an empty sequence, so API callers never receive null.
                    var el_variable = TextResources?.Resources;
                    return el_variable != null ? el_variable : Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// The API culture enum is converted to a CultureInfo before reaching the class's own
            /// CreateOrUpdateTranslation.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion
            #region TopLevelElement implementation

            public abstract AbstractInputKind AbstractInputKind { get; }

            /// <summary>
            /// Sealed so subclasses supply only AbstractInputKind; the base-level kind is always
            /// that same value.
            /// </summary>
            public sealed override AbstractTopLevelWidgetWithParentEditRecordAndValidationKind AbstractTopLevelWidgetWithParentEditRecordAndValidationKind { get { return AbstractInputKind; } }

            #endregion
            #region TopLevelElement implementation

            /// <summary>
            /// Normalizes the text first, so the equality check compares normalized values; clash
            /// resolution runs only for SetReason.PropertyChanged, and every other reason stores
            /// the normalized name as given.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (reason == SetReason.PropertyChanged)
                {
                    // The returned name replaces the requested one, so the stored name can differ
                    // from what the caller passed.
                    value = NameClash(this, value);
                }
                // An unchanged name returns here without taking the lock, recording a change, or
                // raising a notification.
                if (this._name != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The callback receives the current Name and the new value. It runs before
                        // the field is written so it can still read the old name, and it is
                        // skipped while the owning eSpace sets SkipOnBeforeNameChange.
                        if (!this.OwnerESpace.SkipOnBeforeNameChange)
                        {
                            this.CallOnBeforeNameChange(Name, value, reason);
                        }

                        // Runs while _name still holds the old value and receives the field's
                        // getter and setter, so it must stay before the assignment.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        this._name = value;

                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // Releases the lock even if the callback, the change record, or the
                        // notification throws.
                        this.ExitWriteLock();
                    }
                }
            }


            public sealed override string Name { get { return _name; } }

            /// <summary>
            /// The public entry always passes PropertyChanged, so names set through it go through
            /// NameClash.
            /// </summary>
            public void SetName(string value) { SetName(value, SetReason.PropertyChanged); }

            #endregion

            #region Width
            /// <summary>
            /// Same pattern as SetName, without clash handling, plus a grid layout hook; the reason
            /// argument is not used.
            /// </summary>
            private void SetWidth(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._width != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // Reading GridLayout creates the helper if needed, and the helper is told
                        // the new width while the old one is still stored.
                        GridLayout.OnBeforeWidthChanged(value);
                        Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                        this._width = value;

                        OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            public string Width { get { return _width; } set { SetWidth(value, SetReason.PropertyChanged); } }
            #endregion

            #region MarginLeft
            /// <summary>
            /// Same write path as Width, but with no layout hook; reason is unused here and in
            /// SetMarginTop.
            /// </summary>
            private void SetMarginLeft(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._marginLeft != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                        this._marginLeft = value;

                        OnPropertyUpdate(MarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            public string MarginLeft { get { return _marginLeft; } set { SetMarginLeft(value, SetReason.PropertyChanged); } }
            #endregion

            #region MarginTop
            private void SetMarginTop(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._marginTop != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                        this._marginTop = value;

                        OnPropertyUpdate(MarginTopPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            public string MarginTop { get { return _marginTop; } set { SetMarginTop(value, SetReason.PropertyChanged); } }
            #endregion

            #region EffectiveWidth
            /// <summary>
            /// Enum values need no text normalization; a plain value comparison decides whether
            /// anything is recorded or notified.
            /// </summary>
            private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
            {

                if (this._effectiveWidth != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        this._effectiveWidth = value;

                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth { get { return _effectiveWidth; } set { SetEffectiveWidth(value, SetReason.PropertyChanged); } }
            #endregion

            #region EffectiveMarginLeft
            /// <summary>
            /// Mirrors SetEffectiveWidth for the left-margin unit enum.
            /// </summary>
            private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
            {

                if (this._effectiveMarginLeft != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        this._effectiveMarginLeft = value;

                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft { get { return _effectiveMarginLeft; } set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); } }
            #endregion

            #region Properties
            /// <summary>
            /// The combined list is computed once per instance and reused; base descriptors come
            /// first, then Name, Variable, Mandatory, Width, MarginLeft, MarginTop, EffectiveWidth
            /// and EffectiveMarginLeft.
            /// </summary>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] { NamePropertyDescriptor, VariablePropertyDescriptor, MandatoryPropertyDescriptor, WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks this class's descriptor names in a fixed order and returns the first match;
            /// any other name, including null, goes to the base lookup.
            /// </summary>
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                if (name == VariablePropertyDescriptor.Name)
                {
                    return VariablePropertyDescriptor;
                }
                if (name == MandatoryPropertyDescriptor.Name)
                {
                    return MandatoryPropertyDescriptor;
                }
                if (name == WidthPropertyDescriptor.Name)
                {
                    return WidthPropertyDescriptor;
                }
                if (name == MarginLeftPropertyDescriptor.Name)
                {
                    return MarginLeftPropertyDescriptor;
                }
                if (name == MarginTopPropertyDescriptor.Name)
                {
                    return MarginTopPropertyDescriptor;
                }
                if (name == EffectiveWidthPropertyDescriptor.Name)
                {
                    return EffectiveWidthPropertyDescriptor;
                }
                if (name == EffectiveMarginLeftPropertyDescriptor.Name)
                {
                    return EffectiveMarginLeftPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }


            /// <summary>
            /// Base checks report first, then the two expressions, then a minimum of 0 on Width
            /// followed by its value check, then both margins; messages reach addMessage in that
            /// order.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                VariablePropertyDescriptor.Validate(this, addMessage);
                MandatoryPropertyDescriptor.Validate(this, addMessage);
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
            }
            #endregion

            #region Dimensions
            /// <summary>
            /// A flag combination; any grid dimension other than width, left margin and top margin
            /// is reported as unsupported.
            /// </summary>
            public Interfaces.Dimension SupportedGridDimensions { get { return Interfaces.Dimension.Width | Interfaces.Dimension.MarginLeft | Interfaces.Dimension.MarginTop; } }

            /// <summary>
            /// Starts at "300px" and switches to "(fill parent)" only when the owner's theme is
            /// non-null and marked Mobile; with no theme, the result stays "300px".
            /// </summary>
            void WidthDefaultValueOverride(ref string width)
            {
                width = "300px";

                var theme = Owner.GetThemeBeingUsed();
                if (theme != null && theme.Mobile)
                {
                    width = "(fill parent)";
                }
            }

            /// <summary>
            /// The empty start value is always overwritten by WidthDefaultValueOverride, so this
            /// never returns an empty string.
            /// </summary>
            public string WidthDefaultValue
            {
                get
                {
                    var value = string.Empty;
                    WidthDefaultValueOverride(ref value);
                    return value;
                }
            }
            #endregion

            #region GridDimensions
            public AbstractGridLayoutHelper GridLayout { get { if (gridLayout == null) { gridLayout = AbstractGridLayoutHelper.CreateInstance(this); } return gridLayout; } }
            /// <summary>
            /// Drops the cached helper; the next GridLayout read builds a new one with
            /// CreateInstance(this).
            /// </summary>
            public void InvalidateGridLayout() { gridLayout = null; }
            #endregion

            /// <summary>
            /// The Variable and Mandatory slots accept only expression kinds that also report
            /// themselves allowed in this widget; any other slot is decided by the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex)
                {
                    return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Each expression slot holds at most one object, so it is wrapped as a sequence of
            /// zero or one item; skipUnloadedObjects only matters for base collections.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return Collections.ToSSSequence<AbstractExpression>(Variable);
                }
                if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex)
                {
                    return Collections.ToSSSequence<AbstractExpression>(Mandatory);
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// An expression slot counts as empty exactly when its field is null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return Variable == null;
                }
                if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex)
                {
                    return Mandatory == null;
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #region Expression Properties
            public AbstractExpression Variable { get { return _variable; } }
            /// <summary>
            /// The text is handed to AbstractExpression.SetExpression together with the descriptor
            /// that identifies the Variable slot.
            /// </summary>
            public void SetVariable(string value)
            {
                AbstractExpression.SetExpression(this, VariablePropertyDescriptor, value);
            }
            private void SetVariable(AbstractExpression value, SetReason reason)
            {
                // Casting to object forces a reference comparison, so assigning the same instance
                // is a no-op even if AbstractExpression defines equality operators.
                if ((object)this._variable != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _variableGetter, _variableSetter, VariablePropertyDescriptor.PropertyCSharpType);
                        this._variable = value;
                        // The change record and field assignment always happen; only the
                        // notification depends on SkipPropertyUpdate for the new value, including
                        // null.
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(VariablePropertyMetadata);
                        }
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            public AbstractExpression Mandatory { get { return _mandatory; } }
            /// <summary>
            /// Same as SetVariable(string), but for the Mandatory slot.
            /// </summary>
            public void SetMandatory(string value)
            {
                AbstractExpression.SetExpression(this, MandatoryPropertyDescriptor, value);
            }
            /// <summary>
            /// Same reference check, change record and optional notification as SetVariable,
            /// applied to _mandatory.
            /// </summary>
            private void SetMandatory(AbstractExpression value, SetReason reason)
            {
                if ((object)this._mandatory != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _mandatoryGetter, _mandatorySetter, MandatoryPropertyDescriptor.PropertyCSharpType);
                        this._mandatory = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(MandatoryPropertyMetadata);
                        }
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }
            #endregion

            #region AbstractObject overloads
            /// <summary>
            /// Yields lazily: Variable first, then Mandatory, then every base expression
            /// collection.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return VariableCollectionMetadata;
                    yield return MandatoryCollectionMetadata;
                    foreach (CollectionMetadata collection in base.Expressions) { yield return collection; }
                }
            }

            /// <summary>
            /// Returns null when the matching slot is empty; unknown indexes go to the base class.
            /// </summary>
            public override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return Variable;
                }
                if (expressionIndex == MandatoryPropertyDescriptor.CollectionIndex)
                {
                    return Mandatory;
                }
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// Dispatches on the child's associated property. The debug check asserts the slot is
            /// still empty before the child is stored, and OnAfterChildAdded runs only after the
            /// field holds the child.
            /// </summary>
            protected override void AddExpression(AbstractExpression child)
            {
                PropertyDescriptors.PropertyDescriptor childProperty = child.AssociatedProperty.AsPropertyDescriptor;
                if (childProperty == VariablePropertyDescriptor)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.Variable);
                    SetVariable(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (childProperty == MandatoryPropertyDescriptor)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(this.Mandatory);
                    SetMandatory(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            /// <summary>
            /// The debug check asserts the slot is filled; the slot is cleared by setting null, and
            /// no after-removal hook is called here.
            /// </summary>
            protected override void RemoveExpression(AbstractExpression child)
            {
                PropertyDescriptors.PropertyDescriptor childProperty = child.AssociatedProperty.AsPropertyDescriptor;
                if (childProperty == VariablePropertyDescriptor)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.Variable);
                    SetVariable(null, SetReason.PropertyChanged);
                    return;
                }
                if (childProperty == MandatoryPropertyDescriptor)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(this.Mandatory);
                    SetMandatory(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            /// <summary>
            /// Maps a child to its collection metadata by the same property match AddExpression
            /// uses.
            /// </summary>
            protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                PropertyDescriptors.PropertyDescriptor childProperty = child.AssociatedProperty.AsPropertyDescriptor;
                if (childProperty == VariablePropertyDescriptor)
                {
                    return VariableCollectionMetadata;
                }
                if (childProperty == MandatoryPropertyDescriptor)
                {
                    return MandatoryCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// Each of this class's expression properties adds its own mandatory messages; other
            /// properties go to the base implementation.
            /// </summary>
            public override void ValidateMandatoryOfExpression(PropertyDescriptors.IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                PropertyDescriptors.PropertyDescriptor property = exprProperty.AsPropertyDescriptor;
                if (property == VariablePropertyDescriptor)
                {
                    VariablePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                if (property == MandatoryPropertyDescriptor)
                {
                    MandatoryPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
            #endregion

            #region Default Values
            #region "Mandatory"
            /// <summary>
            /// The default is expression text, so an unset Mandatory is treated as the literal
            /// False.
            /// </summary>
            public string MandatoryDefaultValue
            {
                get
                {
                    var value = "False";
                    return value;
                }
            }
            #endregion

            #region "EffectiveWidth"
            /// <summary>
            /// Pixel is the default unit for the effective width.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue
            {
                get
                {
                    var value = BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Pixel;
                    return value;
                }
            }
            #endregion

            #region "EffectiveMarginLeft"
            /// <summary>
            /// Pixel is likewise the default unit for the effective left margin.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue
            {
                get
                {
                    var value = BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Pixel;
                    return value;
                }
            }
            #endregion
            #endregion
        }
        #endregion
    }
}
