/*
 * Hosts the theme editor as a React view built on a ThemeEditorViewModule created in the
 * constructor. Every event, flag and action here is a thin pass-through to that module. Handlers
 * are stored on the module's events, which its Properties object raises. Flags are stored on the
 * module, which reports them in its property list. The three actions go to the module, which runs
 * the matching script method. The only field the view keeps of its own is a lazily created
 * adapter.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Implements IThemeEditorViewModule by delegation, so it can stand wherever the module
    /// contract is expected while all real state lives in MainModule.
    /// </summary>
    public class ThemeEditorView : ExtendedReactView, IThemeEditorViewModule
    {
        /// <summary>
        /// Creates the ThemeEditorViewAdapter on the first read and caches it in view, so later
        /// reads return the same instance.
        /// </summary>
        public IThemeEditorView View => view ?? (view = new ThemeEditorViewAdapter(this));
        private IThemeEditorView view;

        /// <summary>
        /// Hands a new ThemeEditorViewModule to ExtendedReactView; the MainModule cast below
        /// depends on this being the module the base keeps.
        /// </summary>
        public ThemeEditorView() : base(new ThemeEditorViewModule())
        {
        }

        /// <summary>
        /// Hides the base MainModule with a typed version; if the base returned any other module
        /// type, every member here would throw InvalidCastException.
        /// </summary>
        protected ThemeEditorViewModule MainModule => (ThemeEditorViewModule)base.MainModule;

        /// <summary>
        /// Handlers go straight onto the module's event, so they run when the module's
        /// Properties.GetThemeCustomization is called; with several handlers, only the last one's
        /// return value is used.
        /// </summary>
        public event ThemeEditorViewGetThemeCustomizationEventHandler GetThemeCustomization
        {
            add => MainModule.GetThemeCustomization += value;
            remove => MainModule.GetThemeCustomization -= value;
        }

        public event ThemeEditorViewGetUpdatedResourceEventHandler GetUpdatedResource
        {
            add => MainModule.GetUpdatedResource += value;
            remove => MainModule.GetUpdatedResource -= value;
        }

        public event ThemeEditorViewPaletteFromImageUpdatedEventHandler PaletteFromImageUpdated
        {
            add => MainModule.PaletteFromImageUpdated += value;
            remove => MainModule.PaletteFromImageUpdated -= value;
        }

        public event ThemeEditorViewPaletteSelectedEventHandler PaletteSelected
        {
            add => MainModule.PaletteSelected += value;
            remove => MainModule.PaletteSelected -= value;
        }

        public event ThemeEditorViewPrimaryColorSelectedEventHandler PrimaryColorSelected
        {
            add => MainModule.PrimaryColorSelected += value;
            remove => MainModule.PrimaryColorSelected -= value;
        }

        public event ThemeEditorViewSecondaryColorSelectedEventHandler SecondaryColorSelected
        {
            add => MainModule.SecondaryColorSelected += value;
            remove => MainModule.SecondaryColorSelected -= value;
        }

        public event ThemeEditorViewBackgroundColorSelectedEventHandler BackgroundColorSelected
        {
            add => MainModule.BackgroundColorSelected += value;
            remove => MainModule.BackgroundColorSelected -= value;
        }

        public event ThemeEditorViewHeaderColorSelectedEventHandler HeaderColorSelected
        {
            add => MainModule.HeaderColorSelected += value;
            remove => MainModule.HeaderColorSelected -= value;
        }

        public event ThemeEditorViewFontSelectedEventHandler FontSelected
        {
            add => MainModule.FontSelected += value;
            remove => MainModule.FontSelected -= value;
        }

        public event ThemeEditorViewFontSizeChangedEventHandler FontSizeChanged
        {
            add => MainModule.FontSizeChanged += value;
            remove => MainModule.FontSizeChanged -= value;
        }

        public event ThemeEditorViewSpacingSelectedEventHandler SpacingSelected
        {
            add => MainModule.SpacingSelected += value;
            remove => MainModule.SpacingSelected -= value;
        }

        public event ThemeEditorViewHeaderSizeChangedEventHandler HeaderSizeChanged
        {
            add => MainModule.HeaderSizeChanged += value;
            remove => MainModule.HeaderSizeChanged -= value;
        }

        public event ThemeEditorViewBorderSelectedEventHandler BorderSelected
        {
            add => MainModule.BorderSelected += value;
            remove => MainModule.BorderSelected -= value;
        }

        public event ThemeEditorViewShadowEffectChangedEventHandler ShadowEffectChanged
        {
            add => MainModule.ShadowEffectChanged += value;
            remove => MainModule.ShadowEffectChanged -= value;
        }

        public event ThemeEditorViewLoginBackgroundColorSelectedEventHandler LoginBackgroundColorSelected
        {
            add => MainModule.LoginBackgroundColorSelected += value;
            remove => MainModule.LoginBackgroundColorSelected -= value;
        }

        public event ThemeEditorViewLoginBackgroundColorGradientSelectedEventHandler LoginBackgroundColorGradientSelected
        {
            add => MainModule.LoginBackgroundColorGradientSelected += value;
            remove => MainModule.LoginBackgroundColorGradientSelected -= value;
        }

        public event ThemeEditorViewLoginBackgroundSampleImageSelectedEventHandler LoginBackgroundSampleImageSelected
        {
            add => MainModule.LoginBackgroundSampleImageSelected += value;
            remove => MainModule.LoginBackgroundSampleImageSelected -= value;
        }

        public event ThemeEditorViewLoginBackgroundImageUploadedEventHandler LoginBackgroundImageUploaded
        {
            add => MainModule.LoginBackgroundImageUploaded += value;
            remove => MainModule.LoginBackgroundImageUploaded -= value;
        }

        public event ThemeEditorViewNativeLookAndFeelSelectedEventHandler NativeLookAndFeelSelected
        {
            add => MainModule.NativeLookAndFeelSelected += value;
            remove => MainModule.NativeLookAndFeelSelected -= value;
        }

        public event ThemeEditorViewOpenThemeEditorOnSourceESpaceEventHandler OpenThemeEditorOnSourceESpace
        {
            add => MainModule.OpenThemeEditorOnSourceESpace += value;
            remove => MainModule.OpenThemeEditorOnSourceESpace -= value;
        }

        /// <summary>
        /// As with every void event here, raising it does nothing when no handler has been added,
        /// because the module invokes it with ?.Invoke.
        /// </summary>
        public event ThemeEditorViewUndoResetStylesClickEventHandler UndoResetStylesClick
        {
            add => MainModule.UndoResetStylesClick += value;
            remove => MainModule.UndoResetStylesClick -= value;
        }

        /// <summary>
        /// The value is stored only on the module, which reports it as isReadOnly in its property
        /// list; the view keeps no copy, so reads always reflect the module's value.
        /// </summary>
        public bool IsReadOnly
        {
            get => MainModule.IsReadOnly;
            set => MainModule.IsReadOnly = value;
        }

        public bool IsMobileLegacy
        {
            get => MainModule.IsMobileLegacy;
            set => MainModule.IsMobileLegacy = value;
        }

        public bool BootstrapLoginWithBackgroundColor
        {
            get => MainModule.BootstrapLoginWithBackgroundColor;
            set => MainModule.BootstrapLoginWithBackgroundColor = value;
        }

        public bool HasSplashScreen
        {
            get => MainModule.HasSplashScreen;
            set => MainModule.HasSplashScreen = value;
        }

        /// <summary>
        /// Each of the three actions reaches the script through the module, which calls
        /// ExecutionEngine.ExecuteMethod with a fixed method name such as refreshView.
        /// </summary>
        public void RefreshView() => MainModule.RefreshView();

        public void ClearErrorMessage() => MainModule.ClearErrorMessage();

        public void StylesReset() => MainModule.StylesReset();
    }
}
