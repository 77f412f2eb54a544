using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference objects
    /// </summary>
    public sealed class ReferenceHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler<ReferenceHandler, Reference> { }
}
