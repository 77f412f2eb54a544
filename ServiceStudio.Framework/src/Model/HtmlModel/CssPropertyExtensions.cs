/*
 * Translates the CssProperty enumeration to and from CSS text, and answers two questions about
 * each member: whether it inherits from the parent element, and which keyword values an editor can
 * offer. IsInherited and ToHtml are exhaustive switches that throw InvalidOperationException for
 * an unlisted member. GetKnownPropertyValues instead yields nothing for members it does not list.
 * FromHtml works in the other direction without any table: it hands the Pascal-cased name to
 * Enum.Parse, so the strings in ToHtml are never consulted when parsing. The class holds no state,
 * each method depends only on its argument, and the methods can be called in any order.
 */
namespace ServiceStudio.Model.HtmlModel {
    using System;
    using System.Collections.Generic;
    using BridaNia.RuntimeCommon;

    /// <summary>
    /// Mapping between CssProperty values and CSS text, plus inheritance flags and suggested
    /// values.
    /// </summary>
    public static class CssPropertyExtensions {
        /// <summary>
        /// Reports whether a property inherits from the parent element; every enum member must
        /// appear in one of the two groups.
        /// </summary>
        public static bool IsInherited(this CssProperty property) {
            // Only the case labels decide membership. The enum's declaration order and numeric
            // values play no part, so reordering or renumbering the enum leaves the answer
            // unchanged.
            switch (property) {
                // The inherited group covers text alignment and transform, the font properties,
                // line height, colour, cursor and white-space. For example,
                // IsInherited(CssProperty.FontSize) lands here and returns true.
                case CssProperty.TextAlign:
                case CssProperty.TextTransform:
                case CssProperty.FontFamily:
                case CssProperty.FontSize:
                case CssProperty.FontStyle:
                case CssProperty.FontWeight:
                case CssProperty.FontVariant:
                case CssProperty.LineHeight:
                case CssProperty.Color:
                case CssProperty.Cursor:
                case CssProperty.WhiteSpace:
                    return true;

                // The non-inherited group covers box size and offsets, margins, padding, the
                // per-side border members, backgrounds, table layout, positioning, overflow and
                // the prefixed box-sizing variants. For example,
                // IsInherited(CssProperty.MarginTop) returns false. Moving a label between the two
                // groups changes the answer for every caller at once.
                case CssProperty.Width:
                case CssProperty.Height:
                case CssProperty.ColumnWidth:
                case CssProperty.ColumnOffset:
                case CssProperty.MinWidth:
                case CssProperty.MinHeight:
                case CssProperty.MaxWidth:
                case CssProperty.MaxHeight:
                case CssProperty.Top:
                case CssProperty.Right:
                case CssProperty.Bottom:
                case CssProperty.Left:
                case CssProperty.ZIndex:
                case CssProperty.MarginTop:
                case CssProperty.MarginRight:
                case CssProperty.MarginBottom:
                case CssProperty.MarginLeft:
                case CssProperty.PaddingTop:
                case CssProperty.PaddingRight:
                case CssProperty.PaddingBottom:
                case CssProperty.PaddingLeft:
                case CssProperty.Clear:
                case CssProperty.Float:
                case CssProperty.Display:
                case CssProperty.Visibility:
                case CssProperty.BorderColorTop:
                case CssProperty.BorderColorRight:
                case CssProperty.BorderColorBottom:
                case CssProperty.BorderColorLeft:
                case CssProperty.BorderWidthTop:
                case CssProperty.BorderWidthRight:
                case CssProperty.BorderWidthBottom:
                case CssProperty.BorderWidthLeft:
                case CssProperty.BorderStyleTop:
                case CssProperty.BorderStyleRight:
                case CssProperty.BorderStyleBottom:
                case CssProperty.BorderStyleLeft:
                case CssProperty.VerticalAlign:
                case CssProperty.TextIndent:
                case CssProperty.TextDecoration:
                case CssProperty.BackgroundColor:
                case CssProperty.BackgroundImage:
                case CssProperty.BackgroundRepeat:
                case CssProperty.BackgroundAttachment:
                case CssProperty.BackgroundPosition:
                case CssProperty.BorderCollapse:
                case CssProperty.BorderSpacing:
                case CssProperty.EmptyCells:
                case CssProperty.TableLayout:
                case CssProperty.Position:
                case CssProperty.Overflow:
                case CssProperty.OverflowX:
                case CssProperty.OverflowY:
                case CssProperty.WordWrap:
                case CssProperty.Zoom:
                case CssProperty.WebkitFilter:
                case CssProperty.BoxSizing:
                case CssProperty.WebkitBoxSizing:
                case CssProperty.MozBoxSizing:
                    return false;

                // Throwing rather than returning false means an unlisted member is never quietly
                // treated as non-inherited.
                default:
                    // Adding a CssProperty member without listing it here makes this throw at run
                    // time.
                    throw new InvalidOperationException("There's a case missing in this switch: " + property);
            }
        }

