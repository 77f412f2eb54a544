/*
 * Presents an image-picker module or control as IImagePickerView by forwarding each of its four
 * event subscriptions to the component. Because the handlers end up on the module's events, the
 * values returned by GetItems and GetSelectedItem handlers still flow back to the script.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class ImagePickerViewAdapter : ViewAdapter<IImagePickerViewModuleReact>, IImagePickerView
    {
        public ImagePickerViewAdapter(ImagePickerView view) : base(view)
        {
        }

        public ImagePickerViewAdapter(IImagePickerViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public IImagePickerView View => this;

        public event ServiceStudio.View.ImagePickerViewGetItemsEventHandler GetItems
        {
            add => Component.GetItems += value;
            remove => Component.GetItems -= value;
        }

        public event ServiceStudio.View.ImagePickerViewGetSelectedItemEventHandler GetSelectedItem
        {
            add => Component.GetSelectedItem += value;
            remove => Component.GetSelectedItem -= value;
        }

        public event ServiceStudio.View.ImagePickerViewOkClickedEventHandler OkClicked
        {
            add => Component.OkClicked += value;
            remove => Component.OkClicked -= value;
        }

        public event ServiceStudio.View.ImagePickerViewCancelClickedEventHandler CancelClicked
        {
            add => Component.CancelClicked += value;
            remove => Component.CancelClicked -= value;
        }

         /// <summary>
         /// Explicit IWebView member that returns the base adapter's ViewName.
         /// </summary>
         string ServiceStudio.View.IWebView.ViewName => this.ViewName;
    }
}
