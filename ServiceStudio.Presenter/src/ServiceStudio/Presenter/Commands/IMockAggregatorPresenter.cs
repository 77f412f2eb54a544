namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// The aggregator that MockAggregatorPresenter stands in for, when a job runs without a module window (headless
    /// command-line switches, server-page operations): it implements the members of IAggregatorPresenter explicitly.
    /// </summary>
    public interface IMockAggregatorPresenter : IAggregatorPresenter
    {
    }
}
