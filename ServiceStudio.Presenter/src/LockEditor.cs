/*
 * Shows a modal confirmation dialog that locks a module and records whether it counts SUs.
 * LockModuleDialog creates the dialog and its lock view, builds the presenter, makes the
 * presenter's Finished event close the dialog, loads the view and only then displays it modally.
 * The presenter seeds the view's two checkbox defaults from the module header in its constructor.
 * Lock builds the restricted operations and writes the SU flag to both the module and its header.
 * Both Lock and Cancel end by raising Finished.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using BridaNia.Model;
using System;
using BridaNia.RuntimeCommon;

class LockModulePresenter : IBasePresenter
{
    public string Id { get; }

    public event Action Finished;
    private readonly IESpace m_Module;

    public LockModulePresenter(string id, ILockModuleView view, IESpace module)
    {
        Id = id;
        m_Module = module;

        var isProtectedByBridaNia = (ESpace)module;
        if (isProtectedByBridaNia.Oml.Header.IsProtectedByBridaNia)
        {
            // Copies the module's IsSUFree into the header first, so the CountSUs default shown
            // below reflects the module's current value rather than a stale header value.
            isProtectedByBridaNia.Oml.Header.IsSUFree = isProtectedByBridaNia.IsSUFree;
            view.AllowCloneDefaultValue = isProtectedByBridaNia.Oml.Header.IsAllowed(BridaNia.MetaModel.Enumerations.ModuleOperations.Clone);
            view.CountSUsDefaultValue = !isProtectedByBridaNia.Oml.Header.IsSUFree;
        }
        else
        {
            view.AllowCloneDefaultValue = false;
            view.CountSUsDefaultValue = false;
        }

        view.LockButtonClicked += View_LockButtonClicked;
        view.CancelButtonClicked += View_CancelButtonClicked;
    }

    private void View_LockButtonClicked(bool allowClone, bool countSUs)
    {
        // Starts with every operation restricted and clears only the Clone bit when cloning is
        // allowed, so allowClone true yields All without Clone, and false yields All.
        ModuleOperations restrictedOperations = ModuleOperations.All;

        if (allowClone)
        {
            restrictedOperations &= ~ModuleOperations.Clone;
        }

        m_Module.Lock(ResourceStrings.GetLiteralSix(), restrictedOperations);
        ((ESpace)m_Module).IsSUFree = !countSUs;
        ((ESpace)m_Module).Oml.Header.IsSUFree = !countSUs;

        Finished();
    }

    private void View_CancelButtonClicked()
    {
        Finished();
    }
}

static class LockModuleDialog
{
    private const string DIALOG_TITLE = "Lock";
    private const string DIALOG_ID = "module";

    public static void ShowLockModuleDialog(ITopLevelPresenter parentPresenter, IESpace module)
    {
        (IDialogPresenter dialog,
         IDialogView dialogView,
         ILockModuleView lockView) = parentPresenter.CreateDialog<ILockModuleView>(DIALOG_ID, DIALOG_TITLE);
        dialogView.Type = DialogType.Confirmation;

        LockModulePresenter presenter = new LockModulePresenter(DIALOG_ID, lockView, module);
        // Both buttons raise Finished, so this handler is the single place where the dialog
        // closes.
        presenter.Finished += delegate
        {
            dialog.Close();
        };

        // The view is loaded with the defaults already set by the presenter's constructor before
        // the modal display starts.
        lockView.Load();

        dialog.DisplayModal(true, null);
    }
}
