/*
 * Exposes a web block's editable and derived properties to the generic property system. Public
 * properties read their backing fields, and they send writes through Set methods tagged with
 * SetReason.PropertyChanged. A lazily built descriptor array extends the base list, and lookup by
 * name checks this class's descriptors before the base class's. Validation adds rules on top of
 * the base ones, and visitor hooks dispatch to the WebBlock overloads. Two derived flags recompute
 * cached values on read whenever the owning espace allows it.
 */
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebBlock : AbstractWebInteractiveContentNode,
            BridaNia.Model.IFlowNode,
            BridaNia.Model.IFlowNodeSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.IObject,
            BridaNia.Model.UI.IUIFlowNode,
            BridaNia.Model.UI.IUIFlowNodeSignature,
            BridaNia.Model.UI.IBlock,
            BridaNia.Model.UI.IBlockSignature,
            BridaNia.Model.IShareable<BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature>,
            BridaNia.Model.IShareable,
            BridaNia.Model.UI.Web.IWebFlowNode,
            BridaNia.Model.UI.Web.IWebFlowNodeSignature,
            BridaNia.Model.UI.Web.IWebBlock,
            BridaNia.Model.UI.Web.IWebBlockSignature,
            BridaNia.Model.IShareable<BridaNia.Model.UI.Web.IWebBlock, BridaNia.Model.UI.Web.IWebBlockSignature>,
            ServiceStudio.Model.Interfaces.IServerWebBlock,
            ServiceStudio.Model.Interfaces.IServerScreenFlowNode,
            ServiceStudio.Model.Interfaces.IScreenFlowNode,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IServerPlaceholdersProvider,
            ServiceStudio.Model.Interfaces.IReferedByName,
            ServiceStudio.Model.Interfaces.IWebBlock,
            ServiceStudio.Model.Interfaces.IInputParametersProvider,
            ServiceStudio.Model.Interfaces.IPlaceholdersProvider,
            ServiceStudio.Model.Interfaces.IWebWidgetOwner,
            ServiceStudio.Model.Interfaces.IWidgetOwner,
            ServiceStudio.Model.Interfaces.ITopLevelWidgetParent,
            ServiceStudio.Model.Interfaces.IContentObject,
            ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet,
            ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent,
            ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference,
            ServiceStudio.Model.Interfaces.IReferenceParametersProvider,
            ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
            ServiceStudio.Model.Interfaces.ICustomEventsProvider,
            ServiceStudio.Model.Interfaces.IReferedInScope,
            ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement,
            ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement,
            ServiceStudio.Model.Interfaces.IReferenceableElement,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName,
            ServiceStudio.Model.Interfaces.IObjectWithDescription,
            ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget,
            ServiceStudio.Model.Interfaces.IObjectWithChangeTracking,
            ServiceStudio.Model.Interfaces.IAjaxRefreshTarget,
            ServiceStudio.Model.Interfaces.IReferableWidget,
            ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon,
            ServiceStudio.Model.Interfaces.IValidationWidget,
            ServiceStudio.PluginAPI.Model.UI.IWebBlock,
            ServiceStudio.PluginAPI.Model.UI.IContentNode,
            ServiceStudio.PluginAPI.Model.IModelObjectWithName,
            ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets,
            ServiceStudio.PluginAPI.Model.IObjectWithInputParameters,
            ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>,
            ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
        {
            // Reads return the field directly, while writes go through SetIncludeRuntimeJavascript
            // with SetReason.PropertyChanged rather than assigning the field, so any change
            // handling lives in that Set method.
            public bool IncludeRuntimeJavascript
            {
                get => _includeRuntimeJavascript;
                set => SetIncludeRuntimeJavascript(value, SetReason.PropertyChanged);
            }

            // Nullable, so a block can hold no cache value at all. ValidateProperties checks this
            // value against a minimum of 0 through CachePropertyDescriptor.
            public int? Cache
            {
                get => _cache;
                set => SetCache(value, SetReason.PropertyChanged);
            }

            public bool HasValidationBehavior
            {
                get => _hasValidationBehavior;
                set => SetHasValidationBehavior(value, SetReason.PropertyChanged);
            }

            // A derived flag. The getter first calls RefreshCacheProperties when
            // OwnerESpace.CanRefreshCachePropertiesNow is true, and otherwise returns whatever
            // value was last stored. The setter is private, so only code inside the class can
            // assign it.
            public bool CallsNotifyWidget
            {
                get
                {
                    if (OwnerESpace.CanRefreshCachePropertiesNow) RefreshCacheProperties();
                    return _callsNotifyWidget;
                }
                private set => SetCallsNotifyWidget(value, SetReason.PropertyChanged);
            }

            // Uses the same refresh-on-read pattern as CallsNotifyWidget: the value is brought up
            // to date only when the owning espace permits a refresh at that moment.
            public bool ContainsInvalidEmailWidgets
            {
                get
                {
                    if (OwnerESpace.CanRefreshCachePropertiesNow) RefreshCacheProperties();
                    return _containsInvalidEmailWidgets;
                }
                private set => SetContainsInvalidEmailWidgets(value, SetReason.PropertyChanged);
            }

            // Follows the same pattern as the other settable properties: the field is read
            // directly and writes go through SetPublic with SetReason.PropertyChanged.
            public bool Public { get => _public; set => SetPublic(value, SetReason.PropertyChanged); }

            // Double dispatch: calling visitor.Visit(this) selects the overload for WebBlock, so a
            // Visitor can handle this node type specifically.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

            // Returns the visitor's OnEnter result for this node to the recursive traversal, which
            // receives it as a VisitorResult.
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);
            // Pairs with CallOnEnterOfVisitor so a RecursiveVisitor gets OnExit for this node once
            // the node has been handled.
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

            public override System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor>
            Properties
            {
                get
                {
                    // The array is built once and then cached in the properties field through ??=,
                    // so later reads return the same array. It lists the base descriptors first,
                    // followed by this class's nine, and ToArray fixes the concatenation so the
                    // base enumeration does not run again.
                    return properties ??= base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[]
                    {
                        DescriptionPropertyDescriptor,
                        ImagePropertyDescriptor,
                        IsNotAjaxSelfRefreshablePropertyDescriptor,
                        IncludeRuntimeJavascriptPropertyDescriptor,
                        CachePropertyDescriptor,
                        HasValidationBehaviorPropertyDescriptor,
                        CallsNotifyWidgetPropertyDescriptor,
                        ContainsInvalidEmailWidgetsPropertyDescriptor,
                        PublicPropertyDescriptor
                    }).ToArray();
                }
            }

            // Compares the name with this class's descriptors in order using string ==, which is
            // an exact, case-sensitive match. If a name matches one of these, that descriptor is
            // returned ahead of any base descriptor with the same name, and any name with no match
            // is passed to the base lookup.
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
                if (name == ImagePropertyDescriptor.Name) return ImagePropertyDescriptor;
                if (name == IsNotAjaxSelfRefreshablePropertyDescriptor.Name) return IsNotAjaxSelfRefreshablePropertyDescriptor;
                if (name == IncludeRuntimeJavascriptPropertyDescriptor.Name) return IncludeRuntimeJavascriptPropertyDescriptor;
                if (name == CachePropertyDescriptor.Name) return CachePropertyDescriptor;
                if (name == HasValidationBehaviorPropertyDescriptor.Name) return HasValidationBehaviorPropertyDescriptor;
                if (name == CallsNotifyWidgetPropertyDescriptor.Name) return CallsNotifyWidgetPropertyDescriptor;
                if (name == ContainsInvalidEmailWidgetsPropertyDescriptor.Name) return ContainsInvalidEmailWidgetsPropertyDescriptor;
                if (name == PublicPropertyDescriptor.Name) return PublicPropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            // Base rules run first, then this class's own rules. Problems are reported through
            // addMessage rather than thrown, so one call can collect several messages.
            protected override void ValidateProperties(System.Action<Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // The description is limited to 2000 characters.
                DescriptionPropertyDescriptor.ValidateMaxLength(this, 2000, addMessage);
                // Cache must be at least 0.
                CachePropertyDescriptor.ValidateMinValue(this, 0, addMessage);
            }

            // An explicit interface implementation that maps
            // IObjectWithCustomizableIcon.ImagePropertyDescriptor to this class's
            // ImagePropertyDescriptor. It is reachable only through a reference typed as that
            // interface.
            PropertyDescriptors.PropertyDescriptor Interfaces.IObjectWithCustomizableIcon.ImagePropertyDescriptor => ImagePropertyDescriptor;

        }
    }
}
