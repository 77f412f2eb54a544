/*
 * Records UI telemetry for the Avalonia front end and provides a live monitor for the telemetry
 * messages it produces. Class-level routed-event handlers turn context-menu openings and
 * left-button releases in windows and popups into telemetry calls; static Trigger methods forward
 * window and show/hide events; and each ViewTracker relays clicks, key presses, scrolls, text
 * input and drag-drop raised by a hosted React view's framework plugin. ShowTelemetryWindow opens
 * a HeadsUpDisplay that receives each published message, lists it newest-first, filters the list
 * with a predicate compiled by C# scripting, and can append the raw stream to a file.
 * StartTracking must run before InitializeTrackerFor returns trackers, and all tracking state is
 * static, so there is one tracking session and at most one monitor window per process.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Rendering;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ReactViewControl;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ControlAvalonia = Avalonia.Controls.Control;
using FilePickerFileTypes = Avalonia.Platform.Storage.FilePickerFileTypes;
using FilePickerOpenOptions = Avalonia.Platform.Storage.FilePickerOpenOptions;
using IStorageProvider = Avalonia.Platform.Storage.IStorageProvider;

namespace ServiceStudio.WebViewImplementation.Framework
{
    /// <summary>
    /// Holds only static state and members apart from the nested HeadsUpDisplay and ViewTracker
    /// classes, so every caller shares one tracking switch and one monitor window.
    /// </summary>
    internal class TelemetryTracker
    {
        #region TelemetryFrontEndTracking
        /// <summary>
        /// Subscriptions returned by AddClassHandler; StopTracking disposes each one to remove the
        /// class handlers, and the next StartTracking replaces the array.
        /// </summary>
        private static IDisposable[] handlers;
        /// <summary>
        /// Set after the first UserDisplayInfo event is sent; the shown code never resets it, so
        /// display information goes out at most once per process.
        /// </summary>
        protected static bool DisplayResolutionSent;
        /// <summary>
        /// Non-null while the monitor window is open; it also serves as the guard that keeps
        /// ShowTelemetryWindow from opening a second window.
        /// </summary>
        private static HeadsUpDisplay headsUpDisplay;
        private const string DefaultFont = "Consolas";
        /// <summary>
        /// Shown as the watermark of the recording path box and used as the prefix of every
        /// recording file name.
        /// </summary>
        private const string TelemetryEventsFileName = "telemetry.json";

        public static bool IsTrackingEnabled { get; private set; }

        /// <summary>
        /// Idempotent: a second call while tracking is on returns without registering the handlers
        /// again. The handlers are class handlers, so they fire for every ContextMenu, Window and
        /// PopupRoot instance, including ones created later.
        /// </summary>
        public static void StartTracking()
        {
            if (IsTrackingEnabled)
                return;

            IsTrackingEnabled = true;
            // Tunnel routing with handledEventsToo lets the release be seen before any bubbling
            // handler and even when a control marks it handled. Pointer events inside a popup
            // route through its own PopupRoot rather than the owning Window, so popups need a
            // separate handler.
            handlers = new IDisposable[]
            {
                MenuBase.OpenedEvent.AddClassHandler<ContextMenu>((target, e) => OnContextMenuOpened(target, e)),
                InputElement.PointerReleasedEvent.AddClassHandler<Window>((target, e) => OnWindowPointerReleased(target, e), RoutingStrategies.Tunnel, handledEventsToo: true),
                InputElement.PointerReleasedEvent.AddClassHandler<PopupRoot>((target, e) => OnPopupPointerReleased(target, e), RoutingStrategies.Tunnel, handledEventsToo: true)
            };
        }
        
        /// <summary>
        /// Does nothing if tracking was never started or was already stopped; otherwise disposes
        /// each class handler so no further automatic click or menu events are produced.
        /// </summary>
        public static void StopTracking()
        {
            if (!IsTrackingEnabled)
                return;

            IsTrackingEnabled = false;
            Array.ForEach(handlers, handler => handler.Dispose());
        }

        /// <summary>
        /// Returns null while tracking is off, so callers must handle a null tracker. Turning
        /// tracking on later does not attach trackers to components that were initialised before
        /// that point.
        /// </summary>
        public static ViewTracker InitializeTrackerFor(IViewModule component, string pluginName = null)
        {
            if (!IsTrackingEnabled)
                return null;

            return new ViewTracker(component, pluginName);
        }

        /// <summary>
        /// The first call while tracking is on also sends a one-time UserDisplayInfo system event
        /// with the resolutions of up to three screens and the screen count, taken from the
        /// telemetry provider.
        /// </summary>
        public static void TriggerWindowOpened(Window window, string fallbackLabel = null)
        {
            if (!IsTrackingEnabled)
                return;
            // DisplayResolutionSent is set only after the event is sent, so an exception thrown
            // while reading the display properties leaves it false and the next window opening
            // tries again.
            if (!DisplayResolutionSent)
            {
                Telemetry.Display displayInfo = SSTelemetry.Instance.TelemetryProvider.GetViewProperties();
                string eventDescription = "UserDisplayInfo";
                TelemetryParameters displayResolutionParameters = new TelemetryParameters();
                displayResolutionParameters.Add("PrimaryScreenResolution", displayInfo.PrimaryScreenResolution);
                displayResolutionParameters.Add("SecondScreenResolution", displayInfo.SecondScreenResolution);
                displayResolutionParameters.Add("ThirdScreenResolution", displayInfo.ThirdScreenResolution);
                displayResolutionParameters.Add("NumberOfScreens", displayInfo.NumberOfScreens);
                SSTelemetry.SystemEvent.Generic(eventDescription, null, null, null, displayResolutionParameters);
                DisplayResolutionSent = true;
            }
            // If the window doesn't have a title, use a fallback label
            SSTelemetry.UIEvent.WindowOpened(TelemetryProperties.GetWindowName(window), !window.Title.IsNullOrEmpty() ? window.Title : fallbackLabel);
        }

        /// <summary>
        /// Mirrors TriggerWindowOpened for closing, without the display information; the title is
        /// preferred and fallbackLabel is used only when the title is null or empty.
        /// </summary>
        public static void TriggerWindowClosed(Window window, string fallbackLabel = null)
        {
            if (!IsTrackingEnabled)
                return;

            // If the window doesn't have a title, use a fallback label
            SSTelemetry.UIEvent.WindowClosed(TelemetryProperties.GetWindowName(window), !window.Title.IsNullOrEmpty() ? window.Title : fallbackLabel);
        }

        /// <summary>
        /// Show and Hide are forwarded unchanged to the telemetry service and are dropped while
        /// tracking is off.
        /// </summary>
        public static void TriggerShow(string windowName, string interactionArea, string label = null)
        {
            if (!IsTrackingEnabled)
                return;

            SSTelemetry.UIEvent.Show(windowName, interactionArea, label);
        }

        public static void TriggerHide(string windowName, string interactionArea)
        {
            if (!IsTrackingEnabled)
                return;

            SSTelemetry.UIEvent.Hide(windowName, interactionArea);
        }

        /// <summary>
        /// Unlike the other Trigger methods this one does not check IsTrackingEnabled, so it sends
        /// a left click in the Menu area with type MenuItem whenever it is called, using empty
        /// strings for the window name and the modifier description.
        /// </summary>
        public static void TriggerNativeMenuItemClick(string optionLabelClicked)
        {
            SSTelemetry.UserInteraction.LeftClick(String.Empty, "Menu", "MenuItem", optionLabelClicked, String.Empty);
        }

        /// <summary>
        /// Reports the menu against the control that raised the event; labelIsMandatory is true, so
        /// context menus whose source has no telemetry label produce no event.
        /// </summary>
        private static void OnContextMenuOpened(ContextMenu target, RoutedEventArgs e)
        {
            WithTelemetryProperties(
                e,
                (window, interactionArea, type, label) =>
                    SSTelemetry.UIEvent.ContextMenuOpened(window, interactionArea, label),
                labelIsMandatory: true);
        }

        /// <summary>
        /// InitialPressMouseButton is the button that started the press, so releases that finish a
        /// right or middle press are ignored here.
        /// </summary>
        private static void OnWindowPointerReleased(Window target, PointerReleasedEventArgs e)
        {
            if (e.InitialPressMouseButton != Avalonia.Input.MouseButton.Left)
                return;

            WithTelemetryProperties(e, (window, interactionArea, type, label) =>
                SSTelemetry.UserInteraction.LeftClick(window, interactionArea, type, label, String.Empty));
        }

        private static void OnPopupPointerReleased(PopupRoot target, PointerReleasedEventArgs e)
        {
            // The release counts only if its source is a Visual whose visual root is this same
            // PopupRoot; a source that is not a Visual yields null and is skipped, as is any
            // source that belongs to another root.
            if (e.InitialPressMouseButton != Avalonia.Input.MouseButton.Left || (e.Source as Visual)?.GetVisualRoot() != target)
                return;

            WithTelemetryProperties(e, (window, interactionArea, type, label) =>
                SSTelemetry.UserInteraction.LeftClick(window, interactionArea, type, label, String.Empty));
        }

        /// <summary>
        /// Uses the event source rather than the handler target, so the label and area come from
        /// the control actually clicked; a source that is not a Control becomes null and nothing is
        /// sent.
        /// </summary>
        private static void WithTelemetryProperties(RoutedEventArgs e, Action<string, string, string, string> send, bool labelIsMandatory = true) =>
            WithTelemetryProperties(e.Source as ControlAvalonia, send, labelIsMandatory);

        /// <summary>
        /// Gathers the four telemetry values from the control's attached telemetry properties and
        /// passes them to send in the order window, interaction area, type, label. Every shown
        /// caller keeps labelIsMandatory true, so controls without a label never produce automatic
        /// click or menu events.
        /// </summary>
        private static void WithTelemetryProperties(ControlAvalonia target, Action<string, string, string, string> send, bool labelIsMandatory = true)
        {
            if (target == null)
                return;

            var label = TelemetryProperties.GetLabel(target);
            if (labelIsMandatory && label == null)
                return;

            var interactionArea = TelemetryProperties.GetInteractionArea(target, true);
            var type = TelemetryProperties.GetType(target);
            var window = TelemetryProperties.GetWindowName(target);

            send(window, interactionArea, type, label);
        }
        #endregion

        #region telemetryMonitorWindow
        /// <summary>
        /// Starts tracing on the telemetry service, subscribes to published messages and builds the
        /// window; the HeadsUpDisplay constructor calls Show itself. Returns at once if a window is
        /// already open.
        /// </summary>
        public static void ShowTelemetryWindow()
        {
            if (headsUpDisplay != null)
                return;
            SSTelemetry.Instance.StartTracingTelemetryEvents();
            SSTelemetry.Instance.MessagePublished += OnTelemetryMessagePublished;
            headsUpDisplay = new HeadsUpDisplay();
            // The constructor has already attached its own Closed handler that unsubscribes from
            // MessagePublished; this one clears the static field and stops tracing.
            headsUpDisplay.observerWindow.Closed += ObserverWindowOnClosed;
        }

        /// <summary>
        /// Clearing headsUpDisplay lets a later ShowTelemetryWindow open a fresh window with empty
        /// collections.
        /// </summary>
        private static void ObserverWindowOnClosed(object sender, EventArgs e)
        {
            headsUpDisplay = null;
            SSTelemetry.Instance.StopTracingTelemetryEvents();
        }
        
        /// <summary>
        /// Marshals each message onto the UI thread, because the collections feed bound controls.
        /// headsUpDisplay is checked again inside the callback since the window can close between
        /// queuing the work and running it.
        /// </summary>
        static void OnTelemetryMessagePublished(string compactLog, string serializedMsg)
        {
            if (headsUpDisplay == null)
                return;

            Dispatcher.UIThread.InvokeAsync(() =>
            {
                if (headsUpDisplay == null)
                    return;

                // The raw stream grows only while recording is not paused; its setter appends the
                // new text to the recording file when recording is on.
                if (!headsUpDisplay.RecordingPaused)
                {
                    headsUpDisplay.RawSequentialOutputStream += serializedMsg + Environment.NewLine;
                }
                // Index 0 keeps every list newest-first; the unfiltered list stores the message
                // exactly as published.
                headsUpDisplay.UnfilteredStreamCollection.Insert(0, serializedMsg);
                // GetConstructedMsg keeps only the domain, custom and exts sections, and reparsing
                // with Formatting.None folds that indented text into a single line so each list
                // row is one line.
                var jsonShortFormIndentFolded = JObject.Parse(HeadsUpDisplay.GetConstructedMsg(serializedMsg)).ToString(Formatting.None);
                headsUpDisplay.CompactStreamCollection.Insert(0,  jsonShortFormIndentFolded);
                // ApplyFilterToLine returns an empty string for a rejected line, so only lines
                // that pass the active filter (or every line when there is none) reach the bound
                // list.
                if (!String.IsNullOrEmpty(headsUpDisplay.ApplyFilterToLine(jsonShortFormIndentFolded)))
                {
                    headsUpDisplay.FilteredDataStream.Insert(0, jsonShortFormIndentFolded);
                }
            });
        }
        
        /// <summary>
        /// Builds and shows the monitor window in its constructor and owns three views of the
        /// message history: the raw messages, one-line compact forms that keep the full history
        /// used when refiltering, and the observable filtered list bound to the ListBox. The raw
        /// text stream feeds the optional recording file.
        /// </summary>
        internal class HeadsUpDisplay
        {
            internal Window          observerWindow;
            private  TextBlock       errorLineDisplay;
            private  TextBox         singleLineDisplay;
            private  GridSplitter    GSplitter;
            private  Button          ClearWindowCmd;
            private  List<string>    unfilteredStreamCollection;
            private  string          rawSequentialOutputStream;
            private  ListBox         dataDisplay;
            private  TextBox         recPath;
            /// <summary>
            /// True between a successful start of recording and the next press of the record
            /// button.
            /// </summary>
            private  bool            weAreRecording;
            /// <summary>
            /// Relative path, so recording files are created in the process's current working
            /// directory.
            /// </summary>
            private  string          folderPath;
            private  TextBox         lambdaStatement;
            private  Button          applyLambdaCmd;
            /// <summary>
            /// Null means no filter is active; otherwise a case-insensitive substring test compiled
            /// from the filter box.
            /// </summary>
            private  Func<string, bool> linesFilterExpression;
            /// <summary>
            /// Text of the filter that compiled last, restored into the box when Escape is pressed
            /// while a filter is active.
            /// </summary>
            private string           lastWorkingLambdaStatement;
            
            #region UI compositors

            private static Label MakeLabel(string content)
            {
                return new Label
                {
                    Content           = content,
                    FontFamily        = new FontFamily(DefaultFont),
                    FontSize          = 11,
                    Height            = 20,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    Foreground        = Brushes.White
                };
            }

            /// <summary>
            /// Gives every command button the same font, height, rounded corners and a default
            /// width of 60 that callers widen for longer captions.
            /// </summary>
            private static Button MakeCmd(string name, string content, ISolidColorBrush backgroundColor, ISolidColorBrush foregroundColor)
            {
                var cmd = new Button();
                cmd.Content = content;
                cmd.FontFamily = new FontFamily(DefaultFont);
                cmd.FontSize = 11;
                cmd.Width = 60;
                cmd.Height = 20;
                cmd.Background = backgroundColor;
                cmd.CornerRadius = CornerRadius.Parse("4");
                cmd.HorizontalContentAlignment = HorizontalAlignment.Center;
                cmd.Margin = new Thickness(4, 0);
                cmd.Name = name;
                cmd.Foreground = foregroundColor;
                return cmd;
            }
            #endregion UI compositors
            
            /// <summary>
            /// Returns the line unchanged when there is no filter or the filter accepts it,
            /// otherwise an empty string. For the filter "click", a line containing "LeftClick" is
            /// returned and a line without it gives "". Callers test the result with IsNullOrEmpty,
            /// so an empty input line always counts as rejected.
            /// </summary>
            internal string ApplyFilterToLine(string line)
            {
                return linesFilterExpression == null 
                    ? line 
                    : 
                    linesFilterExpression(line) 
                        ? line 
                        : "";
            }

            /// <summary>
            /// Rebuilds the displayed list from the full compact history, keeping the newest-first
            /// order. The matches are copied into a new list before FilteredDataStream is cleared
            /// and refilled, then the ItemsSource binding is reapplied.
            /// </summary>
            private void ApplyFilterToCollection()
            {
                List<string> newCollection;
                if (this.linesFilterExpression != null)
                {
                    this.dataDisplay.ItemsSource = null;
                    newCollection = new List<string>(CompactStreamCollection.Where(linesFilterExpression));
                }
                else
                {
                    newCollection = new List<string>(CompactStreamCollection);
                }
                FilteredDataStream.Clear();
                FilteredDataStream.AddRange(newCollection);
                BindFilteredDataStreamToDataDisplay();
            }
            
            /// <summary>
            /// Builds the entire window, including the collections, inside one try block; any
            /// exception is written to the console and not rethrown, so construction always
            /// returns.
            /// </summary>
            internal HeadsUpDisplay()
            {
                ClearWindowCmd             = new Button();
                unfilteredStreamCollection = new List<string>();
                dataDisplay                = new ListBox();
                // RecordCmdOnClick overwrites this box with the generated file path before
                // writing, and WriteJsonToFile reads the path back from it on every append, so
                // editing the box during recording changes the target file.
                recPath = new TextBox
                {
                    Width           = 380,
                    Height          = 20,
                    Background      = Brushes.LightGray,
                    Foreground      = Brushes.Black,
                    Name            = "RecordingPath",
                    Watermark       = TelemetryEventsFileName,
                    Margin          = new Thickness(4, 0, 0, 0),
                    Padding         = new Thickness(2, 0, 0, 0)
                };

                folderPath = "./";

                try
                {
                    // Layout settings
                    errorLineDisplay = new TextBlock
                    {
                        FontFamily  = new FontFamily(DefaultFont),
                        FontSize    = 11,
                        Margin      = Thickness.Parse("10"),
                        MinHeight   = 40,
                        MinWidth    = 300,
                        IsVisible   = false,
                        TextWrapping = TextWrapping.Wrap,
                        Foreground  = Brushes.Red,
                        Background  = Brushes.LightYellow,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch
                    };
                    // Detail pane for the selected row. Its starting text puts one character per
                    // line so the hint fits the narrow first column; the first splitter drag
                    // clears it.
                    singleLineDisplay      = new TextBox
                    {
                        Background             = Brushes.Transparent,
                        Foreground             = Brushes.LightGreen,
                        IsReadOnly             = true,
                        Text = String.Join(Environment.NewLine, new List<string>(){"E", "X", "P", "A", "N", "D", " ", "T", "O", " ", "R", "I", "G", "H", "T"}),
                        HorizontalAlignment    = HorizontalAlignment.Right,
                        HorizontalContentAlignment = HorizontalAlignment.Right,
                    };

                    CompactStreamCollection = new List<string>();
                    FilteredDataStream      = new ObservableCollection<string>();
                    ConfigureDataDisplay();

                    // Columns: a 48-pixel detail pane, a 4-pixel splitter, and the list taking the
                    // remaining width.
                    Grid content = new Grid() {ColumnDefinitions = new ColumnDefinitions("48, 4, *")};

                    GSplitter        = new GridSplitter
                    {
                        Background      = Brushes.DarkGray,
                        BorderBrush     = Brushes.Crimson,
                        BorderThickness = new Thickness(3),
                        ResizeDirection = GridResizeDirection.Columns,
                        Name            = "GSplitter"
                    };
                    GSplitter.DragStarted += GSplitterOnDragStarted;

                    content.Children.Add(singleLineDisplay);
                    content.Children.Add(GSplitter);
                    content.Children.Add(dataDisplay);
                    singleLineDisplay.SetValue(Grid.ColumnProperty, 0);
                    GSplitter.SetValue(Grid.ColumnProperty, 1);
                    dataDisplay.SetValue(Grid.ColumnProperty, 2);

                    observerWindow = new Window();
                    Grid grid = new Grid();
                    // A fixed 50-pixel row for the command and filter panels above a row that
                    // fills the rest of the window with the detail pane and list.
                    grid.RowDefinitions = new RowDefinitions()
                    {
                        new RowDefinition(GridLength.Parse("50")),
                        new RowDefinition(GridLength.Star)
                    };
                    var commandPanel = BuildCommandPanel();
                    var lambdaFilterPanel = BuildLambdaFilterPanel();
                    var cmdsCol = new StackPanel(){Orientation = Orientation.Vertical};
                    cmdsCol.Children.Add(commandPanel);
                    cmdsCol.Children.Add(lambdaFilterPanel);
                    
                    var topSection = new StackPanel()
                    {
                        Orientation = Orientation.Horizontal,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Margin = new Thickness(0, 0, 0, 4)
                    };
                    topSection.Children.Add(cmdsCol);
                    topSection.Children.Add(errorLineDisplay);
                    grid.Children.Add(topSection);
                    grid.Children.Add(content);
                    topSection.SetValue(Grid.RowProperty, 0);
                    content.SetValue(Grid.RowProperty, 1);
                    // Detaches the static handler when the window closes so no further messages
                    // are queued for it; this handler is added before ShowTelemetryWindow adds its
                    // own Closed handler.
                    observerWindow.Closed += delegate(object? sender, EventArgs args)
                    {
                        SSTelemetry.Instance.MessagePublished -= TelemetryTracker.OnTelemetryMessagePublished;
                    };
                    observerWindow.Content = grid;
                    observerWindow.Background = Brushes.Black;
                    observerWindow.MinHeight = 600;
                    observerWindow.Title = "TelemetryTracker Monitor Window ver. 1.1";
                    observerWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                    observerWindow.Show();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            /// <summary>
            /// Runs only on the first drag: it clears the vertical hint, left-aligns the pane for
            /// real content, and then unsubscribes itself.
            /// </summary>
            private void GSplitterOnDragStarted(object? sender, VectorEventArgs e)
            {
                singleLineDisplay.Text = "";
                singleLineDisplay.HorizontalAlignment = HorizontalAlignment.Left;
                singleLineDisplay.HorizontalContentAlignment = HorizontalAlignment.Left;
                GSplitter.DragStarted -= this.GSplitterOnDragStarted;
            }

            /// <summary>
            /// Clears the detail pane when the list is empty or nothing is selected; otherwise
            /// shows the selected one-line entry expanded into its three sections, one per line.
            /// </summary>
            private void DataDisplayOnSelectionChanged(object? sender, SelectionChangedEventArgs e)
            {

                if (FilteredDataStream.Count == 0 || dataDisplay.SelectedItem == null)
                {
                    singleLineDisplay.Text = "";
                    return;
                }

                singleLineDisplay.Text = GetConstructedMsg((string) dataDisplay.SelectedItem);
            }

            /// <summary>
            /// Builds JSON text with exactly the domain, custom and exts keys in that order, each
            /// on its own line and substituting {} for a missing key. For {"domain":{"a":1},"x":2}
            /// the result holds domain {"a":1}, custom {} and exts {}, and the key x is dropped.
            /// </summary>
            internal static string GetConstructedMsg(string jsonData)
            {
                var jObj = JObject.Parse(jsonData);
                JToken domainTkn = jObj["domain"];
                JToken customTkn = jObj["custom"];
                JToken extsTkn = jObj["exts"];
                return $"{{{Environment.NewLine} \"domain\":{domainTkn ?? "{}"},{Environment.NewLine}\"custom\":{customTkn ?? "{}"},{Environment.NewLine}\"exts\":{extsTkn ?? "{}"}{Environment.NewLine}}}";
            }
            
            #region commands panel

            /// <summary>
            /// Lays out the label, the Clear window button and the record button with the recording
            /// path box in one horizontal row.
            /// </summary>
            StackPanel BuildCommandPanel()
            {
                StackPanel panel = new StackPanel() {Orientation = Orientation.Horizontal} ;
                Label label = MakeLabel("Events panel commands: ");
                label.Margin = new Thickness(4,4, 4, 0);
                label.VerticalAlignment = VerticalAlignment.Center;
                label.HorizontalAlignment = HorizontalAlignment.Left;

                ClearWindowCmd = MakeCmd("clearWindowCmd", "Clear window", Brushes.DarkRed, Brushes.White);
                ClearWindowCmd.Width = 90;
                ClearWindowCmd.Click += ClearWindowCmdOnClick; 

                StackPanel saveCmds = new StackPanel(){Orientation = Orientation.Horizontal};                  
                Button recordCmd = MakeCmd("RecordCmd", "Start recording...", Brushes.DarkBlue, Brushes.White);
                Button selectPathCmd = MakeCmd("SelectPathCmd", "...", Brushes.White, Brushes.Black);
                recordCmd.Width = 120;

                recordCmd.Click += RecordCmdOnClick;
                selectPathCmd.Click += SelectPathCmdOnClick;
                    
                saveCmds.Children.Add(recordCmd);
                saveCmds.Children.Add(recPath);
            
                panel.Children.Add(label);
                panel.Children.Add(ClearWindowCmd);
                panel.Children.Add(saveCmds);
                
                return panel;
            }

            private void SelectPathCmdOnClick(object sender, RoutedEventArgs e)
            {
                IStorageProvider? openFolderDialog = this.observerWindow.StorageProvider;
                Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
                {
                    openFolderDialog.OpenFilePickerAsync(new FilePickerOpenOptions(){AllowMultiple = false});
                });
            }
            #endregion
            #region Lambda line filter

            /// <summary>
            /// Builds the filter row. The Apply button works as a toggle: with a filter active it
            /// removes it and clears the box, otherwise it compiles the box text into a new filter.
            /// Both paths then refilter the list, and any failure is shown in the error area
            /// instead of being thrown.
            /// </summary>
            StackPanel BuildLambdaFilterPanel()
            {
                StackPanel lambdaPanel = new StackPanel()
                {
                    Name                = "Lambda",
                    VerticalAlignment   = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Height              = 20,
                    Margin              = new Thickness(4),
                    Orientation         = Orientation.Horizontal
                };
                
                var lmbPrefaceLabel = MakeLabel("Filter: ");
                lmbPrefaceLabel.Margin = new Thickness(4, 0, 4, 0);
                lambdaStatement = new TextBox
                {
                    Name          = "LambdaStatement",
                    Height        = 20,
                    Width         = 534,
                    Background    = Brushes.LightGray,
                    Foreground    = Brushes.Black,
                    Margin        = new Thickness(4, 0, 0, 0),
                    Padding       = new Thickness(2, 0, 0, 0),
                    Watermark     = "text to filter"
                };

                lambdaStatement.KeyUp += LambdaOnKeyUp;
                
                applyLambdaCmd = MakeCmd("ApplyLambdaFilterCmd", "Apply Filter", Brushes.DarkBlue, Brushes.White);
                applyLambdaCmd.Width = 100;
                applyLambdaCmd.Click += async (object sender, RoutedEventArgs args) =>
                {
                    try
                    {
                        if (this.linesFilterExpression != null)
                        {
                            this.linesFilterExpression = null;
                            lambdaStatement.Text = "";
                            applyLambdaCmd.Content = "Apply Filter";
                            applyLambdaCmd.Background = Brushes.DarkBlue;
                        }
                        else
                        {
                            // An empty box with no active filter does nothing, and the list is not
                            // refiltered.
                            if (String.IsNullOrEmpty(lambdaStatement.Text))
                            {
                                return;
                            }

                            // Builds a lambda that compares lowercased text; FormatLiteral with
                            // quoting turns the user's text into an escaped C# string literal, so
                            // quotes or backslashes in it stay part of the searched text. The
                            // input Click becomes value =>
                            // value.ToLowerInvariant().Contains("click").
                            var script = "value => value.ToLowerInvariant().Contains(" + SymbolDisplay.FormatLiteral(lambdaStatement.Text.ToLowerInvariant(), true) + ")";
                            // Compiles and runs the script with Roslyn to obtain the delegate; a
                            // compilation error throws and lands in the catch below, leaving the
                            // previous filter state unchanged.
                            Func<string, bool> expressionT = await CSharpScript.EvaluateAsync<Func<string, bool>>(script);
                            this.linesFilterExpression = expressionT;
                            this.lastWorkingLambdaStatement = lambdaStatement.Text;
                            applyLambdaCmd.Content = "Clear Filter";
                            applyLambdaCmd.Background = Brushes.DarkRed;
                            this.errorLineDisplay.Text = "";
                            this.errorLineDisplay.IsVisible = false;
                        }
                        // Runs after either branch, so clearing the filter restores the full
                        // compact history and applying one keeps only the matching lines.
                        ApplyFilterToCollection(); 
                    }
                    catch (Exception e)
                    {
                        errorLineDisplay.Text = e.Message;
                        errorLineDisplay.IsVisible = true;
                    }
                };
                lambdaPanel.Children.Add(lmbPrefaceLabel);
                lambdaPanel.Children.Add(applyLambdaCmd);
                lambdaPanel.Children.Add(lambdaStatement);
                return lambdaPanel;
            }

            /// <summary>
            /// Escape only has an effect while a filter is active; it discards unapplied edits by
            /// putting back the text of the filter currently in force.
            /// </summary>
            private void LambdaOnKeyUp(object sender, KeyEventArgs e)
            {
                if (e.Key == Key.Escape && linesFilterExpression != null)
                {
                    lambdaStatement.Text = lastWorkingLambdaStatement;
                }
            }
            #endregion
            #region Events panel commands

            /// <summary>
            /// Toggles recording. Starting creates a file named telemetry.json-&lt;timestamp&gt;
            /// under folderPath and first writes the whole raw stream gathered so far, then the
            /// RawSequentialOutputStream setter appends each new message. Stopping pauses the raw
            /// stream, so messages that arrive while paused never reach it, and the next press
            /// starts a new file with a new timestamp.
            /// </summary>
            private void RecordCmdOnClick(object sender, RoutedEventArgs e)
            {
                var aCmd = (Button) sender;
                if (!weAreRecording)
                {
                    var datum = DateTime.Now;
                    // A sortable format such as 2024-01-02T03-04-05, using dashes because colons
                    // are not allowed in file names on some platforms.
                    var timeStamp = datum.ToString("yyyy-MM-dd'T'HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture);
                    // Example: a folderPath of ./ gives ./telemetry.json-<timestamp>, with no
                    // extension after the timestamp.
                    var filePath = Path.Combine(folderPath, TelemetryEventsFileName + '-' + timeStamp);
                    recPath.Text = filePath;
                    // If the first write fails, the error is shown and the method returns before
                    // any state changes, so the button stays in its not-recording state.
                    try
                    {
                        File.AppendAllText(recPath.Text, rawSequentialOutputStream);
                        this.errorLineDisplay.Text = "";
                        this.errorLineDisplay.IsVisible = false;
                    }
                    catch (Exception exception)
                    {
                        errorLineDisplay.Text = $"Error with recording of events to file at path {recPath.Text}...{Environment.NewLine}: {exception.Message}";
                        errorLineDisplay.IsVisible = true;
                        return;
                    }
                    weAreRecording = true;
                    RecordingPaused = false;
                    aCmd.Background = Brushes.DarkGreen;
                    aCmd.Content = "Recording...";
                }
                else
                {
                    weAreRecording = false;
                    RecordingPaused = true;
                    aCmd.Background = Brushes.DarkBlue;
                    aCmd.Content = "Resume recording...";
                }
            }
            
            /// <summary>
            /// Clears the detail pane, the unfiltered list and the displayed list on the UI thread.
            /// CompactStreamCollection and the raw stream are left as they are, so
            /// ApplyFilterToCollection repopulates the list from the full history.
            /// </summary>
            private void ClearWindowCmdOnClick(object sender, RoutedEventArgs e)
            {
                Dispatcher.UIThread.InvokeAsync(() =>
                {
                    singleLineDisplay.Text = "";
                    unfilteredStreamCollection.Clear();
                    FilteredDataStream.Clear();
                });
            }

            /// <summary>
            /// Appends to whatever path recPath holds at the moment of the call; exceptions are not
            /// caught here and propagate to the caller.
            /// </summary>
            private void WriteJsonToFile(string message)
            {
                File.AppendAllText(recPath.Text, message);
            }
            #endregion
            
            /// <summary>
            /// Fixes each row at 20 pixels with centred content, allows a single selection so the
            /// detail pane shows one entry, binds the list, and then hooks selection changes.
            /// </summary>
            private void ConfigureDataDisplay()
            {
                var dataDisplayStyles = this.dataDisplay.Styles;
                var listBoxItemStyle = new Style(x => x.OfType<ListBoxItem>());
                listBoxItemStyle.Setters.Add(new Setter(Layoutable.HeightProperty, 20d));
                listBoxItemStyle.Setters.Add(new Setter(ContentControl.VerticalContentAlignmentProperty, VerticalAlignment.Center));
                dataDisplayStyles.Add(listBoxItemStyle);

                dataDisplay.SelectionMode = SelectionMode.Single;

                BindFilteredDataStreamToDataDisplay();

                dataDisplay.SelectionChanged += DataDisplayOnSelectionChanged;
            }

            /// <summary>
            /// Binds ItemsSource to the FilteredDataStream instance; because it is observable,
            /// inserts at index 0 appear at the top without rebinding, but replacing the property's
            /// object requires calling this again.
            /// </summary>
            private void BindFilteredDataStreamToDataDisplay()
            {
                dataDisplay.Bind(ItemsControl.ItemsSourceProperty, new Binding() {Source = FilteredDataStream});
            }
            internal string ErrorDisplay
            {
                get => errorLineDisplay.Text;
                set { errorLineDisplay.Text = value; }
            }
            
            internal string SingleLineDisplay
            {
                get => singleLineDisplay.Text;
                set => singleLineDisplay.Text = value;
            }
            
            internal ListBox DataDisplay
            {
                get => dataDisplay;
                set => dataDisplay = value;
            }
            
            internal List<string> UnfilteredStreamCollection
            {
                get => unfilteredStreamCollection;
                set => unfilteredStreamCollection = value;
            }

            /// <summary>
            /// One-line compact JSON for every message received since the window opened, newest
            /// first; it is the source used whenever the filter changes.
            /// </summary>
            internal List<string> CompactStreamCollection { get; set; }
            
            /// <summary>
            /// The subset of compact lines that passed the filter, bound to the list, newest first.
            /// </summary>
            internal ObservableCollection<string> FilteredDataStream { get; set; }

            /// <summary>
            /// Callers only append to this string, so the setter writes just the newly added tail
            /// while recording. With a previous length of 100 and a new value of 150 characters,
            /// characters 100 to 149 are written. A null or shorter value writes nothing.
            /// </summary>
            internal string RawSequentialOutputStream
            {
                get => rawSequentialOutputStream;
                set
                {
                    var previousLength = rawSequentialOutputStream?.Length ?? 0;
                    rawSequentialOutputStream = value;
                    if (weAreRecording && value != null && value.Length > previousLength)
                        WriteJsonToFile(value.Substring(previousLength));
                }
            }
            /// <summary>
            /// Starts false, so the raw stream accumulates from the moment the window opens and is
            /// written in full when recording first starts.
            /// </summary>
            internal bool RecordingPaused { get; set; }
        }
        #endregion
        

        /// <summary>
        /// Per-view tracker that subscribes to the React view's framework plugin in its constructor
        /// and turns its telemetry callbacks into telemetry events. windowName and the default
        /// interaction area are filled only after the framework reports Loaded and the view is
        /// initialised, so events raised earlier carry null values. It disposes itself when the
        /// view leaves the logical tree.
        /// </summary>
        internal class ViewTracker : IDisposable
        {
            private string windowName;
            private string interactionArea;
            private readonly string plugin;
            private readonly AbstractExtendedReactView reactView;
            private IDisposable interactionAreaObserver;
            /// <summary>
            /// Id returned by the last Drag event, passed to the following Drop so the two are
            /// linked; only one drag can be pending at a time, and a new Drag overwrites it.
            /// </summary>
            private int currentDragEventId;

            /// <summary>
            /// The cast throws InvalidCastException if the component's host is not an
            /// AbstractExtendedReactView.
            /// </summary>
            internal ViewTracker(IViewModule component, string plugin) 
            {
                this.plugin = plugin;
                reactView = (AbstractExtendedReactView) component.Host;
                reactView.DetachedFromLogicalTree += OnReactViewDetachedFromLogicalTree;

                var framework = component.WithPlugin<IViewFramework>();
                framework.Loaded += OnViewFrameworkLoaded;
                framework.SendTelemetry += OnSendTelemetry;
                framework.SendKeyPressTelemetry += OnSendKeyPressTelemetry;
            }

            /// <summary>
            /// Detaches the tree handler and stops any pending interaction-area subscription.
            /// </summary>
            public void Dispose()
            {
                reactView.DetachedFromLogicalTree -= OnReactViewDetachedFromLogicalTree;
                interactionAreaObserver?.Dispose();
            }

            private void OnReactViewDetachedFromLogicalTree(object sender, LogicalTreeAttachmentEventArgs e)
            {
                Dispose();
            }

            /// <summary>
            /// Only key combinations that map to a known shortcut are reported; any other key press
            /// resolves to ShortcutKey.None and is dropped. An empty interaction area falls back to
            /// the one resolved for the view.
            /// </summary>
            private void OnSendKeyPressTelemetry(string interactionArea, string targetType, string label, double keyCode, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown)
            {
                var shortcutKey = KeyboardHelpers.GetShortcutKey(keyCode, ctrlDown, altDown, shiftDown, metaDown);
                if (shortcutKey != ShortcutKey.None)
                {
                    var customTelemetry = reactView.GetCustomTelemetry();
                    interactionArea = interactionArea.IsEmpty() ? this.interactionArea : interactionArea;
                    SSTelemetry.UserInteraction.KeyPress(windowName, interactionArea, targetType, label, shortcutKey.GetDescription(), plugin, customTelemetry);
                }
            }

            /// <summary>
            /// An empty interaction area from the view falls back to the view's own area, and
            /// custom telemetry from the view is attached to every event. Modifier keys are
            /// described only for left and right clicks.
            /// </summary>
            private void OnSendTelemetry(TelemetryUserInteractionType type, string interactionArea, string targetType, string label, string context, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown)
            {
                interactionArea = interactionArea.IsEmpty() ? this.interactionArea : interactionArea;
                var customTelemetry = reactView.GetCustomTelemetry();
                switch (type)
                {
                    case TelemetryUserInteractionType.LeftClick:
                        SSTelemetry.UserInteraction.LeftClick(windowName, interactionArea, targetType, label, KeyboardHelpers.GetModifierKeysDescription(ctrlDown, altDown, shiftDown, metaDown), plugin, customTelemetry);
                        break;
                    case TelemetryUserInteractionType.RightClick:
                        SSTelemetry.UserInteraction.RightClick(windowName, interactionArea, targetType, label, KeyboardHelpers.GetModifierKeysDescription(ctrlDown, altDown, shiftDown, metaDown), plugin, customTelemetry);
                        break;
                    case TelemetryUserInteractionType.DoubleClick:
                        SSTelemetry.UserInteraction.DoubleClick(windowName, interactionArea, targetType, label, plugin, customTelemetry);
                        break;
                    case TelemetryUserInteractionType.Scroll:
                        SSTelemetry.UserInteraction.Scroll(windowName, interactionArea, plugin, customTelemetry);
                        break;
                    case TelemetryUserInteractionType.TextInput:
                        SSTelemetry.UserInteraction.TextInput(windowName, interactionArea, targetType, label, plugin, customTelemetry);
                        break;
                    case TelemetryUserInteractionType.DragDrop:
                        // An empty context marks the start of a drag and stores its id; any other
                        // context is the drop, which counts as successful only when the context is
                        // exactly "ok".
                        if (context.IsNullOrEmpty())
                            currentDragEventId = SSTelemetry.UserInteraction.Drag(windowName, interactionArea, targetType, label, plugin, customTelemetry);
                        else
                        {
                            bool dragSuccesful = context == "ok";
                            SSTelemetry.UserInteraction.Drop(windowName, interactionArea, targetType, label, dragSuccesful, currentDragEventId, plugin, customTelemetry);
                        }
                        break;
                    default:
                        // Any interaction type not handled above throws, so new enum values need a
                        // case here.
                        throw new InvalidOperationException($"Unknown interaction type {type}");
                }
            }

            /// <summary>
            /// Resolves the window name and the interaction area once the view is initialised. With
            /// no area from the framework, the view's attached property is used, or the window name
            /// when the property is null, and if the property is empty a subscription waits for a
            /// later value. With an area from the framework, that area wins and is also copied into
            /// the property when the property is empty.
            /// </summary>
            private void OnViewFrameworkLoaded(string interactionArea)
            {
                EventHandler initializedHandler = null;

                void UpdateInteractionArea()
                {
                    windowName = TelemetryProperties.GetWindowName(reactView);
                    var valueFromProperty = TelemetryProperties.GetInteractionArea(reactView);
                    if (interactionArea.IsEmpty())
                    {
                        this.interactionArea = valueFromProperty ?? windowName;

                        if (valueFromProperty.IsEmpty() && interactionAreaObserver == null)
                        {
                            interactionAreaObserver = TelemetryProperties.InteractionAreaProperty.Changed.Subscribe(OnInteractionAreaChanged);
                        }
                    }
                    else
                    {
                        this.interactionArea = interactionArea;
                        if (valueFromProperty.IsEmpty())
                        {
                            TelemetryProperties.SetInteractionArea(reactView, interactionArea);
                        }
                    }
                }

                // Works on the UI thread; if the view is not initialised yet, the resolution is
                // deferred to its Initialized event rather than reading properties that are not
                // set yet.
                Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
                {
                    if (!reactView.IsInitialized)
                    {
                        reactView.Initialized += (initializedHandler ??= (sender, args) => UpdateInteractionArea());
                        return;
                    }

                    UpdateInteractionArea();
                });
            }

            /// <summary>
            /// InteractionAreaProperty.Changed reports changes on every object, so only changes
            /// whose sender is this view are taken. The subscription is disposed on the first
            /// match, so only that first later value replaces the fallback.
            /// </summary>
            private void OnInteractionAreaChanged(AvaloniaPropertyChangedEventArgs<string> e)
            {
                if (e.Sender == reactView)
                {
                    interactionAreaObserver.Dispose();
                    interactionArea = e.NewValue.Value;
                }
            }
        }
    }
}
