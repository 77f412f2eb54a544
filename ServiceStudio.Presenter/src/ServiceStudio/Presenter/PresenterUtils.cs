/*
 * Builds an icon-conversion delegate bound to one web view, so callers pass only the icon and a
 * context argument.
 */
using System;
using Avalonia;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public static class PresenterUtils
    {
        public static Func<Model.Icon, object, ViewIcon> GetViewIconConverter(IWebView view)
        {
            return (icon, contextDependentArgument) => icon.ConvertToViewIcon(contextDependentArgument, view);
        }
    }
}
