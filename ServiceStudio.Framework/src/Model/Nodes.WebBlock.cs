/*
 * Describes the Kind for web block nodes, the object the model uses to identify, label and build
 * them. TagName gives the fixed serialized identity Nodes.WebBlock, DisplayName gives the
 * user-facing Web Block, and Icon gives the kind's icon. Both factory overrides, for loading and
 * for merging, construct a WebBlock from its object key, so a block read from storage and one
 * brought in by a merge start out the same way. The Kind also implements IWebBlockKind, so code
 * that handles web block kinds through that interface can reach this one.
 */
namespace ServiceStudio.Model {
  using BridaNia.ObjectKeys;
  using BridaNia.Model;
  using BridaNia.RuntimeCommon;
  using ServiceStudio;
  using ServiceStudio.CopyPaste;
  using ServiceStudio.DragDrop;
  using ServiceStudio.Model;
  using ServiceStudio.Import;
  using ServiceStudio.Model;
  using ServiceStudio.Scope;
  using ServiceStudio.Serialization;
  using ServiceStudio.Undo;
  using ServiceStudio.WeakReferences;

  public static partial class Nodes {
    
    public sealed partial class WebBlock : Nodes.AbstractWebInteractiveContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.IBlock, BridaNia.Model.UI.IBlockSignature>, BridaNia.Model.IShareable, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IWebBlock, BridaNia.Model.UI.Web.IWebBlockSignature, BridaNia.Model.IShareable<BridaNia.Model.UI.Web.IWebBlock, BridaNia.Model.UI.Web.IWebBlockSignature>, Interfaces.IServerWebBlock, Interfaces.IServerScreenFlowNode, Interfaces.IScreenFlowNode, Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, Interfaces.IServerPlaceholdersProvider, Interfaces.IReferedByName, Interfaces.IWebBlock, Interfaces.IInputParametersProvider, Interfaces.IPlaceholdersProvider, Interfaces.IWebWidgetOwner, Interfaces.IWidgetOwner, Interfaces.ITopLevelWidgetParent, Interfaces.IContentObject, Interfaces.IObjectWithWebStyleSheet, Interfaces.ITopLevelWebWidgetParent, Interfaces.INodeWithFlowInNameUsedInReference, Interfaces.IReferenceParametersProvider, Interfaces.IObjectWithSizeProperties, Interfaces.ICustomEventsProvider, Interfaces.IReferedInScope, Interfaces.ITopLevelReferenceableElement, Interfaces.IUserVisibleReferenceableElement, Interfaces.IReferenceableElement, Interfaces.IObjectWithWritableName, Interfaces.IObjectWithDescription, Interfaces.IDownloadAndOpenTarget, Interfaces.IObjectWithChangeTracking, Interfaces.IAjaxRefreshTarget, Interfaces.IReferableWidget, Interfaces.IObjectWithCustomizableIcon, Interfaces.IValidationWidget, ServiceStudio.PluginAPI.Model.UI.IWebBlock, ServiceStudio.PluginAPI.Model.UI.IContentNode, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Model.UI.IObjectWithWidgets, ServiceStudio.PluginAPI.Model.IObjectWithInputParameters, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode>, Interfaces.IObjectWithUnusedParametersWarning {
      
      /// <summary>Kind for Nodes.WebBlock nodes.</summary>
      public new sealed partial class Kind : Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebBlock.Kind>, ServiceStudio.Model.Interfaces.IWebBlockKind {
        /// <summary>
        /// The tag name is the serialized identity of this kind. Renaming it would break loading of
        /// saved web blocks.
        /// </summary>
        public override string TagName {
          get {
            return "Nodes.WebBlock";
          }
        }
        
        /// <summary>
        /// Display name shown to users. Unlike the tag name, it is not used for object identity.
        /// </summary>
        public override string DisplayName {
          get {
            return "Web Block";
          }
        }
        
        /// <summary>
        /// Returns the kind's _icon field, the same object on every call and for every WebBlock
        /// node.
        /// </summary>
        public override Icon Icon {
          get {
            return _icon;
          }
        }
        
        /// <summary>
        /// Loading and merging both rebuild an existing block from its object key, so both paths
        /// build the node in the same way.
        /// </summary>
        protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
          return new Nodes.WebBlock(key);
        }
        
        /// <summary>
        /// Mirrors the loader path exactly, so a change to how a block is rebuilt from its key
        /// should be made in both factories.
        /// </summary>
        protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
          return new Nodes.WebBlock(key);
        }
      }
    }
  }
}
