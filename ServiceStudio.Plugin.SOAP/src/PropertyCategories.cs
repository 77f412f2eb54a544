// The property-grid groups that the descriptors name through a constant; the other descriptors write the same group as the text "Advanced".
namespace ServiceStudio.Plugin.SOAP
{
    internal static class PropertyCategories
    {
        public const string Advanced = "Advanced";
    }
}
