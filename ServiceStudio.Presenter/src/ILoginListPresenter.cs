/*
 * Presenter contract for a disposable list of login items, with calls to show and close dialogs
 * and a settable completion callback.
 */
using System;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using ServiceStudio.Common;
using Action = System.Action;

internal interface ILoginListPresenter : IDisposable, IBasePresenter
{
	Action CompletedCallback { get; set; }

	void AddLoginItem(DataGridItem<IExtendedLoginInfo> qrq);
	void ShowDialog(IDialogPresenter qrs);
	void CloseDialog(IDialogPresenter qru);
}
