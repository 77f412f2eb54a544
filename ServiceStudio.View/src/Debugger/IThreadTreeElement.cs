/*
 * A command-target tree node exposing its parent, its child nodes and the name shown for it.
 */
using ServiceStudio.Commands;
using System.Collections.Generic;

namespace ServiceStudio.View.Debugger
{
    public interface IThreadTreeElement : ICommandTarget
    {
        IThreadTreeElement Parent { get; }
        IEnumerable<IThreadTreeElement> Children { get; }

        string DisplayName { get; }
    }
}
