/*
 * Connects the structure-from-JSON editor script to .NET. The view control creates its own module,
 * and the module hands the script a native object whose two methods raise the module's
 * CancelClicked and StructureSubmitted events. Subscribers can attach through the view control,
 * which forwards to its module, or through an adapter obtained from either class. The module also
 * names the script bundle, module and native object that the base container needs. Apart from the
 * cached adapters, the module's event handlers are the only state these classes share.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.View;
    using ServiceStudio.WebViewImplementation.Framework;

    /// <summary>
    /// Implementation of <see cref="IViewModule"/>
    /// </summary>
    public class StructureFromJsonEditorView : ExtendedReactView, ServiceStudio.View.IStructureFromJsonEditorViewModule
    {
        #region Properties
        private ServiceStudio.View.IStructureFromJsonEditorView view;

        public ServiceStudio.View.IStructureFromJsonEditorView View
        {
            // Created on first read and cached for all later reads.
            get { return view ?? (view = new StructureFromJsonEditorViewAdapter(this)); }
        }
        #endregion

        /// <summary>
        /// Each control gets a fresh module, which MainModule later reads back.
        /// </summary>
        public StructureFromJsonEditorView() : base(new StructureFromJsonEditorViewModule()) { }

        protected new StructureFromJsonEditorViewModule MainModule
        {
            // Hides the base property with the concrete type; the cast matches the module passed
            // in the constructor.
            get { return (StructureFromJsonEditorViewModule)base.MainModule; }
        }

        public event StructureFromJsonEditorViewCancelClickedEventHandler CancelClicked
        {
            // Handlers are stored on the module's event, not on the control.
            add { MainModule.CancelClicked += value; }
            remove { MainModule.CancelClicked -= value; }
        }
        public event StructureFromJsonEditorViewStructureSubmittedEventHandler StructureSubmitted
        {
            add { MainModule.StructureSubmitted += value; }
            remove { MainModule.StructureSubmitted -= value; }
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IStructureFromJsonEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IStructureFromJsonEditorViewModule
    {
    }

    /// <summary>
    /// Implementation of <see cref="IStructureFromJsonEditorViewModuleReact"/>
    /// </summary>
    public class StructureFromJsonEditorViewModule : ViewModuleContainer, IStructureFromJsonEditorViewModuleReact
    {
        private ServiceStudio.View.IStructureFromJsonEditorView view;

        #region Constructors

        #endregion

        public virtual IStructureFromJsonEditorView View
        {
            get { return GetViewAdapter(""); }
        }

        internal IStructureFromJsonEditorView GetViewAdapter(string viewName)
        {
            // The first call fixes the adapter and its viewName; later calls return that same
            // adapter.
            return view ?? (view = new StructureFromJsonEditorViewAdapter(this, viewName));
        }

        public event StructureFromJsonEditorViewCancelClickedEventHandler CancelClicked;
        public event StructureFromJsonEditorViewStructureSubmittedEventHandler StructureSubmitted;

        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/StructureFromJsonEditor.view.js"; }
        }

        protected override string NativeObjectName
        {
            get { return "StructureFromJsonEditorView"; }
        }

        protected override string ModuleName
        {
            get { return "StructureFromJsonEditor.view"; }
        }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            // The names are the camelCase forms of the two events and of the Properties methods
            // that raise them.
            get { return new[] { "cancelClicked", "structureSubmitted" }; }
        }

        private class Properties : IProperties
        {
            protected StructureFromJsonEditorViewModule Owner { get; }

            public Properties(StructureFromJsonEditorViewModule owner)
            {
                Owner = owner;
            }

            public void CancelClicked()
            {
                // With no subscriber, the null-conditional call does nothing.
                Owner.CancelClicked?.Invoke();
            }

            public void StructureSubmitted(string structureName, string jsonText)
            {
                // Passes the structure name and JSON text on unchanged; nothing is parsed here.
                Owner.StructureSubmitted?.Invoke(structureName, jsonText);
            }
        }

        internal interface IProperties
        {
            void CancelClicked();
            void StructureSubmitted(string structureName, string jsonText);
        }
    }

}
