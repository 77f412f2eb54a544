using ServiceStudio.Model.Entities;
using ServiceStudio.Model.Flows;
using ServiceStudio.Model.Scripting;
using ServiceStudio.Model.Structures;
using ServiceStudio.Model.Variables;
using ServiceStudio.Model.WebBlocks;
using ServiceStudio.Model.WebScreens;
using ServiceStudio.Model.Website;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference objects
    /// </summary>
    public sealed class ReferenceHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler<ReferenceHandler, Reference> { }
}
