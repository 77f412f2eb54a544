/*
 * Holds CSS keyword values as lowercase string constants, grouped under comments by the CSS
 * property they belong to: sizes, named and system colors, background, positioning, display,
 * borders, alignment, text, font, cursor, table, white-space, overflow, word-wrap and box-sizing.
 * The class has no state and no methods. It is only a table of names for these strings. Many
 * constants share one string, such as "none", "normal", "auto", "center", "fixed" and "scroll". A
 * value alone therefore never tells which constant or property it was written for.
 */
#region


#endregion

namespace ServiceStudio.Model.HtmlModel
{
    /// <summary>
    /// Every member is a const string, so the C# compiler copies each value into any assembly that
    /// references it. Changing a value here does not reach assemblies built against the old value
    /// until they are recompiled. Being static, the class cannot be instantiated or inherited.
    /// </summary>
    public static class CssPropertyValues
    {
        // size
        public const string SizeAuto = "auto";
        /// <summary>
        /// "normal" is also the string of ZIndexNormal, FontStyleNormal, FontWeightNormal,
        /// FontVariantNormal, WhiteSpaceNormal and WordWrapNormal. SizeAuto's "auto" equals
        /// CursorAuto and the Auto member of each overflow group. Comparing a value with one of
        /// these cannot tell which property it came from.
        /// </summary>
        public const string SizeNormal = "normal";

