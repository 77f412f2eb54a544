namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceWebScreen
    {
    }
}
