namespace ServiceStudio.Presenter;

using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

/// <summary>
/// Creates a dialog window view with the given title and id, plus a presenter that has no parent
/// for it. It returns the presenter, the dialog view and the typed content view together.
/// </summary>
public static class StandaloneDialogProvider {
    public static (IDialogPresenter dialogPresenter, IDialogView dialogView, ViewInterfaceType dialogContentView) 
        CreateDialog<ViewInterfaceType>(string id, string windowTitle) where ViewInterfaceType : IWebView{
        (IDialogWindowView dialogWindow, IDialogView dialogView, ViewInterfaceType dialogContent) = ViewImplementationProvider.Instance.CreateDialogWindowView<ViewInterfaceType>(null, windowTitle,id);
        IDialogPresenter dialogPresenter = PresenterFactory.Current.CreateDialogPresenter(dialogWindow, null);
        return (dialogPresenter, dialogView, dialogContent);
    }
}
