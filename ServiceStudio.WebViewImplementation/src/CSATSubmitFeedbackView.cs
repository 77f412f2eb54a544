/*
 * Connects the submit-feedback script module to .NET. CSATSubmitFeedbackView is the hosted
 * control, CSATSubmitFeedbackViewModule holds the event handlers and property values, and
 * CSATSubmitFeedbackViewAdapter exposes them as ICSATSubmitFeedbackView. The control forwards each
 * event and property to its main module. Script calls arrive through the Properties object
 * returned by CreateNativeObject, whose methods raise the module's events. Property values go the
 * other way through PropertiesValues, under camelCase names.
 */
using System.Collections.Generic;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    public class CSATSubmitFeedbackView : ExtendedReactView, ICSATSubmitFeedbackViewModule
    {
        ICSATSubmitFeedbackView? view;
        /// <summary>
        /// Created on first access and then cached. It wraps the control itself, so it is a
        /// separate instance from the adapter that the module's View builds.
        /// </summary>
        public ICSATSubmitFeedbackView View => view ??= new CSATSubmitFeedbackViewAdapter(this);

        public CSATSubmitFeedbackView() 
        : base(new CSATSubmitFeedbackViewModule())
        {
        }
        
        /// <summary>
        /// Hides the base property with the concrete type. The cast holds because the constructor
        /// passes a CSATSubmitFeedbackViewModule to the base.
        /// </summary>
        protected new CSATSubmitFeedbackViewModule MainModule => (CSATSubmitFeedbackViewModule)base.MainModule;

        public event CSATSubmitFeedbackViewInfoChangedEventHandler InfoChanged
        {
            add { MainModule.InfoChanged += value; }
            remove { MainModule.InfoChanged -= value; }
        }

        public event CSATSubmitFeedbackViewGetInitialCSATInfoEventHandler GetInitialCSATInfo
        {
            add { MainModule.GetInitialCSATInfo += value; }
            remove { MainModule.GetInitialCSATInfo -= value; }
        }

        public event CSATSubmitFeedbackViewCopyReportToClipboardEventHandler CopyReportToClipboard
        {
            add { MainModule.CopyReportToClipboard += value; }
            remove { MainModule.CopyReportToClipboard -= value; }
        }

        public event CSATSubmitFeedbackViewOpenSupportCaseEventHandler OpenSupportCase
        {
            add { MainModule.OpenSupportCase += value; }
            remove { MainModule.OpenSupportCase -= value; }
        }

        public bool IsOMLAttachable
        {
            get => MainModule.IsOMLAttachable;
            set => MainModule.IsOMLAttachable = value;
        }

        public string InputPlaceholder
        {
            get => MainModule.InputPlaceholder;
            set => MainModule.InputPlaceholder = value;
        }

        public bool ShouldRenderAttachScreenshot
        {
            get => MainModule.ShouldRenderAttachScreenshot;
            set => MainModule.ShouldRenderAttachScreenshot = value;
        }

        public VoluntaryFeedbackTab SelectedTabId
        {
            get => MainModule.SelectedTabId;
            set => MainModule.SelectedTabId = value;
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ICSATSubmitFeedbackViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ICSATSubmitFeedbackViewModule
    {
    }

    /// <summary>
    /// Owns the state behind the control: handlers subscribed through the control or any adapter
    /// land on these events, and the four auto-properties are read out through PropertiesValues.
    /// </summary>
    public class CSATSubmitFeedbackViewModule : ViewModuleContainer, ICSATSubmitFeedbackViewModuleReact
    {
        ICSATSubmitFeedbackView? view;
        public virtual ICSATSubmitFeedbackView View => GetViewAdapter("");
        /// <summary>
        /// The cache ignores later names. Once created, the adapter keeps the viewName of the first
        /// call, so a later call with another name returns that same instance.
        /// </summary>
        internal ICSATSubmitFeedbackView GetViewAdapter(string viewName) => view ??= new CSATSubmitFeedbackViewAdapter((ICSATSubmitFeedbackViewModuleReact)this, viewName);

        public event CSATSubmitFeedbackViewInfoChangedEventHandler? InfoChanged;
        public event CSATSubmitFeedbackViewGetInitialCSATInfoEventHandler? GetInitialCSATInfo;
        public event CSATSubmitFeedbackViewCopyReportToClipboardEventHandler? CopyReportToClipboard;
        public event CSATSubmitFeedbackViewOpenSupportCaseEventHandler? OpenSupportCase;

        public bool IsOMLAttachable { get; set; }
        public string? InputPlaceholder { get; set; }
        public bool ShouldRenderAttachScreenshot { get; set; }
        public VoluntaryFeedbackTab SelectedTabId { get; set; }

        /// <summary>
        /// These three values identify the generated script bundle, the native object name and the
        /// module name that the base container works with.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/CSATSubmitFeedback.view.js";
        protected override string NativeObjectName => "CSATSubmitFeedback";
        protected override string ModuleName => "CSATSubmitFeedback.view";

        protected override object CreateNativeObject() => new Properties(this);
        /// <summary>
        /// A new array is built on every read. Each entry is the camelCase form of one IProperties
        /// method.
        /// </summary>
        protected override string[] Events => new[]
        {
            "infoChanged",
            "getInitialCSATInfo",
            "copyReportToClipboard",
            "openSupportCase",
        };
        /// <summary>
        /// A new array is built on every read, so it captures the property values at that moment.
        /// Changing a property later does not alter an array already handed out.
        /// </summary>
        protected override KeyValuePair<string, object?>[] PropertiesValues => new[] {
            new KeyValuePair<string, object?>("isOMLAttachable", IsOMLAttachable),
            new KeyValuePair<string, object?>("inputPlaceholder", InputPlaceholder),
            new KeyValuePair<string, object?>("shouldRenderAttachScreenshot", ShouldRenderAttachScreenshot),
            new KeyValuePair<string, object?>("selectedTabId", SelectedTabId),
        };

        /// <summary>
        /// The calls the script side can make into .NET. Properties implements each one by raising
        /// the module event of the same name.
        /// </summary>
        internal interface IProperties
        {
            void InfoChanged(CSATState state);
            CSATInfo GetInitialCSATInfo();
            void CopyReportToClipboard();
            void OpenSupportCase();
        }

        private class Properties : IProperties
        {
            protected CSATSubmitFeedbackViewModule Owner { get; }

            public Properties(CSATSubmitFeedbackViewModule owner)
            {
                Owner = owner;
            }

            public void InfoChanged(CSATState state) => Owner.InfoChanged?.Invoke(state);
            /// <summary>
            /// With no handler, the null-conditional yields null and the script gets
            /// default(CSATInfo). With several handlers, only the last handler's return value comes
            /// back.
            /// </summary>
            public CSATInfo GetInitialCSATInfo() => Owner.GetInitialCSATInfo?.Invoke() ?? default;
            public void CopyReportToClipboard() => Owner.CopyReportToClipboard?.Invoke();
            public void OpenSupportCase() => Owner.OpenSupportCase?.Invoke();
        }
    }
    
    /// <summary>
    /// Sets only the width and leaves every other dialog dimension to the base class.
    /// </summary>
    class CSATSubmitFeedbackViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 560;
    }

    /// <summary>
    /// Forwards each event and property to Component from the ViewAdapter base, keeping no state of
    /// its own. It can be built from the control or from a module with an optional view name.
    /// </summary>
    class CSATSubmitFeedbackViewAdapter : ViewAdapter<ICSATSubmitFeedbackViewModuleReact>, ICSATSubmitFeedbackView
    {
        public CSATSubmitFeedbackViewAdapter(CSATSubmitFeedbackView view) : base(view) { }

        public CSATSubmitFeedbackViewAdapter(ICSATSubmitFeedbackViewModuleReact module, string? viewName = null) : base(module, viewName)
        {
        }

        public ICSATSubmitFeedbackView View => this;
        public event CSATSubmitFeedbackViewInfoChangedEventHandler InfoChanged
        {
            add => Component.InfoChanged += value;
            remove => Component.InfoChanged -= value;
        }

        public event CSATSubmitFeedbackViewGetInitialCSATInfoEventHandler GetInitialCSATInfo
        {
            add => Component.GetInitialCSATInfo += value;
            remove => Component.GetInitialCSATInfo -= value;
        }

        public event CSATSubmitFeedbackViewCopyReportToClipboardEventHandler CopyReportToClipboard
        {
            add => Component.CopyReportToClipboard += value;
            remove => Component.CopyReportToClipboard -= value;
        }

        public event CSATSubmitFeedbackViewOpenSupportCaseEventHandler OpenSupportCase
        {
            add => Component.OpenSupportCase += value;
            remove => Component.OpenSupportCase -= value;
        }

        public bool IsOMLAttachable
        {
            get => Component.IsOMLAttachable;
            set => Component.IsOMLAttachable = value;
        }

        public string? InputPlaceholder
        {
            get => Component.InputPlaceholder;
            set => Component.InputPlaceholder = value;
        }

        public bool ShouldRenderAttachScreenshot
        {
            get => Component.ShouldRenderAttachScreenshot;
            set => Component.ShouldRenderAttachScreenshot = value;
        }

        public VoluntaryFeedbackTab SelectedTabId
        {
            get => Component.SelectedTabId;
            set => Component.SelectedTabId = value;
        }
        string IWebView.ViewName => ViewName;
    }
}
