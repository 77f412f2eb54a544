namespace BridaNia.MetaModel.Enumerations
{
    /// <summary>
    /// Classifies runtime kinds by the groups that RuntimeKind declares.
    /// </summary>
    public static class RuntimeKindExtensions
    {
        /// <summary>
        /// True when the kind has any runtime whose front end runs in a web browser (web, mobile
        /// or reactive, applications and libraries); false for None and for Service alone.
        /// </summary>
        public static bool SupportsWebBrowser(this RuntimeKind runtimeKind)
        {
            return (runtimeKind & RuntimeKind.AnyWebOrMobileOrReactive) != 0;
        }
    }
}
