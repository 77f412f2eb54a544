/*
 * Ending-step validation that checks the server messages pane's current process state, not the
 * event's content. The state it expects is set through ValidationParameters as a public
 * OperationState, which is stored internally as the matching ServerOperationState.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using System.Linq;

namespace ServiceStudio.GuidedTourFramework.Validations;

public class ServerOperationReachedState : AbstractEndingStepValidation<IGuidedTourModelEvent>
{
    /// <summary>
    /// Public names that the ValidationParameters setter maps one-to-one onto ServerOperationState
    /// values.
    /// </summary>
    public enum OperationState
    {
        Running,
        CompletedWithSuccessNotOpenedInBrowser,
        CompletedWithSuccessOpenedInBrowserOrClosed,
        CompletedWithFailure
    }

    private object parameters;
    public override object ValidationParameters
    {
        get => parameters;
        // Stores the mapped ServerOperationState, so the getter returns that type, not
        // OperationState. Any other value throws NotImplementedException, including null and a
        // ServerOperationState passed directly, because the type test fails.
        set => parameters = value switch
        {
            OperationState.Running => ServerOperationState.Running,
            OperationState.CompletedWithSuccessNotOpenedInBrowser => ServerOperationState
                .CompletedWithSuccessNotOpenedInBrowser,
            OperationState.CompletedWithSuccessOpenedInBrowserOrClosed => ServerOperationState
                .CompletedWithSuccessOpenedInBrowserOrClosed,
            OperationState.CompletedWithFailure => ServerOperationState.CompletedWithFailure,
            _ => throw new System.NotImplementedException()
        };
    }


    protected override bool InnerValidate(IGuidedTourModelEvent modelEvent)
    {
        // Walks from the first aggregator window through the selected aggregator presenter and its
        // bottom pane to the server messages pane. A missing link gives null, and SingleOrDefault
        // throws if more than one such pane is present.
        var serverOperationPresenter = (((RuntimeImplementation.Instance.AggregatorWindows
            .First())
            .SelectedTopLevelPresenter as IAggregatorPresenter)
            ?.BottomPanePresenter as IBottomPanePresenter)
            ?.ChildPresenters
            ?.OfType<IServerMessagesPanePresenter>().SingleOrDefault();

        var bottomPanePresenterState = serverOperationPresenter?.ServerProcess?.CurrentState;

        // A null state, caused by a missing pane or process, never equals the expected value, so
        // the validation fails.
        return bottomPanePresenterState == (ServerOperationState)ValidationParameters;
    }
}
