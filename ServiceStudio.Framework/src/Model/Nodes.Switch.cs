namespace ServiceStudio.Model {
  using System;
  using System.Collections.Generic;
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
    
    public sealed partial class Switch : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.ISwitchNode, Interfaces.IBreakpointable, Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, Interfaces.IObjectWithWritableLabel {
      
      #region Collections Enumerations

      /// <summary>
      /// The collections of this node that may hold, at any depth, children of the given type. The
      /// tests compare exact types: a subtype or an unlisted interface falls through to the
      /// element-selector check and yields nothing.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
        // For IIntermediateObject the sequence is Conditions, Metadata, Links; for
        // IObjectWithMetadata it is Links, Conditions; for IObjectWithWritableLabel and
        // Links.Condition it is Links alone.
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return Nodes.Switch.ConditionsCollectionMetadata;
          yield return Nodes.Switch.MetadataCollectionMetadata;
          yield return AbstractNode.LinksCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
          yield return AbstractNode.LinksCollectionMetadata;
          yield return Nodes.Switch.ConditionsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
          yield return AbstractNode.LinksCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Links.Condition)) {
          yield return AbstractNode.LinksCollectionMetadata;
        }
        else {
          // The type owns none of this node's collections: the sequence is empty, but the type is
          // first handed to the element-selector check.
          AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
      }

      /// <summary>
      /// Same rules as GetCollectionsThatMayHaveChildrenOfType, but the IIntermediateObject sequence
      /// stops after Conditions and Metadata, so the inherited Links collection is left out. The
      /// other type arguments give the same items.
      /// </summary>
      [System.Diagnostics.DebuggerNonUserCode]
      public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
        if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
          yield return Nodes.Switch.ConditionsCollectionMetadata;
          yield return Nodes.Switch.MetadataCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
          yield return AbstractNode.LinksCollectionMetadata;
          yield return Nodes.Switch.ConditionsCollectionMetadata;
        }
        else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
          yield return AbstractNode.LinksCollectionMetadata;
        }
        else if (typeof(Type) == typeof(Links.Condition)) {
          yield return AbstractNode.LinksCollectionMetadata;
        }
        else {
          AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
      }
      #endregion
    }
  }
}
