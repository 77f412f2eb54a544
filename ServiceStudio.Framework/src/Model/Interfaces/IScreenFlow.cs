/*
 * An IObject listing ReferedObjects as AbstractObject items; it does not extend IReferer.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface IScreenFlow : IObject
    {
        IEnumerable<AbstractObject> ReferedObjects { get; }
    }
}
