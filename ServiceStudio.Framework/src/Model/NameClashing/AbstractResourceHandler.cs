/*
 * Resources reserve no names. Each call returns a new empty list, so a resource name never clashes
 * through this handler.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractResourceHandler : AutoRegistryNameClashHandler<AbstractResourceHandler, AbstractResource, AbstractObject> 
    {
		public override IEnumerable<string> GetNamesToNameClash(AbstractResource clashAgainst, AbstractObject parent)
        {
            return new List<string>();
        }
    }
}
