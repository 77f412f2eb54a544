namespace ServiceStudio.Model.Interfaces
{
    public interface IInputOrReferenceParameter : IArgumentParameter, IObjectWithTypeProperty
    {
    }
}
