namespace ServiceStudio.Model.Interfaces
{
    public interface INodeWithPermissions
    {
    }
}
