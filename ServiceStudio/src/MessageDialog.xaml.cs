using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Media.Imaging;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ReactiveUI;

namespace ServiceStudio;

/// <summary>
/// Message dialog
/// </summary>
public class MessageDialog : Window
{
    #region Constants

    // Constants that must match the name of the elements on the View
    private const string MessageIcon = "MessageIcon";

    #endregion

    #region Fields

    /// <summary>
    /// Reference to the ViewModel
    /// </summary>
    private readonly IMessageDialogViewModel viewModel;

    #endregion

    #region MessageDialog ctors

    /// <summary>
    /// Creates a message dialog.
    /// </summary>
    /// <remarks>
    /// Used by the Xaml preview.
    /// </remarks>
    public MessageDialog()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Runtime constructor; the view model also serves as DataContext and supplies the link for the
    /// hyperlink handler.
    /// </summary>
    public MessageDialog(IMessageDialogViewModel viewModel)
    {
        this.viewModel = viewModel;
        // Set before InitializeComponent so the ReflectionBindings and the icon choice see this
        // view model.
        this.DataContext = viewModel;
        InitializeComponent();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Loads the XAML first so FindControl can resolve MessageIcon; the :win and :osx
    /// pseudo-classes drive the platform-specific title bar styles in the view.
    /// </summary>
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);

        PseudoClasses.Set(":win", RuntimeInformation.IsOSPlatform(OSPlatform.Windows));
        PseudoClasses.Set(":osx", RuntimeInformation.IsOSPlatform(OSPlatform.OSX));
        var messageIcon = this.FindControl<Image>(MessageIcon);
        string messageIconResource = GetMessageIconResource();
        /* Using the default stream and uri parser from Avalonia doesn't work in the built MSIX installer. 
           The embedded resources would only be accessible after the installer was published. 
           After we moved away from Avalonia's built in asset loader, we can access the embedded resources perfectly in the built installer and through dotnet run.
        */
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(messageIconResource);
        messageIcon.Source = new Bitmap(stream);
    }

    #region Event handlers

    private void OnCloseButtonClicked(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    private void OnHyperlinkPointerReleased(object sender, PointerReleasedEventArgs e)
    {
        // Only a left-button release opens the link; other buttons are ignored.
        if (e.InitialPressMouseButton == MouseButton.Left)
        {
            // Try to open the link
            if (viewModel?.MoreInformation.Item2 is { } url)
            {
                OpenUrl(url);
            }
        }
    }


    /// <summary>
    /// Opens the specified URI in the default browser
    /// </summary>
    /// <param name="uri">The uri to open in the browser. The scheme must be http:// or https://</param>
    private static void OpenUrl(Uri uri)
    {
        // AbsoluteUri gives the escaped, fully qualified form passed to the OS launcher.
        var formattedLink = uri.AbsoluteUri;

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // Wrapped in quotes and started through the shell so Windows hands the URL to the
            // default browser rather than treating it as an executable path.
            var storeInfo = new System.Diagnostics.ProcessStartInfo(StringUtils.SurroundedInQuotes(formattedLink)) { UseShellExecute = true };
            System.Diagnostics.Process.Start(storeInfo);
        }
        else
        {
            // On any other platform, delegate calling the browser to the OS
            System.Diagnostics.Process.Start("open", formattedLink);
        }
    }

    #endregion

    /// <summary>
    /// Determines which icon to display in the MessageDialog based on what type of dialog it is
    /// </summary>
    /// <returns>Name of the embedded icon resource</returns>
    private string GetMessageIconResource()
    {
        // With no view model (the XAML preview constructor), the null MessageType falls to the
        // default arm, so the info icon is shown.
        return viewModel?.MessageType switch
        {
            DialogMessageType.Warning => "ServiceStudio.Images.Warning32.png",
            DialogMessageType.Error => "ServiceStudio.Images.Error32.png",
            _ => "ServiceStudio.Images.Info32.png",
        };
    }

    #endregion

    /// <summary>
    /// Message dialog view model.
    /// Responsible for binding the view properties to specific values.
    /// </summary>
    public class MessageDialogViewModel : ReactiveObject, IMessageDialogViewModel
    {
        #region Constants

        /// <summary>
        /// Bound to TitleBarPanel's height; the value is fixed once per instance from the platform
        /// at construction.
        /// </summary>
        private const int OSXTitleBarHeight = 24;
        private const int WindowsTitleBarHeight = 31;

        #endregion

        #region Fields

        private string title;
        private string messageText;
        private DialogMessageType messageType;

        private (string, Uri?) moreInformation; // MoreInformation: a tuple, the first value is the message and the second is the link
        /// <summary>
        /// Default caption for the footer button unless the caller sets another.
        /// </summary>
        private string closeButtonText = "Close";

        #endregion

        #region IMessageDialogViewModel implementation

        public string Title
        {
            get => title;
            // Null is stored as an empty string so the window title and title bar text always have
            // a value.
            set => this.RaiseAndSetIfChanged(ref title, value ?? string.Empty);
        }

        public string MessageText
        {
            get => messageText;
            set => this.RaiseAndSetIfChanged(ref messageText, value);
        }

        public DialogMessageType MessageType
        {
            get => messageType;
            set => this.RaiseAndSetIfChanged(ref messageType, value);
        }

        public (string, Uri?) MoreInformation
        {
            get => moreInformation;
            set => this.RaiseAndSetIfChanged(ref moreInformation, value);
        }

        /// <summary>
        /// The link is shown only when both the text and the URL are present; either one alone
        /// keeps it hidden.
        /// </summary>
        public bool HasMoreInformationLink => !StringUtils.IsEmpty(moreInformation.Item1) && moreInformation.Item2 != null;

        /// <summary>
        /// A null link text is bound as an empty string.
        /// </summary>
        public string MoreInformationLinkText => moreInformation.Item1 ?? string.Empty;

        public string CloseButtonText
        {
            get => closeButtonText;
            set => this.RaiseAndSetIfChanged(ref closeButtonText, value);
        }

        /// <summary>
        /// Gets the title bar height.
        /// If we are running the app on OSX, title height should be set to 24
        /// Otherwise default to the Windows height
        /// </summary>
        public int TitleBarHeight { get; } =
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? OSXTitleBarHeight : WindowsTitleBarHeight;

        #endregion
    }
}
