// A member cut from AbstractClientScreenActionFlow.cs: NRFlows.AbstractSystemClientAction.GetEnumerator, another design's form
// (over base.GetEnumerator, which exists nowhere) of the ReferedObjects that the built class holds (AbstractSystemClientAction.cs).
// Left out of the build.
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public abstract partial class AbstractSystemClientAction
        {
            /// <summary>
            /// The base children come first; the folder is appended last and only when it exists,
            /// so callers never receive a null entry.
            /// </summary>
            public IEnumerable<AbstractObject> GetEnumerator()
            {
                foreach (AbstractObject obj in base.GetEnumerator()) yield return obj;

                if (_folder != null) yield return _folder;
            }
        }
    }
}
