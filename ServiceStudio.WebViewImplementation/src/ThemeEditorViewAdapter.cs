// ThemeEditorViewAdapter.cs - V11 Avalonia adapter for ThemeEditorView
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// Exposes IThemeEditorView by forwarding each event, property and method to the Component held by
/// the ViewAdapter base, cast to IThemeEditorViewModule. The adapter stores no state of its own, so
/// every read, write or subscription goes straight through to that component. If Component does not
/// implement IThemeEditorViewModule, the failure is an InvalidCastException at the moment a member
/// is used, not when the adapter is built.
/// </summary>
internal class ThemeEditorViewAdapter : ViewAdapter<IThemeEditorViewModuleReact>, IThemeEditorView
{
    /// <summary>
    /// Passes the ThemeEditorView control to the ViewAdapter base, which supplies the Component
    /// that every member below casts and calls.
    /// </summary>
    public ThemeEditorViewAdapter(ThemeEditorView view) : base(view)
    {
    }

    /// <summary>
    /// Wraps a module directly. The optional view name defaults to null and is handed to the base
    /// unchanged.
    /// </summary>
    public ThemeEditorViewAdapter(IThemeEditorViewModuleReact module, string viewName = null) : base(module, viewName)
    {
    }

    /// <summary>
    /// Returns the adapter itself, so asking the adapter for its View gives back the same object
    /// and no second wrapper is made.
    /// </summary>
    public IThemeEditorView View => this;

    // Events delegations
    public event ThemeEditorViewGetThemeCustomizationEventHandler GetThemeCustomization
    {
        // Subscribing here adds the handler to the component's own event, and the adapter keeps no
        // list of handlers. The component therefore holds the reference to the handler and is what
        // raises it.
        add => ((IThemeEditorViewModule)Component).GetThemeCustomization += value;
        // Removal must pass the same delegate instance that was added. Removing a delegate that
        // was never added leaves the component's event unchanged.
        remove => ((IThemeEditorViewModule)Component).GetThemeCustomization -= value;
    }

    /// <summary>
    /// Every event below follows the same pattern, with a fresh cast on each add and remove.
    /// Nothing is buffered here, so a raise that happens before a handler is attached is not
    /// replayed to it.
    /// </summary>
    public event ThemeEditorViewGetUpdatedResourceEventHandler GetUpdatedResource
    {
        add => ((IThemeEditorViewModule)Component).GetUpdatedResource += value;
        remove => ((IThemeEditorViewModule)Component).GetUpdatedResource -= value;
    }

    public event ThemeEditorViewPaletteFromImageUpdatedEventHandler PaletteFromImageUpdated
    {
        add => ((IThemeEditorViewModule)Component).PaletteFromImageUpdated += value;
        remove => ((IThemeEditorViewModule)Component).PaletteFromImageUpdated -= value;
    }

    public event ThemeEditorViewPaletteSelectedEventHandler PaletteSelected
    {
        add => ((IThemeEditorViewModule)Component).PaletteSelected += value;
        remove => ((IThemeEditorViewModule)Component).PaletteSelected -= value;
    }

    public event ThemeEditorViewPrimaryColorSelectedEventHandler PrimaryColorSelected
    {
        add => ((IThemeEditorViewModule)Component).PrimaryColorSelected += value;
        remove => ((IThemeEditorViewModule)Component).PrimaryColorSelected -= value;
    }

    public event ThemeEditorViewSecondaryColorSelectedEventHandler SecondaryColorSelected
    {
        add => ((IThemeEditorViewModule)Component).SecondaryColorSelected += value;
        remove => ((IThemeEditorViewModule)Component).SecondaryColorSelected -= value;
    }

    public event ThemeEditorViewBackgroundColorSelectedEventHandler BackgroundColorSelected
    {
        add => ((IThemeEditorViewModule)Component).BackgroundColorSelected += value;
        remove => ((IThemeEditorViewModule)Component).BackgroundColorSelected -= value;
    }

    public event ThemeEditorViewHeaderColorSelectedEventHandler HeaderColorSelected
    {
        add => ((IThemeEditorViewModule)Component).HeaderColorSelected += value;
        remove => ((IThemeEditorViewModule)Component).HeaderColorSelected -= value;
    }

    public event ThemeEditorViewFontSelectedEventHandler FontSelected
    {
        add => ((IThemeEditorViewModule)Component).FontSelected += value;
        remove => ((IThemeEditorViewModule)Component).FontSelected -= value;
    }

    public event ThemeEditorViewFontSizeChangedEventHandler FontSizeChanged
    {
        add => ((IThemeEditorViewModule)Component).FontSizeChanged += value;
        remove => ((IThemeEditorViewModule)Component).FontSizeChanged -= value;
    }

    public event ThemeEditorViewSpacingSelectedEventHandler SpacingSelected
    {
        add => ((IThemeEditorViewModule)Component).SpacingSelected += value;
        remove => ((IThemeEditorViewModule)Component).SpacingSelected -= value;
    }

