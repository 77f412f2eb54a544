namespace ServiceStudio.Model.Interfaces
{
    public interface IInputParameterWithTestValue : IObject
    {
        ISSCollection<TestAttributeValue> TestAttributeValues { get; }
    }
}
