/*
 * Exposes the table editor to ServiceStudio.View callers as ITableEditorView. Event subscriptions
 * and the single command are forwarded to the component held by the ViewAdapter base. The module's
 * Properties object raises the TableInfoChanged and ViewReadyToClose handlers when the script side
 * calls it.
 */
namespace ServiceStudio.WebViewImplementation
{
	internal class TableEditorViewAdapter : ViewAdapter<ServiceStudio.WebViewImplementation.ITableEditorViewModuleReact>, ServiceStudio.View.ITableEditorView
	{
		public TableEditorViewAdapter(ServiceStudio.WebViewImplementation.TableEditorView view)
			: base(view)
		{
		}
		
		public TableEditorViewAdapter(ServiceStudio.WebViewImplementation.ITableEditorViewModuleReact module, string viewName = null)
			: base(module, viewName)
		{
		}
		
		public ServiceStudio.View.ITableEditorView View { get { return this; } }
		
		public event ServiceStudio.View.TableEditorViewTableInfoChangedEventHandler TableInfoChanged
		{
			add { ((ServiceStudio.View.ITableEditorViewModule)Component).TableInfoChanged += value; }
			remove { ((ServiceStudio.View.ITableEditorViewModule)Component).TableInfoChanged -= value; }
		}

		public event ServiceStudio.View.TableEditorViewViewReadyToCloseEventHandler ViewReadyToClose
		{
			add { ((ServiceStudio.View.ITableEditorViewModule)Component).ViewReadyToClose += value; }
			remove { ((ServiceStudio.View.ITableEditorViewModule)Component).ViewReadyToClose -= value; }
		}
		
		/// <summary>
		/// Ends in the module's checkViewReadyToClose script method, with the flag as its only
		/// argument. It gets there either directly or through TableEditorView, which forwards to
		/// its MainModule.
		/// </summary>
		public void CheckViewReadyToClose(bool closingWithSuccess)
		{
			((ServiceStudio.View.ITableEditorViewModule)Component).CheckViewReadyToClose(closingWithSuccess);
		}

		string ServiceStudio.View.IWebView.ViewName { get { return ViewName; } }
	}
}
