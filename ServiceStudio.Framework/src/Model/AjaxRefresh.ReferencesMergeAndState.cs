/*
 * Manages an AJAX refresh node's link to its target widget or web block, which survives renames,
 * merges and imports. When the target cannot be resolved, a name-based previous value is kept
 * instead. Merging copies the matched foreign node's properties and maps its target to the local
 * object, recording a previous value if that fails. After an import or merge, InnerRefreshState
 * tries to resolve that previous value. If it still cannot, it registers a named reference with
 * the eSpace, and Rebind completes the link when an object with that name appears. RefreshState
 * keeps RowNumber and AnimationEffect consistent with the target and invalidates the parent web
 * block's placeholder caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

using ServiceStudio.Expressions;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using Flows = ServiceStudio.Model.Flows;
using Model = ServiceStudio.Model;
using Merge = ServiceStudio.Merge;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using PluginAPI = ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Verify;
using ServiceStudio.Properties;
using ModelFactory = ServiceStudio.Model.API.ModelFactory;
using ModelFeatures = ServiceStudio.ModelFeatures.ModelFeatures;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Enumerations;
using ModelProperties = ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation.Enumerations;
using AjaxRefreshAnimationEffectType = BridaNia.Model.Implementation.Enumerations.AjaxRefreshAnimationEffectType;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        [ConformsTo("BridaNia.ObjectKinds.AjaxRefresh", typeof(BridaNia.Model.Logic.Nodes.IAjaxRefreshNode))]
        public sealed partial class AjaxRefresh : Model.AbstractNode, BridaNia.Model.Logic.Nodes.IAjaxRefreshNode, Model.Interfaces.IObjectWithPropertiesReferedByName
        {
            /// <summary>
            /// Per-type caches of property descriptors, shared by every AjaxRefresh instance and
            /// built lazily on first use.
            /// </summary>
            private static List<ModelProperties.IPropertyDescriptor> specificProperties;
            private static List<ModelProperties.IPropertyDescriptor> inheritedProperties;
            private static List<ModelProperties.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Called when a referenced object is going away; if it is the current target, the
            /// backing field is cleared directly instead of through the WidgetOrWebBlock property.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                OwnerESpace.TrackChanges.MustBeFalse();
                if (_widgetOrWebBlock != null && previousObject == _widgetOrWebBlock.AsAbstractObject)
                {
                    _widgetOrWebBlock = null;
                }
            }

            /// <summary>
            /// Yields the base class references first, then the target as an abstract object;
            /// nothing is added for the target when it is null.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var obj in base.ReferedObjects)
                    {
                        yield return obj;
                    }

                    if (_widgetOrWebBlock != null)
                    {
                        yield return _widgetOrWebBlock.AsAbstractObject;
                    }
                }
            }


            /// <summary>
            /// Returns true when the renamed object's name differs from the pending previous name,
            /// because there is nothing to rebind. When the names match, succeeds only if the
            /// object is an IAjaxRefreshTarget, its name as used from this node equals the stored
            /// one, and the descriptor accepts it. For example, a pending "List1" matches a rename
            /// to "list1", since the comparison ignores case.
            /// </summary>
            bool Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(Model.Interfaces.IReferedByName renamedObj)
            {
                var isSuccess = true;

                var newNameToUse = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string newName = renamedObj.AsAbstractObject.Name;
                if (PreviousWidgetOrWebBlockValue != null && newName.EqualsIgnoreCase(PreviousWidgetOrWebBlockValue.PreviousName))
                {
                    if (!(renamedObj is Model.Interfaces.IAjaxRefreshTarget newValue))
                    {
                        isSuccess = false;
                    }
                    else if (newNameToUse.EqualsIgnoreCase(PreviousWidgetOrWebBlockValue.PreviousNameUsedInReference)
                             && WidgetOrWebBlockPropertyDescriptor.IsValid(this, renamedObj)
                             && IsValidValueForPropertyRebind(WidgetOrWebBlockPropertyDescriptor, renamedObj))
                    {
                        WidgetOrWebBlock = newValue;
                        PreviousWidgetOrWebBlockValue = null;
                    }
                    else
                    {
                        isSuccess = false;
                    }
                }

                return isSuccess;
            }

            /// <summary>
            /// Yields at most one name: the unresolved target name, if any.
            /// </summary>
            IEnumerable<string> Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (PreviousWidgetOrWebBlockValue != null)
                        yield return PreviousWidgetOrWebBlockValue.PreviousName;

                }
            }

            /// <summary>
            /// Raises a property update for each of the four AjaxRefresh properties that the merge
            /// actually set, in a fixed order, after the base class has raised its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(WidgetOrWebBlockPropertyMetadata))
                {
                    OnPropertyUpdate(WidgetOrWebBlockPropertyMetadata);
                }
                if (wasSet(PreviousWidgetOrWebBlockValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousWidgetOrWebBlockValuePropertyMetadata);
                }
                if (wasSet(RowNumberPropertyMetadata))
                {
                    OnPropertyUpdate(RowNumberPropertyMetadata);
                }
                if (wasSet(AnimationEffectPropertyMetadata))
                {
                    OnPropertyUpdate(AnimationEffectPropertyMetadata);
                }
            }
            /// <summary>
            /// Each property is either recorded as skipped or copied from the matched foreign node.
            /// The previous value is copied before the target so that a target which cannot be
            /// mapped can overwrite it below.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var match = (Nodes.AjaxRefresh)Match.ForeignObject;

                if (Match.SkipProperty(PreviousWidgetOrWebBlockValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousWidgetOrWebBlockValuePropertyMetadata);
                }
                else
                {
                    SetPreviousWidgetOrWebBlockValue(match.PreviousWidgetOrWebBlockValue, SetReason.Merge);
                }

                if (Match.SkipProperty(WidgetOrWebBlockPropertyMetadata))
                {
                    skippedProperties.Add(WidgetOrWebBlockPropertyMetadata);
                }
                else
                {
                    var foreignWidget = match.WidgetOrWebBlock;
                    // Translates the foreign target to its local counterpart in the match tree.
                    var newWidget = (foreignWidget == null) ? null : (Model.Interfaces.IAjaxRefreshTarget)MatchTree.ForeignToLocal(foreignWidget.AsAbstractObject);
                    // A local counterpart that is a zombie is treated as if none existed.
                    if (newWidget?.AsAbstractObject.IsZombie ?? false)
                    {
                        newWidget = null;
                    }
                    // Only a named foreign target can be restored later by name, so an unnamed one
                    // just leaves the target null with no previous value.
                    if (newWidget == null && foreignWidget != null && !foreignWidget.AsAbstractObject.Name.IsEmpty())
                    {
                        PreviousWidgetOrWebBlockValue = new PreviousValue(this, foreignWidget);
                    }
                    SetWidgetOrWebBlock(newWidget, SetReason.Merge);
                }

                if (Match.SkipProperty(AnimationEffectPropertyMetadata))
                {
                    skippedProperties.Add(AnimationEffectPropertyMetadata);
                }
                else
                {
                    SetAnimationEffect(match.AnimationEffect, SetReason.Merge);
                }
            }

            /// <summary>
            /// RowNumber is an expression, so it is merged in this pass rather than with the
            /// regular properties.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                Nodes.AjaxRefresh match = (Nodes.AjaxRefresh)Match.ForeignObject;
                if (Match.SkipProperty(RowNumberPropertyMetadata, match?.RowNumber))
                {
                    skippedProperties.Add(RowNumberPropertyMetadata);
                }
                else
                {
                    // The mapping function rewrites foreign object references inside the
                    // expression to their local equivalents.
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(this, RowNumberPropertyDescriptor, match.RowNumber, obj => MatchTree.ForeignToLocal(obj));

                    // Setup Match
                    if (match.RowNumber != null)
                    {
                        // Links both sides of the match to the new local expression, so the
                        // foreign expression's match now points back at it.
                        RowNumber.Match = match.RowNumber.Match;
                        match.RowNumber.Match.LocalObject = RowNumber;
                    }
                }
            }

            /// <summary>
            /// Visits RowNumber's text resources only when the object kind says that property
            /// carries translation resources.
            /// </summary>
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                if (RowNumber != null && AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, "RowNumber", RowNumber))
                    RowNumber.ApplyToTextResources(action);
            }


            /// <summary>
            /// Scope lookups from this node go through an entry specific to AjaxRefresh.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(
                ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new AjaxRefreshScopeEntry(parent, context, this);
            }
            /// <summary>
            /// Creates the cache of top-level scope entries for this node.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new AjaxRefreshScopeCache(this);
            }

            /// <summary>
            /// Runs only for imported or merged objects, and only while a previous value is pending
            /// on a live node. A target that is already valid simply drops the previous value.
            /// Otherwise the descriptor resolves the previous value. If that yields nothing, the
            /// name is registered with the eSpace so a later Rebind can finish the link.
            /// </summary>
            protected override void InnerRefreshState(Model.RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousWidgetOrWebBlockValue != null && !IsZombie)
                    {
                        if (WidgetOrWebBlock != null)
                        {
                            if (WidgetOrWebBlockPropertyDescriptor.IsValid(this, WidgetOrWebBlock))
                                PreviousWidgetOrWebBlockValue = null;
                            else
                            {
                                WidgetOrWebBlock = WidgetOrWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousWidgetOrWebBlockValue);
                                if (WidgetOrWebBlock == null)
                                    OwnerESpace.RegisterNamedReference(this, PreviousWidgetOrWebBlockValue);
                                else
                                    PreviousWidgetOrWebBlockValue = null;
                            }
                        }
                        else
                        {
                            WidgetOrWebBlock = WidgetOrWebBlockPropertyDescriptor.GetValueByPreviousValue(this, PreviousWidgetOrWebBlockValue);
                            if (WidgetOrWebBlock == null)
                                OwnerESpace.RegisterNamedReference(this, PreviousWidgetOrWebBlockValue);
                            else
                                PreviousWidgetOrWebBlockValue = null;
                        }
                    }
                }

                // After resolution, lets the descriptor coerce the target and keep a previous
                // value if it has to change it.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    WidgetOrWebBlockPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }


            /// <summary>
            /// Built once: the target, RowNumber, AnimationEffect and a wrapper that exposes the
            /// Metadata children as a property.
            /// </summary>
            protected override List<ModelProperties.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<ModelProperties.IPropertyDescriptor> {
			                WidgetOrWebBlockPropertyDescriptor,
                            RowNumberPropertyDescriptor,
                            AnimationEffectPropertyDescriptor,
                            new ModelProperties.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
		                };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// The lock on the type guards the lazy initialisation of the shared lists.
            /// inheritedProperties starts empty, so the combined list holds only the specific
            /// properties, reordered by CustomizePropertiesOrder.
            /// </summary>
            protected override List<ModelProperties.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(Nodes.AjaxRefresh))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<ModelProperties.IPropertyDescriptor>();
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<ModelProperties.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            /// <summary>
            /// Reports an ElementsMetadata usage when at least one Metadata child's kind has no
            /// model feature or has a different one.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, ModelProperties.PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// Shows the target property as "Widget" when the action belongs to a web screen;
            /// returning null keeps the default name.
            /// </summary>
            internal override string GetPropertyDisplayNameOverride(ModelProperties.PropertyDescriptor prop)
            {
                if (prop == WidgetOrWebBlockPropertyDescriptor && ((Flows.WebScreenAction)this.Parent).Parent is Nodes.WebScreen)
                {
                    return "Widget";
                }
                return null;
            }

            /// <summary>
            /// RowNumber is editable only when the target is a record-list composite widget, on top
            /// of any base read-only rule.
            /// </summary>
            internal override bool PropertyIsReadOnly(ModelProperties.PropertyDescriptor prop)
            {
                if (base.PropertyIsReadOnly(prop))
                {
                    return true;
                }

                return prop == RowNumberPropertyDescriptor && !(this.WidgetOrWebBlock is Model.Interfaces.IRecordListCompositeWidget);
            }

            #region RefreshState

            /// <summary>
            /// Null when the owning action's parent is not a web block.
            /// </summary>
            private Nodes.WebBlock ParentWebBlock => (this.Parent as Flows.WebScreenAction).Parent as Nodes.WebBlock;

            /// <summary>
            /// Reacts to property changes after the base class has refreshed its own state.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata,bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                // Behavior if the user clear the widget property
                if (wasSet(WidgetOrWebBlockPropertyMetadata))
                {
                    // Changing the target to one that is not a record-list composite widget clears
                    // RowNumber, since RowNumber is read-only and meaningless for such targets.
                    if (this.RowNumber != null && !(this.WidgetOrWebBlock is Model.Interfaces.IRecordListCompositeWidget))
                    {
                        SetRowNumber(null);
                    }
                }

                // AnimationEffect in VerticalSlide mode is not supported when RowNumber is set, so change to FadeInOut mode
                if (wasSet(RowNumberPropertyMetadata) && this.RowNumber != null && this.AnimationEffect == AjaxRefreshAnimationEffectType.VerticalSlide)
                {
                    // For example, setting RowNumber while the effect is VerticalSlide switches
                    // the effect to Fade.
                    AnimationEffect = AjaxRefreshAnimationEffectType.Fade;
                }

                if (wasSet(WidgetOrWebBlockPropertyMetadata))
                {
                    // The set of AJAX-refreshed placeholders depends on the target, so their
                    // cached flags must be recomputed.
                    InvalidateDependentCaches();

                    // Update IsNotAjaxSelfRefreshable everytime the assigned widget changes:
                    this.ParentWebBlock?.RefreshIsNotAjaxSelfRefreshable();
                }
            }

            /// <summary>
            /// Checks only targets that are AbstractWebWidget instances; web block targets get no
            /// messages here.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                if (this.WidgetOrWebBlock != null)
                {
                    var theWidget = this.WidgetOrWebBlock as AbstractWebWidget;
                    if (theWidget != null)
                    {
                        if (theWidget.Name.IsEmpty())
                        {
                            // A widget must have a name to be refreshed.
                            addMessage(new VerifyMessage(this, VerifyMessageId.NamedWidgetRequired));
                        }
                        if (AnimationEffect == AjaxRefreshAnimationEffectType.VerticalSlide && this.RowNumber != null)
                        {
                            // Reports the same VerticalSlide and RowNumber combination that
                            // RefreshState changes to Fade when RowNumber is set.
                            addMessage(new VerifyMessage(this, AnimationEffectPropertyDescriptor,
                                VerifyMessageId.VerticalSlideWithCurrentRow, this.DisplayName));
                        }
                    }
                }
            }

            /// <summary>
            /// Applies only when the node sits in a web screen action whose parent is a web block;
            /// every placeholder of that block is told to recompute whether it or an ancestor is
            /// AJAX refreshed.
            /// </summary>
            private void InvalidateDependentCaches()
            {
                if (this.Parent is Flows.WebScreenAction ajaxAction)
                {
                    WebBlock webBlock = ajaxAction.GetParent() as WebBlock;
                    if (webBlock != null)
                        webBlock.Placeholders.Cast<WebWidgets.Placeholder>().Apply(p => p.InvalidateThisOrAncestorIsAjaxRefreshed());
                }
            }

            /// <summary>
            /// Invalidates the caches and notifies the owning web block before the node is removed,
            /// while its parent links are still in place.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                InvalidateDependentCaches();
                this.ParentWebBlock?.OnAjaxNodeDeleteRefreshIsNotAjaxSelfRefreshable();
            }
            #endregion RefreshState
        }
    }
}
