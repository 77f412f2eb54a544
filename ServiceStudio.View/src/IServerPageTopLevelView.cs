/*
 * Top-level view that also exposes its server page view and lists the dialog windows currently
 * open, split into modal and non-modal ones.
 */
using ServiceStudio.Presenter;
using System.Collections.Generic;

namespace ServiceStudio.View
{
    public interface IServerPageTopLevelView : ITopLevelView
    {
        IServerPageView ServerPageView { get; }
    
        IEnumerable<IDialogWindowView> GetModalDialogsOpened();

        IEnumerable<IDialogWindowView> GetNonModalDialogsOpened();
    }
}
