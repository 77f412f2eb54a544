/*
 * Implements the behaviour shared by table row widgets: the row's ExtendedProperties child
 * collection and the row's property-descriptor list. The code creates, loads, serialises, merges
 * and changes that collection. It starts as a shared empty sequence and is replaced by a sequence
 * owned by the row on the first added child or during load. Child add, remove and update go
 * through the IParent<ExtendedProperty> members, which run the change inside the owning eSpace's
 * scope-cache handling and then raise collection-update notifications. Structural changes to the
 * row's Cells collection tell the parent table that its layout changed. Cell creation, cell
 * enumeration and the row's index among the table rows are left to subclasses.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;


using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using ServiceStudio.Model.API;
using ServiceStudio.PluginAPI;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class AbstractRow : IParent<ExtendedProperty>
        {
        /// <summary>
        /// Subclasses supply cell creation and enumeration; IAbstractRow.Cells at the end of the
        /// class is built on AllCells.
        /// </summary>
        public abstract global::ServiceStudio.Model.WebWidgets.AbstractCell AddCell();
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.WebWidgets.AbstractCell> AllCells { get; }
        public abstract int IndexInTableRowsCollection { get; }
        public abstract void CreateInitialCells();
            /// <summary>
            /// Every constructor also sets this to the empty sequence, so the collection starts
            /// non-null.
            /// </summary>
            private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            /// <summary>
            /// Static fields shared by all rows; they are filled lazily by
            /// SpecificPropertyCollection and PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region IWidget Members

            /// <summary>
            /// Each access builds a new wrapper, passing the row's Metadata collection as a getter
            /// together with an identity conversion.
            /// </summary>
            ISequence<IMetadata> global::BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(()=>this.Metadata, c=>c);
            /// <summary>
            /// Delegates to ModelFactory with this row as the parent of the new metadata.
            /// </summary>
            T global::BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

            #endregion

            #region IWidgetSignature Members

            /// <summary>
            /// A row without TextResources yields an empty sequence rather than null.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }
            /// <summary>
            /// The model culture is converted to a CultureInfo before the translation is stored.
            /// </summary>
            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) { CreateOrUpdateTranslation(culture.ToCultureInfo(), id,value); }
            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }

            #endregion

            #region AbstractElement Members

            public abstract AbstractRowKind AbstractRowKind { get; }

            /// <summary>
            /// Sealed, so every row subclass reports its server widget kind only through
            /// AbstractRowKind.
            /// </summary>
            public sealed override AbstractServerWebWidgetKind AbstractServerWebWidgetKind => AbstractRowKind;

            #endregion
            #region User Deletable Properties

            /// <summary>
            /// Returns a boolean determining if the <see cref="AbstractObject"/> can be deleted by the user.
            /// </summary>
            /// <returns><c>True</c> if the object can be deleted by the user, <c>False</c> otherwise</returns>
            public override bool CanBeUserDeleted
            {
                get
                {
                    return false;
                }
            }
            #endregion

            #region AcceptsKindInCollection

            /// <summary>
            /// ExtendedProperties accepts only the ExtendedProperty kind, and only when that kind
            /// also allows this row as its parent; every other collection defers to the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if(collectionIndex==CollectionIndex.ExtendedProperties)
                {
                    // Code gen information
                    // System.Range applied to BooleanValueExtendedProperty
                    // System.Range applied to DateTimeExtendedProperty
                    // System.Range applied to DecimalExtendedProperty
                    // System.Range applied to IntegerExtendedProperty
                    // System.Range applied to StringExtendedProperty
                    //
                    // No sealed extended properties

// CodeGen tags BEGIN
//#TAGS#SealedExtendedProperties#PATTERN
// CodeGen tags END

                    return childKind==AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            #endregion AcceptsKindInCollection

            #region Collection management members

            // Ignore warning as this is generated acording to model definition
            private static readonly Func<AbstractRow, ISSSequence<ExtendedProperty>> _extendedPropertiesGetter = (obj) => obj._extendedProperties;
            /// <summary>
            /// This getter and setter pair lets the undo system read and restore the field
            /// directly, without going through the ExtendedProperties setter.
            /// </summary>
            private static readonly Action<AbstractRow, ISSSequence<ExtendedProperty>> _extendedPropertiesSetter = (obj, val) => obj._extendedProperties = (ISSSequence<ExtendedProperty>)val;

            /// <summary>
            /// A static description of the ExtendedProperties collection, with
            /// ExtendedProperty.Kind as its element kind. Add, remove, load, save, merge and update
            /// notifications all use this same instance.
            /// </summary>
            public static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.ExtendedProperties,
                                                                                                                      "ExtendedProperties",
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      true,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      null,
                                                                                                                      "All",
                                                                                                                      false,
                                                                                                                      typeof(ExtendedProperty.Kind),
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      false);


            /// <summary>
            /// Explicit interface access returns the same static metadata instance as the public
            /// field.
            /// </summary>
            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata { get { return ExtendedPropertiesCollectionMetadata; } }

            public ISSSequence<ExtendedProperty> ExtendedProperties
            {
                get{ return _extendedProperties; }
                // Assigning the same instance does nothing; a different instance first records an
                // undo change of the field, so undo restores the previous sequence object.
                private set{
                            if (!ReferenceEquals(_extendedProperties, value))
                            {
                                Undo.Operations.CreateChangeField<AbstractRow, ISSSequence<ExtendedProperty>>(this,_extendedPropertiesGetter, _extendedPropertiesSetter);
                                _extendedProperties=value;
                            }
                          }
            }

            /// <summary>
            /// A lazy cast view; a swapped collection is seen on the next enumeration.
            /// </summary>
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties { get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); } }

            #endregion Collection management members

            #region IMergeWithSequenceOrder Members

            /// <summary>
            /// Unless the match skips the collection, the local ExtendedProperties are reordered to
            /// follow the foreign row's order. A ChildMoved notification is raised only when
            /// MergeOrderWith reports that something changed.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                AbstractRow foreignWidget = (AbstractRow) Match.ForeignObject;

                if(!Match.SkipProperty(CollectionIndex.ExtendedProperties))
                    if (ExtendedProperties != null && ExtendedProperties.MergeOrderWith(foreignWidget.ExtendedProperties))
                        OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
            }

            #endregion

            #region AbstractObject Members

            /// <summary>
            /// Returns the field itself, which may be the shared empty sequence;
            /// skipUnloadedObjects is not used for this collection.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex==CollectionIndex.ExtendedProperties)
                {
                    return _extendedProperties;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares ExtendedProperties to receive capacity children during a load; other
            /// collection indexes go to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if(collectionIndex==CollectionIndex.ExtendedProperties)
                {
                    // Depending on the feature flag, the current collection must be read-only, or
                    // else read-only unless this index may contain system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _extendedProperties.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_extendedProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    // For an empty collection, a fresh sequence owned by the row is created with
                    // room for the incoming children.
                    if(Collections.IsEmpty(_extendedProperties))
                    {
                        _extendedProperties=Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata,capacity);
                    }
                    else
                    {
                        //workaround due to .isValueCreated
                        _extendedProperties.All(x=>x.FromSystemStructure).MustBeTrue();
                        // The collection is not empty, so every existing entry must come from the
                        // system structure. These entries go first into a new sequence sized
                        // capacity plus their count; for example, 3 existing entries with capacity
                        // 5 give room for 8.
                        ISSSequence<ExtendedProperty>prevProps = _extendedProperties;
                        _extendedProperties=Collections.CreateSSSequence<ExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, capacity+prevProps.Count);
                        _extendedProperties.AddAll(prevProps);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            #endregion

            #region IParent<ExtendedProperty>

            #region IParent<ExtendedProperty> Members

            /// <summary>
            /// Collections.Initialize replaces the empty sequence with one owned by the row on the
            /// first add. This goes through the property setter, so the replacement is undoable,
            /// and the result of Add is checked. The child-added and collection-update
            /// notifications run only after the scope-cache change has finished.
            /// </summary>
            void IParent<ExtendedProperty>.AddChild(ExtendedProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ExtendedProperties= Collections.Initialize(ExtendedProperties, this, ExtendedPropertiesCollectionMetadata);

                    ExtendedProperties.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<ExtendedProperty>.RemoveChild(ExtendedProperty child)
            {
                // The index is looked up and checked before removal so it can be passed to
                // OnAfterChildRemoved. Unlike AddChild, the collection-update notification is
                // raised here before the after-removed hook.
                int indexInParent = ExtendedProperties.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
                {
                    ExtendedProperties.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildDeleted);

                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards the original change metadata, its owner and the change-tracking flag, so
            /// the collection update reflects the child's own change.
            /// </summary>
            void IParent<ExtendedProperty>.OnChildUpdate(ExtendedProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ExtendedProperty>.GetChildCollectionMetadata(ExtendedProperty child)
            {
                return ExtendedPropertiesCollectionMetadata;
            }

            /// <summary>
            /// Returns the field in its current state, which may still be the shared empty sequence
            /// when no child has been added.
            /// </summary>
            ISSCollection<ExtendedProperty> IParent<ExtendedProperty>.GetChildCollection(ExtendedProperty child)
            {
                return this.ExtendedProperties;
            }

            #endregion

            /// <summary>
            /// The ExtendedProperty kind maps to this row's collection; every other kind is
            /// resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance)
                    return ExtendedPropertiesCollectionMetadata;

                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion

            #region IAbstractElementSignature Members

            /// <summary>
            /// Collections.IsEmpty is used so the shared empty sequence also counts as empty.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex==CollectionIndex.ExtendedProperties)
                {
                    return Collections.IsEmpty(ExtendedProperties);
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #endregion

            #region AbstractObject overrides

            /// <summary>
            /// The constructor taking a parent sets the empty sequence and then takes and releases
            /// the write lock in a try/finally.
            /// </summary>
            protected AbstractRow(Model.AbstractObject parent) : base(parent)
            {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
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
            /// The constructor taking only a key sets the empty sequence and does not take the
            /// write lock.
            /// </summary>
            protected AbstractRow(ObjectKey key) : base(key)
            {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            }

            #endregion AbstractObject overrides

            #region AbstractServiceStudioVersionObject Overrides

            internal protected AbstractRow(Model.AbstractObject parent, ObjectKey key) : base(parent, key)
            {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

// CodeGen tags BEGIN
//#TAGS#NoGenerateIsUpgradeObject#PATTERN
// CodeGen tags END
            #endregion AbstractServiceStudioVersionObject Overrides

            #region Undo Members

            protected AbstractRow(Undo.IUndoDeserializer reader) : base(reader)
            {
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                reader.Read(out _extendedProperties);
                // The undo reader can yield null for this field; it is reset to the empty sequence
                // so the rest of the class can rely on a non-null collection.
                if(_extendedProperties==null)
                {
                    _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                }
           }

            #endregion Undo Members

            #region Serialization


            /// <summary>
            /// Writes the collection after the base fields, and only when the writer says this
            /// collection should be serialised.
            /// </summary>
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);

                if(writer.ShouldSerialize(ExtendedPropertiesCollectionMetadata))
                {
                    writer.Write(ExtendedProperties);
                }
            }

            #endregion

            #region IXmlSerializable Members

            protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                // The collection's children are loaded after the base class's children, and only
                // when the loader accepts this collection metadata.
                if(loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.ExtendedProperties);
                }
            }

            public override void SaveChildren(Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    // The current count is passed along with the collection; for the shared empty
                    // sequence that count is zero.
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
                }
            }

            #endregion

            #region AbstractHtmlElement Members
            [System.Diagnostics.DebuggerNonUserCode]
            public string HtmlTag
            {
                [System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    // Every row renders as the HTML table-row element.
                    return "tr";
                }
            }

            /// <summary>
            /// These empty virtual hooks add no CSS properties unless a subclass overrides them.
            /// </summary>
            public virtual void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {}

            public virtual void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            { }


            /// <summary>
            /// After any collection update on this row, whichever collection changed, every direct
            /// ExtendedProperty child drops its cached self-verification result.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp=> extProp.InvalidateSelfVerifyCache());
            }

            #endregion AbstractHtmlElement Members

            #region Widget property collection

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built lazily without a lock; PropertyCollection reads this property from
                    // inside its lock on the type.
                    if (specificProperties == null)
                    {
// CodeGen tags BEGIN
//#TAGS#SpecificProperties#ChildProperties#BEGIN
//#TAG#ForAbstractServerWebWidget#ActionsAndBindings,11.07.25.20831
//#TAG#ForRow#Cells,11.07.25.22521
//#TAG#ForAbstractHtmlElement#Attributes,11.37.34.55729
//#TAG#ForSubcellsAbstractWebWidget#Subwidgets,11.08.21.27902
//#TAG#ForTable#TableCaption,11.08.17.29159
//#TAG#ForTable#TableExportOverrideSettings,11.08.17.29159
//#TAG#ForRow#ExtendedProperties,11.08.17.29259
//#TAG#ForCell#LinkedLabels,11.08.21.29991
//#TAG#ForAbstractTopLevelWidget#Decorators,11.11.20.35221
//#TAG#ForAbstractWidget#Metadata,11.36.9.57109
                            specificProperties = new List<IPropertyDescriptor>
                            {

                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties"),

                            };
//#TAGS#SpecificProperties#ChildProperties#END
// CodeGen tags END
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractRow))
                    {
                        if (inheritedProperties == null)
                        {
                            // Left empty, so the combined list is just the specific descriptors
                            // after reordering.
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The order is fixed once and shared by every row until the process
                            // ends.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Only structural changes to Cells (created, deleted or moved) notify the parent
            /// table; updates inside a cell do not. The result of GetParentTable is cast to
            /// AbstractTable, so the row must sit under one.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);

                if (collection.Index == CollectionIndex.Cells)
                {
                    if(reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted || reason == UpdateReason.ChildMoved)
                    {
                        ((AbstractTable)GetParentTable()).OnTableLayoutChange();
                    }
                }
            }
            #endregion

            /// <summary>
            /// A lazy view over the subclass's AllCells; each cell must implement IAbstractCell
            /// when enumerated.
            /// </summary>
            IEnumerable<IAbstractCell> IAbstractRow.Cells => AllCells.Cast<IAbstractCell>();
        }
    }
}
