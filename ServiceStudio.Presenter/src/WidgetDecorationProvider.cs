/*
 * Chooses the view decorations a widget shows in the tree. It starts from the widget's own
 * decoration and, during a merge, gives popup-menu custom widgets that would otherwise show none a
 * conflict or updated marker. The presenter's merge context decides which difference flag counts
 * as an update: Added in the local presenter, Removed in the foreign one. Every result goes
 * through DecorationsConverter.ToView.
 */
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Presenter;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using BridaNia.RuntimeCommon;
using System;
using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.Properties;
using ServiceStudio.View;
using ICustomWidget = ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget;
using static ServiceStudio.Model.HtmlModel.IHtmlContextProvider;using static BridaNia.Model.IObjectSignature;using static ServiceStudio.Model.WidgetExtensions;using static ServiceStudio.Presenter.PresenterExtensions;using String = System.String;


class WidgetDecorationProvider : IWidgetDecorationProvider
{
    private readonly IPresenter  _presenter;

    public WidgetDecorationProvider(IPresenter presenter) => _presenter = presenter;

    public ViewDecoration[] GetWidgetDecorations(AbstractWidget widget)
    {
        var decoration = widget.GetDecoration(_presenter);

        // Filter(w) == true -> means we need some decoration to show that the widget is different
        if (!_presenter.MergeContext.IsNone() && decoration == Decoration.None && Filter(widget))
        {
            var diffType = widget.Match.VisibleDifference;

            // A conflict takes precedence over the added and removed flags.
            if (diffType.HasConflict())
            {
                return DecorationsConverter.ToView(Decoration.Conflict);
            }

            // For example, a widget flagged Added shows Updated in the local presenter but keeps
            // its None decoration in the foreign presenter.
            if ((_presenter.MergeContext == MergeContext.LocalPresenter && diffType.HasFlag(DifferenceType.Added)) ||
                (_presenter.MergeContext == MergeContext.ForeignPresenter && diffType.HasFlag(DifferenceType.Removed)))
            {
                return DecorationsConverter.ToView(Decoration.Updated);
            }
        }

        return DecorationsConverter.ToView(decoration);
    }

    /// <summary>
    /// All three must hold: a custom widget, a descriptor with popup behaviour, and the Popupmenu
    /// design mode.
    /// </summary>
    private static bool Filter(AbstractWidget widget) => widget is ICustomWidget custom && custom.CustomWidgetDescriptor is IPopupBehaviourDescriptor && widget is IWidgetWithDesignMode modes && modes.DesignMode == DesignMode.Popupmenu;
}
