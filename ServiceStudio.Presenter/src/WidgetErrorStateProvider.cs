/*
 * Turns the model's error state for a widget, computed against the aggregator presenter, into the
 * view-level WidgetErrorState that the widget tree uses to decorate its nodes.
 */
using ServiceStudio.Model.HtmlModel;
using BridaNia.Model.Implementation;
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
using System;
using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.Properties;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.HtmlModel.IHtmlContextProvider;using static BridaNia.Model.IObjectSignature;using static ServiceStudio.Model.WidgetExtensions;using static ServiceStudio.Presenter.PresenterExtensions;using String = System.String;

class WidgetErrorStateProvider : IWidgetErrorStateProvider
{
    private readonly IAggregatorPresenter _aggregatorPresenter;

    public WidgetErrorStateProvider(IAggregatorPresenter aggregatorPresenter) => _aggregatorPresenter = aggregatorPresenter;

    /// <summary>
    /// Only Warning and Error carry over; any other ErrorState becomes None.
    /// WidgetTreePresenter.GetErrorState maps the result back, turning None into Ok, so a widget
    /// with no warning or error shows as Ok in the tree.
    /// </summary>
    public WidgetErrorState GetWidgetErrorState(AbstractWidget widget) => widget.GetErrorState(_aggregatorPresenter) switch
        {
                ErrorState.Warning => WidgetErrorState.Warning,
                ErrorState.Error => WidgetErrorState.Error,
                _ => WidgetErrorState.None
        };
}
