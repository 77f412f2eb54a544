using ServiceStudio.PluginAPI.Descriptors.Builtin;
using BridaNia.Model.UI;
using System.Linq;

namespace ServiceStudio.Plugin.NRWidgets
{
    public static class WidgetCustomStyleHelper
    {
        /// <summary>
        /// Adds the correct custom style to the widget, based on the align provided. If already has text-align style with different value, overwrites it.
        /// </summary>
        /// <param name="widget">The widget.</param>
        /// <param name="alignment">The alignment.</param>
        /// <returns>If was able to change the align to the regarding style.</returns>
        public static bool SetTextAlign(IWidget widget, Alignment alignment)
        {
            // AlignNone and any unlisted value leave the widget untouched and report false, so
            // callers can tell that no style was written.
            switch (alignment)
            {
                case Alignment.Default:
                    return false;
                case Alignment.Left:
                    return AddStyle(widget, WidgetsConstants.CustomStyles.TextAlignLeft);
                case Alignment.Center:
                    return AddStyle(widget, WidgetsConstants.CustomStyles.TextAlignCenter);
                case Alignment.Right:
                    return AddStyle(widget, WidgetsConstants.CustomStyles.TextAlignRight);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Adds the specified style to the widget, respecting existing styles.
        /// Overrides duplicated style element with new value.
        /// </summary>
        /// <param name="widget">The widget.</param>
        /// <param name="style">The style.</param>
        /// <returns>If was able to add style.</returns>
        public static bool AddStyle(IWidget widget, string style)
        {
            // The style must be exactly one "property: value" pair. Text with no colon, or with
            // more than one, is rejected before the widget is read.
            string[] newStyleElements = style.Split(':');

            if (newStyleElements.Length != 2)
            {
                return false;
            }

            string customStyle = widget.CustomStyle;

            // With no existing style the new pair is stored exactly as given, untrimmed and with
            // no trailing semicolon.
            if (customStyle == null)
            {
                widget.CustomStyle = style;
                return true;
            }

            // Empty entries are dropped, so a trailing ";" or a doubled ";;" does not count as a
            // malformed declaration.
            string[][] currentStyles = customStyle.Split(';', System.StringSplitOptions.RemoveEmptyEntries)
                                                    .Select(x => x.Split(':')).ToArray();

            // If any existing declaration lacks a single colon (for example a value that itself
            // holds a colon), the whole style is left as it was and false is returned.
            if (!currentStyles.All((styleElement) => styleElement.Length == 2))
            {
                return false;
            }

            // Keys and values are trimmed, so "text-align:left" and " text-align : left" map to
            // the same entry.
            var styleMap = currentStyles.GroupBy(x => x[0].Trim()).ToDictionary(g => g.Key, g => g.Last()[1].Trim());

            newStyleElements = newStyleElements.Select(x => x.Trim()).ToArray();

            // An existing key is overwritten in place, which keeps the declaration count the same.
            if (styleMap.ContainsKey(newStyleElements[0]))
            {
                styleMap[newStyleElements[0]] = newStyleElements[1];
            }
            else
            {
                styleMap.Add(newStyleElements[0], newStyleElements[1]);
            }

            // The style is rebuilt in a normalized form. For example, "color:red" plus
            // "text-align: center" gives "color: red; text-align: center;".
            widget.CustomStyle = string.Join(" ", styleMap.Select(x => $"{x.Key}: {x.Value};"));
            return true;
        }

    }
}
