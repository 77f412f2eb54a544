namespace ServiceStudio.View
{
    /// <summary>
    /// The ImagePickerView screen as the presenters see it: its module contract plus the web view members.
    /// </summary>
    public interface IImagePickerView : IImagePickerViewModule, IWebView, IEditorWithSelectionView, IDragSourceSubject, IDropTargetSubject
    {
    }
}
