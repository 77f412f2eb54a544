/*
 * Models a check box widget in the editor's object model. It holds a name, a Boolean "Variable"
 * expression, width and margin strings, and two "effective" layout enums. A static constructor
 * builds metadata and descriptors once, and generic editing, lookup and validation code reads and
 * writes each property through them. The two effective-value setters take the write lock, record a
 * change through Operations.CreateChangeField with the static getter and setter delegates, assign
 * the field and raise OnPropertyUpdate, in that order. The Variable expression is kept as a
 * one-item child collection: collection, expression and add/remove overrides match on
 * VariablePropertyDescriptor and pass any other request to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using ServiceStudio.Verify;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Expressions;
using ancestorsAndDescendants = ServiceStudio.Model.WebWidgets;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using System.Diagnostics;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class CheckBox: ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation, BridaNia.Model.UI.Web.Widgets.ICheckBoxWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ICheckBox, ServiceStudio.PluginAPI.Model.UI.Legacy.ICheckBox
        {
            /// <summary>
            /// Cached grid layout helper; null until GridLayout is first read, and reset to null by
            /// InvalidateGridLayout so the next read builds a fresh one.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Cached result of Properties; null until first read, then holds the base descriptors
            /// followed by this class's seven.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Static non-capturing delegates that can reach the private backing fields; the set
            /// methods pass them to Operations.CreateChangeField, and because they are built once
            /// per type every change reuses the same instances.
            /// </summary>
            private static readonly Func<CheckBox, EffectiveMarginLeftType> _effectiveMarginLeftGetter = obj => obj._effectiveMarginLeft;
            private static readonly Func<CheckBox, EffectiveWidthType> _effectiveWidthGetter = obj => obj._effectiveWidth;
            private static readonly Func<CheckBox, string> _marginLeftGetter = obj => obj._marginLeft;
            private static readonly Func<CheckBox, string> _marginTopGetter = obj => obj._marginTop;
            private static readonly Func<CheckBox, string> _nameGetter = obj => obj._name;
            private static readonly Func<CheckBox, AbstractExpression> _variableGetter = obj => obj._variable;
            private static readonly Func<CheckBox, string> _widthGetter = obj => obj._width;
            /// <summary>
            /// Setter counterparts of the getters above, handed to CreateChangeField together with
            /// them so the change record can both read and write the field.
            /// </summary>
            private static readonly Action<CheckBox, EffectiveMarginLeftType> _effectiveMarginLeftSetter = (obj, val) => obj._effectiveMarginLeft = val;
            private static readonly Action<CheckBox, EffectiveWidthType> _effectiveWidthSetter = (obj, val) => obj._effectiveWidth = val;
            private static readonly Action<CheckBox, string> _marginLeftSetter = (obj, val) => obj._marginLeft = val;
            private static readonly Action<CheckBox, string> _marginTopSetter = (obj, val) => obj._marginTop = val;
            private static readonly Action<CheckBox, string> _nameSetter = (obj, val) => obj._name = val;
            private static readonly Action<CheckBox, AbstractExpression> _variableSetter = (obj, val) => obj._variable = val;
            private static readonly Action<CheckBox, string> _widthSetter = (obj, val) => obj._width = val;
            /// <summary>
            /// Per-property metadata, filled once by the static constructor and passed to
            /// OnPropertyUpdate and to the descriptors' metadata lambdas.
            /// </summary>
            public static readonly PropertyMetadata EffectiveMarginLeftPropertyMetadata;
            public static readonly PropertyMetadata EffectiveWidthPropertyMetadata;
            public static readonly PropertyMetadata MarginLeftPropertyMetadata;
            public static readonly PropertyMetadata MarginTopPropertyMetadata;
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata VariablePropertyMetadata;
            public static readonly PropertyMetadata WidthPropertyMetadata;
            /// <summary>
            /// Describes the single-slot collection that holds the Variable expression; it is
            /// reported by ChildCollections, Expressions and GetExpressionCollectionId.
            /// </summary>
            public static readonly CollectionMetadata VariableCollectionMetadata;
            /// <summary>
            /// Descriptors that editing and validation code uses to read, write and check each
            /// property; all seven are appended to Properties and matched by name in
            /// GetPropertyByName.
            /// </summary>
            public static readonly EnumPropertyDescriptor<CheckBox, EffectiveMarginLeftType> EffectiveMarginLeftPropertyDescriptor;
            public static readonly EnumPropertyDescriptor<CheckBox, EffectiveWidthType> EffectiveWidthPropertyDescriptor;
            public static readonly HorizontalMarginPropertyDescriptor<CheckBox> MarginLeftPropertyDescriptor;
            public static readonly VerticalMarginPropertyDescriptor<CheckBox> MarginTopPropertyDescriptor;
            public static readonly NamePropertyDescriptor<CheckBox> NamePropertyDescriptor;
            public static readonly VariableExpressionPropertyDescriptor<CheckBox> VariablePropertyDescriptor;
            public static readonly WidthPropertyDescriptor<CheckBox> WidthPropertyDescriptor;
            // Set as the sibling RadioButton, a widget with the same name, variable and layout properties, sets them.
            static CheckBox()
            {
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);
                VariablePropertyMetadata = new PropertyMetadata("Variable", "Variable", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
                WidthPropertyMetadata = new PropertyMetadata("Width", "Width", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginLeftPropertyMetadata = new PropertyMetadata("MarginLeft", "MarginLeft", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                MarginTopPropertyMetadata = new PropertyMetadata("MarginTop", "MarginTop", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
                // Unlike the five metadata entries above, the two effective values pass null as
                // the second argument and true in the last boolean position before the trailing
                // null.
                EffectiveWidthPropertyMetadata = new PropertyMetadata("EffectiveWidth", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                EffectiveMarginLeftPropertyMetadata = new PropertyMetadata("EffectiveMarginLeft", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
                // Binds CollectionIndex.Variable to AbstractExpressionKind, the same kind
                // AcceptsKindInCollection requires for this collection.
                VariableCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Variable, "Variable", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);
                // Name has no public setter, so the descriptor's write delegate calls SetName,
                // which records the change as PropertyChanged.
                NamePropertyDescriptor = new NamePropertyDescriptor<CheckBox>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null), o => NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val));
                // Passes no setter delegates; instead it carries CollectionIndex.Variable and the
                // Variable metadata, and the collection overrides below compare against that index
                // and against this descriptor instance.
                VariablePropertyDescriptor = new VariableExpressionPropertyDescriptor<CheckBox>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Variable, "Variable", "Variable", null, null, false, false, false, true, true, false, false, obj => null), o => VariablePropertyMetadata, obj => obj.Variable, null, null, BridaNia.Model.Implementation.CollectionIndex.Variable, VariablePropertyMetadata);
                WidthPropertyDescriptor = new WidthPropertyDescriptor<CheckBox>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Width, "Width", "Width", null, null, false, false, false, true, false, true, false, obj => null), o => WidthPropertyMetadata, obj => obj.Width, (obj, val) => obj.Width = val);
                MarginLeftPropertyDescriptor = new HorizontalMarginPropertyDescriptor<CheckBox>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MarginLeft, "MarginLeft", "Margin Left", null, null, false, false, false, true, false, true, false, obj => null), o => MarginLeftPropertyMetadata, obj => obj.MarginLeft, (obj, val) => obj.MarginLeft = val);
                MarginTopPropertyDescriptor = new VerticalMarginPropertyDescriptor<CheckBox>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.MarginTop, "MarginTop", "Margin Top", null, null, false, false, false, true, false, true, false, obj => null), o => MarginTopPropertyMetadata, obj => obj.MarginTop, (obj, val) => obj.MarginTop = val);
                // The default-value lambda receives the object untyped, casts it to CheckBox and
                // reads EffectiveWidthDefaultValue, which returns Auto; a non-CheckBox argument
                // would throw InvalidCastException.
                EffectiveWidthPropertyDescriptor = new EnumPropertyDescriptor<CheckBox, EffectiveWidthType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumConstantExpr, "EffectiveWidth", "EffectiveWidth", null, null, false, false, false, false, false, false, false, obj => ((CheckBox)obj).EffectiveWidthDefaultValue), o => EffectiveWidthPropertyMetadata, obj => obj.EffectiveWidth, (obj, val) => obj.EffectiveWidth = val);
                // Same pattern as the line above: the default is read from
                // EffectiveMarginLeftDefaultValue, which returns Auto.
                EffectiveMarginLeftPropertyDescriptor = new EnumPropertyDescriptor<CheckBox, EffectiveMarginLeftType>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EnumConstantExpr, "EffectiveMarginLeft", "EffectiveMarginLeft", null, null, false, false, false, false, false, false, false, obj => ((CheckBox)obj).EffectiveMarginLeftDefaultValue), o => EffectiveMarginLeftPropertyMetadata, obj => obj.EffectiveMarginLeft, (obj, val) => obj.EffectiveMarginLeft = val);
            }
            /// <summary>
            /// Backing fields; the static getter and setter delegates reach them, and the two
            /// effective values are written here only by their set methods.
            /// </summary>
            private string _name;
            private string _width;
            private string _marginLeft;
            private string _marginTop;
            private EffectiveWidthType _effectiveWidth;
            private EffectiveMarginLeftType _effectiveMarginLeft;
            private AbstractExpression _variable;
            /// <summary>
            /// Writes EffectiveWidth only when the value differs; setting the current value takes
            /// no lock, records nothing and raises no notification. The reason argument is not read
            /// in this body.
            /// </summary>
            private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
            {
                if(_effectiveWidth != value)
                {
                    // The lock is taken before the change record is created so that recording and
                    // assignment happen together under it.
                    this.EnterWriteLock();
                    try
                    {
                        // Runs while _effectiveWidth still holds the old value, so the getter
                        // passed here reads the value from before the change; moving the
                        // assignment above this call would change what it reads.
                        Operations.CreateChangeField<ancestorsAndDescendants.CheckBox, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(this
                            , _effectiveWidthGetter
                            , _effectiveWidthSetter
                            , EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveWidth = value;
                        // Notifies listeners only after the field holds the new value, so a
                        // handler reading EffectiveWidth sees the update.
                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally
                    {
                        // Releasing in finally means an exception from the change record or from a
                        // notification handler still releases the write lock.
                        this.ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Same sequence as SetEffectiveWidth: compare, lock, record the change with the old
            /// value still in place, assign, notify, and release in finally. An equal value returns
            /// at once.
            /// </summary>
            private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
            {
                if(_effectiveMarginLeft != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField<ancestorsAndDescendants.CheckBox, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(this
                            , _effectiveMarginLeftGetter
                            , _effectiveMarginLeftSetter
                            , EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        _effectiveMarginLeft = value;
                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Read-only here; the name changes only through SetName, which the Name descriptor
            /// also uses.
            /// </summary>
            public override sealed string Name
            {
                get
                {
                    return _name;
                }
            }
            /// <summary>
            /// Shortcut that always tags the change as PropertyChanged before handing it to the
            /// two-argument overload.
            /// </summary>
            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Width and the two margins are kept as strings; each setter passes the value on to
            /// its set method with reason PropertyChanged instead of writing the field directly.
            /// </summary>
            public string Width
            {
                get
                {
                    return _width;
                }
                set
                {
                    SetWidth(value, SetReason.PropertyChanged);
                }
            }
            public string MarginLeft
            {
                get
                {
                    return _marginLeft;
                }
                set
                {
                    SetMarginLeft(value, SetReason.PropertyChanged);
                }
            }
            public string MarginTop
            {
                get
                {
                    return _marginTop;
                }
                set
                {
                    SetMarginTop(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// The setter goes through SetEffectiveWidth, so assigning the same value again is a
            /// no-op.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
            {
                get
                {
                    return _effectiveWidth;
                }
                set
                {
                    SetEffectiveWidth(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// The setter goes through SetEffectiveMarginLeft, with the same equal-value
            /// short-circuit.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
            {
                get
                {
                    return _effectiveMarginLeft;
                }
                set
                {
                    SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Double dispatch: because this is CheckBox, visitor.Visit(this) binds to the
            /// visitor's CheckBox overload.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor)
                                { visitor.Visit(this); }
            /// <summary>
            /// Returns the visitor's OnEnter result for this widget; the recursive visitor decides
            /// from that result how to continue.
            /// </summary>
            [DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
                                { return visitor.OnEnter(this); }
            /// <summary>
            /// Exit counterpart of CallOnEnterOfVisitor, binding to the visitor's CheckBox OnExit
            /// overload.
            /// </summary>
            [DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
                                { visitor.OnExit(this); }

            /// <summary>
            /// Built on first read and cached. ToArray fixes the list, so later reads do not run
            /// Concat again and always return the same array: base descriptors first, then Name,
            /// Variable, Width, MarginLeft, MarginTop, EffectiveWidth, EffectiveMarginLeft.
            /// </summary>
            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if(properties == null)
                    {
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]
                        {
                            NamePropertyDescriptor,
                            VariablePropertyDescriptor,
                            WidthPropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor
                        })
                        .ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks this class's descriptors first, then asks the base class. If a base
            /// descriptor had one of these names, this method would return the CheckBox descriptor
            /// even though Properties lists the base one earlier. Comparison is ordinal string
            /// equality.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if(name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                if(name == VariablePropertyDescriptor.Name)
                {
                    return VariablePropertyDescriptor;
                }
                if(name == WidthPropertyDescriptor.Name)
                {
                    return WidthPropertyDescriptor;
                }
                if(name == MarginLeftPropertyDescriptor.Name)
                {
                    return MarginLeftPropertyDescriptor;
                }
                if(name == MarginTopPropertyDescriptor.Name)
                {
                    return MarginTopPropertyDescriptor;
                }
                if(name == EffectiveWidthPropertyDescriptor.Name)
                {
                    return EffectiveWidthPropertyDescriptor;
                }
                if(name == EffectiveMarginLeftPropertyDescriptor.Name)
                {
                    return EffectiveMarginLeftPropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }


            /// <summary>
            /// Base checks run first, so their messages come before the CheckBox ones. After them
            /// come the Variable expression, a minimum width of 0, and the format of width and both
            /// margins. Name and the effective values get no check of their own here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                VariablePropertyDescriptor.Validate(this, addMessage);
                // Checks the minimum before the general value check, so a width below 0 can
                // produce its own message in addition to any from ValidateValue.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
            }


            /// <summary>
            /// Replaces whatever value it is given with MarginLeft alone; it does not combine with
            /// the incoming flags.
            /// </summary>
            private void SupportedGridDimensionsOverride(ref Dimension dimension)
            {
                dimension = Dimension.MarginLeft;
            }

            /// <summary>
            /// Starts from Width | MarginLeft | MarginTop, but the override then assigns
            /// MarginLeft, so for example Width|MarginLeft|MarginTop in gives MarginLeft out, and
            /// that is the only result this getter returns.
            /// </summary>
            public Dimension SupportedGridDimensions
            {
                get
                {
                    Dimension dimension =
                        Dimension.Width |
                        Dimension.MarginLeft |
                        Dimension.MarginTop;
                    SupportedGridDimensionsOverride(ref dimension);
                    return dimension;
                }
            }

            /// <summary>
            /// An empty string is the width default; validation of Width runs against whatever
            /// string is stored.
            /// </summary>
            public string WidthDefaultValue
            {
                get
                {
                    return string.Empty;
                }
            }

            /// <summary>
            /// Built lazily from this widget by AbstractGridLayoutHelper.CreateInstance and reused
            /// until InvalidateGridLayout clears it.
            /// </summary>
            public global::ServiceStudio.Model.AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    if (gridLayout == null)
                    {
                        gridLayout = global::ServiceStudio.Model.AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }
            /// <summary>
            /// Dropping the cache forces the next GridLayout read to build a new helper from the
            /// widget's current state.
            /// </summary>
            public void InvalidateGridLayout()
            {
                gridLayout = null;
            }
            /// <summary>
            /// The generic parameter is named Type, so typeof(Type) is the requested type argument,
            /// not System.Type. The method yields the collections that may hold objects of that
            /// type, here or deeper. It is an iterator, so nothing runs, not even the final check,
            /// until it is enumerated.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // An Argument request yields only the OnChange collection.
                if(typeof(Type) == typeof(Argument))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject yields three collections, in the order Metadata,
                    // ExtendedProperties, OnChange.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // Types that can sit in both collections yield ExtendedProperties first, then
                    // OnChange.
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else
                {
                    // For any other type this method yields nothing; the type is instead passed to
                    // CheckIfTypeIsInTypesForESpaceElementSelector.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }

            }

            /// <summary>
            /// Counterpart that lists only the collections holding the type directly. Unlike the
            /// deep version, it has no Argument or IObjectWithTypeConversions branch, and
            /// IReferenceableElement yields ExtendedProperties but not OnChange.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if(typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                }
                else if(typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                }
                else
                {
                    // As in the deep version, an unmatched type yields nothing and goes to
                    // CheckIfTypeIsInTypesForESpaceElementSelector.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }

            }



            /// <summary>
            /// Yields seven collections in a fixed order: text resources, OnChange, extended
            /// properties, metadata, Variable, Visible, Enabled. Callers walking children see them
            /// in that order.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecordAndValidation.OnChangeCollectionMetadata;
                
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                
                    // Variable's collection is yielded between the inherited metadata collection
                    // and the Visible and Enabled expression collections.
                    yield return VariableCollectionMetadata;
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.EnabledCollectionMetadata;
                }
            }


            /// <summary>
            /// The Variable slot accepts a child only if it is an expression kind and that kind
            /// reports it is allowed in this widget. Both must hold, so a non-expression kind is
            /// rejected without calling IsAllowedIn.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if(collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return (childKind is AbstractExpressionKind) && childKind.IsAllowedIn(this);
                }
                else
                {
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            /// <summary>
            /// The Variable slot has no list of its own; its single expression is exposed as a
            /// sequence on request. Every other index is resolved by the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(
                BridaNia.Model.Implementation.CollectionIndex collectionIndex
                , bool skipUnloadedObjects)
            {

                if(collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return Variable.ToSSSequence();
                
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// The Variable slot is empty exactly when no expression is set.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {

                if(collectionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return Variable == null;
                
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// No setter here; the expression is changed through SetVariable(string), AddExpression
            /// or RemoveExpression.
            /// </summary>
            public AbstractExpression Variable
            {
                get
                {
                    return _variable;
                }
            }
            /// <summary>
            /// Hands the text to AbstractExpression.SetExpression together with the Variable
            /// descriptor, so the expression is created or updated through the shared expression
            /// path instead of by writing _variable here.
            /// </summary>
            public void SetVariable(string value)
            {
                AbstractExpression.SetExpression(this, VariablePropertyDescriptor, value);
            }

            /// <summary>
            /// Yields the three expression-holding collections, Variable, Visible and Enabled, in
            /// the same relative order as ChildCollections.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> Expressions
            {
                get
                {

                    yield return VariableCollectionMetadata;
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                    yield return ancestorsAndDescendants.AbstractTopLevelWidgetWithParentEditRecord.EnabledCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns Variable for its collection index; any other index, including Visible and
            /// Enabled, is answered by the base class.
            /// </summary>
            public override sealed AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {

                if(expressionIndex == VariablePropertyDescriptor.CollectionIndex)
                {
                    return Variable;
                }
                return base.GetExpression(expressionIndex);
            }
            /// <summary>
            /// An expression is routed by its associated property descriptor instance, compared by
            /// reference with VariablePropertyDescriptor.
            /// </summary>
            protected override sealed void AddExpression(AbstractExpression child)
            {

                if(child.AssociatedProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
                {
                    // Checks that the slot is empty first, so adding a second Variable expression
                    // is flagged instead of silently replacing the first.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(Variable);
                    SetVariable(child, SetReason.PropertyChanged);
                    // Runs the child-added hook only after the field holds the child, so the hook
                    // sees the expression in place.
                    OnAfterChildAdded(child);
                }
                else
                {
                    base.AddExpression(child);
                }
            }
            protected override sealed void RemoveExpression(AbstractExpression child)
            {

                // Removing asserts that an expression is present, then clears the slot to null;
                // other expressions go to the base class.
                if(child.AssociatedProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(Variable);
                    SetVariable(null, SetReason.PropertyChanged);
                }
                else
                {
                    base.RemoveExpression(child);
                }
            }
            /// <summary>
            /// Maps a Variable expression to its collection metadata; others are answered by the
            /// base class.
            /// </summary>
            protected override sealed CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {

                if(child.AssociatedProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
                {
                    return VariableCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// The Variable expression must evaluate to Boolean, resolved in the owning eSpace.
            /// Other expression properties take their required types from the base class.
            /// </summary>
            public override sealed RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes result;
                if(exprProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
                {
                    result = new RequiredTypes(OwnerESpace, BridaNia.RuntimeCommon.TypeKind.Boolean);
                
                }
                else
                {
                    result = base.GetRequiredExpressionTypes(exprProperty);
                }

                return result;
            }
            /// <summary>
            /// For Variable, the mandatory-value messages come from its descriptor; other
            /// expressions are checked by the base class.
            /// </summary>
            public override sealed void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {

                if(exprProperty.AsPropertyDescriptor == VariablePropertyDescriptor)
                {
                    VariablePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                }
                else
                {
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                }

            }

            /// <summary>
            /// Auto is the default for EffectiveWidth; the EffectiveWidth descriptor's
            /// default-value lambda reads this property.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue
            {
                get
                {

                    return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Auto;
                }
            }
            /// <summary>
            /// Auto is also the default for EffectiveMarginLeft, read by that descriptor's
            /// default-value lambda.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue
            {
                get
                {

                    return BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Auto;
                }
            }
        }
    }
}
