using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface IScreenFlow
    {
        IEnumerable<AbstractObject> ReferedObjects { get; }
    }
}
