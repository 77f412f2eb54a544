namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Marks the presenters (the UI editor) whose drops of single model objects onto a reactive screen
    /// may be handed to the plugins' UI automation provider.
    /// </summary>
    public interface IPresenterWithDragDropAutomationProvider : IPresenter, IBasePresenter
    {
    }
}
