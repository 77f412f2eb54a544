/*
 * Implements the model behavior of a reference custom widget. It has three child collections:
 * custom properties, placeholders and extended properties. A plug-in descriptor from
 * GetCustomObjectDescriptor is notified on delete and on state refresh, and the widget falls back
 * to a dummy descriptor when none exists. Merge copies six layout and implementation properties
 * from the matched foreign widget and then raises update events for those that were set.
 * Grid-layout work is delegated to GridLayout. Property descriptor lists are cached in static
 * fields shared by every instance. Most mutating plug-in interface members throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;

using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Descriptors;

using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, ICustomWidget
        {
            /// <summary>
            /// Caches shared by all instances of the class. Each is built lazily on first access by
            /// SpecificPropertyCollection or PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The final ordered list, built from inheritedProperties plus specificProperties and
            /// then reordered.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region IWebCustomWidget Members

            /// <summary>
            /// Cast is lazy. A placeholder that does not implement IWebCustomPlaceholderWidget
            /// throws InvalidCastException only when enumeration reaches it.
            /// </summary>
            IEnumerable<IWebCustomPlaceholderWidget> IWebCustomWidget.ChildPlaceholders => ChildPlaceholders.Cast<IWebCustomPlaceholderWidget>();

            #endregion


            #region Serialization

            /// <summary>
            /// Base children are saved first. The three collections follow in a fixed order: custom
            /// properties, placeholders, extended properties. Each is written only when the saver's
            /// ShouldSave check passes for its metadata.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata))
                {
                    saver.SaveChildren<ReferenceCustomProperty>(this, CustomPropertiesCollectionMetadata, CustomProperties, CustomProperties.Count);
                }
                if (saver.ShouldSave(this, ChildPlaceholdersCollectionMetadata))
                {
                    saver.SaveChildren<ReferenceCustomPlaceholderWidget>(this, ChildPlaceholdersCollectionMetadata, ChildPlaceholders, ChildPlaceholders.Count);
                }
                if (saver.ShouldSave(this, ExtendedPropertiesCollectionMetadata))
                {
                    saver.SaveChildren<ReferenceExtendedProperty>(this, ExtendedPropertiesCollectionMetadata, ExtendedProperties, ExtendedProperties.Count);
                }
            }

            #endregion


            #region ICustomWidgetVisitable Members

            /// <summary>
            /// Double dispatch: passing this picks the visitor's overload for
            /// ReferenceCustomWidget.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Passes this with its concrete type, so the recursive visitor's enter and exit
            /// handlers for this widget type are chosen.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion


            #region Delete

            /// <summary>
            /// Base handling runs first. The descriptor's OnDelete hook runs only when a descriptor
            /// exists; with none, only the base step happens.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                if (this.GetCustomObjectDescriptor() != null)
                {
                    this.GetCustomObjectDescriptor().OnDelete(this);
                }
            }

            /// <summary>
            /// Follows the same pattern as the previous hook: base handling first, then the
            /// descriptor's OnBeforeDelete hook if a descriptor exists.
            /// </summary>
            protected override void OnBeforeDelete()
            {
                base.OnBeforeDelete();
                if (this.GetCustomObjectDescriptor() != null)
                {
                    this.GetCustomObjectDescriptor().OnBeforeDelete(this);
                }
            }

            #endregion

            [DebuggerNonUserCode]
            public string HtmlTag => " ";

            #region IGridChildWidget Members

            /// <summary>
            /// Only the grid layout contributes CSS values from the widget's own properties.
            /// </summary>
            public void GetCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
                GridLayout.GetCssPropertiesFromWidgetProperties(dictionary);
            }

            public void InvalidateLayoutCacheProperties()
            {
                // Effective layout values may only be recomputed while the module is upgrading or
                // merging (as in ReferenceCustomWidget.ConstructorsAndSerialization.cs). Any other state throws.
                if (!(this.OwnerESpace.IsUpgrading || this.OwnerESpace.MergeStep != ServiceStudio.Merge.MergeStep.NotMerging))
                    throw new InvalidOperationException();

                // Both effective values are recomputed from GridLayout and stored through their
                // property setters. Callers outside the allowed states get the exception above
                // instead.
                EffectiveWidth = GridLayout.ComputeEffectiveWidth();
                EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();
            }

            /// <summary>
            /// Base handling runs before GridLayout learns the old and new index. For example, a
            /// move from 2 to 0 passes (2, 0).
            /// </summary>
            protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);
                GridLayout.OnAfterWidgetMovedInParent(oldIndexInParent, newIndexInParent);
            }

            /// <summary>
            /// After base removal handling, GridLayout gets the index the widget had before
            /// removal.
            /// </summary>
            protected override void OnAfterRemovedFromParent(int oldIndexInParent)
            {
                base.OnAfterRemovedFromParent(oldIndexInParent);
                GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
            }
            #endregion

            #region IGridChildWidget Members

            /// <summary>
            /// Empty on purpose: this widget adds no inherited CSS properties to the dictionary.
            /// </summary>
            public void GetInheritedCssPropertiesFromWidgetProperties(CssPropertyDictionary dictionary)
            {
            }
            #endregion

            /// <summary>
            /// Only a change to the placeholders collection triggers OnWidgetCollectionUpdated.
            /// Updates to custom or extended properties get base handling alone.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (collection == ChildPlaceholdersCollectionMetadata)
                {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }

            #region Merge

            /// <summary>
            /// Raises one property-update event for each of the six merged properties that wasSet
            /// reports. This is the same set that MergeRegularProperties copies. Properties that
            /// were not set raise nothing.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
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
            /// The matched foreign object is cast to ReferenceCustomWidget, so a match of any other
            /// type throws InvalidCastException. For each of the six properties, a skipped property
            /// is recorded in skippedProperties. Otherwise the foreign value is copied with
            /// SetReason.Merge. Example: if only Width is skipped, skippedProperties gains
            /// WidthPropertyMetadata and the other five values are copied.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var referenceMatch = (ReferenceCustomWidget)Match.ForeignObject;

                if (this.Match.SkipProperty(CustomObjectImplKeyPropertyMetadata))
                {
                    skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
                }
                else
                {
                    SetCustomObjectImplKey(referenceMatch.CustomObjectImplKey, SetReason.Merge);
                }
                if (this.Match.SkipProperty(WidthPropertyMetadata))
                {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else
                {
                    SetWidth(referenceMatch.Width, SetReason.Merge);
                }
                if (this.Match.SkipProperty(MarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else
                {
                    SetMarginLeft(referenceMatch.MarginLeft, SetReason.Merge);
                }
                if (this.Match.SkipProperty(MarginTopPropertyMetadata))
                {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else
                {
                    SetMarginTop(referenceMatch.MarginTop, SetReason.Merge);
                }
                if (this.Match.SkipProperty(EffectiveWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else
                {
                    SetEffectiveWidth(referenceMatch.EffectiveWidth, SetReason.Merge);
                }
                if (this.Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else
                {
                    SetEffectiveMarginLeft(referenceMatch.EffectiveMarginLeft, SetReason.Merge);
                }
            }
            #endregion

            #region ScopeEntry Creation

            /// <summary>
            /// Scope lookups for this widget go through a scope entry type specific to reference
            /// custom widgets.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new ReferenceCustomWidgetScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The top-level scope cache is likewise specific to this widget type.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceCustomWidgetScopeCache(this);
            }

            #endregion

            /// <summary>
            /// With a descriptor, three things happen before base refresh. First, custom
            /// properties' verify caches are cleared when the descriptor reports dependent
            /// properties. Second, after an import or merge the custom properties are
            /// resynchronized. Third, each built-in custom property whose real descriptor's
            /// metadata was set is reported to the descriptor with its current value. Without a
            /// descriptor, only the base refresh and preview steps run.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                if (this.GetCustomObjectDescriptor() != null)
                {
                    if(this.GetCustomObjectDescriptor().GetHasDependentProperties())
                        this.CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());

                    if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    {
                        this.SynchronizeCustomProperties(true);
                    }

                    foreach (var customProperty in this.CustomProperties.Where(p => p.IsBuiltInProperty))
                    {
                        var builtInDescriptor = customProperty.GetBuiltInPropertyRealDescriptor();
                        if (builtInDescriptor != null && wasSet(builtInDescriptor.GetMetadata(this)))
                        {
                            this.GetCustomObjectDescriptor().OnPropertyUpdate(this, customProperty.Property, builtInDescriptor.GetValue(this), reason.ToUpdateReason());
                        }
                    }
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);


                // A change to any of the five layout properties bumps the preview generation of
                // this widget and of its referers.
                if (wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) || wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata))
                {
                    IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    IncreaseReferersPreviewGeneration();
                }
            }

            public override object GetPropertyValue(string propertyName)
            {
                // A custom property with the requested name shadows any base property of that
                // name. The name match uses string equality, so it is case-sensitive.
                // SingleOrDefault throws InvalidOperationException if two custom properties share
                // the name.
                var customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (customProperty != null)
                {
                    return customProperty.EffectiveValue;
                }
                return base.GetPropertyValue(propertyName);
            }

            public override void SetPropertyValue(string propertyName, object value)
            {
                // Uses the same lookup as GetPropertyValue. A matching custom property receives
                // the value as its EffectiveValue. Any other name falls through to the base
                // setter.
                var customProperty = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (customProperty != null)
                {
                    customProperty.EffectiveValue = value;
                }
                else
                {
                    base.SetPropertyValue(propertyName, value);
                }
            }


            #region Custom Properties

            /// <summary>
            /// Always null, so InnerDefaultProperty below also evaluates to null through the
            /// null-conditional.
            /// </summary>
            public CustomProperty DefaultCustomProperty => null;

            #endregion



            #region Default Property

            protected override PropertyDescriptor InnerDefaultProperty => DefaultCustomProperty?.EffectiveValuePropertyDescriptor;

            #endregion


            #region Inner Implementation of PropertyCollection (has to be cached)

            // This property has been cached for performance improvement.
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // The list is built once by the first caller and reused for every instance.
                    // This getter takes no lock itself, but PropertyCollection calls it inside its
                    // lock.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            CustomObjectImplKeyPropertyDescriptor,
                            EffectiveWidthPropertyDescriptor,
                            EffectiveMarginLeftPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CustomPropertiesCollectionMetadata.CollectionIndex, nameof(CustomProperties)),
                            new ChildrenWrapperPropertyDescriptor(ChildPlaceholdersCollectionMetadata.CollectionIndex, nameof(ChildPlaceholders)),
                            new ChildrenWrapperPropertyDescriptor(ExtendedPropertiesCollectionMetadata.CollectionIndex, nameof(ExtendedProperties))
                        };
                    }

                    return specificProperties;
                }
            }

            // This property has been cached for performance improvement.
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the type object serializes the first build. Since
                    // inheritedProperties stays an empty list, the result is just the specific
                    // properties after CustomizePropertiesOrder reorders them. The returned list
                    // is shared, so changes made to it by any caller affect all instances.
                    lock (typeof(ReferenceCustomWidget))
                    {
                        if (inheritedProperties == null)
                        {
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

            #endregion


            #region Constructor
            /// <summary>
            /// All three child collections start as empty sequences rather than null. Saving and
            /// lookups can therefore read their Count and contents at once.
            /// </summary>
            public ReferenceCustomWidget(IParent<AbstractReferenceTopLevelWidget> parent)
                : base(parent)
            {
                _customProperties = Collections.EmptySequence<ReferenceCustomProperty>();
                _childPlaceholders = Collections.EmptySequence<ReferenceCustomPlaceholderWidget>();
                _extendedProperties = Collections.EmptySequence<ReferenceExtendedProperty>();
            }
            #endregion


            #region Plugin Descriptor
            /// <summary>
            /// Created on first use and then kept for the life of the widget. The null check is not
            /// guarded by a lock.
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
            /// Never null: with no descriptor the dummy instance is returned. A descriptor that is
            /// not an ICustomWidgetDescriptor makes the cast throw InvalidCastException.
            /// </summary>
            public ICustomWidgetDescriptor CustomWidgetDescriptor => (ICustomWidgetDescriptor)GetCustomObjectDescriptor() ?? DummyCustomWidgetDescriptor.Instance;
            #endregion


            #region IWidgetWithPlaceholders Members

            /// <summary>
            /// Reference widgets do not support creating placeholders through the plug-in API, so
            /// this always throws.
            /// </summary>
            PluginAPI.Model.UI.IPlaceholderWidget PluginAPI.Model.UI.ICustomWidget.CreatePlaceholder(ServiceStudio.PluginAPI.Descriptors.Placeholder placeholderName)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Looking up a placeholder by name through this interface also always throws. The
            /// Placeholders properties below expose the collection instead.
            /// </summary>
            PluginAPI.Model.UI.IPlaceholderWidget PluginAPI.Model.UI.ICustomWidget.GetPlaceholder(ServiceStudio.PluginAPI.Descriptors.Placeholder placeholderName)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Both placeholder views expose the same ChildPlaceholders collection.
            /// </summary>
            IEnumerable<PluginAPI.Model.UI.IPlaceholderWidget> PluginAPI.Model.UI.ICustomWidget.Placeholders => ChildPlaceholders;

            #endregion

            #region IWidget Members

            IEnumerable<PluginAPI.Model.UI.IWidgetWithChildren> PluginAPI.Model.UI.IWidgetWithPlaceholders.Placeholders => ChildPlaceholders;

            IExpression PluginAPI.Model.UI.ICustomWidget.GetExtendedPropertyValue(string name)
            {
                // When the lookup yields null, the null-conditional returns null instead of
                // throwing.
                return ExtendedProperties.FirstIfSingleOrDefault(p => p.AttributeName == name)?.Value;
            }

            /// <summary>
            /// Extended properties cannot be added through this interface.
            /// </summary>
            void PluginAPI.Model.UI.ICustomWidget.AddExtendedProperty(string name, string value)
            {
                throw new InvalidOperationException();
            }
            #endregion

            #region IModelObjectWithName Members

            /// <summary>
            /// Reading returns the widget's own Name. Writing always throws with the message given.
            /// </summary>
            string IModelObjectWithName.Name
            {
                get { return this.Name; }
                set { throw new InvalidOperationException("Cannot set name on reference custom widget"); }
            }

            /// <summary>
            /// A name is always required for this widget.
            /// </summary>
            public bool NameIsOptional()
            {
                return false;
            }

            #endregion


            #region ICustomObject Members
            /// <summary>
            /// Custom property change notifications are not accepted here and always throw.
            /// </summary>
            void Interfaces.ICustomObject.CustomPropertyChanged(ICustomProperty cp)
            {
                throw new InvalidOperationException();
            }

            /// <summary>
            /// No property is offered for a custom editor.
            /// </summary>
            PropertyDescriptor Interfaces.ICustomObject.PropertyForCustomEditor => null;

            /// <summary>
            /// Returns null, not an empty sequence, so callers must handle null.
            /// </summary>
            IEnumerable<Action> Interfaces.ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType, AbstractType newType)
            {
                return null;
            }

            #endregion


            #region ICustomObjectWithEventHandlers Members

            /// <summary>
            /// Event handlers cannot be listed through this interface.
            /// </summary>
            IEnumerable<PluginAPI.Model.UI.IEventHandler> ICustomObjectWithEventHandlers.GetEventHandlers()
            {
                throw new InvalidOperationException();
            }
            #endregion


            #region IHtmlCustomWidget Members

            /// <summary>
            /// CSS classes come from the lazily created CommonBehaviors.
            /// </summary>
            string[] IHtmlElement.CssClasses => CommonBehaviors.CssClasses;

            /// <summary>
            /// The explicit interface member forwards to a protected virtual method. The base
            /// version adds no usages, so subclasses override it to report model features.
            /// </summary>
            void Interfaces.ICustomObject.AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PluginAPI.Descriptors.Properties.Property> addUsage)
            {
                AddModelFeaturesUsages(addUsage);
            }

            protected virtual void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PluginAPI.Descriptors.Properties.Property> addUsage)
            {
            }

            /// <summary>
            /// Visibility can be neither read nor set through the plug-in interface; both members
            /// throw.
            /// </summary>
            IExpression PluginAPI.Model.UI.ICustomWidget.Visible
            {
                get { throw new InvalidOperationException(); }
            }

            void PluginAPI.Model.UI.ICustomWidget.SetVisible(bool value)
            {
                throw new InvalidOperationException();
            }

            #endregion


            #region ICustomObject Members

            /// <summary>
            /// The widget does not open automatically when dropped.
            /// </summary>
            bool Interfaces.ICustomObject.ShouldAutoOpenOnDrop => false;

            #endregion


            /// <summary>
            /// Both width flags are read from the same CommonBehaviors instance as the CSS classes.
            /// </summary>
            public bool HasFillParentWidth => CommonBehaviors.HasFillParentWidth;
            public bool HasGridColsWidth => CommonBehaviors.HasGridColsWidth;

            #region IWebCustomWidget Members

            /// <summary>
            /// Exposes the same custom properties collection through the web interface.
            /// </summary>
            IEnumerable<ICustomProperty> IWebCustomWidget.CustomProperties => CustomProperties;

            #endregion
        }
    }
}
