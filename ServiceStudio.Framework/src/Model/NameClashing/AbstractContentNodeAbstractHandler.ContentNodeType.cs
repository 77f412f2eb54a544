/*
 * Base class for name-clash handlers of content nodes. A concrete handler passes itself as
 * ConcreteType. This class fixes the handled type to ContentNodeType and the parent type to
 * AbstractFlow. It reports as clashes the names that NameClashHandler.GetAllNamesInsideObj returns
 * for the parent.
 */
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;

namespace ServiceStudio.Model.NameClashing
{
    public abstract class AbstractContentNodeAbstractHandler<ConcreteType, ContentNodeType> : AbstractContentNodeAbstractHandler<ConcreteType>
        where ConcreteType : AbstractContentNodeAbstractHandler<ConcreteType, ContentNodeType>, new()
        where ContentNodeType : Nodes.AbstractContentNode
    {
        public override IEnumerable<string> GetNamesToNameClash(AbstractObject clashAgainst, AbstractObject parent)
        {
            return NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst);
        }

        public sealed override System.Type Type
        {
            get { return typeof(ContentNodeType); }
        }

        /// <summary>
        /// Type and ParentType are sealed, so a subclass cannot change the node type or the parent
        /// type it is registered for.
        /// </summary>
        public sealed override System.Type ParentType
        {
            get { return typeof(AbstractFlow); }
        }

    }
}
