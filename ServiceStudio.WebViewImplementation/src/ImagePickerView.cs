/*
 * Defines the image picker as a control, a module and a script bridge. Two of its events return
 * data: when the script calls GetItems or GetSelectedItem, the module invokes the handler and
 * hands its result back to the script. OkClicked carries the chosen key and CancelClicked carries
 * nothing. Unlike the other views, no property values are pushed to the script.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class ImagePickerView : ExtendedReactView, IImagePickerViewModule
    {
        private IImagePickerView view;
        
        public IImagePickerView View => view ?? (view = new ImagePickerViewAdapter(this));

        public ImagePickerView() : base(new ImagePickerViewModule()) { }

        /// <summary>
        /// Holds because the constructor passes an ImagePickerViewModule to the base.
        /// </summary>
        protected ImagePickerViewModule MainModule => (ImagePickerViewModule)base.MainModule;

        public new event ServiceStudio.View.ImagePickerViewGetItemsEventHandler GetItems
        {
            add { MainModule.GetItems += value; }
            remove { MainModule.GetItems -= value; }
        }

        public new event ServiceStudio.View.ImagePickerViewGetSelectedItemEventHandler GetSelectedItem
        {
            add { MainModule.GetSelectedItem += value; }
            remove { MainModule.GetSelectedItem -= value; }
        }

        public new event ServiceStudio.View.ImagePickerViewOkClickedEventHandler OkClicked
        {
            add { MainModule.OkClicked += value; }
            remove { MainModule.OkClicked -= value; }
        }

        public new event ServiceStudio.View.ImagePickerViewCancelClickedEventHandler CancelClicked
        {
            add { MainModule.CancelClicked += value; }
            remove { MainModule.CancelClicked -= value; }
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IImagePickerViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IImagePickerViewModule
    {
    }

    public class ImagePickerViewModule : ReactViewControl.ViewModuleContainer, IImagePickerViewModuleReact
    {
        private IImagePickerView view;
        
        public virtual IImagePickerView View => GetViewAdapter("");

        internal IImagePickerView GetViewAdapter(string viewName)
        {
            // Later calls ignore viewName and return the cached adapter.
            return view ?? (view = new ImagePickerViewAdapter(this, viewName));
        }
        
        /// <summary>
        /// With several handlers attached, only the last handler's return value reaches the script.
        /// </summary>
        public event ServiceStudio.View.ImagePickerViewGetItemsEventHandler GetItems;
        
        public event ServiceStudio.View.ImagePickerViewGetSelectedItemEventHandler GetSelectedItem;
        
        public event ServiceStudio.View.ImagePickerViewOkClickedEventHandler OkClicked;
        
        public event ServiceStudio.View.ImagePickerViewCancelClickedEventHandler CancelClicked;

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/ImagePicker.view.js";
        protected override string NativeObjectName => "ImagePicker";
        protected override string ModuleName => "ImagePicker.view";

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Four script event names, one for each IProperties method.
        /// </summary>
        protected override string[] Events => new string[] { "getItems", "getSelectedItem", "okClicked", "cancelClicked" };

        #region Properties

        internal interface IProperties
        {
            ServiceStudio.View.ImageItem[] GetItems();
            string GetSelectedItem();
            void OkClicked(string key);
            void CancelClicked();
        }

        private class Properties : IProperties
        {
            protected ImagePickerViewModule Owner { get; }
            
            public Properties(ImagePickerViewModule owner)
            {
                Owner = owner;
            }

            public ServiceStudio.View.ImageItem[] GetItems()
            {
                // With no handler attached, the script receives null instead of an item array.
                return Owner.GetItems?.Invoke();
            }

            public string GetSelectedItem()
            {
                // Likewise returns null when no handler is attached.
                return Owner.GetSelectedItem?.Invoke();
            }

            public void OkClicked(string key)
            {
                // The key is passed to the handler exactly as the script sent it.
                Owner.OkClicked?.Invoke(key);
            }

            public void CancelClicked()
            {
                Owner.CancelClicked?.Invoke();
            }
        }
        
        #endregion
    }
}
