/*
 * Holds a theme editor's state in two shapes. ThemeEditorViewState is flat: every color,
 * suggestion list and login-background setting is its own field, and each color has a second
 * …FromPicker field beside it. ThemeProperties holds the same kinds of data grouped into nested
 * structs for palettes, colors, color suggestions and login background. Nothing here converts one
 * shape into the other, so a field added to one shape does not appear in the other.
 */
namespace ServiceStudio.View
{
    public struct ThemeEditorViewState
    {
        public string localESpaceName { get; set; }
        public string ownerESpaceName { get; set; }
        /// <summary>
        /// The information message uses two flags and a string, and hasError with errorMessage does
        /// the same for errors; nothing ties a flag to its text being set.
        /// </summary>
        public bool hasInformationMessage { get; set; }
        public bool hasCustomInformationMessage { get; set; }
        public bool hasStylesResetPressed { get; set; }
        public string informationMessage { get; set; }
        public bool hasError { get; set; } 
        public string errorMessage { get; set; }
        public PaletteProperties[] palettes { get; set; }
        public string paletteLabel { get; set; }
        public string[] primaryColorSuggestions { get; set; }
        public string[] backgroundColorSuggestions { get; set; }
        public string[] headerColorSuggestions { get; set; }
        /// <summary>
        /// Each color is held twice, as the chosen value and as a separate FromPicker value, and
        /// the two are not linked.
        /// </summary>
        public string primaryColor { get; set; }
        public string secondaryColor { get; set; }
        public string backgroundColor { get; set; }
        public string headerColor { get; set; }
        public string primaryColorFromPicker { get; set; }
        public string secondaryColorFromPicker { get; set; }
        public string backgroundColorFromPicker { get; set; }
        public string headerColorFromPicker { get; set; }
        public string[] fonts { get; set; }
        public string font { get; set; }
        public double fontSize { get; set; }
        public string spacing { get; set; }
        public double headerSize { get; set; }
        public string border { get; set; }
        public bool shadowEffect { get; set; }
        public string[] customResources { get; set; }
        public string[] loginBackgroundColorSuggestions { get; set; }
        public string[] loginBackgroundColorGradientSuggestions { get; set; }
        public string loginBackgroundColor { get; set; }
        public string loginBackgroundColorFromPicker { get; set; }
        public string loginBackgroundColorGradient { get; set; }
        public string loginBackgroundCurrentImagePath { get; set; }
        /// <summary>
        /// Held as a string, whereas the generation values in the widget model are doubles.
        /// </summary>
        public string loginBackgroundImageGeneration { get; set; }
        public string loginBackgroundSampleImagesNamespace { get; set; }
        public bool loginBackgroundImageIsUploaded { get; set; }
        public string[] loginBackgroundSampleImages { get; set; }
        /// <summary>
        /// Named nativeLookAndFeel here but isNativeLookAndFeelSelected in ThemeProperties, so the
        /// two shapes must be matched by meaning, not by name.
        /// </summary>
        public bool nativeLookAndFeel { get; set; }
        public bool bootstrapLoginWithBackgroundColor { get; set; }
    }

    public struct ThemeProperties
    {
        public string localESpaceName { get; set; }
        public string ownerESpaceName { get; set; }
        public bool hasUserOverridenStylesheet { get; set; }
        /// <summary>
        /// Unlike the flat state, which has a palette list and a label, this holds the selected
        /// palette itself beside the list.
        /// </summary>
        public PalettesProperties palettes { get; set; }
        public ColorsProperties colors { get; set; }
        /// <summary>
        /// Has only background and header suggestions, with no counterpart of the flat state's
        /// primaryColorSuggestions.
        /// </summary>
        public ColorSuggestionsProperties colorSuggestions { get; set; }
        /// <summary>
        /// Gradient suggestions sit at the top level here, not inside loginBackground.
        /// </summary>
        public string[] gradientSuggestions { get; set; }
        public string[] fonts { get; set; }
        public string font { get; set; }
        public double fontSize { get; set; }
        public string spacing { get; set; }
        public double headerSize { get; set; }
        public string border { get; set; }
        public bool shadowEffect { get; set; }
        public string[] customResources { get; set; }
        /// <summary>
        /// Groups the login-background fields that the flat state spreads over separate fields, but
        /// has no FromPicker color and no image generation value.
        /// </summary>
        public LoginBackgroundProperties loginBackground { get; set; }
        public bool isNativeLookAndFeelSelected { get; set; }
    }

    public struct PalettesProperties
    {
        public PaletteProperties[] palettes { get; set; }
        public PaletteProperties selected { get; set; }
    }

    /// <summary>
    /// A palette is a label with its list of color strings.
    /// </summary>
    public struct PaletteProperties
    {
        public string label { get; set; }
        public string[] colors { get; set; }
    }

    public struct GradientProperty
    {
        public string label { get; set; }
        public string gradient { get; set; }
    }

    public struct ColorsProperties
    {
        public string primaryColor { get; set; }
        public string secondaryColor { get; set; }
        public string backgroundColor { get; set; }
        public string headerColor { get; set; }
        /// <summary>
        /// A login background color is held both here and in
        /// LoginBackgroundProperties.backgroundColor, and the two fields are not linked.
        /// </summary>
        public string loginBackgroundColor { get; set; }
    }

    public struct ColorSuggestionsProperties
    {
        public string[] backgroundColorSuggestions { get; set; }
        public string[] headerColorSuggestions { get; set; }
    }

    public struct GradientSuggestionsProperties
    {
        public string[] gradientSuggestions { get; set; }
    }

    public struct LoginBackgroundProperties
    {
        public string backgroundColor { get; set; }
        public string backgroundColorGradient { get; set; }
        public string backgroundCurrentImagePath { get; set; }
        public string backgroundSampleImagesNamespace { get; set; }
        public string[] backgroundImageSamples { get; set; }
        public bool backgroundIsUploadedImage { get; set; }
    }
}
