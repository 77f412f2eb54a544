/*
 * Implements the WebBlock model node: it declares the block's editable properties, keeps dependent
 * objects current when the block changes, verifies the block, and derives two flags. Changes to a
 * property, a child collection or the set of referers are turned into targeted cache invalidations
 * on the objects that use this block. These include block instances, email block instances,
 * themes, enclosing blocks, email screens and child action signatures. Verification checks the
 * rules for public blocks, the rule for validation behavior, and reference loops. The widgets
 * toolbar cache is updated as the block's name and image change, and the block is removed from it
 * on delete.
 */
namespace ServiceStudio.Model
{
    
    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using BridaNia.ObjectKeys;
    using BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Import;
    using ServiceStudio.Verify;
    using ServiceStudio.Hashes;
    
    public static partial class Nodes
    {
        public sealed partial class WebBlock : Nodes.AbstractWebInteractiveContentNode, ServiceStudio.Model.Interfaces.IServerWebBlock, ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>
        {
            /// <summary>
            /// Reentrancy guard for CalculateContainsInvalidEmailWidgets. If nested block instances
            /// lead back to this block, the inner call returns false instead of recursing forever.
            /// </summary>
            private bool calculatingIfContainsInvalidEmailWidget;
            /// <summary>
            /// These descriptor lists are static, so one set is built and shared by every WebBlock
            /// node.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first access and reused afterwards. The order of the Add calls is
                    // the starting order that CustomizePropertiesOrder later receives.
                    if (specificProperties == null)
                    {
                        specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        specificProperties.Add(DescriptionPropertyDescriptor);
                        specificProperties.Add(PublicPropertyDescriptor);
                        specificProperties.Add(ImagePropertyDescriptor);
                        specificProperties.Add(IsNotAjaxSelfRefreshablePropertyDescriptor);
                        specificProperties.Add(IncludeRuntimeJavascriptPropertyDescriptor);
                        specificProperties.Add(CachePropertyDescriptor);
                        specificProperties.Add(HasValidationBehaviorPropertyDescriptor);
                        specificProperties.Add(CallsNotifyWidgetPropertyDescriptor);
                        specificProperties.Add(ContainsInvalidEmailWidgetsPropertyDescriptor);
                        specificProperties.Add(new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.StyleSheet, "StyleSheet"));
                        specificProperties.Add(new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.JavaScript, "JavaScript"));
                        specificProperties.Add(new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.OnRenderJavascript, "OnRenderJavascript"));
                        specificProperties.Add(new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceParameters, "ReferenceParameters"));
                        specificProperties.Add(new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomRuntimeProperties, "CustomRuntimeProperties"));
                        specificProperties.Add(new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ValidRuntimeProperty, "ValidRuntimeProperty"));
                        specificProperties.Add(new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.OnSubmitAction, "OnSubmitAction"));
                        specificProperties.Add(new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomEvents, "CustomEvents"));
                    }
                    return specificProperties;
                }
            }
            protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object makes concurrent first accesses build the shared
                    // lists only once. SpecificPropertyCollection is also first built from inside
                    // this lock.
                    lock (typeof(WebBlock))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            inheritedProperties.Add(NamePropertyDescriptor);
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            // Name comes first, then the block-specific descriptors.
                            // CustomizePropertiesOrder may then reorder the combined list, once,
                            // before it is cached.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            /// <summary>
            /// Each branch handles one property and returns, so at most one of the dependent
            /// invalidations below runs per change.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
                
                if (metadata == CallsNotifyWidgetPropertyMetadata)
                {
                    // Referers can include more than instances of this block, so only instances
                    // whose SourceWebBlock is this one are touched. For a normal instance, the
                    // verify cache of its OnNotify handler is reset.
                    this.ReferersOfType<WebWidgets.WebBlockInstance>().Where(e => e.SourceWebBlock == this).Apply(o => o.OnNotify.InvalidateSelfVerifyCache());
                    // Email block instances depend on this flag as well, so their own verify cache
                    // is reset.
                    this.ReferersOfType<WebWidgets.EmailWebBlockInstance>().Where(e => e.SourceWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
                    return;
                }
                
                if (metadata == ContainsInvalidEmailWidgetsPropertyMetadata)
                {
                    this.ReferersOfType<WebWidgets.EmailWebBlockInstance>().Where(e => e.SourceWebBlock == this).Apply(o => o.InvalidateSelfVerifyCache());
                    return;
                }
                
                if (metadata == NamePropertyMetadata)
                {
                    // Renaming the block changes the compilation interface of its direct child
                    // action signatures, so their hashes of that type are invalidated.
                    this.GetDirectChildrenOfType<ServiceStudio.Model.AbstractActionSignature>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                    return;
                }
            }
            
            protected override void InvalidateDependentsOnRefererAddedOrRemoved()
            {
                base.InvalidateDependentsOnRefererAddedOrRemoved();
                // This block's own verification depends on who references it, so its verify cache
                // is reset whenever a referer is added or removed.
                InvalidateSelfVerifyCache();
            }
            
            /// <summary>
            /// Passes this block, as the provider of placeholder parameters, to the shared
            /// synchronization routine for arguments.
            /// </summary>
            public void SynchronizePlaceholderProviderArguments()
            
            { ArgumentUtils.SynchronizeProviderArguments<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>(this); }
            
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IInputOrReferenceParameter> ServiceStudio.Model.Interfaces.IServerWebBlock.Parameters
            
            {
                // Forwards to the IWebBlock implementation so both interfaces expose the same
                // sequence.
                get { return ((ServiceStudio.Model.Interfaces.IWebBlock)this).Parameters; }
            }
            
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IInputOrReferenceParameter> ServiceStudio.Model.Interfaces.IWebBlock.Parameters
            
            {
                // Input parameters come first and reference parameters follow. The sequence is
                // lazy and is re-read on each enumeration.
                get { return InputParameters.Cast<ServiceStudio.Model.Interfaces.IInputOrReferenceParameter>().Concat(ReferenceParameters.Cast<ServiceStudio.Model.Interfaces.IInputOrReferenceParameter>()); }
            }
            
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget> ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>.Parameters
            
            {
                // Placeholders, found among the block's widgets, act as the arguments this block
                // provides.
                get { return Placeholders.Cast<ServiceStudio.Model.Interfaces.IServerPlaceholderWidget>(); }
            }
            
            bool ServiceStudio.Model.Interfaces.IObjectWithSizeProperties.ValidateSizeProperty(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor property)
            
            {
                // A size property counts as valid exactly when it is visible to the user on this
                // block.
                return PropertyIsUserVisible(property);
            }
            
            protected override void OnBeforeDelete()
            {
                base.OnBeforeDelete();
                // Takes the block off the widgets toolbar once the base delete steps have run.
                OwnerESpace.WidgetsToolbarCache.RemoveObjectFromToolbar(this);
            }
            
            public void OnAjaxNodeDeleteRefreshIsNotAjaxSelfRefreshable()
            {
                // Tolerates a single AjaxRefresh referer. With 0 or 1 the flag becomes true; with
                // 2 or more it becomes false. RefreshIsNotAjaxSelfRefreshable instead needs zero
                // referers.
                IsNotAjaxSelfRefreshable = !this.Referers.OfType<Nodes.AjaxRefresh>().CountBiggerThan(1);
            }
            
            public void RefreshIsNotAjaxSelfRefreshable()
            {
                // True only when no AjaxRefresh node references this block.
                IsNotAjaxSelfRefreshable = this.Referers.OfType<Nodes.AjaxRefresh>().IsEmpty();
            }
            
            protected override void InnerVerifyNode(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);
                
                // A public block must not expose non-public records. Input parameter types are
                // checked through the shared helper, and each custom event parameter is checked
                // here.
                if (Public)
                {
                    VerifyUtils.VerifyAllTypesAreFromPublicRecords<Variables.SerializableInputParameter>(this, InputParameters, param => param.Type, addMessage, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_WebBlockParameterNotPublic);
                    
                    foreach (var customEvents in this.CustomEvents)
                        foreach (var parameter in ((ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>)customEvents).Parameters)
                        {
                            // Adds one message for each non-public record found in the parameter's
                            // type. The message names the block, the parameter, the event and the
                            // record.
                            VerifyUtils.NonPublicRecords(((ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)parameter).Type).Apply(rec =>
                            {
                                addMessage(new VerifyMessage(this, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_WebBlockEventParameterNotPublic, DisplayName, ((ServiceStudio.Model.Interfaces.IInputOrOutputParameter)parameter).DisplayName, customEvents.DisplayName, rec.DisplayNameWithKind()));
                            });
                        }
                }
                
                if (HasValidationBehavior)
                {
                    // Validation behavior needs at least one widget in the block whose
                    // ParentEditRecord is the block itself. Otherwise a RequiresValidationParent
                    // message is added.
                    if (!AllWidgets.OfType<ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord>().Any(widget => widget.ParentEditRecord == this))
                    {
                        addMessage(new VerifyMessage(this, VerifyMessageId.RequiresValidationParent, Name));
                    }
                }
                
                // Loop detection starts from fresh, empty sets of visited keys and blocks on every
                // verification run.
                VerifyUtils.CheckLoop(this, new System.Collections.Generic.HashSet<BridaNia.ObjectKeys.ObjectKey>(), new System.Collections.Generic.HashSet<ServiceStudio.Model.Interfaces.IWebBlock>(), addMessage);
            }
            
            /// <summary>
            /// Exposes the Cache property value, which may be null, through the base node's cache
            /// accessor.
            /// </summary>
            public override int? GetCache()
            {
                return Cache;
            }
            
            public override PropertyDescriptors.PropertyDescriptor GetCachePropertyDescriptor()
            {
                return CachePropertyDescriptor;
            }
            
            /// <summary>
            /// With no context nothing is excluded. Otherwise anything outside this block is
            /// excluded from scope.
            /// </summary>
            public override bool ExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                if (context == null)
                {
                    return false;
                }
                return !context.IsChildOf(this);
            }
            
            /// <summary>
            /// Returns true at the first match among three cases: any Button descendant, a submit
            /// or submitable widget found by the refreshed cache, or a nested block instance whose
            /// source block has this flag. Otherwise it returns false.
            /// </summary>
            private bool CalculateContainsInvalidEmailWidgets()
            {
                if (calculatingIfContainsInvalidEmailWidget)
                {
                    return false;
                }
                calculatingIfContainsInvalidEmailWidget = true;
                
                try
                {
                    if (this.GetAllChildrenOfType<WebWidgets.Button>().Any())
                    {
                        return true;
                    }
                    
                    // Refreshes the submit caches first so the two fields read next reflect the
                    // current widgets.
                    UpdateSubmitAndSubmitableWidgetsCache();
                    if (submitableWidgetFound == true || submitWidgetFound == true)
                    {
                        return true;
                    }
                    
                    foreach (var webBlockInstance in this.GetAllChildrenOfType<ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget>())
                    {
                        // An instance may have no source block. Reading the nested block's flag
                        // can trigger its own calculation, and the guard breaks any cycle back to
                        // this block.
                        if (webBlockInstance.SourceWebBlock != null && webBlockInstance.SourceWebBlock.ContainsInvalidEmailWidgets)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                finally
                {
                    // Runs on every exit, including the early returns and exceptions, so the guard
                    // never stays set.
                    calculatingIfContainsInvalidEmailWidget = false;
                }
            }
            
            /// <summary>
            /// Reacts to collection changes. Widget changes reset the email flag. Widget or input
            /// parameter changes re-verify themes that use this block as their menu block. Runtime
            /// property changes refresh the scope entries of instances. Input parameter changes
            /// reset the OnRenderJavascript scope caches.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);
                
                if (collection == WidgetsCollectionMetadata)
                {
                    InvalidateContainsInvalidEmailWidgets();
                }
                
                if (collection == WidgetsCollectionMetadata || collection == InputParametersCollectionMetadata)
                {
                    this.ReferersOfType<Theme>().Where(theme => theme.MenuWebBlock == this).Apply(theme => theme.InvalidateSelfVerifyCache());
                }
                
                if (collection == CustomRuntimePropertiesCollectionMetadata || collection == ValidRuntimePropertyCollectionMetadata)
                {
                    this.ReferersOfType<WebWidgets.WebBlockInstance>().Where(bi => bi.SourceWebBlock == this).Apply(bi => bi.IncreaseScopeEntryChildrenGeneration());
                }
                
                // The null check covers blocks without an OnRenderJavascript handler.
                if (collection == InputParametersCollectionMetadata && OnRenderJavascript != null)
                {
                    OnRenderJavascript.InvalidateTopLevelScopeEntriesCaches();
                }
            }
            
            /// <summary>
            /// The result is true if any screen action has a direct child execute action that calls
            /// a notify widget. Failing that, the same check runs on the Preparation's direct
            /// children only, and the result is false when there is no Preparation. Nested flows
            /// are not searched.
            /// </summary>
            private bool CalculateCallsNotifyWidget()
            {
                // If the Web Block has an event handler to the On Submit action and
                // it calls the Notification Area, set the property to true
                if (!this.ScreenActions.SelectMany(screenAction => screenAction.GetDirectChildrenOfType<AbstractExecuteAction>(), (screenAction, executeAction) => new { ScreenAction = screenAction, ExecuteAction = executeAction }).
                    Where(a => a.ExecuteAction.Action != null && a.ExecuteAction.Action.IsNotifyWidget()).Select(a => a.ExecuteAction).Any())
                {
                    // Check if it is called in the Preparation as well
                    // The snippet bellow will looks for execute actions who are calling the notification area to check if the Web Block is calling it or someone inside it
                    return this.Preparation != null ? this.Preparation.GetDirectChildrenOfType<AbstractExecuteAction>().Where(executeAction => executeAction.Action != null && executeAction.Action.IsNotifyWidget()).Any() : false;
                }
                
                return true;
            }
            
            /// <summary>
            /// Instances are refreshed only when the base reports that the generation actually
            /// changed. The same boolean is returned so callers can tell whether anything changed.
            /// </summary>
            public override bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
            {
                if (base.InnerIncreasePreviewGeneration(changeType))
                {
                    // Invalidate the data of an instance if somethig changes in the source webblock
                    this.ReferersOfType<ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget>().Apply(webBlockInstance => ((ServiceStudio.Model.Interfaces.IContentObject)webBlockInstance).InnerIncreasePreviewGeneration(changeType));
                    return true;
                }
                return false;
            }
            
            internal override void OnAfterRefererRemoved(ServiceStudio.Model.Interfaces.IReferer referer)
            {
                base.OnAfterRefererRemoved(referer);
                // Lets the widget helpers react when something stops referencing this block.
                WidgetExtensions.OnBlockRefererRemoved(this, referer);
            }
            
            internal override void FixOnImport(Importer importer, IImportTarget target)
            {
                base.FixOnImport(importer, target);
                // Import fixups on the base run first, then the render JavaScript properties are
                // cleaned.
                CleanRenderJavascriptProperties();
            }
            
            /// <summary>
            /// Uses wasSet to decide which dependents to refresh after the state is loaded or
            /// changed.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                
                if (wasSet(PublicPropertyMetadata))
                {
                    // A change to Public affects verification of submit click events that have a
                    // destination, and of every theme that references the block.
                    this.GetAllChildrenOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>().Where(onClick => onClick.Destination != null).Apply(onClick => onClick.InvalidateSelfVerifyCache());
                    this.ReferersOfType<Theme>().Apply(theme => theme.InvalidateSelfVerifyCache());
                }
                
                if (wasSet(ContainsInvalidEmailWidgetsPropertyMetadata))
                {
                    // For each instance of this block, the enclosing block, if any, recomputes its
                    // own flag and the enclosing email screen, if any, re-verifies. This keeps the
                    // flag consistent up the nesting chain.
                    foreach (var parent in this.ReferersOfType<WebWidgets.AbstractWebBlockInstance>())
                    {
                        var webblock = parent.FindParent<Nodes.WebBlock>();
                        if (webblock != null)
                        {
                            webblock.InvalidateContainsInvalidEmailWidgets();
                        }
                        
                        var emailScreen = parent.FindParent<Nodes.EmailScreen>();
                        if (emailScreen != null)
                        {
                            emailScreen.InvalidateSelfVerifyCache();
                        }
                    }
                }
                
                if (wasSet(HasValidationBehaviorPropertyMetadata))
                {
                    foreach (var instance in this.ReferersOfType<WebWidgets.WebBlockInstance>().Where(bi => bi.SourceWebBlock == this))
                    {
                        // Turning validation off clears each instance's ParentEditRecord. In both
                        // cases the instance's scope entries are refreshed.
                        if (!this.HasValidationBehavior)
                        {
                            instance.ParentEditRecord = null;
                        }
                        instance.IncreaseScopeEntryChildrenGeneration();
                    }
                    
                    // The 'To Valid File with Error Messages' file action requires the property 'Valid',
                    // so this property needs to be created/deleted by the user if the 'Has Validation Behavior' property is True/False
                    if (this.HasValidationBehavior)
                    {
                        // Creates the boolean Valid runtime property only if it is missing, and
                        // deletes it only if it exists, so repeated refreshes are harmless.
                        if (this.ValidRuntimeProperty == null)
                        {
                            new Variables.ValidRuntimeProperty(this, "Valid", BasicTypes.GetBooleanType(OwnerESpace));
                        }
                    }
                    else
                    {
                        if (this.ValidRuntimeProperty != null)
                        {
                            this.ValidRuntimeProperty.Delete();
                        }
                    }
                }
                
                // During a refresh, an image change updates the toolbar only for imported objects
                // that are valid for the toolbar.
                if (wasSet(ImagePropertyMetadata))
                    if (((ServiceStudio.Model.Interfaces.IObject)this).IsValidForToolbar() && reason == RefreshReason.ImportedObject)
                        OwnerESpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(this);
            }
            
            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
            {
                base.InnerOnPropertyUpdate(metadata);
                
                // A name or image change re-evaluates toolbar membership: the block is added or
                // updated when valid for the toolbar, and removed otherwise.
                if (metadata == NamePropertyMetadata || metadata == ImagePropertyMetadata)
                {
                    if (((ServiceStudio.Model.Interfaces.IObject)this).IsValidForToolbar())                    
                        OwnerESpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(this);
                    else
                        OwnerESpace.WidgetsToolbarCache.RemoveObjectFromToolbar(this);
                }
                
                if (metadata == ImagePropertyMetadata)
                {
                    // Clears the cached icon so the next read of Icon computes it again from the
                    // new image.
                    icon = Icon.Empty;
                }
            }
            
            public override Icon Icon
            {
                get
                {                    
                    // The icon field is passed by reference so the computed effective icon is
                    // cached until the image changes again.
                    return this.GetEffectiveIcon(base.Icon, ref icon);
                }
            }
            
            /// <summary>
            /// Propagates only when the base reports a change. The shared visitedNodes set is
            /// passed along so each node is handled once.
            /// </summary>
            public override bool InvalidateNavigationLinksStatus(System.Collections.Generic.HashSet<ObjectKey> visitedNodes)
            {
                if (base.InvalidateNavigationLinksStatus(visitedNodes))
                {
                    // The owner of each instance of this block is treated as a web content node
                    // and its navigation link status is invalidated.
                    this.ReferersOfType<WebWidgets.AbstractWebBlockInstance>().Select(widget => (Nodes.AbstractWebContentNode)widget.Owner).Apply(contentNode => contentNode.InvalidateNavigationLinksStatus(visitedNodes));
                    return true;
                }
                return false;
            }
            
            public System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IPlaceholderWidget> Placeholders
            {
                // The search is limited to the Widgets collection.
                get { return this.GetAllChildrenOfType<ServiceStudio.Model.Interfaces.IPlaceholderWidget>(WidgetsCollectionMetadata); }
            }
            
            public override System.Collections.Generic.IEnumerable<AbstractObject> CustomViewChildren(bool groupByOwner, string folderName, ServiceStudio.Presenter.MergeContext context)
            {
                // The root view, where the folder name is empty, lists the block's placeholders.
                // Any named folder shows nothing.
                if (folderName.IsEmpty())
                {
                    return this.Placeholders.Cast<AbstractObject>();
                }
                return Enumerable.Empty<AbstractObject>();
            }
        }
    }
}
