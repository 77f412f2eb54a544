/*
 * Presents the image picker view with events for its items, the selected item, OK and Cancel.
 */
namespace ServiceStudio.View;

public interface IImagePickerViewModule
{
    IImagePickerView View { get; }

    event ImagePickerViewGetItemsEventHandler GetItems;
    event ImagePickerViewGetSelectedItemEventHandler GetSelectedItem;
    event ImagePickerViewOkClickedEventHandler OkClicked;
    event ImagePickerViewCancelClickedEventHandler CancelClicked;
}