        // color
        public const string ColorAliceBlue = "aliceblue";
        /// <summary>
        /// Named colors are lowercase with no spaces or hyphens; for example, "Antique White"
        /// appears as "antiquewhite". C# == on strings is ordinal and case-sensitive, so
        /// "AliceBlue" does not equal ColorAliceBlue. Input with other casing has to be lowered
        /// before it matches.
        /// </summary>
        public const string ColorAntiqueWhite = "antiquewhite";
        public const string ColorAqua = "aqua";
        public const string ColorAquamarine = "aquamarine";
        public const string ColorAzure = "azure";
        public const string ColorBeige = "beige";
        public const string ColorBisque = "bisque";
        public const string ColorBlack = "black";
        public const string ColorBlanchedAlmond = "blanchedalmond";
        public const string ColorBlue = "blue";
        public const string ColorBlueViolet = "blueviolet";
        public const string ColorBrown = "brown";
        public const string ColorBurlyWood = "burlywood";
        public const string ColorCadetBlue = "cadetblue";
        public const string ColorChartreuse = "chartreuse";
        public const string ColorChocolate = "chocolate";
        public const string ColorCoral = "coral";
        public const string ColorCornflowerBlue = "cornflowerblue";
        public const string ColorCornsilk = "cornsilk";
        public const string ColorCrimson = "crimson";
        /// <summary>
        /// In CSS, cyan and aqua name the same color, as do magenta and fuchsia. The strings
        /// differ, though, so a string comparison treats each pair as two values.
        /// </summary>
        public const string ColorCyan = "cyan";
        public const string ColorDarkBlue = "darkblue";
        public const string ColorDarkCyan = "darkcyan";
        public const string ColorDarkGoldenrod = "darkgoldenrod";
        public const string ColorDarkGray = "darkgray";
        /// <summary>
        /// Both spellings, gray and grey, get their own constant with its own string, here
        /// "darkgray" and "darkgrey". A lookup keyed on one spelling will not find the other.
        /// </summary>
        public const string ColorDarkGrey = "darkgrey";
        public const string ColorDarkGreen = "darkgreen";
        public const string ColorDarkKhaki = "darkkhaki";
        public const string ColorDarkMagenta = "darkmagenta";
        public const string ColorDarkOliveGreen = "darkolivegreen";
        public const string ColorDarkOrange = "darkorange";
        public const string ColorDarkOrchid = "darkorchid";
        public const string ColorDarkRed = "darkred";
        public const string ColorDarkSalmon = "darksalmon";
        public const string ColorDarkSeaGreen = "darkseagreen";
        public const string ColorDarkSlateBlue = "darkslateblue";
        public const string ColorDarkSlateGray = "darkslategray";
        /// <summary>
        /// The grey spelling is listed again next to the gray one, so darkslategray and
        /// darkslategrey stay two separate strings.
        /// </summary>
        public const string ColorDarkSlateGrey = "darkslategrey";
        public const string ColorDarkTurquoise = "darkturquoise";
        public const string ColorDarkViolet = "darkviolet";
        public const string ColorDeepPink = "deeppink";
        public const string ColorDeepSkyBlue = "deepskyblue";
        public const string ColorDimGray = "dimgray";
        /// <summary>
        /// DimGray and DimGrey follow the same pattern of one constant per spelling.
        /// </summary>
        public const string ColorDimGrey = "dimgrey";
        public const string ColorDodgerBlue = "dodgerblue";
        public const string ColorFirebrick = "firebrick";
        public const string ColorFloralWhite = "floralwhite";
        public const string ColorForestGreen = "forestgreen";
        public const string ColorFuchsia = "fuchsia";
        public const string ColorGainsboro = "gainsboro";
        public const string ColorGhostWhite = "ghostwhite";
        public const string ColorGold = "gold";
        public const string ColorGoldenrod = "goldenrod";
        /// <summary>
        /// Plain gray and grey are likewise two constants. Code that accepts either spelling has to
        /// test both.
        /// </summary>
        public const string ColorGray = "gray";
        public const string ColorGrey = "grey";
        public const string ColorGreen = "green";
        public const string ColorGreenYellow = "greenyellow";
        public const string ColorHoneydew = "honeydew";
        public const string ColorHotPink = "hotpink";
        public const string ColorIndianRed = "indianred";
        public const string ColorIndigo = "indigo";
        public const string ColorIvory = "ivory";
        public const string ColorKhaki = "khaki";
        public const string ColorLavender = "lavender";
        public const string ColorLavenderBlush = "lavenderblush";
        public const string ColorLawnGreen = "lawngreen";
        public const string ColorLemonChiffon = "lemonchiffon";
        public const string ColorLightBlue = "lightblue";
        public const string ColorLightCoral = "lightcoral";
        public const string ColorLightCyan = "lightcyan";
        public const string ColorLightGoldenrodYellow = "lightgoldenrodyellow";
        public const string ColorLightGreen = "lightgreen";
        public const string ColorLightGray = "lightgray";
        /// <summary>
        /// Lightgrey sits beside lightgray, and the same pairing repeats for the light slate and
        /// slate grays below.
        /// </summary>
        public const string ColorLightGrey = "lightgrey";
        public const string ColorLightPink = "lightpink";
        public const string ColorLightSalmon = "lightsalmon";
        public const string ColorLightSeaGreen = "lightseagreen";
        public const string ColorLightSkyBlue = "lightskyblue";
        public const string ColorLightSlateGray = "lightslategray";
        public const string ColorLightSlateGrey = "lightslategrey";
        public const string ColorLightSteelBlue = "lightsteelblue";
        public const string ColorLightYellow = "lightyellow";
        public const string ColorLime = "lime";
        public const string ColorLimeGreen = "limegreen";
        public const string ColorLinen = "linen";
        public const string ColorMagenta = "magenta";
        public const string ColorMaroon = "maroon";
        public const string ColorMediumAquamarine = "mediumaquamarine";
        public const string ColorMediumBlue = "mediumblue";
        public const string ColorMediumOrchid = "mediumorchid";
        public const string ColorMediumPurple = "mediumpurple";
        public const string ColorMediumSeaGreen = "mediumseagreen";
        public const string ColorMediumSlateBlue = "mediumslateblue";
        public const string ColorMediumSpringGreen = "mediumspringgreen";
        public const string ColorMediumTurquoise = "mediumturquoise";
        public const string ColorMediumVioletRed = "mediumvioletred";
        public const string ColorMidnightBlue = "midnightblue";
        public const string ColorMintCream = "mintcream";
        public const string ColorMistyRose = "mistyrose";
        public const string ColorMoccasin = "moccasin";
        public const string ColorNavajoWhite = "navajowhite";
        public const string ColorNavy = "navy";
        public const string ColorOldLace = "oldlace";
        public const string ColorOlive = "olive";
        public const string ColorOliveDrab = "olivedrab";
        public const string ColorOrange = "orange";
        public const string ColorOrangeRed = "orangered";
        public const string ColorOrchid = "orchid";
        public const string ColorPaleGoldenrod = "palegoldenrod";
        public const string ColorPaleGreen = "palegreen";
        public const string ColorPaleTurquoise = "paleturquoise";
        public const string ColorPaleVioletRed = "palevioletred";
        public const string ColorPapayaWhip = "papayawhip";
        public const string ColorPeachPuff = "peachpuff";
        public const string ColorPeru = "peru";
        public const string ColorPink = "pink";
        public const string ColorPlum = "plum";
        public const string ColorPowderBlue = "powderblue";
        public const string ColorPurple = "purple";
        public const string ColorRed = "red";
        public const string ColorRosyBrown = "rosybrown";
        public const string ColorRoyalBlue = "royalblue";
        public const string ColorSaddleBrown = "saddlebrown";
        public const string ColorSalmon = "salmon";
        public const string ColorSandyBrown = "sandybrown";
        public const string ColorSeaGreen = "seagreen";
        public const string ColorSeaShell = "seashell";
        public const string ColorSienna = "sienna";
        public const string ColorSilver = "silver";
        public const string ColorSkyBlue = "skyblue";
        public const string ColorSlateBlue = "slateblue";
        public const string ColorSlateGray = "slategray";
        public const string ColorSlateGrey = "slategrey";
        public const string ColorSnow = "snow";
        public const string ColorSpringGreen = "springgreen";
        public const string ColorSteelBlue = "steelblue";
        public const string ColorTan = "tan";
        public const string ColorTeal = "teal";
        public const string ColorThistle = "thistle";
        public const string ColorTomato = "tomato";
        public const string ColorTurquoise = "turquoise";
        public const string ColorViolet = "violet";
        public const string ColorWheat = "wheat";
        public const string ColorWhite = "white";
        public const string ColorWhiteSmoke = "whitesmoke";
        public const string ColorYellow = "yellow";
        public const string ColorYellowGreen = "yellowgreen";

