/*
 * Optional size overrides; each member is nullable so a view can leave any value unset.
 */
using System;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface IViewWithCustomDimensions
    {
        Int32? Width { get; }
        Int32? Height { get; }
        Int32? MinWidth { get; }
        Int32? MinHeight { get; }
        Boolean? IsMaximized { get; }
    }
}
