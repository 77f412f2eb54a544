/*
 * Observable collection that also meets IViewBoundList, whose explicit Move forwards to
 * ObservableCollection.Move and its change notification.
 */
using System;
using System.Linq;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal class ViewBoundList<Type> : System.Collections.ObjectModel.ObservableCollection<Type>, IViewBoundList<Type>
    {
        public ViewBoundList() : base()
        {
        }
        void IViewBoundList<Type>.Move(int from, int to)
        {
            this.Move(from, to);
        }
    }
}
