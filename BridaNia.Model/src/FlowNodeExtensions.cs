namespace BridaNia.Model {
    /// <summary>
    /// Layout helpers for nodes that plug-ins add to flows.
    /// </summary>
    public static class FlowNodeExtensions {
        /// <summary>
        /// The distance between two rows of a flow, as the model lays out flow nodes (ESpaceServices' rows
        /// are 1773 units apart).
        /// </summary>
        private const int RowSpacing = 1773;

        /// <summary>
        /// The distance between two columns of a flow.
        /// </summary>
        private const int ColumnSpacing = 1773; // chosen: the tree holds no value for this (the row spacing)

        /// <summary>
        /// Puts node one row under reference, in the same column, and returns node.
        /// </summary>
        public static T Below<T>(this T node, IFlowNode reference) where T : IFlowNode {
            node.HorizontalPosition = reference.HorizontalPosition;
            node.VerticalPosition = reference.VerticalPosition + RowSpacing;
            return node;
        }

        /// <summary>
        /// Puts node one row over reference, in the same column, and returns node.
        /// </summary>
        public static T Above<T>(this T node, IFlowNode reference) where T : IFlowNode {
            node.HorizontalPosition = reference.HorizontalPosition;
            node.VerticalPosition = reference.VerticalPosition - RowSpacing;
            return node;
        }

        /// <summary>
        /// Puts node one column right of reference, in the same row, and returns node. Nodes
        /// without a position in the flow (a comment that is not a flow node) are left where they are.
        /// </summary>
        public static T ToTheRightOf<T>(this T node, IFlowNode reference) where T : IObjectSignature {
            if (node is IFlowNode flowNode) {
                flowNode.HorizontalPosition = reference.HorizontalPosition + ColumnSpacing;
                flowNode.VerticalPosition = reference.VerticalPosition;
            }
            return node;
        }
    }
}
