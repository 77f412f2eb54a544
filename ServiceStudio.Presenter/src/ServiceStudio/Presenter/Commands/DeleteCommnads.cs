/*
 * Declares a context-menu delete command for ElementWithTypeHierarchyTreeViewNodeData. It has no
 * members of its own, so all of its behavior comes from the EditCommands.DummyDelete base it
 * derives from.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;

namespace ServiceStudio.Presenter.Commands
{
    public static class DeleteCommnads
    {

        [Command(InteractionType.ContextMenu)]
        public sealed class DeleteElementWithTypeHierarchyTreeViewNodeData : EditCommands.DummyDelete<DeleteElementWithTypeHierarchyTreeViewNodeData, ElementWithTypeHierarchyTreeViewNodeData>
        {
        }
    }
}