        // system color
        public const string SystemColorActiveBorder = "activeborder";
        /// <summary>
        /// System color keywords use the same lowercase, no-separator form as named colors.
        /// SystemColorBackground's string "background" is also the name of the CSS background
        /// property, so the bare text cannot be told apart from that property name.
        /// </summary>
        public const string SystemColorActiveCaption = "activecaption";
        public const string SystemColorAppWorkspace = "appworkspace";
        public const string SystemColorBackground = "background";
        public const string SystemColorButtonFace = "buttonface";
        public const string SystemColorButtonHighlight = "buttonhighlight";
        public const string SystemColorButtonShadow = "buttonshadow";
        public const string SystemColorButtonText = "buttontext";
        public const string SystemColorCaptionText = "captiontext";
        public const string SystemColorGrayText = "graytext";
        /// <summary>
        /// GrayText and GreyText follow the named colors' two-spelling pattern: two constants, two
        /// distinct strings.
        /// </summary>
        public const string SystemColorGreyText = "greytext";
        public const string SystemColorHighlight = "highlight";
        public const string SystemColorHighlightText = "highlighttext";
        public const string SystemColorInactiveBorder = "inactiveborder";
        public const string SystemColorInactiveCaption = "inactivecaption";
        public const string SystemColorInactiveCaptionText = "inactivecaptiontext";
        public const string SystemColorInfoBackground = "infobackground";
        public const string SystemColorInfoText = "infotext";
        public const string SystemColorMenu = "menu";
        public const string SystemColorMenuText = "menutext";
        public const string SystemColorScrollbar = "scrollbar";
        public const string SystemColorThreeDDarkShadow = "threeddarkshadow";
        public const string SystemColorThreeDFace = "threedface";
        public const string SystemColorThreeDHighlight = "threedhighlight";
        public const string SystemColorThreeDLightShadow = "threedlightshadow";
        public const string SystemColorThreeDShadow = "threedshadow";
        public const string SystemColorWindow = "window";
        public const string SystemColorWindowFrame = "windowframe";
        public const string SystemColorWindowText = "windowtext";

        // background-color
        public const string BackgroundColorTransparent = "transparent";

        // background-image
        public const string BackgroundImageNone = "none";

