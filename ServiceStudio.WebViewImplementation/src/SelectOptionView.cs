/*
 * Hosts a select-option list as a React view: the script side asks the host for the options to
 * show and reports which option was clicked, by index. SelectOptionView owns a
 * SelectOptionViewModule and forwards its two event subscriptions to it. The module routes script
 * calls through a nested Properties object, which raises those events. SelectOptionViewAdapter
 * exposes the view or a module as ISelectOptionView, and SelectOptionViewDialogConfiguration
 * adjusts the dialog width and cursor inheritance.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using System.ComponentModel;

namespace ServiceStudio.WebViewImplementation
{
    public class SelectOptionView : ExtendedReactView, ISelectOptionViewModule
    {
        private ISelectOptionView view = null!;
        /// <summary>
        /// The adapter is created on the first read and reused after that.
        /// </summary>
        public ISelectOptionView View => view ?? (view = new SelectOptionViewAdapter(this));

        public SelectOptionView() : base(new SelectOptionViewModule()){}

        /// <summary>
        /// The typed cast relies on the constructor having passed a SelectOptionViewModule to the
        /// base.
        /// </summary>
        protected new SelectOptionViewModule MainModule => (SelectOptionViewModule) base.MainModule;

        public event SelectOptionViewGetOptionsEventHandler? GetOptions
        {
            add { MainModule.GetOptions += value; }
            remove { MainModule.GetOptions -= value; }
        }
        
        public event SelectOptionViewOptionClickedEventHandler? OptionClicked
        {
            add { MainModule.OptionClicked += value; }
            remove { MainModule.OptionClicked -= value; }
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ISelectOptionViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ISelectOptionViewModule
    {
    }

    public class SelectOptionViewModule : ReactViewControl.ViewModuleContainer, ISelectOptionViewModuleReact
    {
        private ISelectOptionView view = null!;
        public virtual ISelectOptionView View => GetViewAdapter("");
        /// <summary>
        /// Only the first call creates the adapter, so a later call with another viewName returns
        /// that same adapter.
        /// </summary>
        internal ISelectOptionView GetViewAdapter(string viewName) => view ?? (view = new SelectOptionViewAdapter(this, viewName));

        public event SelectOptionViewGetOptionsEventHandler? GetOptions;
        public event SelectOptionViewOptionClickedEventHandler? OptionClicked;

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/SelectOption.view.js";

        protected override string NativeObjectName => "SelectOptionView";

        protected override string ModuleName => "SelectOption.view";

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// The two names pair with the GetOptions and OptionClicked methods of Properties.
        /// </summary>
        protected override string[] Events => new[] { "getOptions", "optionClicked" };

        internal interface IProperties
        {
            SelectOptionsDetails GetOptions();
            void OptionClicked(double selectedOptionIndex);
        }

        private class Properties : IProperties
        {
            protected SelectOptionViewModule Owner { get; }

            public Properties(SelectOptionViewModule owner)
            {
                Owner = owner;
            }

            public SelectOptionsDetails GetOptions()
            {
                // With no subscriber this returns default(SelectOptionsDetails); with several
                // subscribers, the last handler's result is returned.
                return Owner.GetOptions?.Invoke() ?? default;
            }

            /// <summary>
            /// The index arrives as a double and is passed on unchanged, so 2.0 becomes the int 2
            /// only if the handler casts it.
            /// </summary>
            public void OptionClicked(double selectedOptionIndex)
            {
                Owner.OptionClicked?.Invoke(selectedOptionIndex);
            }
        }
    }
    
    class SelectOptionViewDialogConfiguration : Framework.DialogConfiguration
    {
        /// <summary>
        /// Overrides the base width with 390.
        /// </summary>
        public override int Width => 390;
        /// <summary>
        /// Returns false for InheritsCursor in place of the base value.
        /// </summary>
        public override bool InheritsCursor => false;
    }
    
    /// <summary>
    /// Each member forwards to Component from the ViewAdapter base, with no state kept here.
    /// </summary>
    class SelectOptionViewAdapter : ViewAdapter<ISelectOptionViewModuleReact>, ISelectOptionView
    {
        public SelectOptionViewAdapter(SelectOptionView view) : base(view) {}
        public SelectOptionViewAdapter(ISelectOptionViewModuleReact module, string? viewName = null) : base(module, viewName) {}

        public ISelectOptionView View => this;        
        
        public event SelectOptionViewGetOptionsEventHandler? GetOptions
        {
            add { Component.GetOptions += value; }
            remove { Component.GetOptions -= value; }
        }
        
        public event SelectOptionViewOptionClickedEventHandler? OptionClicked
        {
            add { Component.OptionClicked += value; }
            remove { Component.OptionClicked -= value; }
        }

        string? IWebView.ViewName => ViewName;
    }
}
