/*
 * Represents a placeholder argument of a reference web block instance: it points by reference at
 * one placeholder widget and owns the sequence of top-level widgets placed into it. When that
 * reference is lost (the target is replaced by a non-placeholder, or a merge or import cannot map
 * it), a PreviousValue holding the old name is stored and registered with the ESpace, so Rebind or
 * InnerRefreshState can bind it again by name. Field changes go through SetPlaceholder and
 * SetPreviousPlaceholderValue under the write lock, each with an undo record and a property-update
 * notification. Binary serialization pairs Serialize with the IUndoDeserializer constructor, and
 * XML pairs the Load/Save attribute and children methods. An argument with no placeholder deletes
 * itself once a child deletion leaves it with no widgets.
 */
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.UIProviders;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.FrameworkExtensions;
using BridaNia.Internal.Db;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using IObject = ServiceStudio.Model.Interfaces.IObject;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferencePlaceholderArgument : AbstractReferenceServerWebWidget, IPlaceholderArgument, IServerPlaceholderArgumentWidget, IArgument<IServerPlaceholderWidget>, IParent<AbstractReferenceTopLevelWidget>
        {
            /// <summary>
            /// Returns the shared kind instance for this widget class, so every argument reports
            /// the same kind object.
            /// </summary>
            public sealed override AbstractReferenceServerWebWidgetKind AbstractReferenceServerWebWidgetKind => AbstractReferenceServerWebWidgetKind<WebWidgets.ReferencePlaceholderArgument.Kind>.Instance;
        // Fields

            private IServerPlaceholderWidget _placeholder;
            /// <summary>
            /// Name-based record of a placeholder reference that could not be kept; after a merge
            /// or import it can sit next to a bound placeholder until InnerRefreshState settles
            /// which one stays.
            /// </summary>
            private PreviousValue _previousPlaceholderValue;
            /// <summary>
            /// Starts as the shared empty sequence and is swapped for a writable one on the first
            /// AddChild; every constructor and the deserializer leave it non-null.
            /// </summary>
            private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets;

        // Metadata

            private static readonly Func<ReferencePlaceholderArgument,IServerPlaceholderWidget> _placeholderGetter = obj => obj._placeholder;
            private static readonly Action<ReferencePlaceholderArgument,IServerPlaceholderWidget> _placeholderSetter = (obj, val) => obj._placeholder = val;
            private static readonly Func<ReferencePlaceholderArgument,PreviousValue> _previousPlaceholderValueGetter = obj => obj._previousPlaceholderValue;
            private static readonly Action<ReferencePlaceholderArgument,PreviousValue> _previousPlaceholderValueSetter = (obj, val) => obj._previousPlaceholderValue = val;
            /// <summary>
            /// These metadata instances are matched by reference in the ShouldSerialize,
            /// ShouldSave, wasSet and merge-skip checks below, so each property must keep using its
            /// own instance.
            /// </summary>
            public static readonly PropertyMetadata PlaceholderPropertyMetadata = new PropertyMetadata("Placeholder", "Placeholder", false, "", true, false, false, false, false, false, false, false, false, false, false, false, false, false);
            public static readonly PropertyMetadata PreviousPlaceholderValuePropertyMetadata = new PropertyMetadata("PreviousPlaceholderValue", "", false, "", true, false, false, false, true, false, false, false, false, false, false, false, false, true);

            private static readonly Func<ReferencePlaceholderArgument,ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;
            private static readonly Action<ReferencePlaceholderArgument,ISSSequence<AbstractReferenceTopLevelWidget>> _childWidgetsSetter = (obj, val) => obj._childWidgets = val;
            /// <summary>
            /// Compared by reference in the collection-update overrides to pick out updates of this
            /// argument's child widgets from updates of other collections.
            /// </summary>
            public static readonly CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata(((BridaNia.Model.Implementation.CollectionIndex)CollectionIndex.ChildWidgets), "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractReferenceTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);

        // Properties

            public ISSSequence<AbstractReferenceTopLevelWidget> ChildWidgets => _childWidgets;

            // The argument holds the widgets placed in the placeholder; its constructors hand it to
            // the widgets as their IParent, as ReferencePlaceholder does for its own children.
            void IParent<AbstractReferenceTopLevelWidget>.AddChild(AbstractReferenceTopLevelWidget child, bool isLazyLoading)
            {
                // Only the collection mutation runs inside this wrapper; the child-added and
                // collection-update notifications run after it returns, once the child is already
                // in the sequence.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // The shared empty sequence is replaced by a writable one owned by this
                    // argument before the first Add; the replacement is recorded for undo.
                    var childWidgets = _childWidgets.Initialize(this, ChildWidgetsCollectionMetadata);
                    // A different instance means the empty sequence was just replaced, so the
                    // field change is recorded before the assignment and undo can put the shared
                    // empty sequence back.
                    if (!ReferenceEquals(_childWidgets, childWidgets))
                    {
                        Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = childWidgets;
                    }
                    _childWidgets.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);
                // The collection update is raised after OnAfterChildAdded here, while RemoveChild
                // raises it before OnAfterChildRemoved.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<AbstractReferenceTopLevelWidget>.RemoveChild(AbstractReferenceTopLevelWidget child)
            {
                // The index is taken before the removal, while the child is still in the sequence.
                var indexInParent = _childWidgets.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // The removal uses the index captured before the wrapper and always passes
                    // false for lazy loading.
                    _childWidgets.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                // OnAfterChildRemoved, overridden below, shifts the grid layout using the index
                // the child had before it was removed.
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractReferenceTopLevelWidget>.OnChildUpdate(AbstractReferenceTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A change inside a child surfaces as a ChildUpdated update of this collection
                // that carries the original metadata and owner, so handlers further up can tell
                // which property changed and on which object.
                OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractReferenceTopLevelWidget>.GetChildCollectionMetadata(AbstractReferenceTopLevelWidget child)
            {
                // There is a single child collection, so the child argument is not consulted.
                return ChildWidgetsCollectionMetadata;
            }

            ISSCollection<AbstractReferenceTopLevelWidget> IParent<AbstractReferenceTopLevelWidget>.GetChildCollection(AbstractReferenceTopLevelWidget child)
            {
                // There is a single child collection, so the child argument is not consulted.
                return ChildWidgets;
            }

            /// <summary>
            /// Describes Placeholder as an object reference resolved by name. It wires both the
            /// reference accessors and the PreviousPlaceholderValue accessors, so the descriptor
            /// can resolve a stored name through GetValueByPreviousValue and
            /// CoerceValueAndKeepPrevious in InnerRefreshState. Its setter goes through
            /// Placeholder, which means SetPlaceholder with the PropertyChanged reason.
            /// </summary>
            public static readonly ReferedByNamePropertyDescriptor<ReferencePlaceholderArgument, IServerPlaceholderWidget> PlaceholderPropertyDescriptor = new ReferedByNamePropertyDescriptor<ReferencePlaceholderArgument, IServerPlaceholderWidget>(new PropertyDescriptorInfo(((BridaNia.MetaModel.Enumerations.PropertyType)PropertyType.ObjectReference), "Placeholder", "Placeholder", null, null, false, false, false, true, false, false, false, (IObject obj) => null), o => PlaceholderPropertyMetadata, obj => obj.Placeholder, (obj, val) => obj.Placeholder = val, obj => obj.PreviousPlaceholderValue, (obj, val) => obj.PreviousPlaceholderValue = val);
            /// <summary>
            /// Descriptor for the stored previous value, linked to the placeholder descriptor; it
            /// is given a getter but no setter.
            /// </summary>
            public static readonly IPropertyDescriptor PreviousPlaceholderValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ReferencePlaceholderArgument>(new PropertyDescriptorInfo(((BridaNia.MetaModel.Enumerations.PropertyType)PropertyType.PreviousValue), "PreviousPlaceholderValue", "PreviousPlaceholderValue", null, null, true, false, false, false, false, false, false, (IObject obj) => null), o => PreviousPlaceholderValuePropertyMetadata, obj => obj.PreviousPlaceholderValue, PlaceholderPropertyDescriptor);

        // Implementation

            /// <summary>Constructor called by the client model when this kind is instantiated.</summary>
            public ReferencePlaceholderArgument(AbstractReferenceWebBlockInstance parent) : this((IParent<ReferencePlaceholderArgument>)parent) {}

            /// <summary>
            /// Used when a new argument is created: the children start empty and OnAfterInit runs
            /// under the write lock, which the finally block releases even if initialization
            /// throws.
            /// </summary>
            public ReferencePlaceholderArgument(IParent<ReferencePlaceholderArgument> parent) : base(parent.AsAbstractObject)
            {
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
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
            /// Builds the object from a key only; unlike the public constructor it does not run
            /// OnAfterInit or take the write lock.
            /// </summary>
            private ReferencePlaceholderArgument(ObjectKey key) : base(key)
            {
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
            }

            /// <summary>Constructor used for deserialization.</summary>
            public ReferencePlaceholderArgument(IUndoDeserializer reader) : base(reader)
            {
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();

                // Fields are read in the order Serialize writes them: placeholder, previous value,
                // children.
                reader.Read(out _placeholder);
                reader.Read(out _previousPlaceholderValue);
                reader.Read(out _childWidgets);
                // A null sequence from the reader is replaced with the shared empty one, so
                // ChildWidgets never returns null and AddChild can still call Initialize on it.
                if (_childWidgets == null)
                {
                    this._childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                }
            }

            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                // The base object is written first, then each field only when the writer asks for
                // its metadata.
                if (writer.ShouldSerialize(PlaceholderPropertyMetadata))
                {
                    writer.Write(_placeholder);
                }
                if (writer.ShouldSerialize(PreviousPlaceholderValuePropertyMetadata))
                {
                    writer.Write(_previousPlaceholderValue);
                }
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                {
                    writer.Write((ISSCollection<AbstractReferenceTopLevelWidget>)ChildWidgets);
                }
            }

            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                // The reference is resolved by the loader against its metadata, and the previous
                // value is read separately. The attribute writes in SavePropertyAttributes decide
                // which of the two a file holds.
                _placeholder = loader.LoadReference<IServerPlaceholderWidget>(this, PlaceholderPropertyMetadata);
                _previousPlaceholderValue = loader.GetPreviousValue(PreviousPlaceholderValuePropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, PlaceholderPropertyMetadata))
                {
                    // Both metadata are passed so the saver can handle the reference together with
                    // its previous-value property; an unbound placeholder is passed as null.
                    saver.SaveReference(this, PlaceholderPropertyMetadata, PreviousPlaceholderValuePropertyMetadata, _placeholder == null ? null : ((IObject)_placeholder).AsAbstractObject);
                }
                // The name record is written as its own attribute only while no placeholder is
                // bound. For example, an argument with Placeholder null and a previous name
                // "Header" saves that name, but once a placeholder is bound only the reference is
                // saved.
                if (saver.ShouldSave(this, PreviousPlaceholderValuePropertyMetadata) && _previousPlaceholderValue != null
                     && _placeholder == null)
                {
                    saver.AddAttribute(PreviousPlaceholderValuePropertyMetadata, _previousPlaceholderValue);
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                // Children are read only when the loader asks for this collection.
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    loader.LoadChildren(this, ((BridaNia.Model.Implementation.CollectionIndex)(ushort)112));
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    // The sequence and its current count are passed together, so the saver writes
                    // every child in order.
                    saver.SaveChildren<AbstractReferenceTopLevelWidget>(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }

            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                // Acts only when the object being replaced is the bound placeholder. A replacement
                // that is not a placeholder widget becomes null, and SetPlaceholder with
                // ReferenceReplaced then stores the old target's name as a previous value.
                if (_placeholder != null && ReferenceEquals(previousObject, ((IObject)_placeholder).AsAbstractObject))
                {
                    IServerPlaceholderWidget val = newObject as IServerPlaceholderWidget;
                    SetPlaceholder(val, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // Clears the field directly, with no undo record, no referer removal and no
                // previous value. MustBeFalse asserts that change tracking is off while this runs.
                this.OwnerESpace.TrackChanges.MustBeFalse();
                if (_placeholder != null && ReferenceEquals(previousObject, ((IObject)_placeholder).AsAbstractObject))
                {
                    _placeholder = null;
                }
            }

            public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    // Lazily yields the base references first, then the bound placeholder if there
                    // is one.
                    foreach (AbstractObject referedObject in base.ReferedObjects)
                    {
                        yield return referedObject;
                    }

                    if (_placeholder != null)
                    {
                        yield return ((IObject)_placeholder).AsAbstractObject;
                    }
                }
            }

            /// <summary>
            /// Runs when an object is renamed. It acts only when a stored previous name equals the
            /// new name, ignoring case, and returns true when there is nothing to rebind. For
            /// example, with a stored name "Main" and an object renamed to "main": a
            /// non-placeholder object returns false; a placeholder whose name used in references
            /// matches and which passes both validity checks is bound and returns true; any other
            /// placeholder returns false.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                bool result = true;
                String previousNameUsedInReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
                String newName = ((IObject)renamedObj).AsAbstractObject.Name;
                if (PreviousPlaceholderValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousPlaceholderValue.PreviousName))
                {
                    IServerPlaceholderWidget val = renamedObj as IServerPlaceholderWidget;
                    if (val == null)
                    {
                        result = false;
                    }
                    else if (StringUtils.EqualsIgnoreCase(previousNameUsedInReference, PreviousPlaceholderValue.PreviousNameUsedInReference) && PlaceholderPropertyDescriptor.IsValid(this, renamedObj) && this.IsValidValueForPropertyRebind(PlaceholderPropertyDescriptor, renamedObj))
                    {
                        this.Placeholder = val;
                        // SetPlaceholder already clears the previous value when binding a non-null
                        // value. This assignment matters when the same placeholder was already
                        // bound and SetPlaceholder returned early.
                        PreviousPlaceholderValue = null;
                    }
                    else
                    {
                        result = false;
                    }
                }
                return result;
            }

            IEnumerable<String> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    // Yields at most one name: the stored previous name while the reference is
                    // unbound by name.
                    if (PreviousPlaceholderValue != null)
                    {
                        yield return PreviousPlaceholderValue.PreviousName;
                    }
                }
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// The argument renders as a div element.
            /// </summary>
            [DebuggerNonUserCode]
            public string HtmlTag { [DebuggerNonUserCode] get { return "div"; } }

            /// <summary>
            /// Contributes no CSS properties of its own.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            private AbstractGridLayoutHelper gridLayout;

            /// <summary>
            /// The helper is created from this argument on first access and reused afterwards; the
            /// move and remove overrides below reach it through this property.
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

            internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
                // Only widgets that are not grid child widgets take part in the grid layout
                // bookkeeping for moves.
                if ((child is ServiceStudio.Model.Interfaces.IWidget) && !(child is IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
                }
            }

            protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
            {
                base.OnAfterChildRemoved(child, oldIndexInParent);
                // Same filter as for moves; the old index tells the grid layout which position to
                // drop.
                if ((child is ServiceStudio.Model.Interfaces.IWidget) && !(child is IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
                }
            }

            /// <summary>
            /// Passes on no inherited CSS properties.
            /// </summary>
            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Widget-collection handling runs only for updates of this argument's own child
                // sequence.
                if (collection == ChildWidgetsCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // After a merge, a property-update notification is raised for each of the two
                // properties that the merge set.
                if (wasSet(PlaceholderPropertyMetadata))
                {
                    OnPropertyUpdate(PlaceholderPropertyMetadata);
                }
                if (wasSet(PreviousPlaceholderValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousPlaceholderValuePropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // Match.ForeignObject is the counterpart being merged in, so the cast assumes it
                // is of the same class.
                ReferencePlaceholderArgument foreignObject = (ReferencePlaceholderArgument)Match.ForeignObject;

                if (Match.SkipProperty(PreviousPlaceholderValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousPlaceholderValuePropertyMetadata);
                }
                else
                {
                    // The previous value is merged before the placeholder. A local placeholder
                    // that SetPlaceholder then binds clears it again, so a stale name does not
                    // survive next to a resolved reference.
                    SetPreviousPlaceholderValue(foreignObject.PreviousPlaceholderValue, SetReason.Merge);
                }

                if (Match.SkipProperty(PlaceholderPropertyMetadata))
                {
                    skippedProperties.Add(PlaceholderPropertyMetadata);
                }
                else
                {
                    IServerPlaceholderWidget foreignValue = foreignObject.Placeholder;
                    // The foreign target is mapped to its local counterpart through the match
                    // tree; a counterpart that is a zombie counts as missing.
                    IServerPlaceholderWidget valuePointer = foreignValue == null ? null : (IServerPlaceholderWidget)MatchTree.ForeignToLocal(((IObject)foreignValue).AsAbstractObject);
                    if (valuePointer != null && (((IObject)valuePointer).AsAbstractObject).IsZombie)
                    {
                        valuePointer = null;
                    }
                    // SetPlaceholder with the Merge reason does not record a name, so one is built
                    // here from the foreign target. For example, a foreign argument that points at
                    // P, whose local copy was deleted, ends up with Placeholder null and a
                    // previous value naming P.
                    if (valuePointer == null)
                    {
                        if (foreignValue != null)
                        {
                            IReferedByName referedValue = (IReferedByName)foreignValue;
                            PreviousPlaceholderValue = new PreviousValue(this, referedValue);
                        }
                    }
                    SetPlaceholder(valuePointer, SetReason.Merge);
                }
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Scope lookups see this argument through its own scope entry type, built with the
                // given parent and context.
                return new ReferencePlaceholderArgumentScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Top-level scope entries are cached in a cache type specific to this argument.
                return new ReferencePlaceholderArgumentScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // A new placeholder changes previews, so both this object's and its referers'
                // preview generations are increased.
                if (wasSet(PlaceholderPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }

                //do this only IF:
                // the argument is being imported or merged
                // AND the wrapper contains PreviousValue set by the importer/Merger
                // AND this object is about to be imported/merged
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Only live arguments that still carry a name record are settled here.
                    if (PreviousPlaceholderValue != null && !IsZombie)
                    {
                        // A bound placeholder that the descriptor accepts makes the name record
                        // unnecessary. Otherwise the name is resolved through the descriptor: a
                        // hit binds it and clears the record, and a miss keeps the record and
                        // registers it as a named reference for a later rebind. The unbound branch
                        // below follows the same resolve-or-register path.
                        if (this.Placeholder != null)
                        {
                            if (PlaceholderPropertyDescriptor.IsValid(this, this.Placeholder))
                            {
                                PreviousPlaceholderValue = null;
                            }
                            else
                            {
                                this.Placeholder = (IServerPlaceholderWidget)PlaceholderPropertyDescriptor.GetValueByPreviousValue(this, PreviousPlaceholderValue);
                                if (this.Placeholder == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousPlaceholderValue);
                                }
                                else
                                {
                                    PreviousPlaceholderValue = null;
                                }
                            }
                        }
                        else
                        {
                            this.Placeholder = (IServerPlaceholderWidget)PlaceholderPropertyDescriptor.GetValueByPreviousValue(this, PreviousPlaceholderValue);
                            if (this.Placeholder == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousPlaceholderValue);
                            }
                            else
                            {
                                PreviousPlaceholderValue = null;
                            }
                        }
                    }
                }

                // if the reason for refresh was because of an back-reference import or merge, the property must be coerced after import or merge.This
                // is done here instead of verify because of order of imports, since the property can be built on the same imported container.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Runs after the name resolution above, so coercion sees the reference as
                    // resolved, or as kept by its previous value.
                    PlaceholderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// Static caches shared by every instance, built on first use and then reused.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties = null;
            private static List<IPropertyDescriptor> propertyCollection = null;
            private static List<IPropertyDescriptor> inheritedProperties = null;

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        // Lists only the child-widgets wrapper descriptor, keyed by the child
                        // collection index.
                        specificProperties = new List<IPropertyDescriptor>()
                        {
                            new ChildrenWrapperPropertyDescriptor(((BridaNia.Model.Implementation.CollectionIndex)CollectionIndex.ChildWidgets), "ChildWidgets"),
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The build happens under a lock on the type object, so the shared list is
                    // created once. Because the inherited list is empty, the final collection
                    // holds only the specific descriptors, in the order CustomizePropertiesOrder
                    // sets.
                    lock (typeof(ReferencePlaceholderArgument))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>(){};
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #region IServerPlaceholderArgumentWidget properties

            /// <summary>
            /// Returns the bound placeholder, or null while the argument is unused.
            /// </summary>
            public global::ServiceStudio.Model.Interfaces.IPlaceholderWidget GetPlaceholderParameter()
            {
                return Placeholder;
            }

            public PreviousValue GetPreviousParameterValue()
            {
                // Same value as PreviousPlaceholderValue.
                return PreviousParameterValue;
            }

            /// <summary>
            /// Maps the generic argument parameter onto Placeholder, so a set goes through
            /// SetPlaceholder with the PropertyChanged reason.
            /// </summary>
            IServerPlaceholderWidget IArgument<IServerPlaceholderWidget>.Parameter
            {
                get
                {
                    return Placeholder;
                }
                set
                {
                    Placeholder = value;
                }
            }

            public IServerPlaceholderWidget Placeholder
            {
                get { return _placeholder; }
                set { SetPlaceholder(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Setting the same reference, including null to null, does nothing: no undo record and
            /// no notification.
            /// </summary>
            private void SetPlaceholder(IServerPlaceholderWidget value, SetReason reason)
            {
                if (ReferenceEquals(_placeholder, value)) return;
                EnterWriteLock();
                try
                {
                    IServerPlaceholderWidget oldValue = _placeholder;
                    // The undo record is created before the assignment so it captures the old
                    // value.
                    Undo.Operations.CreateChangeField<ReferencePlaceholderArgument, IServerPlaceholderWidget>(this, _placeholderGetter, _placeholderSetter);
                    _placeholder = value;
                    // Referer lists are kept in step: the new target gains this argument and the
                    // old one loses it.
                    if (_placeholder != null)
                        ((IObject)_placeholder).AsAbstractObject.AddReferer(this);
                    if (oldValue != null)
                        ((IObject)oldValue).AsAbstractObject.RemoveReferer(this);
                    // Binding a value drops any name record. Clearing to null records the old name
                    // only when the old target was replaced and this argument is not a zombie. For
                    // example, a PropertyChanged or Merge set to null leaves the previous value as
                    // it was.
                    if (value != null)
                    {
                        PreviousPlaceholderValue = null;
                    }
                    else if (reason == SetReason.ReferenceReplaced && !IsZombie)
                    {
                        IReferedByName oldReferedByName = oldValue;
                        PreviousPlaceholderValue = new PreviousValue(this, oldReferedByName);
                    }
                    // The notification is raised last, after the field, the referers and the name
                    // record are all updated.
                    OnPropertyUpdate(PlaceholderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            public PreviousValue PreviousPlaceholderValue
            {
                get { return _previousPlaceholderValue; }
                private set { SetPreviousPlaceholderValue(value, SetReason.PropertyChanged); }
            }

            private void SetPreviousPlaceholderValue(PreviousValue value, SetReason reason)
            {
                // Setting the same record does nothing, so no unregister, no undo record and no
                // notification.
                if (ReferenceEquals(_previousPlaceholderValue, value)) return;
                EnterWriteLock();
                try
                {
                    // The old record is unregistered before the new one is registered, so the
                    // ESpace holds at most one named reference from this setter for this argument.
                    if (_previousPlaceholderValue != null)
                        OwnerESpace.UnregisterNamedReference(this, _previousPlaceholderValue);
                    Undo.Operations.CreateChangeField<ReferencePlaceholderArgument, PreviousValue>(this, _previousPlaceholderValueGetter, _previousPlaceholderValueSetter);
                    _previousPlaceholderValue = value;
                    if (_previousPlaceholderValue != null)
                        OwnerESpace.RegisterNamedReference(this, _previousPlaceholderValue);
                    OnPropertyUpdate(PreviousPlaceholderValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Alias of PreviousPlaceholderValue, so its setter also goes through
            /// SetPreviousPlaceholderValue.
            /// </summary>
            public PreviousValue PreviousParameterValue
            {
                get
                {
                    return PreviousPlaceholderValue;
                }
                set
                {
                    PreviousPlaceholderValue = value;
                }
            }

            /// <summary>
            /// Always null: the argument's value is its child widgets, not a single property.
            /// </summary>
            public PropertyDescriptor ValuePropertyDescriptor
            {
                get
                {
                    return null;
                }
            }

            public void InvalidateValueVerifyCache()
            {
                //Nothing to invalidate
            }

            /// <summary>
            /// True when the argument holds no child widgets, whatever the placeholder binding.
            /// </summary>
            public bool ValueIsEmpty
            {
                get
                {
                    return ModelExtensions.GetChildWidgets((ServiceStudio.Model.AbstractWidget)this).IsEmpty();
                }
            }

            public VerifyMessageId MessageIdIfUnused { get { return VerifyMessageId.UnusedPlaceholderArgument; } }

            #endregion

            /// <summary>
            /// Passes the shared argument logic whether the placeholder and its previous value were
            /// set in this refresh.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                ArgumentUtils.ArgumentRefreshState<IServerPlaceholderWidget>(this, reason, wasSet(PlaceholderPropertyMetadata), wasSet(PreviousPlaceholderValuePropertyMetadata));
            }

            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                // Shared argument cleanup runs after the base has started the deletion.
                ArgumentUtils.OnArgumentStartingToDelete<IServerPlaceholderWidget>(this);
            }

            public override bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
            {
                // The placeholder's preview generation is increased only when the base reports
                // that this object's generation changed; the method returns the base's result.
                if (base.InnerIncreasePreviewGeneration(changeType))
                {
                    if (Placeholder != null)
                        ((IContentObject)Placeholder).InnerIncreasePreviewGeneration(changeType);
                    return true;
                }

                return false;
            }
            #region IPlaceholderValue

            /// <summary>
            /// Unused means no bound placeholder, even when the argument still holds child widgets;
            /// ExcludeFromSignature and the self-delete below both rely on it.
            /// </summary>
            public bool IsUnused { get { return Placeholder == null; } }
            
            #endregion // IPlaceholderValue

            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);
                // An unused argument deletes itself once a child deletion leaves it empty. For
                // example, with two widgets, deleting one keeps the argument and deleting the
                // second calls Delete.
                if (IsUnused && collection == ChildWidgetsCollectionMetadata && reason == UpdateReason.ChildDeleted)
                {
                    if (Collections.IsEmpty<AbstractReferenceTopLevelWidget>(ChildWidgets))
                    {
                        Delete();
                    }
                }
            }

            // As WebWidgets.PlaceholderArgument gives them (WebWidgets.PlaceholderAndPlaceholderArgument.cs).
            BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature.Placeholder => (BridaNia.Model.UI.Web.Widgets.IPlaceholderWidgetSignature)Placeholder;

            /// <summary>
            /// OfType leaves out children that are not web widget signatures rather than failing on
            /// them.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.IPlaceholderContentWidgetSignature.Widgets => System.Linq.Enumerable.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>(ChildWidgets);

            /// <summary>
            /// The reference web block instance that holds this argument (see the constructor).
            /// </summary>
            public AbstractReferenceWebBlockInstance Parent => (AbstractReferenceWebBlockInstance)GetParent();

            global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget IPlaceholderArgumentWidget.Parent { get { return Parent; } }

            /// <summary>
            /// The argument carries no CSS classes, so a shared empty array is returned.
            /// </summary>
            string[] IHtmlElement.CssClasses { get { return BridaNia.RuntimeCommon.EmptyArray<string>.Instance; } }

            global::ServiceStudio.PluginAPI.Model.UI.ICustomWidget IObjectWithWidgets.CreateWidget(CustomObjectDescriptor customObjectDescriptor)
            {
                return this.CreateWidget(customObjectDescriptor);
            }

            /// <summary>
            /// The factory creates the requested built-in widget type, receiving this argument.
            /// </summary>
            WidgetType IObjectWithWidgets.CreateWidget<WidgetType>()
            {
                return WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this);
            }

            ServiceStudio.PluginAPI.Model.UI.IWidget IObjectWithWidgets.GetChildAtIndex(int index)
            {
                // An out-of-range index returns null instead of throwing.
                if (index < 0 || index >= ChildWidgets.Count) return null;
                return ChildWidgets[index];
            }

            IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> IObjectWithWidgets.Widgets
            {
                // Cast, unlike the OfType used for the signature widgets, does not filter, so
                // every child must be a plugin API widget.
                get { return System.Linq.Enumerable.Cast<ServiceStudio.PluginAPI.Model.UI.IWidget>(ChildWidgets); }
            }


            IEnumerable<ServiceStudio.Model.Interfaces.IWidget> IPlaceholderArgumentWidget.ChildWidgets { get { return ChildWidgets; } }

            PropertyDescriptor IPlaceholderArgumentWidget.PlaceholderParameterPropertyDescriptor { get { return PlaceholderPropertyDescriptor; } }

            /// <summary>
            /// An unused argument is always left out of the signature, whatever the base decides.
            /// </summary>
            public override bool ExcludeFromSignature { get { return IsUnused || base.ExcludeFromSignature; } }
        }
    }
}
