// Members cut from AbstractReferenceWebBlockInstance.ArgumentsCollections.cs, of another design: a parameterless constructor over a base
// constructor that AbstractReferenceTopLevelWidget does not have (every subclass chains to the parent/key/reader
// constructors), and _Children, an override of a member no base declares, with the same body as the ReferedObjects that
// the built class holds (WebWidgets+AbstractReferenceWebBlockInstance.cs). Left out of the build.
using System.Collections.Generic;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        public abstract partial class AbstractReferenceWebBlockInstance {
            public AbstractReferenceWebBlockInstance() : base() {}

            /// <summary>
            /// Lists the base children first, then the source web block when one is set, so walks
            /// over this instance also reach the block it refers to. With no source block, only the
            /// base children are returned.
            /// </summary>
            internal override IEnumerable<AbstractObject> _Children {
                get {
                    foreach (AbstractObject obj in base._Children) {
                        yield return obj;
                    }

                    if (_sourceWebBlock != null) {
                        yield return _sourceWebBlock.AsAbstractObject;
                    }
                }
            }
        }
    }
}
