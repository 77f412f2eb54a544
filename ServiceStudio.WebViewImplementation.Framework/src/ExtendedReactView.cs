/*
 * Hosts a React-based web view inside Avalonia and wires it to the application's services. The
 * constructor registers the view with the image and binary stores and hooks the layout, theme and
 * tooltip plugins. It also creates a helper that turns dispatcher operation notifications into a
 * delayed busy cursor and holds the gray-out state. A contextual dispatcher must be set once,
 * before Load and before the view joins the visual tree; after that, native method calls from the
 * script are posted through it. Content size reported by the layout plugin becomes a desired size
 * that caps measurement, and the first positive size marks the layout ready.
 */
using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using ContextualDispatcher;
using Newtonsoft.Json;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using ReactViewControl;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework.Tooltip;
using WebViewControl;
using LayoutManager = ServiceStudio.WebViewImplementation.Framework.LayoutManager;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public class ExtendedReactView : AbstractExtendedReactView
    {
        public override event Action? LayoutReady;

        /// <summary>
        /// Both stores register this view in the constructor.
        /// </summary>
        internal readonly BinaryStore BinaryStore = new BinaryStore();
        private readonly DragDropFallbackBinaryStore dragDropFallbackBinaryStore = new DragDropFallbackBinaryStore();

        private readonly SlowOperationFeedbackTarget slowOperationFeedbackTarget;

        private Func<TelemetryParameters>? customTelemetryGetter;
        private Guid contextualDispatcherFrameId;
        private IContextualDispatcher? contextualDispatcher;

        private SizeToContent adjustSizeToContent;
        /// <summary>
        /// This is the size the content asks for. A 0 in a dimension means that dimension is not
        /// capped, and null means no cap at all.
        /// </summary>
        private Size? desiredSize;

        protected ExtendedReactView(IViewModule mainModule) : base(mainModule)
        {
            Focusable = true;

            ImageStore.Register(this);
            this.BinaryStore.RegisterView(this);
            dragDropFallbackBinaryStore.RegisterView(this);

            slowOperationFeedbackTarget = new SlowOperationFeedbackTarget(this);

            WithPlugin<LayoutManager>().ContentSizeChanged += OnContentSizeChanged;

            NativeThemeProvider.ThemeChanged += OnThemeChanged;

            var tooltipMediator = WithPlugin<TooltipMediator>();
            tooltipMediator.TooltipShown += OnTooltipShown;
            tooltipMediator.TooltipHidden += OnTooltipHidden;
        }

        public override TelemetryParameters? GetCustomTelemetry()
        {
            return customTelemetryGetter?.Invoke();
        }

        public void SetCustomTelemetryGetter(Func<TelemetryParameters>? customTelemetryGetter)
        {
            this.customTelemetryGetter = customTelemetryGetter;
        }

        private void OnTooltipHidden()
        {
            TooltipServiceProvider.Instance.HideTooltip();
        }

        /// <summary>
        /// Only tooltips without a key are shown here as native tooltips; this handler ignores
        /// keyed ones.
        /// </summary>
        private void OnTooltipShown(TooltipData tooltipData, double x, double y)
        {
            if (tooltipData.key.IsNullOrEmpty())
            {
                TooltipServiceProvider.Instance.ShowTooltip(this, tooltipData.ConvertToViewTooltipData(), x, y, false);
            }
        }
        
        /// <summary>
        /// Example: desiredSize (300, 0), available 200x500 and base result 150x400. The width
        /// becomes min(300, 200) = 200, and the height stays 400 because its desired value is 0.
        /// The cap can also widen the base result, up to the available space.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            var result = base.MeasureOverride(availableSize);

            if (desiredSize != null)
            {
                if(desiredSize.Value.Width > 0)
                {
                    result = result.WithWidth(Math.Min(desiredSize.Value.Width, availableSize.Width));
                }

                if (desiredSize.Value.Height > 0)
                {
                    result = result.WithHeight(Math.Min(desiredSize.Value.Height, availableSize.Height));
                }
            }
            
            return result;
        }

        /// <summary>
        /// The work is posted to the UI thread at Background priority. A size with a zero or
        /// negative dimension is ignored entirely, so it neither changes desiredSize nor marks the
        /// layout ready.
        /// </summary>
        private void OnContentSizeChanged(double width, double height)
        {
            Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
            {
                if (width > 0 && height > 0)
                {
                    bool widthToContent = AdjustSizeToContent.HasFlag(SizeToContent.Width);
                    bool heightToContent = AdjustSizeToContent.HasFlag(SizeToContent.Height);

                    if (widthToContent || heightToContent)
                    {
                        // Example: mode Width with content 300x120 gives desiredSize (300, 0), so
                        // only the width is capped; with neither flag set, the cap is cleared.
                        desiredSize = new Size(widthToContent ? width : 0, heightToContent ? height : 0);
                    }
                    else
                    {
                        desiredSize = null;
                    }

                    InvalidateMeasure();

                    if (!IsLayoutReady)
                    {
                        // IsLayoutReady is set before raising LayoutReady, so the event fires only
                        // once, on the first positive size.
                        IsLayoutReady = true;
                        LayoutReady?.Invoke();
                    }
                }
            }, DispatcherPriority.Background);
        }

        public override SizeToContent AdjustSizeToContent
        {
            get => adjustSizeToContent;
            // Only a real change reaches the layout plugin, converted through SizeToContentToView.
            set
            {
                if (value != adjustSizeToContent)
                {
                    adjustSizeToContent = value;

                    WithPlugin<LayoutManager>().SetAdjustSizeToContent(SizeToContentToView(value));
                }
            }
        }

        public override bool IsLayoutReady { get; protected set; }

        public override bool IsGrayedOut
        {
            get => slowOperationFeedbackTarget.IsGrayedOut;
            set => slowOperationFeedbackTarget.IsGrayedOut = value;
        }

        public override IContextualDispatcher? ContextualDispatcher => contextualDispatcher;
        public override Guid ContextualDispatcherFrameId => contextualDispatcherFrameId;

        /// <summary>
        /// Stores the dispatcher through the set-once path, then routes its operation start and end
        /// notifications to the busy-cursor helper; InnerDispose removes the same handlers.
        /// </summary>
        public void SetContextualDispatcher(IContextualDispatcher? dispatcher, Guid frameId)
        {
            SetInheritedContextualDispatcher(dispatcher, frameId);
            contextualDispatcher.OperationStarted += slowOperationFeedbackTarget.StartSlowOperation;
            contextualDispatcher.OperationCompleted += slowOperationFeedbackTarget.EndSlowOperation;
        }

        /// <summary>
        /// Once a non-null dispatcher is stored, any further call throws; while the stored value is
        /// still null, a call may replace it.
        /// </summary>
        public override void SetInheritedContextualDispatcher(IContextualDispatcher? dispatcher, Guid frameId)
        {
            if (contextualDispatcher != null)
            {
                throw new InvalidOperationException("ContextualDispatcher already set");
            }

            contextualDispatcher = dispatcher;
            contextualDispatcherFrameId = frameId;
        }

        /// <summary>
        /// Both Load and visual-tree attachment require the dispatcher, so SetContextualDispatcher
        /// or SetInheritedContextualDispatcher has to run first.
        /// </summary>
        public override void Load()
        {
            contextualDispatcher.MustBeSet("ContextualDispatcher is not set");

            TryLoadComponent();
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);

            contextualDispatcher.MustBeSet("ContextualDispatcher is not set");
        }

        /// <summary>
        /// Base disposal runs first. Then the dispatcher handlers are removed, the helper is marked
        /// disposed, the binary store is disposed and the theme subscription is released.
        /// </summary>
        protected override void InnerDispose()
        {
            base.InnerDispose();

            if(contextualDispatcher != null)
            {
                contextualDispatcher.OperationStarted -= slowOperationFeedbackTarget.StartSlowOperation;
                contextualDispatcher.OperationCompleted -= slowOperationFeedbackTarget.EndSlowOperation;
            }
            slowOperationFeedbackTarget?.Dispose();
            this.BinaryStore.Dispose();
            NativeThemeProvider.ThemeChanged -= OnThemeChanged;
        }

        protected override void OnBeforeExecuteMethod()
        {
            base.OnBeforeExecuteMethod();
        }

        /// <summary>
        /// With a dispatcher, each script-to-native call is queued on it under this view's frame id
        /// and the caller gets its task. Without a dispatcher, the base behaviour applies.
        /// </summary>
        protected override Task<object?> OnNativeMethodCalled(Func<object?> nativeMethod)
        {
            if (contextualDispatcher != null)
            {
                return contextualDispatcher.Post(nativeMethod, contextualDispatcherFrameId);
            }

            return base.OnNativeMethodCalled(nativeMethod);
        }
        
        /// <summary>
        /// Any value other than the three named ones, Manual included, maps to Manual.
        /// </summary>
        private static AdjustSizeToContent SizeToContentToView(SizeToContent sizeToContent) => sizeToContent switch
        {
            SizeToContent.WidthAndHeight => ServiceStudio.WebViewImplementation.Framework.AdjustSizeToContent.WidthAndHeight,
            SizeToContent.Width => ServiceStudio.WebViewImplementation.Framework.AdjustSizeToContent.Width,
            SizeToContent.Height => ServiceStudio.WebViewImplementation.Framework.AdjustSizeToContent.Height,
            _ => ServiceStudio.WebViewImplementation.Framework.AdjustSizeToContent.Manual
        };

        /// <summary>
        /// Clears cached images and reloads the default style sheet, which picks the new theme's
        /// file because ThemeStyleSheet is rebuilt on every read.
        /// </summary>
        private void OnThemeChanged(AppliedTheme theme)
        {
            ImageStore.ClearCache();
            RefreshDefaultStyleSheet();

            WithPlugin<ThemeProvider>().RefreshTheme();
        }

        protected override ReactViewFactory Factory => new ExtendedReactViewFactory();
        
        protected class ExtendedReactViewFactory : ReactViewFactory
        {
            private static readonly System.Reflection.Assembly Assembly = typeof(ExtendedReactView).Assembly;
            
            public override ResourceUrl? DefaultStyleSheet => ThemeStyleSheet;

            /// <summary>
            /// Rebuilt on each read from the current theme: a theme named X resolves to XTheme.css
            /// in the Generated folder of this assembly.
            /// </summary>
            private ResourceUrl ThemeStyleSheet => new ResourceUrl(Assembly, GeneratedFolder, $"{ThemeProvider.GetActualTheme()}Theme.css");

            /// <summary>
            /// The ViewFramework, LayoutManager, TooltipMediator and ThemeProvider that this class
            /// looks up through WithPlugin are among the modules created and returned here.
            /// </summary>
            public override IViewModule[] InitializePlugins()
            {
                var viewFramework = new ViewFramework();
                // Edition behaviours are always disabled; the other callbacks read feature flags
                // and the telemetry state each time they are asked.
                viewFramework.ShouldDisableEditionBehaviors += () => { return true; };
                viewFramework.ShouldRecoverFromShortcutReplayErrors += () => FeaturesProvider.Values.FixShortcutKeyReplayErrorHandling;
                viewFramework.IsTelemetryEnabled += () => TelemetryTracker.IsTrackingEnabled;

                var dragDropMediator = new DragDropMediator();

                var themeProvider = new ThemeProvider();
                themeProvider.GetTheme += ThemeProvider.GetActualTheme;
                themeProvider.GetStyleSheetPath += () => ThemeStyleSheet.ToString()!;

                return new IViewModule[] { themeProvider, viewFramework, dragDropMediator, new LayoutManager(), new TooltipMediator(), new UIElementInfoProvider(), new NotificationsProvider() };
            }

            public override bool ShowDeveloperTools => false;
            public override bool LoadScriptsOncePerDocument => FeaturesProvider.Values.AvoidLoadingDuplicatedResources;
            public override bool EnsureViewPluginsAreDisposed => FeaturesProvider.Values.EnsureViewPluginsAreDisposed;

            public override bool EnableDebugMode => ServiceStudio.Runtime.Instance.DebugMode;
        }
        
        private const string GeneratedFolder = "Generated";

        /// <summary>
        /// Counts overlapping slow operations and shows the busy cursor only if at least one is
        /// still running a second after the first one started. It also owns the gray-out state,
        /// which disables the view.
        /// </summary>
        private class SlowOperationFeedbackTarget : ISlowOperationFeedbackTarget, IDisposable
        {
            private readonly ExtendedReactView reactView;
            private readonly ViewFramework viewFramework;

            /// <summary>
            /// cursorBusyCounter is started minus ended operations, never kept below 0;
            /// isCursorEffectivelyBusy is the value last sent to the view framework.
            /// </summary>
            private int cursorBusyCounter;
            private bool isCursorEffectivelyBusy;

            private bool isGrayedOut;

            private bool isDisposed;
            
            public SlowOperationFeedbackTarget(ExtendedReactView reactView)
            {
                this.reactView = reactView;
                viewFramework = reactView.WithPlugin<ViewFramework>();
            }
            
            public bool IsGrayedOut
            {
                get => isGrayedOut;
                set => SetGrayedOut(value);
            }
            
            public void StartSlowOperation()
            {
                SetCursorBusy(true);
            }

            public void EndSlowOperation() 
            {
                SetCursorBusy(false);
            }

            /// <summary>
            /// After this, SetCursorBusy and SetGrayedOut return without changing anything.
            /// </summary>
            public void Dispose()
            {
                lock (this)
                {
                    isDisposed = true;
                }
            }

            private void SetCursorBusy(bool busy)
            {
                lock (this)
                {
                    if(isDisposed)
                    {
                        return;
                    }

                    if (busy)
                    {
                        // Only the first of overlapping operations schedules the delayed check.
                        // Example: start, start (counter 2), end (counter 1); when the check runs
                        // a second later the counter is 1, so the cursor turns busy. If the
                        // counter is back to 0 by then, nothing is shown.
                        if (++cursorBusyCounter == 1)
                        {
                            TaskRunnerProvider.Instance.Run(async () =>
                            {
                                await Task.Delay(CursorWaitDelay);
                                UpdateCursor();
                            });
                        }
                    }
                    else
                    {
                        if (--cursorBusyCounter == 0)
                        {
                            // Reaching 0 clears the cursor at once, with no delay. An unbalanced
                            // end would drive the counter below 0, so it is reset to 0.
                            UpdateCursor();
                        }
                        else if (cursorBusyCounter < 0)
                        {
                            cursorBusyCounter = 0;
                        }
                    }
                }
            }

            private void SetGrayedOut(bool grayedOut)
            {
                // Quick check without the lock, repeated under the lock before any change, so an
                // unchanged value never reaches the view framework.
                if (isGrayedOut == grayedOut || isDisposed)
                {
                    return;
                }

                lock (this)
                {
                    if (isGrayedOut == grayedOut)
                    {
                        return;
                    }

                    isGrayedOut = grayedOut;
                    viewFramework.SetGrayedOut(grayedOut);
                    EnableOrDisableControlInteraction();
                }
            }

            private void UpdateCursor()
            {
                lock (this)
                {
                    // A value is sent only when the effective state flips, so the delayed check
                    // and the end path never resend the same state.
                    if (cursorBusyCounter > 0)
                    {
                        if (isCursorEffectivelyBusy)
                        {
                            return;
                        }

                        isCursorEffectivelyBusy = true;
                    }
                    else
                    {
                        if (!isCursorEffectivelyBusy)
                        {
                            return;
                        }

                        isCursorEffectivelyBusy = false;
                    }

                    viewFramework.SetCursorBusy(isCursorEffectivelyBusy);
                }
            }

            private static readonly TimeSpan CursorWaitDelay = TimeSpan.FromSeconds(1);

            private void EnableOrDisableControlInteraction()
            {
                // The value is captured before posting, so the UI-thread action applies the state
                // from this call.
                bool isEnabled = !isGrayedOut;
                Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
                {
                    reactView.IsEnabled = isEnabled;
                });
            }
        }
    }
}
