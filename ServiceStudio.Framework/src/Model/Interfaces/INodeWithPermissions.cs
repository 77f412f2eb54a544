namespace ServiceStudio.Model.Interfaces
{
    public interface INodeWithPermissions : IObject, IParent<Permission>
    {
        /// <summary>
        /// The roles allowed to reach this node.
        /// </summary>
        ISSCollection<Permission> Permissions { get; }
    }
}