    public event ThemeEditorViewHeaderSizeChangedEventHandler HeaderSizeChanged
    {
        add => ((IThemeEditorViewModule)Component).HeaderSizeChanged += value;
        remove => ((IThemeEditorViewModule)Component).HeaderSizeChanged -= value;
    }

    public event ThemeEditorViewBorderSelectedEventHandler BorderSelected
    {
        add => ((IThemeEditorViewModule)Component).BorderSelected += value;
        remove => ((IThemeEditorViewModule)Component).BorderSelected -= value;
    }

    public event ThemeEditorViewShadowEffectChangedEventHandler ShadowEffectChanged
    {
        add => ((IThemeEditorViewModule)Component).ShadowEffectChanged += value;
        remove => ((IThemeEditorViewModule)Component).ShadowEffectChanged -= value;
    }

    public event ThemeEditorViewLoginBackgroundColorSelectedEventHandler LoginBackgroundColorSelected
    {
        add => ((IThemeEditorViewModule)Component).LoginBackgroundColorSelected += value;
        remove => ((IThemeEditorViewModule)Component).LoginBackgroundColorSelected -= value;
    }

    public event ThemeEditorViewLoginBackgroundColorGradientSelectedEventHandler LoginBackgroundColorGradientSelected
    {
        add => ((IThemeEditorViewModule)Component).LoginBackgroundColorGradientSelected += value;
        remove => ((IThemeEditorViewModule)Component).LoginBackgroundColorGradientSelected -= value;
    }

    public event ThemeEditorViewLoginBackgroundSampleImageSelectedEventHandler LoginBackgroundSampleImageSelected
    {
        add => ((IThemeEditorViewModule)Component).LoginBackgroundSampleImageSelected += value;
        remove => ((IThemeEditorViewModule)Component).LoginBackgroundSampleImageSelected -= value;
    }

    public event ThemeEditorViewLoginBackgroundImageUploadedEventHandler LoginBackgroundImageUploaded
    {
        add => ((IThemeEditorViewModule)Component).LoginBackgroundImageUploaded += value;
        remove => ((IThemeEditorViewModule)Component).LoginBackgroundImageUploaded -= value;
    }

    public event ThemeEditorViewNativeLookAndFeelSelectedEventHandler NativeLookAndFeelSelected
    {
        add => ((IThemeEditorViewModule)Component).NativeLookAndFeelSelected += value;
        remove => ((IThemeEditorViewModule)Component).NativeLookAndFeelSelected -= value;
    }

    public event ThemeEditorViewOpenThemeEditorOnSourceESpaceEventHandler OpenThemeEditorOnSourceESpace
    {
        add => ((IThemeEditorViewModule)Component).OpenThemeEditorOnSourceESpace += value;
        remove => ((IThemeEditorViewModule)Component).OpenThemeEditorOnSourceESpace -= value;
    }

    public event ThemeEditorViewUndoResetStylesClickEventHandler UndoResetStylesClick
    {
        add => ((IThemeEditorViewModule)Component).UndoResetStylesClick += value;
        remove => ((IThemeEditorViewModule)Component).UndoResetStylesClick -= value;
    }

    // Properties delegations
    public bool IsReadOnly
    {
        // Reads and writes pass straight through to the component. A get returns whatever the
        // component holds at that moment, because the adapter caches nothing.
        get => ((IThemeEditorViewModule)Component).IsReadOnly;
        set => ((IThemeEditorViewModule)Component).IsReadOnly = value;
    }

    /// <summary>
    /// This flag and the two flags after it pass through in the same way, with no conversion or
    /// checks.
    /// </summary>
    public bool IsMobileLegacy
    {
        get => ((IThemeEditorViewModule)Component).IsMobileLegacy;
        set => ((IThemeEditorViewModule)Component).IsMobileLegacy = value;
    }

    public bool BootstrapLoginWithBackgroundColor
    {
        get => ((IThemeEditorViewModule)Component).BootstrapLoginWithBackgroundColor;
        set => ((IThemeEditorViewModule)Component).BootstrapLoginWithBackgroundColor = value;
    }

    public bool HasSplashScreen
    {
        get => ((IThemeEditorViewModule)Component).HasSplashScreen;
        set => ((IThemeEditorViewModule)Component).HasSplashScreen = value;
    }

    // Methods delegations
    public void RefreshView() => ((IThemeEditorViewModule)Component).RefreshView();

    /// <summary>
    /// Relays to the component with no arguments and no checks of its own.
    /// </summary>
    public void ClearErrorMessage() => ((IThemeEditorViewModule)Component).ClearErrorMessage();

    /// <summary>
    /// Like RefreshView and ClearErrorMessage, this returns nothing and takes no arguments, so the
    /// adapter only relays the call.
    /// </summary>
    public void StylesReset() => ((IThemeEditorViewModule)Component).StylesReset();

    #region Explicit IWebView implementation

    /// <summary>
    /// Explicit implementation: this member is reachable only through an IWebView reference, and it
    /// returns the ViewName kept by the ViewAdapter base.
    /// </summary>
    string IWebView.ViewName => ViewName;

    #endregion Explicit IWebView implementation
}
