/*
 * Runs the dialog that chooses which operations of a SOAP service to import, for a first consume
 * or for a refresh. The view pulls the methods, sorted by name with a preselected flag, and asks
 * whether Back is enabled and whether this is a refresh. Finish converts the view's methods back
 * into model methods and raises MethodSelectionCompleted. Back and Cancel are only forwarded as
 * events. The refresh flag also picks the dialog title and the help topic.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.Plugin.SOAP.Model;
using ServiceStudio.Plugin.SOAP.UI;

namespace ServiceStudio.Plugin.SOAP.Presenters
{
    public class MethodsSelectionPresenter : IMethodSelectionPresenter
    {
        private readonly IWorkspace workspace;
        private readonly IMethodSelectionView view;
        private readonly IEnumerable<Method> methods;
        /// <summary>
        /// Chooses between refresh and consume for the title, the help topic and the view's
        /// GetIsRefreshingService answer.
        /// </summary>
        private readonly bool isRefreshingService;

        public event System.Action MethodSelectionBackClicked;
        public event System.Action MethodSelectionCancelClicked;
        public event System.Action<Method[]> MethodSelectionCompleted;

        public MethodsSelectionPresenter(
            IWorkspace workspace,
            IMethodSelectionView view,
            IEnumerable<Method> methods,
            bool canGoBack = false,
            bool isRefreshingService = false)
        {
            this.workspace = workspace;
            this.view = view;
            this.methods = methods;
            this.isRefreshingService = isRefreshingService;

            SetupView(canGoBack);
        }

        public void ShowDialog()
        {
            this.workspace.ShowDialog(
                this.view as MethodSelectionView,
                "MethodSelectionView",
                isRefreshingService ? "Refresh SOAP web service" : "Consume SOAP web service");
        }

        /// <summary>
        /// Reads only each view method's name and state; ToImport is set to true for every entry,
        /// so each method passed in comes back marked for import.
        /// </summary>
        internal static Method[] ConvertMethodsFromView(IEnumerable<SoapMethod> methods)
        {
            return methods.Select(method => new Method
            {
                Name = method.name,
                ToImport = true,
                State = ConvertMethodStateFromView(method.state)
            }).ToArray();
        }

        private void SetupView(bool canGoBack)
        {
            view.CancelButtonClicked += () =>
            {
                MethodSelectionCancelClicked?.Invoke();
            };

            view.BackButtonClicked += () =>
            {
                MethodSelectionBackClicked?.Invoke();
            };

            // Whatever array the view passes on Finish is what the completion event receives,
            // after conversion.
            view.FinishButtonClicked += (UI.SoapMethod[] methods) =>
            {
                MethodSelectionCompleted?.Invoke(ConvertMethodsFromView(methods));
            };

            // canGoBack is captured by this lambda instead of being stored in a field, so it is
            // fixed for the presenter's lifetime.
            view.GetBackButtonEnabled += () => canGoBack;
            view.GetIsRefreshingService += () => isRefreshingService;
            view.GetMethods += OnGetMethods;

            view.HelpButtonClicked += () =>
            {
                var helpId = isRefreshingService ? SOAPDocumentation.SoapRefreshHelpId : SOAPDocumentation.SoapConsumeHelpId;
                this.workspace.OpenDocumentation(helpId);
            };
        }

        private UI.SoapMethod[]OnGetMethods()
        {
            // Methods are ordered by name on every request, so the view sees the same order each
            // time whatever order the model list has.
            return ConvertMethodsToView(methods.OrderBy(method => method.Name));
        }

        private static UI.SoapMethod[] ConvertMethodsToView(IEnumerable<Method> methods)
        {
            // The method name serves as both id and display name, so the view tells methods apart
            // by name.
            return methods.Select(method => new UI.SoapMethod
            {
                id = method.Name,
                name = method.Name,
                state = ConvertMethodStateToView(method.State),
                selected = GetMethodSelected(method),
            }).ToArray();
        }

        /// <summary>
        /// A removed method is shown unselected even when ToImport is true; for example, State
        /// Removed with ToImport true gives false, and State Added with ToImport false gives false.
        /// </summary>
        private static bool GetMethodSelected(Method method)
        {
            if (method.State == Method.MethodState.Removed)
            {
                return false;
            }

            return method.ToImport;
        }

        /// <summary>
        /// Maps Added and Removed across; every other view state falls back to None.
        /// </summary>
        private static Model.Method.MethodState ConvertMethodStateFromView(UI.ViewMethodState state)
        {
            switch (state)
            {
            case UI.ViewMethodState.Added: return Model.Method.MethodState.Added;
            case UI.ViewMethodState.Removed: return Model.Method.MethodState.Removed;
            default: return Model.Method.MethodState.None;
            }
        }

        /// <summary>
        /// Mirror of ConvertMethodStateFromView: Added and Removed map across, and any other model
        /// state becomes None.
        /// </summary>
        private static UI.ViewMethodState ConvertMethodStateToView(Model.Method.MethodState state)
        {
            switch (state)
            {
            case Model.Method.MethodState.Added: return UI.ViewMethodState.Added;
            case Model.Method.MethodState.Removed : return UI.ViewMethodState.Removed;
            default: return UI.ViewMethodState.None;
            }
        }
    }
}
