/*
 * Backs the theme editor view on the .NET side and links the host with the view's script.
 * Properties, created by CreateNativeObject, turns calls on its methods into raises of the module
 * events of the same name, so handlers attached here or through ThemeEditorView run. The four
 * flags are reported as camelCase pairs in PropertiesValues. Host actions travel the other way as
 * named script methods run by ExecutionEngine. Events, the event declarations, IProperties and
 * Properties list the same 21 entries in the same order.
 */
using System.Collections.Generic;

using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IThemeEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IThemeEditorViewModule
    {
    }

    /// <summary>
    /// Holds every handler and flag for the theme editor; ThemeEditorView and the adapter built by
    /// GetViewAdapter both work against this one instance.
    /// </summary>
    public class ThemeEditorViewModule : ViewModuleContainer, IThemeEditorViewModuleReact
    {
        /// <summary>
        /// Always asks for an empty view name, but if GetViewAdapter already ran with another name,
        /// that cached adapter is returned instead.
        /// </summary>
        public virtual IThemeEditorView View => GetViewAdapter("");

        /// <summary>
        /// The first call creates the adapter with the given name and caches it, and later calls
        /// ignore viewName; for example, GetViewAdapter("a") followed by GetViewAdapter("b") both
        /// yield the adapter built with "a".
        /// </summary>
        internal IThemeEditorView GetViewAdapter(string viewName) =>
            view ?? (view = new ThemeEditorViewAdapter(this, viewName));

        private IThemeEditorView view;

        /// <summary>
        /// Raised by the Properties methods below; adding a handler here is the same as adding it
        /// through ThemeEditorView, whose accessors forward to these events.
        /// </summary>
        public event ThemeEditorViewGetThemeCustomizationEventHandler GetThemeCustomization;
        public event ThemeEditorViewGetUpdatedResourceEventHandler GetUpdatedResource;
        public event ThemeEditorViewPaletteFromImageUpdatedEventHandler PaletteFromImageUpdated;
        public event ThemeEditorViewPaletteSelectedEventHandler PaletteSelected;
        public event ThemeEditorViewPrimaryColorSelectedEventHandler PrimaryColorSelected;
        public event ThemeEditorViewSecondaryColorSelectedEventHandler SecondaryColorSelected;
        public event ThemeEditorViewBackgroundColorSelectedEventHandler BackgroundColorSelected;
        public event ThemeEditorViewHeaderColorSelectedEventHandler HeaderColorSelected;
        public event ThemeEditorViewFontSelectedEventHandler FontSelected;
        public event ThemeEditorViewFontSizeChangedEventHandler FontSizeChanged;
        public event ThemeEditorViewSpacingSelectedEventHandler SpacingSelected;
        public event ThemeEditorViewHeaderSizeChangedEventHandler HeaderSizeChanged;
        public event ThemeEditorViewBorderSelectedEventHandler BorderSelected;
        public event ThemeEditorViewShadowEffectChangedEventHandler ShadowEffectChanged;
        public event ThemeEditorViewLoginBackgroundColorSelectedEventHandler LoginBackgroundColorSelected;
        public event ThemeEditorViewLoginBackgroundColorGradientSelectedEventHandler LoginBackgroundColorGradientSelected;
        public event ThemeEditorViewLoginBackgroundSampleImageSelectedEventHandler LoginBackgroundSampleImageSelected;
        public event ThemeEditorViewLoginBackgroundImageUploadedEventHandler LoginBackgroundImageUploaded;
        public event ThemeEditorViewNativeLookAndFeelSelectedEventHandler NativeLookAndFeelSelected;
        public event ThemeEditorViewOpenThemeEditorOnSourceESpaceEventHandler OpenThemeEditorOnSourceESpace;
        public event ThemeEditorViewUndoResetStylesClickEventHandler UndoResetStylesClick;
        /// <summary>
        /// Plain stored flags; setting one only changes what PropertiesValues reports the next time
        /// it is read.
        /// </summary>
        public bool IsReadOnly { get; set; }
        public bool IsMobileLegacy { get; set; }
        public bool BootstrapLoginWithBackgroundColor { get; set; }
        public bool HasSplashScreen { get; set; }

        /// <summary>
        /// Runs the script method named by the string; the name is not checked at compile time, so
        /// it must match the script's method exactly.
        /// </summary>
        public void RefreshView() => ExecutionEngine.ExecuteMethod(this, "refreshView");

        public void ClearErrorMessage() => ExecutionEngine.ExecuteMethod(this, "clearErrorMessage");

        public void StylesReset() => ExecutionEngine.ExecuteMethod(this, "stylesReset");

        /// <summary>
        /// Path of the generated script bundle that holds the script half of this module.
        /// </summary>
        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/ThemeEditor.view.js";

        protected override string NativeObjectName => "ThemeEditorView";

        protected override string ModuleName => "ThemeEditor.view";

        /// <summary>
        /// Each call makes a new Properties bound to this module, so every native object routes
        /// back to the same events.
        /// </summary>
        protected override object CreateNativeObject() => new Properties(this);

        /// <summary>
        /// Builds a new array on every read. Each entry is the camelCase form of an event and
        /// Properties method, for example fontSizeChanged for FontSizeChanged, so a new event needs
        /// an entry here too.
        /// </summary>
        protected override string[] Events => new string[] {
                "getThemeCustomization"
            ,    "getUpdatedResource"
            ,    "paletteFromImageUpdated"
            ,    "paletteSelected"
            ,    "primaryColorSelected"
            ,    "secondaryColorSelected"
            ,    "backgroundColorSelected"
            ,    "headerColorSelected"
            ,    "fontSelected"
            ,    "fontSizeChanged"
            ,    "spacingSelected"
            ,    "headerSizeChanged"
            ,    "borderSelected"
            ,    "shadowEffectChanged"
            ,    "loginBackgroundColorSelected"
            ,    "loginBackgroundColorGradientSelected"
            ,    "loginBackgroundSampleImageSelected"
            ,    "loginBackgroundImageUploaded"
            ,    "nativeLookAndFeelSelected"
            ,    "openThemeEditorOnSourceESpace"
            ,    "undoResetStylesClick"
        };

        /// <summary>
        /// Rebuilt on each read from the current flags; for example, IsReadOnly true with the rest
        /// false gives isReadOnly true, isMobileLegacy false, bootstrapLoginWithBackgroundColor
        /// false and hasSplashScreen false.
        /// </summary>
        protected override KeyValuePair<string, object>[] PropertiesValues =>
            new KeyValuePair<string, object>[] {
            new KeyValuePair<string, object>("isReadOnly", IsReadOnly)            ,    new KeyValuePair<string, object>("isMobileLegacy", IsMobileLegacy)            ,    new KeyValuePair<string, object>("bootstrapLoginWithBackgroundColor", BootstrapLoginWithBackgroundColor)            ,    new KeyValuePair<string, object>("hasSplashScreen", HasSplashScreen)        };

        /// <summary>
        /// Private, so only this module can create it; the Owner reference is its only state.
        /// </summary>
        private class Properties : IProperties
        {
            protected ThemeEditorViewModule Owner { get; }

            public Properties(ThemeEditorViewModule owner)
            {
                Owner = owner;
            }
            
            /// <summary>
            /// With no handler, returns default(ThemeProperties). With several handlers, the
            /// multicast delegate returns only the last handler's result, and a null result also
            /// falls back to the default.
            /// </summary>
            public ThemeProperties GetThemeCustomization() =>
                    Owner.GetThemeCustomization?.Invoke()
                    ?? default(ThemeProperties)
                ;
            /// <summary>
            /// Returns null when no handler is attached or the handler returns null.
            /// </summary>
            public string GetUpdatedResource() =>
                    Owner.GetUpdatedResource?.Invoke()
                    ?? default(string)
                ;
            /// <summary>
            /// Void callbacks use ?.Invoke, so with no handler the call does nothing instead of
            /// throwing NullReferenceException; exceptions thrown by handlers still reach the
            /// caller.
            /// </summary>
            public void PaletteFromImageUpdated(string[] customPalette) =>
                    Owner.PaletteFromImageUpdated?.Invoke(customPalette)
                ;
            public void PaletteSelected(string paletteLabel, ColorsProperties colors) =>
                    Owner.PaletteSelected?.Invoke(paletteLabel, colors)
                ;
            public void PrimaryColorSelected(string color) =>
                    Owner.PrimaryColorSelected?.Invoke(color)
                ;
            public void SecondaryColorSelected(string color) =>
                    Owner.SecondaryColorSelected?.Invoke(color)
                ;
            public void BackgroundColorSelected(string color) =>
                    Owner.BackgroundColorSelected?.Invoke(color)
                ;
            public void HeaderColorSelected(string color) =>
                    Owner.HeaderColorSelected?.Invoke(color)
                ;
            public void FontSelected(string font) =>
                    Owner.FontSelected?.Invoke(font)
                ;
            /// <summary>
            /// Sizes arrive as doubles and reach handlers unrounded and unchecked.
            /// </summary>
            public void FontSizeChanged(double fontSize) =>
                    Owner.FontSizeChanged?.Invoke(fontSize)
                ;
            public void SpacingSelected(string spacing) =>
                    Owner.SpacingSelected?.Invoke(spacing)
                ;
            public void HeaderSizeChanged(double headerSize) =>
                    Owner.HeaderSizeChanged?.Invoke(headerSize)
                ;
            public void BorderSelected(string border) =>
                    Owner.BorderSelected?.Invoke(border)
                ;
            public void ShadowEffectChanged(bool enabled) =>
                    Owner.ShadowEffectChanged?.Invoke(enabled)
                ;
            public void LoginBackgroundColorSelected(string color) =>
                    Owner.LoginBackgroundColorSelected?.Invoke(color)
                ;
            public void LoginBackgroundColorGradientSelected(string gradient) =>
                    Owner.LoginBackgroundColorGradientSelected?.Invoke(gradient)
                ;
            public void LoginBackgroundSampleImageSelected(string imagePath) =>
                    Owner.LoginBackgroundSampleImageSelected?.Invoke(imagePath)
                ;
            /// <summary>
            /// Both strings reach handlers as received, with no decoding or validation here.
            /// </summary>
            public void LoginBackgroundImageUploaded(string imageData, string imageName) =>
                    Owner.LoginBackgroundImageUploaded?.Invoke(imageData, imageName)
                ;
            public void NativeLookAndFeelSelected(bool arg) =>
                    Owner.NativeLookAndFeelSelected?.Invoke(arg)
                ;
            public void OpenThemeEditorOnSourceESpace() =>
                    Owner.OpenThemeEditorOnSourceESpace?.Invoke()
                ;
            public void UndoResetStylesClick() =>
                    Owner.UndoResetStylesClick?.Invoke()
                ;
        }

        /// <summary>
        /// Lists the members Properties must provide; its methods and their order mirror the Events
        /// array and the event declarations.
        /// </summary>
        internal interface IProperties
        {
            ThemeProperties GetThemeCustomization();
            string GetUpdatedResource();
            void PaletteFromImageUpdated(string[] customPalette);
            void PaletteSelected(string paletteLabel, ColorsProperties colors);
            void PrimaryColorSelected(string color);
            void SecondaryColorSelected(string color);
            void BackgroundColorSelected(string color);
            void HeaderColorSelected(string color);
            void FontSelected(string font);
            void FontSizeChanged(double fontSize);
            void SpacingSelected(string spacing);
            void HeaderSizeChanged(double headerSize);
            void BorderSelected(string border);
            void ShadowEffectChanged(bool enabled);
            void LoginBackgroundColorSelected(string color);
            void LoginBackgroundColorGradientSelected(string gradient);
            void LoginBackgroundSampleImageSelected(string imagePath);
            void LoginBackgroundImageUploaded(string imageData, string imageName);
            void NativeLookAndFeelSelected(bool arg);
            void OpenThemeEditorOnSourceESpace();
            void UndoResetStylesClick();
        }
    }
}
