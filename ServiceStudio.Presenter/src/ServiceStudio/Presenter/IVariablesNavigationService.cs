/*
 * Declares a service that navigates to a debugger variable container, given a presenter and an
 * aggregator, and returns a bool.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.View.Debugger;

namespace ServiceStudio.Presenter;

public interface IVariablesNavigationService
{
    bool NavigateTo(VariableContainer variableContainer, IPresenter presenter, IAggregatorPresenter aggregator);
}
