/*
 * Connects the licenses JS view to .NET through two events and no outgoing calls, which is why
 * ILicensesViewModuleReact adds nothing to IViewModule. JS calls into the Properties object from
 * CreateNativeObject, which raises GetLicenses to obtain the licenses as a string or Close to
 * report closing. One view adapter is created lazily and cached.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    // Interfaces representing the JS counterparts of the generated view modules/view adapters
    // and their properties. These should not be implemented by the user.
    public interface ILicensesViewModuleReact : IViewModule
    {
    }

    // Module class
    public partial class LicensesViewModule : ViewModuleContainer, ILicensesViewModuleReact, ILicensesViewModule
    {
        /// <summary>
        /// Null until first requested, then reused.
        /// </summary>
        private ILicensesView view;

        public virtual ILicensesView View { get { return GetViewAdapter(""); } }

        internal ILicensesView GetViewAdapter(string viewName)
        {
            // The first viewName passed is kept; later names are ignored once the adapter exists.
            return view ?? (view = new LicensesViewAdapter(this, viewName));
        }

        #region Module API - Module events
        public event LicensesViewGetLicensesEventHandler GetLicenses;
        public event LicensesViewCloseEventHandler Close;
        #endregion

        #region Generated Code
        protected override string MainJsSource { get { return @"/ServiceStudio.WebViewImplementation/Generated/Licenses.view.js"; } }
        protected override string NativeObjectName { get { return "LicensesView"; } }
        protected override string ModuleName { get { return "Licenses.view"; } }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Defines the events sent by the JS side of this view module
        /// </summary>
        protected override string[] Events
        {
            get
            {
                // The only two calls the JS side can raise on this module.
                return new string[]
                {
                    "getLicenses", 
                    "close"
                };
            }
        }
        #endregion
        #region User definitions


        #endregion
    }

    #region Property classes
    partial class LicensesViewModule
    {
        internal interface IProperties
        {
            string GetLicenses();
            void Close();
        }

        class Properties : IProperties
        {
            protected LicensesViewModule Owner { get; }
            public Properties(LicensesViewModule owner)
            {
                this.Owner = owner;
            }
            public string GetLicenses()
            {
                // The "?? null" changes nothing: with no subscriber JS simply receives null.
                return Owner.GetLicenses?.Invoke() ?? null;
            }
            public void Close()
            {
                // With no subscriber the close request is dropped silently.
                Owner.Close?.Invoke();
            }
        }
    }
    #endregion
}
