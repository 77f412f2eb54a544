/*
 * Edits a theme's style customization. It reads the theme's stored values into a
 * StyleSheetGenerator.StyleDefinition and answers the view's requests for current settings,
 * palettes and resources. It turns each view change event into theme value writes plus matching
 * StyleDefinition updates, wrapped in an action handed to the abstract ShowConfirmationPrompt, so
 * subclasses decide when that action runs. Reads walk the base-theme chain nearest theme first,
 * while writes only touch the edited theme. initialLocalStyle is the shared working state that
 * handlers mutate, LoadThemeSettings replaces and RegenerateStyleSheet applies, and a change in
 * the theme's view generation reloads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Model;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using TextSelection = ServiceStudio.Presenter.TextSelection;
using Image = ServiceStudio.Model.Image;

/// <summary>
/// Theme Editor Presenter for components that are defined in the Assembly associated with this class.
/// </summary>
internal abstract class ThemeEditorPresenter : AbstractEditorPresenter, IThemeEditorPresenter, IPendingStateProvider
{
    /// <summary>
    /// Size that UpdatePaletteSuggestions pads an extracted color list up to, so a custom palette
    /// carries as many colors as each built-in palette; GetCanvasColorPalettes separately expects
    /// four colors after the label.
    /// </summary>
    private const int NumberOfColors = 4;
    private const string BackgroundSamplesNamespaceUrl = ".Images.ThemeEditorSamples.";
    private const string CustomResourcesNamespaceLocation = ".Resources.ThemeEditor.";
    private const string ValueChangedEventName = "Theme Editor Value Changed";


    /// <summary>
    /// True when the edited theme is an ITopLevelReferenceElement. It is pushed to the view, makes
    /// CanResetStyles false, and matches the only case in which OpenSourceThemeEditor does
    /// anything.
    /// </summary>
    protected readonly bool isReadOnly;
    protected ITheme theme;
    /// <summary>
    /// Theme view generation seen at the last load. InnerRefreshView compares it with the theme's
    /// current generation and reloads settings only when they differ.
    /// </summary>
    protected long lastViewGeneration;
    /// <summary>
    /// Raw flag behind StylesReset2; set it through that property so CanResetStylesChanged
    /// subscribers are notified.
    /// </summary>
    protected bool IsStylesReset;

    /// <summary>
    /// Built once for the type from the built-in palette table; GetCanvasColorPalettes starts from
    /// this list and may append the theme's custom palette.
    /// </summary>
    private static readonly IEnumerable<PaletteProperties> DefaultColorPalettes = GetDefaultColorPalettes();
    /// <summary>
    /// Manifest resource names of the bundled login background samples, with the assembly name
    /// stripped; null when no executing assembly is found.
    /// </summary>
    private static readonly string[]? BackgroundSampleImages = GetSampleImagePaths();

    private readonly Assembly assembly;
    private readonly SegmentationKind eSpaceKind;
    /// <summary>
    /// Source of the theme's base color table (primary, secondary, grays, white, black and so on)
    /// used as fallbacks and for suggestion arrays.
    /// </summary>
    private readonly ThemeUtils themeUtils;
    private readonly IThemeEditorView view;
    /// <summary>
    /// Filled once in the constructor with one behavior stylesheet name per theme in the hierarchy,
    /// root theme first, and sent to the view in ThemeProperties.
    /// </summary>
    private readonly string[] customResources;
    /// <summary>
    /// Whether the theme inherits the default theme; it is passed to every StyleSheetGenerator call
    /// and changes which view flags are set.
    /// </summary>
    private readonly bool isThemeV2;
    /// <summary>
    /// Working style definition for the edited theme. Every confirmed change handler writes into it
    /// next to the matching theme value, RegenerateStyleSheet applies it, and the close telemetry
    /// reports it as the current values. Several fields are reused for other purposes: ShadowSize
    /// holds the header height, TextColor the login background color, FontName the gradient and
    /// FontStack the background image runtime path.
    /// </summary>
    private StyleSheetGenerator.StyleDefinition initialLocalStyle;
    /// <summary>
    /// Behavior stylesheet name of the edited theme, refreshed by RegenerateStyleSheet and returned
    /// to the view by GetUpdatedResource; empty until the first regeneration.
    /// </summary>
    private string behaviorStyleSheet;
    /// <summary>
    /// Palette currently shown as selected; set by GetThemeProperties and by a confirmed palette
    /// choice, and read by the close telemetry.
    /// </summary>
    private PaletteProperties selectedPalette;
    /// <summary>
    /// Last background image name or sample path applied, used by
    /// LoginBackgroundSampleImageSelected to skip a prompt when the same sample is picked again;
    /// RemoveBackgroundImage resets it to empty.
    /// </summary>
    private string? initialBackgroundImagePath;
    /// <summary>
    /// Built-in palettes plus the theme's custom palette when one is stored; recomputed on each
    /// GetThemeProperties call so a newly saved custom palette shows up.
    /// </summary>
    private IEnumerable<PaletteProperties> canvasPalettes;
    /// <summary>
    /// Deep copy of the style loaded at construction, kept unchanged so SendCloseTelemetry can
    /// compare the starting values with initialLocalStyle.
    /// </summary>
    private readonly StyleSheetGenerator.StyleDefinition initialMergedStyle;
    /// <summary>
    /// Background image kind at construction, compared on close with the kind returned then by
    /// GetBackgroundImageKind.
    /// </summary>
    private readonly string initialBackgroundImageKind;
    /// <summary>
    /// Copy of the palette selected the first time GetThemeProperties ran; stays default, with null
    /// colors, if the view never requested the properties.
    /// </summary>
    private PaletteProperties initialPaletteProperties;
    private string[] initialBackgroundColorSuggestions;
    private string[] initialHeaderColorSuggestions;
    /// <summary>
    /// Backing delegate for CanResetStylesChanged, raised by StylesReset2 and by
    /// UndoResetStylesClick.
    /// </summary>
    private Action? canResetStylesChanged;

    /// <summary>
    /// Receives a change name, the action that performs the change, whether it affects resources
    /// (true for palette-from-image, login background, native look and feel and reset) and whether
    /// it is a reset; whether and when applyChange runs is up to the derived class.
    /// </summary>
    protected abstract void ShowConfirmationPrompt(string changeName, Action applyChange, bool affectsResources = false, bool isReset = false);

    public ThemeEditorPresenter(string title, IPresenter parentPresenter, ITheme theme, IThemeEditorView view)
        : base(title, parentPresenter, MergeContext.None, view)
    {
        this.view = view;
        this.theme = theme;

        // The segmentation kind of the owning eSpace decides which segment-specific styles
        // StyleSheetGenerator applies and is sent with telemetry.
        eSpaceKind = Aggregator.OwnerESpace.ESpaceType;
        isThemeV2 = ThemeUtils.InheritsDefaultTheme(theme);
        themeUtils = new ThemeUtils(theme, eSpaceKind);
        lastViewGeneration = theme.AsAbstractObject.ViewGeneration;

        // LoadThemeSettings must run before GetCanvasColorPalettes and the deep clone, because the
        // clone snapshots the style it builds; it also assigns initialLocalStyle itself, so this
        // assignment stores the same object.
        initialLocalStyle = LoadThemeSettings();
        canvasPalettes = GetCanvasColorPalettes();
        initialMergedStyle = StyleSheetGenerator.StyleDefinition.DeepClone(initialLocalStyle);
        // Captured before any edit so the close telemetry can report whether the background image
        // kind changed during the session.
        initialBackgroundImageKind = GetBackgroundImageKind();
        customResources = GetCustomResources();
        behaviorStyleSheet = string.Empty;

        // Assigned after GetCustomResources, which does not need it; GetLocalResource,
        // LoadCustomFonts and GetThemeProperties all read from this assembly's manifest resources.
        assembly = Assembly.GetExecutingAssembly();

        isReadOnly = theme is ITopLevelReferenceElement;

        this.view.IsReadOnly = isReadOnly;
        // Mobile legacy mode applies only to mobile eSpaces whose theme does not inherit the
        // default theme.
        this.view.IsMobileLegacy = Aggregator.OwnerESpace.IsMobileEspace && !isThemeV2;
        this.view.BootstrapLoginWithBackgroundColor = Aggregator.OwnerESpace.IsNewRuntime && isThemeV2;
        this.view.HasSplashScreen = Aggregator.OwnerESpace.IsNewRuntime;
        // Each view event is wired to one private handler below; the view pulls data through
        // GetThemeCustomization, GetUpdatedResource and CustomResourceRequested and pushes user
        // choices through the rest.
        this.view.GetThemeCustomization += GetThemeProperties;
        this.view.GetUpdatedResource += GetUpdatedResource;
        this.view.PaletteFromImageUpdated += UpdatePaletteSuggestions;
        this.view.PaletteSelected += PaletteSelected;
        this.view.PrimaryColorSelected += PrimaryColorSelected;
        this.view.SecondaryColorSelected += SecondaryColorSelected;
        this.view.BackgroundColorSelected += BackgroundColorSelected;
        this.view.HeaderColorSelected += HeaderColorSelected;
        this.view.FontSelected += FontSelected;
        this.view.FontSizeChanged += FontSizeSelected;
        this.view.SpacingSelected += SpacingSelected;
        this.view.HeaderSizeChanged += HeaderSizeSelected;
        this.view.BorderSelected += BorderSelected;
        this.view.ShadowEffectChanged += ShadowChanged;
        this.view.LoginBackgroundColorSelected += LoginBackgroundColorSelected;
        this.view.LoginBackgroundImageUploaded += LoginBackgroundImageUploaded;
        this.view.LoginBackgroundSampleImageSelected += LoginBackgroundSampleImageSelected;
        this.view.LoginBackgroundColorGradientSelected += LoginBackgroundColorGradientSelected;
        this.view.NativeLookAndFeelSelected += NativeLookAndFeelSelected;
        view.CustomResourceRequested += CustomResourceRequested;
        this.view.OpenThemeEditorOnSourceESpace += OpenSourceThemeEditor;
        this.view.KeyPressed += OnKeyPressed;
        this.view.UndoResetStylesClick += UndoResetStylesClick;
    }

    /// <summary>
    /// Exposes the private delegate with explicit accessors so StylesReset2 and
    /// UndoResetStylesClick can raise it directly.
    /// </summary>
    public event Action? CanResetStylesChanged
    {
        add => canResetStylesChanged += value;
        remove => canResetStylesChanged -= value;
    }

    /// <summary>
    /// Reset is offered only for editable themes that are not already in the reset state.
    /// </summary>
    public bool CanResetStyles => !isReadOnly && !IsStylesReset;

    protected bool StylesReset2
    {
        get => IsStylesReset;
        set
        {
            // Assigning the same value again does nothing, so listeners hear only real transitions
            // between reset and not reset.
            if (IsStylesReset == value)
            {
                return;
            }

            IsStylesReset = value;
            canResetStylesChanged?.Invoke();
        }
    }

    #region IEditorPresenter
    protected override void InnerRefreshView()
    {
        // A different view generation means the theme changed since the last load, for example
        // after an undo, so the style is reloaded from the theme, the view redraws and the reset
        // flag clears. An unchanged generation skips all of this and only runs the base refresh.
        if (lastViewGeneration != theme.AsAbstractObject.ViewGeneration)
        {
            lastViewGeneration = theme.AsAbstractObject.ViewGeneration;
            initialLocalStyle = LoadThemeSettings();
            view.RefreshView();
            StylesReset2 = false;
        }

        base.InnerRefreshView();
    }

    public override AbstractObject ObjectInEdition => theme.AsAbstractObject;

    /// <summary>
    /// Theme editing has no text selection: the getter always returns null and the setter ignores
    /// its value.
    /// </summary>
    public override TextSelection? TextSelection
    {
        get => null;
        set { }
    }
    #endregion

    /// <summary>
    /// Returns the value of the nearest theme in the base chain that defines propName, starting
    /// with the edited theme itself; defaultValue only when no theme in the chain has it.
    /// GetThemeHierarchy lists root first, so Reverse puts the edited theme first.
    /// </summary>
    internal string? GetInheritedThemeValue(string propName, string? defaultValue)
    {
        foreach (var theme in GetThemeHierarchy().Reverse())
        {
            if (theme.TryToGetThemeValue(propName) is { } customValue)
            {
                return customValue;
            }
        }

        return defaultValue;
    }

    private void DeleteUserStylesheet()
    {
        // Snapshot into an array so deleting values does not alter the sequence being iterated.
        var themeValuesToDelete = theme.ThemeStyleValues.ToArray();

        if (themeValuesToDelete.IsNullOrEmpty())
        {
            return;
        }

        foreach (var item in themeValuesToDelete)
        {
            item.Delete();
        }
    }

    /// <summary>
    /// Applies initialLocalStyle to the theme's generated stylesheet, then replaces every
    /// Environment.NewLine in the generated text with a resource string, and finally records the
    /// behavior stylesheet name handed to the view.
    /// </summary>
    protected void RegenerateStyleSheet()
    {
        StyleSheetGenerator.ApplyThemeStyleSheet(theme, initialLocalStyle, eSpaceKind, isThemeV2);
        ((IObjectWithWebStyleSheet)theme).StyleSheet.GeneratedEffectiveValue = ((IObjectWithWebStyleSheet)theme).StyleSheet.GeneratedEffectiveValue.Replace(Environment.NewLine, StringResources.LookupString(89218));

        behaviorStyleSheet = GenerateBehaviorStyleSheetText(theme.Name);
    }

    protected void ClearViewError()
    {
        view.ClearErrorMessage();
    }

    /// <summary>
    /// One entry per theme in the hierarchy, in GetThemeHierarchy order: root base theme first,
    /// edited theme last.
    /// </summary>
    private string[] GetCustomResources()
    {
        return GetThemeHierarchy()
                    .Select(theme => GenerateBehaviorStyleSheetText(theme.Name))
                    .ToArray();
    }

    /// <summary>
    /// Walks BaseTheme links from the edited theme, stopping at null or at a Key already collected
    /// so a cyclic base chain cannot loop forever. For A based on B based on C the list is A, B, C
    /// and the method returns C, B, A.
    /// </summary>
    private IEnumerable<ITheme> GetThemeHierarchy()
    {
        var themes = new List<ITheme>();
        var currentTheme = this.theme;
        while (currentTheme != null)
        {
            if (themes.Any(theme => theme.Key == currentTheme.Key))
            {
                break;
            }

            themes.Add(currentTheme);
            currentTheme = currentTheme.BaseTheme;
        }

        return Enumerable.Reverse(themes.ToArray());
    }

    /// <summary>
    /// Behavior stylesheet name is the theme name followed by a fixed suffix; GetStyleSheetBytes
    /// later matches the file name without extension against theme names.
    /// </summary>
    private string GenerateBehaviorStyleSheetText(string themeName)
    {
        return themeName + StringResources.LookupString(89216);
    }

    private string GetDefaultThemeEditorBackgroundImagesNamespace()
    {
        return typeof(WebThemeEditor).Namespace + StringResources.LookupString(89243) + typeof(WebThemeEditor).Name;
    }

    /// <summary>
    /// Builds a fresh style from values stored on the edited theme only, not inherited ones, stores
    /// it in initialLocalStyle and returns it. Missing values keep the StyleDefinition defaults,
    /// and unparsable enum text leaves the enum's default because TryParse results are ignored.
    /// </summary>
    internal StyleSheetGenerator.StyleDefinition LoadThemeSettings()
    {
        initialLocalStyle = new StyleSheetGenerator.StyleDefinition();
        initialLocalStyle.BaseColor = theme.TryToGetThemeValue(ThemeProperty.PrimaryColor.ToString());
        initialLocalStyle.SecondaryColor = theme.TryToGetThemeValue(ThemeProperty.SecondaryColor.ToString());
        initialLocalStyle.AlternateColor = theme.TryToGetThemeValue(ThemeProperty.BodyBackgroundColor.ToString());
        initialLocalStyle.AccentColor = theme.TryToGetThemeValue(ThemeProperty.NavBarBackgroundColor.ToString());

        var fontFamily = theme.TryToGetThemeValue(ThemeProperty.FontFamily.ToString());
        if (fontFamily is not null)
        {
            // A fixed substring is removed from the stored font name before parsing it as a
            // FontFamily member; a failed parse yields the default member.
            Enum.TryParse(fontFamily.Replace(StringResources.LookupString(89241), ""), out StyleSheetGenerator.FontFamily selectedFontFamily);
            initialLocalStyle.FontSelection = selectedFontFamily;
        }

        var fontSize = theme.TryToGetThemeValue(ThemeProperty.SizeFont.ToString());
        if (fontSize is not null)
        {
            initialLocalStyle.FontSize = Convert.ToDouble(fontSize);
        }

        var headerSize = theme.TryToGetThemeValue(ThemeProperty.HeaderHeight.ToString());
        if (headerSize is not null)
        {
            // The header height is kept in ShadowSize; HeaderSizeSelected writes the same field,
            // and the close telemetry reports it under the header size key.
            initialLocalStyle.ShadowSize = Convert.ToDouble(headerSize);
        }

        var spacing = theme.TryToGetThemeValue(ThemeProperty.SpacingSize.ToString());
        if (spacing is not null)
        {
            Enum.TryParse(spacing, out StyleSheetGenerator.Spacing selectedSpacing);
            initialLocalStyle.SpacingLevel = selectedSpacing;
        }

        var border = theme.TryToGetThemeValue(ThemeProperty.BorderRadiusMode.ToString());
        if (border is not null) 
        {
            // Border parsing ignores case, unlike the spacing and font parsing above.
            Enum.TryParse(border, true, out StyleSheetGenerator.Border selectedBorder);
            initialLocalStyle.BorderKind = selectedBorder;
        }

        var shadowEffect = theme.TryToGetThemeValue(ThemeProperty.ShadowSupport.ToString());
        if (shadowEffect is not null)
        {
            // Convert.ToBoolean accepts only true or false in any casing and throws on other text.
            initialLocalStyle.IsEnabled = Convert.ToBoolean(shadowEffect);
        }

        var useNativeLookAndFeel = theme.TryToGetThemeValue(ThemeProperty.UseNativeLookAndFeel.ToString());
        if (useNativeLookAndFeel is not null)
        {
            initialLocalStyle.IsCustomized = Convert.ToBoolean(useNativeLookAndFeel);
        }

        // The three login background values reuse TextColor, FontName and FontStack;
        // DeleteUnusedBackgroundImage later reads FontStack as the image runtime path.
        initialLocalStyle.TextColor = theme.TryToGetThemeValue(ThemeProperty.SplashScreenBackgroundColor.ToString());
        initialLocalStyle.FontName = theme.TryToGetThemeValue(ThemeProperty.SplashScreenBackgroundColorGradient.ToString());
        initialLocalStyle.FontStack = theme.TryToGetThemeValue(ThemeProperty.SplashScreenBackgroundImage.ToString());
        // Segment-specific adjustments are applied last so they see every value loaded above.
        StyleSheetGenerator.ApplyStyleForSegment(initialLocalStyle, eSpaceKind, isThemeV2);

        return initialLocalStyle;
    }

    public override int HelpId => 30255;

    /// <summary>
    /// Builds the full snapshot the view renders. Each color starts from the theme color table, is
    /// replaced by the nearest inherited theme value and lowercased; the palette comes from the
    /// inherited palette label or else the palette containing the primary color. Colors still
    /// missing are filled from the palette and from suggestion arrays, and every other setting
    /// falls back to a fixed default.
    /// </summary>
    private ThemeProperties GetThemeProperties()
    {
        var colorPallete = themeUtils.GetThemeColors();
        colorPallete.TryGetValue(ColorTag.Primary, out var primaryColorValue);
        colorPallete.TryGetValue(ColorTag.Secondary, out var secondaryColorValue);
        colorPallete.TryGetValue(ColorTag.Background, out var backgroundColorValue);
        colorPallete.TryGetValue(ColorTag.Header, out var headerColorValue);
        colorPallete.TryGetValue(ColorTag.LoginBackgroundColor, out var loginBackgroundColorValue);

        var hasOverridenStyles = themeUtils.UserHasOverridenThemeStyles();

        // Lowercasing keeps colors comparable with palette entries, which TryGetPaletteProperties
        // also matches in lower case.
        primaryColorValue = GetInheritedThemeValue(ThemeProperty.PrimaryColor.ToString(), primaryColorValue)?.ToLower();
        secondaryColorValue = GetInheritedThemeValue(ThemeProperty.SecondaryColor.ToString(), secondaryColorValue)?.ToLower();
        backgroundColorValue = GetInheritedThemeValue(ThemeProperty.BodyBackgroundColor.ToString(), backgroundColorValue)?.ToLower();
        headerColorValue = GetInheritedThemeValue(ThemeProperty.NavBarBackgroundColor.ToString(), headerColorValue)?.ToLower();
        loginBackgroundColorValue = GetInheritedThemeValue(ThemeProperty.SplashScreenBackgroundColor.ToString(), loginBackgroundColorValue)?.ToLower();

        // Recomputed here so a custom palette saved since construction, through
        // UpdatePaletteSuggestions, is offered.
        canvasPalettes = GetCanvasColorPalettes();
        // Gives the palette containing the primary color, or the first canvas palette when the
        // primary color is null or not in any palette; that label is only the fallback for the
        // stored palette label.
        TryGetPaletteProperties(primaryColorValue, out var paletteProperties);
        var paletteLabel = GetInheritedThemeValue(ThemeProperty.ColorPalette.ToString(), paletteProperties.label);
        selectedPalette = GetPalettePropertiesByLabel(paletteLabel);

        // A label that matches no palette returns the default struct, and a palette with no colors
        // is also unusable, so both fall back to the palette found from the primary color.
        if (selectedPalette.Equals(default(PaletteProperties)) || selectedPalette.colors.IsEmpty())
        {
            selectedPalette = paletteProperties;
        }

        // Copied once per call so the close telemetry can show which palette was selected when the
        // view loaded.
        initialPaletteProperties = new PaletteProperties() { label = selectedPalette.label, colors = selectedPalette.colors };

        // Example: with no stored primary or secondary color and palette colors p0..p3, primary
        // becomes p0 and secondary p1.
        primaryColorValue ??= selectedPalette.colors[0];
        secondaryColorValue ??= selectedPalette.colors[1];
        // Both suggestion arrays are built from the palette's first color and stored as the
        // initial suggestions reported on close.
        initialBackgroundColorSuggestions = GetBackgroundColorSuggestions(colorPallete, selectedPalette.colors.First());
        initialHeaderColorSuggestions = GetHeaderColorSuggestions(colorPallete, selectedPalette.colors.First());

        // Index 1 of the background suggestions is the light gray variant and index 0 of the
        // header suggestions is the white variant, following the array order in those two methods.
        backgroundColorValue ??= initialBackgroundColorSuggestions[1];
        headerColorValue ??= initialHeaderColorSuggestions[0];
        // Login background falls back to the final primary color, which at this point is never
        // null.
        loginBackgroundColorValue ??= primaryColorValue;

        var palettes = new PalettesProperties
        {
            palettes = canvasPalettes.ToArray(),
            selected = selectedPalette
        };

        var colors = new ColorsProperties
        {
            primaryColor = primaryColorValue,
            secondaryColor = secondaryColorValue,
            backgroundColor = backgroundColorValue,
            headerColor = headerColorValue,
            loginBackgroundColor = loginBackgroundColorValue,
        };

        var colorSuggestions = new ColorSuggestionsProperties
        {
            backgroundColorSuggestions = initialBackgroundColorSuggestions,
            headerColorSuggestions = initialHeaderColorSuggestions
        };

        var gradientSuggestions = GetBackgroundImageGradientSuggestions();

        var fonts = GetFonts();
        // The first display name from GetFonts is the default font when no theme in the chain
        // stores one.
        var fontValue = GetInheritedThemeValue(ThemeProperty.FontFamily.ToString(), fonts.First());
        var fontSizeValue = GetInheritedThemeValue(ThemeProperty.SizeFont.ToString(), StringResources.LookupString(89247));
        var spacingValue = GetInheritedThemeValue(ThemeProperty.SpacingSize.ToString(), StyleSheetGenerator.Spacing.Normal.ToString());
        var headerSizeValue = GetInheritedThemeValue(ThemeProperty.HeaderHeight.ToString(), StringResources.LookupString(89244));
        var borderValue = GetInheritedThemeValue(ThemeProperty.BorderRadiusMode.ToString(), StyleSheetGenerator.Border.Soft.ToString());
        var shadowEffectValue = GetInheritedThemeValue(ThemeProperty.ShadowSupport.ToString(), StringResources.LookupString(89233));
        var gradientSelected = GetInheritedThemeValue(ThemeProperty.SplashScreenBackgroundColorGradient.ToString(), StringResources.LookupString(89259));
        var customResourcesSetName = assembly?.GetName().Name;
        var uploadedImagePath = GetInheritedThemeValue(ThemeProperty.SplashScreenBackgroundImage.ToString(), null);
        var sampleImagePath = GetInheritedThemeValue(ThemeProperty.SplashScreenBackgroundImageFileName.ToString(), null);
        var isNativeLookAndFeelSelected = GetInheritedThemeValue(ThemeProperty.UseNativeLookAndFeel.ToString(), StringResources.LookupString(89233));
        // An uploaded image is assumed only when no sample file name is stored and an uploaded
        // runtime path is; a stored sample name always wins. Uploaded paths are prefixed with the
        // WebThemeEditor namespace built by GetDefaultThemeEditorBackgroundImagesNamespace, while
        // sample paths pass through as stored.
        var isImageUploaded = sampleImagePath.IsNullOrEmpty() && !uploadedImagePath.IsNullOrEmpty();
        var backgroundImagePath = isImageUploaded
            ? GetDefaultThemeEditorBackgroundImagesNamespace() + uploadedImagePath
            : sampleImagePath;

        var loginBackground = new LoginBackgroundProperties
        {
            backgroundSampleImagesNamespace = customResourcesSetName,
            backgroundImageSamples = BackgroundSampleImages,
            backgroundCurrentImagePath = backgroundImagePath,
            backgroundIsUploadedImage = isImageUploaded,
            backgroundColorGradient = gradientSelected
        };

        // Font, border and spacing text is parsed back into enums so the view receives normalized
        // names; failed parses send the enum defaults.
        Enum.TryParse(fontValue!.Replace(StringResources.LookupString(89262), ""), out StyleSheetGenerator.FontFamily font);
        Enum.TryParse(borderValue, true, out StyleSheetGenerator.Border border);
        Enum.TryParse(spacingValue, out StyleSheetGenerator.Spacing spacing);
        // Referenced themes report the name of their parent Reference so the view can point at the
        // source eSpace; local themes send an empty string.
        var ownerESpaceName = theme is ITopLevelReferenceElement ? theme.AsAbstractObject.FindParent<Reference>().Name : string.Empty;

        return new ThemeProperties
        {
            localESpaceName = Aggregator.OwnerESpace.Name,
            ownerESpaceName = ownerESpaceName,
            hasUserOverridenStylesheet = hasOverridenStyles,
            palettes = palettes,
            colors = colors,
            colorSuggestions = colorSuggestions,
            gradientSuggestions = gradientSuggestions,
            fonts = fonts,
            font = FontFamilyExtensions.ToDisplayName(font),
            fontSize = Convert.ToDouble(fontSizeValue),
            spacing = spacing.ToString(),
            headerSize = Convert.ToDouble(headerSizeValue),
            border = border.ToString(),
            shadowEffect = Convert.ToBoolean(shadowEffectValue),
            customResources = customResources,
            loginBackground = loginBackground,
            isNativeLookAndFeelSelected = Convert.ToBoolean(isNativeLookAndFeelSelected)
        };
    }

    /// <summary>
    /// Classifies the login background as a sample image when a sample file name is stored,
    /// otherwise as an uploaded image when an image path is stored, otherwise as neither, using
    /// only values on the edited theme.
    /// </summary>
    private string GetBackgroundImageKind()
    {
        if (theme.TryToGetThemeValue(ThemeProperty.SplashScreenBackgroundImageFileName.ToString()) != null)
        {
            return StringResources.LookupString(89260);
        }

        return theme.TryToGetThemeValue(ThemeProperty.SplashScreenBackgroundImage.ToString()) != null
            ? StringResources.LookupString(89253)
            : StringResources.LookupString(89276);
    }

    /// <summary>
    /// Referenced themes cannot be edited here, so no close telemetry is sent for them; for other
    /// themes any exception thrown while sending is handled silently.
    /// </summary>
    public void HandleClose()
    {
        if (theme is ITopLevelReferenceElement)
        {
            return;
        }

        Safe.Action(SendCloseTelemetry).ExecuteWithSilentErrorHandling(StringResources.LookupString(89271), ExceptionType.DeleteActionThrowsException);
    }

    /// <summary>
    /// Sends one generic statistics event carrying the changed property name, the theme name and
    /// the eSpace kind.
    /// </summary>
    private void TelemetryEvent(string property)
    {
        var telemetryParams = new TelemetryParameters();
        telemetryParams.Add(StringResources.LookupString(89868), (object)property);
        telemetryParams.Add(StringResources.LookupString(89884), (object)theme.Name);
        telemetryParams.Add(StringResources.LookupString(89898), (object)eSpaceKind.ToString());

        SSTelemetry.Statistics.Generic(StringResources.LookupString(89895), (ITelemetryParameters)telemetryParams);
    }


    private void LogChange(ThemeProperty property)
    {
        TelemetryEvent(property.ToString());
    }

    #region Theme Event Handlers
    /// <summary>
    /// Serves files the view asks for: one extension returns the UTF-8 stylesheet of the hierarchy
    /// theme named by the file name without extension, four other extensions return the bytes of a
    /// matching eSpace image. Empty names, other extensions and lookups that find nothing all
    /// return null; downSampleSizes is not read.
    /// </summary>
    private ViewResource? CustomResourceRequested(string fileName, params string[] downSampleSizes)
    {
        if (!StringUtils.IsEmpty(fileName))
        {
            var extension = Path.GetExtension(fileName);

            if (extension == StringResources.LookupString(89932))
            {
                return new ViewResource(GetStyleSheetBytes(Path.GetFileNameWithoutExtension(fileName)));
            }

            if (extension == StringResources.LookupString(89927)
                || extension == StringResources.LookupString(89946)
                || extension == StringResources.LookupString(89949)
                || extension == StringResources.LookupString(89936))
            {
                var image = GetThemeImage(fileName);
                if (image is not null)
                {
                    return new ViewResource(image.Binary);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Matches eSpace images whose runtime path ends with the file name part of fileName, compared
    /// with invariant culture, and picks one with FirstIfSingleOrDefault. An image without binary
    /// content is treated as missing.
    /// </summary>
    private Image? GetThemeImage(string fileName)
    {
        var imageRuntimePath = Path.GetFileName(fileName);
        var image = Aggregator.OwnerESpace.Images.Where(image => image.RuntimePath.EndsWith(imageRuntimePath, StringComparison.InvariantCulture)).FirstIfSingleOrDefault();

        var imageBytes = image is null ? null : image.Binary;

        if (imageBytes is not null)
        {
            return image;
        }

        return null;
    }

    private byte[]? GetStyleSheetBytes(string themeName)
    {
        // Only themes in the edited theme's base chain can be served, matched by exact name.
        var themeWithName = GetThemeHierarchy().FirstOrDefault(theme => theme.Name == themeName);
        var styleSheet = themeWithName?.StyleSheet;

        if (styleSheet is null)
        {
            return null;
        }

        // A stylesheet with a null effective value is returned as zero bytes rather than null.
        return Encoding.UTF8.GetBytes(styleSheet.EffectiveValue ?? string.Empty);
    }

    /// <summary>
    /// Maps a font family to the resource-name fragment used to find its embedded font files;
    /// families not listed, including the system font, map to an empty string.
    /// </summary>
    private string GetFontContent(StyleSheetGenerator.FontFamily fontFamily)
    {
        return fontFamily switch
        {
            StyleSheetGenerator.FontFamily.OpenSans => StringResources.LookupString(89962),
            StyleSheetGenerator.FontFamily.Roboto => StringResources.LookupString(89953),
            StyleSheetGenerator.FontFamily.Lato => StringResources.LookupString(89978),
            StyleSheetGenerator.FontFamily.PTSerif => StringResources.LookupString(89981),
            StyleSheetGenerator.FontFamily.Ubuntu => StringResources.LookupString(89973),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Replaces the font files generated for the theme. It removes the previous family's files when
    /// all three font values exist and the previous family is not the system font, then copies the
    /// embedded files for the new family into the eSpace and records their runtime paths.
    /// fontSelected itself is not read.
    /// </summary>
    private void LoadCustomFonts(string fontSelected, StyleSheetGenerator.FontFamily selectedFontFamily)
    {
        var fontFamilyProperty = ThemeProperty.FontFamily.ToString();
        var additionalFontsProperty = ThemeProperty.AdditionalFonts.ToString();
        var additionalFontsRuntimeProperty = ThemeProperty.AdditionalFontsRuntimeValue.ToString();
        var fontProperties = new HashSet<string> { fontFamilyProperty, additionalFontsProperty, additionalFontsRuntimeProperty };
        // Only theme values for the family name and the two additional-font paths are considered.
        var fontThemeValues = theme.ThemeStyleValues.Where(themeValue => fontProperties.Contains(themeValue.PropertyName));
        var fontFamilyThemeValue = fontThemeValues.FirstOrDefault(themeValue => themeValue.PropertyName == fontFamilyProperty);

        // When no font family value is stored, the previous family counts as the system font,
        // which skips the cleanup below.
        var previousFontFamily = StyleSheetGenerator.FontFamily.SystemFont;
        if (fontFamilyThemeValue is not null)
        {
            Enum.TryParse(fontFamilyThemeValue.PropertyValue.Replace(StringResources.LookupString(89998), ""), out previousFontFamily);
        }

        // Cleanup requires three matching theme values, one for each property name in the set, and
        // a non-system previous family.
        if (fontThemeValues.Count() == fontProperties.Count && previousFontFamily != StyleSheetGenerator.FontFamily.SystemFont)
        {
            var previousFontFiles = new List<string>
            {
                fontThemeValues.FirstOrDefault(themeValue => themeValue.PropertyName == additionalFontsProperty)?.PropertyValue ?? string.Empty,
                fontThemeValues.FirstOrDefault(themeValue => themeValue.PropertyName == additionalFontsRuntimeProperty)?.PropertyValue ?? string.Empty
            };

            // Finds eSpace resources whose runtime path equals one of the two stored font paths; a
            // stored empty string matches no real path.
            var additionalFontFamilyResources = Aggregator.OwnerESpace.GetAllChildrenOfType<AbstractResource>().Where(resource => previousFontFiles.Contains(resource.RuntimePath)).ToList();

            foreach (var additionalFontFamilyFileResource in additionalFontFamilyResources)
            {
                // Each resource is removed together with the theme value that points at its
                // runtime path, so no value is left referring to a deleted file.
                theme.ThemeStyleValues.FirstOrDefault(themeValue => themeValue.PropertyValue == additionalFontFamilyFileResource.RuntimePath)?.Delete();
                additionalFontFamilyFileResource.Delete();
            }
        }

        if (selectedFontFamily != StyleSheetGenerator.FontFamily.SystemFont && assembly is not null)
        {
            var themeCustomizationNamespace = assembly.GetName().Name;
            // Selects manifest resources whose names begin with the assembly name, a separator and
            // the family's fragment from GetFontContent.
            var localResourcesPath = assembly.GetManifestResourceNames().Where(path => path.StartsWith(string.Concat(themeCustomizationNamespace, StringResources.LookupString(87164), GetFontContent(selectedFontFamily))));

            foreach (var resourcePath in localResourcesPath)
            {
                var resourceBytes = GetLocalResource(resourcePath);
                if (resourceBytes is not null)
                {
                    var resourceNameWithExtension = Path.GetFileName(resourcePath);
                    // Keeps the tail of the resource name that starts before the last occurrence
                    // of a marker, shifted back by the length of the GetFileNameFromStyleClass
                    // result for the same name.
                    resourceNameWithExtension = resourceNameWithExtension.Substring(resourceNameWithExtension.LastIndexOf(StringResources.LookupString(89996)) - GetFileNameFromStyleClass(resourceNameWithExtension).Length);

                    // Each font file becomes a public eSpace resource marked for deployment, named
                    // after the theme so different themes' files stay apart.
                    var fontFile = Resource.Create(Aggregator.OwnerESpace, resourceBytes, theme.Name + StringResources.LookupString(89986) + resourceNameWithExtension);
                    fontFile.DeployAction = DeployAction.Deploy;
                    fontFile.Public = true;
                    // The file name decides which slot it fills: one marker stores it as
                    // AdditionalFonts and SecondaryFontVariant, another as
                    // AdditionalFontsRuntimeValue and PrimaryFontVariant; files with neither
                    // marker are created but recorded nowhere.
                    if (resourceNameWithExtension.Contains(StringResources.LookupString(89984)))
                    {
                        ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.AdditionalFonts, fontFile.RuntimePath);
                        initialLocalStyle.SecondaryFontVariant = fontFile.RuntimePath;
                    }
                    else if (resourceNameWithExtension.Contains(StringResources.LookupString(90011)))
                    {
                        ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.AdditionalFontsRuntimeValue, fontFile.RuntimePath);
                        initialLocalStyle.PrimaryFontVariant = fontFile.RuntimePath;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a custom palette from colors extracted from an image and, once confirmed, makes it
    /// the selected palette and derives primary, secondary, background, header and login colors
    /// from it. Null or empty input, or input with no usable color after filtering, returns without
    /// a prompt or telemetry.
    /// </summary>
    private void UpdatePaletteSuggestions(string[] colors)
    {
        if (colors.IsNullOrEmpty())
        {
            return;
        }

        // Keeps only seven-character strings and drops exact duplicates. Example: ["#112233",
        // "#112233", "red"] becomes ["#112233"].
        colors = colors.Where(color => color.Length == 7).Distinct().ToArray();

        if (colors.IsEmpty())
        {
            return;
        }

        // The action captures the local colors variable, so the padding below changes the array
        // that is then stored on the theme.
        ShowConfirmationPrompt(ThemeProperty.ColorPaletteCustomValue.ToString(), () =>
        {
            if (colors.Length < NumberOfColors)
            {
                var extraColors = GetMissingColors(colors[0]);
                // Appends fallback colors not already present until four colors exist. Example:
                // one color c with fallbacks [lightGray, white, darkGray, black] gives [c,
                // lightGray, white, darkGray].
                for (var index = 0; colors.Length < NumberOfColors; index++)
                {
                    var extraColor = extraColors[index];
                    if (!colors.Contains(extraColor))
                    {
                        colors = colors.Append(extraColor).ToArray();
                    }
                }
            }

            // Suggestions are rebuilt from the new first color so the derived header and
            // background colors below follow the custom palette.
            initialBackgroundColorSuggestions = GetBackgroundColorSuggestions(themeUtils.GetThemeColors(), colors[0]);
            initialHeaderColorSuggestions = GetHeaderColorSuggestions(themeUtils.GetThemeColors(), colors[0]);
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.ColorPaletteCustomValue, StringResources.LookupString(87172) + string.Join(StringResources.LookupString(87196), colors));
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.ColorPalette, StringResources.LookupString(87186));

            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.PrimaryColor, colors[0]);
            // The first extracted color becomes the primary color; the palette's other colors are
            // not assigned to any single setting.
            initialLocalStyle.BaseColor = colors[0];

            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SecondaryColor, initialHeaderColorSuggestions[0]);
            // Secondary and header colors both take header suggestion 0, the white variant.
            initialLocalStyle.SecondaryColor = initialHeaderColorSuggestions[0];

            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.BodyBackgroundColor, initialBackgroundColorSuggestions[1]);
            // Background takes background suggestion 1, the light gray variant.
            initialLocalStyle.AlternateColor = initialBackgroundColorSuggestions[1];

            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.NavBarBackgroundColor, initialHeaderColorSuggestions[0]);
            initialLocalStyle.AccentColor = initialHeaderColorSuggestions[0];

            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SplashScreenBackgroundColor, colors[0]);
            // Login background follows the primary color, as in the fallback used by
            // GetThemeProperties.
            initialLocalStyle.TextColor = colors[0];
        }, true);

        LogChange(ThemeProperty.ColorPaletteCustomValue);
    }

    /// <summary>
    /// Returns fallback colors in the order light gray, white, dark gray, black, taken from the
    /// theme color table; tags missing from the table yield null entries. The parameter is not
    /// read.
    /// </summary>
    private string[] GetMissingColors(string previousColor)
    {
        themeUtils.GetThemeColors().TryGetValue(ColorTag.LightGray, out var lightGrayVariant);
        themeUtils.GetThemeColors().TryGetValue(ColorTag.White, out var whiteVariant);
        themeUtils.GetThemeColors().TryGetValue(ColorTag.Black, out var blackVariant);
        themeUtils.GetThemeColors().TryGetValue(ColorTag.DarkGray, out var darkGrayVariant);

        return new[]
        {
            lightGrayVariant,
            whiteVariant,
            darkGrayVariant,
            blackVariant
        };
    }

    /// <summary>
    /// Applies a palette chosen in the view, taking all five colors from colorProperties; the label
    /// selects selectedPalette and is stored as the palette name, and nothing runs until the prompt
    /// invokes SetColors.
    /// </summary>
    private void SetPalettePropertiesFromColors(string paletteLabel, ColorsProperties colorProperties)
    {
        void SetColors()
        {
            selectedPalette = GetPalettePropertiesByLabel(paletteLabel);
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.ColorPalette, paletteLabel);
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.PrimaryColor, colorProperties.primaryColor);
            initialLocalStyle.BaseColor = colorProperties.primaryColor;
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SecondaryColor, colorProperties.secondaryColor);
            initialLocalStyle.SecondaryColor = colorProperties.secondaryColor;
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.BodyBackgroundColor, colorProperties.backgroundColor);
            initialLocalStyle.AlternateColor = colorProperties.backgroundColor;
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.NavBarBackgroundColor, colorProperties.headerColor);
            initialLocalStyle.AccentColor = colorProperties.headerColor;
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SplashScreenBackgroundColor, colorProperties.loginBackgroundColor);
            initialLocalStyle.TextColor = colorProperties.loginBackgroundColor;
        }

        // Unlike the single-color handlers there is no check for an unchanged value, so choosing
        // the current palette still prompts.
        ShowConfirmationPrompt(ThemeProperty.ColorPalette.ToString(), SetColors);
    }

    private void PaletteSelected(string paletteLabel, ColorsProperties colors)
    {
        SetPalettePropertiesFromColors(paletteLabel, colors);
        LogChange(ThemeProperty.ColorPalette);
    }

    /// <summary>
    /// Single-value handlers share one pattern: a local function writes the theme value and the
    /// matching initialLocalStyle field, the prompt is shown only when the value stored on the
    /// edited theme differs from the choice, and the change is logged either way.
    /// </summary>
    private void PrimaryColorSelected(string colorSelected)
    {
        void UpdatePrimaryStyle()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.PrimaryColor, colorSelected);
            initialLocalStyle.BaseColor = colorSelected;
        }

        var propertyName = ThemeProperty.PrimaryColor.ToString();
        // The comparison uses the edited theme's own value, so choosing a value that is only
        // inherited still prompts and writes a local override.
        if (theme.TryToGetThemeValue(propertyName) != colorSelected)
        {
            ShowConfirmationPrompt(propertyName, UpdatePrimaryStyle);
        }

        LogChange(ThemeProperty.PrimaryColor);
    }

    private void SecondaryColorSelected(string colorSelected)
    {
        void UpdateSecondaryStyle()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SecondaryColor, colorSelected);
            initialLocalStyle.SecondaryColor = colorSelected;
        }

        var propertyName = ThemeProperty.SecondaryColor.ToString();
        if (theme.TryToGetThemeValue(propertyName) != colorSelected)
        {
            ShowConfirmationPrompt(propertyName, UpdateSecondaryStyle);
        }

        LogChange(ThemeProperty.SecondaryColor);
    }

    private void BackgroundColorSelected(string colorSelected)
    {
        void UpdateBackgroundStyle()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.BodyBackgroundColor, colorSelected);
            initialLocalStyle.AlternateColor = colorSelected;
        }

        var propertyName = ThemeProperty.BodyBackgroundColor.ToString();
        if (theme.TryToGetThemeValue(propertyName) != colorSelected)
        {
            ShowConfirmationPrompt(propertyName, UpdateBackgroundStyle);
        }

        LogChange(ThemeProperty.BodyBackgroundColor);
    }

    private void HeaderColorSelected(string colorSelected)
    {
        void UpdateHeaderStyle()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.NavBarBackgroundColor, colorSelected);
            initialLocalStyle.AccentColor = colorSelected;
        }

        var propertyName = ThemeProperty.NavBarBackgroundColor.ToString();
        if (theme.TryToGetThemeValue(propertyName) != colorSelected)
        {
            ShowConfirmationPrompt(propertyName, UpdateHeaderStyle);
        }

        LogChange(ThemeProperty.NavBarBackgroundColor);
    }

    /// <summary>
    /// Font changes also regenerate font resource files when the eSpace supports the CSS object
    /// cache.
    /// </summary>
    private void FontSelected(string fontSelected)
    {
        void UpdateFontsStyle()
        {
            Enum.TryParse(fontSelected.Replace(StringResources.LookupString(87211), ""), out StyleSheetGenerator.FontFamily selectedFontFamily);
            initialLocalStyle.FontSelection = selectedFontFamily;
            // Font variants are used only when the owning eSpace reports
            // IsCssObjectCacheAvailable; otherwise no font files are created or deleted.
            initialLocalStyle.UseFontVariants = Aggregator.OwnerESpace.IsCssObjectCacheAvailable;

            if (initialLocalStyle.UseFontVariants)
            {
                LoadCustomFonts(fontSelected, selectedFontFamily);
            }

            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.FontFamily, fontSelected);
        }

        var propertyName = ThemeProperty.FontFamily.ToString();
        if (theme.TryToGetThemeValue(propertyName) != fontSelected)
        {
            ShowConfirmationPrompt(propertyName, UpdateFontsStyle);
        }

        LogChange(ThemeProperty.FontFamily);
    }

    private void FontSizeSelected(double fontSizeSelected)
    {
        // Converted with the current culture, and the same string is both compared with the stored
        // value and written, so a value equals the stored one only when the text matches exactly.
        var fontSizeValue = fontSizeSelected.ToString();

        void UpdateFontSize()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SizeFont, fontSizeValue);
            initialLocalStyle.FontSize = fontSizeSelected;
        }

        var propertyName = ThemeProperty.SizeFont.ToString();
        if (theme.TryToGetThemeValue(propertyName) != fontSizeValue)
        {
            ShowConfirmationPrompt(propertyName, UpdateFontSize);
        }

        LogChange(ThemeProperty.SizeFont);
    }

    private void SpacingSelected(string spacingSelected)
    {
        void UpdateSpacing()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SpacingSize, spacingSelected);
            Enum.TryParse(spacingSelected, out StyleSheetGenerator.Spacing selectedSpacing);
            initialLocalStyle.SpacingLevel = selectedSpacing;
        }

        var propertyName = ThemeProperty.SpacingSize.ToString();
        if (theme.TryToGetThemeValue(propertyName) != spacingSelected)
        {
            ShowConfirmationPrompt(propertyName, UpdateSpacing);
        }

        LogChange(ThemeProperty.SpacingSize);
    }

    private void HeaderSizeSelected(double headerSizeSelected)
    {
        var headerSizeValue = headerSizeSelected.ToString();

        void UpdateHeaderSize()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.HeaderHeight, headerSizeValue);
            // Header height goes into ShadowSize, matching how LoadThemeSettings reads it back.
            initialLocalStyle.ShadowSize = headerSizeSelected;
        }

        var propertyName = ThemeProperty.HeaderHeight.ToString();
        if (theme.TryToGetThemeValue(propertyName) != headerSizeValue)
        {
            ShowConfirmationPrompt(propertyName, UpdateHeaderSize);
        }

        LogChange(ThemeProperty.HeaderHeight);
    }

    private void BorderSelected(string borderSelectedRaw)
    {
        void UpdateBorder()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.BorderRadiusMode, borderSelectedRaw);
            // The raw text is stored as given while the style receives the case-insensitively
            // parsed member, the default member when parsing fails.
            Enum.TryParse(borderSelectedRaw, true, out StyleSheetGenerator.Border borderSelected);
            initialLocalStyle.BorderKind = borderSelected;
        }

        var propertyName = ThemeProperty.BorderRadiusMode.ToString();
        if (theme.TryToGetThemeValue(propertyName) != borderSelectedRaw)
        {
            ShowConfirmationPrompt(propertyName, UpdateBorder);
        }

        LogChange(ThemeProperty.BorderRadiusMode);
    }

    private void ShadowChanged(bool shadowEffect)
    {
        var shadowEffectValue = shadowEffect.ToString();

        void UpdateShadow()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.ShadowSupport, shadowEffectValue);
            initialLocalStyle.IsEnabled = shadowEffect;
        }

        var propertyName = ThemeProperty.ShadowSupport.ToString();
        if (theme.TryToGetThemeValue(propertyName) != shadowEffectValue)
        {
            ShowConfirmationPrompt(propertyName, UpdateShadow);
        }

        LogChange(ThemeProperty.ShadowSupport);
    }

    private void LoginBackgroundColorSelected(string colorSelected)
    {
        void UpdateColor()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SplashScreenBackgroundColor, colorSelected);
            initialLocalStyle.TextColor = colorSelected;
        }

        var propertyName = ThemeProperty.SplashScreenBackgroundColor.ToString();
        if (theme.TryToGetThemeValue(propertyName) != colorSelected)
        {
            ShowConfirmationPrompt(propertyName, UpdateColor);
        }

        LogChange(ThemeProperty.SplashScreenBackgroundColor);
    }

    /// <summary>
    /// Stores an uploaded login background image. Once confirmed it deletes the old image when
    /// unused, creates an eSpace image from the decoded content, stores its runtime path, clears
    /// the sample file name and stores a fixed gradient value; empty content or name skips the
    /// prompt but telemetry is still sent.
    /// </summary>
    private void LoginBackgroundImageUploaded(string loginBgImageContent, string loginBgImageName)
    {
        void UploadLoginBackgroundImage()
        {
            DeleteUnusedBackgroundImage();

            // Decodes the base64 text after the first occurrence of a marker; when the marker is
            // missing IndexOf returns -1, so decoding starts at index 0 and covers the whole
            // string.
            var loginBgImageBytes = Convert.FromBase64String(loginBgImageContent.Substring(loginBgImageContent.IndexOf(StringResources.LookupString(87212)) + 1));
            var loginBackgroundImage = Image.Create(Aggregator.OwnerESpace, loginBgImageBytes, loginBgImageName, null, null);

            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SplashScreenBackgroundImage, loginBackgroundImage.RuntimePath);
            // Removing the sample file name makes GetBackgroundImageKind and GetThemeProperties
            // treat the background as uploaded.
            DeleteResources(new[]
            {
                ThemeProperty.SplashScreenBackgroundImageFileName.ToString()
            });
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SplashScreenBackgroundColorGradient, StringResources.LookupString(87202));
            initialLocalStyle.FontName = StringResources.LookupString(87202);
            initialLocalStyle.FontStack = loginBackgroundImage.RuntimePath;
        }

        if (!loginBgImageContent.IsNullOrEmpty() && !loginBgImageName.IsNullOrEmpty())
        {
            // Recorded before the prompt, so it changes even if the upload action never runs.
            initialBackgroundImagePath = loginBgImageName;
            ShowConfirmationPrompt(StringResources.LookupString(90074), UploadLoginBackgroundImage, true);
        }

        TelemetryEvent(StringResources.LookupString(90084));
    }

    /// <summary>
    /// An empty path removes the background image; a path different from the last one applied
    /// installs that sample; the same path again does nothing but send telemetry.
    /// </summary>
    private void LoginBackgroundSampleImageSelected(string loginBgSampleImagePath)
    {
        void UpdateLoginBackgroundImageSample()
        {
            // The old image is deleted before the sample resource is read, so a missing or empty
            // resource leaves the theme with no new image while its stored values still point at
            // the old path.
            initialBackgroundImagePath = loginBgSampleImagePath;
            DeleteUnusedBackgroundImage();

            var loginBackgroundSampleImageBytes = GetLocalResource(loginBgSampleImagePath);

            if (loginBackgroundSampleImageBytes is null)
            {
                return;
            }

            // The eSpace image is named from the segment after the last separator in the resource
            // name, without extension.
            string loginBackgroundSampleImageName = GetFileNameFromStyleClass(loginBgSampleImagePath);
            var loginBackgroundSampleImage = Image.Create(Aggregator.OwnerESpace, loginBackgroundSampleImageBytes, loginBackgroundSampleImageName, null, null);

            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SplashScreenBackgroundImage, loginBackgroundSampleImage.RuntimePath);
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SplashScreenBackgroundImageFileName, loginBgSampleImagePath);
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SplashScreenBackgroundColorGradient, StringResources.LookupString(87209));
            initialLocalStyle.FontName = StringResources.LookupString(87209);
            initialLocalStyle.FontStack = loginBackgroundSampleImage.RuntimePath;
        }

        if (loginBgSampleImagePath.IsNullOrEmpty())
        {
            ShowConfirmationPrompt(StringResources.LookupString(90003), RemoveBackgroundImage, true);
        }
        else if (loginBgSampleImagePath != initialBackgroundImagePath)
        {
            ShowConfirmationPrompt(StringResources.LookupString(90003), UpdateLoginBackgroundImageSample, true);
        }

        TelemetryEvent(StringResources.LookupString(90045));
    }

    private void LoginBackgroundColorGradientSelected(string loginBgColorGradient)
    {
        void UpdateLoginBackgroundColorGradient()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.SplashScreenBackgroundColorGradient, loginBgColorGradient);
            initialLocalStyle.FontName = loginBgColorGradient;
            // Choosing a gradient removes any background image and its stored values, since
            // gradient and image are alternatives.
            RemoveBackgroundImage();
        }

        var propertyName = ThemeProperty.SplashScreenBackgroundColorGradient.ToString();
        if (theme.TryToGetThemeValue(propertyName) != loginBgColorGradient)
        {
            ShowConfirmationPrompt(propertyName, UpdateLoginBackgroundColorGradient, true);
        }

        LogChange(ThemeProperty.SplashScreenBackgroundColorGradient);
    }

    /// <summary>
    /// Also passes affectsResources as true, unlike the other boolean setting ShadowChanged.
    /// </summary>
    private void NativeLookAndFeelSelected(bool nativeLookAndFeel)
    {
        void UpdateNativeLookAndFeel()
        {
            ((IObjectWithThemeValues)theme).AddOrUpdateThemeValue(ThemeProperty.UseNativeLookAndFeel, nativeLookAndFeel.ToString());
            initialLocalStyle.IsCustomized = nativeLookAndFeel;
        }

        var propertyName = ThemeProperty.UseNativeLookAndFeel.ToString();
        if (theme.TryToGetThemeValue(propertyName) != nativeLookAndFeel.ToString())
        {
            ShowConfirmationPrompt(propertyName, UpdateNativeLookAndFeel, true);
        }

        LogChange(ThemeProperty.UseNativeLookAndFeel);
    }

    /// <summary>
    /// Returns the file name without extension cut after the last separator. If the separator is
    /// absent LastIndexOf gives -1, and Substring(0) keeps the whole name.
    /// </summary>
    private string GetFileNameFromStyleClass(string path)
    {
        var fileName = Path.GetFileNameWithoutExtension(path);
        return fileName.Substring(fileName.LastIndexOf(StringResources.LookupString(89607)) + 1);
    }

    /// <summary>
    /// Reads a whole manifest resource from this presenter's assembly; a missing or empty resource
    /// returns null.
    /// </summary>
    private byte[]? GetLocalResource(string resourceName)
    {
        using (var resourceStream = assembly.GetManifestResourceStream(resourceName))
        {
            if (resourceStream is not null)
            {
                using (var reader = new BinaryReader(resourceStream))
                {
                    // Stream length is cast to int, which holds for embedded resources below 2 GB.
                    var resource = reader.ReadBytes((int)resourceStream.Length);
                    if (!resource.IsNullOrEmpty())
                    {
                        return resource;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Deletes the current background image, found by the runtime path in
    /// initialLocalStyle.FontStack, when nothing else depends on it. Public images, images not
    /// found, and themes whose stylesheet is not a WebStyleSheet are left alone.
    /// </summary>
    private void DeleteUnusedBackgroundImage()
    {
        var backgroundImagePath = initialLocalStyle.FontStack;

        if (backgroundImagePath.IsNullOrEmpty())
        {
            return;
        }

        var backgroundImageValue = Aggregator.OwnerESpace.Images.Where(image => image.RuntimePath == backgroundImagePath).FirstIfSingleOrDefault();

        if (backgroundImageValue is null || backgroundImageValue.Public)
        {
            return;
        }

        if (((IObjectWithWebStyleSheet)theme)?.StyleSheet is not WebStyleSheet styleSheet)
        {
            return;
        }

        // The image counts as used only by generated styles when the generated stylesheet is in
        // use, every referer is a LightweightExpression, and none of them belongs to the user CSS
        // property.
        var isOnlyUsedByGeneratedStyles = styleSheet.IsGeneratedEffectiveValueInUse()
            && backgroundImageValue.Referers.All(referer => referer is LightweightExpression)
            && backgroundImageValue.Referers.Where(referer => referer is LightweightExpression expression
                && ReferenceEquals(expression.AssociatedProperty.AsPropertyDescriptor, styleSheet.UserCssPropertyDescriptor)).IsEmpty();

        // An image with no referers is deleted as well.
        if (backgroundImageValue.Referers.IsNullOrEmpty() || isOnlyUsedByGeneratedStyles)
        {
            backgroundImageValue.Delete();
        }
    }

    /// <summary>
    /// Removes both stored background image values after deleting the image, then clears the style
    /// path and the remembered name so the next sample selection always prompts.
    /// </summary>
    private void RemoveBackgroundImage()
    {
        DeleteUnusedBackgroundImage();

        DeleteResources(new[]
        {
            ThemeProperty.SplashScreenBackgroundImage.ToString(),
            ThemeProperty.SplashScreenBackgroundImageFileName.ToString()
        });

        initialLocalStyle.FontStack = null;
        initialBackgroundImagePath = string.Empty;
    }

    /// <summary>
    /// Deletes every theme style value whose property name is one of the given names; the array
    /// snapshot keeps deletion from altering the iteration.
    /// </summary>
    private void DeleteResources(string[] resources)
    {
        var themeStyleValuesToDelete = theme.ThemeStyleValues.ToArray();

        if (themeStyleValuesToDelete.IsNullOrEmpty())
        {
            return;
        }

        foreach (var item in themeStyleValuesToDelete)
        {
            if (!item.PropertyName.IsOneOf(resources))
            {
                continue;
            }

            item.Delete();
        }
    }

    /// <summary>
    /// Returns [white, light gray, black, color] from the color table; a tag missing from the table
    /// gives a null entry. Callers rely on index 1 being the light gray variant.
    /// </summary>
    private static string[] GetBackgroundColorSuggestions(IDictionary<ColorTag, string> colorPallete, string color)
    {
        colorPallete.TryGetValue(ColorTag.LightGray, out string? lightGrayVariant);
        colorPallete.TryGetValue(ColorTag.White, out string? whiteColorVariant);
        colorPallete.TryGetValue(ColorTag.Black, out string? blackColorVariant);

        return new[]
        {
            whiteColorVariant,
            lightGrayVariant,
            blackColorVariant,
            color
        };
    }

    /// <summary>
    /// Returns [white, light gray, dark gray, color]; callers rely on index 0 being the white
    /// variant.
    /// </summary>
    private static string[] GetHeaderColorSuggestions(IDictionary<ColorTag, string> colorPallete, string color)
    {
        colorPallete.TryGetValue(ColorTag.LightGray, out string? lightGrayVariant);
        colorPallete.TryGetValue(ColorTag.White, out string? whiteColorVariant);
        colorPallete.TryGetValue(ColorTag.DarkGray, out string? darkGrayColorVariant);

        return new[]
        {
            whiteColorVariant,
            lightGrayVariant,
            darkGrayColorVariant,
            color
        };
    }

    /// <summary>
    /// Finds the canvas palette containing the given color, compared in lower case. A null color or
    /// no match yields the first canvas palette and false; a match yields that palette and true.
    /// </summary>
    private bool TryGetPaletteProperties(string? colorHexCode, out PaletteProperties paletteProperties)
    {
        if (colorHexCode is null)
        {
            paletteProperties = canvasPalettes.First();
            return false;
        }

        var lowerColorHexCode = colorHexCode.ToLower();
        var colorPalette = canvasPalettes.FirstOrDefault(palette => palette.colors.Contains(lowerColorHexCode));
        // PaletteProperties is a struct, so FirstOrDefault gives a default value with null colors
        // when nothing matches, which is what this check detects.
        var colorExists = colorPalette.colors is not null;

        paletteProperties = colorExists ? colorPalette : canvasPalettes.First();

        return colorExists;
    }

    /// <summary>
    /// Looks a palette up by exact label through FirstIfSingleOrDefault; callers treat a default
    /// struct as no match.
    /// </summary>
    private PaletteProperties GetPalettePropertiesByLabel(string? label)
    {
        return canvasPalettes.FirstIfSingleOrDefault(palette => palette.label == label);
    }

    /// <summary>
    /// Appends the custom palette stored on the nearest theme in the chain to the built-in list
    /// when its text parses; missing or empty text returns the built-in list alone.
    /// </summary>
    private IEnumerable<PaletteProperties> GetCanvasColorPalettes()
    {
        IEnumerable<PaletteProperties> palettes = DefaultColorPalettes;

        var additionalPalette = GetInheritedThemeValue(ThemeProperty.ColorPaletteCustomValue.ToString(), "");

        if (StringUtils.IsEmpty(additionalPalette))
        {
            return palettes;
        }

        var valuesArray = additionalPalette!.Split(',');

        var paletteSize = 5;
        var paletteColorsSize = 4;
        // Only a five-part value is used: the first part is the label and the last four are the
        // colors. Example: "Mine,a,b,c,d" gives label Mine and colors a, b, c, d; a four-part
        // value is ignored.
        if (valuesArray.Length == paletteSize)
        {
            PaletteProperties paletteProperties = new PaletteProperties{ label = valuesArray.Take(1).First(), colors = valuesArray.TakeLast(paletteColorsSize).ToArray() };

            palettes = palettes.Concat(new[] { paletteProperties });
        }

        return palettes;
    }


    /// <summary>
    /// Table of built-in palettes: eighteen labels, each with four colors, all read from string
    /// resources.
    /// </summary>
    private static IEnumerable<PaletteProperties> GetDefaultColorPalettes()
    {
        var colorPalleteRecords = new Dictionary<string, string[]>
            {
                { StringResources.LookupString(89605), new[] { StringResources.LookupString(89619), StringResources.LookupString(89643), StringResources.LookupString(89635), StringResources.LookupString(89659) } },
                { StringResources.LookupString(89651), new[] { StringResources.LookupString(89655), StringResources.LookupString(89679), StringResources.LookupString(89671), StringResources.LookupString(89695) } },
                { StringResources.LookupString(89687), new[] { StringResources.LookupString(89710), StringResources.LookupString(89702), StringResources.LookupString(89726), StringResources.LookupString(89718) } },
                { StringResources.LookupString(89742), new[] { StringResources.LookupString(89753), StringResources.LookupString(89745), StringResources.LookupString(89769), StringResources.LookupString(89761) } },
                { StringResources.LookupString(89785), new[] { StringResources.LookupString(89778), StringResources.LookupString(89802), StringResources.LookupString(89794), StringResources.LookupString(89818) } },
                { StringResources.LookupString(89810), new[] { StringResources.LookupString(89838), StringResources.LookupString(89830), StringResources.LookupString(89854), StringResources.LookupString(89846) } },
                { StringResources.LookupString(88334), new[] { StringResources.LookupString(88347), StringResources.LookupString(88339), StringResources.LookupString(88363), StringResources.LookupString(88355) } },
                { StringResources.LookupString(88379), new[] { StringResources.LookupString(88382), StringResources.LookupString(88374), StringResources.LookupString(88398), StringResources.LookupString(88390) } },
                { StringResources.LookupString(88414), new[] { StringResources.LookupString(88404), StringResources.LookupString(88428), StringResources.LookupString(88420), StringResources.LookupString(88444) } },
                { StringResources.LookupString(88436), new[] { StringResources.LookupString(88448), StringResources.LookupString(88472), StringResources.LookupString(88464), StringResources.LookupString(88488) } },
                { StringResources.LookupString(88480), new[] { StringResources.LookupString(88506), StringResources.LookupString(88498), StringResources.LookupString(88522), StringResources.LookupString(88514) } },
                { StringResources.LookupString(88538), new[] { StringResources.LookupString(88535), StringResources.LookupString(88559), StringResources.LookupString(88551), StringResources.LookupString(88575) } },
                { StringResources.LookupString(88567), new[] { StringResources.LookupString(88066), StringResources.LookupString(88090), StringResources.LookupString(88082), StringResources.LookupString(88106) } },
                { StringResources.LookupString(88098), new[] { StringResources.LookupString(88123), StringResources.LookupString(88115), StringResources.LookupString(88139), StringResources.LookupString(88131) } },
                { StringResources.LookupString(88155), new[] { StringResources.LookupString(88151), StringResources.LookupString(88175), StringResources.LookupString(88167), StringResources.LookupString(88191) } },
                { StringResources.LookupString(88183), new[] { StringResources.LookupString(88204), StringResources.LookupString(88196), StringResources.LookupString(88220), StringResources.LookupString(88212) } },
                { StringResources.LookupString(88236), new[] { StringResources.LookupString(88231), StringResources.LookupString(88255), StringResources.LookupString(88247), StringResources.LookupString(88271) } },
                { StringResources.LookupString(88263), new[] { StringResources.LookupString(88285), StringResources.LookupString(88277), StringResources.LookupString(88301), StringResources.LookupString(88293) } },
            };

        // Select is deferred, so each enumeration of DefaultColorPalettes creates new
        // PaletteProperties values from the same dictionary.
        return colorPalleteRecords.Select(pair => new PaletteProperties { label = pair.Key, colors = pair.Value });
    }

    /// <summary>
    /// Display names of every FontFamily member except its default value, in enum declaration
    /// order; GetThemeProperties uses the first as the fallback font.
    /// </summary>
    private static string[] GetFonts()
    {
        return Enum.GetValues(typeof(StyleSheetGenerator.FontFamily))
            .Cast<StyleSheetGenerator.FontFamily>()
            .Except(new[] { default(StyleSheetGenerator.FontFamily) })
            .Select(font => FontFamilyExtensions.ToDisplayName(font))
            .ToArray();
    }

    protected static string[]? GetSampleImagePaths()
    {
        var assembly = Assembly.GetExecutingAssembly();

        if (assembly is not null)
        {
            var assemblyName = assembly.GetName().Name;

            // Keeps resources under the sample images prefix and strips the assembly name, so each
            // entry begins with the separator that follows it.
            return assembly.GetManifestResourceNames()
                .Where(image => image.StartsWith(assemblyName + StringResources.LookupString(87205)))
                .Select(x => x.Remove(0, assemblyName!.Length)).ToArray();
        }

        return null;
    }

    /// <summary>
    /// Three gradient choices whose set depends on whether the application's applied theme is
    /// Light.
    /// </summary>
    private static string[] GetBackgroundImageGradientSuggestions()
    {
        return ViewImplementationProvider.Instance.AppliedTheme == AppliedTheme.Light 
            ? new[]
            {
                StringResources.LookupString(88317),
                StringResources.LookupString(88904), 
                StringResources.LookupString(88961)
            }
            : new[]
            {
                StringResources.LookupString(89024),
                StringResources.LookupString(88602), 
                StringResources.LookupString(88668)
            };
    }

    /// <summary>
    /// Opens the module that owns a referenced theme. The telemetry event is sent even when the
    /// theme is local, in which case nothing else happens.
    /// </summary>
    protected void OpenSourceThemeEditor()
    {
        SSTelemetry.Statistics.Generic(StringResources.LookupString(88723));

        ITopLevelReferenceElement? sourceTheme = theme as ITopLevelReferenceElement;
        if (sourceTheme == null)
        {
            return;
        }

        BridaNia.ObjectKeys.ObjectKey origSourceThemeKey = sourceTheme.OriginalKey;
        Reference referenceToSourceTheme = theme.AsAbstractObject.FindParent<Reference>();
        // OpenModuleInAggregator takes the reference key and name plus the theme's original key;
        // the callback receives the opened tab, which may be null.
        AcrossTabCommands.OpenModuleInAggregator(Aggregator, referenceToSourceTheme.ReferenceKey, referenceToSourceTheme.Name, origSourceThemeKey, true, tab =>
        {
            if (tab == null)
            {
                return;
            }

            // Resolves the same theme inside the opened module through its global compound key; if
            // that key does not resolve to an ITheme, no dialogs are closed.
            ITheme? targetTheme = GlobalCompoundKey.Create(sourceTheme.AsAbstractObject).TryGetObject(tab.OwnerESpace) as ITheme;

            if (targetTheme != null)
            {
                AutoRegistryType<ThemeEditor2>.Instance.CloseCssDialogs(tab.AsPresenter(), MergeContext.None, targetTheme);
            }
        });
    }

    /// <summary>
    /// Notifies listeners, undoes one step in the aggregator, then refreshes; if the undo changed
    /// the theme's view generation, InnerRefreshView reloads the style and sets StylesReset2 back
    /// to false.
    /// </summary>
    private void UndoResetStylesClick()
    {
        canResetStylesChanged?.Invoke();
        Aggregator?.Undo(1, false);
        InnerRefreshView();
    }

    /// <summary>
    /// Tells the view about the reset, then prompts with ResetThemeEditor as the action and isReset
    /// true. StylesReset2 becomes true as soon as the prompt call returns, whatever the derived
    /// class does with the action.
    /// </summary>
    public void ResetStyles()
    {
        view.StylesReset();
        ShowConfirmationPrompt(StringResources.LookupString(88757), ResetThemeEditor, true, true);
        StylesReset2 = true;
        SSTelemetry.Statistics.Generic(StringResources.LookupString(88809));
    }

    /// <summary>
    /// Diagnostic state reports whether the theme has a built-in base theme and whether the user
    /// overrode its styles.
    /// </summary>
    DiagnosticsInfo IPendingStateProvider.CreatePendingState()
    {
        return new DiagnosticsInfo
        {
            Name = StringResources.LookupString(88823),
            Properties = new Dictionary<string, string>
            {
                { StringResources.LookupString(87314), ThemeUtils.HasBuiltInBaseTheme(theme).ToString() },
                { StringResources.LookupString(87359), themeUtils.UserHasOverridenThemeStyles().ToString() },
            }
        };
    }

    private string GetUpdatedResource()
    {
        return behaviorStyleSheet;
    }

    /// <summary>
    /// Sends one event comparing initial and current values. Initial values come from
    /// initialMergedStyle, initialPaletteProperties and the initial suggestions; current values
    /// come from initialLocalStyle, selectedPalette and suggestions rebuilt here. Both groups use
    /// the same keys so the two sets line up.
    /// </summary>
    private void SendCloseTelemetry()
    {
        var themeColors = themeUtils.GetThemeColors();
        var currentBackgroundImageKind = GetBackgroundImageKind();
        string[]? backgroundColorSuggestions = null;
        string[]? headerColorSuggestions = null;

        // Suggestions are rebuilt only when a palette with colors is selected; otherwise the
        // current suggestion entries are sent as null.
        if (selectedPalette.colors?.Any() == true)
        {
            backgroundColorSuggestions = GetBackgroundColorSuggestions(themeColors, selectedPalette.colors[0]);
            headerColorSuggestions = GetHeaderColorSuggestions(themeColors, selectedPalette.colors[0]);
        }

        var telemetryParams = new TelemetryParameters();

        var initialValues = new TelemetryParameters();
        initialValues.Add(StringResources.LookupString(87377), (object)initialPaletteProperties.colors);
        initialValues.Add(StringResources.LookupString(87401), (object)initialBackgroundColorSuggestions);
        initialValues.Add(StringResources.LookupString(87423), (object)initialHeaderColorSuggestions);
        initialValues.Add(StringResources.LookupString(87433), (object)initialMergedStyle.BaseColor);
        initialValues.Add(StringResources.LookupString(87428), (object)initialMergedStyle.SecondaryColor);
        initialValues.Add(StringResources.LookupString(87445), (object)initialMergedStyle.AlternateColor);
        initialValues.Add(StringResources.LookupString(87461), (object)initialMergedStyle.AccentColor);
        initialValues.Add(StringResources.LookupString(87473), (object)FontFamilyExtensions.ToDisplayName(initialMergedStyle.FontSelection));
        initialValues.Add(StringResources.LookupString(87476), (object)initialMergedStyle.FontSize);
        initialValues.Add(StringResources.LookupString(87491), (object)initialMergedStyle.SpacingLevel.ToString());
        initialValues.Add(StringResources.LookupString(87515), (object)initialMergedStyle.ShadowSize);
        initialValues.Add(StringResources.LookupString(87504), (object)initialMergedStyle.BorderKind.ToString());
        initialValues.Add(StringResources.LookupString(87529), (object)initialMergedStyle.IsEnabled);
        initialValues.Add(StringResources.LookupString(87524), (object)initialMergedStyle.TextColor);
        initialValues.Add(StringResources.LookupString(87055), (object)initialMergedStyle.FontName);
        initialValues.Add(StringResources.LookupString(87063), (object)initialBackgroundImageKind);
        initialValues.Add(StringResources.LookupString(87098), (object)initialMergedStyle.IsCustomized);
        telemetryParams.Add(StringResources.LookupString(87366), (object)initialValues);

        var currentValues = new TelemetryParameters();
        currentValues.Add(StringResources.LookupString(87377), (object)selectedPalette.colors);
        currentValues.Add(StringResources.LookupString(87401), (object)backgroundColorSuggestions);
        currentValues.Add(StringResources.LookupString(87423), (object)headerColorSuggestions);
        currentValues.Add(StringResources.LookupString(87433), (object)initialLocalStyle.BaseColor);
        currentValues.Add(StringResources.LookupString(87428), (object)initialLocalStyle.SecondaryColor);
        currentValues.Add(StringResources.LookupString(87445), (object)initialLocalStyle.AlternateColor);
        currentValues.Add(StringResources.LookupString(87461), (object)initialLocalStyle.AccentColor);
        currentValues.Add(StringResources.LookupString(87473), (object)FontFamilyExtensions.ToDisplayName(initialLocalStyle.FontSelection));
        currentValues.Add(StringResources.LookupString(87476), (object)initialLocalStyle.FontSize);
        currentValues.Add(StringResources.LookupString(87491), (object)initialLocalStyle.SpacingLevel.ToString());
        currentValues.Add(StringResources.LookupString(87515), (object)initialLocalStyle.ShadowSize);
        currentValues.Add(StringResources.LookupString(87504), (object)initialLocalStyle.BorderKind.ToString());
        currentValues.Add(StringResources.LookupString(87529), (object)initialLocalStyle.IsEnabled);
        currentValues.Add(StringResources.LookupString(87524), (object)initialLocalStyle.TextColor);
        currentValues.Add(StringResources.LookupString(87055), (object)initialLocalStyle.FontName);
        currentValues.Add(StringResources.LookupString(87063), (object)currentBackgroundImageKind);
        currentValues.Add(StringResources.LookupString(87098), (object)initialLocalStyle.IsCustomized);
        telemetryParams.Add(StringResources.LookupString(87112), (object)currentValues);

        telemetryParams.Add(StringResources.LookupString(87109), (object)theme.Name);
        telemetryParams.Add(StringResources.LookupString(87123), (object)eSpaceKind.ToString());

        SSTelemetry.Statistics.Generic(StringResources.LookupString(87144), (ITelemetryParameters)telemetryParams);
    }

    #endregion

    /// <summary>
    /// Clears the generated stylesheet text, deletes every theme style value on the edited theme,
    /// then reloads the style, which now only holds StyleDefinition defaults plus segment
    /// adjustments because no local values remain.
    /// </summary>
    private void ResetThemeEditor()
    {
        ((IObjectWithWebStyleSheet)theme).StyleSheet.GeneratedEffectiveValue = string.Empty;

        DeleteUserStylesheet();

        initialLocalStyle = LoadThemeSettings();
    }
}