        // background-position
        public const string VerticalPositionTop = "top";
        /// <summary>
        /// VerticalPositionCenter, HorizontalPositionCenter and TextAlignCenter are all "center",
        /// so a lone "center" fits either axis. VerticalPositionTop and VerticalPositionBottom also
        /// equal VerticalAlignTop and VerticalAlignBottom.
        /// </summary>
        public const string VerticalPositionCenter = "center";
        public const string VerticalPositionBottom = "bottom";
        public const string HorizontalPositionLeft = "left";
        /// <summary>
        /// "left" and "right" here equal the Clear, Float and TextAlign left and right constants.
        /// </summary>
        public const string HorizontalPositionCenter = "center";
        public const string HorizontalPositionRight = "right";

        // z-index
        public const string ZIndexNormal = "normal";

        // clear
        public const string ClearLeft = "left";
        /// <summary>
        /// Clear and Float share "left", "right" and "none". Only Clear has "both".
        /// </summary>
        public const string ClearRight = "right";
        public const string ClearBoth = "both";
        public const string ClearNone = "none";

        // float 
        public const string FloatLeft = "left";
        public const string FloatRight = "right";
        public const string FloatNone = "none";

        // display
        public const string DisplayBlock = "block";
        /// <summary>
        /// DisplayNone is "none", like BackgroundImageNone, ClearNone, FloatNone, BorderStyleNone,
        /// TextTransformNone and TextDecorationNone. Multi-word values such as "inline-block" and
        /// "table-row-group" keep the hyphens as CSS writes them.
        /// </summary>
        public const string DisplayInline = "inline";
        public const string DisplayInlineBlock = "inline-block";
        public const string DisplayTable = "table";
        public const string DisplayTableRow = "table-row";
        public const string DisplayTableCell = "table-cell";
        public const string DisplayNone = "none";
        public const string DisplayListItem = "list-item";
        public const string DisplayRunIn = "run-in";
        public const string DisplayCompact = "compact";
        public const string DisplayMarker = "marker";
        public const string DisplayInlineTable = "inline-table";
        public const string DisplayTableRowGroup = "table-row-group";
        public const string DisplayTableHeaderGroup = "table-header-group";
        public const string DisplayTableFooterGroup = "table-footer-group";
        public const string DisplayTableColumnGroup = "table-column-group";
        public const string DisplayTableColumn = "table-column";
        public const string DisplayTableCaption = "table-caption";

        // visibility
        public const string VisibilityVisible = "visible";
        /// <summary>
        /// VisibilityCollapse is the same "collapse" as BorderCollapseCollapse. "visible" and
        /// "hidden" also appear in all three overflow groups.
        /// </summary>
        public const string VisibilityHidden = "hidden";
        public const string VisibilityCollapse = "collapse";

        // border-width
        public const string BorderWidthThin = "thin";
        /// <summary>
        /// BorderWidthMedium and FontSizeMedium are both "medium".
        /// </summary>
        public const string BorderWidthMedium = "medium";
        public const string BorderWidthThick = "thick";

        // border-style
        public const string BorderStyleNone = "none";
        public const string BorderStyleDotted = "dotted";
        public const string BorderStyleDashed = "dashed";
        public const string BorderStyleSolid = "solid";
        public const string BorderStyleDouble = "double";
        public const string BorderStyleGroove = "groove";
        public const string BorderStyleRidge = "ridge";
        public const string BorderStyleInset = "inset";
        public const string BorderStyleOutset = "outset";

        // vertical-align
        public const string VerticalAlignBaseline = "baseline";
        /// <summary>
        /// "text-top" and "text-bottom" are distinct from "top" and "bottom". A prefix or substring
        /// test for "top" would match both of them.
        /// </summary>
        public const string VerticalAlignSub = "sub";
        public const string VerticalAlignSuper = "super";
        public const string VerticalAlignTop = "top";
        public const string VerticalAlignTextTop = "text-top";
        public const string VerticalAlignMiddle = "middle";
        public const string VerticalAlignBottom = "bottom";
        public const string VerticalAlignTextBottom = "text-bottom";

