/*
 * Names the settings of a theme. No member has an explicit number, so each value is its position
 * counted from zero: AppPrimaryColor is 0 and CreatedWithoutCustomCSS is 20.
 */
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
        CreatedWithoutCustomCSS,
        // chosen: the tree holds no value for this
        AdditionalFonts,
        AdditionalFontsRuntimeValue,
        /// <summary>
        /// BaseColor has value 23, so adding or removing a member anywhere above it shifts this
        /// value and every one after it.
        /// </summary>
        BaseColor,
        BodyBackgroundColor,
        BorderRadiusMode,
        ColorMode,
        ColorPalette,
        ColorPaletteCustomValue,
        FontFamily,
        HeaderHeight,
        MenuColor,
        NavBarBackgroundColor,
        ShadowSupport,
        SizeFont,
        SpacingSize,
        SplashScreenBackgroundColor,
        SplashScreenBackgroundColorGradient,
        SplashScreenBackgroundImage,
        SplashScreenBackgroundImageFileName,
        /// <summary>
        /// UseNativeLookAndFeel, the last member, has value 40.
        /// </summary>
        UseNativeLookAndFeel
    }
}
