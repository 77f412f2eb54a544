/*
 * Models a list box widget in a reference widget tree. It stores a selection mode, effective width
 * and margin types, and width, margin and height text. Each public property setter goes through a
 * private setter that records an undo entry under the write lock and then raises a property
 * update. The same members feed the generic property list, lookup by name, validation, grid sizing
 * through a lazily built layout helper, visitor dispatch and child collection queries. The
 * translation members of IWidgetSignature pass their calls on to the inherited translation
 * methods.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using C5;
    using BridaNia.ObjectKeys;
    using BridaNia.Internal.Db;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Serialization;
    using BridaNia.Model.Implementation;

    public static partial class WebWidgets
    {
        public sealed partial class ReferenceListBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IListBox, IWidgetSignature, IWebWidgetSignature
        {
            /// <summary>
            /// Cache for the Properties getter. It stays null until the first read, then holds the
            /// base descriptors followed by this type's seven.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            #region Translations

            IEnumerable<BridaNia.Model.ITextResource> IWidgetSignature.TextResources
            {
                get
                {
                    // TextResources may be null. The null-conditional then gives null, and the
                    // next line swaps in an empty sequence, so callers of this interface member
                    // never receive null.
                    var resources = this.TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The culture enum is turned into a CultureInfo, the form the inherited
                // CreateOrUpdateTranslation takes. The id and value pass through unchanged.
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // Explicit interface member that gives the id and behavior unchanged to the
                // inherited method.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion


            #region Kinds

            public override sealed AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind
            {
                // Returns the shared Instance of the generic kind closed over
                // ReferenceListBox.Kind, so every list box reports the same kind object.
                get { return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.ReferenceListBox.Kind>.Instance; }
            }

            #endregion


            #region Fields

                /// <summary>
                /// Width, margins and height are kept as strings, not numbers. They are checked
                /// only in ValidateProperties.
                /// </summary>
                private BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode _selectionMode;
                /// <summary>
                /// Width text as entered, after the setter's normalization. ValidateProperties
                /// applies a minimum of 0 to it.
                /// </summary>
                private string _width;
                private string _marginLeft;
                private string _marginTop;
                /// <summary>
                /// Stored apart from the _width text. EffectiveWidthDefaultValue gives the enum's
                /// zero value as its default.
                /// </summary>
                private BridaNia.Model.Implementation.Enumerations.EffectiveWidthType _effectiveWidth;
                private BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType _effectiveMarginLeft;
                private string _height;

            #endregion


            #region Setters

                /// <summary>
                /// Every setter follows the same order. Equal values return early, so no undo entry
                /// or notification is made. The undo record is created before the field is written,
                /// so it captures the old value. OnPropertyUpdate fires last, still under the write
                /// lock. The reason argument is not used.
                /// </summary>
                private void SetSelectionMode(BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode value, SetReason reason)
                {
                    // Enum equality test. Assigning the current value skips the lock, the undo
                    // entry and the notification.
                    if (_selectionMode != value)
                    {
                        // The write lock covers the undo record, the field write and the
                        // notification, and the finally block releases it even if one of them
                        // throws.
                        this.EnterWriteLock();
                        try
                        {

                            // The static getter and setter delegates let the undo operation read
                            // the current value now and restore it later without going back
                            // through the public setter.
                            ServiceStudio.Undo.Operations.CreateChangeField(this, _selectionModeGetter, _selectionModeSetter, SelectionModePropertyDescriptor.PropertyCSharpType);
                            _selectionMode = value;

                            // The selection-mode metadata tells listeners which property changed.
                            OnPropertyUpdate(SelectionModePropertyMetadata);
                        }
                        finally
                        {
                            this.ExitWriteLock();
                        }
                    }
                }

                /// <summary>
                /// Same normalize, compare, lock, undo, write and notify order as the other string
                /// setters, here for the width text.
                /// </summary>
                private void SetWidth(string value, SetReason reason)
                {
                    // Strings are normalized before the comparison. Values that differ only by
                    // newlines, or by the empty-string handling, therefore count as no change.
                    value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                    if (_width != value)
                    {
                        this.EnterWriteLock();
                        try
                        {

                            // Undo is recorded before the assignment, so undoing restores the
                            // previous width text.
                            ServiceStudio.Undo.Operations.CreateChangeField(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                            _width = value;

                            OnPropertyUpdate(WidthPropertyMetadata);
                        }
                        finally
                        {
                            this.ExitWriteLock();
                        }
                    }
                }

                /// <summary>
                /// Left-margin setter. Its value is normalized the same way as the width before the
                /// equality test.
                /// </summary>
                private void SetMarginLeft(string value, SetReason reason)
                {
                    value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                    if (_marginLeft != value)
                    {
                        this.EnterWriteLock();
                        try
                        {

                            // Captures the old left margin for undo before it is overwritten.
                            ServiceStudio.Undo.Operations.CreateChangeField(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                            _marginLeft = value;

                            OnPropertyUpdate(MarginLeftPropertyMetadata);
                        }
                        finally
                        {
                            this.ExitWriteLock();
                        }
                    }
                }

                /// <summary>
                /// Top-margin setter. It follows the same sequence as SetMarginLeft, with the
                /// top-margin metadata.
                /// </summary>
                private void SetMarginTop(string value, SetReason reason)
                {
                    value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                    if (_marginTop != value)
                    {
                        this.EnterWriteLock();
                        try
                        {

                            // Undo entry for the top margin, made while the old value is still in
                            // the field.
                            ServiceStudio.Undo.Operations.CreateChangeField(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                            _marginTop = value;

                            OnPropertyUpdate(MarginTopPropertyMetadata);
                        }
                        finally
                        {
                            this.ExitWriteLock();
                        }
                    }
                }

                /// <summary>
                /// Enum setter with no normalization step. Only an actual change of
                /// EffectiveWidthType gets past the test.
                /// </summary>
                private void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
                {
                    if (_effectiveWidth != value)
                    {
                        this.EnterWriteLock();
                        try
                        {

                            ServiceStudio.Undo.Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                            _effectiveWidth = value;

                            // Listeners are told through the effective-width metadata, not the
                            // width-text metadata, so the two changes can be told apart.
                            OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                        }
                        finally
                        {
                            this.ExitWriteLock();
                        }
                    }
                }

                /// <summary>
                /// Same enum pattern as SetEffectiveWidth, for the effective left margin type.
                /// </summary>
                private void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
                {
                    if (_effectiveMarginLeft != value)
                    {
                        this.EnterWriteLock();
                        try
                        {

                            ServiceStudio.Undo.Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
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
                /// Height setter. Its text is normalized like the width, but ValidateProperties
                /// gives it no minimum check.
                /// </summary>
                private void SetHeight(string value, SetReason reason)
                {
                    value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                    if (_height != value)
                    {
                        this.EnterWriteLock();
                        try
                        {

                            // Undo entry for the height, made under the lock taken just above.
                            ServiceStudio.Undo.Operations.CreateChangeField(this, _heightGetter, _heightSetter, HeightPropertyDescriptor.PropertyCSharpType);
                            _height = value;

                            OnPropertyUpdate(HeightPropertyMetadata);
                        }
                        finally
                        {
                            this.ExitWriteLock();
                        }
                    }
                }


            #endregion


            #region Getters and Setters

                /// <summary>
                /// Public setters always pass SetReason.PropertyChanged.
                /// </summary>
                public BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode SelectionMode
                {
                    // Reads the field directly with no lock.
                    get { return _selectionMode; }
                    set { SetSelectionMode(value, SetReason.PropertyChanged); }
                }

                public string Width
                {
                    get { return _width; }
                    // A null or empty assignment still goes through SetWidth's normalization
                    // before the comparison.
                    set { SetWidth(value, SetReason.PropertyChanged); }
                }

                public string MarginLeft
                {
                    get { return _marginLeft; }
                    set { SetMarginLeft(value, SetReason.PropertyChanged); }
                }

                public string MarginTop
                {
                    get { return _marginTop; }
                    set { SetMarginTop(value, SetReason.PropertyChanged); }
                }

                public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth
                {
                    get { return _effectiveWidth; }
                    // Assigning the current enum value is a no-op, because SetEffectiveWidth
                    // returns early.
                    set { SetEffectiveWidth(value, SetReason.PropertyChanged); }
                }

                public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft
                {
                    get { return _effectiveMarginLeft; }
                    set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); }
                }

                public string Height
                {
                    get { return _height; }
                    // Like Width, the stored height text may differ from what was assigned once
                    // normalization has run.
                    set { SetHeight(value, SetReason.PropertyChanged); }
                }


            #endregion


            #region Visitors

            [DebuggerNonUserCode()]
            public override sealed void Accept(Visitor visitor)
            {
                // Double dispatch: overload resolution picks the Visit overload that takes a
                // ReferenceListBox, so visitors handle this type on its own.
                visitor.Visit(this);
            }

            [DebuggerNonUserCode()]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The result of OnEnter goes back unchanged to the base class, which uses it to
                // decide how the recursive visit goes on.
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode()]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Pairs with CallOnEnterOfVisitor so a recursive visitor gets a matching exit call
                // for this widget.
                visitor.OnExit(this);
            }

            #endregion


            #region Properties

            /// <summary>
            /// Built once and cached. The base properties come first, then the seven list-box
            /// properties in a fixed order. Unlike ReferenceLink this cache is not taken under a
            /// lock.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The first read builds the list. Later reads return the stored array instead
                    // of concatenating again.
                    if (properties == null)
                    {
                        // Example: if the base class has N descriptors, the array holds N + 7,
                        // with SelectionMode at index N and Height at index N + 6. ToArray fixes
                        // that order in the cache.
                        properties = base.Properties.
                            Concat(new PropertyDescriptor[]{
                                SelectionModePropertyDescriptor,
                                WidthPropertyDescriptor,
                                MarginLeftPropertyDescriptor,
                                MarginTopPropertyDescriptor,
                                EffectiveWidthPropertyDescriptor,
                                EffectiveMarginLeftPropertyDescriptor,
                                HeightPropertyDescriptor,
                        }).ToArray();
                    }
                    // Every caller receives the same array instance once it is built.
                    return properties;
                }
            }

            /// <summary>
            /// Names are checked against this type's descriptors first, so a name here takes
            /// precedence over a base property with the same name. Unmatched names go to the base
            /// class.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The == test on strings is an ordinal, case-sensitive match, so a name that
                // differs only in case falls through to the base lookup.
                if (name == SelectionModePropertyDescriptor.Name) return SelectionModePropertyDescriptor;
                if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;
                if (name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;
                if (name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;
                if (name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;
                if (name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;
                if (name == HeightPropertyDescriptor.Name) return HeightPropertyDescriptor;
                // Reached only when none of the seven list-box names matched.
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Only width has a minimum-value check, with a minimum of 0. Margins and height get
            /// only the general value check. Base validation runs first.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Every check reports through the addMessage callback and returns nothing. The
                // order of the calls sets the order of the messages.
                base.ValidateProperties(addMessage);
                // Runs before the general width check, so a minimum-value message for width comes
                // before any other width message.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                // Margins get only the descriptor's general value check, with no range limit here.
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
                HeightPropertyDescriptor.ValidateValue(this, addMessage);
            }

            #endregion


            #region ISizeable

            /// <summary>
            /// Height is missing from the grid dimensions even though it has a property. Only width
            /// and the left and top margins take part in grid sizing.
            /// </summary>
            public Dimension SupportedGridDimensions
            {
                get
                {
                    // The three flags are joined with bitwise OR into one value, which callers can
                    // test against any single dimension.
                    return Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop;
                }
            }

            #endregion

            #region IHtmlElementWidgetWithSizeAndWidth

                /// <summary>
                /// There is no default width for this widget. Reading this property always throws.
                /// </summary>
                public string WidthDefaultValue
                {
                    get
                    {
                        // Thrown with no message and no inner exception.
                        throw new InvalidOperationException();
                    }
                }

                /// <summary>
                /// Backing field for GridLayout. Null means not built yet or invalidated.
                /// </summary>
                private AbstractGridLayoutHelper gridLayout;
                /// <summary>
                /// Created on first use. InvalidateGridLayout sets it to null, so the next read
                /// builds it again.
                /// </summary>
                public AbstractGridLayoutHelper GridLayout => gridLayout ?? (gridLayout = AbstractGridLayoutHelper.CreateInstance(this));

                public void InvalidateGridLayout()
                {
                    // The next read of GridLayout calls CreateInstance again with this widget, so
                    // the helper is rebuilt from the current state.
                    this.gridLayout = null;
                }
            #endregion

            #region Children Queries

            /// <summary>
            /// For the two reference types, only extended properties can hold such children. Any
            /// other type is handed to CheckIfTypeIsInTypesForESpaceElementSelector and yields
            /// nothing.
            /// </summary>
            [DebuggerNonUserCode()]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The typeof test is exact. A type that only derives from or implements
                // IIntermediateObject does not match this branch.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    // yield break ends the sequence after the one item, so the later checks never
                    // run for this type.
                    yield break;
                }
                // Checked only after the IIntermediateObject test. Both branches give the same
                // single collection.
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                // Runs only when neither interface matched. Nothing is yielded after it, so other
                // types get an empty sequence, and because this is an iterator the call happens
                // only when that sequence is enumerated.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [DebuggerNonUserCode()]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // The direct variant gives the same answer as
                // GetCollectionsThatMayHaveChildrenOfType for every type.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                // As in the indirect variant, this runs lazily on enumeration and adds no items.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public override sealed IEnumerable<global::ServiceStudio.Model.CollectionMetadata> ChildCollections
            {
                // Iterator getter. The three collections come in this order on every enumeration,
                // and no collection is left out.
                get
                {
                    // The list box has no child-widget collection. It has only text resources,
                    // extended properties and the visible collection.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    // Extended properties come second, after the text resources inherited from
                    // AbstractObject.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return VisibleCollectionMetadata;
                }
            }

            #endregion

            #region Defaults

            /// <summary>
            /// A new list box defaults to Single selection. Both effective types default to their
            /// enum's zero value.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode SelectionModeDefaultValue
            {
                get
                {
                    // Returns Single every time. This getter does not write to _selectionMode.
                    return BridaNia.Model.Implementation.Enumerations.ListBoxSelectionMode.Single;
                }
            }

            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue
            {
                get
                {
                    // default of an enum is the value 0, which is the member defined as 0 if there
                    // is one.
                    return default(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType);
                }
            }

            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue
            {
                get
                {
                    // Same zero-value default as EffectiveWidthDefaultValue, for the left-margin
                    // type.
                    return default(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType);
                }
            }



            #endregion
        }
    }
}
