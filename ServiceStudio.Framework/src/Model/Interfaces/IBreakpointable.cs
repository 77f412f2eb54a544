/*
 * BreakpointTarget returns another IBreakpointable, which may in turn have its own target.
 */
#region

using ServiceStudio.Undo;

#endregion

namespace ServiceStudio.Model.Interfaces {
    public interface IBreakpointable : IObject {
        IBreakpointable BreakpointTarget { get; }
    }
}
