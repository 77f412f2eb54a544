/*
 * Wraps ShortcutKeysViewModule as a standalone React view. The constructor makes the module the
 * main module, and the three events are forwarded so subscribers attach to the module's own
 * events. View hands out one adapter over this control, created on first read and then reused.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class ShortcutKeysView : ExtendedReactView, IShortcutKeysViewModule
    {

        private IShortcutKeysView view;
        public IShortcutKeysView View
        {
            get
            {
                return view ?? (view = new ShortcutKeysViewAdapter(this));
            }
        }

        public ShortcutKeysView() : base(new ShortcutKeysViewModule()) { }

        /// <summary>
        /// Hides the base MainModule behind a cast to the concrete type. The cast holds as long as
        /// base.MainModule returns the module passed to the base constructor.
        /// </summary>
        protected new ShortcutKeysViewModule MainModule { get { return (ShortcutKeysViewModule) base.MainModule; } }

        public event ShortcutKeysViewGetGroupsEventHandler GetGroups
        {
            add => MainModule.GetGroups += value;
            remove => MainModule.GetGroups -= value;
        }

        public event ShortcutKeysViewCloseEventHandler Close
        {
            add => MainModule.Close += value;
            remove => MainModule.Close -= value;
        }

        public event ShortcutKeysViewFilterAppliedEventHandler FilterApplied
        {
            add => MainModule.FilterApplied += value;
            remove => MainModule.FilterApplied -= value;
        }
    }

}
