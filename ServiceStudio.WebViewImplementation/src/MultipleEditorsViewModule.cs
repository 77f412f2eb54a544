/*
 * Host-side module for the multiple-editors script view. Refresh and RefreshInnerView call the
 * script functions "refresh" and "refreshInnerView" through ExecutionEngine. The script calls back
 * through the Properties object made by CreateNativeObject, and each of its methods raises the
 * module event of the same name. View lazily builds one MultipleEditorsViewAdapter and caches it.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IMultipleEditorsViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IMultipleEditorsViewModule
    {
    }

    public class MultipleEditorsViewModule : ViewModuleContainer, IMultipleEditorsViewModuleReact
    {
        private IMultipleEditorsView view;
        /// <summary>
        /// Passes an empty view name, but the adapter is cached, so whichever of View or
        /// GetViewAdapter runs first fixes the name the adapter keeps.
        /// </summary>
        public virtual IMultipleEditorsView View => GetViewAdapter("");

        internal IMultipleEditorsView GetViewAdapter(string viewName)
        {
            return view ??= new MultipleEditorsViewAdapter(this, viewName);
        }
        
        public event MultipleEditorsViewGetBreadcrumbItemsEventHandler? GetBreadcrumbItems;
        public event MultipleEditorsViewGetActiveBreadcrumbItemIndexEventHandler? GetActiveBreadcrumbItemIndex;
        public event MultipleEditorsViewBreadcrumbItemClickedEventHandler? BreadcrumbItemClicked;
        public event MultipleEditorsViewGetInnerViewNameEventHandler? GetInnerViewName;

        public void Refresh()
        {
            ExecutionEngine.ExecuteMethod(this, "refresh");
        }

        public void RefreshInnerView()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshInnerView");
        }
        
        /// <summary>
        /// Child toolbar module registered under "breadcrumbToolbar", created on first access and
        /// reused afterwards.
        /// </summary>
        public IToolbarViewModule BreadcrumbToolbar => GetOrAddChildView<ToolbarViewModule>("breadcrumbToolbar");

        protected override string MainJsSource =>
            "/ServiceStudio.WebViewImplementation/Generated/MultipleEditors.view.js";

        protected override string NativeObjectName => "MultipleEditors";
        protected override string ModuleName => "MultipleEditors.view";
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }
        /// <summary>
        /// The four script callback names, each matching an IProperties method in camelCase.
        /// </summary>
        protected override string[] Events { get; } = { "getBreadcrumbItems", "getActiveBreadcrumbItemIndex", "breadcrumbItemClicked", "getInnerViewName" };

        internal interface IProperties
        {
            BreadcrumbItem[]? GetBreadcrumbItems();

            /// <summary>
            /// Script numbers arrive as double, so the index and the clicked item both travel as
            /// double.
            /// </summary>
            double GetActiveBreadcrumbItemIndex();

            void BreadcrumbItemClicked(double selectedBreadcrumbItem);
            
            string? GetInnerViewName();
        }

        private class Properties : IProperties
        {
            protected MultipleEditorsViewModule Owner { get; }
            
            public Properties(MultipleEditorsViewModule owner)
            {
                Owner = owner;
            }

            public BreadcrumbItem[]? GetBreadcrumbItems()
            {
                // Returns null when nobody is subscribed to GetBreadcrumbItems.
                return Owner.GetBreadcrumbItems?.Invoke();
            }

            public double GetActiveBreadcrumbItemIndex()
            {
                // Returns 0 when there is no handler; with several handlers, delegate invocation
                // returns only the last handler's value.
                return Owner.GetActiveBreadcrumbItemIndex?.Invoke() ?? default;
            }

            public void BreadcrumbItemClicked(double selectedBreadcrumbItem)
            {
                Owner.BreadcrumbItemClicked?.Invoke(selectedBreadcrumbItem);
            }
            
            public string? GetInnerViewName()
            {
                // Returns null when there is no handler, which is the case until the adapter's
                // Load wires one up.
                return Owner.GetInnerViewName?.Invoke();
            }
        }
    }
}
