/*
 * Holds the hand-written halves of two widget model classes. The radio button reads and writes
 * five layout values (width, left and top margins, and the computed effective width and left
 * margin), copies them over during a merge, and raises update events for them. It also passes its
 * own moves and removals on to its grid layout, and makes preview regeneration follow any change
 * to those five values. The show-record widget exposes its properties through a read-only
 * signature interface. It changes its three style strings with change tracking under a write lock,
 * and owns a rows collection whose adds, removals and merge reordering each raise collection
 * updates in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class ReferenceRadioButton
        {
            /// <summary>
            /// Static caches built on first use and then shared by every radio button instance, so
            /// each list is built only once for the type.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Loading And Saving

            // Load the reference element properties from the given reader
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // The base attributes are read first. The five layout values then go straight into
                // their backing fields rather than through setters, so loading records no change
                // and raises no property update.
                base.LoadPropertyAttributes(loader);
                _width = loader.GetString(WidthPropertyMetadata);
                _marginLeft = loader.GetString(MarginLeftPropertyMetadata);
                _marginTop = loader.GetString(MarginTopPropertyMetadata);
                _effectiveWidth = loader.GetEnum<EffectiveWidthType>(EffectiveWidthPropertyMetadata);
                _effectiveMarginLeft = loader.GetEnum<EffectiveMarginLeftType>(EffectiveMarginLeftPropertyMetadata);
            }

            // Save the reference element properties with the given serializer
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                // Each layout attribute is written only when the serializer's ShouldSave accepts
                // it for this object. This lets the serializer leave out values it judges
                // unnecessary instead of always emitting all five.
                base.SavePropertyAttributes(saver);
                
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
            }

            #endregion

            #region Accept

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // Double dispatch: the visitor's overload for ReferenceRadioButton is picked at
                // compile time from the static type of this.
                visitor.Visit(this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // Lets a recursive visitor see this widget as its concrete type on entry. The
                // returned VisitorResult goes back to the caller unchanged.
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion

            #region WebWidget Specific interface

            /// <summary>
            /// Retrieves the HtmlTag
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override string HtmlTag
            {
                // The tag is fixed and does not depend on any property of the widget.
                [System.Diagnostics.DebuggerNonUserCode]
                get { return "input"; }
            }

            public override void GetCssPropertiesFromWidgetProperties(global::ServiceStudio.Model.HtmlModel.CssPropertyDictionary dictionary)
            {
                // Base entries go into the dictionary first and the grid layout's entries after
                // them, so the grid layout's CSS is applied on top of the general widget CSS.
                base.GetCssPropertiesFromWidgetProperties(dictionary);
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
            }
            #endregion

            /// <summary>
            /// Recomputes the effective width and margin of this widget from its grid layout.
            /// Only allowed while the module is being upgraded or merged.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                // Throws only when the module is neither upgrading nor in a merge step. For
                // example, IsUpgrading false with MergeStep NotMerging throws, while IsUpgrading
                // true proceeds whatever the merge step is.
                if (!OwnerESpace.IsUpgrading && OwnerESpace.MergeStep == global::ServiceStudio.Merge.MergeStep.NotMerging)
                    throw new InvalidOperationException();

                // Both values are recomputed from the current grid layout and assigned through the
                // public properties, not the backing fields. The assignments therefore take the
                // normal property path.
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                // The base handling runs first, then the grid layout receives the old and new
                // positions so it can react to the widget's move among its siblings.
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                // The grid layout is given the index the widget had before removal, since the
                // widget no longer has a position in its parent by this point.
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                // After the base raises its own events, an update event is raised for each of the
                // five layout properties that the merge actually set; unset ones stay silent.
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(WidthPropertyMetadata))
                    OnPropertyUpdate(WidthPropertyMetadata);
                if (wasSet(MarginLeftPropertyMetadata))
                    OnPropertyUpdate(MarginLeftPropertyMetadata);
                if (wasSet(MarginTopPropertyMetadata))
                    OnPropertyUpdate(MarginTopPropertyMetadata);
                if (wasSet(EffectiveWidthPropertyMetadata))
                    OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                if (wasSet(EffectiveMarginLeftPropertyMetadata))
                    OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                // The cast assumes the matched foreign object is also a ReferenceRadioButton; any
                // other type makes it throw InvalidCastException.
                base.MergeRegularProperties(skippedProperties);

                var foreignObject = (ReferenceRadioButton)Match.ForeignObject;

                // Each of the five properties follows one pattern. If the merge says to skip it,
                // it is added to skippedProperties for the caller. Otherwise the foreign value is
                // copied in through its setter with SetReason.Merge.
                if (MergeExtensions.SkipProperty(Match, WidthPropertyMetadata))
                    skippedProperties.Add(WidthPropertyMetadata);
                else
                    SetWidth(foreignObject.Width, SetReason.Merge);

                if (MergeExtensions.SkipProperty(Match, MarginLeftPropertyMetadata))
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                else
                    SetMarginLeft(foreignObject.MarginLeft, SetReason.Merge);

                if (MergeExtensions.SkipProperty(Match, MarginTopPropertyMetadata))
                    skippedProperties.Add(MarginTopPropertyMetadata);
                else
                    SetMarginTop(foreignObject.MarginTop, SetReason.Merge);

                if (MergeExtensions.SkipProperty(Match, EffectiveWidthPropertyMetadata))
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                else
                    SetEffectiveWidth(foreignObject.EffectiveWidth, SetReason.Merge);

                if (MergeExtensions.SkipProperty(Match, EffectiveMarginLeftPropertyMetadata))
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                else
                    SetEffectiveMarginLeft(foreignObject.EffectiveMarginLeft, SetReason.Merge);
            }

            #region Scope

            public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
            {
                // A new scope entry wrapping this widget is built on every call; nothing here
                // caches it.
                return new ReferenceRadioButtonScopeEntry(parent, context, this);
            }

            protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Supplies the type-specific cache object used for this widget's top-level scope
                // entries.
                return new ReferenceRadioButtonScopeCache(this);
            }

            #endregion

            #region Serialization override

            /// <summary>
            /// Called on property update.
            /// PreviewGeneration is invalidated when any of the layout properties is updated.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // The base refresh runs before the layout check, so inherited state is updated
                // first whatever layout properties changed.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // If any of these properties are set, it will affect the style of the widget
                if (wasSet(WidthPropertyMetadata) ||
                    wasSet(MarginLeftPropertyMetadata) ||
                    wasSet(MarginTopPropertyMetadata) ||
                    wasSet(EffectiveWidthPropertyMetadata) ||
                    wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    // The preview generation of this widget is increased first, then that of the
                    // objects referring to it. A layout change can then also refresh the previews
                    // that show this widget.
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }
            #endregion

            #region XML Serialization

            /// <summary>
            /// Property collection that can be shared between all the instances of the same type.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built lazily the first time it is read, then the same static list is
                    // returned to every instance.
                    if (specificProperties == null)
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            WidthPropertyDescriptor,
                            MarginLeftPropertyDescriptor,
                            MarginTopPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor,
                        };
                    return specificProperties;
                }
            }

            /// <summary>
            /// Property collection that can be shared between all the instances of the same type.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock makes the first build happen once, even if several threads read the
                    // property together. The type-specific list is also built inside it.
                    lock (typeof(ReferenceRadioButton))
                    {
                        if (inheritedProperties == null)
                        {
                            // This list is created empty and is never filled here, so the combined
                            // collection below gets nothing from it.
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

                        if (propertyCollection == null)
                        {
                            // Built once: inherited descriptors come first, then the five layout
                            // descriptors. CustomizePropertiesOrder then reorders the list before
                            // it is cached and returned.
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            #endregion

            #region override methods

            /// <summary>
            /// Gets the current style property descriptor
            /// </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                // Returns a static descriptor declared on another widget class rather than one of
                // this class's own descriptors.
                return WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecord.StylePropertyDescriptor;
            }

            public override string GetHtmlAttributeValue(string attribute)
            {
                // Attribute lookup is delegated entirely to the shared widget helper, passing this
                // widget and the attribute name.
                return WidgetExtensions.GetHtmlAttributeValue(this, attribute);
            }

            #endregion
        }

        public partial class ReferenceShowRecord : IParent<ReferenceShowRecordRow>
        {
            /// <summary>
            /// Static accessors for the rows backing field. The Rows setter passes them to change
            /// tracking so the field can be read and written through them.
            /// </summary>
            private static readonly Func<ReferenceShowRecord, ISSSequence<ReferenceShowRecordRow>> _rowsGetter = obj => obj._rows;
            private static readonly Action<ReferenceShowRecord, ISSSequence<ReferenceShowRecordRow>> _rowsSetter = (obj, val) => obj._rows = val;
            // The rows collection, as ReferenceEditRecord declares its own (index 111, the one
            // MergeSequencesOrder below skips by).
            public static readonly CollectionMetadata RowsCollectionMetadata =
                   new CollectionMetadata(CollectionIndex.Rows, null, false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceShowRecordRow.Kind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Per-instance cache for the Properties getter, left null until that getter is first
            /// read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Signature

            IEnumerable<ITextResource> IWidgetSignature.TextResources
            {
                get
                {
                    // Null-safe at both levels: if TextResources or its Resources is null, the
                    // signature yields an empty sequence instead of null.
                    IEnumerable<ITextResource> resources = TextResources?.Resources;
                    return resources ?? Enumerable.Empty<ITextResource>();
                }
            }

            void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The model's Culture enum is converted to a CultureInfo before the call, because
                // the instance method works with CultureInfo.
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // Forwards the translation behavior for the given id without changing it.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            string IShowRecordWidgetSignature.CellHeight
            {
                get { return CellHeight; }
            }

            int? IShowRecordWidgetSignature.CellSpacing
            {
                get { return CellSpacing; }
            }

            BridaNia.Model.Enumerations.DisplayColumns IShowRecordWidgetSignature.DisplayColumns
            {
                // An explicit enum cast maps by underlying numeric value, so each member of this
                // widget's DisplayColumns type must have the same number as its counterpart in the
                // signature enum.
                get { return (BridaNia.Model.Enumerations.DisplayColumns)DisplayColumns; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType IShowRecordWidgetSignature.EffectiveCaptionWidth
            {
                // Same numeric-value cast as above: the caption width enum is read as the
                // signature's EffectiveWidthType.
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveCaptionWidth; }
            }

            BridaNia.Model.Enumerations.EffectiveMarginLeftType IShowRecordWidgetSignature.EffectiveMarginLeft
            {
                // Numeric-value cast from the widget's own effective margin enum to the signature
                // enum type.
                get { return (BridaNia.Model.Enumerations.EffectiveMarginLeftType)EffectiveMarginLeft; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType IShowRecordWidgetSignature.EffectiveValueWidth
            {
                // The value width is exposed through the same EffectiveWidthType signature enum as
                // the caption width.
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveValueWidth; }
            }

            BridaNia.Model.Enumerations.EffectiveWidthType IShowRecordWidgetSignature.EffectiveWidth
            {
                get { return (BridaNia.Model.Enumerations.EffectiveWidthType)EffectiveWidth; }
            }

            string IShowRecordWidgetSignature.LabelStyle
            {
                // The signature's LabelStyle is backed by DefaultCaptionStyle, not by a property
                // named after labels.
                get { return DefaultCaptionStyle; }
            }

            string IShowRecordWidgetSignature.LabelWidth
            {
                // LabelWidth reads CaptionWidth, so the signature's "label" corresponds to this
                // widget's caption.
                get { return CaptionWidth; }
            }

            string IShowRecordWidgetSignature.MarginLeft
            {
                get { return MarginLeft; }
            }

            string IShowRecordWidgetSignature.MarginTop
            {
                get { return MarginTop; }
            }

            string IShowRecordWidgetSignature.StyleClasses
            {
                // StyleClasses in the signature maps to the widget's Style string.
                get { return Style; }
            }

            string IShowRecordWidgetSignature.ValueStyle
            {
                // ValueStyle reads DefaultValueStyle, the same value SetDefaultValueStyle
                // normalizes.
                get { return DefaultValueStyle; }
            }

            string IShowRecordWidgetSignature.VaueWidth
            {
                // Returns ValueWidth as stored, with no conversion.
                get { return ValueWidth; }
            }

            string IShowRecordWidgetSignature.Width
            {
                get { return Width; }
            }

            IEnumerable<IExtendedPropertySignature> IShowRecordWidgetSignature.ExtendedProperties
            {
                // OfType drops any element that does not implement the signature interface, and
                // any null entries, instead of throwing.
                get { return Enumerable.OfType<IExtendedPropertySignature>(ExtendedProperties); }
            }

            IEnumerable<IRowWidgetSignature> IShowRecordWidgetSignature.Rows
            {
                // Rows are filtered the same way, so only rows implementing IRowWidgetSignature
                // appear in the signature.
                get { return Enumerable.OfType<IRowWidgetSignature>(Rows); }
            }

            #endregion

            #region Abstract Objects

            /// <summary>
            /// Every instance returns the same singleton kind object for its Kind type.
            /// </summary>
            public sealed override AbstractReferenceSingleRecordTableKind AbstractReferenceSingleRecordTableKind { get { return AbstractReferenceSingleRecordTableKind<Kind>.Instance; } }

            #endregion

            #region "SET" methods
            
            private void SetStyle(string value, SetReason reason)
            {
                // The value is normalized before it is compared, so two inputs that normalize to
                // the same string count as no change and do nothing.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_style != value)
                {
                    // The write lock covers the change record, the assignment and the update
                    // event, and finally releases it even if one of them throws.
                    EnterWriteLock();
                    try
                    {
                        // The change is recorded through the field's getter and setter before the
                        // field is overwritten, so the record can still read the old value.
                        Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        OnPropertyUpdate(StylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetDefaultCaptionStyle(string value, SetReason reason)
            {
                // Same normalize-compare-lock sequence as SetStyle, applied to the default caption
                // style.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_defaultCaptionStyle != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The change record has to come before the assignment below, for the same
                        // reason as in SetStyle.
                        Operations.CreateChangeField(this, _defaultCaptionStyleGetter, _defaultCaptionStyleSetter, DefaultCaptionStylePropertyDescriptor.PropertyCSharpType);
                        _defaultCaptionStyle = value;
                        OnPropertyUpdate(DefaultCaptionStylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetDefaultValueStyle(string value, SetReason reason)
            {
                // Same sequence once more, for the default value style.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_defaultValueStyle != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The old value is captured through the getter and setter before it is
                        // replaced.
                        Operations.CreateChangeField(this, _defaultValueStyleGetter, _defaultValueStyleSetter, DefaultValueStylePropertyDescriptor.PropertyCSharpType);
                        _defaultValueStyle = value;
                        OnPropertyUpdate(DefaultValueStylePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            #region Style Properties

            #endregion

            #region Accept

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch to the visitor's ReferenceShowRecord overload; sealed, so
                // derived types cannot redirect it.
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The enter result decides how the recursive visitor goes on, and it is returned
                // unchanged.
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Exit notification pairs with the enter call above.
                visitor.OnExit(this);
            }

            #endregion

            #region Properties

            /// <summary>
            /// This property is lazy initialized when Properties is called for the first time
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once per instance: base descriptors followed by the three style
                    // descriptors. ToArray materializes the list so later reads do not
                    // re-enumerate the base.
                    if (properties == null)
                        properties = base.Properties.Concat(
                            StylePropertyDescriptor,
                            DefaultCaptionStylePropertyDescriptor,
                            DefaultValueStylePropertyDescriptor
                        ).ToArray();
                    return properties;
                }
            }

            /// <summary>
            /// Gets a property descriptor from part name
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The three style names are checked before the base lookup, so if a base property
                // had the same name, the style descriptor here would win.
                if (name == StylePropertyDescriptor.Name) return StylePropertyDescriptor;
                if (name == DefaultCaptionStylePropertyDescriptor.Name) return DefaultCaptionStylePropertyDescriptor;
                if (name == DefaultValueStylePropertyDescriptor.Name) return DefaultValueStylePropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Validate if all declared properties are correct, if a invalid properties is found, a message is generated and
            /// added to the validation message list
            /// </summary>
            protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
            {
                // Base validation runs first; then each style descriptor validates this widget and
                // reports problems through addMessage.
                base.ValidateProperties(addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
                DefaultCaptionStylePropertyDescriptor.Validate(this, addMessage);
                DefaultValueStylePropertyDescriptor.Validate(this, addMessage);
            }

            #endregion

            #region Children

            /// <summary>
            /// Gets collections to which properties.Type can be added to, recursively.
            /// </summary>
            /// <typeparam name="Type">The Type to check</typeparam>
            /// <returns>A list of collections this object holds, to which a given type can be added, recursively.</returns>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                    // An iterator, so none of these checks runs until the result is enumerated.
                    // The first matching type yields its collections and stops the sequence.
                    if (typeof(Type)==typeof(AbstractWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(ICustomObject)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IHtmlElementWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IIfWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IInlineExpressionWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    // One of the two types here for which both collections can hold a matching
                    // child somewhere below; for IIntermediateObject, ExtendedProperties comes
                    // before Rows.
                    if (typeof(Type)==typeof(IIntermediateObject)) {
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IObjectWithDefaultValue)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IObjectWithPropertiesReferedByName)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IObjectWithWritableName)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IPlaceholderWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IReferedByName)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    // IReferenceElement also yields both collections, in the same order as
                    // IIntermediateObject.
                    if (typeof(Type)==typeof(IReferenceElement)) {
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IServerPlaceholderWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IServerWebBlockInstanceWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(ISignatureVisibleReferenceElement)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IUserVisibleReferenceElement)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IWatchable)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IWebBlockInstanceWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IAbstractTable)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(AbstractReferenceWebBlockInstance)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(ReferenceImage)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(ReferencePlaceholder)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                // Reached only when no listed type matched. The check gets the type, and the
                // sequence ends with nothing yielded.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Gets collections to which properties.Type can be added to, directly.
            /// </summary>
            /// <typeparam name="Type">The Type to check</typeparam>
            /// <returns>A list of collections this object holds, to which a given type can be added, directly.</returns>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                    // The direct variant covers fewer types. For example, ICustomObject yields
                    // Rows in the recursive version above, but falls through to the check here and
                    // yields nothing.
                    if (typeof(Type)==typeof(AbstractWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IHtmlElementWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    // Unlike the recursive version, IIntermediateObject yields only
                    // ExtendedProperties here, because Rows only hold such objects further down.
                    if (typeof(Type)==typeof(IIntermediateObject)) {
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield break;
                    }
                    // IReferenceElement is the one type that yields both collections directly.
                    if (typeof(Type)==typeof(IReferenceElement)) {
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IWatchable)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(Type)==typeof(IWidget)) {
                        yield return RowsCollectionMetadata;
                        yield break;
                    }
                // Reached for any type not matched above; as in the recursive version, the check
                // runs and nothing is yielded.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion

            #region Other Properties

            /// <summary>
            /// All the rows of the widget.
            /// </summary>
            public ISSSequence<WebWidgets.ReferenceShowRecordRow> Rows {
                get { return _rows; }
                private set {
                    // A change is recorded only when a different collection object is assigned.
                    // Setting the same reference again records nothing.
                    if (!ReferenceEquals(_rows, value))
                    {
                        // The old rows reference is recorded through the static accessors before
                        // the field is replaced.
                        Operations.CreateChangeField(this, _rowsGetter, _rowsSetter);
                        _rows = value;
                    }
                }
            }

            #endregion

            #region IParent<ReferenceShowRecordRow>

            // The rows are kept as ReferenceEditRecord keeps its own: added and removed inside a
            // scope-cache change, with the collection update and child callbacks in the same order.
            void IParent<ReferenceShowRecordRow>.AddChild(ReferenceShowRecordRow child, bool isLazyLoading)
            {
                // The add runs inside a change that the module treats as affecting scope caches,
                // and isLazyLoading is passed on to it. Only after it finishes are the child-added
                // callback and the collection update raised.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Initialize returns the collection to use for this parent and metadata.
                    // Assigning it through the Rows setter records a change only if that makes the
                    // reference differ.
                    Rows = Rows.Initialize(this, RowsCollectionMetadata);
                    // AndCheckResult is applied to the result of Add before the scope-cache change
                    // closes.
                    Rows.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<ReferenceShowRecordRow>.RemoveChild(ReferenceShowRecordRow child)
            {
                // The index is found before removal, because the row is no longer in the
                // collection afterwards and OnAfterChildRemoved still needs its old position.
                var indexInParent = Rows.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Rows.RemoveAt(indexInParent);
                });

                // On removal the collection update comes before the child callback, the reverse of
                // the order in AddChild.
                OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ReferenceShowRecordRow>.OnChildUpdate(ReferenceShowRecordRow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A change inside a row is reported as a ChildUpdated collection update, passing
                // on the original metadata, its owner and the tracking flag, before the per-child
                // callback.
                this.OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ReferenceShowRecordRow>.GetChildCollectionMetadata(ReferenceShowRecordRow child)
            {
                // Every row child belongs to the one rows collection, so the child argument is not
                // inspected.
                return RowsCollectionMetadata;
            }

            ISSCollection<ReferenceShowRecordRow> IParent<ReferenceShowRecordRow>.GetChildCollection(ReferenceShowRecordRow child)
            {
                // Returns the live rows collection, which may be null if no row has been added
                // yet.
                return Rows;
            }

            #endregion

            #region Merge

            internal override void MergeSequencesOrder()
            {
                // Base sequences are reordered first; then this widget's own rows are handled.
                base.MergeSequencesOrder();

                // The cast assumes the matched foreign object is a ReferenceShowRecord; any other
                // type throws InvalidCastException.
                var foreignObject = (ReferenceShowRecord)Match.ForeignObject;
                // Short-circuit order matters. Skipped rows or a null local Rows stop before
                // MergeOrderWith runs. A ChildMoved update is raised only when MergeOrderWith
                // returns true.
                if (!MergeExtensions.SkipProperty(Match, CollectionIndex.Rows) &&
                    Rows != null &&
                    Rows.MergeOrderWith(foreignObject.Rows))
                    OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildMoved);
            }

            #endregion
        }
    }
}
