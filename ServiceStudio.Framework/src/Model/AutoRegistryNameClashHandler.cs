/*
 * Base for name clash handlers that register themselves with NameClashHandler as they are
 * constructed; subclasses supply the handled type, its parent type and the names to test for
 * clashes.
 */
using System;

namespace ServiceStudio.Model
{
    public abstract class AutoRegistryNameClashHandler<ConcreteNameclashHandler> : AutoRegistryType<ConcreteNameclashHandler> , INameClashHandler
        where ConcreteNameclashHandler : AutoRegistryNameClashHandler<ConcreteNameclashHandler>, new()
    {
        public abstract Type Type { get; }
        public abstract Type ParentType { get; }

        protected AutoRegistryNameClashHandler()
        {
            // Registration runs before the subclass constructor body does.
            NameClashHandler.Register(this);
        }

        public virtual bool IsSingleHandler { get { return false; } }

        public abstract System.Collections.Generic.IEnumerable<string> GetNamesToNameClash(AbstractObject clashAgainst, AbstractObject parent);
    }
}
