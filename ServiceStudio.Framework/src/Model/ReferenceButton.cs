/*
 * Holds a reference button's label and layout values in backing fields and exposes them to the
 * BridaNia widget signature interfaces. The explicit interface members forward to the public
 * properties, casting the implementation enums to the signature enums and mapping Style to
 * StyleClasses. Each public setter goes through a private Set method that normalizes string input
 * and returns early when nothing changed. Otherwise it takes the write lock, makes the undo call,
 * assigns the field and raises a property update. The label is kept as an expression child, and
 * the collection and expression lookups key on LabelPropertyDescriptor and defer every other index
 * to the base class. The property descriptor list and the grid layout helper are built on first
 * read and then cached.
 */
using BridaNia.RuntimeCommon;
using static BridaNia.Model.Enumerations.CultureExtensions;
#region Auto-Generated

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// A ReferenceButton is an ordinary button (equivalent to HTML button element) which is shown with a blue border and blue font color, and a white background color by default. Use Label to determine the text that is displayed to the user.
        /// </summary>
        public sealed partial class ReferenceButton : WebWidgets.AbstractReferenceSubmitWidget, BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature, BridaNia.Model.UI.IWidgetSignature
        {
            /// <summary>
            /// Cached helper, built on first read of GridLayout; null means it has not been built
            /// yet or InvalidateGridLayout has cleared it.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Cache for the Properties getter, filled once on first read and returned as the same
            /// array after that.
            /// </summary>
            private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // When TextResources is null, the null-conditional yields null and the
                    // coalesce returns an empty sequence, so callers can enumerate the result
                    // without a null check.
                    return this.TextResources?.Resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The signature-level Culture is converted with ToCultureInfo, from the statically
                // imported CultureExtensions, before the class's own CultureInfo overload is
                // called.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // The id and behavior are passed through unchanged.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            BridaNia.Model.Enumerations.EffectiveMarginLeftType BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.EffectiveMarginLeft
            {
                get
                {
                    // A plain enum cast converts by underlying number, so each member of the
                    // implementation enum must have the same numeric value as its counterpart in
                    // the signature enum. A member added to one enum must be added to the other
                    // with the same number.
                    return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)this.EffectiveMarginLeft;
                }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.EffectiveWidth
            {
                get
                {
                    // The same numeric-cast rule applies here between the two EffectiveWidthType
                    // enums.
                    return (BridaNia.Model.Enumerations.EffectiveWidthType)this.EffectiveWidth;
                }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.Example
            {
                get
                {
                    return this.Example;
                }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.Height
            {
                get
                {
                    return this.Height;
                }
            }

            bool BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.IsDefault
            {
                get
                {
                    return this.IsDefault;
                }
            }

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.Label
            {
                get
                {
                    return this.Label;
                }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.MarginLeft
            {
                get
                {
                    return this.MarginLeft;
                }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.MarginTop
            {
                get
                {
                    return this.MarginTop;
                }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.StyleClasses
            {
                get
                {
                    // The signature names this StyleClasses while the class stores it as Style,
                    // and this getter bridges the two names.
                    return this.Style;
                }
            }

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.Visible
            {
                get
                {
                    return this.Visible;
                }
            }

            string BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.Width
            {
                get
                {
                    return this.Width;
                }
            }

            System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IButtonWidgetSignature.ExtendedProperties
            {
                get
                {
                    // OfType keeps only the elements that implement IExtendedPropertySignature and
                    // skips nulls, so elements of any other type are dropped without an error.
                    return System.Linq.Enumerable.OfType<BridaNia.Model.IExtendedPropertySignature>(this.ExtendedProperties);
                }
            }

            sealed public override WebWidgets.AbstractReferenceSubmitWidgetKind AbstractReferenceSubmitWidgetKind
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return WebWidgets.AbstractReferenceSubmitWidgetKind<WebWidgets.ReferenceButton.Kind>.Instance; }
            }

            /// <summary>
            /// Stores a label expression. When the value is equal to the current label under !=,
            /// nothing happens: no lock is taken, no undo call is made and no update is raised.
            /// </summary>
            void SetLabel(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
            {
                if (_label != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // This call runs before the assignment, so the getter and setter delegates
                        // it receives are handed over while the field still holds the old label.
                        ServiceStudio.Undo.Operations.CreateChangeField<ReferenceButton, ServiceStudio.Expressions.AbstractExpression>(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                        _label = value;

                        // Unlike the string setters, this one raises the update only when
                        // SkipPropertyUpdate(value) is false. The field is changed and the undo
                        // call made either way.
                        if (!SkipPropertyUpdate(value))
                        {
                            this.OnPropertyUpdate(LabelPropertyMetadata);
                        }
                    }
                    finally
                    {
                        // The lock is released even when the undo call or the update handler
                        // throws. If the update handler throws, the new value stays assigned.
                        ExitWriteLock();
                    }
                }
            }


            void SetExample(string value, SetReason reason)
            {
                // Normalization runs before the comparison, so two inputs that normalize to the
                // same string as the stored one count as unchanged and cause no lock, undo call or
                // update.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_example != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ReferenceButton, string>(this, _exampleGetter, _exampleSetter, ExamplePropertyDescriptor.PropertyCSharpType);
                        _example = value;

                        this.OnPropertyUpdate(ExamplePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Follows the same normalize, compare, lock, undo-before-assign and update sequence as
            /// SetExample. SetMarginLeft, SetMarginTop and SetHeight repeat it for their own fields
            /// and metadata.
            /// </summary>
            void SetWidth(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_width != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ReferenceButton, string>(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                        _width = value;

                        this.OnPropertyUpdate(WidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetMarginLeft(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_marginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ReferenceButton, string>(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                        _marginLeft = value;

                        this.OnPropertyUpdate(MarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetMarginTop(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_marginTop != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ReferenceButton, string>(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                        _marginTop = value;

                        this.OnPropertyUpdate(MarginTopPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The enum setters skip string normalization and compare the values directly.
            /// Otherwise they follow the same lock, undo and update sequence as the string setters.
            /// </summary>
            void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
            {
                if (_effectiveWidth != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ReferenceButton, BridaNia.Model.Implementation.Enumerations.EffectiveWidthType>(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveWidth = value;

                        this.OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
            {
                if (_effectiveMarginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ReferenceButton, BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType>(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        _effectiveMarginLeft = value;

                        this.OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            void SetHeight(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_height != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField<ReferenceButton, string>(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                        _height = value;

                        this.OnPropertyUpdate(HeightPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string MarginTop
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return _marginTop; }
                [System.Diagnostics.DebuggerNonUserCode]
                set
                {
                    // Every public setter in this class passes SetReason.PropertyChanged and
                    // delegates to its private Set method, so normalization and change detection
                    // always apply.
                    SetMarginTop(value, SetReason.PropertyChanged);
                }
            }

            public string MarginLeft
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return _marginLeft; }
                [System.Diagnostics.DebuggerNonUserCode]
                set
                {
                    SetMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            public string Width
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return _width; }
                [System.Diagnostics.DebuggerNonUserCode]
                set
                {
                    SetWidth(value, SetReason.PropertyChanged);
                }
            }


            public string Example
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return _example; }
                [System.Diagnostics.DebuggerNonUserCode]
                set
                {
                    SetExample(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// The getter returns the implementation enum. The IButtonWidgetSignature view of this
            /// value is the cast version defined above.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return _effectiveWidth; }
                [System.Diagnostics.DebuggerNonUserCode]
                set
                {
                    SetEffectiveWidth(value, SetReason.PropertyChanged);
                }
            }

            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return _effectiveMarginLeft; }
                [System.Diagnostics.DebuggerNonUserCode]
                set
                {
                    SetEffectiveMarginLeft(value, SetReason.PropertyChanged);
                }
            }

            public string Height
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { return _height; }
                [System.Diagnostics.DebuggerNonUserCode]
                set
                {
                    SetHeight(value, SetReason.PropertyChanged);
                }
            }



            [System.Diagnostics.DebuggerNonUserCode]
            sealed public override void Accept(Visitor visitor)
            { visitor.Visit(this); }

            [System.Diagnostics.DebuggerNonUserCode]
            sealed protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            sealed protected override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // The array is built once from base.Properties followed by this class's eight
                    // descriptors in the listed order. ToArray materializes it so later reads do
                    // not re-run Concat.
                    if (properties == null)
                    {
                        properties = System.Linq.Enumerable.ToArray(BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]{
                            LabelPropertyDescriptor,
                            ExamplePropertyDescriptor,
                            WidthPropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor,
                            HeightPropertyDescriptor,
                            }));
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks this class's eight descriptors by exact, case-sensitive string equality
            /// before falling back to the base class. A base descriptor that shares a name with one
            /// of these is therefore never returned by this override.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == LabelPropertyDescriptor.Name)
                    return LabelPropertyDescriptor;
                if (name == ExamplePropertyDescriptor.Name)
                    return ExamplePropertyDescriptor;
                if (name == WidthPropertyDescriptor.Name)
                    return WidthPropertyDescriptor;
                if (name == MarginLeftPropertyDescriptor.Name)
                    return MarginLeftPropertyDescriptor;
                if (name == MarginTopPropertyDescriptor.Name)
                    return MarginTopPropertyDescriptor;
                if (name == EffectiveWidthPropertyDescriptor.Name)
                    return EffectiveWidthPropertyDescriptor;
                if (name == EffectiveMarginLeftPropertyDescriptor.Name)
                    return EffectiveMarginLeftPropertyDescriptor;
                if (name == HeightPropertyDescriptor.Name)
                    return HeightPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                // Base validation runs first, so its messages are added before the ones below.
                base.ValidateProperties(addMessage);
                LabelPropertyDescriptor.Validate(this, addMessage);
                // Width gets a minimum check against 0 as well as a value check. Example,
                // EffectiveWidth and EffectiveMarginLeft are not validated here.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
                HeightPropertyDescriptor.ValidateValue(this, addMessage);
            }

            public ServiceStudio.Model.Interfaces.Dimension SupportedGridDimensions
            {
                get
                {
                    // The flags are combined with |, so grid layout covers width, left margin and
                    // top margin only. Height is not included even though the class has a Height
                    // property.
                    return ServiceStudio.Model.Interfaces.Dimension.Width
                    | ServiceStudio.Model.Interfaces.Dimension.MarginLeft
                    | ServiceStudio.Model.Interfaces.Dimension.MarginTop;
                }
            }

            /// <summary>
            /// Any read throws InvalidOperationException, so code that collects default values
            /// generically must not read this property.
            /// </summary>
            public string WidthDefaultValue
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get { throw new System.InvalidOperationException(); }
            }

            public ServiceStudio.Model.AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    // The helper is created from this widget on first access and reused until
                    // InvalidateGridLayout clears it.
                    if (gridLayout == null)
                        gridLayout = ServiceStudio.Model.AbstractGridLayoutHelper.CreateInstance(this);

                    return gridLayout;
                }
            }

            public void InvalidateGridLayout()
            {
                // After this, the next read of GridLayout calls CreateInstance again and caches
                // the new helper.
                gridLayout = null;
            }

            [System.Diagnostics.DebuggerNonUserCode]
            sealed public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The generic argument is matched exactly with typeof, so a derived interface or
                // any other type falls through. Both IIntermediateObject and IReferenceElement map
                // to the extended properties collection only.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // No collection is yielded for any other type. Because iterator bodies run lazily,
                // this check runs only when the result is enumerated to its end, not when the
                // method is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [System.Diagnostics.DebuggerNonUserCode]
            sealed public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same cases and results as the method above, including the lazy check at the end.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement))
                {
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            sealed public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> ChildCollections
            {
                get
                {
                    // Four collections are yielded in a fixed order: text resources, extended
                    // properties, label and visible.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.ExtendedPropertiesCollectionMetadata;
                    yield return LabelCollectionMetadata;
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, ServiceStudio.Model.AbstractObjectKind childKind)
            {
                // The label slot accepts only expression kinds for which
                // childKind.IsAllowedIn(this) is also true. Every other index is decided by the
                // base class.
                if (collectionIndex == LabelPropertyDescriptor.CollectionIndex) return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // The single _label is wrapped as a sequence. skipUnloadedObjects is not consulted
                // for this index.
                if (collectionIndex == LabelPropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(_label);
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                // The label slot is empty exactly when the label is null.
                if (collectionIndex == LabelPropertyDescriptor.CollectionIndex) return Label == null;
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            public ServiceStudio.Expressions.AbstractExpression Label { [System.Diagnostics.DebuggerNonUserCode] get { return _label; } }

            [System.Diagnostics.DebuggerNonUserCode]
            public void SetLabel(string value)
            {
                // This string overload passes the text to AbstractExpression.SetExpression with
                // the label descriptor instead of assigning _label itself. The private
                // expression-typed SetLabel is the one that writes the field.
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, LabelPropertyDescriptor, value);
            }



            sealed public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> Expressions
            {
                get
                {
                    // Only the label and visible expressions are listed here, while
                    // ChildCollections also lists text resources and extended properties.
                    yield return LabelCollectionMetadata;
                    yield return AbstractReferenceTopLevelWidgetWithParentEditRecord.VisibleCollectionMetadata;
                }
            }


            sealed public override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == LabelPropertyDescriptor.CollectionIndex) return Label;
                return base.GetExpression(expressionIndex);
            }

            sealed protected override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                // Children are routed by the identity of their associated property descriptor.
                // Anything that is not the label goes to the base class.
                if (child.AssociatedProperty.AsPropertyDescriptor == LabelPropertyDescriptor)
                {
                    // Any label already present is checked through MustNotBeSet before the new one
                    // is stored. OnAfterChildAdded runs only after the field holds the child.
                    this.Label.MustNotBeSet();
                    SetLabel(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else base.AddExpression(child);
            }

            sealed protected override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == LabelPropertyDescriptor)
                {
                    // Removal checks through MustBeSet and then clears the label to null through
                    // the same setter, so the lock, undo call and update still apply. No
                    // after-removal hook is called here, unlike the add path.
                    this.Label.MustBeSet();
                    SetLabel(null, SetReason.PropertyChanged);
                }
                else base.RemoveExpression(child);
            }

            sealed protected override ServiceStudio.Model.CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
            {
                // Maps the label child to LabelCollectionMetadata, the same metadata that
                // ChildCollections and Expressions yield.
                if (child.AssociatedProperty.AsPropertyDescriptor == LabelPropertyDescriptor) return LabelCollectionMetadata;
                return base.GetExpressionCollectionId(child);
            }

            sealed public override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty)
            {
                ServiceStudio.Expressions.RequiredTypes retVal;
                if (exprProperty.AsPropertyDescriptor == LabelPropertyDescriptor)
                {
                    // The label places no restriction on its expression type.
                    retVal = ServiceStudio.Expressions.RequiredTypes.Any;
                }
                else
                {
                    retVal = base.GetRequiredExpressionTypes(exprProperty);
                }
                return retVal;
            }

            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue
            {
                get
                {
                    // When no width is set, the default is Any.
                    return BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Any; 
                }
            }

            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue
            {
                get
                {
                    // When no left margin is set, the default is Any, mirroring
                    // EffectiveWidthDefaultValue.
                    return BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.Any; 
                }
            }
        }

    }
}

#endregion
