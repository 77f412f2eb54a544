#pragma warning disable 1591

namespace ServiceStudio.WebViewImplementation
{
	public class TableEditorView : ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, ServiceStudio.View.ITableEditorViewModule
	{
		private ServiceStudio.View.ITableEditorView view;

		public ServiceStudio.View.ITableEditorView View
		{
			get { return view ?? (view = new TableEditorViewAdapter(this)); }
		}

		public TableEditorView()
			: base(new TableEditorViewModule())
		{
		}

		protected new TableEditorViewModule MainModule
		{
			get { return (TableEditorViewModule)base.MainModule; }
		}

		public event ServiceStudio.View.TableEditorViewTableInfoChangedEventHandler TableInfoChanged
		{
			add { MainModule.TableInfoChanged += value; }
			remove { MainModule.TableInfoChanged -= value; }
		}

		public event ServiceStudio.View.TableEditorViewViewReadyToCloseEventHandler ViewReadyToClose
		{
			add { MainModule.ViewReadyToClose += value; }
			remove { MainModule.ViewReadyToClose -= value; }
		}

		public void CheckViewReadyToClose(bool closingWithSuccess)
		{
			MainModule.CheckViewReadyToClose(closingWithSuccess);
		}
	}
}
#pragma warning restore 1591


#pragma warning disable 1591

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ITableEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ITableEditorViewModule
    {
    }

    public class TableEditorViewModule : ReactViewControl.ViewModuleContainer, ServiceStudio.WebViewImplementation.ITableEditorViewModuleReact
    {
        private ServiceStudio.View.ITableEditorView view;

        public virtual ServiceStudio.View.ITableEditorView View
        {
            get { return GetViewAdapter(""); }
        }

        internal ServiceStudio.View.ITableEditorView GetViewAdapter(string viewName)
        {
            return view ?? (view = new TableEditorViewAdapter(this, viewName));
        }

        public event ServiceStudio.View.TableEditorViewTableInfoChangedEventHandler TableInfoChanged;

        public event ServiceStudio.View.TableEditorViewViewReadyToCloseEventHandler ViewReadyToClose;

        public void CheckViewReadyToClose(bool closingWithSuccess)
        {
            ExecutionEngine.ExecuteMethod(this, "checkViewReadyToClose", new object[] {closingWithSuccess});
        }
        
        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/TableEditor.view.js"; }
        }
        
        protected override string NativeObjectName
        {
            get { return "TableEditorView"; }
        }
        
        protected override string ModuleName
        {
            get { return "TableEditor.view"; }
        }
        
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            get
            {
                return new string[] {"tableInfoChanged", "viewReadyToClose"};
            }
        }

        private class Properties : ServiceStudio.WebViewImplementation.TableEditorViewModule.IProperties
        {
            protected ServiceStudio.WebViewImplementation.TableEditorViewModule Owner { get; }
            
            public Properties(ServiceStudio.WebViewImplementation.TableEditorViewModule owner)
            {
                Owner = owner;
            }

            public void TableInfoChanged(ServiceStudio.View.TableEditorInfo data)
            {
                Owner.TableInfoChanged?.Invoke(data);
            }

            public void ViewReadyToClose(bool closingWithSuccess)
            {
                Owner.ViewReadyToClose?.Invoke(closingWithSuccess);
            }
        }

        internal interface IProperties
        {
            void TableInfoChanged(ServiceStudio.View.TableEditorInfo data);
            void ViewReadyToClose(bool closingWithSuccess);
        }
    }
}
#pragma warning restore 1591
