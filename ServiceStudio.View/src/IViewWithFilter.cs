/*
 * View with a text filter, a write-only label and inner view, and a filter-change event.
 */
using System;

namespace ServiceStudio.View
{
    public interface IViewWithFilter : IView
    {
        event Action FilterChanged;

        string Filter { get; set; }
        string FilterLabel { set; }
        IView InnerView { set; }
    }
}
