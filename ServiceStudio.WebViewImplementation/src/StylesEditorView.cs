/*
 * Bridges the styles editor script and .NET in both directions. Calls from the script arrive on
 * the Properties native object, whose methods raise the module's ten events. The only call in the
 * other direction, RefreshStylesInfo, asks the execution engine to run the script's
 * refreshStylesInfo method. The view control creates its module in its constructor and forwards
 * every event subscription and the refresh call to it. Adapters built from either class expose the
 * same module through IStylesEditorView. The handlers on the module's events are the only shared
 * state, apart from each class's cached adapter.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.View;
    using ServiceStudio.WebViewImplementation.Framework;

    /// <summary>
    /// Implementation of <see cref="IViewModule"/>
    /// </summary>
    public class StylesEditorView : ExtendedReactView, ServiceStudio.View.IStylesEditorViewModule
    {
        #region Properties
        private ServiceStudio.View.IStylesEditorView view;

        public ServiceStudio.View.IStylesEditorView View
        {
            // Built on first read and cached; this adapter wraps the control rather than its
            // module.
            get { return view ?? (view = new StylesEditorViewAdapter(this)); }
        }
        #endregion

        /// <summary>
        /// Creates a fresh module for each control; MainModule casts it back to its concrete type.
        /// </summary>
        public StylesEditorView() : base(new StylesEditorViewModule()) { }

        protected new StylesEditorViewModule MainModule
        {
            // Hides the base property; the cast matches the module type the constructor passes to
            // the base.
            get { return (StylesEditorViewModule)base.MainModule; }
        }

        /// <summary>
        /// Subscriptions are stored on the module's event; the control keeps no handler list of its
        /// own.
        /// </summary>
        public event StylesEditorViewFocusChangedEventHandler FocusChanged
        {
            add { MainModule.FocusChanged += value; }
            remove { MainModule.FocusChanged -= value; }
        }
        /// <summary>
        /// GetStylesInfo returns a value, so when several handlers are attached only the last one's
        /// result reaches the script.
        /// </summary>
        public event StylesEditorViewGetStylesInfoEventHandler GetStylesInfo
        {
            add { MainModule.GetStylesInfo += value; }
            remove { MainModule.GetStylesInfo -= value; }
        }
        public event StylesEditorViewPromoteToClassEventHandler PromoteToClass
        {
            add { MainModule.PromoteToClass += value; }
            remove { MainModule.PromoteToClass -= value; }
        }
        public event StylesEditorViewRawStylesChangedEventHandler RawStylesChanged
        {
            add { MainModule.RawStylesChanged += value; }
            remove { MainModule.RawStylesChanged -= value; }
        }
        public event StylesEditorViewOpenStyleSheetEventHandler OpenStyleSheet
        {
            add { MainModule.OpenStyleSheet += value; }
            remove { MainModule.OpenStyleSheet -= value; }
        }
        public event StylesEditorViewAlignmentChangedEventHandler AlignmentChanged
        {
            add { MainModule.AlignmentChanged += value; }
            remove { MainModule.AlignmentChanged -= value; }
        }
        public event StylesEditorViewStyleClassesChangedEventHandler StyleClassesChanged
        {
            add { MainModule.StyleClassesChanged += value; }
            remove { MainModule.StyleClassesChanged -= value; }
        }
        public event StylesEditorViewOpenStyleSheetForRuleEventHandler OpenStyleSheetForRule
        {
            add { MainModule.OpenStyleSheetForRule += value; }
            remove { MainModule.OpenStyleSheetForRule -= value; }
        }
        public event StylesEditorViewLayoutPropertyFocusChangedEventHandler LayoutPropertyFocusChanged
        {
            add { MainModule.LayoutPropertyFocusChanged += value; }
            remove { MainModule.LayoutPropertyFocusChanged -= value; }
        }
        public event StylesEditorViewStylesChangedEventHandler StylesChanged
        {
            add { MainModule.StylesChanged += value; }
            remove { MainModule.StylesChanged -= value; }
        }

        public void RefreshStylesInfo()
        {
            // Goes through the module, which runs the script-side refresh.
            MainModule.RefreshStylesInfo();
        }
    }

    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IStylesEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IStylesEditorViewModule
    {
    }

    /// <summary>
    /// Implementation of <see cref="IStylesEditorViewModuleReact"/>
    /// </summary>
    public class StylesEditorViewModule : ViewModuleContainer, IStylesEditorViewModuleReact
    {
        /// <summary>
        /// Cached adapter over this module, set by the first GetViewAdapter call.
        /// </summary>
        private ServiceStudio.View.IStylesEditorView view;

        public virtual IStylesEditorView View
        {
            get { return GetViewAdapter(""); }
        }

        internal IStylesEditorView GetViewAdapter(string viewName)
        {
            // Only the first call builds the adapter, so its viewName sticks; View always asks
            // with an empty name.
            return view ?? (view = new StylesEditorViewAdapter(this, viewName));
        }

        public event StylesEditorViewFocusChangedEventHandler FocusChanged;
        public event StylesEditorViewGetStylesInfoEventHandler GetStylesInfo;
        public event StylesEditorViewPromoteToClassEventHandler PromoteToClass;
        public event StylesEditorViewRawStylesChangedEventHandler RawStylesChanged;
        public event StylesEditorViewOpenStyleSheetEventHandler OpenStyleSheet;
        public event StylesEditorViewAlignmentChangedEventHandler AlignmentChanged;
        public event StylesEditorViewStyleClassesChangedEventHandler StyleClassesChanged;
        public event StylesEditorViewOpenStyleSheetForRuleEventHandler OpenStyleSheetForRule;
        public event StylesEditorViewLayoutPropertyFocusChangedEventHandler LayoutPropertyFocusChanged;
        public event StylesEditorViewStylesChangedEventHandler StylesChanged;

        public void RefreshStylesInfo()
        {
            // Calls the script-side method named refreshStylesInfo through the execution engine.
            // This is the one call in the file that goes from .NET to the script.
            ExecutionEngine.ExecuteMethod(this, "refreshStylesInfo");
        }

        protected override string MainJsSource
        {
            // Path of the generated script bundle; its file stem matches ModuleName.
            get { return "/ServiceStudio.WebViewImplementation/Generated/StylesEditor.view.js"; }
        }

        protected override string NativeObjectName
        {
            // Name handed to the base class for the native object built by CreateNativeObject.
            get { return "StylesEditorView"; }
        }

        protected override string ModuleName
        {
            get { return "StylesEditor.view"; }
        }

        protected override object CreateNativeObject()
        {
            // Each call builds a new Properties bound to this module, so every instance raises the
            // same module events.
            return new Properties(this);
        }

        protected override string[] Events
        {
            get
            {
                // Holds one camelCase name per module event and per Properties method, ten in all,
                // in the same order as the event declarations.
                return new[] {
                    "focusChanged", "getStylesInfo", "promoteToClass", "rawStylesChanged", "openStyleSheet",
                    "alignmentChanged", "styleClassesChanged", "openStyleSheetForRule", "layoutPropertyFocusChanged", "stylesChanged"
                };
            }
        }

        private class Properties : IProperties
        {
            /// <summary>
            /// The module whose events these methods raise; set once in the constructor.
            /// </summary>
            protected StylesEditorViewModule Owner { get; }

            public Properties(StylesEditorViewModule owner)
            {
                Owner = owner;
            }

            public void FocusChanged(bool hasFocus)
            {
                // Raises FocusChanged only when someone has subscribed; otherwise the call is
                // dropped.
                Owner.FocusChanged?.Invoke(hasFocus);
            }

            public StylesEditorInfo GetStylesInfo()
            {
                // With no handler the script gets default(StylesEditorInfo); with several, it gets
                // the value of the last one attached.
                return Owner.GetStylesInfo?.Invoke() ?? default(StylesEditorInfo);
            }

            public void PromoteToClass(string context)
            {
                Owner.PromoteToClass?.Invoke(context);
            }

            public void RawStylesChanged(string styles)
            {
                Owner.RawStylesChanged?.Invoke(styles);
            }

            public void OpenStyleSheet(string className)
            {
                Owner.OpenStyleSheet?.Invoke(className);
            }

            public void AlignmentChanged(Alignment align)
            {
                Owner.AlignmentChanged?.Invoke(align);
            }

            public void StyleClassesChanged(string[] styleClasses)
            {
                Owner.StyleClassesChanged?.Invoke(styleClasses);
            }

            public void OpenStyleSheetForRule(string styleSheetKey, double ruleIndex)
            {
                // ruleIndex arrives as a double and is passed on as is; no rounding happens here.
                Owner.OpenStyleSheetForRule?.Invoke(styleSheetKey, ruleIndex);
            }

            public void LayoutPropertyFocusChanged(string propertyName, bool focused)
            {
                Owner.LayoutPropertyFocusChanged?.Invoke(propertyName, focused);
            }

            public void StylesChanged(string[] changedProperties, string[] values, string propertyChangedByUser)
            {
                // Forwards both arrays and propertyChangedByUser unchanged to the StylesChanged
                // handlers.
                Owner.StylesChanged?.Invoke(changedProperties, values, propertyChangedByUser);
            }
        }

        /// <summary>
        /// Contract of the native object, with one method per entry in Events.
        /// </summary>
        internal interface IProperties
        {
            void FocusChanged(bool hasFocus);
            StylesEditorInfo GetStylesInfo();
            void PromoteToClass(string context);
            void RawStylesChanged(string styles);
            void OpenStyleSheet(string className);
            void AlignmentChanged(Alignment align);
            void StyleClassesChanged(string[] styleClasses);
            void OpenStyleSheetForRule(string styleSheetKey, double ruleIndex);
            void LayoutPropertyFocusChanged(string propertyName, bool focused);
            void StylesChanged(string[] changedProperties, string[] values, string propertyChangedByUser);
        }
    }
}
