/*
 * Attaches widgets and widget keys to view models through two static weak caches, and resolves a
 * view model to its view info. ResolveWidgetContext reads the key stored by SetWidgetKey and finds
 * the matching widget in a ContentTreeInfo. It wraps that widget with a deferred resolver that
 * repeats the same lookup for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.View;

internal static class WidgetExtensions2
{
    /// <summary>
    /// WidgetModel and PlaceholderContentProvider entries share this one cache, each keyed by the
    /// object itself.
    /// </summary>
    private static readonly WeakCache<IWidget> mapping = new WeakCache<IWidget>();
    private static readonly WeakCache<string> idMap = new WeakCache<string>();

    public static void SetWidget(this WidgetModel widgetModel, IWidget value) => mapping.Replace(widgetModel, value);

    public static IWidget GetWidget(this WidgetModel widgetModel) => mapping.Lookup(widgetModel);

    public static void SetWidgetKey(this WidgetModel widgetModel, string id)=> idMap.Replace(widgetModel, id);

    public static string GetWidgetKey(this WidgetModel widgetModel) => idMap.Lookup(widgetModel);

    public static void SetPlaceholderWidget(this PlaceholderContentProvider placeholderContentProvider, IWidget value) => mapping.Replace(placeholderContentProvider, value);

    public static IWidget GetPlaceholderWidget(this PlaceholderContentProvider placeholderContentProvider) => mapping.Lookup(placeholderContentProvider);

    /// <summary>
    /// Casts directly, so a widget that is not an IObjectSignature throws InvalidCastException.
    /// </summary>
    public static string GetObjectKeyString(this IWidget widget) => ((IObjectSignature)widget).ObjectKey.ToString();

    /// <summary>
    /// Gets the View Model widget for a given Model widget.
    /// </summary>
    /// <param name="widget">Widget we wish to convert to view format.</param>
    /// <returns>Widget in View format.</returns>
    public static WidgetViewInfo ResolveWidgetContext(this WidgetModel widget, ContentTreeInfo contentTreeInfo, IHtmlContextProvider htmlContextProvider = null)
    {
        // The delegate captures this counter and raises it on each run. Past 200 runs it throws,
        // and the OnError handler then turns that into null.
        var depth = 0;
        var fn = Safe.Function(() =>
        {
            depth++;
            if (depth > 200)
                throw new InvalidOperationException("Too many iterations");

            var associatedWidgetId = widget.GetWidgetKey();
            // Returns null when no key was stored, when contentTreeInfo is null (the ?. yields
            // null), or when WidgetsByKey lacks the key.
            if (associatedWidgetId == null)
                return null;

            var child = contentTreeInfo?.WidgetsByKey.GetValueOrDefault(associatedWidgetId);
            if (child == null)
                return null;

            // The resolver does not run here. When invoked, it calls ResolveWidgetContext on the
            // found widget, so a chain is followed one step per call.
            return new WidgetViewInfo(child, () =>
            {
                return child.ResolveWidgetContext(contentTreeInfo, htmlContextProvider);
            },htmlContextProvider);
        });
        // The OnError handler maps any exception to null, so callers get null instead of an
        // exception.
        return fn.OnError(exception => null).ExecuteWithSilentErrorHandling("WidgetRenderModel ToView");
    }
}