        // text-align
        public const string TextAlignLeft = "left";
        /// <summary>
        /// Of the text-align values, only "justify" is not shared with another group in this class.
        /// </summary>
        public const string TextAlignRight = "right";
        public const string TextAlignCenter = "center";
        public const string TextAlignJustify = "justify";

        // text-transform
        public const string TextTransformNone = "none";
        public const string TextTransformCapitalize = "capitalize";
        public const string TextTransformUppercase = "uppercase";
        public const string TextTransformLowercase = "lowercase";

        // text-decoration
        public const string TextDecorationNone = "none";
        /// <summary>
        /// "line-through" is hyphenated. The other text-decoration values are single words.
        /// </summary>
        public const string TextDecorationUnderline = "underline";
        public const string TextDecorationOverline = "overline";
        public const string TextDecorationLineThrough = "line-through";

        // font-size
        public const string FontSizeXxSmall = "xx-small";
        /// <summary>
        /// The absolute font-size keywords run in seven steps, from xx-small to xx-large, with
        /// medium in the middle.
        /// </summary>
        public const string FontSizeXSmall = "x-small";
        public const string FontSizeSmall = "small";
        public const string FontSizeMedium = "medium";
        public const string FontSizeLarge = "large";
        public const string FontSizeXLarge = "x-large";
        public const string FontSizeXxLarge = "xx-large";
        /// <summary>
        /// "larger" and "smaller" are relative keywords, resolved against the parent's font size
        /// rather than picking one of the seven fixed steps above.
        /// </summary>
        public const string FontSizeLarger = "larger";
        public const string FontSizeSmaller = "smaller";

        // font-style
        public const string FontStyleNormal = "normal";
        public const string FontStyleItalic = "italic";
        public const string FontStyleOblique = "oblique";

        // font-weight
        public const string FontWeightNormal = "normal";
        /// <summary>
        /// In CSS, normal corresponds to weight 400 and bold to 700. Here they are different
        /// strings, though, so a textual comparison treats "bold" and "700" as unequal.
        /// </summary>
        public const string FontWeightBold = "bold";
        public const string FontWeightBolder = "bolder";
        public const string FontWeightLighter = "lighter";
        /// <summary>
        /// Numeric weights are stored as strings, so they match only exact text. For example, "400"
        /// equals FontWeight400, while "0400" or "400.0" do not.
        /// </summary>
        public const string FontWeight100 = "100";
        public const string FontWeight200 = "200";
        public const string FontWeight300 = "300";
        public const string FontWeight400 = "400";
        public const string FontWeight500 = "500";
        public const string FontWeight600 = "600";
        public const string FontWeight700 = "700";
        public const string FontWeight800 = "800";
        public const string FontWeight900 = "900";

        // font-variant
        public const string FontVariantNormal = "normal";
        /// <summary>
        /// FontVariantNormal repeats "normal". "small-caps" is the only other font-variant value
        /// here.
        /// </summary>
        public const string FontVariantSmallCaps = "small-caps";

        // background-repeat
        public const string BackgroundRepeatRepeat = "repeat";
        /// <summary>
        /// A prefix test for "repeat" would match all three of "repeat", "repeat-x" and "repeat-y".
        /// Exact comparison is needed to separate them.
        /// </summary>
        public const string BackgroundRepeatRepeatX = "repeat-x";
        public const string BackgroundRepeatRepeatY = "repeat-y";
        public const string BackgroundRepeatNoRepeat = "no-repeat";

        // background-attachment
        public const string BackgroundAttachmentScroll = "scroll";
        /// <summary>
        /// BackgroundAttachmentFixed, TableLayoutFixed and PositionFixed are all "fixed".
        /// BackgroundAttachmentScroll shares "scroll" with the overflow groups.
        /// </summary>
        public const string BackgroundAttachmentFixed = "fixed";

        // cursor
        public const string CursorDefault = "default";
        /// <summary>
        /// CursorDefault and CursorAuto are distinct strings.
        /// </summary>
        public const string CursorAuto = "auto";
        public const string CursorCrosshair = "crosshair";
        public const string CursorPointer = "pointer";
        public const string CursorMove = "move";
        /// <summary>
        /// Resize cursors are named by compass direction plus "-resize". For example, "ne-resize"
        /// is north-east and "s-resize" is south.
        /// </summary>
        public const string CursorEResize = "e-resize";
        public const string CursorNeResize = "ne-resize";
        public const string CursorNwResize = "nw-resize";
        public const string CursorNResize = "n-resize";
        public const string CursorSeResize = "se-resize";
        public const string CursorSwResize = "sw-resize";
        public const string CursorSResize = "s-resize";
        public const string CursorWResize = "w-resize";
        public const string CursorText = "text";
        public const string CursorWait = "wait";
        public const string CursorHelp = "help";

