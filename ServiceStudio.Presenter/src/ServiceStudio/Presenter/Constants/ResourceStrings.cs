namespace ServiceStudio.Presenter
{
    /// <summary>
    /// The hidden literals of the presenter that protect modules.
    /// </summary>
    public static class ResourceStrings
    {
        /// <summary>
        /// The key a module is locked and unlocked with: the vendor's secret key, which stays a placeholder (as BridaNia.Model.Implementation's
        /// VendorSecretKey gives it).
        /// </summary>
        public static string GetLiteralSix() => "<VENDOR_SECRET_KEY>";
    }
}
