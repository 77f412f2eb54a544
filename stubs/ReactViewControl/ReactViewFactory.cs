// Stand-in for the maker's ReactViewControl package: the settings a view is built with, and its plugins.
using WebViewControl;

namespace ReactViewControl
{
    public class ReactViewFactory
    {
        /// <summary>Style sheet of every view made by this factory.</summary>
        public virtual ResourceUrl DefaultStyleSheet => null;

        /// <summary>The plugin modules each view gets; a view reaches them with WithPlugin.</summary>
        public virtual IViewModule[] InitializePlugins() => new IViewModule[0];

        public virtual bool ShowDeveloperTools => false;

        public virtual bool LoadScriptsOncePerDocument => false;

        public virtual bool EnsureViewPluginsAreDisposed => false;

        public virtual bool EnableDebugMode => false;
    }
}
