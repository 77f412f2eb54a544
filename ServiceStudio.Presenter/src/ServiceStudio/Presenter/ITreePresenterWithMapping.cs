/*
 * Maps a node from one presenter to a node in a target presenter of the same interface, using the
 * given function to map model objects.
 */
using System;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface ITreePresenterWithMapping
    {
        TreeViewNode Map(TreeViewNode sourceNode, ITreePresenterWithMapping targetPresenter, Func<AbstractObject, AbstractObject> objectMapper);
    }
}
