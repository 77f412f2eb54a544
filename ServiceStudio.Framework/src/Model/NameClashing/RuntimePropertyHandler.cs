/*
 * Reserves three names for custom runtime properties of a web block: Id, RuntimeId and Valid. A
 * property may not take any of them, and this handler doesn't compare against other properties'
 * names.
 */
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using System.Collections.Generic;

namespace ServiceStudio.Model.NameClashing {
    public sealed class RuntimePropertyHandler : AutoRegistryNameClashHandler<RuntimePropertyHandler, CustomRuntimeProperty, Nodes.WebBlock> {
        public override IEnumerable<string> GetNamesToNameClash(CustomRuntimeProperty clashAgainst, Nodes.WebBlock parent) {
            yield return "Id";
            yield return "RuntimeId";
            yield return "Valid";
        }
    }
}
