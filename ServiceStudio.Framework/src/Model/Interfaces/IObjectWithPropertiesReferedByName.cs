/*
 * Referer with name-based references that lists unbound names, rebinds to a target with a bool
 * result, and checks whether a value is valid for a property rebind.
 */
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public partial interface IObjectWithPropertiesReferedByName : IReferer
    {
        IEnumerable<string> UnboundReferencesNames { get; }

        bool Rebind(IReferedByName target);

        bool IsValidValueForPropertyRebind(PropertyDescriptor prop, IReferedByName value);
    }
}
