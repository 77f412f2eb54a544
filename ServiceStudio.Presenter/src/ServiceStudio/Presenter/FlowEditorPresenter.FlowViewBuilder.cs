/*
 * Builds a cached view model of a flow from the model flow: the nodes, links and entity attributes
 * it holds, plus a dictionary from key strings to model objects. Reading either cached property
 * calls RefreshMergedFlow. Under a lock, it rebuilds only when the flow's ViewGeneration differs
 * from the one last built and the flow is loaded. A rebuild walks the nodes in order. VisitNode
 * sends each node to the entity, comment or general visitor. Each node's links are visited right
 * after it, and all keys are added to one new dictionary. The links then pass through the
 * presenter's suggestion filter before the view Flow is assembled. InvalidateCache only resets the
 * remembered generation, so the actual rebuild happens lazily on the next read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Links;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.ProcessNodes;
using ServiceStudio.View;
using ServiceStudio.UserSettings;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;

using Model = ServiceStudio.Model;
using Comment = ServiceStudio.Model.Nodes.Comment;

namespace ServiceStudio.Presenter
{
    public sealed partial class FlowEditorPresenter
    {
        /// <summary>
        /// Responsible for caching the view flow model and the objects indexed by key.
        /// </summary>
        private class FlowViewBuilder
        {
            private readonly FlowEditorPresenter _presenter;
            
            /// <summary>
            /// Starts at -1, so the first read after the flow is loaded always builds the cache.
            /// </summary>
            private long _viewGeneration = -1;
            /// <summary>
            /// Stays null until the first build succeeds, so a read before the flow is loaded
            /// returns null. Each rebuild assigns a new dictionary rather than clearing this one.
            /// </summary>
            private Dictionary<string, AbstractObject> _nodesAndLinks;
            /// <summary>
            /// Replaced by a new object on each rebuild, so a caller holding an earlier instance
            /// keeps that older snapshot.
            /// </summary>
            private global::ServiceStudio.View.Flow _mergedFlow;

            public FlowViewBuilder(FlowEditorPresenter presenter)
            {
                _presenter = presenter;
            }

            /// <summary>
            /// Repeated reads return the same instance until the flow's generation changes or the
            /// cache is invalidated.
            /// </summary>
            public global::ServiceStudio.View.Flow CachedFlowView
            {
                get
                {
                    RefreshMergedFlow();
                    return _mergedFlow;
                }
            }

            /// <summary>
            /// Returns the builder's own dictionary, not a copy. Entity attribute keys are in it as
            /// well as node and link keys.
            /// </summary>
            public Dictionary<string, AbstractObject> CachedObjectsByKey
            {
                get
                {
                    RefreshMergedFlow();
                    return _nodesAndLinks;
                }
            }

            /// <summary>
            /// Nothing is rebuilt here. The rebuild happens on the next read of CachedFlowView or
            /// CachedObjectsByKey.
            /// </summary>
            public void InvalidateCache()
            {
                // -1 never equals a real generation, so the next read rebuilds.
                _viewGeneration = -1;
            }

            /// <summary>
            /// Only the entity visitor receives the dictionary, because it is the one visitor that
            /// adds extra keys (its attributes). Entity nodes decide link creation on their own
            /// rules. Comments and other nodes share one rule.
            /// </summary>
            private global::ServiceStudio.View.FlowNode VisitNode(AbstractNode node, Dictionary<string, AbstractObject> nodesAndLinksData)
            {
                switch (node)
                {
                    case DiagramEntity diagramEntity: // Entity Diagram
                        return VisitDiagramEntityNode(diagramEntity, nodesAndLinksData);
                    default:
                        {
                            // A node can start a link only when it is editable and allows more
                            // outgoing links. For example, a read-only node or one whose outgoing
                            // links are used up gets canCreateLinks false.
                            var canCreateLinks = _presenter.CanEditObject(node) && node.MoreOutLinksAllowed();
                            return node switch
                            {
                                Comment comment => VisitCommentNode(comment, canCreateLinks),
                                _ => VisitFlowNode(node, canCreateLinks),
                            };
                        }
                }
            }

            /// <summary>
            /// The lock makes the generation check and the rebuild one step, so two overlapping
            /// reads cannot both rebuild or read a half-filled cache.
            /// </summary>
            private void RefreshMergedFlow()
            {
                // Rebuilds only for a new generation and only once the flow is loaded. Before
                // loading, the previous, possibly null, cache is returned.
                lock (this)
                {
                    if (_viewGeneration != _presenter.abstractFlow.ViewGeneration && _presenter.abstractFlow.IsLoaded)
                    {
                        _viewGeneration = _presenter.abstractFlow.ViewGeneration;

                        var abstractFlowNodes = _presenter.abstractFlow.Nodes;
                        // The node array has one slot per flow node, in the order of the flow's
                        // Nodes. Links are collected in the same node order, each node's links
                        // following that node.
                        var nodesCountTotal = abstractFlowNodes.Count();
                        var nodes = new global::ServiceStudio.View.FlowNode[nodesCountTotal];
                        var links = new List<global::ServiceStudio.View.FlowLink>();
                        var nodesAndLinksData = new Dictionary<string, AbstractObject>();

                        for (int nodeIndex = 0; nodeIndex < nodesCountTotal; nodeIndex++)
                        {
                            AbstractNode abstractNode = abstractFlowNodes.ElementAt(nodeIndex);
                            // Dictionary.Add throws on a duplicate key, so node, link and
                            // attribute keys must be unique within one flow.
                            nodesAndLinksData.Add(abstractNode.Key.ToString(), abstractNode);
                            // The node's own key is already in the dictionary before it is
                            // visited. An entity node adds its attribute keys during this call.
                            nodes[nodeIndex] = VisitNode(abstractNode, nodesAndLinksData);

                            foreach (AbstractLink link in abstractNode.Links)
                            {
                                // Each link is reached only through its source node's Links, so it
                                // is registered and visited once.
                                nodesAndLinksData.Add(link.Key.ToString(), link);
                                links.Add(VisitLink(link));
                            }
                        }

                        // Published before the suggestion filter runs. The filter calls
                        // CanStartFlow, which reads this dictionary through the presenter, and an
                        // empty generation check then passes with no recursion.
                        _nodesAndLinks = nodesAndLinksData;
                        // When the filter's single start-to-end case applies, the returned list
                        // holds the same link object, now marked. Otherwise the same links come
                        // back. ToList gives a fresh list either way.
                        links = _presenter.suggestionMenuCoordinator.FilterLinksForSuggestions(links).ToList();

                        // The kind is computed once and reused. Because of the short-circuit, the
                        // two attribute settings are read only for entity diagrams, and every
                        // other kind gets false.
                        global::ServiceStudio.View.FlowKind kind = GetFlowKind(_presenter.abstractFlow);

                        // nodeSuggestionsEnabled takes whatever state the suggestions manager last
                        // computed. The manager's state is set in its constructor and updated by
                        // RefreshSuggestionsState; it is not recomputed here.
                        _mergedFlow = new global::ServiceStudio.View.Flow
                        {
                            nodes = nodes,
                            links = links.ToArray(),
                            isGridVisible = _presenter.IsShowingGrid,
                            nodeSuggestionsEnabled = _presenter.suggestionMenuCoordinator.SuggestionsEnabled,
                            kind = kind,
                            useRichTextEditor = _presenter.UseRichTextEditor,
                            displayAttributeTypes = kind == global::ServiceStudio.View.FlowKind.EntityDiagram && Settings.Instance.ShouldDisplayEntityAttributeTypes(_presenter.abstractFlow.OwnerESpace.Key.ToString(), _presenter.abstractFlow.Key.ToString()),
                            hideAttributes = kind == global::ServiceStudio.View.FlowKind.EntityDiagram && Settings.Instance.ShouldHideEntityAttributes(_presenter.abstractFlow.OwnerESpace.Key.ToString(), _presenter.abstractFlow.Key.ToString())
                        };
                    }
                }
            }
            
            /// <summary>
            /// Gets the graph rendering type for a given flow object.
            /// </summary>
            private static global::ServiceStudio.View.FlowKind GetFlowKind(AbstractFlow flow)
            {
                // WebFlow in the first case is the type imported from Flows, so it is tested
                // before the NRFlows web flow. An NRFlows web flow in a non-reactive eSpace maps
                // to Mobile. Any other flow becomes ClientAction or ServerAction depending on
                // whether it sits inside a screen or client-side context.
                return flow switch
                {
                    WebFlow => global::ServiceStudio.View.FlowKind.Web,
                    EntityDiagram => global::ServiceStudio.View.FlowKind.EntityDiagram,
                    Model.NRFlows.WebFlow reactiveWebFlow => reactiveWebFlow.OwnerESpace.IsReactiveEspace
                        ? global::ServiceStudio.View.FlowKind.ReactiveWeb
                        : global::ServiceStudio.View.FlowKind.Mobile,
                    _ => flow.IsInsideScreenOrClientSideContext() ? global::ServiceStudio.View.FlowKind.ClientAction : global::ServiceStudio.View.FlowKind.ServerAction
                };
            }

            /// <summary>
            /// A relationship carries its attribute's index within the parent sequence. Any other
            /// link gets -1.
            /// </summary>
            private int GetAttributePositionIndex(AbstractLink link) => link is Relationship relationship ? relationship.Attribute.GetIndexInParentSequence() : -1;

            /// <summary>
            /// Gets the View rendering type of a certain FlowObject.
            /// </summary>
            private global::ServiceStudio.View.FlowLinkType GetFlowLinkType(AbstractLink link)
            {
                // A relationship's type combines its delete rule with whether the attribute is the
                // identifier. For example, Delete on an identifier attribute gives
                // IdentifierDelete, and Ignore on any other attribute gives Ignore. All other
                // links go through the kind-based overload.
                switch (link)
                {
                    case Relationship relationship:
                        var isIdentifier = relationship.Attribute.IsIdentifierAttribute;
                        var deleteRule = relationship.Attribute.DeleteRule;
                        switch (deleteRule)
                        {
                            case DeleteRule.Protect:
                                return isIdentifier ? global::ServiceStudio.View.FlowLinkType.IdentifierProtect : global::ServiceStudio.View.FlowLinkType.Protect;
                            case DeleteRule.Delete:
                                return isIdentifier ? global::ServiceStudio.View.FlowLinkType.IdentifierDelete : global::ServiceStudio.View.FlowLinkType.Delete;
                            case DeleteRule.Ignore:
                                return isIdentifier ? global::ServiceStudio.View.FlowLinkType.IdentifierIgnore : global::ServiceStudio.View.FlowLinkType.Ignore;
                        }
                        // Any delete rule not listed throws while the flow is being built.
                        throw new InvalidOperationException(StringResources.LookupString(64425) + deleteRule.ToString());
                    default:
                        // The target node is passed so that a link into a ConditionalStart can be
                        // recognised as an implicit link.
                        var type = GetFlowLinkType(link.AbstractLinkKind, link.SourceNode, link.TargetNode);

                        // Only navigation links already classified as Linked are refined by
                        // status. For example, a Pending navigation becomes
                        // IsActionConditionPending.
                        if (type == global::ServiceStudio.View.FlowLinkType.Linked
                            && link is Navigation navigation)
                        {
                            // Statuses that are neither Active nor Pending are shown as disabled.
                            return navigation.Status == NavigationLinkStatus.Active
                                ? global::ServiceStudio.View.FlowLinkType.Linked
                                : navigation.Status == NavigationLinkStatus.Pending ?
                                  global::ServiceStudio.View.FlowLinkType.IsActionConditionPending :
                                  global::ServiceStudio.View.FlowLinkType.Unlinked;
                        }

                        return type;
                }
            }

            /// <summary>
            /// The cases are checked in order. A comment link kind is matched by reference to its
            /// single instance. Any link from a node inside a screen flow is Linked, whatever its
            /// target. When called from GetLinkCreationInfo, targetNode is null, so the
            /// ConditionalStart case cannot match there.
            /// </summary>
            private global::ServiceStudio.View.FlowLinkType GetFlowLinkType(AbstractLinkKind linkKind, AbstractNode sourceNode, AbstractNode? targetNode = null)
            {
                return linkKind switch
                {
                    _ when ReferenceEquals(linkKind, AbstractLinkKind<Model.Links.Comment.Kind>.Instance) => global::ServiceStudio.View.FlowLinkType.Comment,
                    _ when sourceNode.Parent is AbstractScreenFlow => global::ServiceStudio.View.FlowLinkType.Linked,
                    _ when targetNode is ConditionalStart => global::ServiceStudio.View.FlowLinkType.ConditionalImplicitLink, // Check if this is implicit link
                    _ => global::ServiceStudio.View.FlowLinkType.ActionFlow,
                };
            }

            /// <summary>
            /// Determines the beacon shown on a link.
            /// </summary>
            /// <param name="link">The link to evaluate</param>
            /// <returns>Beacon type for the link</returns>
            private global::ServiceStudio.View.BeaconType GetBeaconType(AbstractLink link)
            {
                // The suggestion filter can still set AutoSuggestion later on the single
                // start-to-end link, whatever this returns.
                if (FlowSuggestions.IsSelectableLink(link))
                {
                    return global::ServiceStudio.View.BeaconType.AutoSuggestion;
                }
                return global::ServiceStudio.View.BeaconType.None;
            }

            private global::ServiceStudio.View.FlowLink VisitLink(AbstractLink link)
            {
                // nameForEditing starts as the display name. A Condition with a label uses the
                // label instead, so the two fields can differ.
                string? newLink = link.DisplayName;
                global::ServiceStudio.View.Decoration decorations = global::ServiceStudio.View.Decoration.None;

                // Links get decorations only during a merge. Outside one they stay None. Node
                // decorations, by contrast, are always computed.
                if (_presenter.MergeContext.IsMerge())
                {
                    decorations = link.GetDecoration(_presenter);
                }

                if (link is Condition condition && condition.Label != null)
                {
                    newLink = condition.Label;
                }

                // These key strings are the same ones stored in the dictionary, so keys the view
                // reports back resolve through NodesAndLinks.
                var linkWithId = new global::ServiceStudio.View.FlowLink
                {
                    key = link.Key.ToString(),
                    displayName = link.DisplayName,
                    nameForEditing = newLink,
                    sourceKey = link.SourceNode.Key.ToString(),
                    targetKey = link.TargetNode.Key.ToString(),
                    attributePositionIndex = GetAttributePositionIndex(link),
                    decorations = decorations.ToView(),
                    objectType = GetFlowLinkType(link),
                    beaconType = GetBeaconType(link)
                };

                return linkWithId;
            }

            /// <summary>
            /// Any error state other than Warning or Error, including values not listed, is shown
            /// as Valid.
            /// </summary>
            private global::ServiceStudio.View.NodeErrorState GetFlowInfoStatusType(global::ServiceStudio.View.ErrorState errorState) => errorState switch
            {
                global::ServiceStudio.View.ErrorState.Warning => global::ServiceStudio.View.NodeErrorState.Warning,
                global::ServiceStudio.View.ErrorState.Error => global::ServiceStudio.View.NodeErrorState.Error,
                _ => global::ServiceStudio.View.NodeErrorState.Valid,
            };

            /// <summary>
            /// The pair is (icon path, icon generation). Two empty strings mean the node has no
            /// icon.
            /// </summary>
            private Pair<string, string> GetBinaryPath(AbstractNode node, global::ServiceStudio.View.IWebView webView)
            {
                // A URL takes precedence over a binary. Only binaries carry a checksum, used as
                // the icon generation so a change reloads the image.
                if (node.Icon.URL != null)
                    return Pair.Create(node.Icon.URL, string.Empty);
                else if (node.Icon.Binary != null)
                    return Pair.Create(webView.GetBinaryPath(node.Icon.Binary), node.Icon.ByteChecksum);
                else
                    return Pair.Create(string.Empty, string.Empty);
            }

            private global::ServiceStudio.View.FlowNode VisitDiagramEntityNode(DiagramEntity diagramEntity, Dictionary<string, AbstractObject> nodesAndLinksData)
            {
                // If the entity has no identifier attribute, the key is null. That disables link
                // creation and leaves identifierAttributeKey null.
                AbstractEntityAttribute? identifierNode = diagramEntity.Entity.EntityAttributes.FirstOrDefault(x => x.IsIdentifierAttribute);
                BridaNia.ObjectKeys.ObjectKey? identifierNodeKey = identifierNode == null ? null : identifierNode.Key;

                // Relationships can be drawn only from an editable entity that has an identifier
                // attribute.
                bool canCreateLinks = _presenter.CanEditObject(diagramEntity) && identifierNodeKey != null;

                // Entity links are always offered as IdentifierProtect, with no label, whatever
                // the entity's attributes.
                global::ServiceStudio.View.LinkCreationInfo linkCreationInfo = GetLinkCreationInfo(diagramEntity, canCreateLinks);

                Pair<string, string> binaryPairNode = GetBinaryPath(diagramEntity, _presenter.flowView);

                // This runs lazily. It is evaluated once by ToArray below, and that is when the
                // attribute keys are added to the dictionary.
                var attributesData = diagramEntity.Entity.EntityAttributes.Select(entityAttribute =>
                {
                    string entityAttributeKeyString = entityAttribute.Key.ToString();
                    // The Add runs inside Select, so enumerating attributesData a second time
                    // would add the same keys again and throw. Only the single ToArray call keeps
                    // this working.
                    nodesAndLinksData.Add(entityAttributeKeyString, entityAttribute);
                    return new global::ServiceStudio.View.EntityNodeAttribute()
                    {
                        key = entityAttributeKeyString,
                        displayName = entityAttribute.DisplayName,
                        iconPath = entityAttribute.Icon.URL,
                        type = entityAttribute.AttributeType?.DisplayNameForESpaceTree
                    };
                });

                // Unlike other nodes, entity nodes set no errorState, decorations or
                // nameForEditing here, so those keep their default values.
                global::ServiceStudio.View.FlowNode flowNode = new global::ServiceStudio.View.FlowNode()
                {
                    key = diagramEntity.Key.ToString(),
                    displayName = diagramEntity.DisplayName,
                    iconPath = binaryPairNode.First,
                    iconGeneration = binaryPairNode.Second,
                    x = diagramEntity.X,
                    y = diagramEntity.Y,
                    isDisabled = diagramEntity.IsDisabled,
                    objectType = global::ServiceStudio.View.FlowNodeType.EntityNode,
                    identifierAttributeKey = identifierNodeKey != null ? identifierNodeKey.ToString() : null,
                    attributes = attributesData.ToArray(),
                    isReadOnly = diagramEntity.Entity.IsReadOnly,
                    linkCreationInfo = linkCreationInfo
                };

                return flowNode;
            }

            /// <summary>
            /// The decoration is computed in every context. The error state stays Valid whenever
            /// the presenter is in a merge.
            /// </summary>
            private global::ServiceStudio.View.FlowNode VisitFlowNode(AbstractNode flowNode, bool canCreateLinks)
            {
                Pair<string, string> binaryPairNode = GetBinaryPath(flowNode, _presenter.flowView);
                global::ServiceStudio.View.LinkCreationInfo linkCreationInfo = GetLinkCreationInfo(flowNode, canCreateLinks);

                global::ServiceStudio.View.NodeErrorState errorState = global::ServiceStudio.View.NodeErrorState.Valid;

                global::ServiceStudio.View.Decoration decoration = flowNode.GetDecoration(_presenter);

                // Errors are shown only outside a merge.
                if (_presenter.MergeContext.IsNone())
                    errorState = GetFlowInfoStatusType(flowNode.GetErrorState(_presenter.Aggregator));

                global::ServiceStudio.View.FlowNode flowNodeWithId = new global::ServiceStudio.View.FlowNode()
                {
                    key = flowNode.Key.ToString(),
                    displayName = flowNode.DisplayName,
                    nameForEditing = flowNode.DisplayName,
                    x = flowNode.X,
                    y = flowNode.Y,
                    iconPath = binaryPairNode.First,
                    iconGeneration = binaryPairNode.Second ,
                    errorState = errorState,
                    isDisabled = flowNode.IsDisabled,
                    linkCreationInfo = linkCreationInfo,
                    decorations = decoration.ToView(),
                    objectType = global::ServiceStudio.View.FlowNodeType.NormalFlowNode
                };
                return flowNodeWithId;
            }

            /// <summary>
            /// When links cannot be created, the label and type keep their defaults. Otherwise they
            /// describe the next link the node would create, and the type is derived without a
            /// target node.
            /// </summary>
            private global::ServiceStudio.View.LinkCreationInfo GetLinkCreationInfo(AbstractNode node, bool canCreateLinks)
            {
                var linkCreationInfo = new global::ServiceStudio.View.LinkCreationInfo
                {
                    canCreateLink = canCreateLinks
                };
                if (canCreateLinks)
                {
                    var nextLink = node.GetNextLinkKindAndDisplayName();
                    linkCreationInfo.linkLabel = nextLink.Second;
                    linkCreationInfo.linkType = GetFlowLinkType(nextLink.First, node);
                }
                return linkCreationInfo;
            }

            /// <summary>
            /// Gets <see cref="global::ServiceStudio.View.LinkCreationInfo"/> for edges between Entities on Diagrams
            /// </summary>
            private global::ServiceStudio.View.LinkCreationInfo GetLinkCreationInfo(DiagramEntity diagramEntity, bool canCreateLinks)
            {
                return new global::ServiceStudio.View.LinkCreationInfo
                {
                    canCreateLink = canCreateLinks,
                    linkType = global::ServiceStudio.View.FlowLinkType.IdentifierProtect,
                };
            }

            /// <summary>
            /// Unlike VisitFlowNode, the comment's error state is computed even during a merge. The
            /// comment text, not a name, is used both for display and for editing.
            /// </summary>
            private global::ServiceStudio.View.FlowNode VisitCommentNode(Comment comment, bool canCreateLinks)
            {
                var linkCreationInfo = GetLinkCreationInfo(comment, canCreateLinks);
                var decoration = comment.GetDecoration(_presenter);

                var commentText = comment.Text;
                // Reads the live feature flag, not the presenter's UseRichTextEditor copy taken at
                // the last refresh.
                if (FeaturesProvider.Values.RichTextEditorComments)
                {
                    // Turns <br> into newlines and whitespace runs into repeated resource strings.
                    // A null text stays null.
                    commentText = GetCommentWithHeaders(commentText);
                }

                global::ServiceStudio.View.FlowNode commentWithId = new global::ServiceStudio.View.FlowNode()
                {
                    key = comment.Key.ToString(),
                    displayName = commentText,
                    nameForEditing = commentText,
                    x = comment.X,
                    y = comment.Y,
                    errorState = GetFlowInfoStatusType(comment.GetErrorState(_presenter.Aggregator)),
                    linkCreationInfo = linkCreationInfo,
                    decorations = decoration.ToView(),
                    objectType = global::ServiceStudio.View.FlowNodeType.CommentFlowNode,
                    isReminder = comment.IsReminder
                };

                return commentWithId;
            }
        }
    }
}
