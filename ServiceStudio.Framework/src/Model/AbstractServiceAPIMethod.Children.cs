// A member cut from AbstractServiceAPIMethod.ScopeCacheAndScopeEntry.cs: Flows.AbstractServiceAPIMethod.Children, another design's form (over base.Children,
// which exists nowhere on the base flow) of the ReferedObjects that the built class holds (AbstractServiceAPIMethod.cs). Left out
// of the build.
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractServiceAPIMethod
        {
            /// <summary>
            /// Yields the base children first and then the folder, which is skipped while it is
            /// null, so a method without a folder lists only the base children.
            /// </summary>
            public IEnumerable<AbstractObject> Children
            {
                get { foreach (AbstractObject child in base.Children) { yield return child; } if (_folder != null) yield return _folder; }
            }
        }
    }
}
