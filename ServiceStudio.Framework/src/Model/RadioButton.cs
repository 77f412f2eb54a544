/*
 * Models a radio-button widget for a web screen editor, holding its name, layout strings, two
 * expression slots (Variable and SelectedValue) and a single OnChange event child. Each stored
 * value has a private field, reached through a pair of static getter and setter delegates, with
 * metadata and property descriptors built from those delegates. Expressions attach and detach
 * through AddExpression and RemoveExpression, which route on the expression's property descriptor
 * and pass anything unmatched to the base class. The allowed type of each expression is worked out
 * in two passes: a default of Any, then a narrowing once Variable is bound, so SelectedValue must
 * match Variable's type. Every public constructor takes the write lock, sets the name, fills
 * defaults and runs OnAfterInit. OnAfterInit creates the OnChange child, refreshes layout state
 * and sets the style class.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;


namespace ServiceStudio.Model {
public static partial class WebWidgets {

    public sealed partial class RadioButton : AbstractTopLevelWidgetWithParentEditRecord, IRadioButton, IParent<WebWidgetEvents.OnChange> {
        #region Model Details
        /// <summary>
        /// Only the Name entry passes true as its third argument; the other seven pass false there.
        /// </summary>
        private static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
        private static readonly PropertyMetadata VariablePropertyMetadata = new PropertyMetadata("Variable", "Variable", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
        private static readonly PropertyMetadata SelectedValuePropertyMetadata = new PropertyMetadata("SelectedValue", "Value", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
        private static readonly PropertyMetadata WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        private static readonly PropertyMetadata MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        private static readonly PropertyMetadata MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        /// <summary>
        /// Both Effective entries pass null as the display name and true as the last boolean,
        /// unlike the four user-facing entries above them.
        /// </summary>
        private static readonly PropertyMetadata EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        private static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
        #endregion

        #region Model Get/Set
        private string _name;
        /// <summary>
        /// Static delegates, not instance lambdas, so all instances share one getter and setter per
        /// field and the descriptors below can read and write the field without reflection.
        /// </summary>
        private static readonly System.Func<RadioButton, string> _nameGetter = (RadioButton obj) => obj._name;
        private static readonly System.Action<RadioButton, string> _nameSetter = (RadioButton obj, string val) => obj._name = val;
        private string _width;
        private static readonly System.Func<RadioButton, string> _widthGetter = (RadioButton obj) => obj._width;
        private static readonly System.Action<RadioButton, string> _widthSetter = (RadioButton obj, string val) => obj._width = val;
        private string _marginLeft;
        private static readonly System.Func<RadioButton, string> _marginLeftGetter = (RadioButton obj) => obj._marginLeft;
        private static readonly System.Action<RadioButton, string> _marginLeftSetter = (RadioButton obj, string val) => obj._marginLeft = val;
        private string _marginTop;
        private static readonly System.Func<RadioButton, string> _marginTopGetter = (RadioButton obj) => obj._marginTop;
        private static readonly System.Action<RadioButton, string> _marginTopSetter = (RadioButton obj, string val) => obj._marginTop = val;
        /// <summary>
        /// Starts as the enum's default value until InitializeDefaultValues runs.
        /// </summary>
        private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
        private static readonly System.Func<RadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthGetter = (RadioButton obj) => obj._effectiveWidth;
        private static readonly System.Action<RadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> _effectiveWidthSetter = (RadioButton obj, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType val) => obj._effectiveWidth = val;
        private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
        private static readonly System.Func<RadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftGetter = (RadioButton obj) => obj._effectiveMarginLeft;
        private static readonly System.Action<RadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> _effectiveMarginLeftSetter = (RadioButton obj, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType val) => obj._effectiveMarginLeft = val;
        /// <summary>
        /// Holds the single OnChange event child, created in OnAfterInit rather than in the
        /// constructors.
        /// </summary>
        private WebWidgetEvents.OnChange _onChange;
        private static readonly System.Func<RadioButton, WebWidgetEvents.OnChange> _onChangeGetter = (RadioButton obj) => obj._onChange;
        private static readonly System.Action<RadioButton, WebWidgetEvents.OnChange> _onChangeSetter = (RadioButton obj, WebWidgetEvents.OnChange val) => obj._onChange = val;

        /// <summary>
        /// Describes the slot the OnChange child lives in, with OnChange.Kind as its element kind;
        /// both IParent members below and GetChildCollectionMetadataForKind return this same
        /// instance.
        /// </summary>
        internal static readonly CollectionMetadata OnChangeCollectionMetadata = new CollectionMetadata(CollectionIndex.OnChange, nameof(OnChange), false, false, true, true, false, false, false, null, "All", false, typeof(WebWidgetEvents.OnChange.Kind), false, false, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Returns the same metadata whatever child is passed, since this widget has only one
        /// OnChange slot.
        /// </summary>
        CollectionMetadata IParent<WebWidgetEvents.OnChange>.GetChildCollectionMetadata(WebWidgetEvents.OnChange child) => OnChangeCollectionMetadata;
        /// <summary>
        /// Wraps the single OnChange field in a sequence, so callers see a collection of at most
        /// one item, built fresh on each call.
        /// </summary>
        ISSCollection<WebWidgetEvents.OnChange> IParent<WebWidgetEvents.OnChange>.GetChildCollection(WebWidgetEvents.OnChange child) => Collections.ToSSSequence(OnChange);


        /// <summary>
        /// Resolves a child kind to its slot; the OnChange case matches by reference against the
        /// singleton kind instance, and any other kind goes to the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind == WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.OnChange.Kind>.Instance) return OnChangeCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        private AbstractExpression _variable;
        private static readonly System.Func<RadioButton, AbstractExpression> _variableGetter = (RadioButton obj) => obj._variable;
        private static readonly System.Action<RadioButton, AbstractExpression> _variableSetter = (RadioButton obj, AbstractExpression val) => obj._variable = val;
        /// <summary>
        /// Metadata for the Variable slot, returned by Expressions and GetExpressionCollectionId
        /// and keyed by CollectionIndex.Variable.
        /// </summary>
        internal static readonly CollectionMetadata VariableCollectionMetadata = new CollectionMetadata(CollectionIndex.Variable, nameof(Variable), false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
        private AbstractExpression _selectedValue;
        private static readonly System.Func<RadioButton, AbstractExpression> _selectedValueGetter = (RadioButton obj) => obj._selectedValue;
        private static readonly System.Action<RadioButton, AbstractExpression> _selectedValueSetter = (RadioButton obj, AbstractExpression val) => obj._selectedValue = val;
        /// <summary>
        /// The name passed here is "Value", matching the label in SelectedValuePropertyDescriptor,
        /// not the C# property name SelectedValue.
        /// </summary>
        internal static readonly CollectionMetadata SelectedValueCollectionMetadata = new CollectionMetadata(CollectionIndex.SelectedValue, "Value", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
        public AbstractExpression Variable { get { return _variable; } }
        /// <summary>
        /// Takes expression text rather than an expression object and hands it to
        /// AbstractExpression.SetExpression with the Variable descriptor; that call drives the
        /// attach path that ends in AddExpression.
        /// </summary>
        public void SetVariable(string value) {
            AbstractExpression.SetExpression(this, VariablePropertyDescriptor, value);
        }
        public AbstractExpression SelectedValue { get { return _selectedValue; } }
        /// <summary>
        /// Same path as SetVariable, routed through the SelectedValue descriptor.
        /// </summary>
        public void SetSelectedValue(string value) {
            AbstractExpression.SetExpression(this, SelectedValuePropertyDescriptor, value);
        }

        /// <summary>
        /// Lists every expression slot of this widget: the two declared here first, then the
        /// Visible and Enabled slots from the base class, four in all.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> Expressions {
            get {
                yield return VariableCollectionMetadata;
                yield return SelectedValueCollectionMetadata;
                yield return AbstractTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                yield return AbstractTopLevelWidgetWithParentEditRecord.EnabledCollectionMetadata;
            }
        }

        /// <summary>
        /// Matches on the descriptors' CollectionIndex values; for any other index, such as Visible
        /// or Enabled, the base class answers.
        /// </summary>
        public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex) {
            if (expressionIndex == VariablePropertyDescriptor.CollectionIndex)
                return Variable;
            if (expressionIndex == SelectedValuePropertyDescriptor.CollectionIndex)
                return SelectedValue;
            return base.GetExpression(expressionIndex);
        }

        /// <summary>
        /// Attaching is one expression per slot: the debug check asserts the slot is empty before
        /// the child is stored, then OnAfterChildAdded runs only once the field holds the child.
        /// </summary>
        protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child) {
            PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
            if (property == VariablePropertyDescriptor) {
                // The setter overload taking an expression and a SetReason is not the string
                // overload above; it stores the expression object directly.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Variable); SetVariable(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }
            if (property == SelectedValuePropertyDescriptor) {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(SelectedValue); SetSelectedValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }
            // Expressions for descriptors not declared here, such as Visible and Enabled, are
            // stored by the base class.
            base.AddExpression(child);
        }

        /// <summary>
        /// Mirror of AddExpression: asserts the slot is filled, then clears it to null; no
        /// after-removal hook is called here.
        /// </summary>
        protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child) {
            PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
            if (property == VariablePropertyDescriptor) {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(Variable); SetVariable((AbstractExpression)null, SetReason.PropertyChanged);
                return;
            }
            if (property == SelectedValuePropertyDescriptor) {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(SelectedValue); SetSelectedValue((AbstractExpression)null, SetReason.PropertyChanged);
                return;
            }
            base.RemoveExpression(child);
        }

        /// <summary>
        /// Maps an expression back to its slot metadata by descriptor, returning the same objects
        /// that Expressions lists.
        /// </summary>
        protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child) {
            PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
            if (property == VariablePropertyDescriptor)
                return VariableCollectionMetadata;
            if (property == SelectedValuePropertyDescriptor)
                return SelectedValueCollectionMetadata;
            return base.GetExpressionCollectionId(child);
        }

        /// <summary>
        /// Narrows the result only once Variable is bound; while Variable is null, both slots keep
        /// whatever GetRequiredExpressionTypes set, which is Any for the two declared here.
        /// </summary>
        private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result) {
            if (Variable != null) {
                if (exprProperty == VariablePropertyDescriptor) {
                    // Offers every basic type of the owning space that is neither generic nor
                    // rejected by IsConstantDbType, each wrapped as an ExpressionTypeReference.
                    result = new RequiredTypes(OwnerESpace.BasicTypes
                        .Where(t => !(t is AbstractGenericType) && ModelExtensions.IsConstantDbType(t))
                        .Select(t => new ExpressionTypeReference(t)), false);
                    // Returns early so the SelectedValue check below cannot also run for the
                    // Variable descriptor.
                    return;
                }
                if (exprProperty == SelectedValuePropertyDescriptor) {
                    // Ties SelectedValue to the bound variable's type: if Variable is an Integer
                    // expression, SelectedValue must also be Integer.
                    result = new RequiredTypes(Variable.Type, false);
                }
            }
        }

        /// <summary>
        /// First sets a default (Any for Variable and SelectedValue, the base result for any other
        /// slot), then lets GetRequiredExpressionTypesOverride replace it; the override also runs
        /// for base slots but changes only the two declared here.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
            PropertyDescriptor property = exprProperty.AsPropertyDescriptor;
            RequiredTypes result;
            if (property == VariablePropertyDescriptor)
                result = RequiredTypes.Any;
            else if (property == SelectedValuePropertyDescriptor)
                result = RequiredTypes.Any;
            else
                result = base.GetRequiredExpressionTypes(exprProperty);
            // Must run after the default is chosen, because it only overwrites result in the cases
            // it matches and otherwise leaves it as set above.
            GetRequiredExpressionTypesOverride(exprProperty, ref result);
            return result;
        }

        /// <summary>
        /// Each declared slot reports its own mandatory-value messages through its descriptor;
        /// other slots go to the base class, and only one branch runs per call.
        /// </summary>
        public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, System.Action<VerifyMessage> addMessage) {
            PropertyDescriptor property = exprProperty.AsPropertyDescriptor;
            if (property == VariablePropertyDescriptor) {
                VariablePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                return;
            }
            if (property == SelectedValuePropertyDescriptor) {
                SelectedValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                return;
            }
            base.ValidateMandatoryOfExpression(exprProperty, addMessage);
        }
        #endregion

        #region Model Generated from details
        /// <summary>
        /// Reads and writes the name through Name and SetName; its default-value function always
        /// yields null.
        /// </summary>
        private static readonly NamePropertyDescriptor<RadioButton> NamePropertyDescriptor = new NamePropertyDescriptor<RadioButton>(new PropertyDescriptorInfo(PropertyType.Name, nameof(Name), "Name", null, null, false, false, false, true, true, false, false, obj=>null), o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));

        /// <summary>
        /// The only public descriptor here, built as the Variable-specific subtype; it has no
        /// setter, so a value arrives only through SetVariable and the expression attach path.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<RadioButton> VariablePropertyDescriptor = new VariableExpressionPropertyDescriptor<RadioButton>(new PropertyDescriptorInfo(PropertyType.Variable, nameof(Variable), "Variable", null, null, false, false, false, true, true, false, false, obj=>null), o => VariablePropertyMetadata, obj => obj.Variable, null, null, CollectionIndex.Variable, VariablePropertyMetadata);
        /// <summary>
        /// Also has no setter, so values come only through SetSelectedValue and AddExpression.
        /// </summary>
        private static readonly ExpressionPropertyDescriptor<RadioButton> SelectedValuePropertyDescriptor = new ExpressionPropertyDescriptor<RadioButton>(new PropertyDescriptorInfo(PropertyType.Value, nameof(SelectedValue), "Value", null, null, false, false, false, true, true, false, false, obj=>null), o => SelectedValuePropertyMetadata, obj => obj.SelectedValue, null, null, CollectionIndex.SelectedValue, SelectedValuePropertyMetadata, false);
        private static readonly WidthPropertyDescriptor<RadioButton> WidthPropertyDescriptor = new WidthPropertyDescriptor<RadioButton>(new PropertyDescriptorInfo(PropertyType.Width, nameof(Width), "Width", null, null, false, false, false, true, false, true, false, obj=>null), o => WidthPropertyMetadata, obj => obj.Width, (obj, val) => obj.Width = val);
        private static readonly HorizontalMarginPropertyDescriptor<RadioButton> MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<RadioButton>(new PropertyDescriptorInfo(PropertyType.MarginLeft, nameof(MarginLeft), "Margin Left", null, null, false, false, false, true, false, true, false, obj=>null), o => MarginLeftPropertyMetadata, obj => obj.MarginLeft, (obj, val) => obj.MarginLeft = val);
        private static readonly VerticalMarginPropertyDescriptor<RadioButton> MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<RadioButton>(new PropertyDescriptorInfo(PropertyType.MarginTop, nameof(MarginTop), "Margin Top", null, null, false, false, false, true, false, true, false, obj=>null), o => MarginTopPropertyMetadata, obj => obj.MarginTop, (obj, val) => obj.MarginTop = val);
        /// <summary>
        /// The default-value function casts the object to RadioButton, so it expects to be used
        /// only with RadioButton instances.
        /// </summary>
        private static readonly EnumPropertyDescriptor<RadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType> EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<RadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(new PropertyDescriptorInfo(PropertyType.EnumConstantExpr, nameof(EffectiveWidth), nameof(EffectiveWidth), null, null, false, false, false, false, false, false, false, obj => ((RadioButton)obj).EffectiveWidthDefaultValue), o => EffectiveWidthPropertyMetadata, obj => obj.EffectiveWidth, (obj, val) => obj.EffectiveWidth = val);
        private static readonly EnumPropertyDescriptor<RadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<RadioButton, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(new PropertyDescriptorInfo(PropertyType.EnumConstantExpr, nameof(EffectiveMarginLeft), nameof(EffectiveMarginLeft), null, null, false, false, false, false, false, false, false, obj => ((RadioButton)obj).EffectiveMarginLeftDefaultValue), o => EffectiveMarginLeftPropertyMetadata, obj => obj.EffectiveMarginLeft, (obj, val) => obj.EffectiveMarginLeft = val);
        #endregion

        #region Layout Properties
        /// <summary>
        /// Default used by InitializeDefaultValues when EffectiveWidth holds Null.
        /// </summary>
        public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Null; } }
        public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Null; } }
        #endregion

        #region Constructors
        /// <summary>
        /// Fills only values still unset: Width when null, and the two Effective enums when they
        /// equal Null, so values already present are kept.
        /// </summary>
        private void InitializeDefaultValues() {
            if (Width == null)
                Width = WidthDefaultValue;
            if (EffectiveWidth == BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Null)
                EffectiveWidth = EffectiveWidthDefaultValue;
            if (EffectiveMarginLeft == BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Null)
                EffectiveMarginLeft = EffectiveMarginLeftDefaultValue;
        }

        /// <summary>
        /// One overload per listed parent type; each casts its parent to
        /// IParent&lt;AbstractTopLevelWidget&gt; and forwards to the general constructor below.
        /// </summary>
        public RadioButton(Nodes.AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
        public RadioButton(CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
        public RadioButton(AbstractCell parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
        public RadioButton(AbstractContainer parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
        public RadioButton(IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
        public RadioButton(ListRecords parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
        public RadioButton(Link parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
        public RadioButton(EmailLink parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
        public RadioButton(Placeholder parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
        public RadioButton(PlaceholderArgument parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) { }
        /// <summary>
        /// The base constructor runs before the lock is taken; everything after it happens under
        /// the write lock.
        /// </summary>
        public RadioButton(IParent<AbstractTopLevelWidget> parent, string name) : base(parent) {
            // The finally block releases the lock even if SetName, the defaults or OnAfterInit
            // throws.
            EnterWriteLock();
            try {
                SetName(name);
                // Runs after SetName and before OnAfterInit, so the init hooks see the defaults
                // filled in.
                InitializeDefaultValues();
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }
        #endregion

        #region OnAfterInit
        /// <summary>
        /// Order: base init first, then the OnChange child is created, layout caches are
        /// invalidated and the grid layout is told, and the style is set last.
        /// </summary>
        public override void OnAfterInit() {
            base.OnAfterInit();
            // The new OnChange gets this widget as its parent and is not kept in a local variable
            // here.
            new WebWidgetEvents.OnChange(this);
            InvalidateLayoutCacheProperties();
            GridLayout.OnAfterWidgetInit();
            ExtraOnAfterInit();
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Sets neither the name nor defaults and does not call OnAfterInit, so no OnChange child
        /// or style is set up by this constructor.
        /// </summary>
        private RadioButton(BridaNia.ObjectKeys.ObjectKey key) : base(key) { } // New object creation

        [ModelAPIConstructor]
        internal RadioButton(IParent<AbstractTopLevelWidget> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent, key) {
            EnterWriteLock();
            try {
                SetName(name);
                InitializeDefaultValues();
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }
        #endregion

        /// <summary>
        /// Called at the end of every OnAfterInit, so any earlier Style value is replaced by
        /// "radio-button" each time initialisation runs.
        /// </summary>
        private void ExtraOnAfterInit() {
            Style = "radio-button";
        }
    }
}
}
