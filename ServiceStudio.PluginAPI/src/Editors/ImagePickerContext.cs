using ServiceStudio.PluginAPI.Dialogs;

namespace ServiceStudio.PluginAPI.Editors
{
    /// <summary>
    /// Image picker editor context.
    /// </summary>
    public class ImagePickerContext : EditorContext<string>
    {
        /// <summary>
        /// Creates a new image picker editor context.
        /// </summary>
        /// <param name="images">The images to show.</param>
        /// <param name="selectedImageKey">The current selected image.</param>
        /// <param name="dialogTitle">The dialog title.</param>
        /// <param name="dialogClosed">Called after the editor dialog closes.</param>
        public ImagePickerContext(ImageItem[] images, string selectedImageKey, string dialogTitle, System.Action<bool, string> dialogClosed)
        {
            // The values are stored exactly as passed, with no null check or copy, so a caller
            // that later mutates the images array changes what this context exposes.
            this.Images = images;
            this.SelectedImageKey = selectedImageKey;
            this.DialogTitle = dialogTitle;
            // DialogTitle and DialogClosedCommandCallback have protected setters on the base
            // classes, which is why this constructor can assign them.
            this.DialogClosedCommandCallback = dialogClosed;
        }

        /// <summary>
        /// The images to show.
        /// </summary>
        public ImageItem[] Images { get; }

        /// <summary>
        /// The current selected image.
        /// </summary>
        public string SelectedImageKey { get; }
    }
}
