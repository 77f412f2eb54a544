/*
 * Hosts a LockModuleViewModule as a React view control and passes its two events and two
 * default-value flags straight to that module.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.WebViewImplementation.Framework;
    using ServiceStudio.View;

    public class LockModuleView : ExtendedReactView, ILockModuleViewModule
    {
        private ILockModuleView view;
        /// <summary>
        /// Created on first read and cached. It wraps this control rather than the module.
        /// </summary>
        public ILockModuleView View => view ?? (view = new LockModuleViewAdapter(this));

        public LockModuleView()
            : base(new LockModuleViewModule())
        {
        }

        /// <summary>
        /// The cast matches the module type given to the base constructor.
        /// </summary>
        protected LockModuleViewModule MainModule => (LockModuleViewModule)base.MainModule;

        public event LockModuleViewLockButtonClickedEventHandler LockButtonClicked { add { MainModule.LockButtonClicked += value; } remove { MainModule.LockButtonClicked -= value; } }
        public event LockModuleViewCancelButtonClickedEventHandler CancelButtonClicked { add { MainModule.CancelButtonClicked += value; } remove { MainModule.CancelButtonClicked -= value; } }
        /// <summary>
        /// Stored on the module, which sends them to the script as allowCloneDefaultValue and
        /// countSUsDefaultValue.
        /// </summary>
        public bool AllowCloneDefaultValue { get { return MainModule.AllowCloneDefaultValue; } set { MainModule.AllowCloneDefaultValue = value; } }
        public bool CountSUsDefaultValue { get { return MainModule.CountSUsDefaultValue; } set { MainModule.CountSUsDefaultValue = value; } }
    }
}
