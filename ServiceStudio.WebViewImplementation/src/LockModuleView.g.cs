namespace ServiceStudio.WebViewImplementation
{
    using System.Collections.Generic;
    using ReactViewControl;
    using ServiceStudio.WebViewImplementation.Framework;
    using ServiceStudio.View;

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ILockModuleViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ILockModuleViewModule
    {
    }

    public class LockModuleViewModule : ViewModuleContainer, ILockModuleViewModuleReact
    {
        private ILockModuleView view;
        public virtual ILockModuleView View => GetViewAdapter("");
        internal ILockModuleView GetViewAdapter(string viewName) => view ?? (view = new LockModuleViewAdapter(this, viewName));

        public event LockModuleViewLockButtonClickedEventHandler LockButtonClicked;
        public event LockModuleViewCancelButtonClickedEventHandler CancelButtonClicked;
        public bool AllowCloneDefaultValue { get; set; }
        public bool CountSUsDefaultValue { get; set; }
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/LockModule.view.js";
        protected override string NativeObjectName => "LockModuleView";
        protected override string ModuleName => "LockModule.view";
        protected override object CreateNativeObject() => new Properties(this);
        protected override string[] Events => new[] { "lockButtonClicked", "cancelButtonClicked" };
        protected override KeyValuePair<string, object>[] PropertiesValues => new[]
    {
      new KeyValuePair<string, object>("allowCloneDefaultValue", AllowCloneDefaultValue),
      new KeyValuePair<string, object>("countSUsDefaultValue", CountSUsDefaultValue),
    };

        private class Properties : IProperties
        {
            protected LockModuleViewModule Owner { get; }
            public Properties(LockModuleViewModule owner) { Owner = owner; }
            public void LockButtonClicked(bool allowClone, bool countSUs) { Owner.LockButtonClicked?.Invoke(allowClone, countSUs); }
            public void CancelButtonClicked() { Owner.CancelButtonClicked?.Invoke(); }
        }

        internal interface IProperties
        {
            void LockButtonClicked(bool allowClone, bool countSUs);
            void CancelButtonClicked();
        }
    }
}
