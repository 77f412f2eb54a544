/*
 * Lowercase extended-property keys: the HTML attribute names id, style, class, border and
 * cellpadding, plus ostagname.
 */
namespace ServiceStudio.Model
{
    public static class ExtendedProperties
    {

        public const string Id = "id";
        public const string Style = "style";
        public const string Class = "class";
        public const string Border = "border";
        public const string CellPadding = "cellpadding";
        public const string OSTagName = "ostagname";

    }
}
