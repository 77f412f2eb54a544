namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Banner that only reports being closed.
    /// </summary>
    public interface IMessageBannerPresenter
    {
        event System.Action MessageBannerClosed;
    }
}
