/*
 * Describes the web block kind to the model: its properties and child collections, an icon, and
 * how a new block is built from a block instance widget. It also declares three conversions from a
 * web block to reference kinds, plus scope cache and scope entry subclasses that add nothing
 * beyond their base classes. The Kind members are iterators and expression-bodied overrides, so
 * each read of Properties or Children yields its items afresh rather than returning a stored list.
 */
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        public sealed partial class WebBlock :
            AbstractWebInteractiveContentNode,
            IClientWebBlock,
            IObjectWithUnusedParametersWarning
        {
            public sealed partial class Kind : AbstractWebInteractiveContentNodeKind<Kind>, IWebBlockKind
            {
                /// <summary>
                /// Pairs each property descriptor with its metadata and yields the thirteen pairs
                /// in a fixed order; a new property needs both a descriptor and a metadata field
                /// and an entry here.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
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
                }

                /// <summary>
                /// The empty collection expression means a web block declares no runtime
                /// properties, so callers iterating this get nothing.
                /// </summary>
                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => [];

                /// <summary>
                /// Yields the metadata of each of the block's eighteen child collections, from
                /// links and widgets through event handlers to custom events; a collection not
                /// listed here is not reported as a child.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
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

                /// <summary>
                /// Builds a new web block from a widget that instantiates one. The referer is cast
                /// to a WebBlockInstance and throws if it is any other kind. The block is created
                /// in the flow that holds the instance's owner and takes the instance's name, then
                /// placed within that flow.
                /// </summary>
                public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, ServiceStudio.Presenter.IPresenter targetPresenter)
                {
                    NRWebWidgets.WebBlockInstance refBlock = (NRWebWidgets.WebBlockInstance)referer;
                    // The owner's parent is cast to a WebFlow, so an instance whose owner sits
                    // elsewhere throws here instead of creating a block.
                    WebBlock webBlock = new WebBlock((NRFlows.WebFlow)((IObject)refBlock.Owner).AsAbstractObject.GetParent(), refBlock.Name);
                    // Reads the new block's Parent as an AbstractFlow, so it depends on the
                    // constructor having attached the block to the flow; only this single node is
                    // arranged.
                    FlowArrange.ArrangeNodesInFlow((AbstractFlow)webBlock.Parent, webBlock.ToEnumerable<AbstractNode>());
                    return webBlock;
                }

                /// <summary>
                /// Runs once before Kind is first used, so every web block shares one icon loaded
                /// from this image path.
                /// </summary>
                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/WebBlock.ico");
                }
            }

            /// <summary>
            /// Maps a web block to a reference web block; the base class is given only the source
            /// and target kinds.
            /// </summary>
            public sealed class FromWebBlockToReferenceWebBlockConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromWebBlockToReferenceWebBlockConversion>
            {
                public override AbstractObjectKind SourceKind => Kind.Instance;
                public override AbstractObjectKind TargetKind => ReferenceWebBlock.Kind.Instance;
            }

            /// <summary>
            /// TargetKind names the reference web flow kind while PerceivedTargetKind reports a
            /// reference web block, so the converted element is shown as a block though its target
            /// kind is the flow kind.
            /// </summary>
            public sealed class FromWebBlockToReferenceWebFlowConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementParentConversion<FromWebBlockToReferenceWebFlowConversion>
            {
                public override AbstractObjectKind SourceKind => Kind.Instance;
                public override AbstractObjectKind TargetKind => ReferenceWebFlow.Kind.Instance;
                public override AbstractObjectKind PerceivedTargetKind => ReferenceWebBlock.Kind.Instance;
            }

            /// <summary>
            /// Converts to the generic Reference kind, yet reports a reference web block as the
            /// perceived target, as the flow conversion does.
            /// </summary>
            public sealed class FromWebBlockToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromWebBlockToReferenceConversion>
            {
                public override AbstractObjectKind SourceKind => Kind.Instance;
                public override AbstractObjectKind TargetKind => Reference.Kind.Instance;
                public override AbstractObjectKind PerceivedTargetKind => ReferenceWebBlock.Kind.Instance;
            }

            /// <summary>
            /// Scope cache for a web block; Owner recasts the base class's owner to WebBlock.
            /// </summary>
            private class WebBlockScopeCache : AbstractWebInteractiveContentNodeScopeCache
            {
                private WebBlock Owner => (WebBlock)owner;

                public WebBlockScopeCache(WebBlock owner)
                    : base(owner)
                {
                }

                /// <summary>
                /// Entries specific to web blocks would be added after the base call, which fills
                /// in the inherited entries.
                /// </summary>
                protected override void AddEntries()
                {
                    // Call base cache entries
                    base.AddEntries();
                }
            }

            /// <summary>
            /// Scope entry tied to a web block; Owner casts OwnerObject to WebBlock and throws if
            /// the entry was built for another type.
            /// </summary>
            private class WebBlockScopeEntry : AbstractWebInteractiveContentNodeScopeEntry
            {
                private WebBlock Owner => (WebBlock)OwnerObject;

                public WebBlockScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, WebBlock owner)
                    : base(parent, context, owner)
                {
                }
            }
        }
    }
}
