/*
 * Lists keyboard shortcuts in named groups; each shortcut has a description, a key and a second,
 * alternative key.
 */
namespace ServiceStudio.View
{
    public struct Shortcut
    {
        public string description { get; set; }
        public string key { get; set; }
        public string alternativeKey { get; set; }
    }

    public struct ShortcutsGroup
    {
        public string name { get; set; }
        public Shortcut[] shortcuts { get; set; }
    }
}
