/*
 * Tracks a widget-count generation number for a content node and exposes the node's kind and
 * metadata through other interfaces. Each call to IncreaseWidgetCountGeneration registers an undo
 * cache-invalidation entry, then bumps the counter. Readers can compare the number they last saw
 * with the current one to notice that widget counts changed.
 */
using System.Collections;
using System.Collections.Generic;

using C5;

using BridaNia.Communication.Rest;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;


using ServiceStudio.Common;
using ServiceStudio.DragDrop;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
namespace ServiceStudio.Model
{
  public static partial class NRNodes
  {
    public abstract partial class AbstractContentNode : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IContentNode
    {
      /// <summary>
      /// Only ever incremented, never reset here, so a larger value always means a later
      /// widget-count change on this node.
      /// </summary>
      private long widgetCountGeneration;
      public void IncreaseWidgetCountGeneration()
      {
        // The entry is registered before the increment, and its callback calls this same method.
        // When the undo layer invokes that callback, the counter moves forward again instead of
        // returning to an older value.
        ServiceStudio.Undo.Operations.CreateInvalidateCache(this, ServiceStudio.Undo.Operations.CacheType.WidgetCountGeneration, obj => obj.IncreaseWidgetCountGeneration());
        widgetCountGeneration++;
      }

      ServiceStudio.Model.Interfaces.ICommonContentNodeKind ServiceStudio.Model.Interfaces.IContentNode.CommonContentNodeKind
      {
        get
        {
          // Forwards to the abstract kind property, so the common-kind interface always reports
          // the same kind object that subclasses supply.
          return AbstractContentNodeKind;
        }
      }

      IEnumerable<AbstractMetadata> EnumerateMetadata()
      {
        // Returns the Metadata sequence itself, typed as plain IEnumerable.
        return Metadata;
      }
    }
  }
}
