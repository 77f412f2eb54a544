namespace ServiceStudio.Model.Interfaces
{
    public interface INodeWithPermissions : IObject
    {
        /// <summary>
        /// The roles allowed to reach this node.
        /// </summary>
        ISSCollection<Permission> Permissions { get; }
    }
}
