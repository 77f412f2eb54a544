/*
 * Merges a matched foreign list box into this one, then repairs it when it is refreshed after
 * import or merge. It also builds its property descriptor lists, verifies its attribute bindings
 * and exposes its record list as its data source. During merge, each property is either recorded
 * as skipped or copied from the foreign object, and attribute references are remapped into the
 * local tree. A foreign attribute with no live local counterpart is kept as a PreviousValue while
 * the property is set to null. InnerRefreshState later tries to resolve that PreviousValue again,
 * and registers it as a named reference on the owner eSpace if it still cannot be found. Layout or
 * data-source changes bump preview and scope generations so that dependent views rebuild.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Communication.Rest;
    using BridaNia.FrameworkExtensions;
    using BridaNia.Model;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Keys;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.HtmlModel;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Descriptors.Builtin;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Model.UI;
    using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Verify;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static partial class WebWidgets
    {
        public sealed partial class ListBox : AbstractTopLevelWidgetWithParentEditRecordAndValidation, IListBox, IObjectWithWritableName
        {
            /// <summary>
            /// Shared by every ListBox instance and built on first read of
            /// SpecificPropertyCollection; it holds only the descriptors this widget declares
            /// itself.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Per-instance wrappers for the OnChange and ExtendedProperties child collections,
            /// created on first read of PropertyCollection.
            /// </summary>
            private List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Per-instance cache that joins the inherited and specific descriptors in their
            /// customized order, built once and then returned as the same list.
            /// </summary>
            private List<IPropertyDescriptor> propertyCollection;
            #region Merge

            /// <summary>
            /// The base properties are merged first, then each ListBox property in turn. A property
            /// that SkipProperty rejects for this match is added to skippedProperties and keeps its
            /// local value; any other property takes the foreign value with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The matched foreign object must also be a ListBox, otherwise this cast throws.
                ListBox foreignListBox = (ListBox)Match.ForeignObject;
                if (MergeExtensions.SkipProperty(this.Match, PreviousSourceAttributeValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousSourceAttributeValuePropertyMetadata);
                }
                else
                {
                    // The previous values are copied before SourceAttribute and
                    // SelectionAttribute, so the unresolved-attribute branches below can still
                    // overwrite them with a fresh PreviousValue.
                    this.SetPreviousSourceAttributeValue(foreignListBox.PreviousSourceAttributeValue, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, PreviousSelectionAttributeValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousSelectionAttributeValuePropertyMetadata);
                }
                else
                {
                    this.SetPreviousSelectionAttributeValue(foreignListBox.PreviousSelectionAttributeValue, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, NamePropertyMetadata))
                {
                    skippedProperties.Add(NamePropertyMetadata);
                }
                else
                {
                    this.SetName(foreignListBox.Name, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, SourceAttributeParentPropertyMetadata))
                {
                    skippedProperties.Add(SourceAttributeParentPropertyMetadata);
                }
                else
                {
                    AbstractAttribute localSourceAttributeParentVal = foreignListBox.SourceAttributeParent;
                    // A foreign attribute is mapped to its local counterpart through the match
                    // tree; a null foreign value stays null without a lookup.
                    AbstractAttribute remappedSourceAttributeParentVal = localSourceAttributeParentVal == null ? null : (AbstractAttribute)this.MatchTree.ForeignToLocal(localSourceAttributeParentVal);
                    // A local counterpart that is a zombie is treated as if no mapping existed.
                    if (remappedSourceAttributeParentVal != null && remappedSourceAttributeParentVal.IsZombie)
                        remappedSourceAttributeParentVal = null;
                    // The parent attribute keeps no PreviousValue when the mapping fails, so a
                    // failed remap simply clears it.
                    this.SetSourceAttributeParent(remappedSourceAttributeParentVal, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, SourceAttributePropertyMetadata))
                {
                    skippedProperties.Add(SourceAttributePropertyMetadata);
                }
                else
                {
                    AbstractAttribute localSourceAttributeVal = foreignListBox.SourceAttribute;
                    AbstractAttribute remappedSourceAttributeVal = localSourceAttributeVal == null ? null : (AbstractAttribute)this.MatchTree.ForeignToLocal(localSourceAttributeVal);
                    if (remappedSourceAttributeVal != null && remappedSourceAttributeVal.IsZombie)
                        remappedSourceAttributeVal = null;
                    // When the foreign side had an attribute but no live local one exists, that
                    // foreign attribute is kept as a PreviousValue, which InnerRefreshState uses
                    // to look it up again. For example, if foreign attribute A maps to null,
                    // PreviousSourceAttributeValue becomes PreviousValue(this, A) and
                    // SourceAttribute is set to null.
                    if (remappedSourceAttributeVal == null && localSourceAttributeVal != null)
                    {
                        this.PreviousSourceAttributeValue = new PreviousValue(this, localSourceAttributeVal);
                    }
                    this.SetSourceAttribute(remappedSourceAttributeVal, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, SelectionModePropertyMetadata))
                {
                    skippedProperties.Add(SelectionModePropertyMetadata);
                }
                else
                {
                    this.SetSelectionMode(foreignListBox.SelectionMode, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, SelectionAttributeParentPropertyMetadata))
                {
                    skippedProperties.Add(SelectionAttributeParentPropertyMetadata);
                }
                else
                {
                    AbstractAttribute localSelectionAttributeParentVal = foreignListBox.SelectionAttributeParent;
                    AbstractAttribute remappedSelectionAttributeParentVal = localSelectionAttributeParentVal == null ? null : (AbstractAttribute)this.MatchTree.ForeignToLocal(localSelectionAttributeParentVal);
                    if (remappedSelectionAttributeParentVal != null && remappedSelectionAttributeParentVal.IsZombie)
                        remappedSelectionAttributeParentVal = null;
                    this.SetSelectionAttributeParent(remappedSelectionAttributeParentVal, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, SelectionAttributePropertyMetadata))
                {
                    skippedProperties.Add(SelectionAttributePropertyMetadata);
                }
                else
                {
                    AbstractAttribute localSelectionAttributeVal = foreignListBox.SelectionAttribute;
                    // Same remapping as the source attribute: first map through the match tree,
                    // then drop zombie results.
                    AbstractAttribute remappedSelectionAttributeVal = localSelectionAttributeVal == null ? null : (AbstractAttribute)this.MatchTree.ForeignToLocal(localSelectionAttributeVal);
                    if (remappedSelectionAttributeVal != null && remappedSelectionAttributeVal.IsZombie)
                        remappedSelectionAttributeVal = null;
                    if (remappedSelectionAttributeVal == null && localSelectionAttributeVal != null)
                    {
                        this.PreviousSelectionAttributeValue = new PreviousValue(this, localSelectionAttributeVal);
                    }
                    this.SetSelectionAttribute(remappedSelectionAttributeVal, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, WidthPropertyMetadata))
                {
                    skippedProperties.Add(WidthPropertyMetadata);
                }
                else
                {
                    this.SetWidth(foreignListBox.Width, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, MarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(MarginLeftPropertyMetadata);
                }
                else
                {
                    this.SetMarginLeft(foreignListBox.MarginLeft, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, MarginTopPropertyMetadata))
                {
                    skippedProperties.Add(MarginTopPropertyMetadata);
                }
                else
                {
                    this.SetMarginTop(foreignListBox.MarginTop, SetReason.Merge);
                }
                // The effective width and margin are copied as stored values. For MergedObject,
                // InnerRefreshState invalidates the layout caches afterwards.
                if (MergeExtensions.SkipProperty(this.Match, EffectiveWidthPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveWidthPropertyMetadata);
                }
                else
                {
                    this.SetEffectiveWidth(foreignListBox.EffectiveWidth, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, EffectiveMarginLeftPropertyMetadata))
                {
                    skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
                }
                else
                {
                    this.SetEffectiveMarginLeft(foreignListBox.EffectiveMarginLeft, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(this.Match, HeightPropertyMetadata))
                {
                    skippedProperties.Add(HeightPropertyMetadata);
                }
                else
                {
                    this.SetHeight(foreignListBox.Height, SetReason.Merge);
                }
            }

            /// <summary>
            /// Merges the SourceRecordList expression. Unlike the regular properties, the skip
            /// check also receives the foreign expression, which is null when the foreign list box
            /// has none.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);
                ListBox foreignListBox = (ListBox)Match.ForeignObject;
                if (MergeExtensions.SkipProperty(this.Match, SourceRecordListPropertyMetadata, foreignListBox?.SourceRecordList))
                {
                    skippedProperties.Add(SourceRecordListPropertyMetadata);
                }
                else
                {
                    // The foreign expression is copied onto this widget, with each object it
                    // refers to mapped to its local counterpart.
                    AbstractExpression.SetExpression(this, SourceRecordListPropertyDescriptor, foreignListBox.SourceRecordList, obj => this.MatchTree.ForeignToLocal(obj));
                    if (foreignListBox.SourceRecordList != null)
                    {
                        // The new local expression takes over the foreign expression's Match, and
                        // that Match then points back at the local copy, so the match pairs the
                        // two expressions.
                        this.SourceRecordList.Match = foreignListBox.SourceRecordList.Match;
                        this.SourceRecordList.Match.LocalObject = this.SourceRecordList;
                    }
                }
            }

            #endregion Merge

            #region ITextResourcesExtractor

            /// <summary>
            /// The record list expression's text resources are visited only when the expression
            /// exists and the object kind reports translation resources for that property.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (this.SourceRecordList != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "SourceRecordList", this.SourceRecordList))
                {
                    this.SourceRecordList.ApplyToTextResources(action);
                }
            }

            #endregion ITextResourcesExtractor

            #region Scope

            /// <summary>
            /// A list box is never excluded from scope, whatever the context or the property being
            /// edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            public sealed override Scope.ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ListBoxScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ListBoxScopeCache(this);
            }

            #endregion Scope

            #region RefreshState

            /// <summary>
            /// The layout caches are invalidated and computed values are set first, then the base
            /// refresh runs. After that, preview and scope generations are bumped. For import and
            /// merge, any pending previous attribute values are resolved and the attribute pairs
            /// are coerced.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // Imported or merged widths and margins may not fit the local grid, so cached
                // layout values are discarded.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    this.InvalidateLayoutCacheProperties();

                // On creation the effective size values are computed rather than stored, so they
                // are derived here from the properties that were set.
                if (reason == RefreshReason.CreateObject)
                {
                    //First time, we need to update size properties since they are computed.
                    //Set width
                    if (wasSet(WidthPropertyMetadata))
                    {
                        this.InvalidateLayoutCacheProperties();
                        // A change in width affects neighbouring widgets in the grid, so their
                        // layout is invalidated too.
                        this.GridLayout.InvalidateSiblingsLayout();
                    }

                    //Set effectivemarginleft
                    if (wasSet(MarginLeftPropertyMetadata))
                    {
                        this.EffectiveMarginLeft = this.GridLayout.ComputeEffectiveMarginLeft();
                    }
                }

                // The base refresh runs only after the creation-time layout values have been set.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);


                // Any layout or selection-mode change bumps the preview generation of this widget
                // and of the objects that refer to it.
                if (wasSet(SelectionModePropertyMetadata) || wasSet(WidthPropertyMetadata) || wasSet(MarginLeftPropertyMetadata) || wasSet(MarginTopPropertyMetadata) ||
                    wasSet(EffectiveWidthPropertyMetadata) || wasSet(EffectiveMarginLeftPropertyMetadata) || wasSet(HeightPropertyMetadata))
                {
                    //Force the long preview to re-run
                    this.IncreasePreviewGeneration(ContentObjectChangeType.Self);
                    this.IncreaseReferersPreviewGeneration();
                }

                if (wasSet(SourceRecordListPropertyMetadata))
                {
                    // A new record list changes what is in scope under this widget, so the
                    // scope-entry children generation is bumped.
                    this.IncreaseScopeEntryChildrenGeneration();
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // When importing, we only know the previous value already, so let's get the new one to link against existing or imported object in ESpace
                    // this will give us a match to the import tree.
                    if (this.PreviousSourceAttributeValue != null && !this.IsZombie)
                    {
                        if (this.SourceAttribute != null)
                        {
                            // If the current attribute is valid, the stored previous value is no
                            // longer needed.
                            if (SourceAttributePropertyDescriptor.IsValid(this, this.SourceAttribute))
                            {
                                this.PreviousSourceAttributeValue = null;
                            }
                            else
                            {
                                // Otherwise the attribute is looked up from the previous value. If
                                // that finds nothing, the previous value is registered as a named
                                // reference on the owner eSpace; if it finds an attribute, the
                                // previous value is cleared.
                                this.SourceAttribute = SourceAttributePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousSourceAttributeValue);
                                if (this.SourceAttribute == null)
                                {
                                    this.OwnerESpace.RegisterNamedReference(this, this.PreviousSourceAttributeValue);
                                }
                                else
                                {
                                    this.PreviousSourceAttributeValue = null;
                                }
                            }
                        }
                        else
                        {
                            // With no current attribute, the same lookup by previous value runs
                            // directly.
                            this.SourceAttribute = SourceAttributePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousSourceAttributeValue);
                            if (this.SourceAttribute == null)
                            {
                                this.OwnerESpace.RegisterNamedReference(this, this.PreviousSourceAttributeValue);
                            }
                            else
                            {
                                this.PreviousSourceAttributeValue = null;
                            }
                        }
                    }
                    // The selection attribute goes through the same three outcomes as the source
                    // attribute: already valid, found by previous value, or registered as a named
                    // reference.
                    if (this.PreviousSelectionAttributeValue != null && !this.IsZombie)
                    {
                        // When importing, we only know the previous value already, so let's get the new one to link against existing or imported object in ESpace
                        // this will give us a match to the import tree.
                        if (this.SelectionAttribute != null)
                        {
                            if (SelectionAttributePropertyDescriptor.IsValid(this, this.SelectionAttribute))
                            {
                                this.PreviousSelectionAttributeValue = null;
                            }
                            else
                            {
                                this.SelectionAttribute = SelectionAttributePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousSelectionAttributeValue);
                                if (this.SelectionAttribute == null)
                                {
                                    this.OwnerESpace.RegisterNamedReference(this, this.PreviousSelectionAttributeValue);
                                }
                                else
                                {
                                    this.PreviousSelectionAttributeValue = null;
                                }
                            }
                        }
                        else
                        {
                            this.SelectionAttribute = SelectionAttributePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousSelectionAttributeValue);
                            if (this.SelectionAttribute == null)
                            {
                                this.OwnerESpace.RegisterNamedReference(this, this.PreviousSelectionAttributeValue);
                            }
                            else
                            {
                                this.PreviousSelectionAttributeValue = null;
                            }
                        }
                    }
                }

                // Each parent is coerced before its attribute, because the attribute is only
                // meaningful under its parent; previous values are kept while coercing.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    SourceAttributeParentPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    SourceAttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);

                    SelectionAttributeParentPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    SelectionAttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            #endregion RefreshState

            #region IObjectWithWritableName

            /// <summary>
            /// A list box must always have a name.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => false;
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            #endregion IObjectWithWritableName

            #region Properties

            /// <summary>
            /// The list is built on first access and reused by all instances. Its order here is
            /// only the starting order, since PropertyCollection reorders the joined list.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties
                ?? (specificProperties = new List<IPropertyDescriptor>()
                {
                    NamePropertyDescriptor,
				    ParentEditRecordPropertyDescriptor,
				    SourceRecordListPropertyDescriptor,
				    SourceAttributeParentPropertyDescriptor,
				    SourceAttributePropertyDescriptor,
				    SelectionModePropertyDescriptor,
				    SelectionAttributeParentPropertyDescriptor,
				    SelectionAttributePropertyDescriptor,
				    WidthPropertyDescriptor,
				    HeightPropertyDescriptor,
				    MarginLeftPropertyDescriptor,
				    MarginTopPropertyDescriptor,
				    StylePropertyDescriptor,
                    VisiblePropertyDescriptor,
                    EnabledPropertyDescriptor,
                    EffectiveWidthPropertyDescriptor,
                    EffectiveMarginLeftPropertyDescriptor,
                });

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serializes the first build of this list across
                    // every ListBox instance.
                    lock (typeof(ListBox))
                    {
                        if (this.inheritedProperties == null)
                        {
                            this.inheritedProperties = new List<IPropertyDescriptor>()
                            {
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.OnChange, "OnChange"),
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties")
                            };
                        }
                        if (this.propertyCollection == null)
                        {
                            this.propertyCollection = new List<IPropertyDescriptor>();
                            this.propertyCollection.AddRange(this.inheritedProperties);
                            this.propertyCollection.AddRange(SpecificPropertyCollection);
                            // The joined list is reordered in place before it is cached, so every
                            // later read returns the customized order.
                            CustomizePropertiesOrder(this.propertyCollection);
                        }
                        return this.propertyCollection;
                    }
                }
            }

            public override PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }

            /// <summary>
            /// When the name changes, each AjaxRefresh node that targets this widget drops its
            /// cached self-verification, so it is verified again against the new name.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                if (metadata == NamePropertyMetadata)
                {
                    ReferersOfType<Nodes.AjaxRefresh>().Where(e => e.WidgetOrWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
                }
            }

            #endregion Properties

            #region Verify

            /// <summary>
            /// Both attribute pairs are checked against the source record list. A selection
            /// attribute is also reported when its type is missing or is not Boolean; for example,
            /// a Text attribute yields InvalidPropertySelection_ListBox_ActiveAttr on the
            /// SelectionAttribute property.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                SourceAttributeHelper.VerifyAttribute<ListBox>(this, addMessage, SourceRecordListPropertyDescriptor, SourceAttributeParentPropertyDescriptor, SourceAttributePropertyDescriptor);
                SourceAttributeHelper.VerifyAttribute<ListBox>(this, addMessage, SourceRecordListPropertyDescriptor, SelectionAttributeParentPropertyDescriptor, SelectionAttributePropertyDescriptor);

                if (this.SelectionAttribute != null && (this.SelectionAttribute.AttributeType == null || this.SelectionAttribute.AttributeType.UnderlyingType != TypeKind.Boolean))
                {
                    addMessage(new VerifyMessage(this, new[] { SelectionAttributePropertyDescriptor }, VerifyMessageId.InvalidPropertySelection_ListBox_ActiveAttr, this.DisplayName));
                }
            }

            /// <summary>
            /// The record list property is what this widget reports as its data source.
            /// </summary>
            PropertyDescriptor ServiceStudio.Model.Interfaces.IWidgetWithDataSource.DataSourcePropertyDescriptor => SourceRecordListPropertyDescriptor;

            #endregion Verify

            #region IVariableOwner

            /// <summary>
            /// After the base refresh, a changed record list triggers an attempt to rebind the
            /// source and selection parent/attribute pairs to the new list.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(SourceRecordListPropertyMetadata))
                {
                    SourceAttributeHelper.TryRebindAttributeParentToRecordList<ListBox>(reason, this, SourceRecordListPropertyDescriptor, SourceAttributeParentPropertyDescriptor, SourceAttributePropertyDescriptor);
                    SourceAttributeHelper.TryRebindAttributeParentToRecordList<ListBox>(reason, this, SourceRecordListPropertyDescriptor, SelectionAttributeParentPropertyDescriptor, SelectionAttributePropertyDescriptor);
                }
            }

            #endregion IVariableOwner

            #region ReplaceDataHandler

            /// <summary>
            /// Replacing data for this widget uses no context widget and processes no other widget
            /// types.
            /// </summary>
            ServiceStudio.PluginAPI.Model.UI.IWidget IWidgetWithReplaceableDataDescriptor.ContextForAfterReplaceData => null;

            AfterReplaceWidgets IWidgetWithReplaceableDataDescriptor.WidgetTypesToProcess => AfterReplaceWidgets.None;

            /// <summary>
            /// The data source comes from the current SourceRecordList expression, using whatever
            /// TryGetDataSource returns for it.
            /// </summary>
            IWidgetDataSource IWidgetWithReplaceableDataDescriptor.DataSource => DataSourceOperations.TryGetDataSource(this.SourceRecordList);

            #endregion ReplaceDataHandler
        }
    }
}
