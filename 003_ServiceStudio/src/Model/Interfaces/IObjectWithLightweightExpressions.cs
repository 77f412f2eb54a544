using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.LightweightExpressions;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithLightweightExpressions : IObject
    {
        string DisplayName { get; }
        bool IsValidObjectForRebind(PropertyDescriptor associatedProperty, AbstractObject obj);
        IEnumerable<IExpressionMatch> GetMatches(PropertyDescriptor associatedProperty, string value);
    }
}
