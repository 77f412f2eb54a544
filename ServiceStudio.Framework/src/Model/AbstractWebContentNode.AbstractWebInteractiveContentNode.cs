/*
 * Extends scope lookup for web interactive content nodes. The scope cache first adds whatever
 * entries the web content node base adds, then adds each of the owner's input parameters as its
 * own entry, unless the input parameters collection is excluded. The scope entry type adds no
 * behaviour: it types its owner as the interactive node and passes parent, context and owner to
 * the base entry.
 */
using System.Linq.Expressions;
using C5;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using global::ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Nodes;
namespace ServiceStudio.Model {
  public static partial class Nodes {
    public abstract partial class AbstractWebContentNode : AbstractContentNode, IServerWebContentNode, IScreenFlowNodeWithNavigationLinks, IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IContentNode> {
    }

    public abstract partial class AbstractWebInteractiveContentNode : AbstractWebContentNode, IScreenFlowNode, INodeWithScreenActions, IInputParametersProvider, IObjectWithPreparation {

      #region ScopeCache

      /// <summary>
      /// Builds the owner's scope entries, reading input parameters from the owning node each time
      /// AddEntries runs.
      /// </summary>
      protected class AbstractWebInteractiveContentNodeScopeCache : AbstractWebContentNode.AbstractWebContentNodeScopeCache {

        private AbstractWebInteractiveContentNode Owner => (AbstractWebInteractiveContentNode)this.owner;

        public AbstractWebInteractiveContentNodeScopeCache(AbstractWebInteractiveContentNode owner) : base(owner) { }

        protected override void AddEntries() {
          base.AddEntries();

          // AvoidEntry lets the base cache suppress the whole input-parameters collection, so
          // those parameters stay out of this scope while inherited entries remain.
          if (!this.AvoidEntry(InputParametersCollectionMetadata)) {
            // InputParameter
            Owner.InputParameters.Apply(obj => Add(obj));
          }
        }
      }
      #endregion
      #region ScopeEntry

      protected new class AbstractWebInteractiveContentNodeScopeEntry : AbstractWebContentNode.AbstractWebContentNodeScopeEntry {

        /// <summary>
        /// Hides the base Owner with a cast to the interactive node; the cast throws if OwnerObject
        /// is any other type.
        /// </summary>
        private new AbstractWebInteractiveContentNode Owner => (AbstractWebInteractiveContentNode)this.OwnerObject;

        public AbstractWebInteractiveContentNodeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractWebInteractiveContentNode owner) : base(parent, context, owner)  { }
      }
      #endregion
    }
  }
}
