/*
 * Hosts the shortcut keys view module. It has no commands or initial properties of its own;
 * traffic comes only from the script side. Those calls reach the nested Properties object and are
 * raised as the GetGroups, Close and FilterApplied events. One adapter per module is built on
 * demand and cached in view.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IShortcutKeysViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IShortcutKeysViewModule
    {
    }

    public class ShortcutKeysViewModule : ViewModuleContainer, IShortcutKeysViewModuleReact
    {
        private IShortcutKeysView view;

        public virtual IShortcutKeysView View
        {
            get { return GetViewAdapter(""); }
        }

        /// <summary>
        /// The viewName matters only on the first call. After that, the cached adapter is returned
        /// whatever name is passed.
        /// </summary>
        internal IShortcutKeysView GetViewAdapter(string viewName)
        {
            return view ?? (view = new ShortcutKeysViewAdapter(this, viewName));
        }

        public event ShortcutKeysViewGetGroupsEventHandler GetGroups;
        public event ShortcutKeysViewCloseEventHandler Close;
        public event ShortcutKeysViewFilterAppliedEventHandler FilterApplied;

        protected override string MainJsSource
        {
            get
            {
                return "/ServiceStudio.WebViewImplementation/Generated/ShortcutKeys.view.js";
            }
        }

        protected override string NativeObjectName { get { return "ShortcutKeysView"; } }

        protected override string ModuleName { get { return "ShortcutKeys.view"; } }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Names match the IProperties methods in camelCase, in the same order as the interface.
        /// </summary>
        protected override string[] Events
        {
            get
            {
                return new string[]{"getGroups","close","filterApplied"};
            }
        }

        internal interface IProperties
        {
            ShortcutsGroup[] GetGroups();
            void Close();
            void FilterApplied(bool keySearched,string text);
        }

        /// <summary>
        /// Each method copies the owner's event into a local before the null test, so both the test
        /// and the call use the same delegate.
        /// </summary>
        class Properties : IProperties
        {

            protected ShortcutKeysViewModule Owner { get; }

            public Properties(ShortcutKeysViewModule owner)
            {
                Owner = owner;
            }

            public ShortcutsGroup[] GetGroups()
            {
                var handlers = Owner.GetGroups;
                // With no subscriber, the caller receives null, not an empty array. With several
                // subscribers, only the last handler's array is returned.
                var result = default(ShortcutsGroup[]);
                if (handlers != null)
                {
                    result = handlers();
                }

                return result;
            }

            public void Close()
            {
                var handlers = Owner.Close;
                if (handlers != null)
                    handlers();
            }

            /// <summary>
            /// Both arguments are passed unchanged to each subscriber, keySearched first, then
            /// text.
            /// </summary>
            public void FilterApplied(bool keySearched,string text)
            {
                var handlers = Owner.FilterApplied;
                if (handlers != null)
                    handlers(keySearched,text);
            }
        }
    }
}
