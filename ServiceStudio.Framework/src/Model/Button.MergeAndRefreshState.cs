/*
 * Defines how a Button widget takes part in model merges, state refreshes, scope lookup and
 * property listing. During a merge, MergeRegularProperties and MergeExpressionsAndSQLExpressions
 * copy each property from the matched foreign Button through its setter, unless the match says to
 * skip it. CallEventsForMergedProperties then raises update events for the properties that were
 * set. InnerRefreshState and RefreshState react to imports, merges and normal edits by keeping
 * grid layout, the OnClick event, the default-button flag and the preview generation consistent.
 * Property descriptor lists are built once into static fields and shared by every Button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using SkiaSharp;
using ModelApi = BridaNia.Model;
using Model = ServiceStudio.Model;
using PluginModel = ServiceStudio.PluginAPI.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

using ServiceStudio.Model;
namespace ServiceStudio.Model
{

/// <summary>
/// Class to represent <span style="font-size: small; font-family: Arial, Verdana">Button</span> concept.<br>
/// <br>
/// <span style="font-size: small; font-family: Arial, Verdana">Buttons</span> are the widgets you use to submit a Form. Instead of hard-coding your actions, you can trigger actions or events dragging the 
/// <span style="font-size: small; font-family: Arial, Verdana">On Click</span> logic into the 
/// <span style="font-size: small; font-family: Arial, Verdana">Button's</span> canvas.
/// </summary>
public static partial class WebWidgets
{
    public sealed partial class Button : AbstractSubmitWidget, IButton
    {
        /// <summary>
        /// Built on first read of SpecificPropertyCollection and then reused by all Button
        /// instances.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Inherited descriptors followed by specific ones, reordered once by
        /// CustomizePropertiesOrder; built under the type lock in PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        #region Generated code
        /// <summary>
        /// Runs the base handling first, then passes both indexes to GridLayout so the grid layout
        /// can react to this widget being reordered among its siblings.
        /// </summary>
        protected override void OnAfterMovedInParent(int oldIndexInParent, int newIndexInParent)
        {
            base.OnAfterMovedInParent(oldIndexInParent, newIndexInParent);

            GridLayout.OnAfterWidgetMovedInParent(
                oldIndexInParent, 
                newIndexInParent
                );
        }

        /// <summary>
        /// Tells GridLayout the index the widget held before removal, after the base class has
        /// finished its own removal handling.
        /// </summary>
        protected override void OnAfterRemovedFromParent(int oldIndexInParent)
        {
            base.OnAfterRemovedFromParent(oldIndexInParent);

            GridLayout.OnAfterWidgetRemovedFromParent(oldIndexInParent);
        }

        /// <summary>
        /// After a merge, raises OnPropertyUpdate for each Button property that the merge set,
        /// including Label, which MergeExpressionsAndSQLExpressions merges. Properties not set
        /// produce no event.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {

                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(LabelPropertyMetadata))
                    OnPropertyUpdate(LabelPropertyMetadata);
                if (wasSet(ExamplePropertyMetadata))
                    OnPropertyUpdate(ExamplePropertyMetadata);
                if (wasSet(WidthPropertyMetadata))
                    OnPropertyUpdate(WidthPropertyMetadata);
                if (wasSet(MarginLeftPropertyMetadata))
                    OnPropertyUpdate(MarginLeftPropertyMetadata);
                if (wasSet(MarginTopPropertyMetadata))
                    OnPropertyUpdate(MarginTopPropertyMetadata);
                if (wasSet(EffectiveWidthPropertyMetadata))
                    OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                if (wasSet(EffectiveMarginLeftPropertyMetadata))
                    OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                if (wasSet(HeightPropertyMetadata))
                    OnPropertyUpdate(HeightPropertyMetadata);
        }

        /// <summary>
        /// Copies seven non-expression properties from the foreign object. Any property the match
        /// skips is added to skippedProperties instead, so the caller can see which ones kept their
        /// local value.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // The cast needs Match.ForeignObject to be a Button; any other type throws
            // InvalidCastException.
            Button foreignButton = (Button) Match.ForeignObject;

            // Example
            if (Match.SkipProperty(ExamplePropertyMetadata))
                skippedProperties.Add(ExamplePropertyMetadata);
            else
            {
            
                // Goes through the setter with SetReason.Merge rather than writing the field, so
                // the setter's own handling runs for merged values too.
                SetExample(
                    foreignButton.Example,
                    SetReason.Merge
                );
            }

            // Width
            if (Match.SkipProperty(WidthPropertyMetadata))
                skippedProperties.Add(WidthPropertyMetadata);
            else
            {
            
                SetWidth(
                    foreignButton.Width,
                    SetReason.Merge
                );
            }

            // MarginLeft
            if (Match.SkipProperty(MarginLeftPropertyMetadata))
                skippedProperties.Add(MarginLeftPropertyMetadata);
            else
            {
            
                SetMarginLeft(
                    foreignButton.MarginLeft,
                    SetReason.Merge
                );
            }

            // MarginTop
            if (Match.SkipProperty(MarginTopPropertyMetadata))
                skippedProperties.Add(MarginTopPropertyMetadata);
            else
            {
            
                SetMarginTop(
                    foreignButton.MarginTop,
                    SetReason.Merge
                );
            }

            // EffectiveWidth
            if (Match.SkipProperty(EffectiveWidthPropertyMetadata))
                skippedProperties.Add(EffectiveWidthPropertyMetadata);
            else
            {
            
                SetEffectiveWidth(
                    foreignButton.EffectiveWidth,
                    SetReason.Merge
                );
            }

            // EffectiveMarginLeft
            if (Match.SkipProperty(EffectiveMarginLeftPropertyMetadata))
                skippedProperties.Add(EffectiveMarginLeftPropertyMetadata);
            else
            {
            
                SetEffectiveMarginLeft(
                    foreignButton.EffectiveMarginLeft,
                    SetReason.Merge
                );
            }

            // Height
            if (Match.SkipProperty(HeightPropertyMetadata))
                skippedProperties.Add(HeightPropertyMetadata);
            else
            {
            
                SetHeight(
                    foreignButton.Height,
                    SetReason.Merge
                );
            }
        }

        /// <summary>
        /// Merges the Label expression, which must be translated rather than copied because it can
        /// refer to other model objects.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);

            Button foreignButton = (Button) Match.ForeignObject;

            // Label
            if (Match.SkipProperty(LabelPropertyMetadata, foreignButton?.Label))
                skippedProperties.Add(LabelPropertyMetadata);
            else
            {
                // The mapping delegate converts each foreign object referenced by the expression
                // into its local match through MatchTree.ForeignToLocal.
                AbstractExpression.SetExpression(
                    this,
                    LabelPropertyDescriptor,
                    foreignButton.Label,
                    obj => MatchTree.ForeignToLocal(obj)
                );
                
                // When the foreign Label exists, the new local Label takes over the foreign
                // expression's Match and is set as its LocalObject, so later merge steps resolve
                // to the local expression.
                if (foreignButton.Label != null)
                {
                
                    Label.Match = foreignButton.Label.Match;
                    Label.Match.LocalObject = Label;
                }
            }

        }

        /// <summary>
        /// Visits the Label's text resources only when a Label exists and translation resources are
        /// registered for the "Label" property.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            if (Label != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "Label", Label))
                Label.ApplyToTextResources(action);
        }
    
        /// <summary>
        /// Returns true if this abstract object should not be included in the scope.
        /// </summary>
        /// <param name="context">Object that contains the property being edited.</param>
        /// <param name="propertyInEdition">Property being edited.</param>
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // A Button with an empty Name is left out of scope; for example, a Name of "" returns
            // true.
            return StringUtils.IsEmpty(Name);
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each request builds a new ButtonScopeEntry under the given parent and context.
            return new ButtonScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Supplies the Button-specific cache that is used for this object's top-level scope
        /// entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ButtonScopeCache(this);
        }

        /// <summary>
        /// Runs the Button's own reactions first and then the base refresh. Finally, if any of the
        /// eight Button properties changed, it bumps the preview generation of the Button and of
        /// its referers.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {

                // Imported or merged buttons may carry layout values computed elsewhere, so the
                // cached layout properties are invalidated.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    InvalidateLayoutCacheProperties();

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Only an imported or merged Button lacking an OnClick gets one. The new event
                // object is not stored here; it is built with this Button as its argument.
                if (OnClick == null)
                {
                    new WebWidgetEvents.ButtonOnClick(this);
                }
            }

                // Normal edits: a width change invalidates this widget's layout cache and its
                // siblings' layout, and a MarginLeft change recomputes EffectiveMarginLeft from
                // the grid.
                if (reason == RefreshReason.Normal)
                {
                    // Width
                    if (wasSet(WidthPropertyMetadata))
                    {
                        InvalidateLayoutCacheProperties();
                        GridLayout.InvalidateSiblingsLayout();
                    }
                    // MarginLeft
                    if (wasSet(MarginLeftPropertyMetadata))
                        EffectiveMarginLeft = GridLayout.ComputeEffectiveMarginLeft();

                }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (
                    wasSet(LabelPropertyMetadata)
                    || wasSet(ExamplePropertyMetadata)
                    || wasSet(WidthPropertyMetadata)
                    || wasSet(MarginLeftPropertyMetadata)
                    || wasSet(MarginTopPropertyMetadata)
                    || wasSet(EffectiveWidthPropertyMetadata)
                    || wasSet(EffectiveMarginLeftPropertyMetadata)
                    || wasSet(HeightPropertyMetadata)
                )
            {
                IncreasePreviewGeneration(ContentObjectChangeType.Self);
                IncreaseReferersPreviewGeneration();
            }

        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                
                // Checked without a lock here; PropertyCollection reads this getter while holding
                // the type lock.
                if (specificProperties == null) 
                {
                    specificProperties = new List<IPropertyDescriptor>{
                        LabelPropertyDescriptor,
                        ExamplePropertyDescriptor,
                        ParentEditRecordPropertyDescriptor,
                        WidthPropertyDescriptor,
                        HeightPropertyDescriptor,
                        MarginLeftPropertyDescriptor,
                        MarginTopPropertyDescriptor,
                        StylePropertyDescriptor,
                        VisiblePropertyDescriptor,
                        EnabledPropertyDescriptor,
                        IsDefaultPropertyDescriptor,
                        // Child Widgets
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.OnClick, "OnClick"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties"),
                        // Regular Properties
                        EffectiveWidthPropertyDescriptor,
                        EffectiveMarginLeftPropertyDescriptor,
                    };
                    
                    
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {

                // Locking on the Button type object makes threads that ask first wait for a single
                // build of the shared lists.
                lock (typeof(Button))
                {
                
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor> {
                            NamePropertyDescriptor,
                        };
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        
                        // Reorders the combined list once; the reordered list is what every later
                        // call returns.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Style is the descriptor reported as this widget's style property.
        /// </summary>
        public override PropertyDescriptor GetStyleProperty()
        {
            return StylePropertyDescriptor;
        }

        /// <summary>
        /// Runs the base refresh first. On import it applies the auto-default rule: a default
        /// Button inside a TableRecords parent loses IsDefault. A non-default Button outside any
        /// TableRecords becomes default when no submit widget in its Owner is default. For example,
        /// the first Button imported into an owner with no default becomes default, and a second
        /// one then stays non-default.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject)
            {
                // Include in auto-default logic
                if (IsDefault)
                {
                    if (this.FindParent<TableRecords>(Owner) != null)
                        IsDefault = false;
                }
                else if (this.FindParent<TableRecords>(Owner) == null)
                {
                    if (!Owner.AsAbstractObject.GetAllChildrenOfType<AbstractSubmitWidget>().Any(widget => widget.IsDefault))
                        IsDefault = true;
                }
            }

            // A Label change bumps the preview here only while Example is empty; when Example has
            // text, this step does nothing.
            if (wasSet(LabelPropertyMetadata) && StringUtils.IsEmpty(Example))
                IncreasePreviewGeneration(ContentObjectChangeType.Self);
        }

        /// <summary>
        /// Returns the base result. When the base reports a change and the Owner is a WebBlock, the
        /// eSpace is also told that the block changed, with an empty set.
        /// </summary>
        public override bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
        {
            if (base.InnerIncreasePreviewGeneration(changeType))
            {
                if (Owner is Nodes.WebBlock webBlock) 
                {
                    OwnerESpace.OnTopLevelReferenceableElementChanged(webBlock, new HashSet<ITopLevelReferenceableElement>()); 
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Exposes the Button's OnClick as the submit widget's click event.
        /// </summary>
        public override WebWidgetEvents.AbstractSubmitWidgetOnClickEvent GetOnClickEvent()
        {
            return OnClick;
        }

        /// <summary>
        /// Buttons report POST as their default submit method.
        /// </summary>
        public override ModelApi.Implementation.Enumerations.Method GetDefaultMethod()
        {
            return ModelApi.Implementation.Enumerations.Method.POST;
        }
        
        /// <summary>
        /// Get the Button widget HTML attribute value.
        /// </summary>
        public override string GetHtmlAttributeValue(string attribute) 
        {
            // The cast sends the call through the IButton interface member rather than through
            // this class's own method.
            return (this as IButton).GetHtmlAttributeValue(attribute);
        }
    #endregion
    }
}
}
