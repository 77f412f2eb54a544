/*
 * Typed adapter that exposes the base component as ModuleType and loads it by calling that
 * module's Load.
 */
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class ViewAdapter<ModuleType> : AbstractViewAdapter
        where ModuleType : IViewModule
    {
        protected ViewAdapter(ExtendedReactView view) : base(view)
        {
        }

        protected ViewAdapter(ModuleType module, string viewName) : base(module)
        {
            // Only this constructor sets ViewName; the view-based one leaves it null.
            ViewName = viewName;
        }

        /// <summary>
        /// The cast throws if the base component is not a ModuleType.
        /// </summary>
        protected virtual ModuleType Component => (ModuleType)base.Component!;

        protected override void Load()
        {
            Component.Load();
        }

        public string ViewName { get; }
    }
}
