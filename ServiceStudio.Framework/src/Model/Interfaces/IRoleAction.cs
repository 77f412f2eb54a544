namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Marks the actions that a role holds (check, grant and revoke the role); like entity actions,
    /// they are built in and take no drops or pastes.
    /// </summary>
    public interface IRoleAction : IObject
    {
    }
}
