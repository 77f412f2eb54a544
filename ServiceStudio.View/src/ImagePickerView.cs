/*
 * Image file type enum plus image picker callbacks: the view pulls its items and the selected key,
 * reports OK with a key or cancel, and requests image streams by URI.
 */
using System.IO;

namespace ServiceStudio.View
{
    // Enums ---------------------------------------------------------------------------------------

    public enum ImageFileType
    {
        /// <summary>
        /// Jpeg is 0, so default(ImageFileType) is Jpeg.
        /// </summary>
        Jpeg,
        Png
    }

    // Handlers ------------------------------------------------------------------------------------

    public delegate ImageItem[] ImagePickerViewGetItemsEventHandler();

    public delegate string ImagePickerViewGetSelectedItemEventHandler();

    public delegate void ImagePickerViewOkClickedEventHandler(string key);
    
    public delegate void ImagePickerViewCancelClickedEventHandler();

    public delegate Stream ImageStreamRequestedHandler(System.Uri url);
}
