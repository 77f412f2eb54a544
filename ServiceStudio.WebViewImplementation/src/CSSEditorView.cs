/*
 * Hosts the CSS editor script module and its nested editors. CSSEditorView forwards events,
 * ThemeEditorIconPath and RefreshSelectedTab to its main module. CSSEditorViewModule keeps the
 * handlers, hands Properties to the script so that script calls raise them, and sends the icon
 * path as themeEditorIconPath. Calls from .NET into script go through ExecutionEngine. Nested
 * editors are child modules fetched by key with GetOrAddChildView, and the adapter exposes all of
 * this as ICSSEditorView, adding the creation of language input children.
 */
using System;
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class CSSEditorView : ExtendedReactView, ICSSEditorViewModule
    {
        private ICSSEditorView? view;

        /// <summary>
        /// Built once around the control and cached. It is distinct from the adapter that the
        /// module's View returns.
        /// </summary>
        public ICSSEditorView View => view ??= new CSSEditorViewAdapter(this);

        public CSSEditorView()
            : base(new CSSEditorViewModule())
        {
        }

        /// <summary>
        /// Hides the base property with the concrete module type the constructor created.
        /// </summary>
        protected new CSSEditorViewModule MainModule => (CSSEditorViewModule)base.MainModule;

        public event CSSEditorViewGetSelectedTabIdEventHandler? GetSelectedTabId
        {
            add { MainModule.GetSelectedTabId += value; }
            remove { MainModule.GetSelectedTabId -= value; }
        }

        public event CSSEditorViewGetCSSEditorInfoEventHandler? GetCSSEditorInfo
        {
            add { MainModule.GetCSSEditorInfo += value; }
            remove { MainModule.GetCSSEditorInfo -= value; }
        }

        public event CSSEditorViewTabChangedEventHandler? TabChanged
        {
            add { MainModule.TabChanged += value; }
            remove { MainModule.TabChanged -= value; }
        }

        public event CSSEditorViewThemeEditorButtonClickedEventHandler? ThemeEditorButtonClicked
        {
            add { MainModule.ThemeEditorButtonClicked += value; }
            remove { MainModule.ThemeEditorButtonClicked -= value; }
        }

        public string ThemeEditorIconPath
        {
            get => MainModule.ThemeEditorIconPath;
            set => MainModule.ThemeEditorIconPath = value;
        }

        /// <summary>
        /// Delegates to the module, which runs the script-side refresh.
        /// </summary>
        public void RefreshSelectedTab()
        {
            MainModule.RefreshSelectedTab();
        }

        /// <summary>
        /// Passes through to the module's child editor rather than creating one here.
        /// </summary>
        public IStylesEditorViewModule StylesEditor => MainModule.StylesEditor;
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ICSSEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ICSSEditorViewModule
    {
    }

    public class CSSEditorViewModule : ViewModuleContainer, ICSSEditorViewModuleReact
    {
        private ICSSEditorView? view;
        public virtual ICSSEditorView View => GetViewAdapter("");

        /// <summary>
        /// Caches the first adapter, so the viewName of the first call is the one kept.
        /// </summary>
        internal ICSSEditorView GetViewAdapter(string viewName) => view ??= new CSSEditorViewAdapter((ICSSEditorViewModuleReact)this, viewName);

        public event CSSEditorViewGetSelectedTabIdEventHandler? GetSelectedTabId;
        public event CSSEditorViewGetCSSEditorInfoEventHandler? GetCSSEditorInfo;
        public event CSSEditorViewTabChangedEventHandler? TabChanged;
        public event CSSEditorViewThemeEditorButtonClickedEventHandler? ThemeEditorButtonClicked;

        public string ThemeEditorIconPath { get; set; }

        /// <summary>
        /// Invokes the script function refreshSelectedTab with no arguments through the execution
        /// engine. Nothing comes back to the caller.
        /// </summary>
        public void RefreshSelectedTab() => ExecutionEngine.ExecuteMethod(this, "refreshSelectedTab", Array.Empty<object>());

        /// <summary>
        /// Every read passes the same key, stylesEditor, to GetOrAddChildView, so repeated reads
        /// ask for the same child rather than naming a new one.
        /// </summary>
        public IStylesEditorViewModule StylesEditor => GetOrAddChildView<StylesEditorViewModule>("stylesEditor");

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/CSSEditor.view.js";
        protected override string NativeObjectName => "CSSEditorView";
        protected override string ModuleName => "CSSEditor.view";

        protected override object CreateNativeObject() => new Properties(this);

        /// <summary>
        /// Script event names, each the camelCase form of one IProperties method.
        /// </summary>
        protected override string[] Events => new[]
        {
            "getSelectedTabId",
            "getCSSEditorInfo",
            "tabChanged",
            "themeEditorButtonClicked",
        };

        /// <summary>
        /// Only the icon path is pushed to the script. It is read again each time this array is
        /// built.
        /// </summary>
        protected override KeyValuePair<string, object?>[] PropertiesValues => new[]
        {
            new KeyValuePair<string, object?>("themeEditorIconPath", ThemeEditorIconPath),
        };

        internal interface IProperties
        {
            string? GetSelectedTabId();
            CSSEditorInfo GetCSSEditorInfo();
            void TabChanged(string? newTabId);
            void ThemeEditorButtonClicked();
        }

        private class Properties : IProperties
        {
            protected CSSEditorViewModule Owner { get; }

            public Properties(CSSEditorViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// With no handler subscribed, the script receives null as the selected tab id.
            /// </summary>
            public string? GetSelectedTabId() => Owner.GetSelectedTabId?.Invoke();
            /// <summary>
            /// Falls back to default(CSSEditorInfo) when no handler answers. With several handlers,
            /// the last one's result is returned.
            /// </summary>
            public CSSEditorInfo GetCSSEditorInfo() => Owner.GetCSSEditorInfo?.Invoke() ?? default;
            /// <summary>
            /// The new tab id may be null and is passed on as is.
            /// </summary>
            public void TabChanged(string? newTabId) => Owner.TabChanged?.Invoke(newTabId);
            public void ThemeEditorButtonClicked() => Owner.ThemeEditorButtonClicked?.Invoke();
        }
    }

    /// <summary>
    /// Width and height equal the minimums, so the dialog opens at its smallest allowed size.
    /// </summary>
    class CSSEditorViewDialogConfiguration : DialogConfiguration
    {
        public override int Width => 723;
        public override int Height => 611;
        public override int MinWidth => 723;
        public override int MinHeight => 611;
    }

    class CSSEditorViewAdapter : ViewAdapter<ICSSEditorViewModuleReact>, ICSSEditorView
    {
        public CSSEditorViewAdapter(CSSEditorView view)
            : base(view)
        { }

        public CSSEditorViewAdapter(ICSSEditorViewModuleReact module, string? viewName = null)
            : base(module, viewName)
        {
        }

        public ICSSEditorView View => this;

        /// <summary>
        /// Each languageInputId is used as the key of its own child LanguageInputViewModule, so
        /// asking twice with one id goes through the same get-or-add key. The adapter returned is
        /// that child's cached one, built with an empty view name.
        /// </summary>
        ILanguageInputView ICSSEditorView.CreateLanguageInputView(string languageInputId) => (Component.GetOrAddChildView<LanguageInputViewModule>(languageInputId)).GetViewAdapter("");

        public event CSSEditorViewGetSelectedTabIdEventHandler GetSelectedTabId
        {
            add => Component.GetSelectedTabId += value;
            remove => Component.GetSelectedTabId -= value;
        }

        public event CSSEditorViewGetCSSEditorInfoEventHandler GetCSSEditorInfo
        {
            add => Component.GetCSSEditorInfo += value;
            remove => Component.GetCSSEditorInfo -= value;
        }

        public event CSSEditorViewTabChangedEventHandler TabChanged
        {
            add => Component.TabChanged += value;
            remove => Component.TabChanged -= value;
        }

        public event CSSEditorViewThemeEditorButtonClickedEventHandler ThemeEditorButtonClicked
        {
            add => Component.ThemeEditorButtonClicked += value;
            remove => Component.ThemeEditorButtonClicked -= value;
        }

        public string ThemeEditorIconPath
        {
            get => Component.ThemeEditorIconPath;
            set => Component.ThemeEditorIconPath = value;
        }

        /// <summary>
        /// Routes to the module, which calls into the script.
        /// </summary>
        public void RefreshSelectedTab() => Component.RefreshSelectedTab();

        public IStylesEditorViewModule StylesEditor => Component.StylesEditor;

        string IWebView.ViewName => ViewName;
    }
}
