/*
 * Contract for the theme editor module. The implementer raises two Get events for the current
 * customization and updated resources, and one event per user choice, grouped as palette,
 * typography, layout, border and effects, login screen and mobile look and feel. Other events open
 * the editor on the source eSpace and undo a styles reset. Callers set read-only and platform
 * flags and call the three methods to refresh, clear an error message or report a styles reset.
 */
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface IThemeEditorViewModule
    {
        IThemeEditorView View { get; }

        // Events
        event ThemeEditorViewGetThemeCustomizationEventHandler GetThemeCustomization;
        event ThemeEditorViewGetUpdatedResourceEventHandler GetUpdatedResource;

        // Events - Palette
        event ThemeEditorViewPaletteFromImageUpdatedEventHandler PaletteFromImageUpdated;
        event ThemeEditorViewPaletteSelectedEventHandler PaletteSelected;
        event ThemeEditorViewPrimaryColorSelectedEventHandler PrimaryColorSelected;
        event ThemeEditorViewSecondaryColorSelectedEventHandler SecondaryColorSelected;
        event ThemeEditorViewBackgroundColorSelectedEventHandler BackgroundColorSelected;
        event ThemeEditorViewHeaderColorSelectedEventHandler HeaderColorSelected;

        // Events - Typography
        event ThemeEditorViewFontSelectedEventHandler FontSelected;
        event ThemeEditorViewFontSizeChangedEventHandler FontSizeChanged;

        // Events - Layout
        event ThemeEditorViewSpacingSelectedEventHandler SpacingSelected;
        event ThemeEditorViewHeaderSizeChangedEventHandler HeaderSizeChanged;

        // Events - Border & Effects
        event ThemeEditorViewBorderSelectedEventHandler BorderSelected;
        event ThemeEditorViewShadowEffectChangedEventHandler ShadowEffectChanged;

        // Events - Login Configuration
        event ThemeEditorViewLoginBackgroundColorSelectedEventHandler LoginBackgroundColorSelected;
        /// <summary>
        /// Gradient selection has its own event, separate from the plain background color event
        /// above.
        /// </summary>
        event ThemeEditorViewLoginBackgroundColorGradientSelectedEventHandler LoginBackgroundColorGradientSelected;
        event ThemeEditorViewLoginBackgroundSampleImageSelectedEventHandler LoginBackgroundSampleImageSelected;
        /// <summary>
        /// Uploading an image is a separate event from picking a sample image.
        /// </summary>
        event ThemeEditorViewLoginBackgroundImageUploadedEventHandler LoginBackgroundImageUploaded;

        // Events - Mobile Look & Feel
        event ThemeEditorViewNativeLookAndFeelSelectedEventHandler NativeLookAndFeelSelected;

        event ThemeEditorViewOpenThemeEditorOnSourceESpaceEventHandler OpenThemeEditorOnSourceESpace;

        event ThemeEditorViewUndoResetStylesClickEventHandler UndoResetStylesClick;

        // Properties
        bool IsReadOnly { set; get; }
        bool IsMobileLegacy { set; get; }
        bool BootstrapLoginWithBackgroundColor { set; get; }
        bool HasSplashScreen { set; get; }

        void RefreshView();

        void ClearErrorMessage();

        void StylesReset();
    }
}