        /// <summary>
        /// Returns the lowercase hyphenated CSS name; the Border* members put the side before the
        /// aspect, e.g. BorderColorTop gives "border-top-color".
        /// </summary>
        public static string ToHtml(this CssProperty property) {
            // Each case returns a fixed literal, and nothing is derived from the member name. The
            // hyphenation rule holds only because every literal is written that way, so a new case
            // must spell its CSS name out by hand.
            switch (property) {
                case CssProperty.Width:
                    return "width";

                case CssProperty.Height:
                    return "height";

                case CssProperty.ColumnWidth:
                    return "column-width";

                case CssProperty.ColumnOffset:
                    return "column-offset";

                case CssProperty.MinWidth:
                    return "min-width";

                case CssProperty.MinHeight:
                    return "min-height";

                case CssProperty.MaxWidth:
                    return "max-width";

                case CssProperty.MaxHeight:
                    return "max-height";

                // The four offset members map to bare side names with no prefix; for example, Left
                // gives "left". The margin and padding members below, by contrast, carry their
                // property name before the side.
                case CssProperty.Top:
                    return "top";

                case CssProperty.Right:
                    return "right";

                case CssProperty.Bottom:
                    return "bottom";

                case CssProperty.Left:
                    return "left";

                // ZIndex is the one member whose leading single capital becomes its own hyphenated
                // word, giving "z-index" rather than "zindex".
                case CssProperty.ZIndex:
                    return "z-index";

                case CssProperty.MarginTop:
                    return "margin-top";

                case CssProperty.MarginRight:
                    return "margin-right";

                case CssProperty.MarginBottom:
                    return "margin-bottom";

                case CssProperty.MarginLeft:
                    return "margin-left";

                case CssProperty.PaddingTop:
                    return "padding-top";

                case CssProperty.PaddingRight:
                    return "padding-right";

                case CssProperty.PaddingBottom:
                    return "padding-bottom";

                case CssProperty.PaddingLeft:
                    return "padding-left";

                case CssProperty.Clear:
                    return "clear";

                case CssProperty.Float:
                    return "float";

                case CssProperty.Display:
                    return "display";

                case CssProperty.Visibility:
                    return "visibility";

                // These twelve cases (four each for colour, width and style) are where the enum
                // name and the CSS name order their words differently. For example,
                // BorderWidthLeft is written aspect-then-side, while its literal
                // "border-left-width" is side-then-aspect.
                case CssProperty.BorderColorTop:
                    return "border-top-color";

                case CssProperty.BorderColorRight:
                    return "border-right-color";

                case CssProperty.BorderColorBottom:
                    return "border-bottom-color";

                case CssProperty.BorderColorLeft:
                    return "border-left-color";

                case CssProperty.BorderWidthTop:
                    return "border-top-width";

                case CssProperty.BorderWidthRight:
                    return "border-right-width";

                case CssProperty.BorderWidthBottom:
                    return "border-bottom-width";

                case CssProperty.BorderWidthLeft:
                    return "border-left-width";

                case CssProperty.BorderStyleTop:
                    return "border-top-style";

                case CssProperty.BorderStyleRight:
                    return "border-right-style";

                case CssProperty.BorderStyleBottom:
                    return "border-bottom-style";

                case CssProperty.BorderStyleLeft:
                    return "border-left-style";

                case CssProperty.VerticalAlign:
                    return "vertical-align";

                case CssProperty.TextIndent:
                    return "text-indent";

                case CssProperty.TextAlign:
                    return "text-align";

                case CssProperty.TextTransform:
                    return "text-transform";

                case CssProperty.TextDecoration:
                    return "text-decoration";

                case CssProperty.FontFamily:
                    return "font-family";

                case CssProperty.FontSize:
                    return "font-size";

                case CssProperty.FontStyle:
                    return "font-style";

                case CssProperty.FontWeight:
                    return "font-weight";

                case CssProperty.FontVariant:
                    return "font-variant";

                case CssProperty.LineHeight:
                    return "line-height";

                case CssProperty.Color:
                    return "color";

                case CssProperty.BackgroundColor:
                    return "background-color";

                case CssProperty.BackgroundImage:
                    return "background-image";

                case CssProperty.BackgroundRepeat:
                    return "background-repeat";

                case CssProperty.BackgroundAttachment:
                    return "background-attachment";

                case CssProperty.BackgroundPosition:
                    return "background-position";

                case CssProperty.Cursor:
                    return "cursor";

                case CssProperty.BorderCollapse:
                    return "border-collapse";

                case CssProperty.BorderSpacing:
                    return "border-spacing";

                case CssProperty.EmptyCells:
                    return "empty-cells";

                case CssProperty.TableLayout:
                    return "table-layout";

                case CssProperty.WhiteSpace:
                    return "white-space";

                case CssProperty.Position:
                    return "position";

                case CssProperty.Overflow:
                    return "overflow";

                case CssProperty.OverflowX:
                    return "overflow-x";

                case CssProperty.OverflowY:
                    return "overflow-y";

                case CssProperty.WordWrap:
                    return "word-wrap";

                case CssProperty.Zoom:
                    return "zoom";

                // Vendor-prefixed members keep the leading hyphen of the CSS prefix, so
                // WebkitFilter gives "-webkit-filter". The two prefixed box-sizing members below
                // follow the same pattern.
                case CssProperty.WebkitFilter:
                    return "-webkit-filter";

                case CssProperty.BoxSizing:
                    return "box-sizing";

                case CssProperty.WebkitBoxSizing:
                    return "-webkit-box-sizing";

                case CssProperty.MozBoxSizing:
                    return "-moz-box-sizing";

                // Calc maps to "calc", the name of a CSS function rather than a property. The
                // mapping itself handles it exactly like any other member.
                case CssProperty.Calc:
                    return "calc";

                // The three flex members have CSS names here, but GetKnownPropertyValues has no
                // case for them, so they produce an empty suggestion list.
                case CssProperty.FlexBasis:
                    return "flex-basis";

                case CssProperty.FlexGrow:
                    return "flex-grow";

                case CssProperty.FlexShrink:
                    return "flex-shrink";

                default:
                    // Each new CssProperty member needs a case here too, or every dictionary
                    // lookup with it throws.
                    throw new InvalidOperationException("There's a case missing in this switch: " + property);
            }
        }

