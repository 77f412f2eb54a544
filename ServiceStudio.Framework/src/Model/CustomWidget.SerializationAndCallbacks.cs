/*
 * Holds the persistence, merge, scope, refresh, deletion and drag-and-drop behaviour of a
 * grid-placed custom widget. Its layout values live in seven properties plus four child
 * collections (custom properties, child placeholders, event handlers and extended properties), and
 * save, load, merge and merge-event code all walk them in the same order. Many steps defer to the
 * widget's custom object descriptor when one exists. Layout maths is delegated to GridLayout,
 * which computes the effective width and left margin cached back on the widget. Static
 * property-descriptor lists are built once and shared by every instance.
 */
using GoldParser;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI.Legacy;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.DragDrop;
using System.Runtime.CompilerServices;
using ICustomObject = global::ServiceStudio.Model.Interfaces.ICustomObject;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets {
        public partial class CustomWidget
            : AbstractTopLevelWidget,
              ICustomWidget,
              ILegacyCustomWidget,
              ICustomObjectWithEventHandlers,
              IObjectWithWritableName,
              IGridChildWidget,
              IWidgetThatCanHandleDrop
        {
            /// <summary>
            /// Static cache of the descriptors this class adds itself; built on first read of
            /// SpecificPropertyCollection and shared by all instances.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Static list of descriptors placed ahead of the specific ones in the combined
            /// collection; PropertyCollection creates it as an empty list.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Static combined, reordered descriptor list returned by PropertyCollection; built
            /// once under a lock and then reused.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Serialization
            #region SaveData      override SavePropertyAttributes
            /// <summary>
            /// Writes the base attributes first, then each of the seven own properties, only where
            /// the saver's ShouldSave check passes for that property on this widget.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata))
                {
                    saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, _customObjectImplKey);
                }
                if (saver.ShouldSave(this, WidthPropertyMetadata))
                {
                    saver.AddAttribute(WidthPropertyMetadata, _width);
                }
                if (saver.ShouldSave(this, MarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(MarginLeftPropertyMetadata, _marginLeft);
                }
                if (saver.ShouldSave(this, MarginTopPropertyMetadata))
                {
                    saver.AddAttribute(MarginTopPropertyMetadata, _marginTop);
                }
                // The effective width and left margin are saved too, so a loaded widget carries
                // the values GridLayout last computed.
                if (saver.ShouldSave(this, EffectiveWidthPropertyMetadata))
                {
                    saver.AddAttribute(EffectiveWidthPropertyMetadata, _effectiveWidth);
                }
                if (saver.ShouldSave(this, EffectiveMarginLeftPropertyMetadata))
                {
                    saver.AddAttribute(EffectiveMarginLeftPropertyMetadata, _effectiveMarginLeft);
                }
            }

            #endregion
            #region LoadData      override LoadChildren
            /// <summary>
            /// Loads the base children first, then the four own collections, each only when the
            /// loader reports data for it; the order matches SaveChildren.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(CustomPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.CustomProperties);
                }
                if (loader.ShouldLoad(ChildPlaceholdersCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ChildPlaceholders);
                }
                if (loader.ShouldLoad(EventHandlersCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.EventHandlers);
                }
                if (loader.ShouldLoad(ExtendedPropertiesCollectionMetadata))
                {
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties);
                }
            }
            #endregion
            #region SaveData      override SaveChildren
            /// <summary>
            /// Saves the base children, then the four own collections with their current counts,
            /// each gated by ShouldSave, in the same order the loader reads them.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata))
                {
                    saver.SaveChildren(this, CustomPropertiesCollectionMetadata, CustomProperties, CustomProperties.Count);
                }
                if (saver.ShouldSave(this, ChildPlaceholdersCollectionMetadata))
                {
                    saver.SaveChildren(this, ChildPlaceholdersCollectionMetadata, ChildPlaceholders, ChildPlaceholders.Count);
                }
                if (saver.ShouldSave(this, EventHandlersCollectionMetadata))
                {
                    saver.SaveChildren(this, EventHandlersCollectionMetadata, EventHandlers, EventHandlers.Count);
                }
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
                }
            }
            #endregion
            #endregion

            #region Visitor
            /// <summary>
            /// Double dispatch: the visitor's CustomWidget overload is chosen at compile time here,
            /// so sealing keeps subclasses on the same overload.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Lets a recursive visitor react to entering this widget; the returned VisitorResult
            /// tells the base walk how to go on.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Counterpart of CallOnEnterOfVisitor, run when the recursive walk leaves this widget.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion
          
            #region Callbacks
            
            /// <summary>
            /// Deletion work owned by this class, run after the descriptor has been told of the
            /// delete.
            /// </summary>
            private void ExtraOnStartingToDelete()
            {
                InvalidateWidgetCss();
            }
            
            /// <summary>
            /// Order is base handling, then the descriptor's OnDelete (only when a descriptor
            /// exists), then CSS invalidation.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                if (GetCustomObjectDescriptor() != null)
                {
                    GetCustomObjectDescriptor().OnDelete(this);
                }
                ExtraOnStartingToDelete();
            }

            /// <summary>
            /// Runs the base step, then lets the descriptor, if there is one, act before the widget
            /// is removed.
            /// </summary>
            protected override void OnBeforeDelete()
            {
                base.OnBeforeDelete();
                if (GetCustomObjectDescriptor() != null)
                {
                    GetCustomObjectDescriptor().OnBeforeDelete(this);
                }
            }

            [DebuggerNonUserCode()]
            public string HtmlTag
            {
                [DebuggerNonUserCode()]
                get { return " "; }
            }

            /// <summary>
            /// The CSS for this widget comes from its grid layout settings, which GridLayout writes
            /// into the given dictionary.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
            }

            /// <summary>
            /// Recomputes both cached layout values from GridLayout and stores them through their
            /// property setters.
            /// </summary>
            public void InvalidateLayoutCacheProperties()
            {
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// After the base move handling, GridLayout is told the old and new index, because a
            /// widget's position among its siblings feeds the grid layout.
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// Same idea as a move: after the base removal, GridLayout gets the index the widget
            /// had so it can react to the gap.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }

            
            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }
            

            /// <summary>
            /// A change to the child placeholders counts as a change of this widget's child widget
            /// collection; any collection change clears the verify cache of every direct
            /// ExtendedProperty child, as their checks can depend on the other collections.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (collection == ChildPlaceholdersCollectionMetadata)
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
                this.GetDirectChildrenOfType<ExtendedProperty>().Apply(extProp => extProp.InvalidateSelfVerifyCache());
            }

            #endregion

            /// <summary>
            /// Raises OnPropertyUpdate for each of the seven own properties that the merge set, in
            /// the same order used for saving, after the base class has raised its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata))
                {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                if (wasSet(CustomObjectImplKeyPropertyMetadata))
                {
                    OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                }
                if (wasSet(WidthPropertyMetadata))
                {
                    OnPropertyUpdate(WidthPropertyMetadata);
                }
                if (wasSet(MarginLeftPropertyMetadata))
                {
                    OnPropertyUpdate(MarginLeftPropertyMetadata);
                }
                if (wasSet(MarginTopPropertyMetadata))
                {
                    OnPropertyUpdate(MarginTopPropertyMetadata);
                }
                if (wasSet(EffectiveWidthPropertyMetadata))
                {
                    OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                }
                if (wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                }
            }

            /// <summary>
            /// For each own property the merge match either records it as skipped or copies the
            /// value from the foreign object with SetReason.Merge. Match.ForeignObject must be a
            /// CustomWidget, or the cast throws.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var other = (CustomWidget)Match.ForeignObject;

                if (Match.SkipProperty(NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    SetName(other.Name, SetReason.Merge);
                }
                if (Match.SkipProperty(CustomObjectImplKeyPropertyMetadata))
                {
                    skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
                }
                else
                {
                    SetCustomObjectImplKey(other.CustomObjectImplKey, SetReason.Merge);
                }
                if (Match.SkipProperty(WidthPropertyMetadata))
                {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else
                {
                    SetWidth(other.Width, SetReason.Merge);
                }
                if (Match.SkipProperty(MarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else
                {
                    SetMarginLeft(other.MarginLeft, SetReason.Merge);
                }
                if (Match.SkipProperty(MarginTopPropertyMetadata))
                {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else
                {
                    SetMarginTop(other.MarginTop, SetReason.Merge);
                }
                // The cached effective values are copied like ordinary properties, so after a
                // merge they hold the foreign widget's numbers until a refresh recomputes them.
                if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else
                {
                    SetEffectiveWidth(other.EffectiveWidth, SetReason.Merge);
                }
                if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else
                {
                    SetEffectiveMarginLeft(other.EffectiveMarginLeft, SetReason.Merge);
                }
            }
            

            /// <summary>
            /// A widget with an empty name is kept out of scope, so unnamed widgets cannot be
            /// referenced by name.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return Name.IsEmpty();
            }

            /// <summary>
            /// Scope entries for this widget are of the custom widget entry type, which receives
            /// the parent entry and the lookup context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new CustomWidgetScopeEntry(parent, context, this);
            }


            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new CustomWidgetScopeCache(this);
            }

            /// <summary>
            /// Order matters: layout caches are recomputed first for imported or merged widgets;
            /// then descriptor-driven work; then buffer-edit layout updates; then the base refresh;
            /// and finally preview generations are bumped if any layout property changed.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    InvalidateLayoutCacheProperties();
                }
                if (GetCustomObjectDescriptor() != null)
                {
                    // Some descriptors make property values depend on each other, so every custom
                    // property's verify cache is cleared before it is checked again.
                    if (GetCustomObjectDescriptor().GetHasDependentProperties())
                    {
                        CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                    }
                    if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    {
                        // Imported or merged widgets may carry custom properties that no longer
                        // match the descriptor, so they are brought back in line with it.
                        this.SynchronizeCustomProperties(true);
                    }
                    // Built-in properties mirror a real widget property; when the merge or edit
                    // set that real property, the descriptor is told about the new value with the
                    // matching update reason.
                    foreach (var prop in CustomProperties.Where(p => p.IsBuiltInProperty))
                    {
                        var builtInPropDescriptor = prop.GetBuiltInPropertyRealDescriptor();
                        if (builtInPropDescriptor != null && wasSet(builtInPropDescriptor.GetMetadata(this)))
                        {
                            GetCustomObjectDescriptor().OnPropertyUpdate(this, prop.Property,
                                builtInPropDescriptor.GetValue(this), reason.ToUpdateReason());
                        }
                    }
                }
                // A width edit changes this widget's effective values and can shift the siblings'
                // layout; a left-margin edit only changes this widget's effective left margin, so
                // siblings are left alone.
                if (reason == RefreshReason.EditedBuffer)
                {
                    if (wasSet(WidthPropertyMetadata))
                    {
                        InvalidateLayoutCacheProperties();
                        GridLayout.InvalidateSiblingsLayout();
                    }
                    if (wasSet(MarginLeftPropertyMetadata))
                    {
                        EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
                    }
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Any change to the five layout properties alters the rendered preview of this
                // widget and of the objects that refer to it, so both preview generations are
                // increased.
                if (wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            /// <summary>
            /// This explicit implementation always reports the name as optional, unlike the public
            /// NameIsOptional method, which asks the descriptor.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional
            {
                get { return true; }
            }

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
            {
                get { return NamePropertyDescriptor; }
            }


            /// <summary>
            /// A custom property with a matching name takes priority over any built-in property of
            /// the same name. SingleOrDefault throws if two custom properties share that name; with
            /// none, the base lookup is used.
            /// </summary>
            public override object GetPropertyValue(string propertyName)
            {
                var customProp = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (customProp != null)
                {
                    return customProp.EffectiveValue;
                }
                return base.GetPropertyValue(propertyName);
            }
            /// <summary>
            /// Same lookup as GetPropertyValue: a matching custom property receives the value as
            /// its effective value, and the base setter is never reached for it.
            /// </summary>
            public override void SetPropertyValue(string propertyName, object value)
            {
                var customProp = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (customProp != null)
                {
                    customProp.EffectiveValue = value;
                    return;
                }
                base.SetPropertyValue(propertyName, value);
            }

            /// <summary>
            /// The descriptor names the default property; the result is null when there is no
            /// descriptor or no custom property has that name.
            /// </summary>
            public CustomProperty DefaultCustomProperty
            {
                get
                {
                    if (GetCustomObjectDescriptor() != null)
                    {
                        return CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this));
                    }
                    return null;
                }
            }

            /// <summary>
            /// Exposes the effective-value descriptor of the default custom property, or null when
            /// there is none.
            /// </summary>
            protected override PropertyDescriptor InnerDefaultProperty
            {
                get
                {
                    var defaultProp = DefaultCustomProperty;
                    return defaultProp == null ? null : ((ICustomProperty)defaultProp).EffectiveValuePropertyDescriptor;
                }
            }

            /// <summary>
            /// Lazily builds, once per type, the descriptors for the name, implementation key,
            /// cached layout values and the four child collections.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.CustomProperties, "CustomProperties"),
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.EventHandlers, "EventHandlers"),
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties"),
                            CustomObjectImplKeyPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.ChildPlaceholders, "ChildPlaceholders")
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the type makes the one-time build of the shared combined list
                    // happen in a single thread; later calls return the same list.
                    lock (typeof(CustomWidget))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();

                        }

                        // The combined list is built from the inherited and specific descriptors
                        // and then reordered by CustomizePropertiesOrder before being cached.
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
            /// When the custom properties collection changes, each custom property's verify cache
            /// is cleared; when the name changes, AjaxRefresh nodes whose target widget is this one
            /// are re-verified, since they refer to the widget by name.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == CustomPropertiesCollectionMetadata)
                {
                    this.GetDirectChildrenOfType<CustomProperty>().Apply(o => o.InvalidateSelfVerifyCache());
                }
                else if (metadata == NamePropertyMetadata)
                {
                    this.ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
                }
            }

            /// <summary>
            /// The interface member forwards to a virtual method so subclasses can add their own
            /// feature usages.
            /// </summary>
            void ICustomObject.AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage)
                => AddModelFeaturesUsages(addUsage);

            /// <summary>
            /// Model feature usages come from the grid layout settings.
            /// </summary>
            protected virtual void AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage)
                => GridLayout.AddModelFeaturesUsages(addUsage);

            #region constructors

            /// <summary>
            /// All four child collections start as empty sequences, so later code can enumerate and
            /// count them without null checks.
            /// </summary>
            public CustomWidget(IParent<AbstractTopLevelWidget> parent)
                : base(parent)
            {
                _customProperties = Collections.EmptySequence<CustomProperty>();
                _childPlaceholders = Collections.EmptySequence<CustomPlaceholderWidget>();
                _eventHandlers = Collections.EmptySequence<WebWidgetEvents.EventHandler>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
            }

            /// <summary>
            /// Same start as the other constructor, then the name is set once the collections
            /// exist.
            /// </summary>
            public CustomWidget(IParent<AbstractTopLevelWidget> parent, string name)
                : base(parent)
            {
                _customProperties = Collections.EmptySequence<CustomProperty>();
                _childPlaceholders = Collections.EmptySequence<CustomPlaceholderWidget>();
                _eventHandlers = Collections.EmptySequence<WebWidgetEvents.EventHandler>();
                _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
                SetName(name);
            }

            #endregion
            #region Behavior

            /// <summary>
            /// Per-instance helper created on first access through CommonBehaviors and reused
            /// afterwards.
            /// </summary>
            private CustomWidgetCommonBehaviors commonBehaviors;
            private CustomWidgetCommonBehaviors CommonBehaviors
            {
                get
                {
                    if (commonBehaviors == null)
                    {
                        commonBehaviors = new CustomWidgetCommonBehaviors(this);
                    }
                    return commonBehaviors;
                }
            }

            /// <summary>
            /// Never returns null: with no descriptor the shared dummy descriptor is used instead.
            /// A descriptor that exists must implement ICustomWidgetDescriptor, or the cast throws.
            /// </summary>
            public ICustomWidgetDescriptor CustomWidgetDescriptor
            {
                get
                {
                    var widgetDescriptor = (ICustomWidgetDescriptor)GetCustomObjectDescriptor();
                    return widgetDescriptor != null ? widgetDescriptor : DummyCustomWidgetDescriptor.Instance;
                }
            }

            /// <summary>
            /// Asks the descriptor (or the dummy) whether a name is required, so the answer can
            /// differ per widget implementation.
            /// </summary>
            public bool NameIsOptional()
            {
                return CustomWidgetDescriptor.IsNameOptional();
            }

            /// <summary>
            /// Writes through the interface go through SetName, the same path the named constructor
            /// uses.
            /// </summary>
            string IModelObjectWithName.Name
            {
                get => Name;
                set => SetName(value);
            }

            /// <summary>
            /// Tries structure types, then structure fields, then screen data elements; the first
            /// attempt that does not answer Continue decides the outcome. Otherwise dragged
            /// built-in widget kinds, and then dragged widgets, are checked against the descriptor;
            /// if nothing matches, Continue lets other handlers try.
            /// </summary>
            public DropResult TryHandleDrop
            (
                DropParameters dropParameters,
                AbstractWidget realDropTarget,
                DropRelativePosition position,
                out DropHandleType handleType
            )
            {
                DropResult result = null;

                result = TryHandleDrop<IStructureType>(dropParameters, realDropTarget, position, out handleType);
                if (handleType != DropHandleType.Continue)
                {
                    return result;
                }

                result = TryHandleDrop<IStructureField>(dropParameters, realDropTarget, position, out handleType);
                if (handleType != DropHandleType.Continue)
                {
                    return result;
                }

                result = TryHandleDrop<IScreenDataElement>(dropParameters, realDropTarget, position, out handleType);
                if (handleType != DropHandleType.Continue)
                {
                    return result;
                }

                // Every dragged kind must be allowed for a forced drop: dragging two kinds where
                // the descriptor rejects one gives Disallow. No DropResult is built in either
                // case.
                var kinds = dropParameters.ObjectBeingDragged.GetWrappedObjects<global::ServiceStudio.PluginAPI.Model.UI.IBuiltinWidgetKind>();
                if (kinds.Any())
                {
                    handleType = kinds.All(
                        k => CustomWidgetDescriptor.AllowsChildBuiltinWidgetKind(k, realDropTarget))
                            ? DropHandleType.Force : DropHandleType.Disallow;
                    return null;
                }

                // Checked only when no built-in kinds were dragged; the same all-or-nothing rule
                // applies to dragged widgets against the real drop target.
                var widgets = dropParameters.ObjectBeingDragged.GetWrappedObjects<global::ServiceStudio.PluginAPI.Model.UI.IWidget>();
                if (widgets.Any())
                {
                    handleType = widgets.All(
                        w => CustomWidgetDescriptor.AllowsChild(w, realDropTarget))
                            ? DropHandleType.Force : DropHandleType.Disallow;
                    return null;
                }

                // Nothing being dragged was handled here, so the decision is passed on with a null
                // result.
                handleType = DropHandleType.Continue;
                return null;
            }
            #endregion
        }
    }
}
