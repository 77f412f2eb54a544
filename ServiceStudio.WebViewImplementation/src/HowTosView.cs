/*
 * Defines the how-tos view as a control, a module and a script bridge. The control forwards
 * LinkClicked and Groups to its main module. The module declares its bundle and the single script
 * event "linkClicked", and sends Groups to the script under "groups". When the script calls
 * Properties.LinkClicked with a link name and URL, the module raises LinkClicked.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class HowTosView : ExtendedReactView, IHowTosViewModule
    {
        private IHowTosView view;
        
        /// <summary>
        /// Adapter created on first access and reused after that.
        /// </summary>
        public IHowTosView View => view ?? (view = new HowTosViewAdapter(this));

        public HowTosView() : base(new HowTosViewModule()) { }

        /// <summary>
        /// Holds because the constructor passes a HowTosViewModule to the base.
        /// </summary>
        protected HowTosViewModule MainModule => (HowTosViewModule)base.MainModule;

        public new event ServiceStudio.View.HowTosViewLinkClickedEventHandler LinkClicked
        {
            add { MainModule.LinkClicked += value; }
            remove { MainModule.LinkClicked -= value; }
        }

        public ServiceStudio.View.HowTosGroup[] Groups 
        {
            get { return MainModule.Groups; }
            set { MainModule.Groups = value; }
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IHowTosViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IHowTosViewModule
    {
    }

    public class HowTosViewModule : ReactViewControl.ViewModuleContainer, IHowTosViewModuleReact
    {
        private IHowTosView view;
        
        public virtual IHowTosView View => GetViewAdapter("");

        internal IHowTosView GetViewAdapter(string viewName)
        {
            // Later calls ignore viewName and return the cached adapter.
            return view ?? (view = new HowTosViewAdapter(this, viewName));
        }
        
        public event ServiceStudio.View.HowTosViewLinkClickedEventHandler LinkClicked;
        
        public ServiceStudio.View.HowTosGroup[] Groups {get;set;}

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/HowTos.view.js";
        protected override string NativeObjectName => "HowTos";
        protected override string ModuleName => "HowTos.view";

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events => new string[] { "linkClicked" };

        /// <summary>
        /// Rebuilt on every read, so the script receives the current Groups array.
        /// </summary>
        protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues => new[]
        {
            new System.Collections.Generic.KeyValuePair<string, object>("groups", Groups)
        };

        #region Properties

        internal interface IProperties
        {
            void LinkClicked(string linkName, string linkUrl);
        }

        private class Properties : IProperties
        {
            protected HowTosViewModule Owner { get; }
            
            public Properties(HowTosViewModule owner)
            {
                Owner = owner;
            }

            public void LinkClicked(string linkName, string linkUrl)
            {
                // Passes the name and URL through unchanged; does nothing if no handler is
                // attached.
                Owner.LinkClicked?.Invoke(linkName, linkUrl);
            }
        }
        
        #endregion
    }
}
