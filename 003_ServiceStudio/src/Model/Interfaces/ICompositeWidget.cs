namespace ServiceStudio.Model.Interfaces
{
    public interface ICompositeWidget
    {
    }
}
