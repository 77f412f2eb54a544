/*
 * Declares, for the WebBlock, WebExternalSite and TriggerEvent node kinds nested in NRNodes, which
 * property descriptor and metadata pairs and which collection metadata objects each kind exposes.
 * Each method is an iterator, so nothing is built until a caller enumerates it, and a fresh
 * sequence is produced on every enumeration. The `new` modifier hides the base kind's method of
 * the same name rather than overriding it, so these versions run only when the caller holds the
 * concrete Kind type. Calls made through a base-typed reference reach the base implementation
 * instead. Yield order is the order consumers receive.
 */
using System.Collections.Generic;

using BridaNia.RuntimeCommon;

using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Model.Interfaces;

using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model
{
  public static partial class NRNodes
  {
    public sealed partial class WebBlock : AbstractWebInteractiveContentNode
    {
      public sealed partial class Kind : AbstractWebInteractiveContentNodeKind<NRNodes.WebBlock.Kind>, IWebBlockKind
      {
        /// <summary>
        /// Yields thirteen pairs, each binding a descriptor to its metadata: canvas position and
        /// the disabled flag first, then name, the creation and modification audit fields, the
        /// merge audit fields, description, public flag, image and screen destination flag. Because
        /// the body is an iterator, the referenced fields are read at enumeration time, not when
        /// the method is called.
        /// </summary>
        public new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata() {
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(XPropertyDescriptor, XPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(YPropertyDescriptor, YPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);

          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PublicPropertyDescriptor, PublicPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ImagePropertyDescriptor, ImagePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HasScreenDestinationPropertyDescriptor, HasScreenDestinationPropertyMetadata);
        }

        /// <summary>
        /// Yields eighteen collection metadata objects. The blank lines group them into links and
        /// local variables, then metadata, style sheets and widgets, then the four lifecycle
        /// collections, then parameters, data, actions, scripts and events.
        /// </summary>
        public new IEnumerable<CollectionMetadata> GetCollectionsMetadata() {
          yield return LinksCollectionMetadata;
          yield return LocalVariablesCollectionMetadata;

          yield return MetadataCollectionMetadata;
          yield return StyleSheetCollectionMetadata;
          yield return WidgetsCollectionMetadata;

          yield return OnInitializeCollectionMetadata;
          yield return OnReadyCollectionMetadata;
          yield return OnRenderCollectionMetadata;
          yield return OnDestroyCollectionMetadata;

          yield return InputParametersCollectionMetadata;
          yield return ScreenDataSetsCollectionMetadata;
          yield return DataActionsCollectionMetadata;
          yield return ClientActionsCollectionMetadata;
          yield return ScriptDependenciesCollectionMetadata;
          yield return JavaScriptCollectionMetadata;
          yield return OnRenderJavascriptCollectionMetadata;
          yield return OnParametersChangedCollectionMetadata;
          yield return CustomEventsCollectionMetadata;
        }
      }
    }
    
    public sealed partial class WebExternalSite : AbstractNode
    {
      public sealed partial class Kind : AbstractNodeKind<WebExternalSite.Kind>
      {
        /// <summary>
        /// `yield break` makes this an empty sequence rather than null, so callers iterate zero
        /// pairs. This kind therefore exposes no position, disabled flag or name.
        /// </summary>
        public new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata() {
          yield break;
        }

        /// <summary>
        /// The qualified names select the links collection from AbstractNode and the other two
        /// collections from WebExternalSite itself.
        /// </summary>
        public new IEnumerable<CollectionMetadata> GetCollectionsMetadata() {
          yield return AbstractNode.LinksCollectionMetadata;
          yield return NRNodes.WebExternalSite.InputParametersCollectionMetadata;
          yield return NRNodes.WebExternalSite.MetadataCollectionMetadata;
        }
      }
    }

    public sealed partial class TriggerEvent : AbstractNode
    {
      public sealed partial class Kind : AbstractNodeKind<TriggerEvent.Kind>
      {
        /// <summary>
        /// Position and disabled flag are read through AbstractNode explicitly. The name,
        /// description, event and custom name entries use unqualified names. Eight pairs in all,
        /// with no audit fields.
        /// </summary>
        public new IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertiesMetadata() {
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EventPropertyDescriptor, EventPropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
          yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata); 
        }
      }
    }
  }
}
