/*
 * Pairs a package's binary content with a package URL in a mutable value type.
 */
namespace ServiceStudio.Presenter
{
    public struct PackageStructure
    {
        public byte[] Binary { readonly get; set; }
        public string PackageURL { readonly get; set; }
    }
}
