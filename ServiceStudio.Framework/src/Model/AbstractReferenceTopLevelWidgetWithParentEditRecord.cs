/*
 * Adds three model members to a referenced top-level web widget: a Style string, a Visible
 * expression and a sequence of ReferenceExtendedProperty children. Each member has raw getter and
 * setter delegates plus a metadata object, and those metadata objects are the keys that binary
 * serialization, XML load and save, merging and refresh checks use to decide what applies.
 * Extended properties are managed through the IParent<ReferenceExtendedProperty> methods, which
 * wrap each change in the owning ESpace's scope-cache update and then raise collection events. A
 * change to Style or Visible raises the preview generation of the widget and of its referers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Extensions;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Runtime;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Common;
using JetBrains.Annotations;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public abstract partial class AbstractReferenceTopLevelWidgetWithParentEditRecord : IParent<ReferenceExtendedProperty>
        {
            /// <summary>
            /// Cache for the Properties getter. It stays null until the first read, then holds the
            /// materialized array for the life of the instance.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region Style Property

            /// <summary>
            /// Backing field for Style. Load, deserialization and the raw setter delegate write it
            /// directly and skip SetStyle.
            /// </summary>
            private string _style;

            public string Style
            {
                get => _style;
                // Every edit made through the public property goes through SetStyle with reason
                // PropertyChanged. Merge calls SetStyle with reason Merge instead.
                set => SetStyle(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Reads and writes the raw field without going through Style or SetStyle, so shared
            /// machinery can access the value directly.
            /// </summary>
            internal static readonly Func<AbstractReferenceTopLevelWidgetWithParentEditRecord, string> _styleGetter = obj => obj._style;

            internal static readonly Action<AbstractReferenceTopLevelWidgetWithParentEditRecord, string> _styleSetter = (obj, val) => obj._style = val;

            /// <summary>
            /// Identity of the Style property for ShouldSerialize, ShouldSave, Match.SkipProperty,
            /// wasSet and OnPropertyUpdate checks in this class.
            /// </summary>
            internal static readonly PropertyMetadata StylePropertyMetadata =
                new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Descriptor used by the property editor. Its accessors go through Style, so editor
            /// writes also pass through SetStyle.
            /// </summary>
            public static readonly StylePropertyDescriptor<AbstractReferenceTopLevelWidgetWithParentEditRecord> StylePropertyDescriptor =
                new StylePropertyDescriptor<AbstractReferenceTopLevelWidgetWithParentEditRecord>(new PropertyDescriptorInfo(PropertyType.Style, "Style", "Style Classes", null, null, false, false, false, true, true, false, false, null), o => StylePropertyMetadata, obj => obj.Style, (obj, val) => obj.Style = val);

            #endregion

            #region WidgetProperties

            /// <summary>
            /// Lists the base descriptors first, then Style, then Visible.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The concatenation runs once per instance. Later reads return the same array,
                    // so descriptors added to base.Properties after the first read would not
                    // appear.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(
                            StylePropertyDescriptor, VisiblePropertyDescriptor
                            ).ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// Checks this type's two descriptors before falling back to the base. A base
            /// descriptor with the same name as Style or Visible would therefore be hidden.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == StylePropertyDescriptor.Name)
                {
                    return StylePropertyDescriptor;
                }
                if (name == VisiblePropertyDescriptor.Name)
                {
                    return VisiblePropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            #endregion

            #region Validation

            /// <summary>
            /// The base messages come first, then the Style messages, then the Visible messages,
            /// all through the same callback.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                StylePropertyDescriptor.Validate(this, addMessage);
                VisiblePropertyDescriptor.Validate(this, addMessage);
            }

            #endregion

            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                // This widget supplies no predefined values for basic extended properties.
                return Enumerable.Empty<string>();
            }

            #region IObjectWithExtendedProperties Members

            /// <summary>
            /// Exposes the typed sequence as its base element type for code that only knows the
            /// interface.
            /// </summary>
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties => ExtendedProperties.Cast<AbstractExtendedProperty>();

            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata
            {
                get { return ExtendedPropertiesCollectionMetadata; }
            }
            #endregion

            /// <summary>
            /// Starts as the shared empty sequence. AddChild replaces it with an owned sequence
            /// through Initialize, and InitializeCollectionDuringLoad replaces it during load.
            /// </summary>
            private ISSSequence<ReferenceExtendedProperty> _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

            internal static readonly Func<AbstractReferenceTopLevelWidgetWithParentEditRecord, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesGetter =
                obj => obj._extendedProperties;

            internal static readonly Action<AbstractReferenceTopLevelWidgetWithParentEditRecord, ISSSequence<ReferenceExtendedProperty>> _extendedPropertiesSetter =
                (obj, val) => obj._extendedProperties = val;

            /// <summary>
            /// Only ReferenceExtendedProperty.Kind children belong here. The same metadata is
            /// returned for every child and every collection event in this class.
            /// </summary>
            internal static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata =
                new CollectionMetadata(CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceExtendedProperty.Kind));



            /// <summary>
            /// Only public for the editor engine. Should not be used for model modifications. Models must remain associated with
            /// an element in an ESpace at all times.
            /// </summary>
            public ISSSequence<ReferenceExtendedProperty> ExtendedProperties
            {
                get
                {
                    return _extendedProperties;
                }

                // Records the change with the old value before the assignment, so undo can restore
                // it. The reference check means no change entry is recorded when Initialize hands
                // back the same instance.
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
            /// Reorders the local extended properties to match the foreign object's order. The cast
            /// assumes the matched foreign object is this same type.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                AbstractReferenceTopLevelWidgetWithParentEditRecord matchSelf = (AbstractReferenceTopLevelWidgetWithParentEditRecord)Match.ForeignObject;

                // ChildMoved is raised only when MergeOrderWith reports that it changed the order,
                // and not when the property is skipped by the match.
                if (!Match.SkipProperty(CollectionIndex.ExtendedProperties) && ExtendedProperties != null && ExtendedProperties.MergeOrderWith(matchSelf.ExtendedProperties))
                {
                    OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            #region Child/Parent

            /// <summary>
            /// For extended properties only the singleton ReferenceExtendedProperty kind is
            /// accepted, compared by reference. The Visible slot accepts any expression kind. In
            /// both cases the kind must also pass IsAllowedIn for this widget.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return ReferenceEquals(childKind, AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
                {
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// skipUnloadedObjects is passed only to the base. The two collections defined here are
            /// returned as they are, with Visible wrapped as a sequence.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return _extendedProperties;
                }
                if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
                {
                    return Visible.ToSSSequence();
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Sets up the extended-properties sequence before loaded children are added, sized by
            /// the loader's capacity.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    // With the feature off, the current sequence must be the read-only
                    // placeholder. With it on, a collection index that may contain system objects
                    // is also allowed.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _extendedProperties.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    // No system properties are present, so a fresh owned sequence with the
                    // requested capacity replaces the placeholder.
                    if (_extendedProperties.IsEmpty())
                    {
                        _extendedProperties = ServiceStudio.Model.Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Anything already present must come from the system structure. It is
                        // moved into the new sequence ahead of the loaded entries. For example,
                        // with 4 loaded entries and 2 system ones, the capacity is 6 and the 2
                        // system entries take indexes 0 and 1.
                        _extendedProperties.All(x => x.FromSystemStructure).MustBeTrue();
                        //There are system extended properties in the ESpace, store them.
                        var systemExtendedProperties = _extendedProperties;
                        //Create a new collection for the user-defined extended properties.
                        _extendedProperties = ServiceStudio.Model.Collections.CreateSSSequence<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity + systemExtendedProperties.Count);
                        //Copy the system properties to the new collection.
                        _extendedProperties.AddAll(systemExtendedProperties);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            /// <summary>
            /// Answers emptiness without building a collection. The Visible slot counts as empty
            /// when no expression is set.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.ExtendedProperties)
                {
                    return ExtendedProperties.IsEmpty();
                }
                if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
                {
                    return this.Visible == null;
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// The sequence is swapped in through the private setter, so moving from the
            /// placeholder to an owned sequence is change-tracked. The add result is asserted. Both
            /// run inside the ESpace's scope-cache change, and the events are raised only after it
            /// completes.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.AddChild(ReferenceExtendedProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ExtendedProperties = ((ISSSequence<ReferenceExtendedProperty>)ExtendedProperties).Initialize(this, ExtendedPropertiesCollectionMetadata);
                    ExtendedProperties.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<ReferenceExtendedProperty>.RemoveChild(ReferenceExtendedProperty child)
            {
                // The index is taken before removal because OnAfterChildRemoved needs the child's
                // former position. The child must be present.
                int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ExtendedProperties.RemoveAt(indexInParent);
                });
                // Here the collection event fires before the after-removed hook, which is the
                // reverse of the order in AddChild.
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Reports a child's change as an update to the extended-properties collection, passing
            /// along the metadata and owner of the original change so the change's origin travels
            /// upward.
            /// </summary>
            void IParent<ReferenceExtendedProperty>.OnChildUpdate(ReferenceExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ReferenceExtendedProperty>.GetChildCollectionMetadata(ReferenceExtendedProperty child)
            {
                return ExtendedPropertiesCollectionMetadata;
            }

            ISSCollection<ReferenceExtendedProperty> IParent<ReferenceExtendedProperty>.GetChildCollection(ReferenceExtendedProperty child)
            {
                return ExtendedProperties;
            }

            /// <summary>
            /// Maps the extended-property kind to its collection. Every other kind is resolved by
            /// the base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (ReferenceEquals(kind, AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance))
                {
                    return ExtendedPropertiesCollectionMetadata;
                }


                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion

            #region Visible Property
            /// <summary>
            /// Only public for the editor engine. Should not be used for model modifications. Models must remain associated with
            /// an element in an ESpace at all times.
            /// </summary>
            public AbstractExpression Visible => _visible;

            /// <summary>
            /// Builds or replaces the Visible expression from text, using the shared expression
            /// helper with this type's descriptor.
            /// </summary>
            public void SetVisible(string value)
            {
                AbstractExpression.SetExpression(this, VisiblePropertyDescriptor, value);
            }

            /// <summary>
            /// Only the Visible slot is enumerated here.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return VisibleCollectionMetadata;
                }
            }

            /// <summary>
            /// Only public for the editor engine. Should not be used for model modifications. Models must remain associated with
            /// an element in an ESpace at all times.
            /// </summary>
            public override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == VisiblePropertyDescriptor.CollectionIndex)
                {
                    return Visible;
                }

                return base.GetExpression(expressionIndex);
            }
            /// <summary>
            /// The Visible slot must be empty before a new expression can be attached. Expressions
            /// bound to other descriptors go to the base.
            /// </summary>
            protected override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor)
                {
                    Visible.MustNotBeSet();
                    SetVisible(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }

                base.AddExpression(child);
            }

            /// <summary>
            /// The slot must hold an expression, and it is cleared by setting null with reason
            /// PropertyChanged.
            /// </summary>
            protected override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor)
                {
                    Visible.MustBeSet();
                    SetVisible(null, SetReason.PropertyChanged);
                    return;
                }

                base.RemoveExpression(child);
            }

            protected override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == VisiblePropertyDescriptor)
                {
                    return VisibleCollectionMetadata;
                }

                return base.GetExpressionCollectionId(child);
            }

            /// <summary>
            /// For the Visible descriptor the expression may be of any type. Other properties defer
            /// to the base.
            /// </summary>
            public override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                if (exprProperty.AsPropertyDescriptor == VisiblePropertyDescriptor)
                {
                    return RequiredTypes.Any;
                }

                return base.GetRequiredExpressionTypes(exprProperty);
            }

            /// <summary>
            /// Backing field for the Visible expression, written by SetVisible, by the raw setter
            /// delegate and by the deserializing constructor.
            /// </summary>
            private AbstractExpression _visible;

            internal static readonly Func<AbstractReferenceTopLevelWidgetWithParentEditRecord, AbstractExpression> _visibleGetter =
                obj => obj._visible;

            internal static readonly Action<AbstractReferenceTopLevelWidgetWithParentEditRecord, AbstractExpression> _visibleSetter =
                (obj, val) => obj._visible = val;

            internal static readonly PropertyMetadata VisiblePropertyMetadata =
                new PropertyMetadata("Visible", "Visible", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// Ties the Visible slot to CollectionIndex.Visible. It is returned by Expressions and
            /// by GetExpressionCollectionId.
            /// </summary>
            internal static readonly CollectionMetadata VisibleCollectionMetadata = 
                new CollectionMetadata(CollectionIndex.Visible, "Visible", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind));

            /// <summary>
            /// Reads the value through Visible. Writes go through AbstractExpression.SetExpression
            /// with this descriptor, as SetVisible does.
            /// </summary>
            protected static readonly ExpressionPropertyDescriptor<AbstractReferenceTopLevelWidgetWithParentEditRecord> VisiblePropertyDescriptor =
                new ExpressionPropertyDescriptor<AbstractReferenceTopLevelWidgetWithParentEditRecord>(new PropertyDescriptorInfo(PropertyType.Boolean, "Visible", "Visible", null, null, false, false, false, true, true, false, false, null), o => VisiblePropertyMetadata, obj => obj.Visible, null, null, CollectionIndex.Visible, VisiblePropertyMetadata, false);
            #endregion

            #region Constructors
            /// <summary>
            /// Each typed parent overload casts the parent to the common parent interface and
            /// delegates to the main constructor.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(ReferenceWebBlock parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(ReferenceCustomPlaceholderWidget parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(AbstractReferenceCell parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(AbstractReferenceContainer parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(ReferenceIfBranch parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(ReferenceListRecords parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(ReferenceLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(ReferenceEmailLink parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(ReferencePlaceholder parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(ReferencePlaceholderArgument parent) : this((IParent<AbstractReferenceTopLevelWidget>)parent) { }

            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
            {
                // Each constructor resets the field to the empty placeholder, so code that runs
                // later never sees null.
                this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// This key-only constructor leaves the object without a parent and takes no write
            /// lock.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(ObjectKey key) : base(key)
            {
                this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }
            protected internal AbstractReferenceTopLevelWidgetWithParentEditRecord(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key) : base(parent, key)
            {
                this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Reads the style, then the visible expression, then the extended properties, which is
            /// the same order Serialize writes them.
            /// </summary>
            protected AbstractReferenceTopLevelWidgetWithParentEditRecord(IUndoDeserializer reader) : base(reader)
            {
                this._extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();

                ((IBinaryDeserializer)reader).Read(out _style);
                ((IBinaryDeserializer)reader).Read<AbstractExpression>(out _visible);

                ((IBinaryDeserializer)reader).Read(out _extendedProperties);
                // A null sequence read from the stream becomes the empty placeholder, so later
                // calls such as IsEmpty and Count remain valid.
                if (_extendedProperties == null)
                {
                    _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
                }
            }

            #endregion

            #region ISSSerializable Members

            /// <summary>
            /// The base data is written first. Each field after it is written only if the writer
            /// accepts that field's metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(StylePropertyMetadata))
                {
                    writer.Write((string)_style);
                }
                if (writer.ShouldSerialize(VisiblePropertyMetadata))
                {
                    writer.Write((ISSSerializable)_visible);
                }
                if (writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write(this.ExtendedProperties);
                }
            }

            #endregion

            #region IXmlSerializable Members

            #region Load

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // Assigns the field directly, so loading does not go through SetStyle.
                _style = loader.GetString(StylePropertyMetadata);
                // When Visible is stored as a child element, InnerLoadChildren loads it. Otherwise
                // its attribute text is turned into an expression later, through
                // ExecuteDuringLoadOrImport.
                if (!loader.LoadExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetVisible(loader.GetString(VisiblePropertyMetadata)));
                }
            }
            #endregion

            #region Save

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, StylePropertyMetadata))
                {
                    saver.AddAttribute(StylePropertyMetadata, _style);
                }
                // Writes Visible as an attribute only when the saver is not using the element
                // form. SaveChildren handles the element case, so only one of the two forms is
                // written.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata) && saver.ShouldSave(this, VisiblePropertyMetadata))
                {
                    saver.AddAttribute(VisiblePropertyMetadata, _visible);
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                // This mirrors the attribute path in LoadPropertyAttributes: the element form of
                // Visible is loaded as a child of the Visible slot.
                if (loader.LoadExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata))
                {
                    loader.LoadChildren(this, VisiblePropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                // Writes Visible as a child element only in element mode and only when the saver
                // wants the property.
                if (saver.SaveExpressionOrSQLExpressionAsElement(VisiblePropertyMetadata) && saver.ShouldSave(this, VisiblePropertyMetadata))
                {
                    saver.SaveChild(VisiblePropertyMetadata, VisiblePropertyDescriptor.CollectionIndex, Visible);
                }
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
                }
            }
            #endregion

            #endregion

            [DebuggerNonUserCode]
            public virtual string[] CssClasses => Style.SafeSplit(' ');

            private void ExtraGetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                // Adds the CSS properties that follow from the widget's visibility setting to the
                // dictionary.
                this.FillCssPropertiesFromWidgetVisibility(dictionary);
            }

            public virtual void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                this.ExtraGetCssPropertiesFromWidgetProperties(dictionary);
            }
            /// <summary>
            /// This widget contributes no inherited CSS properties. Overrides can add them.
            /// </summary>
            public virtual void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            /// <summary>
            /// Raises a property update for Style and for Visible only when the merge actually set
            /// that property.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(StylePropertyMetadata))
                {
                    OnPropertyUpdate(StylePropertyMetadata);
                }
                if (wasSet(VisiblePropertyMetadata))
                {
                    OnPropertyUpdate(VisiblePropertyMetadata);
                }
            }

            /// <summary>
            /// Either records Style as skipped so the caller knows it was not merged, or copies the
            /// foreign value through SetStyle with reason Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                AbstractReferenceTopLevelWidgetWithParentEditRecord matchSelf = (AbstractReferenceTopLevelWidgetWithParentEditRecord)Match.ForeignObject;
                if (Match.SkipProperty(StylePropertyMetadata))
                {
                    skippedProperties.Add(StylePropertyMetadata);
                }
                else
                {
                    this.SetStyle(matchSelf.Style, SetReason.Merge);
                }
            }
            /// <summary>
            /// Either records Visible as skipped, or copies the foreign expression, mapping each
            /// foreign object to its local counterpart through MatchTree.ForeignToLocal.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                AbstractReferenceTopLevelWidgetWithParentEditRecord matchSelf = (AbstractReferenceTopLevelWidgetWithParentEditRecord)Match.ForeignObject;
                if (Match.SkipProperty(VisiblePropertyMetadata, matchSelf?.Visible))
                {
                    skippedProperties.Add(VisiblePropertyMetadata);
                }
                else
                {
                    AbstractExpression.SetExpression(this, VisiblePropertyDescriptor, matchSelf.Visible, (obj) => MatchTree.ForeignToLocal(obj));
                    if (matchSelf.Visible != null)
                    {
                        // The local expression takes over the foreign expression's Match entry,
                        // and the entry's LocalObject is pointed back at it, so later merge steps
                        // resolve to the local copy.
                        this.Visible.Match = matchSelf.Visible.Match;
                        this.Visible.Match.LocalObject = this.Visible;
                    }
                }
            }


            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Only Style and Visible trigger the refresh here. The widget's own preview
                // generation is raised first, then the generation of every object that refers to
                // it.
                if (wasSet(AbstractReferenceTopLevelWidgetWithParentEditRecord.StylePropertyMetadata) || wasSet(AbstractReferenceTopLevelWidgetWithParentEditRecord.VisiblePropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }
        }
    }
}
