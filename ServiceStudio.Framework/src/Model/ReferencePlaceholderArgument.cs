/*
 * Models an argument widget that supplies content for one placeholder of the block instance that
 * is its parent. It holds three pieces of state: a reference to an IClientPlaceholderWidget, a
 * PreviousValue that keeps naming data when that reference cannot be resolved, and a sequence of
 * child top-level widgets. State arrives through binary deserialization in the constructor,
 * through XML loading in LoadPropertyAttributes and InnerLoadChildren, or through merging. It
 * leaves through Serialize, SavePropertyAttributes and SaveChildren. While the placeholder is
 * unresolved, the stored previous value drives rebinding: a refresh after import or merge tries to
 * resolve it and otherwise registers a named reference with the owner space, and Rebind later
 * completes the binding once a matching object appears.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Undo;
using ServiceStudio.UIProviders;
using ServiceStudio.Serialization;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using System.Diagnostics;


namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class ReferencePlaceholderArgument : AbstractReferenceNRWebWidget, IPlaceholderArgument, IClientPlaceholderArgumentWidget, IObjectThatCanBeUnused, IPlaceholderArgumentWidget, IHtmlElementWidget, IObjectWithPropertiesReferedByName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, IArgument<IClientPlaceholderWidget>
        {
            /// <summary>
            /// Static caches of property descriptors, shared by every instance and built lazily by
            /// SpecificPropertyCollection and PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// Bound placeholder, or null when none is set or it could not be resolved; in that
            /// case the previous value below may keep the data needed to bind it again.
            /// </summary>
            private IClientPlaceholderWidget _placeholder;
            /// <summary>
            /// Name data of a placeholder that could not be bound; it is cleared once the reference
            /// resolves.
            /// </summary>
            private PreviousValue _previousPlaceholderValue;
            /// <summary>
            /// Child widgets placed in the placeholder; the constructor replaces null with an empty
            /// sequence.
            /// </summary>
            private ISSSequence<AbstractReferenceTopLevelWidget> _childWidgets;


            /// <summary>
            /// Reads the specific fields in the same order that Serialize writes them (placeholder,
            /// previous value, children), after the base state.
            /// </summary>
            public ReferencePlaceholderArgument(IUndoDeserializer reader)
                : base(reader)
            {
                // General initialization
                _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();

                // Deserialization of each specific attribute
                reader.Read(out _placeholder);
                reader.Read(out _previousPlaceholderValue);
                reader.Read(out _childWidgets);

                // Verify constrains after deserialization for all implied attributes
                if (_childWidgets == null)
                {
                    // A null sequence from the stream is replaced by an empty one so that members
                    // such as GetChildAtIndex and ValueIsEmpty can use Count and iteration without
                    // null checks.
                    _childWidgets = Collections.EmptySequence<AbstractReferenceTopLevelWidget>();
                }
            }


            /// <summary>
            /// Writes base state first, then each specific field only when the writer accepts that
            /// property's metadata, keeping the order the constructor reads.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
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
                    writer.Write(ChildWidgets);
                }
            }


            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                // The placeholder reference and its previous value are loaded as attributes; the
                // child widgets are loaded separately in InnerLoadChildren.
                _placeholder = loader.LoadReference<IClientPlaceholderWidget>(this, PlaceholderPropertyMetadata);
                _previousPlaceholderValue = loader.GetPreviousValue(PreviousPlaceholderValuePropertyMetadata);


            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, PlaceholderPropertyMetadata))
                {
                    // The reference is saved together with the previous-value metadata, and an
                    // unset placeholder is passed as null rather than dereferenced.
                    saver.SaveReference(this, PlaceholderPropertyMetadata, PreviousPlaceholderValuePropertyMetadata, _placeholder != null ? _placeholder.AsAbstractObject : null);
                }

                if (saver.ShouldSave(this, PreviousPlaceholderValuePropertyMetadata))
                {
                    // The previous value is written only while it exists and no placeholder is
                    // bound, so once the reference resolves only the reference itself is
                    // persisted.
                    if (_previousPlaceholderValue != null && _placeholder == null)
                    {
                        saver.AddAttribute(PreviousPlaceholderValuePropertyMetadata, _previousPlaceholderValue);
                    }
                }
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    // Children are loaded into the collection identified by its metadata index.
                    loader.LoadChildren(this, ChildWidgetsCollectionMetadata.Index);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);


                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    // The child count is passed alongside the sequence itself.
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }


            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                // Acts only when the object being replaced is the current placeholder; other
                // references are left to the base class.
                if (_placeholder != null && previousObject == _placeholder.AsAbstractObject)
                {
                    // The cast uses as, so a replacement that is not an IClientPlaceholderWidget
                    // clears the placeholder instead of throwing.
                    var castNewObjectToRightType = newObject as IClientPlaceholderWidget;
                    SetPlaceholder(castNewObjectToRightType, SetReason.ReferenceReplaced);
                }
            }

            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // Asserts that the owner space is not tracking changes, because the field below is
                // assigned directly rather than through SetPlaceholder or the Placeholder
                // property.
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

                if (_placeholder != null && previousObject == _placeholder.AsAbstractObject)
                {
                    _placeholder = null;
                }
            }


            /// <summary>
            /// Yields the base class's references first, then the placeholder when one is bound.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var obj in base.ReferedObjects)
                    {
                        yield return obj;
                    }

                    if (_placeholder != null)
                    {
                        yield return _placeholder.AsAbstractObject;
                    }

                }
            }


            /// <summary>
            /// Rebinds an unresolved placeholder to a renamed object. Nothing happens, and the
            /// result is true, when there is no previous value or the object's current name differs
            /// from the stored previous name (compared ignoring case, so "Content" matches
            /// "content"). Once the names match, the result is false unless every check in the
            /// chain below passes.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                bool rebindSucceded = true;
                // The name this argument would use to refer to the object is compared later with
                // the stored name-used-in-reference, which can differ from the plain object name.
                string nameOfTheRenamedObj = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string previousName = renamedObj.AsAbstractObject.Name;
                if (PreviousPlaceholderValue != null && previousName.EqualsIgnoreCase(PreviousPlaceholderValue.PreviousName))
                {
                    var placeholderRenamed = renamedObj as IClientPlaceholderWidget;
                    if (placeholderRenamed == null)
                    {
                        // A matching name on an object that is not a client placeholder cannot be
                        // bound here.
                        rebindSucceded = false;
                    }


                    else if (nameOfTheRenamedObj.EqualsIgnoreCase(PreviousPlaceholderValue.PreviousNameUsedInReference) && PlaceholderPropertyDescriptor.IsValid(this, renamedObj) && this.IsValidValueForPropertyRebind(PlaceholderPropertyDescriptor, renamedObj))
                    {
                        // The binding is applied and the previous value is cleared, so this object
                        // no longer reports an unbound name.
                        this.Placeholder = placeholderRenamed;
                        PreviousPlaceholderValue = null;
                    }
                    else
                    {
                        rebindSucceded = false;
                    }
                }
                return rebindSucceded;
            }

            /// <summary>
            /// Yields at most one name: the stored previous name while the placeholder is still
            /// unresolved.
            /// </summary>
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (this.PreviousPlaceholderValue != null)
                    {
                        yield return this.PreviousPlaceholderValue.PreviousName;
                    }
                }
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // The cast selects the visitor overload for IPlaceholderArgument; the enter and
                // exit callbacks below do the same.
                visitor.Visit((IPlaceholderArgument)this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((IPlaceholderArgument)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((IPlaceholderArgument)this);
            }

            [DebuggerNonUserCode]
            public string HtmlTag
            {
                [DebuggerNonUserCode]
                get
                {
                    // The argument is always rendered as a div element.
                    return "div";
                }
            }

            /// <summary>
            /// Contributes no CSS properties of its own.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);
                // The grid layout is updated only for children that are widgets but not grid child
                // widgets.
                if (child is IWidget && !(child is IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
                }
            }

            protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
            {
                base.OnAfterChildRemoved(child, oldIndexInParent);
                // Applies the same filter as OnAfterChildMoved before telling the grid layout
                // about the removed index.
                if (child is IWidget && !(child is IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
                }
            }

            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }

            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Only changes to the child widgets collection are forwarded to the shared widget
                // collection handling.
                if (collection == ChildWidgetsCollectionMetadata)
                {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                // After a merge, an update notification is raised for each of the two properties
                // the merge actually set.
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
                // The matched foreign object is assumed to be of this same type.
                var foreignArgument = (ReferencePlaceholderArgument)Match.ForeignObject;
                if (MergeExtensions.SkipProperty(Match, PreviousPlaceholderValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousPlaceholderValuePropertyMetadata);
                }
                else
                {
                    // The previous value is copied from the foreign side first; the placeholder
                    // handling below may overwrite it.
                    SetPreviousPlaceholderValue(foreignArgument.PreviousPlaceholderValue, SetReason.Merge);
                }

                if (MergeExtensions.SkipProperty(Match, PlaceholderPropertyMetadata))
                {
                    skippedProperties.Add(PlaceholderPropertyMetadata);
                    // When the placeholder property is skipped, the local placeholder is left as
                    // it was.
                    return;
                }

                IClientPlaceholderWidget foreignPlaceholder = foreignArgument.Placeholder;
                // The foreign placeholder is mapped to its local counterpart through the match
                // tree; a foreign null stays null.
                IClientPlaceholderWidget localPlaceholder = foreignPlaceholder == null ? null : (IClientPlaceholderWidget)MatchTree.ForeignToLocal(foreignPlaceholder.AsAbstractObject);
                if (localPlaceholder != null && localPlaceholder.AsAbstractObject.IsZombie)
                {
                    // A zombie local counterpart is treated as if no counterpart existed.
                    localPlaceholder = null;
                }
                // When the foreign side had a placeholder but no live local one exists, a previous
                // value is built from the foreign placeholder so that the name can be resolved
                // later during refresh or rebind.
                if (localPlaceholder == null && foreignPlaceholder != null)
                {
                    IReferedByName foreignReferedByName = foreignPlaceholder;
                    PreviousPlaceholderValue = new PreviousValue((IReferer)this, foreignReferedByName);
                }
                // Applied last, so the placeholder may be set to null while the previous value
                // keeps the pending name.
                SetPlaceholder(localPlaceholder, SetReason.Merge);
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ReferencePlaceholderArgumentScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferencePlaceholderArgumentScopeCache(this);
            }

            /// <summary>
            /// On any set of the placeholder, the preview generation of this object and of its
            /// referers is increased. After import or merge, a pending previous value on a live
            /// argument is resolved as follows: a valid bound placeholder makes it redundant;
            /// otherwise the descriptor looks a placeholder up from the previous value.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(PlaceholderPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousPlaceholderValue != null && !IsZombie)
                    {
                        if (this.Placeholder != null)
                        {
                            if (PlaceholderPropertyDescriptor.IsValid(this, this.Placeholder))
                            {
                                PreviousPlaceholderValue = null;
                            }
                            else
                            {
                                this.Placeholder = PlaceholderPropertyDescriptor.GetValueByPreviousValue(this, PreviousPlaceholderValue);
                                if (this.Placeholder == null)
                                {
                                    // No match was found, so the argument is registered with the
                                    // owner space as a named reference; this is how Rebind can
                                    // finish the binding later.
                                    OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousPlaceholderValue);
                                }
                                else
                                {
                                    PreviousPlaceholderValue = null;
                                }
                            }
                        }
                        else
                        {
                            // With no placeholder bound, resolution goes straight to the
                            // previous-value lookup, with the same outcomes as the branch above.
                            this.Placeholder = PlaceholderPropertyDescriptor.GetValueByPreviousValue(this, PreviousPlaceholderValue);
                            if (this.Placeholder == null)
                            {
                                OwnerESpace.RegisterNamedReference((IObjectWithPropertiesReferedByName)this, PreviousPlaceholderValue);
                            }
                            else
                            {
                                PreviousPlaceholderValue = null;
                            }
                        }
                    }
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Runs on every import or merge refresh, after the resolution attempt, whether
                    // or not a previous value was pending.
                    PlaceholderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// Built once and cached; its only descriptor wraps the ChildWidgets collection so the
            /// children appear as a property.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>() { new ChildrenWrapperPropertyDescriptor(ChildWidgetsCollectionMetadata.Index, "ChildWidgets") };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Built once under a lock on the type: inherited descriptors first, then the specific
            /// ones, then reordered by CustomizePropertiesOrder. The cached list is shared by all
            /// instances.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ReferencePlaceholderArgument))
                    {
                        if (inheritedProperties == null)
                        {
                            // Created empty when unset, so the combined list may consist of the
                            // specific descriptors alone.
                            inheritedProperties = new List<IPropertyDescriptor>();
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

            /// <summary>
            /// Exposes the bound placeholder through the generic placeholder-parameter accessor.
            /// </summary>
            public IPlaceholderWidget GetPlaceholderParameter()
            {
                return this.Placeholder;
            }

            public PreviousValue GetPreviousParameterValue()
            {
                return PreviousParameterValue;
            }

            /// <summary>
            /// The generic argument parameter maps directly onto the Placeholder property, so
            /// setting it takes the same path as setting Placeholder.
            /// </summary>
            IClientPlaceholderWidget IArgument<IClientPlaceholderWidget>.Parameter
            {
                get
                {
                    return this.Placeholder;
                }
                set
                {
                    this.Placeholder = value;
                }
            }

            /// <summary>
            /// Alias of PreviousPlaceholderValue used by generic argument code.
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

            public PropertyDescriptor ValuePropertyDescriptor
            {
                get
                {
                    // This argument has no value property descriptor; its content is its child
                    // widgets.
                    return null;
                }
            }

            /// <summary>
            /// There is no value verification cache to clear.
            /// </summary>
            public void InvalidateValueVerifyCache()
            {
            }

            public bool ValueIsEmpty
            {
                get
                {
                    // Empty means no child widgets, regardless of whether a placeholder is bound.
                    return ModelExtensions.GetChildWidgets((ServiceStudio.Model.AbstractWidget)this).IsEmpty();
                }
            }

            public VerifyMessageId MessageIdIfUnused
            {
                get
                {
                    return VerifyMessageId.UnusedPlaceholderArgument;
                }
            }

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // Shared argument refresh logic receives flags saying whether the placeholder and
                // its previous value were set.
                ArgumentUtils.ArgumentRefreshState<IClientPlaceholderWidget>(this, reason, wasSet(PlaceholderPropertyMetadata), wasSet(PreviousPlaceholderValuePropertyMetadata));
            }

            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                // Shared argument cleanup runs after the base class begins deletion.
                ArgumentUtils.OnArgumentStartingToDelete<IClientPlaceholderWidget>(this);
            }

            public override bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
            {
                // The placeholder's preview generation is increased only when the base call
                // reports that this object's generation increased; the base result is returned
                // unchanged.
                if (base.InnerIncreasePreviewGeneration(changeType))
                {
                    if (this.Placeholder != null)
                    {
                        ((IContentObject)this.Placeholder).InnerIncreasePreviewGeneration(changeType);
                    }
                    return true;
                }
                return false;
            }

            public bool IsUnused
            {
                get
                {
                    // Unused means no placeholder is bound; this includes an unresolved one that
                    // still has a previous value.
                    return this.Placeholder == null;
                }
            }

            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);
                // An unused argument deletes itself when a child deletion leaves its children
                // empty; for example, an unbound argument with one child is deleted along with
                // that last child. An argument with a bound placeholder is kept.
                if (IsUnused && collection == ChildWidgetsCollectionMetadata && reason == UpdateReason.ChildDeleted && Collections.IsEmpty(ChildWidgets))
                {
                    Delete();
                }
            }

            IWebBlockInstanceWidget IPlaceholderArgumentWidget.Parent
            {
                get
                {
                    return Parent;
                }
            }

            string[] IHtmlElement.CssClasses
            {
                get
                {
                    // An empty array is returned: the argument carries no CSS classes.
                    return EmptyArray<string>.Instance;
                }
            }

            ServiceStudio.PluginAPI.Model.UI.ICustomWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget(ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor)
            {
                // Plugin-created widgets are delegated to the shared plugin factory with a null
                // third argument.
                return PluginExtensions.CreateWidget(this, customObjectDescriptor, null);
            }

            WidgetType ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.CreateWidget<WidgetType>()
            {
                return WidgetFactory.Instance.CreateBuiltinWidget<WidgetType>(this);
            }

            ServiceStudio.PluginAPI.Model.UI.IWidget ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.GetChildAtIndex(int index)
            {
                // Out-of-range indexes such as -1 or Count return null instead of throwing.
                if (index < 0 || index >= ChildWidgets.Count)
                {
                    return null;
                }
                return ChildWidgets[index];
            }

            IEnumerable<ServiceStudio.PluginAPI.Model.UI.IWidget> ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets.Widgets
            {
                // Cast is lazy, so the children are converted while the sequence is enumerated.
                get { return System.Linq.Enumerable.Cast<ServiceStudio.PluginAPI.Model.UI.IWidget>(ChildWidgets); }
            }

            IEnumerable<IWidget> IPlaceholderArgumentWidget.ChildWidgets
            {
                get
                {
                    return ChildWidgets;
                }
            }

            PropertyDescriptor IPlaceholderArgumentWidget.PlaceholderParameterPropertyDescriptor
            {
                get
                {
                    return PlaceholderPropertyDescriptor;
                }
            }

            public override bool ExcludeFromSignature
            {
                get
                {
                    // An argument without a bound placeholder is always excluded from the
                    // signature; otherwise the base class decides.
                    return IsUnused || base.ExcludeFromSignature;
                }
            }
        }
    }
}
