/*
 * Shows a fixed-size, border-only splash window, centred on screen, that displays an image
 * embedded in the assembly. The constructor decodes that image and attaches a Closing handler that
 * cancels every close request. ForceClose detaches the handler before calling Close, so ForceClose
 * is the only way to close the window.
 */
using System.IO;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Media.Imaging;

namespace ServiceStudio
{
    /// <summary>
    /// A simple window that displays an image.
    /// </summary>
    class Splash : Window
    {
        private const int SplashWindowWidth = 550;
        private const int SplashWindowHeight = 330;
        /// <summary>
        /// The image is decoded 2200 pixels wide, four times the 550-pixel window width, and
        /// UniformToFill then scales it to cover the window.
        /// </summary>
        private const int SplashImageWidth = 2200;

        public Splash()
        {
            CanResize = false;
            Width = SplashWindowWidth;
            Height = SplashWindowHeight;
            SystemDecorations = SystemDecorations.BorderOnly;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Closing += OnSplashClosing;
            // Load image
            Image image = new Image();
            using(Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ServiceStudio.Images.SplashScreen.png"))
            {   
                image.Source = Bitmap.DecodeToWidth(stream, SplashImageWidth, BitmapInterpolationMode.HighQuality);
            }
            image.Stretch = Avalonia.Media.Stretch.UniformToFill;
            Content = image;
        }

        private void OnSplashClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // While attached, this handler cancels every close attempt.
            e.Cancel = true;
        }

        /// <summary>
        /// Forces the splash window to close.
        /// </summary>
        public void ForceClose()
        {
            Closing -= OnSplashClosing;
            Close();
        }
    }
}
