/*
 * Implements the model object for an image widget. Public properties and setters pass values
 * through Set* methods, which record a change and raise a property update. The property
 * descriptors drive name lookup, the property list and validation. The class exposes two kinds of
 * children. Extended properties live in one sequence and are reached through the
 * IParent<ExtendedProperty> members. Six single-expression slots (Label, URL, Filename,
 * EntityIdentifier, Width, Height) are each exposed as a one-item collection. The class also sets
 * up the extended-property sequence during load, merges its order against a matched foreign image,
 * and caches a grid layout helper limited to the left and top margins.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using C5;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using BridaNia.RuntimeCommon;
#pragma warning disable CS1591

namespace ServiceStudio.Model
{
    using Type = System.Type;

    public static partial class WebWidgets
    {
        public sealed partial class Image : AbstractTopLevelWidget, IParent<ExtendedProperty>
        {
            /// <summary>
            /// Lazily built by GridLayout and cleared by InvalidateGridLayout, so a null here means
            /// the next GridLayout read builds a new helper.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Backing field for the Label expression slot, read by the Label getter and checked by
            /// ChildCollectionIsEmpty and TryGetChildCollection; AddExpression fills it when an
            /// expression tied to the Label descriptor is attached.
            /// </summary>
            private AbstractExpression _label;
            /// <summary>
            /// Cache for the Properties getter; it stays null until the first read and then holds
            /// the combined array for the object's lifetime.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// Returns early when the value is unchanged, so re-setting the same value takes no
            /// lock, records no change and raises no update. Otherwise, under the write lock, it
            /// records the field change through the getter/setter pair, assigns the field, then
            /// notifies listeners with the EffectiveWidth metadata.
            /// </summary>
            void SetEffectiveWidth(BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason)
            {
                if (_effectiveWidth != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The change is recorded before the field is overwritten, so it is created
                        // while the old value is still in place.
                        Operations.CreateChangeField(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                        _effectiveWidth = value;
                        // Notification happens after the assignment and still inside the lock, so
                        // listeners reading EffectiveWidth see the new value.
                        OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            /// <summary>
            /// Same guarded pattern as SetEffectiveWidth: no-op on an equal value, otherwise lock,
            /// record the change, assign, then raise an update for EffectiveMarginLeft.
            /// </summary>
            void SetEffectiveMarginLeft(BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason)
            {
                if (_effectiveMarginLeft != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                        _effectiveMarginLeft = value;
                        OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }
            /// <summary>
            /// Read-only here; renaming goes through SetName so that the change is recorded and
            /// propagated.
            /// </summary>
            public sealed override string Name { get { return _name; } }
            public void SetName(string value)
            {
                // Public overload that tags the change with SetReason.PropertyChanged, like every
                // public property setter in this class.
                SetName(value, SetReason.PropertyChanged);
            }
            /// <summary>
            /// The getter returns the field directly; the setter forwards to SetActualImage with
            /// PropertyChanged rather than writing the field.
            /// </summary>
            public AbstractImage ActualImage { get { return _actualImage; } set { SetActualImage(value, SetReason.PropertyChanged); } }
            /// <summary>
            /// The setter is private, so outside code can only read this value; ValidateProperties
            /// treats a non-null value as a stale reference to report.
            /// </summary>
            public PreviousValue PreviousActualImageValue { get { return _previousActualImageValue; } private set { SetPreviousActualImageValue(value, SetReason.PropertyChanged); } }
            public BridaNia.Model.Implementation.Enumerations.ImageType Type { get { return _type; } set { SetType(value, SetReason.PropertyChanged); } }
            public BridaNia.Model.Implementation.Enumerations.ImageCache Cache { get { return _cache; } set { SetCache(value, SetReason.PropertyChanged); } }
            public AbstractEntityAttribute Attribute { get { return _attribute; } set { SetAttribute(value, SetReason.PropertyChanged); } }
            /// <summary>
            /// Plays the same role for Attribute that PreviousActualImageValue plays for
            /// ActualImage in ValidateProperties.
            /// </summary>
            public PreviousValue PreviousAttributeValue { get { return _previousAttributeValue; } private set { SetPreviousAttributeValue(value, SetReason.PropertyChanged); } }
            public string MarginTop { get { return _marginTop; } set { SetMarginTop(value, SetReason.PropertyChanged); } }
            public string MarginLeft { get { return _marginLeft; } set { SetMarginLeft(value, SetReason.PropertyChanged); } }
            public string Style { get { return _style; } set { SetStyle(value, SetReason.PropertyChanged); } }
            /// <summary>
            /// The setter routes into SetEffectiveWidth above, which skips the work when the value
            /// is unchanged.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidth { get { return _effectiveWidth; } set { SetEffectiveWidth(value, SetReason.PropertyChanged); } }
            public BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeft { get { return _effectiveMarginLeft; } set { SetEffectiveMarginLeft(value, SetReason.PropertyChanged); } }
            /// <summary>
            /// Double dispatch: the visitor's overload for Image is chosen at compile time here, so
            /// visitors get the concrete type without casting.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Gives recursive visitors their Image-specific OnEnter hook; the returned
            /// VisitorResult is passed straight back to the caller.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Matching exit hook for recursive visitors.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            /// <summary>
            /// Builds the base descriptors followed by Image's own 18 descriptors once, then keeps
            /// returning that array. ToArray makes later reads return the stored array instead of
            /// re-running the Concat on each enumeration.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Base.Properties is read only on this first access, so its result at that
                    // moment is what stays cached.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, LabelPropertyDescriptor, ActualImagePropertyDescriptor, PreviousActualImageValuePropertyDescriptor, TypePropertyDescriptor, URLPropertyDescriptor, FilenamePropertyDescriptor, CachePropertyDescriptor, AttributePropertyDescriptor, PreviousAttributeValuePropertyDescriptor, EntityIdentifierPropertyDescriptor, WidthPropertyDescriptor, HeightPropertyDescriptor, StylePropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor }).ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// Checks Image's own descriptors one by one and returns the first whose Name equals
            /// the argument exactly; a name matching none of them is handed to the base class,
            /// which resolves inherited descriptors.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;

                if (name == LabelPropertyDescriptor.Name) return LabelPropertyDescriptor;

                if (name == ActualImagePropertyDescriptor.Name) return ActualImagePropertyDescriptor;

                if (name == PreviousActualImageValuePropertyDescriptor.Name) return PreviousActualImageValuePropertyDescriptor;

                if (name == TypePropertyDescriptor.Name) return TypePropertyDescriptor;

                if (name == URLPropertyDescriptor.Name) return URLPropertyDescriptor;

                if (name == FilenamePropertyDescriptor.Name) return FilenamePropertyDescriptor;

                if (name == CachePropertyDescriptor.Name) return CachePropertyDescriptor;

                if (name == AttributePropertyDescriptor.Name) return AttributePropertyDescriptor;

                if (name == PreviousAttributeValuePropertyDescriptor.Name) return PreviousAttributeValuePropertyDescriptor;

                if (name == EntityIdentifierPropertyDescriptor.Name) return EntityIdentifierPropertyDescriptor;

                if (name == WidthPropertyDescriptor.Name) return WidthPropertyDescriptor;

                if (name == HeightPropertyDescriptor.Name) return HeightPropertyDescriptor;

                if (name == StylePropertyDescriptor.Name) return StylePropertyDescriptor;

                if (name == MarginLeftPropertyDescriptor.Name) return MarginLeftPropertyDescriptor;

                if (name == MarginTopPropertyDescriptor.Name) return MarginTopPropertyDescriptor;

                if (name == EffectiveWidthPropertyDescriptor.Name) return EffectiveWidthPropertyDescriptor;

                if (name == EffectiveMarginLeftPropertyDescriptor.Name) return EffectiveMarginLeftPropertyDescriptor;

                // Reached for names that are not Image's own, including inherited ones such as
                // those listed first by Properties.
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Runs base validation first, then validates Image's descriptors in a fixed order, so
            /// messages come out in that order. Name, Type, Cache and the two Effective values are
            /// not checked here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                LabelPropertyDescriptor.Validate(this, addMessage);
                // A recorded previous value means the reference was lost. The error is raised only
                // when the property is shown to the user, and it uses the old name kept in
                // PreviousNameUsedInReference so the message can say what was referenced.
                if (PreviousActualImageValue != null && PropertyIsUserVisible(ActualImagePropertyDescriptor))
                {
                    // Asserts that a lost reference and a current value never coexist. If both are
                    // set, the assertion fires before the message is added.
                    ActualImage.MustNotBeSet();
                    addMessage(new VerifyMessage(this, ActualImagePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, ActualImagePropertyDescriptor.GetDisplayName(this), PreviousActualImageValue.PreviousNameUsedInReference));
                }
                URLPropertyDescriptor.Validate(this, addMessage);
                FilenamePropertyDescriptor.Validate(this, addMessage);
                // Same lost-reference check as for ActualImage, applied to Attribute with its own
                // display name and previous name.
                if (PreviousAttributeValue != null && PropertyIsUserVisible(AttributePropertyDescriptor))
                {
                    Attribute.MustNotBeSet();
                    addMessage(new VerifyMessage(this, AttributePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, AttributePropertyDescriptor.GetDisplayName(this), PreviousAttributeValue.PreviousNameUsedInReference));
                }
                EntityIdentifierPropertyDescriptor.Validate(this, addMessage);
                WidthPropertyDescriptor.Validate(this, addMessage);
                HeightPropertyDescriptor.Validate(this, addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
                // The margins are validated through ValidateValue rather than Validate, unlike the
                // expression-backed properties above.
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
            }
            /// <summary>
            /// Explicit interface view of the same sequence, cast element by element to
            /// AbstractExtendedProperty and evaluated lazily when enumerated.
            /// </summary>
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties
            {
                get
                {
                    return ExtendedProperties.Cast<AbstractExtendedProperty>();
                }
            }

            /// <summary>
            /// Exposes the same metadata object that the IParent members and
            /// GetChildCollectionMetadataForKind return.
            /// </summary>
            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
            {
                get
                {
                    return ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// A fixed flag set: only the left and top margins take part in grid layout for this
            /// widget, and width is not included.
            /// </summary>
            public Dimension SupportedGridDimensions
            {
                get
                {
                    return Dimension.MarginLeft | Dimension.MarginTop;
                }
            }
            /// <summary>
            /// Creates the helper on first read through
            /// AbstractGridLayoutHelper.CreateInstance(this) and reuses it until
            /// InvalidateGridLayout is called.
            /// </summary>
            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }

                    return gridLayout;
                }
            }

            /// <summary>
            /// Dropping the cached helper forces the next GridLayout read to build a new one from
            /// the widget's current state.
            /// </summary>
            public void InvalidateGridLayout()
            {
                gridLayout = null;
            }

            /// <summary>
            /// The generic parameter named Type hides the System.Type alias inside this method.
            /// Each branch compares exact types, so a subclass of a listed type falls to the last
            /// branch. ExtendedProperty and three of the interfaces map to ExtendedProperties
            /// alone, while IIntermediateObject also yields the metadata collection first. Because
            /// this is an iterator, nothing runs until the result is enumerated.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else
                {
                    // This branch yields nothing, so the caller gets an empty sequence once the
                    // check has run.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// Branch for branch the same mapping as GetCollectionsThatMayHaveChildrenOfType,
            /// including the final check for types not listed.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// The private setter compares references, so assigning the same sequence instance
            /// records nothing. A new instance records the field change before the field is
            /// replaced.
            /// </summary>
            public ISSSequence<ExtendedProperty> ExtendedProperties
            {
                get
                {
                    return _extendedProperties;
                }
                private set
                {
                    if (!ReferenceEquals(_extendedProperties, value))
                    {
                        Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                        _extendedProperties = value;
                    }
                }
            }

            /// <summary>
            /// Runs the base merge first, then reorders ExtendedProperties to match the foreign
            /// image's order. ChildMoved is raised only when MergeOrderWith reports that something
            /// moved.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // A direct cast, so a match whose foreign object is not an Image throws
                // InvalidCastException here.
                Image foreignImage = (Image)Match.ForeignObject;

                // The merge is skipped when the match excludes the extended-properties collection
                // or when this object has no sequence.
                if (!Match.SkipProperty(CollectionIndex.ExtendedProperties) && ExtendedProperties != null)
                    if (ExtendedProperties.MergeOrderWith(foreignImage.ExtendedProperties))
                        OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
            }

            /// <summary>
            /// Enumeration order: text resources, extended properties, widget metadata, then the
            /// six expression slots in the same order as Expressions.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return LabelCollectionMetadata;
                    yield return URLCollectionMetadata;
                    yield return FilenameCollectionMetadata;
                    yield return EntityIdentifierCollectionMetadata;
                    yield return WidthCollectionMetadata;
                    yield return HeightCollectionMetadata;
                }
            }
            /// <summary>
            /// Extended-properties collection: only the exact ExtendedProperty kind instance is
            /// accepted. Each expression slot: any AbstractExpressionKind is accepted. In both
            /// cases the kind must also pass IsAllowedIn(this). All other indexes are decided by
            /// the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == LabelPropertyDescriptor.CollectionIndex)
                {
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == URLPropertyDescriptor.CollectionIndex)
                {
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex)
                {
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == EntityIdentifierPropertyDescriptor.CollectionIndex)
                {
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == WidthPropertyDescriptor.CollectionIndex)
                {
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else if (collectionIndex == HeightPropertyDescriptor.CollectionIndex)
                {
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                else
                {
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            /// <summary>
            /// Extended properties come back as the live field. Each expression slot is wrapped by
            /// ToSSSequence into a sequence holding that single expression. The skipUnloadedObjects
            /// flag only reaches the base call.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return _extendedProperties;
                }
                else if (collectionIndex == LabelPropertyDescriptor.CollectionIndex)
                {
                    return Label.ToSSSequence();
                }
                else if (collectionIndex == URLPropertyDescriptor.CollectionIndex)
                {
                    return URL.ToSSSequence();
                }
                else if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex)
                {
                    return Filename.ToSSSequence();
                }
                else if (collectionIndex == EntityIdentifierPropertyDescriptor.CollectionIndex)
                {
                    return EntityIdentifier.ToSSSequence();
                }
                else if (collectionIndex == WidthPropertyDescriptor.CollectionIndex)
                {
                    return Width.ToSSSequence();
                }
                else if (collectionIndex == HeightPropertyDescriptor.CollectionIndex)
                {
                    return Height.ToSSSequence();
                }
                else
                {
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// During load, the extended-properties sequence is expected to start read-only. With
            /// the feature flag on, the sequence may instead be non-read-only when the index may
            /// contain system objects. An empty sequence is replaced by a fresh writable one. A
            /// non-empty one must hold only system-structure entries, which are copied into a new
            /// writable sequence sized capacity + count. For example, capacity 3 with 2 system
            /// entries gives a capacity of 5 that already holds those 2.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    // With the flag off, the strict read-only assertion applies in every case.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _extendedProperties.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        // A sequence with system objects cannot be readonly by default (since it has plugin support),
                        // as it's readonly status may only be set in the model load, according to the
                        // presence of system objects in the model loaded.
                        (_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // The empty case just swaps in a writable sequence sized for the incoming
                    // items.
                    if (_extendedProperties.IsEmpty())
                    {
                        _extendedProperties = ServiceStudio.Model.Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Only properties from system structure can be placed in Read Only Collection property!
                        // Verifify if existing objects are from system structure.
                        _extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();

                        // Keeps the old sequence so its entries can be copied after the field
                        // points to the new one.
                        var _sequence = _extendedProperties;

                        // Create Writable Collection property and move all system objects from previous read only collection into new Writable Collection property
                        _extendedProperties = ServiceStudio.Model.Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + _sequence.Count);
                        // The existing system entries are placed in the new sequence before
                        // anything else is loaded into it.
                        _extendedProperties.AddAll(_sequence);
                    }
                }
                else
                {
                    // Super implementation.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            /// <summary>
            /// An expression slot counts as empty when its expression is null. Extended properties
            /// use IsEmpty on the sequence, which is read without a null check.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return ExtendedProperties.IsEmpty();
                }
                else if (collectionIndex == LabelPropertyDescriptor.CollectionIndex)
                {
                    return Label == null;
                }
                else if (collectionIndex == URLPropertyDescriptor.CollectionIndex)
                {
                    return URL == null;
                }
                else if (collectionIndex == FilenamePropertyDescriptor.CollectionIndex)
                {
                    return Filename == null;
                }
                else if (collectionIndex == EntityIdentifierPropertyDescriptor.CollectionIndex)
                {
                    return EntityIdentifier == null;
                }
                else if (collectionIndex == WidthPropertyDescriptor.CollectionIndex)
                {
                    return Width == null;
                }
                else if (collectionIndex == HeightPropertyDescriptor.CollectionIndex)
                {
                    return Height == null;
                }
                else
                {
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            /// <summary>
            /// Inside DoModelChangeAffectingScopeCaches, it ensures a sequence exists via
            /// Initialize and assigns it through the private setter, which records a change only
            /// for a new instance. It then adds the child and asserts the add succeeded. Afterwards
            /// it runs the child-added hook, then raises ChildCreated.
            /// </summary>
            void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ExtendedProperties = ExtendedProperties.Initialize(this, ExtendedPropertiesCollectionMetadata);
                    ExtendedProperties.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }
            void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
            {
                // The index is read before removal so OnAfterChildRemoved can be told the former
                // position; AndCheckResult asserts that the child was found.
                int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
                // Removal always runs as a non-lazy change, so the scope-cache handling applies in
                // full.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => ExtendedProperties.RemoveAt(indexInParent));
                // Here the collection update comes before the removed hook, the reverse of
                // AddChild's hook-then-update order.
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Forwards a child's change as ChildUpdated on the extended-properties collection and
            /// keeps the original metadata, owner and change-tracking flag so listeners can trace
            /// the source; the per-child hook runs afterwards.
            /// </summary>
            void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// Every ExtendedProperty child maps to the same collection, whatever the argument.
            /// </summary>
            CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
            {
                return ExtendedPropertiesCollectionMetadata;
            }
            /// <summary>
            /// Returns the live sequence without looking at the child.
            /// </summary>
            ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
            {
                return ExtendedProperties;
            }
            /// <summary>
            /// Only the exact ExtendedProperty kind instance is mapped here; any other kind is
            /// resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance) return ExtendedPropertiesCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }
            /// <summary>
            /// Read-only; the string overload below hands the text with the Label descriptor to
            /// AbstractExpression.SetExpression, which decides how the slot is filled.
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression Label { get { return _label; } }
            public void SetLabel(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, LabelPropertyDescriptor, value);
            }
            /// <summary>
            /// Same getter/string-setter pairing as Label, keyed by the URL descriptor.
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression URL { get { return _url; } }
            public void SetURL(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, URLPropertyDescriptor, value);
            }
            /// <summary>
            /// Same getter/string-setter pairing as Label, keyed by the Filename descriptor.
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression Filename { get { return _filename; } }
            public void SetFilename(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, FilenamePropertyDescriptor, value);
            }
            /// <summary>
            /// Same getter/string-setter pairing as Label, keyed by the EntityIdentifier
            /// descriptor.
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression EntityIdentifier { get { return _entityIdentifier; } }
            public void SetEntityIdentifier(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, EntityIdentifierPropertyDescriptor, value);
            }
            /// <summary>
            /// Expression-valued Width, distinct from EffectiveWidth; it is set through
            /// SetExpression with the Width descriptor.
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression Width { get { return _width; } }
            public void SetWidth(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, WidthPropertyDescriptor, value);
            }
            /// <summary>
            /// Expression-valued Height, set through SetExpression with the Height descriptor.
            /// </summary>
            public ServiceStudio.Expressions.AbstractExpression Height { get { return _height; } }
            public void SetHeight(string value)
            {
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, HeightPropertyDescriptor, value);
            }

            /// <summary>
            /// Lists the six expression slots in a fixed order that matches the tail of
            /// ChildCollections.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return LabelCollectionMetadata;
                    yield return URLCollectionMetadata;
                    yield return FilenameCollectionMetadata;
                    yield return EntityIdentifierCollectionMetadata;
                    yield return WidthCollectionMetadata;
                    yield return HeightCollectionMetadata;
                }
            }
            /// <summary>
            /// Returns the slot's expression, which is null when the slot is unset. Indexes that
            /// are not one of the six slots go to the base class.
            /// </summary>
            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == LabelPropertyDescriptor.CollectionIndex)
                {
                    return Label;
                }
                if (expressionIndex == URLPropertyDescriptor.CollectionIndex)
                {
                    return URL;
                }
                if (expressionIndex == FilenamePropertyDescriptor.CollectionIndex)
                {
                    return Filename;
                }
                if (expressionIndex == EntityIdentifierPropertyDescriptor.CollectionIndex)
                {
                    return EntityIdentifier;
                }
                if (expressionIndex == WidthPropertyDescriptor.CollectionIndex)
                {
                    return Width;
                }
                if (expressionIndex == HeightPropertyDescriptor.CollectionIndex)
                {
                    return Height;
                }
                return base.GetExpression(expressionIndex);
            }

            /// <summary>
            /// Chooses the slot from the child's AssociatedProperty descriptor. It asserts that the
            /// slot is empty, stores the child with PropertyChanged, then runs the child-added
            /// hook. Adding a second expression for a filled slot trips MustNotBeSet, and a
            /// descriptor matching none of the six goes to the base class.
            /// </summary>
            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                var propertyDescriptor = child.AssociatedProperty.AsPropertyDescriptor;
                if (propertyDescriptor == LabelPropertyDescriptor)
                {
                    // The slot must be free: replacing an existing Label is not handled by this
                    // path.
                    Label.MustNotBeSet();
                    // Stores the child expression itself, unlike the public SetLabel(string),
                    // which goes through SetExpression.
                    SetLabel(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (propertyDescriptor == URLPropertyDescriptor)
                {
                    URL.MustNotBeSet();
                    SetURL(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (propertyDescriptor == FilenamePropertyDescriptor)
                {
                    Filename.MustNotBeSet();
                    SetFilename(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (propertyDescriptor == EntityIdentifierPropertyDescriptor)
                {
                    EntityIdentifier.MustNotBeSet();
                    SetEntityIdentifier(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (propertyDescriptor == WidthPropertyDescriptor)
                {
                    Width.MustNotBeSet();
                    SetWidth(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                if (propertyDescriptor == HeightPropertyDescriptor)
                {
                    Height.MustNotBeSet();
                    SetHeight(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                // Expressions tied to inherited descriptors are attached by the base class.
                base.AddExpression(child);
            }
        }
    }
}
