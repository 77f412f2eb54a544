/*
 * Named query parameter with a type and a test value set from an expression string.
 */
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    public interface IQueryParameter : IIdentifier, IObjectWithTestValue
    {
       void SetTestValue(string expression);
       AbstractType Type { get; }
    }
}
