/*
 * Supplies property and scope listings for four flow-node types nested in the Nodes class.
 * WebBlock's scope entry builds its extended properties lazily. It passes through the base
 * entries, adds a stored additional-properties entry, and then wraps each of the block's input
 * parameters in a placeholder entry. The Kind classes of WebDestination, WebEntry and
 * WebExternalSite each yield descriptor and metadata pairs in a fixed sequence, always starting
 * with X, Y and IsDisabled from AbstractNode and then adding any type-specific pairs. Every
 * listing is an iterator, so each enumeration runs again against the node's current state.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;


namespace ServiceStudio.Model {
  public static partial class Nodes {
    public sealed partial class WebBlock
      : AbstractWebInteractiveContentNode
      , global::BridaNia.Model.UI.Web.IWebBlock
      , global::BridaNia.Model.UI.IBlock
      , IServerWebBlock
      , global::ServiceStudio.Model.Interfaces.IWebBlock
      , ITopLevelReferenceableElement
      , global::ServiceStudio.PluginAPI.Model.IObjectWithInputParameters
      , global::ServiceStudio.PluginAPI.Model.UI.IWebBlock
      , global::ServiceStudio.PluginAPI.Model.UI.IContentNode
      , global::ServiceStudio.PluginAPI.Model.IModelObjectWithName
      , IDraggableModelObject<global::ServiceStudio.PluginAPI.Model.UI.IContentNode>
      , IObjectWithCustomizableIcon {

      #region WebBlockScopeEntry
      private partial class WebBlockScopeEntry
        : AbstractWebInteractiveContentNodeScopeEntry
        , IWatchableScopeEntry {
        /// <summary>
        /// This is a deferred iterator: nothing is built until a caller enumerates it, and each
        /// enumeration creates new placeholder entries. For example, a block with two input
        /// parameters yields the base entries, then one additional entry, then two freshly made
        /// placeholder entries, every time.
        /// </summary>
        public override IEnumerable<ScopeEntry> ExtendedProperties {
          get {
            // Inherited entries are yielded first, which keeps them ahead of the block-specific
            // entries in the sequence.
            foreach (ScopeEntry extProp in base.ExtendedProperties)
              yield return extProp;

            // This is a single entry held on this scope entry. It is yielded once per enumeration,
            // between the inherited entries and the input parameters.
            yield return this.additionalPropertiesScopeEntry;

            // Parameters are read from the block at enumeration time, so adding or removing an
            // input parameter changes the next listing without rebuilding this entry. An empty
            // parameter list yields no placeholders.
            foreach (Model.InputParameter inputParameter in this.webBlock.InputParameters) {
              // Each placeholder pairs the parameter with a plain ScopeEntry. That entry carries
              // the first FullName element, the description, the resolved data type name, the name
              // from GetModulOrWebBlockName, the parameter itself, a null argument and the block's
              // BuildGUID.
              yield return new InputsScopeEntry.PlaceholderInputScopeEntry(inputParameter,
                new ScopeEntry(inputParameter.FullName[0],
                               inputParameter.Description,
                               inputParameter.ResolveDataTypeName(),
                               this.webBlock.GetModulOrWebBlockName(),
                               inputParameter,
                               null,
                               this.webBlock.Info.BuildGUID));
            }
          }
        }
      } 
      #endregion
    }

    public sealed partial class WebDestination
      : AbstractDestinationNode {

      #region Kind
      public sealed partial class Kind
        : AbstractDestinationNodeKind<Nodes.WebDestination.Kind> {

        /// <summary>
        /// Yields five descriptor and metadata pairs, and callers receive them in exactly this
        /// order. The three shared AbstractNode pairs come first and the two destination pairs
        /// follow.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>
          GetOrderedNonSignatureProperties(DIContainer parentContainer) {
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            AbstractNode.XPropertyDescriptor,
            AbstractNode.XPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            AbstractNode.YPropertyDescriptor,
            AbstractNode.YPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            AbstractNode.IsDisabledPropertyDescriptor,
            AbstractNode.IsDisabledPropertyMetadata);
          // Destination and Transition are specific to WebDestination and come after the shared
          // position and disabled-flag pairs.
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            Nodes.WebDestination.DestinationPropertyDescriptor,
            Nodes.WebDestination.DestinationPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            Nodes.WebDestination.TransitionPropertyDescriptor,
            Nodes.WebDestination.TransitionPropertyMetadata);
        }
      }
      #endregion
    }

    public sealed partial class WebEntry
      : AbstractNode
      , IBreakpointable
      , global::BridaNia.Model.UI.IUIFlowNode
      , global::BridaNia.Model.UI.Web.IWebFlowNode
      , global::BridaNia.Model.UI.Web.IEntry
      , IServerScreenFlowNode
      , IScreenFlowNode
      , IObjectWithDescription
      , IObjectWithWritableName {

      #region Kind
      public sealed partial class Kind
        : AbstractNodeKind<Nodes.WebEntry.Kind> {

        /// <summary>
        /// Yields six pairs in order: the shared X, Y and IsDisabled pairs, then the entry node's
        /// Name, Description and IsDefault.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>
          GetOrderedNonSignatureProperties(DIContainer parentContainer) {
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            AbstractNode.XPropertyDescriptor,
            AbstractNode.XPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            AbstractNode.YPropertyDescriptor,
            AbstractNode.YPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            AbstractNode.IsDisabledPropertyDescriptor,
            AbstractNode.IsDisabledPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            Nodes.WebEntry.NamePropertyDescriptor,
            Nodes.WebEntry.NamePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            Nodes.WebEntry.DescriptionPropertyDescriptor,
            Nodes.WebEntry.DescriptionPropertyMetadata);
          // IsDefault is the last pair, so it follows the name and description in any ordered
          // listing built from this sequence.
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            Nodes.WebEntry.IsDefaultPropertyDescriptor,
            Nodes.WebEntry.IsDefaultPropertyMetadata);
        }
      }
      #endregion
    }

    public sealed partial class WebExternalSite
      : AbstractNode
      , global::BridaNia.Model.UI.IUIFlowNode
      , global::BridaNia.Model.UI.Web.IWebFlowNode
      , global::BridaNia.Model.UI.Web.IExternalSite
      , IServerScreenFlowNode
      , IScreenFlowNode
      , IWebDestinationWithUrl {

      #region Kind
      public sealed partial class Kind
        : AbstractNodeKind<Nodes.WebExternalSite.Kind> {

        /// <summary>
        /// Yields only the three shared AbstractNode pairs, so an external site lists its position
        /// and disabled state and adds no non-signature properties of its own.
        /// </summary>
        public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>>
            GetOrderedNonSignatureProperties(DIContainer parentContainer) {
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            AbstractNode.XPropertyDescriptor,
            AbstractNode.XPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            AbstractNode.YPropertyDescriptor,
            AbstractNode.YPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(
            AbstractNode.IsDisabledPropertyDescriptor,
            AbstractNode.IsDisabledPropertyMetadata);
        }
      }
      #endregion
    }
  }
}
