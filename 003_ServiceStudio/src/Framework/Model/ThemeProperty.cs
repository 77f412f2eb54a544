namespace ServiceStudio.Framework.Model
{
    /// <summary>
    /// Theme settings that can be read or set by name.
    /// </summary>
    public enum ThemeProperty
    {
        AppPrimaryColor,
        PrimaryColor,
        SecondaryColor,
        BackgroundColor,
        HeaderColor,
        Palette,
        CustomPaletteColors,
        Font,
        FontSize,
        FontBoldResource,
        FontRegularResource,
        Spacing,
        HeaderSize,
        Border,
        ShadowEffectEnabled,
        LoginBackgroundColor,
        LoginBackgroundGradient,
        LoginBackgroundImageRuntimePath,
        LoginBackgroundSelectedSamplePath,
        NativeLookAndFeelSelected,
        CreatedWithoutCustomCSS
    }
}