        // border-collapse
        public const string BorderCollapseSeparate = "separate";
        public const string BorderCollapseCollapse = "collapse";

        // empty-cells
        public const string EmptyCellsShow = "show";
        /// <summary>
        /// EmptyCellsShow and EmptyCellsHide are the only constants here with "show" and "hide".
        /// </summary>
        public const string EmptyCellsHide = "hide";

        // table-layout
        public const string TableLayoutAutomatic = "automatic";
        public const string TableLayoutFixed = "fixed";

        // white-space
        public const string WhiteSpaceNormal = "normal";
        /// <summary>
        /// "pre-line" and "pre-wrap" sit next to the bare "pre". A prefix test for "pre" would
        /// match all three.
        /// </summary>
        public const string WhiteSpaceNowrap = "nowrap";
        public const string WhiteSpacePre = "pre";
        public const string WhiteSpacePreLine = "pre-line";
        public const string WhiteSpacePreWrap = "pre-wrap";

        // position
        public const string PositionStatic = "static";
        /// <summary>
        /// PositionStatic's "static" appears nowhere else in this class. PositionFixed repeats
        /// "fixed".
        /// </summary>
        public const string PositionRelative = "relative";
        public const string PositionAbsolute = "absolute";
        public const string PositionFixed = "fixed";

        // overflow
        public const string OverflowVisible = "visible";
        /// <summary>
        /// The overflow, overflow-x and overflow-y groups hold the same four strings under
        /// different names. In a string comparison, a constant from any of the three gives the same
        /// result.
        /// </summary>
        public const string OverflowHidden = "hidden";
        public const string OverflowScroll = "scroll";
        public const string OverflowAuto = "auto";

        // overflow-x
        public const string OverflowXVisible = "visible";
        /// <summary>
        /// Same strings as OverflowVisible through OverflowAuto.
        /// </summary>
        public const string OverflowXHidden = "hidden";
        public const string OverflowXScroll = "scroll";
        public const string OverflowXAuto = "auto";

        // overflow-y
        public const string OverflowYVisible = "visible";
        /// <summary>
        /// Same strings again, under the overflow-y names.
        /// </summary>
        public const string OverflowYHidden = "hidden";
        public const string OverflowYScroll = "scroll";
        public const string OverflowYAuto = "auto";

        // word-wrap
        public const string WordWrapNormal = "normal";
        /// <summary>
        /// "break-word" is hyphenated. WordWrapNormal repeats "normal".
        /// </summary>
        public const string WordWrapBreakWord = "break-word";

        // box-sizing
        public const string BoxSizingContentBox = "content-box";
        /// <summary>
        /// The box-sizing groups are the only places in this class where "initial" and "inherit"
        /// appear.
        /// </summary>
        public const string BoxSizingBorderBox = "border-box";
        public const string BoxSizingInitial = "initial";
        public const string BoxSizingInherit = "inherit";

        // -webkit-box-sizing
        public const string WebkitBoxSizingContentBox = "content-box";
        /// <summary>
        /// The -webkit- group repeats the unprefixed box-sizing strings, because in CSS the vendor
        /// prefix belongs to the property name, not to the value.
        /// </summary>
        public const string WebkitBoxSizingBorderBox = "border-box";
        public const string WebkitBoxSizingInitial = "initial";
        public const string WebkitBoxSizingInherit = "inherit";

        // -moz-box-sizing
        public const string MozBoxSizingContentBox = "content-box";
        /// <summary>
        /// The -moz- group also repeats the same four strings.
        /// </summary>
        public const string MozBoxSizingBorderBox = "border-box";
        public const string MozBoxSizingInitial = "initial";
        public const string MozBoxSizingInherit = "inherit";
    }
}