        /// <summary>
        /// Parses by Pascal-casing the CSS name, so it throws ArgumentException for names that do
        /// not match a member, e.g. "border-top-color" versus BorderColorTop.
        /// </summary>
        public static CssProperty FromHtml(string property) {
            // The Enum.Parse overload used here is case-sensitive. It throws ArgumentException for
            // empty or whitespace text and for names it cannot match, so the Pascal-cased text
            // must match a member's spelling and casing exactly. The cast then unboxes the
            // returned object, and there is no further validation.
            return (CssProperty)Enum.Parse(typeof(CssProperty), property.ToPascalCase());
        }

        /// <summary>
        /// Suggested keyword values for editors; properties without a case yield an empty sequence,
        /// not an error.
        /// </summary>
        public static IEnumerable<string> GetKnownPropertyValues(CssProperty property) {
            // This method is an iterator. Nothing in the switch runs until the sequence is
            // enumerated, and each new enumeration runs it again from the start. Unlike the other
            // methods it is not an extension method, so it must be called through the class name.
            // Members without a case, such as Width or Color, fall straight out of the switch.
            switch (property) {
                // Each case yields its keywords in the order written, then breaks out of the
                // switch, which ends the iterator. For example, ZIndex produces the one-item
                // sequence "normal".
                case CssProperty.ZIndex:
                    yield return "normal"; break;

                case CssProperty.Clear:
                    yield return "left"; yield return "right"; yield return "both"; yield return "none"; break;

                case CssProperty.Float:
                    yield return "left"; yield return "right"; yield return "none"; break;

                // Display has the longest list: eighteen keywords, from "block" through
                // "table-caption", so calling Count() on its sequence gives 18.
                case CssProperty.Display:
                    yield return "block"; yield return "inline"; yield return "inline-block"; yield return "table"; yield return "table-row"; yield return "table-cell"; yield return "none"; yield return "list-item"; yield return "run-in"; yield return "compact"; yield return "marker"; yield return "inline-table"; yield return "table-row-group"; yield return "table-header-group"; yield return "table-footer-group"; yield return "table-column-group"; yield return "table-column"; yield return "table-caption"; break;

                case CssProperty.Visibility:
                    yield return "visible"; yield return "hidden"; yield return "collapse"; break;

                // Stacked labels share one body, so all four per-side width members offer the same
                // three keywords. The four per-side style members below share their nine keywords
                // in the same way.
                case CssProperty.BorderWidthTop:
                case CssProperty.BorderWidthRight:
                case CssProperty.BorderWidthBottom:
                case CssProperty.BorderWidthLeft:
                    yield return "thin"; yield return "medium"; yield return "thick"; break;

                case CssProperty.BorderStyleTop:
                case CssProperty.BorderStyleRight:
                case CssProperty.BorderStyleBottom:
                case CssProperty.BorderStyleLeft:
                    yield return "none"; yield return "dotted"; yield return "dashed"; yield return "solid"; yield return "double"; yield return "groove"; yield return "ridge"; yield return "inset"; yield return "outset"; break;

                case CssProperty.VerticalAlign:
                    yield return "baseline"; yield return "sub"; yield return "super"; yield return "top"; yield return "text-top"; yield return "middle"; yield return "bottom"; yield return "text-bottom"; break;

                case CssProperty.TextAlign:
                    yield return "left"; yield return "right"; yield return "center"; yield return "justify"; break;

                case CssProperty.TextTransform:
                    yield return "none"; yield return "capitalize"; yield return "uppercase"; yield return "lowercase"; break;

                case CssProperty.TextDecoration:
                    yield return "none"; yield return "underline"; yield return "overline"; yield return "line-through"; break;

                case CssProperty.FontSize:
                    yield return "xx-small"; yield return "x-small"; yield return "small"; yield return "medium"; yield return "large"; yield return "x-large"; yield return "xx-large"; yield return "larger"; yield return "smaller"; break;

                case CssProperty.FontStyle:
                    yield return "normal"; yield return "italic"; yield return "oblique"; break;

                // FontWeight mixes four keywords with the nine numeric weights 100 to 900, all
                // yielded as strings, making thirteen items in all. Callers comparing against a
                // number must compare text, for example "700".
                case CssProperty.FontWeight:
                    yield return "normal"; yield return "bold"; yield return "bolder"; yield return "lighter"; yield return "100"; yield return "200"; yield return "300"; yield return "400"; yield return "500"; yield return "600"; yield return "700"; yield return "800"; yield return "900"; break;

                case CssProperty.FontVariant:
                    yield return "normal"; yield return "small-caps"; break;

                case CssProperty.BackgroundRepeat:
                    yield return "repeat"; yield return "repeat-x"; yield return "repeat-y"; yield return "no-repeat"; break;

                case CssProperty.BackgroundAttachment:
                    yield return "scroll"; yield return "fixed"; break;

                // Cursor offers sixteen values, starting with "default" and "auto" and including
                // the eight directional resize cursors.
                case CssProperty.Cursor:
                    yield return "default"; yield return "auto"; yield return "crosshair"; yield return "pointer"; yield return "move"; yield return "e-resize"; yield return "ne-resize"; yield return "nw-resize"; yield return "n-resize"; yield return "se-resize"; yield return "sw-resize"; yield return "s-resize"; yield return "w-resize"; yield return "text"; yield return "wait"; yield return "help"; break;

                case CssProperty.BorderCollapse:
                    yield return "separate"; yield return "collapse"; break;

                case CssProperty.EmptyCells:
                    yield return "show"; yield return "hide"; break;

                case CssProperty.TableLayout:
                    yield return "automatic"; yield return "fixed"; break;

                case CssProperty.WhiteSpace:
                    yield return "normal"; yield return "nowrap"; yield return "pre"; yield return "pre-line"; yield return "pre-wrap"; break;

                case CssProperty.Position:
                    yield return "static"; yield return "relative"; yield return "absolute"; yield return "fixed"; break;

                // Overflow, OverflowX and OverflowY each repeat the same four keywords in separate
                // cases rather than sharing stacked labels. Editing one of these lists leaves the
                // other two unchanged.
                case CssProperty.Overflow:
                    yield return "visible"; yield return "hidden"; yield return "scroll"; yield return "auto"; break;
                case CssProperty.OverflowX:
                    yield return "visible"; yield return "hidden"; yield return "scroll"; yield return "auto"; break;
                case CssProperty.OverflowY:
                    yield return "visible"; yield return "hidden"; yield return "scroll"; yield return "auto"; break;

                case CssProperty.WordWrap:
                    yield return "normal"; yield return "break-word"; break;

                // The three box-sizing members also each carry their own copy of the same four
                // values. These include "initial" and "inherit", which no other list in this
                // method offers.
                case CssProperty.BoxSizing:
                    yield return "content-box"; yield return "border-box"; yield return "initial"; yield return "inherit"; break;
                case CssProperty.WebkitBoxSizing:
                    yield return "content-box"; yield return "border-box"; yield return "initial"; yield return "inherit"; break;
                case CssProperty.MozBoxSizing:
                    yield return "content-box"; yield return "border-box"; yield return "initial"; yield return "inherit"; break;
            }
        }
    }
}
