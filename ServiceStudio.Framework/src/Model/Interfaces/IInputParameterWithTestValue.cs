/*
 * A typed object carrying a test value, adding a read-only Name and a collection of
 * TestAttributeValue items.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IInputParameterWithTestValue : IObjectWithTypeProperty, IObjectWithTestValue
    {
        ISSCollection<TestAttributeValue> TestAttributeValues { get; }
        string Name { get; }
    }
}
