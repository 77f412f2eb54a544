/*
 * Hosts the merge undo warning's script module, which has no methods or settable properties to
 * call from .NET. Its only traffic is the script calling Properties.ImpactUnderstoodToggled, which
 * raises the event declared here. Unlike the other two modules, it does not override
 * PropertiesValues.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IMergeUndoWarningViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IMergeUndoWarningViewModule
    {
    }

    public partial class MergeUndoWarningViewModule : ReactViewControl.ViewModuleContainer, IMergeUndoWarningViewModuleReact
    {
        private ServiceStudio.View.IMergeUndoWarningView view;
        public virtual ServiceStudio.View.IMergeUndoWarningView View
        {
            get
            {
                return GetViewAdapter("");
            }
        }

        internal ServiceStudio.View.IMergeUndoWarningView GetViewAdapter(string viewName)
        {
            // The first call fixes the adapter and its view name; later calls return that adapter
            // unchanged.
            return this.view ?? (this.view = new MergeUndoWarningViewAdapter(this, viewName));
        }

        public event ServiceStudio.View.MergeUndoWarningViewImpactUnderstoodToggledEventHandler ImpactUnderstoodToggled;

        protected override string MainJsSource { get { return "/ServiceStudio.WebViewImplementation/Generated/MergeUndoWarning.view.js"; } }
        protected override string NativeObjectName { get { return "MergeUndoWarningView"; } }
        protected override string ModuleName { get { return "MergeUndoWarning.view"; } }
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }
        protected override string[] Events
        {
            get
            {
                // A single entry: the camelCase name of the one Properties method.
                return new string[] { "impactUnderstoodToggled" };
            }
        }
    }
}
