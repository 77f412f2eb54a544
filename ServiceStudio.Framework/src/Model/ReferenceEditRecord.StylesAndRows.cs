/*
 * Holds the style-class settings and the row collection of an edit-record reference widget, and
 * connects them to the model's generic handling of properties, child collections, visitors, merge
 * and serialization. The three string styles are exposed through public properties whose setters
 * call Set methods. Those methods take the write lock and record a field change before assigning,
 * and static getter and setter lambdas give that change recorder direct field access. Rows start
 * as the shared empty sequence and are replaced by a real sequence during load or on the first
 * AddChild; each add, remove or child update raises a collection update on the Rows metadata.
 * Binary serialization writes the three styles and then the rows, and the undo deserializing
 * constructor reads them back in that same order, while attribute loading fills only the styles.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.ModelExtensions;
using System.Collections;
using BridaNia.RuntimeCommon;
using static BridaNia.RuntimeCommon.CollectionsExtensions;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;
using static ServiceStudio.Common.FeatureManagement.FeaturesProvider;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceEditRecord
            : AbstractReferenceSingleRecordTable,
            Interfaces.WebWidgetInterfaces.IEditRecord, IParent<ReferenceEditRecordRow>
        {
            private string _defaultValueStyle;
            /// <summary>
            /// Starts as the shared empty sequence; InitializeCollectionDuringLoad or the first
            /// AddChild swaps in a sequence owned by this record, so code reading it must handle
            /// the empty case.
            /// </summary>
            private ISSSequence<ReferenceEditRecordRow> _rows = Collections.EmptySequence<ReferenceEditRecordRow>();
            private string _style;
            private string _defaultCaptionStyle;
            /// <summary>
            /// Lazily built cache of the full descriptor list returned by Properties; null until
            /// the first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region propertyDescriptors
            /// <summary>
            /// Field-level accessors handed to Operations.CreateChangeField, so the change recorder
            /// reads and writes the backing fields directly instead of going through the public
            /// setters with their lock and normalization.
            /// </summary>
            private static readonly Func<ReferenceEditRecord, string> _styleGetter = obj => obj._style;
            private static readonly Action<ReferenceEditRecord, string> _styleSetter = (obj, val) => obj._style = val;
            private static readonly Func<ReferenceEditRecord, string> _defaultCaptionStyleGetter = obj => obj._defaultCaptionStyle;
            private static readonly Action<ReferenceEditRecord, string> _defaultCaptionStyleSetter = (obj, val) => obj._defaultCaptionStyle = val;
            private static readonly Func<ReferenceEditRecord, string> _defaultValueStyleGetter = obj => obj._defaultValueStyle;
            private static readonly Action<ReferenceEditRecord, string> _defaultValueStyleSetter = (obj, val) => obj._defaultValueStyle = val;
            /// <summary>
            /// Metadata shared by all instances; Serialize and LoadPropertyAttributes pass it to
            /// the writer and loader to decide on and locate the stored style value.
            /// </summary>
            public static readonly PropertyMetadata StylePropertyMetadata = 
                new PropertyMetadata("Style", "Style", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata DefaultCaptionStylePropertyMetadata = 
                new PropertyMetadata("DefaultCaptionStyle", "CaptionStyle", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            public static readonly PropertyMetadata DefaultValueStylePropertyMetadata =
                new PropertyMetadata("DefaultValueStyle", "ValueStyle", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            /// <summary>
            /// The descriptor's getter and setter go through the public properties, so edits made
            /// through the descriptor follow the same normalizing, locking and change-recording
            /// path as direct assignments; the metadata lambda ignores its argument and returns the
            /// shared static metadata.
            /// </summary>
            public static readonly StylePropertyDescriptor<ReferenceEditRecord> StylePropertyDescriptor = new StylePropertyDescriptor<ReferenceEditRecord>(
                    new PropertyDescriptorInfo(PropertyType.StyleClass, "Style", "Style Classes", null, null, false, false, false, true, false, true, false, obj => null, null),
                    obj => StylePropertyMetadata,
                    obj => obj.Style, (obj, val) => obj.Style = val);
           
            public static readonly StylePropertyDescriptor<ReferenceEditRecord> DefaultCaptionStylePropertyDescriptor = new StylePropertyDescriptor<ReferenceEditRecord>(
                    new PropertyDescriptorInfo(PropertyType.StyleClass, "DefaultCaptionStyle", "Label Style", null, null, false, false, false, true, false, true, false, obj => null, null),
                    obj => DefaultCaptionStylePropertyMetadata,
                    obj => obj.DefaultCaptionStyle, (obj, val) => obj.DefaultCaptionStyle = val);
            public static readonly StylePropertyDescriptor<ReferenceEditRecord> DefaultValueStylePropertyDescriptor = new StylePropertyDescriptor<ReferenceEditRecord>(
                    new PropertyDescriptorInfo(PropertyType.StyleClass, "DefaultValueStyle", "Value Style", null, null, false, false, false, true, false, true, false, obj => null, null),
                    obj => DefaultValueStylePropertyMetadata,
                    obj => obj.DefaultValueStyle, (obj, val) => obj.DefaultValueStyle = val);
            #endregion
            #region CollectionsMetadata
            private static readonly Func<ReferenceEditRecord, ISSSequence<ReferenceEditRecordRow>> _rowsGetter = obj => obj._rows;
            private static readonly Action<ReferenceEditRecord, ISSSequence<ReferenceEditRecordRow>> _rowsSetter = (obj, val) => obj._rows = val;
            /// <summary>
            /// Metadata for the Rows child collection; its Index is the value every collection
            /// lookup in this class compares against, and it names ReferenceEditRecordRow.Kind as
            /// the element kind.
            /// </summary>
            public static readonly CollectionMetadata RowsCollectionMetadata =
                   new CollectionMetadata(CollectionIndex.Rows, null, false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceEditRecordRow.Kind), false, false, false, false, false, false, false, false, false, false);
            #endregion

            #region Properties setters
            /// <summary>
            /// Assigns the default value style only when the normalized value differs from the
            /// current one, so setting the same value again records no change and raises no update.
            /// </summary>
            private void SetDefaultValueStyle(string value, SetReason reason)
            {
                // Normalizing before the comparison means an input that differs only in what the
                // normalizer strips compares equal to the stored value and is dropped.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (_defaultValueStyle != value)
                {
                    // Recording the change, writing the field and raising the update all happen
                    // inside the write lock; CreateChangeField runs first so it still sees the old
                    // value through the getter.
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _defaultValueStyleGetter, _defaultValueStyleSetter, DefaultValueStylePropertyDescriptor.PropertyCSharpType);
                        _defaultValueStyle = value;
                        // Raised after the assignment so listeners read the new value.
                        OnPropertyUpdate(DefaultValueStylePropertyMetadata);
                    }
                    finally
                    {
                        // Released in finally so an exception from recording or notification does
                        // not leave the lock held.
                        ExitWriteLock();
                    }
                }
            }
           
            #endregion

            #region Public Properties
            /// <summary>
            /// Reads return the stored field unchanged; writes go to SetStyle with PropertyChanged
            /// as the reason.
            /// </summary>
            public string Style
            {
                get
                {
                    return _style;
                }
                set
                {
                    SetStyle(value, SetReason.PropertyChanged);
                }
            }
            public string DefaultCaptionStyle
            {
                get
                {
                    return _defaultCaptionStyle;
                }
                set
                {
                    SetDefaultCaptionStyle(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Writes go through SetDefaultValueStyle, so they are normalized, locked and recorded.
            /// </summary>
            public string DefaultValueStyle
            {
                get
                {
                    return _defaultValueStyle;
                }
                set
                {
                    SetDefaultValueStyle(value, SetReason.PropertyChanged);
                }
            }

            #endregion

            #region Accept
            /// <summary>
            /// Double dispatch: the visitor picks its overload for ReferenceEditRecord from the
            /// static type of this.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            /// <summary>
            /// Lets a recursive visitor decide on entry how to continue; its result is passed back
            /// to the base traversal.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            #region Properties Visitor

            /// <summary>
            /// Built once per instance: base descriptors come first, then Style,
            /// DefaultCaptionStyle and DefaultValueStyle. ToArray materializes the concatenation so
            /// later reads do not re-enumerate the base list, which also means a change to
            /// base.Properties after the first read is not reflected.
            /// </summary>
            public override IEnumerable<Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = (base.Properties.Concat(new PropertyDescriptor[]
                        {
                        StylePropertyDescriptor,
                        DefaultCaptionStylePropertyDescriptor,
                        DefaultValueStylePropertyDescriptor
                      })).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Checks the three style descriptors by their Name before deferring to the base
            /// lookup, so these names resolve here first.
            /// </summary>
            public override Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == StylePropertyDescriptor.Name) return StylePropertyDescriptor;
                if (name == DefaultCaptionStylePropertyDescriptor.Name) return DefaultCaptionStylePropertyDescriptor;
                if (name == DefaultValueStylePropertyDescriptor.Name) return DefaultValueStylePropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Base validation runs first, then each style descriptor in turn, so messages reach
            /// addMessage in that order.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                StylePropertyDescriptor.Validate(this, addMessage);
                DefaultCaptionStylePropertyDescriptor.Validate(this, addMessage);
                DefaultValueStylePropertyDescriptor.Validate(this, addMessage);
            }
            #endregion

            #region CollectionsMetadata Visitor
            /// <summary>
            /// Iterator: nothing runs until the result is enumerated. For each listed type it
            /// yields the collections that may hold such objects and then stops; for example
            /// IReferenceElement yields the extended properties collection and then Rows. A type
            /// not listed yields nothing and is passed to
            /// CheckIfTypeIsInTypesForESpaceElementSelector, which therefore also runs only during
            /// enumeration.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ICustomObject)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IHtmlElementWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IIfWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInlineExpressionWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IPlaceholderWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferedByName)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferenceElement)) { yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IServerPlaceholderWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWatchable)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ReferenceImage)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ReferencePlaceholder)) { yield return RowsCollectionMetadata; yield break; }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same scheme restricted to direct children, so fewer types are listed;
            /// IIntermediateObject here yields only the extended properties collection, whereas the
            /// version above also yields Rows.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IHtmlElementWidget)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferenceElement)) { yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata; yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWatchable)) { yield return RowsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWidget)) { yield return RowsCollectionMetadata; yield break; }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion

            #region Children

            /// <summary>
            /// The private setter lets AddChild replace the empty sequence with an initialized one.
            /// </summary>
            public ISSSequence<ReferenceEditRecordRow> Rows
            {
                get
                {
                    return _rows;
                }
                private set
                {
                    // Assigning the instance already held returns early, so only a real
                    // replacement of the sequence is recorded as a field change.
                    if (ReferenceEquals(_rows, value)) return;
                    Operations.CreateChangeField(this, _rowsGetter, _rowsSetter);
                    _rows = value;
                }
            }

            /// <summary>
            /// After the base merge, aligns the order of this record's rows with those of the
            /// matched foreign record. The cast assumes Match.ForeignObject is a
            /// ReferenceEditRecord and throws otherwise.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                var refTopLevelWidget = (ReferenceEditRecord)Match.ForeignObject;
                // Skipped when the match marks the Rows collection to be ignored; a ChildMoved
                // update is raised only when MergeOrderWith reports that it changed the order.
                if (!Match.SkipProperty(RowsCollectionMetadata.Index))
                {
                    if (Rows != null && Rows.MergeOrderWith(refTopLevelWidget.Rows))
                    {
                        OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }
            #endregion

            #region Generic Children Management

            /// <summary>
            /// Fixed order: text resources, then rows, then extended properties; code walking the
            /// child collections sees them in this order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                    yield return AbstractReferenceTable.ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// Rows accepts only the singleton row kind instance, and only if that kind reports it
            /// is allowed in this record; any other collection index is decided by the base.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == RowsCollectionMetadata.Index) return childKind == AbstractReferenceSingleRecordRowKind<ReferenceEditRecordRow.Kind>.Instance && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the field itself, which may still be the shared empty sequence if no row has
            /// been loaded or added.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects = false)
            {
                if (collectionIndex == RowsCollectionMetadata.Index) return _rows;
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Creates the real Rows sequence when a load announces how many rows follow. With the
            /// feature flag off, the current sequence is asserted to be read-only; with it on, it
            /// may instead be writable if the index may contain system objects. An empty sequence
            /// is simply replaced at the given capacity. Otherwise every existing row must come
            /// from the system structure, and those rows are copied first into a new sequence sized
            /// capacity plus their count: with capacity 5 and 2 existing rows, the new sequence has
            /// capacity 7 and starts with those 2 rows.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == RowsCollectionMetadata.Index)
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) _rows.IsReadOnly.MustBeTrue();
                    else (_rows.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();

                    if (_rows.IsEmpty()) _rows = Collections.CreateSSSequence<ReferenceEditRecordRow>(this, RowsCollectionMetadata, capacity);
                    else
                    {
                        _rows.All(x => x.FromSystemStructure).MustBeTrue();
                        var old = _rows;
                        _rows = Collections.CreateSSSequence<ReferenceEditRecordRow>(this, RowsCollectionMetadata, capacity + old.Count);
                        _rows.AddAll(old);
                    }
                    // Returns here so the base never handles the Rows index.
                    return;
                }
                else base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == RowsCollectionMetadata.Index) return Rows.IsEmpty();
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Sequence initialization and the add run inside DoModelChangeAffectingScopeCaches
            /// with the caller's lazy-loading flag; the after-add hook and the ChildCreated update
            /// fire only after that block completes.
            /// </summary>
            void IParent<ReferenceEditRecordRow>.AddChild(ReferenceEditRecordRow child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Reassigning through the Rows property records a field change only when
                    // Initialize returns a different instance from the one already held.
                    Rows = Rows.Initialize(this, RowsCollectionMetadata);
                    Rows.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// The index is taken before removal because the row's former position is passed to
            /// OnAfterChildRemoved afterwards; the IndexOf result is checked, so the child must be
            /// in Rows. Unlike AddChild, the collection update is raised before the after-remove
            /// hook.
            /// </summary>
            void IParent<ReferenceEditRecordRow>.RemoveChild(ReferenceEditRecordRow child)
            {
                var indexInParent = Rows.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Rows.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes a row's change up as a ChildUpdated update on Rows, forwarding the original
            /// metadata, its owner and the change-tracking flag, then runs the after-update hook.
            /// </summary>
            void IParent<ReferenceEditRecordRow>.OnChildUpdate(ReferenceEditRecordRow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                this.OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every row lives in Rows, so the child argument is not consulted.
            /// </summary>
            CollectionMetadata IParent<ReferenceEditRecordRow>.GetChildCollectionMetadata(ReferenceEditRecordRow child)
            {
                return RowsCollectionMetadata;
            }

            /// <summary>
            /// Returns the live Rows sequence for any child.
            /// </summary>
            ISSCollection<ReferenceEditRecordRow> IParent<ReferenceEditRecordRow>.GetChildCollection(ReferenceEditRecordRow child)
            {
                return Rows;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Matches the row kind by identity with the singleton kind instance; other kinds
                // are resolved by the base.
                if (kind == AbstractReferenceSingleRecordRowKind<ReferenceEditRecordRow.Kind>.Instance) return RowsCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion

            #region Constructors
            /// <summary>
            /// Each typed overload limits which containers can create a record and forwards through
            /// the IParent interface to the common constructor.
            /// </summary>
            public ReferenceEditRecord(ReferenceWebBlock parent) : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }
            public ReferenceEditRecord(ReferenceCustomPlaceholderWidget parent) : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }
            public ReferenceEditRecord(AbstractReferenceCell parent) : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }
            public ReferenceEditRecord(AbstractReferenceContainer parent) : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }
            public ReferenceEditRecord(ReferenceIfBranch parent) : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }
            public ReferenceEditRecord(ReferenceListRecords parent) : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }
            public ReferenceEditRecord(ReferenceLink parent) : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }
            public ReferenceEditRecord(ReferenceEmailLink parent) : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }
            public ReferenceEditRecord(ReferencePlaceholder parent) : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }
            public ReferenceEditRecord(ReferencePlaceholderArgument parent) : this(parent as IParent<AbstractReferenceTopLevelWidget>) { }
            /// <summary>
            /// Resets Rows to the empty sequence, then runs OnAfterInit under the write lock,
            /// releasing the lock in finally even if initialization throws.
            /// </summary>
            public ReferenceEditRecord(IParent<AbstractReferenceTopLevelWidget> parent) : base(parent)
            {
                _rows = Collections.EmptySequence<ReferenceEditRecordRow>();

                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Key-only constructor: rows are reset to empty and OnAfterInit is not run, unlike in
            /// the constructors that take a parent.
            /// </summary>
            private ReferenceEditRecord(ObjectKey key) : base(key) { _rows = Collections.EmptySequence<ReferenceEditRecordRow>(); }

            #region Model API constructor
            /// <summary>
            /// Same initialization as the parent constructor, with the object key supplied by the
            /// caller.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceEditRecord(IParent<AbstractReferenceTopLevelWidget> parent, ObjectKey key) : base(parent, key)
            {
                _rows = Collections.EmptySequence<ReferenceEditRecordRow>();

                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            #endregion

            #endregion

            #region Deserializer
            /// <summary>
            /// Reads fields in the order Serialize writes them: style, caption style, value style,
            /// then rows. A null rows value is replaced by the empty sequence so later code can
            /// call sequence methods on it.
            /// </summary>
            public ReferenceEditRecord(IUndoDeserializer reader) : base(reader)
            {
                _rows = Collections.EmptySequence<ReferenceEditRecordRow>();
                reader.Read(out _style);
                reader.Read(out _defaultCaptionStyle);
                reader.Read(out _defaultValueStyle);
                reader.Read(out _rows);
                if (_rows == null) _rows = Collections.EmptySequence<ReferenceEditRecordRow>();
            }
            #endregion

            #region Serializer

            /// <summary>
            /// Writes base state first, then each style and the rows only when the writer asks for
            /// that metadata; the order must stay in step with the deserializing constructor.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(StylePropertyMetadata))
                {
                    writer.Write(_style);
                }
                if (writer.ShouldSerialize(DefaultCaptionStylePropertyMetadata))
                {
                    writer.Write(_defaultCaptionStyle);
                }
                if (writer.ShouldSerialize(DefaultValueStylePropertyMetadata))
                {
                    writer.Write(_defaultValueStyle);
                }
                if (writer.ShouldSerialize(RowsCollectionMetadata))
                {
                    writer.Write(Rows);
                }
            }
            #endregion

            #region XMLSerializer

            /// <summary>
            /// Fills the three styles straight into the fields, bypassing the setters, so no lock
            /// is taken, no normalization applies and no change is recorded; rows are not read
            /// here.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _style = loader.GetString(StylePropertyMetadata);
                _defaultCaptionStyle = loader.GetString(DefaultCaptionStylePropertyMetadata);
                _defaultValueStyle = loader.GetString(DefaultValueStylePropertyMetadata);
            }
            #endregion
        }
    }
}
