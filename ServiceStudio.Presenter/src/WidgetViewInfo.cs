/*
 * Wraps one widget of the widget model as a node for the widget tree and for widget commands.
 * Visible placeholders become nodes of their own, while the children of hidden placeholders are
 * lifted straight into this node. Children come from deferred LINQ queries, so each enumeration
 * builds fresh instances; equality by widget reference lets those fresh instances still match
 * existing tree nodes. The parent is resolved lazily from a callback, and every child's callback
 * returns the node that created it.
 */
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.Implementation;
using ServiceStudio.CrashAPI;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using System;
using System.Collections.Concurrent;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Merge;
using ServiceStudio.Properties;
using ServiceStudio.View;

using static ServiceStudio.Model.HtmlModel.IHtmlContextProvider;
using IContext = ServiceStudio.PluginAPI.Model.IContext;

class WidgetViewInfo : IWidgetCommandTarget, ICommandTargetWrapper, ICommandTarget, IHtmlElementContext, IContext
{
    private readonly Lazy<WidgetViewInfo>        _parentResolver;
    private readonly IEnumerable<WidgetViewInfo> _children;
    private readonly IHtmlContextProvider        _htmlContextProvider;
    /// <summary>
    /// One shared Lazy that yields null serves every node built without a parent callback.
    /// </summary>
    private static   readonly Lazy<WidgetViewInfo>       s_EmptyLazy = new(() => null);

    public WidgetViewInfo(WidgetModel     widgetModel, Func<WidgetViewInfo> parentResolver = null,
                          IHtmlContextProvider htmlContextProvider = null)
    {
        _htmlContextProvider = htmlContextProvider;
        _parentResolver      = parentResolver != null ? new Lazy<WidgetViewInfo>(parentResolver) : s_EmptyLazy;

        Widget = WidgetExtensions2.GetWidget(widgetModel);

        ServiceStudio.CrashAPI.DebugExtensions.ShouldBeSet(Widget, ServiceStudio.CrashAPI.ExceptionType.Assertion);

        // Null placeholders give an empty child list. For example, a hidden placeholder with two
        // widgets adds those two widgets directly as children here, whereas a visible one adds a
        // single placeholder node holding them.
        _children = widgetModel.placeholders?.SelectMany(p => p.isVisible ? new[] { new WidgetViewInfo(p, () => this, _htmlContextProvider) } : p.children.Select(m => new WidgetViewInfo(m, () => this, _htmlContextProvider))) ?? Array.Empty<WidgetViewInfo>();
    }

    private WidgetViewInfo(PlaceholderContentProvider placeholderContentProvider, Func<WidgetViewInfo> parentResolver = null, IHtmlContextProvider htmlContextProvider = null)
    {
        _htmlContextProvider = htmlContextProvider;
        _parentResolver      = parentResolver != null ? new Lazy<WidgetViewInfo>(parentResolver) : s_EmptyLazy;

        Widget = WidgetExtensions2.GetPlaceholderWidget(placeholderContentProvider);

        ServiceStudio.CrashAPI.DebugExtensions.ShouldBeSet(Widget, ServiceStudio.CrashAPI.ExceptionType.Assertion);

        // Like the public constructor, this query is deferred, so the placeholder's child nodes
        // are rebuilt on each enumeration.
        _children = placeholderContentProvider.children.Select(m => new WidgetViewInfo(m, () => this, _htmlContextProvider));
    }

    /// <summary>
    /// Hash and equality both follow the wrapped widget, so two view infos created for the same
    /// widget are equal.
    /// </summary>
    public override int GetHashCode() => Widget.GetHashCode();

    public override bool Equals(object obj)
    {
        if (obj is WidgetViewInfo iWidget)
        {
            return ReferenceEquals(iWidget.Widget, Widget);
        }

        return false;
    }

    public ESpace            OwnerESpace         => Widget.OwnerESpace;

    BridaNia.Model.IModelServices ServiceStudio.PluginAPI.Model.IContext.ModelServices => ServiceStudio.Runtime.Instance.ModelServices;

    public ICommandTarget WrappedCommandTarget    => Widget;
    public IWidget        Widget                  { get; }

    /// <summary>
    /// A custom placeholder widget whose parent is an AbstractWidget takes the parent's key as its
    /// HTML id; any other widget uses its own key.
    /// </summary>
    string IHtmlElementContext.HtmlId => Widget is IWebCustomPlaceholderWidget && ((BridaNia.Model.IObjectSignature)Widget).Parent is AbstractWidget parentWidget ? WidgetExtensions2.GetObjectKeyString(parentWidget) : WidgetExtensions2.GetObjectKeyString(Widget);

    IHtmlContextProvider IHtmlElementContext.Provider => _htmlContextProvider;

    IWidgetCommandTarget IWidgetCommandTarget.Parent => GetParent();

    AbstractWidget IWidgetCommandTarget.Widget => Widget.AsAbstractWidget;

    IEnumerable<IWidgetCommandTarget> IWidgetCommandTarget.Children => _children;

    IEnumerable<IWidgetCommandTarget> IWidgetCommandTarget.GetChildrenInOrder() => _children;

    /// <summary>
    /// The parent callback runs at most once; later calls return the cached value, or null for a
    /// node without a parent.
    /// </summary>
    public WidgetViewInfo GetParent() => _parentResolver.Value;

    public IEnumerable<WidgetViewInfo> GetChildren() => _children;
}
