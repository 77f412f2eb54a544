/*
 * Holds a selector string and a media query string together as one mutable value, with the
 * constructor only copying both in.
 */
namespace ServiceStudio.Presenter.StylesEditor
{
    public class CssSelector
    {
        public string Selector { get; set; }
        public string MediaQuery { get; set; }

        public CssSelector(string selector, string mediaQuery)
        {
            Selector = selector;
            MediaQuery = mediaQuery;
        }
    }
}
