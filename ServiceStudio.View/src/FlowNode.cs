/*
 * Plain value type with no logic describing one drawn flow node: position, flags, attributes and
 * decorations; as a struct it is copied on each assignment.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// A node of a flow as the flow view draws it.
    /// </summary>
    public struct FlowNode
    {
        public string key { get; set; }
        public string displayName { get; set; }
        public string nameForEditing { get; set; }
        public string iconPath { get; set; }
        public string iconGeneration { get; set; }
        /// <summary>
        /// Coordinates are doubles, so they can be fractional; a node whose position is never set
        /// sits at 0, 0.
        /// </summary>
        public double x { get; set; }
        public double y { get; set; }
        public FlowNodeType objectType { get; set; }
        public bool isDisabled { get; set; }
        public bool isReadOnly { get; set; }
        public bool isReminder { get; set; }
        public string identifierAttributeKey { get; set; }
        public EntityNodeAttribute[] attributes { get; set; }
        public ViewDecoration[] decorations { get; set; }
        public NodeErrorState errorState { get; set; }
        public LinkCreationInfo linkCreationInfo { get; set; }
    }
}
