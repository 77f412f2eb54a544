namespace ServiceStudio.Model.Interfaces
{
    public interface IInputParameterWithTestValue
    {
        ISSCollection<TestAttributeValue> TestAttributeValues { get; }
    }
}
