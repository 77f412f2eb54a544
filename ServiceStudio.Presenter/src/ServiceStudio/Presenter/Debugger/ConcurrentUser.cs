using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.View.Debugger;

namespace ServiceStudio.Presenter.Debugger;

/// <summary>
/// Represents a user that is connected concurrently to an optimized eSpace.
/// The tree displays user names as the root elements, with the list of running threads as
/// childs in their respective thread hierarchy. 
/// </summary>
public class ConcurrentUser : IThreadTreeElement, ICommandTarget
{
    public readonly IAggregatorPresenter Aggregator;

    public readonly string userName;

    public ConcurrentUser(IAggregatorPresenter aggregator, string userName)
    {
        Aggregator = aggregator;
        this.userName = userName;
    }

    /// <summary>
    /// A user is a root of the thread tree, so it has no owner frame and no parent.
    /// </summary>
    public StackElement Owner => null!;

    public IThreadTreeElement Parent => null!;

    /// <summary>
    /// Recomputed on every access from the current concurrent threads, keeping only those whose
    /// owner has this user name.
    /// </summary>
    public IEnumerable<IThreadTreeElement> Children =>
        DebuggerManager.GetConcurrentThreads(Aggregator).Where(u => u.OwnerThreadData.UserName == userName);

    public string DisplayName => userName;

    public string UserName => userName;

    /// <summary>
    /// Equality goes by user name only, so two instances for the same name are the same tree node.
    /// GetHashCode must stay consistent with this.
    /// </summary>
    public override bool Equals(object obj)
    {
        return obj is ConcurrentUser u && this == u;
    }

    public static bool operator ==(ConcurrentUser u1, ConcurrentUser u2)
    {
        if (u1 is null)
            return u2 is null;
        if (u2 is null)
            return false;
        return u1.userName == u2.userName;
    }

    public static bool operator !=(ConcurrentUser u1, ConcurrentUser u2)
    {
        return !(u1 == u2);
    }

    public override int GetHashCode()
    {
        return userName.GetHashCode();
    }

    /// <remarks>
    /// Not implemented in the debugger component
    /// </remarks>
    ESpace ICommandTarget.OwnerESpace => null!;
}
