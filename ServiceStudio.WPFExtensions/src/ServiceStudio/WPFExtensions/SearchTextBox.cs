/*
 * A TextBox that raises a bubbling Search routed event as its text changes. With
 * SearchMode.Instant, the default, the event is raised at once; with any other mode it is raised
 * 250 ms after the last change. Return raises a SearchFieldSubmit event. OnTextChanged is the hub:
 * it cancels any pending timer, refreshes the read-only HasText and, unless
 * ClearTextWithoutRaisingEvents is running, starts the search. Escape empties non-empty text, and
 * a left-button press then release on the icon border clears it too, with IsMouseLeftButtonDown
 * tracking the press.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WPFExtensions
{
    public sealed class SearchTextBox : TextBox
    {

        // DPs
        public static DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(SearchTextBox));
        public static DependencyProperty LabelTextProperty = DependencyProperty.Register("LabelText", typeof(string), typeof(SearchTextBox));
        public static DependencyProperty LabelTextColorProperty = DependencyProperty.Register("LabelTextColor", typeof(Brush), typeof(SearchTextBox));
        /// <summary>
        /// Any value other than Instant takes the timer path in OnTextChanged.
        /// </summary>
        public static DependencyProperty SearchModeProperty = DependencyProperty.Register("SearchMode", typeof(SearchMode), typeof(SearchTextBox), new FrameworkPropertyMetadata(SearchMode.Instant));

        // RO DPs
        private static DependencyPropertyKey HasTextPropertyKey = DependencyProperty.RegisterReadOnly("HasText", typeof(bool), typeof(SearchTextBox), new PropertyMetadata());
        /// <summary>
        /// Only this public read side is exposed for bindings and triggers; the key stays private,
        /// so only the class can write HasText.
        /// </summary>
        public static DependencyProperty HasTextProperty = HasTextPropertyKey.DependencyProperty;

        private static DependencyPropertyKey IsMouseLeftButtonDownPropertyKey = DependencyProperty.RegisterReadOnly("IsMouseLeftButtonDown", typeof(bool), typeof(SearchTextBox), new PropertyMetadata());
        /// <summary>
        /// Read-only for the same reason as HasText; set by the icon-border mouse handlers.
        /// </summary>
        public static DependencyProperty IsMouseLeftButtonDownProperty = IsMouseLeftButtonDownPropertyKey.DependencyProperty;

        // Events
        public static readonly RoutedEvent SearchEvent = EventManager.RegisterRoutedEvent("Search", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));
        /// <summary>
        /// Raised on every Return, whatever the search mode.
        /// </summary>
        public static readonly RoutedEvent SearchFieldSubmitEvent = EventManager.RegisterRoutedEvent("SearchFieldSubmit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(SearchTextBox));


        // Fields
        private DispatcherTimer timer;
        /// <summary>
        /// True only while ClearTextWithoutRaisingEvents is setting the text.
        /// </summary>
        private bool ignoreTextChangedEvent;


        // Memebers
        static SearchTextBox()
        {
            // Makes the control use a default style keyed by its own type instead of TextBox's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchTextBox), new FrameworkPropertyMetadata(typeof(SearchTextBox)));
        }

        public SearchTextBox()
        {
            // AcceptsReturn false keeps Return from inserting a line break, leaving it to
            // OnKeyDown as a submit.
            WpfExtensions.AddResourcesDictionary(this, "/ServiceStudio.WPFExtensions;component/Controls/SearchTextBoxResources.xaml");
            this.AcceptsReturn = false;
        }

        public void ClearTextWithoutRaisingEvents()
        {
            // Calls must not nest; the flag is expected to be clear on entry.
            DebugExtensions.MustBeFalse(ignoreTextChangedEvent);

            ignoreTextChangedEvent = true;
            try
            {
                // OnTextChanged still runs for this change, updating HasText and cancelling any
                // pending timer, but it raises no Search. The finally clears the flag even if the
                // setter throws.
                this.Text = null;
            }
            finally
            {
                ignoreTextChangedEvent = false;
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // Each change cancels the pending delayed search, so typing at 0, 100 and 200 ms
            // yields one Search at about 450 ms.
            if ((this.timer != null))
            {
                this.timer.Stop();
                this.timer = null;
            }

            // HasText is refreshed even when events are suppressed, so a silent clear still
            // updates the template.
            this.HasText = !StringUtils.IsEmpty(this.Text);

            if (!this.ignoreTextChangedEvent)
            {
                switch (this.SearchMode)
                {
                    case SearchMode.Instant:
                        this.RaiseSearchEvent();
                        break;
                    default:
                        // A fresh one-shot timer per change, queued at Input priority.
                        this.timer = new DispatcherTimer(DispatcherPriority.Input);
                        this.timer.Interval = TimeSpan.FromMilliseconds(250);
                        this.timer.Tick += OnTimerTick;
                        this.timer.Start();
                        break;
                }
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // The timer fires once: it is stopped and dropped before the search is raised.
            if ((this.timer != null))
            {
                this.timer.Stop();
                this.timer = null;
            }

            this.RaiseSearchEvent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        private void OnIconBorderMouseLeftButtonDown(object obj, MouseButtonEventArgs e)
        {
            // The press is only recorded here; clearing waits for the release.
            this.IsMouseLeftButtonDown = true;
        }

        private void OnIconBorderMouseLeftButtonUp(object obj, MouseButtonEventArgs e)
        {
            // A release without a recorded press, e.g. after the mouse left the border, does
            // nothing.
            if (!this.IsMouseLeftButtonDown)
            {
                return;
            }

            if (this.HasText)
            {
                // Clearing goes through OnTextChanged, so Search is raised as for any edit.
                this.Text = string.Empty;
            }

            this.IsMouseLeftButtonDown = false;
        }

        private void OnIconBorderMouseLeave(object obj, MouseEventArgs e)
        {
            // Leaving the border cancels the press, so press, drag off and release doesn't clear.
            this.IsMouseLeftButtonDown = false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape on empty text is not handled here and falls through to the base handler.
            if (e.Key == Key.Escape && !StringUtils.IsEmpty(this.Text))
            {
                this.Text = string.Empty;
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                // Submit is always raised. In Delayed mode, Return also searches at once and marks
                // the key handled; in other modes the key stays unhandled and the base handler is
                // skipped.
                this.RaiseSearchFieldSubmitEvent();

                if (this.SearchMode == SearchMode.Delayed)
                {
                    this.RaiseSearchEvent();
                    e.Handled = true;
                }
            }
            else
                base.OnKeyDown(e);
        }


        // Properties
        public CornerRadius CornerRadius { get { return (CornerRadius)GetValue(CornerRadiusProperty); } set { SetValue(CornerRadiusProperty, value); } }

        public string LabelText { get { return (string)GetValue(LabelTextProperty); } set { SetValue(LabelTextProperty, value); } }
        public Brush LabelTextColor { get { return (Brush)GetValue(LabelTextColorProperty); } set { SetValue(LabelTextColorProperty, value); } }

        public SearchMode SearchMode { get { return (SearchMode)GetValue(SearchModeProperty); } set { SetValue(SearchModeProperty, value); } }

        /// <summary>
        /// The private setter writes through the key, as the public property is read-only.
        /// </summary>
        public bool HasText { get { return (bool)GetValue(HasTextProperty); } private set { SetValue(HasTextPropertyKey, value); } }
        public bool IsMouseLeftButtonDown { get { return (bool)GetValue(IsMouseLeftButtonDownProperty); } private set { SetValue(IsMouseLeftButtonDownPropertyKey, value); } }

        // Events
        public event RoutedEventHandler Search { add { AddHandler(SearchEvent, value); } remove { RemoveHandler(SearchEvent, value); } }
        public event RoutedEventHandler SearchFieldSubmit { add { AddHandler(SearchFieldSubmitEvent, value); } remove { RemoveHandler(SearchFieldSubmitEvent, value); } }

        /// <summary>
        /// Raised with this control as the source; it bubbles up the tree.
        /// </summary>
        private void RaiseSearchEvent()
        {
            RaiseEvent(new RoutedEventArgs(SearchEvent));
        }

        private void RaiseSearchFieldSubmitEvent()
        {
            RaiseEvent(new RoutedEventArgs(SearchFieldSubmitEvent));
        }
    }
}
