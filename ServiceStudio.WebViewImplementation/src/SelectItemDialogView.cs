/*
 * Hosts a select-item dialog as a React view whose script module asks the host for a description
 * text and embeds a child select-item module. SelectItemDialogView owns a
 * SelectItemDialogViewModule, forwards GetDescription subscriptions to it and exposes that
 * module's child. The module routes script calls through a nested Properties object, which raises
 * the host event. SelectItemDialogViewAdapter wraps either the view or a module behind
 * ISelectItemDialogView, and SelectItemDialogViewDialogConfiguration sets the dialog width.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class SelectItemDialogView : ExtendedReactView, ISelectItemDialogViewModule
    {
        private ISelectItemDialogView view = null!;
        /// <summary>
        /// The adapter is created on the first read and reused after that.
        /// </summary>
        public ISelectItemDialogView View => view ?? (view = new SelectItemDialogViewAdapter(this));

        public SelectItemDialogView() : base(new SelectItemDialogViewModule()){}

        /// <summary>
        /// Hides the base MainModule with a typed cast, which relies on the constructor having
        /// passed a SelectItemDialogViewModule to the base.
        /// </summary>
        protected new SelectItemDialogViewModule MainModule => (SelectItemDialogViewModule) base.MainModule;

        public event SelectItemDialogViewGetDescriptionEventHandler? GetDescription
        {
            add { MainModule.GetDescription += value; }
            remove { MainModule.GetDescription -= value; }
        }
        
        public ISelectItemViewModule SelectItemView => MainModule.SelectItemView;
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ISelectItemDialogViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ISelectItemDialogViewModule
    {
    }

    public class SelectItemDialogViewModule : ReactViewControl.ViewModuleContainer, ISelectItemDialogViewModuleReact
    {
        private ISelectItemDialogView view = null!;
        public virtual ISelectItemDialogView View => GetViewAdapter("");
        /// <summary>
        /// Only the first call creates the adapter, so its viewName is the one kept; a later call
        /// with another name returns that same adapter.
        /// </summary>
        internal ISelectItemDialogView GetViewAdapter(string viewName) => view ?? (view = new SelectItemDialogViewAdapter(this, viewName));

        public event SelectItemDialogViewGetDescriptionEventHandler? GetDescription;

        /// <summary>
        /// The child module is fetched through GetOrAddChildView under the key selectItemView.
        /// </summary>
        public ISelectItemViewModule SelectItemView => GetOrAddChildView<SelectItemViewModule>("selectItemView");

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/SelectItemDialog.view.js";

        protected override string NativeObjectName => "SelectItemDialog";

        protected override string ModuleName => "SelectItemDialog.view";

        /// <summary>
        /// Each module gets its own Properties bound to it, so calls coming in through it raise
        /// this instance's events.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// The single event name getDescription pairs with Properties.GetDescription.
        /// </summary>
        protected override string[] Events => new[] { "getDescription" };

        internal interface IProperties
        {
            string GetDescription();
        }

        private class Properties : IProperties
        {
            protected SelectItemDialogViewModule Owner { get; }

            public Properties(SelectItemDialogViewModule owner)
            {
                Owner = owner;
            }

            public string GetDescription()
            {
                // With no subscriber this returns null instead of throwing; with several
                // subscribers, the last handler's return value is used, as with any multicast
                // delegate.
                return Owner.GetDescription?.Invoke() ?? null!;
            }
        }
    }
    
    class SelectItemDialogViewDialogConfiguration : Framework.DialogConfiguration
    {
        /// <summary>
        /// Overrides the base width with 380.
        /// </summary>
        public override int Width => 380;
    }
    
    class SelectItemDialogViewAdapter : ViewAdapter<ISelectItemDialogViewModuleReact>, ISelectItemDialogView
    {
        public SelectItemDialogViewAdapter(SelectItemDialogView view) : base(view) {}
        public SelectItemDialogViewAdapter(ISelectItemDialogViewModuleReact module, string? viewName = null) : base(module, viewName) {}

        public ISelectItemDialogView View => this;        
        
        public event SelectItemDialogViewGetDescriptionEventHandler? GetDescription
        {
            add { Component.GetDescription += value; }
            remove { Component.GetDescription -= value; }
        }
        
        /// <summary>
        /// Forwards to the component's child module, so the adapter and the view expose the same
        /// child.
        /// </summary>
        public ISelectItemViewModule SelectItemView => Component.SelectItemView;

        string? IWebView.ViewName => ViewName;
    }
}
