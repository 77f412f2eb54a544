#region

using ServiceStudio.DragDrop;
namespace ServiceStudio.Model.Interfaces {

    /// <summary>
    /// An action is callable; IsFunction marks one that works as a function.
    /// </summary>
    public interface IAction : ICallable {
        bool IsFunction { get; }
    }
}

#endregion
