namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum UIElementPointerOrientation
    {
        /// <summary>
        /// Up, Down, Left and Right force the pointer to face that way.
        /// </summary>
        Default, // Used to let the dialog decide the direction automatically
        Up,
        Down,
        Left,
        Right
    }
}
