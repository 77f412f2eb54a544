/*
 * Exposes a host for several editors with a breadcrumb as a control. It has events for the
 * breadcrumb items, the active item index, item clicks and the inner view name. Those events, the
 * refresh calls and the breadcrumb toolbar are all forwarded to the MultipleEditorsViewModule
 * built in its constructor.
 */
using ServiceStudio.View;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation 
{
    public class MultipleEditorsView : ExtendedReactView, IMultipleEditorsViewModule
    {
		public IMultipleEditorsView View => view ?? (view = new MultipleEditorsViewAdapter(this));
		private IMultipleEditorsView view;

		public MultipleEditorsView() : base(new MultipleEditorsViewModule()) { }
		/// <summary>
		/// The cast holds because the constructor passes a MultipleEditorsViewModule to the base.
		/// </summary>
		protected new MultipleEditorsViewModule MainModule => (MultipleEditorsViewModule) base.MainModule;

		public event MultipleEditorsViewGetBreadcrumbItemsEventHandler GetBreadcrumbItems
        {
            add => MainModule.GetBreadcrumbItems += value;
            remove => MainModule.GetBreadcrumbItems -= value;
        }
        public event MultipleEditorsViewGetActiveBreadcrumbItemIndexEventHandler GetActiveBreadcrumbItemIndex
        {
            add => MainModule.GetActiveBreadcrumbItemIndex += value;
            remove => MainModule.GetActiveBreadcrumbItemIndex -= value;
        }
        public event MultipleEditorsViewBreadcrumbItemClickedEventHandler BreadcrumbItemClicked
        {
            add => MainModule.BreadcrumbItemClicked += value;
            remove => MainModule.BreadcrumbItemClicked -= value;
        }
        public event MultipleEditorsViewGetInnerViewNameEventHandler GetInnerViewName
        {
            add => MainModule.GetInnerViewName += value;
            remove => MainModule.GetInnerViewName -= value;
        }
        /// <summary>
        /// Delegates to the module's Refresh. The control keeps no state of its own to update.
        /// </summary>
        public void Refresh()
        {
            MainModule.Refresh();
        }
        /// <summary>
        /// Delegates to the module's RefreshInnerView, which is a separate call from Refresh.
        /// </summary>
        public void RefreshInnerView()
        {
            MainModule.RefreshInnerView();
        }
        /// <summary>
        /// This is read-only and returns whatever toolbar the module holds at the time of each
        /// read.
        /// </summary>
        public IToolbarViewModule BreadcrumbToolbar
        {
            get
            {
                return MainModule.BreadcrumbToolbar;
            }
        }
    }
}
