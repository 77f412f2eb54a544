namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface common to the normal and compact versions of the prompt numbers presenter.
    /// </summary>
    public interface IPromptNumbersPresenter
    {
        // <summary>
        // When <value>true</value>, numbers existing in service studio that don't exist on the server were
        // prompted and acquired from the server.
        // </summary>
        bool WasConfirmed { get; }
    }
}
