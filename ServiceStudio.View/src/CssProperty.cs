/*
 * Describes one CSS declaration as a value struct: the property name and value, the selectors it
 * applies under, its source and stylesheet key, a numeric index and order, and its specificity as
 * text.
 */
namespace ServiceStudio.View
{
    public struct CssProperty
    {
        public string name { get; set; }
        public string value { get; set; }
        public string[] selectors { get; set; }
        public CssPropertySource source { get; set; }
        public string stylesheetKey { get; set; }
        public double index { get; set; }
        public double order { get; set; }
        public string specificity { get; set; }
    }
}
