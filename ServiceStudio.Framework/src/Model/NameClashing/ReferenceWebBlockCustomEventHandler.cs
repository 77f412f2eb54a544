using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference Web Block Custom Event objects
    /// </summary>
    public class ReferenceWebBlockCustomEventHandler : AutoRegistryNameClashHandler<ReferenceWebBlockCustomEventHandler, ReferenceWebBlockCustomEvent, AbstractObject>
    {
        /// <summary>
        /// Custom events of a reference web block impose no name restrictions, so this handler
        /// always returns an empty list.
        /// </summary>
        public override IEnumerable<string> GetNamesToNameClash(ReferenceWebBlockCustomEvent clashAgainst, AbstractObject parent)
        {
            return Enumerable.Empty<string>();
        }
    }
}
