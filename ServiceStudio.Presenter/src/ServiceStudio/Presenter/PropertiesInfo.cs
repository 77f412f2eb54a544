/*
 * Plain value holders for property-panel data. The readonly getters let these properties be read
 * on readonly struct instances without defensive copies.
 */
using ServiceStudio.Model;

namespace ServiceStudio.Presenter
{
    public struct PropertiesObjectsInfo
    {
        public string Name { readonly get; set; }
        public string Description { readonly get; set; }
        public Icon Icon { readonly get; set; }
        public object OwnerObject { readonly get; set; }
    }

    public struct PropertiesStatus
    {
        public string Description { readonly get; set; }
        public string Author { readonly get; set; }
        public string Date { readonly get; set; }
        public bool IsVisible { readonly get; set; }
        public View.Decoration Decoration { readonly get; set; }
    }
}
