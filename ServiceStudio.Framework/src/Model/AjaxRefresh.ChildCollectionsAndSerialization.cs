/*
 * Defines how an AjaxRefresh node stores its metadata children and its single RowNumber
 * expression, and how it persists them along with its refresh target, that target's previous value
 * and an animation effect. Metadata children change through the IParent<AbstractMetadata> methods,
 * which wrap the edit in the owning eSpace's scope-cache change and then raise collection-update
 * notifications. RowNumber lives in one field but is exposed as a one-item collection, so lookups,
 * expression add/remove and XML save/load key it by RowNumberPropertyDescriptor.CollectionIndex.
 * Undo serialization and the IUndoDeserializer constructor share one field order.
 */
using C5;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

/*
This class [Nodes.AjaxRefresh] is generated. If you change it, your changes may be lost.
To extend the class, see its partial class [Nodes.AjaxRefresh]
*/
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class AjaxRefresh : AbstractNode, IAjaxRefreshNode, IParent<AbstractMetadata>
        {
            /// <summary>
            /// Begins as an empty sequence so readers never see null. It is replaced by a sequence
            /// owned by this node when children are loaded or the first child is added.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Backing field for the RowNumber expression. Null means no expression, which
            /// ChildCollectionIsEmpty and the MustBeSet/MustNotBeSet checks in the expression
            /// overrides depend on.
            /// </summary>
            private AbstractExpression _rowNumber;
            #region Object Model

            #region IParent

            /// <summary>
            /// For IIntermediateObject both Metadata and Links are yielded, while the direct
            /// variant below yields only Metadata. For IObjectWithMetadata only Links is yielded.
            /// Any other type yields nothing and is passed to
            /// CheckIfTypeIsInTypesForESpaceElementSelector instead.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                }
                else { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
            }

            /// <summary>
            /// Unlike the method above, IIntermediateObject maps only to Metadata here. Links is
            /// reported solely for IObjectWithMetadata.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                }
                else { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
            }

            #region Metadata Collection

            /// <summary>
            /// The setter is private, so outside code changes the sequence through
            /// AddChild/RemoveChild. It records a change entry through CreateChangeField with the
            /// static getter/setter pair before swapping the field. Assigning the same instance is
            /// skipped, so no entry is recorded.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }

                private set
                {
                    if (!ReferenceEquals(_metadata, value))
                    {
                        this.CreateChangeField(_metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }


            /// <summary>
            /// During a merge the Metadata order is aligned with the matched foreign object's
            /// order. The cast requires the match to pair this node with another AjaxRefresh. A
            /// ChildMoved update is raised only when MergeOrderWith returns true, and nothing
            /// happens when the Metadata property is skipped by the match.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                Nodes.AjaxRefresh foreignObject = (Nodes.AjaxRefresh)Match.ForeignObject;
                if (!Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null)
                {
                    if (this.Metadata.MergeOrderWith(foreignObject.Metadata))
                    {
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null);
                    }
                }
            }

            #endregion

            /// <summary>
            /// Lists the child collections in a fixed enumeration order. RowNumber is included even
            /// though it holds at most one expression.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return RowNumberCollectionMetadata;
                }
            }

            /// <summary>
            /// A kind is accepted in Metadata only if it is an AbstractMetadataKind and reports
            /// itself allowed in this node. The RowNumber slot applies the same test to expression
            /// kinds, and other indices defer to the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.Metadata) { return (childKind is AbstractMetadataKind) && (childKind.IsAllowedIn(this)); }
                if (collectionIndex == RowNumberPropertyDescriptor.CollectionIndex) { return (childKind is AbstractExpressionKind) && (childKind.IsAllowedIn(this)); }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Metadata returns the backing field as is, even while it is still the initial empty
            /// sequence. RowNumber is wrapped by ToSSSequence so callers can treat the single
            /// expression like a collection.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects = false)
            {
                if (collectionIndex == CollectionIndex.Metadata) { return _metadata; }
                if (collectionIndex == RowNumberPropertyDescriptor.CollectionIndex) { return RowNumber.ToSSSequence(); }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares the Metadata sequence before its children are read from a file. Other
            /// collection indices are left to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    // With the feature flag on, a non-read-only sequence is tolerated when the
                    // collection index may contain system objects. Otherwise the sequence must
                    // still be the read-only initial one.
                    if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    else
                    {
                        _metadata.IsReadOnly.MustBeTrue();
                    }

                    // Normal case: the empty placeholder is replaced by a new sequence sized to
                    // the expected child count.
                    if (_metadata.IsEmpty()) { _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity); return; }

                    #region Inconsistent Project Recovery

                    (_metadata.All(x => x.FromSystemStructure)).MustBeTrue();
                    // Items already present must all come from the system structure. They are
                    // copied into a new sequence whose capacity adds their count to the requested
                    // one, so capacity 5 with 2 existing items gives 7. The existing items come
                    // first and the loaded children follow them.
                    ISSSequence<AbstractMetadata> previousMetadata = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previousMetadata.Count);
                    _metadata.AddAll(previousMetadata);

                    #endregion
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// RowNumber counts as empty only when the expression is null. Metadata is checked
            /// through its sequence.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.Metadata) { return Metadata.IsEmpty(); }
                if (collectionIndex == RowNumberPropertyDescriptor.CollectionIndex) { return RowNumber == null; }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Initialize runs before Add so the first child upgrades the empty placeholder to an
            /// owned sequence, and the Metadata setter records that swap. Both steps run inside
            /// DoModelChangeAffectingScopeCaches with isLazyLoading passed through. AndCheckResult
            /// asserts that Add succeeded, and notifications are raised only after the change
            /// block.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    this.Metadata = this.Metadata.Initialize(this, MetadataCollectionMetadata);
                    this.Metadata.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null);
            }

            /// <summary>
            /// The index is found and checked first, so the child must be present. RemoveAt uses
            /// that index, and OnAfterChildRemoved still needs it after the child is gone. The
            /// collection update is raised before OnAfterChildRemoved, which is the opposite order
            /// from AddChild.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Metadata.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A child's own change is reported as a ChildUpdated update on Metadata. The original
            /// change metadata, its owner and the ignoreChangeTracking flag are passed through
            /// unchanged.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every AbstractMetadata child lives in Metadata, so the child argument is not
            /// consulted here or in GetChildCollection.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            /// <summary>
            /// Metadata kinds map to Metadata. Any other kind is resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractMetadataKind) { return MetadataCollectionMetadata; }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion
            #region LinkSource
            #endregion

            #region Individual Properties

            #region RowNumber
            /// <summary>
            /// Read-only property. Changes go through SetRowNumber, either with expression text or
            /// with an expression and a SetReason.
            /// </summary>
            public AbstractExpression RowNumber
            {
                get
                {
                    return _rowNumber;
                }
            }

            /// <summary>
            /// Hands the text to AbstractExpression.SetExpression together with
            /// RowNumberPropertyDescriptor, which identifies this node's RowNumber slot.
            /// </summary>
            public void SetRowNumber(string value)
            {
                AbstractExpression.SetExpression(this, RowNumberPropertyDescriptor, value);
            }
            #endregion

            #endregion

            #region Expressions
            /// <summary>
            /// RowNumber is the only expression collection this node adds.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return RowNumberCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns RowNumber for its index, which may be null. Other indices go to the base
            /// class.
            /// </summary>
            public override sealed AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                if (expressionIndex == RowNumberPropertyDescriptor.CollectionIndex)
                {
                    return RowNumber;
                }
                else { return base.GetExpression(expressionIndex); }
            }

            /// <summary>
            /// Dispatches on the child's associated property descriptor. RowNumber must still be
            /// unset, so adding a second RowNumber expression fails the assertion rather than
            /// replacing the first. OnAfterChildAdded is called here only for the RowNumber branch;
            /// the base class handles the others.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == RowNumberPropertyDescriptor)
                {
                    RowNumber.MustNotBeSet();
                    SetRowNumber(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                }
                else { base.AddExpression(child); }
            }

            /// <summary>
            /// RowNumber must be set before removal and is cleared by assigning null with
            /// SetReason.PropertyChanged.
            /// </summary>
            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == RowNumberPropertyDescriptor)
                {
                    RowNumber.MustBeSet();
                    SetRowNumber(null, SetReason.PropertyChanged);
                }
                else { base.RemoveExpression(child); }
            }

            /// <summary>
            /// Maps a RowNumber expression to RowNumberCollectionMetadata. Any other expression is
            /// resolved by the base class.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == RowNumberPropertyDescriptor)
                {
                    return RowNumberCollectionMetadata;
                }
                else { return base.GetExpressionCollectionId(child); }
            }

            /// <summary>
            /// A RowNumber expression must evaluate to Text, resolved against OwnerESpace. Other
            /// expression properties use the base class rules.
            /// </summary>
            public override sealed RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                RequiredTypes result;
                if (exprProperty.AsPropertyDescriptor == RowNumberPropertyDescriptor)
                {
                    result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else
                {
                    result = base.GetRequiredExpressionTypes(exprProperty);
                }
                return result;
            }
            #endregion

            #region Individual Properties

            #region AnimationEffect

            /// <summary>
            /// Shared default for AnimationEffect, used by InitializeDefaultValues and by the
            /// descriptor's default-value lambda.
            /// </summary>
            public AjaxRefreshAnimationEffectType AnimationEffectDefaultValue => AjaxRefreshAnimationEffectType.None;
            #endregion

            #endregion

            #endregion

            #region Initialization

            /// <summary>
            /// Replaces AnimationEffect only while it still holds
            /// default(AjaxRefreshAnimationEffectType), so a value already assigned is kept.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (AnimationEffect == default(AjaxRefreshAnimationEffectType))
                {
                    AnimationEffect = AnimationEffectDefaultValue;
                }
            }
            #endregion

            #region Constructors

            /// <summary>
            /// Each typed-parent constructor casts its parent to IParent&lt;AbstractNode&gt; and
            /// forwards to the general constructor, so all of them share its initialization.
            /// </summary>
            public AjaxRefresh(AbstractEntity parent) : this((IParent<AbstractNode>)parent)
            {
            }

            public AjaxRefresh(AbstractFlow parent) : this((IParent<AbstractNode>)parent)
            {
            }

            public AjaxRefresh(NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>)parent)
            {
            }

            /// <summary>
            /// Defaults and OnAfterInit run under the write lock. The finally block releases the
            /// lock even if either step throws.
            /// </summary>
            public AjaxRefresh(IParent<AbstractNode> parent) : base(parent)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();

                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion

            #region Deserialization

        /// <summary>
        /// Key-only constructor: it resets Metadata but runs no defaults, no OnAfterInit and takes
        /// no lock.
        /// </summary>
        private AjaxRefresh(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

            /// <summary>
            /// Same initialization as the public parent constructor, but the base class also
            /// receives an explicit object key.
            /// </summary>
            [global::ServiceStudio.Model.ModelAPIConstructor]
            internal AjaxRefresh(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();

                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion
            #region Undo
            /// <summary>
            /// Reads fields in the same order Serialize writes them: target, previous target value,
            /// RowNumber, animation effect, then Metadata. Changing one order without the other
            /// misaligns every field that follows.
            /// </summary>
            public AjaxRefresh(IUndoDeserializer reader) : base(reader)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _widgetOrWebBlock);
                reader.Read(out _previousWidgetOrWebBlockValue);
                reader.Read(out _rowNumber);
                reader.Read(out _animationEffect);
                reader.Read(out _metadata);
                // A null sequence read back is replaced by the empty sequence, keeping the rule
                // that Metadata is never null.
                if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }

            }

            #endregion

            #region Serialization

            /// <summary>
            /// Each field is written only when the writer accepts its metadata. Metadata is written
            /// last, through the property.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(WidgetOrWebBlockPropertyMetadata))
                {
                    writer.Write(_widgetOrWebBlock);
                }

                if (writer.ShouldSerialize(PreviousWidgetOrWebBlockValuePropertyMetadata))
                {
                    writer.Write(_previousWidgetOrWebBlockValue);
                }

                if (writer.ShouldSerialize(RowNumberPropertyMetadata))
                {
                   writer.Write(_rowNumber);
                }

                if (writer.ShouldSerialize(AnimationEffectPropertyMetadata))
                {
                    writer.Write(_animationEffect);
                }

                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    writer.Write(Metadata);
                }
            }

            #region Properties

            /// <summary>
            /// The target is loaded as a reference, alongside its previous value and the enum.
            /// RowNumber is read from an attribute only when it is not stored as an element. In
            /// that case parsing through SetRowNumber is deferred with ExecuteDuringLoadOrImport;
            /// the element form is handled by InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _widgetOrWebBlock = loader.LoadReference<IAjaxRefreshTarget>(this, WidgetOrWebBlockPropertyMetadata);
                _previousWidgetOrWebBlockValue = loader.GetPreviousValue(PreviousWidgetOrWebBlockValuePropertyMetadata);
                _animationEffect = loader.GetEnum<AjaxRefreshAnimationEffectType>(AnimationEffectPropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(RowNumberPropertyMetadata))
                {
                    ExecuteDuringLoadOrImport(() => SetRowNumber(loader.GetString(RowNumberPropertyMetadata)));
                }
            }

            /// <summary>
            /// Mirrors LoadPropertyAttributes. The target reference is saved together with its
            /// previous-value metadata, and a null target is passed as a null AbstractObject.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, WidgetOrWebBlockPropertyMetadata))
                {
                    saver.SaveReference(this, WidgetOrWebBlockPropertyMetadata, PreviousWidgetOrWebBlockValuePropertyMetadata, _widgetOrWebBlock == null ? (AbstractObject)null : _widgetOrWebBlock.AsAbstractObject);
                }

                if (saver.ShouldSave(this, PreviousWidgetOrWebBlockValuePropertyMetadata))
                {
                    // The previous value gets its own attribute only when there is no current
                    // target. For example, a previous value with a null target is written, while a
                    // set target skips it.
                    if ((_previousWidgetOrWebBlockValue != null) && (_widgetOrWebBlock == null))
                    {
                        saver.AddAttribute(PreviousWidgetOrWebBlockValuePropertyMetadata, _previousWidgetOrWebBlockValue);
                    }
                }

                if (saver.ShouldSave(this, AnimationEffectPropertyMetadata))
                {
                    saver.AddAttribute(AnimationEffectPropertyMetadata, _animationEffect);
                }

                // RowNumber is written as an attribute only in the non-element form. In the
                // element form SaveChildren writes it instead.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(RowNumberPropertyMetadata))
                {
                    if (saver.ShouldSave(this, RowNumberPropertyMetadata))
                    {
                        saver.AddAttribute(RowNumberPropertyMetadata, _rowNumber);
                    }
                }

            }
            #endregion

            #region Children

            /// <summary>
            /// In the element form RowNumber is loaded as a child collection, which reaches
            /// AddExpression. Metadata children load only when the loader accepts their collection.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(RowNumberPropertyMetadata))
                {
                    loader.LoadChildren(this, RowNumberPropertyDescriptor.CollectionIndex);
                }
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }

            /// <summary>
            /// Mirrors InnerLoadChildren. Metadata.Count is passed along with the sequence.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(RowNumberPropertyMetadata))
                {
                    if (saver.ShouldSave(this, RowNumberPropertyMetadata))
                    {
                        saver.SaveChild(RowNumberPropertyMetadata, RowNumberPropertyDescriptor.CollectionIndex, RowNumber);
                    }
                }
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            #endregion

            #region References

            /// <summary>
            /// Acts only when previousObject is the current target's underlying object. A newObject
            /// that does not implement IAjaxRefreshTarget becomes null through the as cast, which
            /// clears the target with SetReason.ReferenceReplaced.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if ((_widgetOrWebBlock != null) && (ReferenceEquals(previousObject, _widgetOrWebBlock.AsAbstractObject)))
                {
                    IAjaxRefreshTarget value = newObject as IAjaxRefreshTarget;
                    SetWidgetOrWebBlock(value, SetReason.ReferenceReplaced);
                }
            }

            #endregion

            #endregion
            #region Static Fields

            /// <summary>
            /// Static delegate pairs that read and write the private backing fields. The Metadata
            /// pair, for example, is handed to CreateChangeField by the Metadata setter.
            /// </summary>
            private static readonly Func<AjaxRefresh, IAjaxRefreshTarget> _widgetOrWebBlockGetter = obj => obj._widgetOrWebBlock;
            private static readonly Action<AjaxRefresh, IAjaxRefreshTarget> _widgetOrWebBlockSetter = (obj, val) => obj._widgetOrWebBlock = val;
            private static readonly Func<AjaxRefresh, PreviousValue> _previousWidgetOrWebBlockValueGetter = obj => obj._previousWidgetOrWebBlockValue;
            private static readonly Action<AjaxRefresh, PreviousValue> _previousWidgetOrWebBlockValueSetter = (obj, val) => obj._previousWidgetOrWebBlockValue = val;
            private static readonly Func<AjaxRefresh, AjaxRefreshAnimationEffectType> _animationEffectGetter = obj => obj._animationEffect;
            private static readonly Action<AjaxRefresh, AjaxRefreshAnimationEffectType> _animationEffectSetter = (obj, val) => obj._animationEffect = val;

            /// <summary>
            /// Metadata keys for each stored property. Serialize, ShouldSave and the loaders select
            /// fields by these instances.
            /// </summary>
            public static readonly PropertyMetadata WidgetOrWebBlockPropertyMetadata = new PropertyMetadata("WidgetOrWebBlock", "Widget", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata PreviousWidgetOrWebBlockValuePropertyMetadata = new PropertyMetadata("PreviousWidgetOrWebBlockValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            public static readonly PropertyMetadata RowNumberPropertyMetadata = new PropertyMetadata("RowNumber", "RowNumber", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata AnimationEffectPropertyMetadata = new PropertyMetadata("AnimationEffect", "AnimationEffect", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            private static readonly Func<AjaxRefresh, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly Action<AjaxRefresh, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            /// <summary>
            /// Describes the Metadata collection, whose elements are AbstractMetadataKind. It is
            /// used for notifications, lookups and serialization.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            private static readonly Func<AjaxRefresh, AbstractExpression> _rowNumberGetter = obj => obj._rowNumber;
            private static readonly Action<AjaxRefresh, AbstractExpression> _rowNumberSetter = (obj, val) => obj._rowNumber = val;

            /// <summary>
            /// Describes the RowNumber slot as a collection of AbstractExpressionKind items under
            /// CollectionIndex.RowNumber.
            /// </summary>
            public static readonly CollectionMetadata RowNumberCollectionMetadata = new CollectionMetadata(CollectionIndex.RowNumber, "RowNumber", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

            #endregion
            #region Property Descriptors

            #region WidgetOrWebBlock

            /// <summary>
            /// Pairs the target's get/set accessors with the accessors of its previous value.
            /// </summary>
            public static readonly AjaxRefreshTargetPropertyDescriptor WidgetOrWebBlockPropertyDescriptor = new AjaxRefreshTargetPropertyDescriptor
            (
                info: new PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.AjaxRefreshTarget, "WidgetOrWebBlock", "Widget or Web Block", "ServiceStudio.Framework/Images/AjaxRefresh.ico", null, false, false, false, true, true, false, false, obj => { return null; }, null),
                o => WidgetOrWebBlockPropertyMetadata,
                obj => obj.WidgetOrWebBlock,
                (obj, val) => obj.WidgetOrWebBlock = val,
                obj => obj.PreviousWidgetOrWebBlockValue,
                (obj, val) => obj.PreviousWidgetOrWebBlockValue = val
            );

            #endregion
            #region PreviousWidgetOrWebBlockValue

            /// <summary>
            /// Linked to WidgetOrWebBlockPropertyDescriptor, the property whose previous value it
            /// holds.
            /// </summary>
            public static readonly PreviousValuePropertyDescriptor<AjaxRefresh> PreviousWidgetOrWebBlockValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AjaxRefresh>
            (
                info: new PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousWidgetOrWebBlockValue", "PreviousWidgetOrWebBlockValue", null, null, true, false, false, false, false, false, false, obj => { return null; }, null),
                o => PreviousWidgetOrWebBlockValuePropertyMetadata,
                obj => obj.PreviousWidgetOrWebBlockValue,
                WidgetOrWebBlockPropertyDescriptor
            );

            #endregion
            #region RowNumber

            /// <summary>
            /// Passes null in the two slots after the getter. The descriptor ties RowNumber to
            /// CollectionIndex.RowNumber and RowNumberPropertyMetadata, which the collection and
            /// expression code compare against.
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<AjaxRefresh> RowNumberPropertyDescriptor = new ExpressionPropertyDescriptor<AjaxRefresh>
            (
                new PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.Expression, "RowNumber", "Row Number", null, null, false, false, false, true, true, true, false, obj => { return null; }, null),
                o => RowNumberPropertyMetadata,
                obj => obj.RowNumber,
                null,
                null,
                CollectionIndex.RowNumber,
                RowNumberPropertyMetadata,
                false
            );
            #endregion
            #region AnimationEffect

            /// <summary>
            /// The default-value lambda casts its argument to AjaxRefresh and returns
            /// AnimationEffectDefaultValue, the same source InitializeDefaultValues uses.
            /// </summary>
            public static readonly EnumPropertyDescriptor<AjaxRefresh, AjaxRefreshAnimationEffectType> AnimationEffectPropertyDescriptor = new EnumPropertyDescriptor<AjaxRefresh, AjaxRefreshAnimationEffectType>
            (
                info: new PropertyDescriptorInfo(global::BridaNia.MetaModel.Enumerations.PropertyType.AnimationEffect, "AnimationEffect", "Animation Effect", null, null, false, false, false, true, true, false, false, obj => ((AjaxRefresh)obj).AnimationEffectDefaultValue, null),
                o => AnimationEffectPropertyMetadata,
                obj => obj.AnimationEffect,
                (obj, val) => obj.AnimationEffect = val
            );
            #endregion
            #endregion
        }
    }
}
