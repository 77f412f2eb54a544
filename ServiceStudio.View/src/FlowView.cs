/*
 * Enums and delegate signatures between a flow diagram view and its owner, with nodes and links
 * named by string keys. Each bool check, such as CanCreateLink, CanDropLinkOverNode or
 * CanDropNodeOverLink, has a void action counterpart with the same parameters, so a check and its
 * action take the same arguments.
 */
namespace ServiceStudio.View {
	public enum FlowKind {
		ClientAction,
		ServerAction,
		EntityDiagram,
		ReactiveWeb,
		Mobile,
		Web
	}

	/// <summary>
	/// Passed with a link key and a node key to the drop-over-node delegates, telling which end of
	/// the link is meant.
	/// </summary>
	public enum FlowLinkSelectionMark {
		Source,
		Target
	}

	public enum FlowLinkType {
		ActionFlow,
		Comment,
		Linked,
		Unlinked,
		ActionLinked,
		PreEventListener,
		Protect,
		IdentifierProtect,
		Delete,
		IdentifierDelete,
		Ignore,
		IdentifierIgnore,
		// chosen: the tree holds no value for this
		ConditionalImplicitLink,
		IsActionConditionPending
	}

	public enum FlowNodeType {
		NormalFlowNode,
		CommentFlowNode,
		EntityNode
	}

	public delegate void FlowViewAiCancelPrepareSuggestionsEventHandler();
	public delegate void FlowViewAiCancelRequestOrCloseSuggestionsEventHandler();
	/// <summary>
	/// The AI suggestion delegates name a spot by the node keys before and after it.
	/// </summary>
	public delegate void FlowViewAiPrepareSuggestionsEventHandler(string nodeKeyBefore, string nodeKeyAfter);
	/// <summary>
	/// Takes two coordinate pairs as doubles: one for the popup and one for the suggestion.
	/// </summary>
	public delegate void FlowViewAiRequestSuggestionsEventHandler(string nodeKeyBefore, string nodeKeyAfter, double popupPositionX, double popupPositionY, double suggestionPositionX, double suggestionPositionY);
	public delegate string FlowViewAiSuggestionGetAutoSuggestionLinkEventHandler();
	public delegate bool FlowViewCanCreateLinkEventHandler(string sourceNodeKey, string targetNodeKey);
	public delegate bool FlowViewCanDropLinkOverNodeEventHandler(string linkKey, string nodeKey, FlowLinkSelectionMark mark);
	/// <summary>
	/// Carries the drop point as doubles, the same arguments DropNodeOverLink receives.
	/// </summary>
	public delegate bool FlowViewCanDropNodeOverLinkEventHandler(string nodeKey, string linkKey, double dropPositionX, double dropPositionY);
	public delegate void FlowViewCommentHyperlinkClickedEventHandler(string url);
	public delegate void FlowViewCommentTextSelectionEndedEventHandler();
	public delegate void FlowViewCommentTextSelectionStartedEventHandler();

	public delegate void FlowViewCreateLinkEventHandler(string sourceNodeKey, string targetNodeKey);


	public delegate void FlowViewDropLinkOverNodeEventHandler(string linkKey, string nodeKey, FlowLinkSelectionMark mark);
	public delegate void FlowViewDropNodeOverLinkEventHandler(string nodeKey, string linkKey, double dropPositionX, double dropPositionY);
	public delegate void FlowViewEmptyFlowDocLinkClickedEventHandler();
	public delegate void FlowViewFlowObjectDoubleClickedEventHandler(string nodeKey);
	public delegate void FlowViewFlowObjectLabelChangedEventHandler(string nodeKey, string label);
	public delegate Flow FlowViewGetFlowEventHandler();
	/// <summary>
	/// Several moved nodes arrive together as one array in a single call.
	/// </summary>
	public delegate void FlowViewNodesMovedEventHandler(FlowNodePosition[] changedNodes);
	public delegate void FlowViewSelectForwardNodesEventHandler(string nodeKey);
	public delegate string FlowViewGetNodeKeyForStarsAnimationEventHandler();
}
