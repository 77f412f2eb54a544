namespace ServiceStudio.Presenter
{
    /// <summary>
    /// A configuration that a presenter context carries for its presenters (registered and looked up by its type in
    /// <see cref="PresenterContext"/>).
    /// </summary>
    public interface IPresenterConfiguration
    {
    }
}
