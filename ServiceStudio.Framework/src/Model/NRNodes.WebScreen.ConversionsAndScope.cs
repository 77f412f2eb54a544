/*
 * Defines how a web screen is converted into reference elements on import, and the screen's scope
 * cache and scope entry classes. Each conversion class passes its own type as the generic argument
 * of its import base class and states its kinds through overridden properties: the source kind,
 * the kind actually built and the kind the result is perceived as. The flow and generic reference
 * conversions both report a reference web screen as the perceived target, while building a
 * reference web flow or a plain reference. The scope cache and entry subclasses add no behaviour
 * beyond typed access to their owning screen.
 */
namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebScreen : NRNodes.AbstractWebInteractiveContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IScreen, BridaNia.Model.UI.IScreenSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IScreen, BridaNia.Model.UI.IScreenSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Mobile.IMobileFlowNode, BridaNia.Model.UI.Mobile.IMobileFlowNodeSignature, BridaNia.Model.UI.Mobile.IMobileScreen, BridaNia.Model.UI.Mobile.IMobileScreenSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Mobile.IMobileScreen, BridaNia.Model.UI.Mobile.IMobileScreenSignature>, ServiceStudio.Model.Interfaces.IClientSideDestination, ServiceStudio.Model.Interfaces.IDestination, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.Model.Interfaces.IWebScreenWithCustomURL, ServiceStudio.Model.Interfaces.IWebScreen, ServiceStudio.Model.Interfaces.IWebDestinationWithUrl, ServiceStudio.Model.Interfaces.IDestinationWithUrl, ServiceStudio.Model.Interfaces.IScreenFlowNode, ServiceStudio.Model.Interfaces.IWebDestination, ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference, ServiceStudio.Model.Interfaces.INode, ServiceStudio.Model.Interfaces.ITopLevelReferenceableElement, ServiceStudio.Model.Interfaces.IUserVisibleReferenceableElement, ServiceStudio.Model.Interfaces.IReferenceableElement, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObjectWithDescription, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IObjectWithCustomizableIcon, ServiceStudio.PluginAPI.Model.UI.IWebScreen, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, ServiceStudio.Model.Interfaces.IObjectWithCustomCreateForProperty, ServiceStudio.Model.Interfaces.IObjectWithUnusedParametersWarning
        {
            public sealed partial class FromWebScreenToReferenceWebScreenConversion : ServiceStudio.Import.FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<NRNodes.WebScreen.FromWebScreenToReferenceWebScreenConversion>
            {
                public FromWebScreenToReferenceWebScreenConversion() { }
            }

            // Builds a reference web flow from a web screen, but reports a reference web screen as
            // the perceived target.
            public sealed class FromWebScreenToReferenceWebFlowConversion : ServiceStudio.Import.FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<NRNodes.WebScreen.FromWebScreenToReferenceWebFlowConversion>
            {
                /// <summary>
                /// The source kind is the web screen kind wrapped in the interactive content node
                /// kind, not a plain object kind as the targets use.
                /// </summary>
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebScreen.Kind>.Instance;
                    }
                }
                /// <summary>
                /// The kind of object the conversion creates; it differs from PerceivedTargetKind
                /// below.
                /// </summary>
                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return AbstractObjectKind<ServiceStudio.Model.NewRuntime.ReferenceWebFlow.Kind>.Instance;
                    }
                }
                /// <summary>
                /// The kind the result is reported as; it matches the target kind of the
                /// screen-to-screen reference conversion.
                /// </summary>
                public override AbstractObjectKind PerceivedTargetKind
                {
                    get
                    {
                        return AbstractObjectKind<ServiceStudio.Model.NewRuntime.ReferenceWebScreen.Kind>.Instance;
                    }
                }
                public FromWebScreenToReferenceWebFlowConversion() { }
            }

            // Converts a web screen into a generic Reference while reporting a reference web
            // screen as the perceived target, so the created kind is broader than the perceived
            // one.
            public sealed class FromWebScreenToReferenceConversion : ServiceStudio.Import.FromTopLevelReferenceableElementToReferenceConversion<NRNodes.WebScreen.FromWebScreenToReferenceConversion>
            {
                public override AbstractObjectKind SourceKind
                {
                    get
                    {
                        return NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebScreen.Kind>.Instance;
                    }
                }
                /// <summary>
                /// Reference.Kind is resolved within ServiceStudio.Model, unlike the fully
                /// qualified NewRuntime kinds above.
                /// </summary>
                public override AbstractObjectKind TargetKind
                {
                    get
                    {
                        return AbstractObjectKind<Reference.Kind>.Instance;
                    }
                }
                public override AbstractObjectKind PerceivedTargetKind
                {
                    get
                    {
                        return AbstractObjectKind<ServiceStudio.Model.NewRuntime.ReferenceWebScreen.Kind>.Instance;
                    }
                }
                public FromWebScreenToReferenceConversion() { }
            }

            // Gives the scope cache of a web screen its typed owner; it inherits all entry
            // building from the interactive content node cache.
            private class WebScreenScopeCache : NRNodes.AbstractWebInteractiveContentNode.AbstractWebInteractiveContentNodeScopeCache
            {
                /// <summary>
                /// The cast cannot fail when the owner was set through this class's constructor,
                /// because that constructor accepts only a WebScreen.
                /// </summary>
                private NRNodes.WebScreen Owner
                {
                    get
                    {
                        return (NRNodes.WebScreen)base.owner;
                    }
                }

                /// <summary>
                /// The explicit upcast selects the base constructor that takes an
                /// AbstractWebInteractiveContentNode.
                /// </summary>
                public WebScreenScopeCache(NRNodes.WebScreen owner)
                    : base((NRNodes.AbstractWebInteractiveContentNode)owner)
                { }

                /// <summary>
                /// Calls only the base implementation, so a web screen's scope has the same entries
                /// as any interactive content node; screen-specific entries would be added after
                /// this call.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            // Scope entry for a web screen, linked to a parent entry and a context object.
            private class WebScreenScopeEntry : NRNodes.AbstractWebInteractiveContentNode.AbstractWebInteractiveContentNodeScopeEntry
            {
                /// <summary>
                /// Throws InvalidCastException if OwnerObject holds anything other than a
                /// WebScreen.
                /// </summary>
                private NRNodes.WebScreen Owner
                {
                    get
                    {
                        return (NRNodes.WebScreen)base.OwnerObject;
                    }
                }

                /// <summary>
                /// All three arguments are passed to the base constructor unchanged; the WebScreen
                /// parameter type limits the owner to screens at compile time.
                /// </summary>
                public WebScreenScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, NRNodes.WebScreen owner)
                    : base(parent, context, owner)
                { }
            }
        }
    }
}
