/*
 * Implements logging in to a server, either from an open module or from the server toolbar.
 * CanExecute blocks login while a server process is active, whether the target reports it or the
 * owning window's server page presenter does. For an aggregator with an active ESpace, Execute
 * first offers to stop any open debug session, then shows the login dialog. On success it rechecks
 * the module's references and queues the module in the server session state. Both command classes
 * delegate to these methods and discard the boolean result.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.Presenter.Login;

namespace ServiceStudio.Presenter.Commands
{
    public static class Login
    {
        public static bool CanExecute(ITopLevelPresenter target)
        {
            // The owning window may be absent. In that case the server page presenter is null, and
            // a null presenter counts as having no active process.
            var windowPresenter = target.GetOwnerAggregatorWindow();
            var serverPagePresenter = windowPresenter is null ? null : windowPresenter.ServerPagePresenter;
            if (ServerProcess.IsServerProcessActive(target))
                return false;

            return serverPagePresenter == null || !serverPagePresenter.IsServerProcessActive;
        }

        public static bool Execute(ITopLevelPresenter target, IExtendedLoginInfo loginInfo = null)
        {
            var presenter = target as IAggregatorPresenter;

            if (presenter != null)
            {
                IAggregatorPresenter expression;
                ESpace eSpace = (presenter != null) ? presenter.ActiveESpace : null;

                // expression stays null when no ESpace is open, which skips both the debugger
                // prompt and the reference check after login.
                expression = eSpace != null ? presenter : null;

                // The debug-session check runs with both true and false, so an open session of
                // either kind triggers the prompt.
                if (expression != null && (DebuggerManager.HasOpenDebugSession(expression, expression.ActiveESpace, true) || DebuggerManager.HasOpenDebugSession(expression, expression.ActiveESpace, false)))
                {
                    // Answering No cancels the whole login and leaves the debug session running.
                    if (Runtime.Instance.ShowMessage(target, PresenterMessageId.SwitchEnvironmentWhileDebugging) == ShowMessageResult.No)
                        return false;

                    DebuggerManager.StopDebugSession(expression, expression.ActiveESpace, false, false);
                }

                if (PresenterExtensions2.ShowLoginDialog2(target, loginInfo))
                {
                    if (expression != null)
                    {
                        // Runs only after the dialog reports success, and only for an aggregator
                        // that has an active ESpace.
                        ServerOperations.CheckForIncompatibleOrMissingReferences(expression, expression.ActiveESpace, false);

                        var sessionState = expression.ServerSessionState;
                        if (sessionState != null)
                            sessionState.QueueSpace(expression.ActiveESpace);
                    }

                    return true;
                }

                return false;
            }

            // Targets that are not aggregators go straight to the dialog, with no debugger or
            // reference handling.
            if (PresenterExtensions2.ShowLoginDialog2(target, loginInfo))
                return true;

            return false;
        }


        [Command(InteractionType.All, Icon = "ServiceStudio.Presenter/Images/SelectServer.ico")]
        public sealed class LoginFromESpace : ServerCommand<LoginFromESpace, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                return Login.CanExecute(target);
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                Login.Execute(target);

                return null;
            }

            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return LoginService.GetLoginActionLabel(target);
            }
        }


        [Command(InteractionType.ServerToolBar | InteractionType.ServerToolBar, Icon = "ServiceStudio.Presenter/Images/SelectServer.ico")]
        public sealed class LoginFromServer : ServerCommand<LoginFromServer, ITopLevelPresenter>
        {
            protected override bool InnerAppliesTo(ITopLevelPresenter target)
            {
                // Offered only for fixed top-level presenters. Unlike LoginFromESpace, this class
                // does not override InnerCanExecute.
                return target.IsFixed;
            }

            protected override string GetDisplayName(ITopLevelPresenter target, IPresenter targetPresenter)
            {
                return LoginService.GetLoginActionLabel(target);
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter target)
            {
                Login.Execute(target);

                return null;
            }
        }
    }
}
