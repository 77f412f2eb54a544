namespace ServiceStudio.Model.Interfaces {
    /// <summary>
    /// Denotes something that has a content kind. Right now, widgets, themes and emails.
    /// </summary>
    public interface IWebContentNode {
        /// <summary>
        /// The content kind used to decide what may be placed inside this node.
        /// </summary>
        ICommonWebContentNodeKind CommonWebContentNodeKind { get; }

        /// <summary>
        /// The links that leave this node in its flow.
        /// </summary>
        ISSCollection<AbstractLink> Links { get; }
    }
}
