/*
 * Represents a ListRecords widget in reference form, holding child widgets, extended properties, a
 * line separator, a line count expression, a style and a design mode. It exposes them through
 * explicit BridaNia signature interfaces, casting enums and filtering sequences on the way out.
 * Each scalar setter works the same way: it returns early on an equal value; otherwise it takes
 * the write lock, records the field change through Operations.CreateChangeField, assigns the field
 * and raises a property update, and releases the lock in a finally block. The collection-metadata
 * methods map a requested child type to the collections that may hold such children. During a
 * merge, the child sequences are reordered to match the foreign object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceListRecords : AbstractReferenceTopLevelWidget, BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature, IListRecords, ILegacyWidgetWithFormatting, IObjectWithExtendedProperties, ITopLevelWidgetParent
        {
            /// <summary>
            /// Starts as an empty sequence rather than null, so readers can enumerate it without a
            /// null check.
            /// </summary>
            private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            private BridaNia.Model.Implementation.Enumerations.ListRecordsLineSeparator _lineSeparator;
            private string _style;
            private BridaNia.Model.Implementation.Enumerations.DesignMode _designMode;
            /// <summary>
            /// Cached per instance on the first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// A null TextResources gives an empty sequence, not null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); } }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, String id, String value) {
                // The culture enum is turned into a CultureInfo before delegating to the model's
                // own translation method.
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(String id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// An enum cast maps by numeric value, so the two DesignMode enums must keep the same
            /// underlying numbers for each member.
            /// </summary>
            BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.DesignMode { get { return (BridaNia.Model.Enumerations.DesignMode)this.DesignMode; } }

            BridaNia.Model.IExpression BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.LineCount { get { return this.LineCount; } }

            BridaNia.Model.Enumerations.ListRecordsLineSeparator BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.LineSeparator { get { return (BridaNia.Model.Enumerations.ListRecordsLineSeparator)this.LineSeparator; } }

            String BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.StyleClasses { get { return this.Style; } }

            /// <summary>
            /// OfType silently drops elements that do not implement the signature interface instead
            /// of throwing.
            /// </summary>
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.ExtendedProperties { get { return this.ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>(); } }

            IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature.Widgets { get { return this.ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>(); } }

            /// <summary>The <see cref="AbstractReferenceTopLevelWidgetKind"/> this object belongs.</summary>
            public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind { get { return AbstractReferenceTopLevelWidgetKind<Kind>.Instance; } }
            /// <summary>
            /// An equal value returns at once, with no lock, no change record and no notification.
            /// </summary>
            private void SetLineSeparator(BridaNia.Model.Implementation.Enumerations.ListRecordsLineSeparator value, SetReason reason) {
                if (_lineSeparator != value) {
                    EnterWriteLock();
                    try {
                        // The change is recorded before the field is overwritten, so the getter
                        // still sees the old value at that moment.
                        Operations.CreateChangeField(this, _lineSeparatorGetter, _lineSeparatorSetter, LineSeparatorPropertyDescriptor.PropertyCSharpType);
                        _lineSeparator = value;
                        // The notification is raised while the lock is still held; the finally
                        // block releases the lock even if the notification throws.
                        OnPropertyUpdate(LineSeparatorPropertyMetadata);
                    } finally { ExitWriteLock(); }
                }
            }
            /// <summary>
            /// Unlike the other setters, the change is recorded and stored even when
            /// SkipPropertyUpdate(value) suppresses the property update notification.
            /// </summary>
            private void SetLineCount(AbstractExpression value, SetReason reason) {
                if(_lineCount != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lineCountGetter, _lineCountSetter, LineCountPropertyDescriptor.PropertyCSharpType);
                        _lineCount = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(LineCountPropertyMetadata);
                        }
                    } finally { ExitWriteLock(); }
                }
            }
            private void SetStyle(System.String value, SetReason reason) {
                // Normalization happens before the comparison. The stored value is therefore
                // always the normalized form, and an input that normalizes to the current value
                // produces no change.
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_style != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _styleGetter, _styleSetter, StylePropertyDescriptor.PropertyCSharpType);
                        _style = value;
                        OnPropertyUpdate(StylePropertyMetadata);
                    } finally { ExitWriteLock(); }
                }
            }

            private void SetDesignMode(BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason) {
                if (_designMode != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
                        _designMode = value;
                        OnPropertyUpdate(DesignModePropertyMetadata);
                    } finally { ExitWriteLock(); }
                }
            }
            /// <summary>
            /// This property allows choosing line separator for ListRecords widget.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.ListRecordsLineSeparator LineSeparator {
                get{ return _lineSeparator; }
                // Assignments through the public property pass SetReason.PropertyChanged; merges
                // would use other reasons.
                set{ SetLineSeparator(value, SetReason.PropertyChanged); }
            }
            /// <summary>
            /// A class for CSS style.
            /// </summary>
            public System.String Style {
                get{ return _style; }
                set{ SetStyle(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Sets the design mode for ListRecords widget.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode {
                get { return _designMode; }
                set { SetDesignMode(value, SetReason.PropertyChanged); }
            }
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {
                    // Double dispatch: the visitor's overload for ReferenceListRecords is chosen
                    // at compile time from this concrete type.
                    visitor.Visit(this);
                }

            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
            /// <summary>
            /// The list is base.Properties followed by the four descriptors of this class. For
            /// example, if the base has N descriptors, the result has N + 4, with LineSeparator,
            /// LineCount, Style and DesignMode last. ToArray takes a snapshot, so base descriptors
            /// are read only once per instance.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties{
                get{
                    if(properties == null){
                        properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { LineSeparatorPropertyDescriptor, LineCountPropertyDescriptor, StylePropertyDescriptor, DesignModePropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Own names are checked before the base lookup, so a base descriptor with the same
            /// name as one of these four would never be returned.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) {
                if (name == LineSeparatorPropertyDescriptor.Name) {
                    return LineSeparatorPropertyDescriptor;
                }
                if (name == LineCountPropertyDescriptor.Name) {
                    return LineCountPropertyDescriptor;
                }
                if (name == StylePropertyDescriptor.Name) {
                    return StylePropertyDescriptor;
                }
                if (name == DesignModePropertyDescriptor.Name) {
                    return DesignModePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Only LineCount and Style have extra validation here; LineSeparator and DesignMode
            /// are covered only by whatever the base validates.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                LineCountPropertyDescriptor.Validate(this, addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
            }

            /// <summary>
            /// This widget offers no predefined extended-property values.
            /// </summary>
            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues() { return Enumerable.Empty<string>(); }

            /// <summary>
            /// Cast, unlike OfType, throws on an element that is not an AbstractExtendedProperty
            /// instead of skipping it.
            /// </summary>
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties { get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); } }

            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata { get { return ExtendedPropertiesCollectionMetadata; } }

            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(ICustomObject)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IHtmlElementWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IIfWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IInlineExpressionWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IIntermediateObject)) {
                    // For this type the extended properties come first, ahead of the child
                    // widgets.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                } else if (typeof(Type) == typeof(IServerPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IUserVisibleReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IWatchable)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IAbstractTable)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(ReferenceImage)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(ReferencePlaceholder)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(ICustomObject)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IHtmlElementWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IIfWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IInlineExpressionWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IReferedByName)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                } else if (typeof(Type) == typeof(IServerPlaceholderWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IUserVisibleReferenceElement)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IWatchable)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IWebBlockInstanceWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IWidget)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(IAbstractTable)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(ReferenceImage)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else if (typeof(Type) == typeof(ReferencePlaceholder)) {
                    yield return ChildWidgetsCollectionMetadata;
                } else {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Child widget objects contained in this object: Widget. Search is based on property ChildWidgetsCollectionMetadata.
            /// </summary>
            public ISSSequence<AbstractReferenceTopLevelWidget> ChildWidgets {
                get { return _childWidgets; }
                // The private setter records the change only when the reference differs. It raises
                // no collection update; callers that need one must raise it themselves.
                private set {
                    if (_childWidgets != value) {
                        Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }

            /// <summary>
            /// Extended Property objects contained in this object: Extended Property. Search is based on property ExtendedPropertiesCollectionMetadata.
            /// </summary>
            public ISSSequence<ReferenceExtendedProperty> ExtendedProperties {
                get { return _extendedProperties; }
                // Works the same way as the ChildWidgets setter, again with no collection update
                // of its own.
                private set {
                    if (_extendedProperties != value) {
                        Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                        _extendedProperties = value;
                    }
                }
            }

            /// <summary>
            /// The base ordering merge runs first. Each of the two sequences is reordered to match
            /// the foreign object unless Match skips that collection index.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                var otherObject = (ReferenceListRecords)Match.ForeignObject;

                // ChildMoved is raised only when MergeOrderWith returns true, so an unchanged
                // order sends no update.
                if(!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets) && ChildWidgets != null && ChildWidgets.MergeOrderWith(otherObject.ChildWidgets))
                {
                    OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                }
                if(!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties) && ExtendedProperties != null && ExtendedProperties.MergeOrderWith(otherObject.ExtendedProperties))
                {
                    OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            /// <summary>
            /// The four child collections are yielded in this fixed order. LineCount appears here
            /// because its expression is held as a child collection.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return LineCountCollectionMetadata;
                }
            }

            /// <summary>
            /// The ExtendedProperties collection accepts exactly the ReferenceExtendedProperty
            /// kind, ChildWidgets accepts any top-level widget kind, and LineCount accepts any
            /// expression kind. In every case IsAllowedIn(this) must also pass, and any other
            /// collection index is decided by the base.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties) {
                    return childKind == AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
                } else if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.ChildWidgets) {
                    return childKind is AbstractReferenceTopLevelWidgetKind && childKind.IsAllowedIn(this);
                } else if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex) {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
    }
}
