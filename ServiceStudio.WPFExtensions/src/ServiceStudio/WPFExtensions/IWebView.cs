using System;
using System.Windows.Media;

namespace ServiceStudio.WPFExtensions
{
    /// <summary>
    /// Describes the interface that an WebView component should implement in order to support the event behaviour control
    /// Needed as this behaviour represents generic functionallity to be used in different browser wrappers.
    /// </summary>
    public interface IWebView
    {
        event Action ScrollChanged;
        /// <summary>
        /// Raised once the browser is ready; scroll handling should wait until IsBrowserInitialized
        /// is true.
        /// </summary>
        event Action BrowserInitialized;
        event Action<string> Navigated;
        /// <summary>
        /// Signals the WebView that it can process events like scroll
        /// </summary>
        bool IsBrowserInitialized { get; }
        /// <summary>
        /// Returns the transformation needed between the view visual and a ancestor parent
        /// </summary>
        /// <param name="ancestor"></param>
        /// <returns></returns>
        GeneralTransform TransformToAncestor(Visual ancestor);

        /// <summary>
        /// The result comes back as object, so callers must cast it themselves.
        /// </summary>
        object EvaluateScript(string script);
    }
}
