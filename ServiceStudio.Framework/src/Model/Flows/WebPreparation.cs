/*
 * Implements the IPreparation API for a web preparation flow by adapting its model members.
 * Metadata is wrapped as a sequence, nodes are filtered to action nodes and text resources fall
 * back to an empty sequence. Creation and translation calls are delegated to ModelFactory and to
 * this flow's own translation methods.
 */
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI.Web;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;

namespace ServiceStudio.Model
{
public static partial class Flows
{
  public sealed partial class WebPreparation : IPreparation
  {
    BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IPreparation.Metadata
    {
      // The wrapper reads Metadata through a lambda and uses an identity conversion for each
      // element.
      get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
    }

    System.Collections.Generic.IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> IPreparation.Nodes
    {
      // OfType drops any node that does not implement IActionNode.
      get { return Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>(); }
    }

    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> IPreparation.TextResources
    {
      get {
        // If TextResources or its Resources is null, an empty sequence is returned instead of
        // null.
        System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
      }
    }

    T IPreparation.CreateMetadata<T>(string name, string managedBy)
    {
      return ModelFactory.Create<T>(this, null, name, managedBy);
    }

    T IPreparation.CreateNode<T>(string name, BridaNia.Model.IKey key) 
    {
      // The key is converted to an object key, and the created node is placed at the default
      // position.
      return ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name).AtDefaultPosition();
    }

    void IPreparation.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
    {
      // The culture enumeration is converted to a CultureInfo before delegating.
      CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
    }

    void IPreparation.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
    {
      CreateOrUpdateTranslationBehavior(id, behavior);
    }

    public sealed override AbstractScreenPreparationFlowKind AbstractScreenPreparationFlowKind
    { get { return AbstractScreenPreparationFlowKind<Kind>.Instance; } }
  }
}
}
