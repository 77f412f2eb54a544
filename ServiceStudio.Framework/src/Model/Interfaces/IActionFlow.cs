namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A flow of logic that runs as an action (server, client, screen and system actions and the
    /// exception handler flows): its parameters and the nodes it holds.
    /// </summary>
    public interface IActionFlow : IAction
    {
        System.Collections.Generic.IEnumerable<AbstractNode> Nodes { get; }
        ESpace OwnerESpace { get; }
    }
}
