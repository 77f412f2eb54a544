namespace ServiceStudio.Model
{
    public abstract partial class AbstractNode
    {
        /// <summary>
        /// The node kind of this node; it is also its <see cref="AbstractObject.AbstractObjectKind"/>.
        /// </summary>
        public abstract AbstractNodeKind AbstractNodeKind { get; }
    }
}
