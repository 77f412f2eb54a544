/*
 * Implements the generic flow-node API for the Download terminal node by forwarding to its own
 * members. Metadata is exposed through a wrapper built on a delegate, metadata creation goes
 * through the model factory, a missing text resource container yields an empty sequence, and
 * translations and translation behavior are passed to the node's own methods after converting the
 * culture.
 */
#pragma warning disable 109 // The member hides an inherited member
namespace ServiceStudio.Model
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using BridaNia.Model;
    using BridaNia.Model.Logic;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Common.FeatureManagement;
    using MetaModel = BridaNia.MetaModel;
    using ModelFeatures = BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Merge;

    public static partial class Nodes
    {
    public sealed partial class Download : AbstractTerminalNode<
          Download,
          Flows.Flow.Kind,
          ServiceStudio.Model.AbstractNodeKind<Nodes.Download.Kind>,
          Model.AllowedNodeLinkType.OnlyAssociationLinks
      >,
      BridaNia.Model.Logic.Nodes.IDownloadNode
    {
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); } }

        T IFlowNode.CreateMetadata<T>(string name, string managedBy) { return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy); }

        IEnumerable<ITextResource> IFlowNode.TextResources
        {
            get
            {
                var textResources = this.TextResources?.Resources;
                // Returns an empty sequence instead of null when the node has no text resources.
                return textResources ?? Enumerable.Empty<ITextResource>();
            }
        }

        void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the API culture value to a CultureInfo before delegating.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
    }
    }
}
