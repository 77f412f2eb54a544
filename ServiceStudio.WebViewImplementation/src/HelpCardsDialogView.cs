/*
 * Defines the help-cards dialog as a React view. HelpCardsDialogView is the control,
 * HelpCardsDialogViewModule holds the state and events, and an adapter presents either one as
 * IHelpCardsDialogView. The control forwards its three events and two properties to its main
 * module. The module names its script bundle, its native object and the events the script may
 * raise. Script calls land on its Properties object, and each call re-raises the matching .NET
 * event on the module.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class HelpCardsDialogView : ExtendedReactView, IHelpCardsDialogViewModule
    {
        /// <summary>
        /// Adapter cache, created on the first read of View and reused after that.
        /// </summary>
        private IHelpCardsDialogView view;
        
        public IHelpCardsDialogView View => view ?? (view = new HelpCardsDialogViewAdapter(this));

        public HelpCardsDialogView() : base(new HelpCardsDialogViewModule()) { }

        /// <summary>
        /// The base MainModule is the HelpCardsDialogViewModule passed to the base constructor, so
        /// this cast always holds for this control.
        /// </summary>
        protected HelpCardsDialogViewModule MainModule => (HelpCardsDialogViewModule)base.MainModule;

        /// <summary>
        /// The new modifier hides the base member of the same name. Subscriptions go to the module,
        /// which is the object that raises the event.
        /// </summary>
        public new event ServiceStudio.View.HelpCardsDialogViewCloseButtonClickedEventHandler CloseButtonClicked
        {
            add { MainModule.CloseButtonClicked += value; }
            remove { MainModule.CloseButtonClicked -= value; }
        }

        public new event ServiceStudio.View.HelpCardsDialogViewHelpOptionSelectedEventHandler HelpOptionSelected
        {
            add { MainModule.HelpOptionSelected += value; }
            remove { MainModule.HelpOptionSelected -= value; }
        }

        public new event ServiceStudio.View.HelpCardsDialogViewHelpOptionWithActionClickedEventHandler HelpOptionWithActionClicked
        {
            add { MainModule.HelpOptionWithActionClicked += value; }
            remove { MainModule.HelpOptionWithActionClicked -= value; }
        }

        public ServiceStudio.View.HelpOptionsProperty[] HelpOptionData 
        {
            get { return MainModule.HelpOptionData; }
            set { MainModule.HelpOptionData = value; }
        }

        public ServiceStudio.View.HelpCardsDialogSetup HelpDialogSetup 
        {
            get { return MainModule.HelpDialogSetup; }
            set { MainModule.HelpDialogSetup = value; }
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IHelpCardsDialogViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IHelpCardsDialogViewModule
    {
    }

    public class HelpCardsDialogViewModule : ReactViewControl.ViewModuleContainer, IHelpCardsDialogViewModuleReact
    {
        /// <summary>
        /// A separate cache from the control's own adapter field.
        /// </summary>
        private IHelpCardsDialogView view;
        
        public virtual IHelpCardsDialogView View => GetViewAdapter("");

        /// <summary>
        /// Only the first call creates the adapter. A viewName passed on any later call is ignored
        /// because the cached adapter is returned.
        /// </summary>
        internal IHelpCardsDialogView GetViewAdapter(string viewName)
        {
            return view ?? (view = new HelpCardsDialogViewAdapter(this, viewName));
        }
        
        public event ServiceStudio.View.HelpCardsDialogViewCloseButtonClickedEventHandler CloseButtonClicked;
        
        public event ServiceStudio.View.HelpCardsDialogViewHelpOptionSelectedEventHandler HelpOptionSelected;
        
        public event ServiceStudio.View.HelpCardsDialogViewHelpOptionWithActionClickedEventHandler HelpOptionWithActionClicked;
        
        public ServiceStudio.View.HelpOptionsProperty[] HelpOptionData {get;set;}
        
        public ServiceStudio.View.HelpCardsDialogSetup HelpDialogSetup {get;set;}

        /// <summary>
        /// Together with the next two overrides, gives the bundle path, native object name and
        /// module name that the base container uses for this dialog.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/HelpCardsDialog.view.js";
        protected override string NativeObjectName => "HelpCardsDialogView";
        protected override string ModuleName => "HelpCardsDialog.view";

        protected override object CreateNativeObject()
        {
            // Script calls arrive at this Properties instance, which holds a reference back to the
            // module.
            return new Properties(this);
        }

        /// <summary>
        /// Script-side event names in camel case, one for each IProperties method.
        /// </summary>
        protected override string[] Events => new string[] { "closeButtonClicked", "helpOptionSelected", "helpOptionWithActionClicked" };

        /// <summary>
        /// Rebuilt on every read, so it always carries the current HelpOptionData and
        /// HelpDialogSetup under their camel-case script names.
        /// </summary>
        protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues => new[]
        {
            new System.Collections.Generic.KeyValuePair<string, object>("helpOptionData", HelpOptionData),
            new System.Collections.Generic.KeyValuePair<string, object>("helpDialogSetup", HelpDialogSetup)
        };

        #region Properties

        /// <summary>
        /// The calls the script side makes into .NET. The help id arrives as a double.
        /// </summary>
        internal interface IProperties
        {
            void CloseButtonClicked();
            void HelpOptionSelected(string helpOptionAnswer, double helpOptionHelpId);
            void HelpOptionWithActionClicked(string helpOptionText);
        }

        private class Properties : IProperties
        {
            protected HelpCardsDialogViewModule Owner { get; }
            
            public Properties(HelpCardsDialogViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// Each method raises the owner's event only if a handler is attached; otherwise the
            /// call does nothing.
            /// </summary>
            public void CloseButtonClicked()
            {
                Owner.CloseButtonClicked?.Invoke();
            }

            public void HelpOptionSelected(string helpOptionAnswer, double helpOptionHelpId)
            {
                Owner.HelpOptionSelected?.Invoke(helpOptionAnswer, helpOptionHelpId);
            }

            public void HelpOptionWithActionClicked(string helpOptionText)
            {
                Owner.HelpOptionWithActionClicked?.Invoke(helpOptionText);
            }
        }
        
        #endregion
    }
}
