namespace BridaNia.MetaModel.Enumerations
{
    using BridaNia.FrameworkExtensions;

    /// <summary>
    /// Display text comes from ReferenceKindExtensions.DisplayName; eSpace is 0 and is the default.
    /// </summary>
    [DisplayNameMethod(typeof(ReferenceKindExtensions), nameof(ReferenceKindExtensions.DisplayName))]
    public enum ReferenceKind
    {
        eSpace,
        Extension,
        Unknown,
        /// <summary>
        /// A reference to a static entity.
        /// </summary>
        StaticEntity,
        // Used by ServiceStudio.Framework and missing here; added after the numbers in use.
        Dependent,
        PRODUCTION,
        Dynamic,
        Inner,
        Implicit,
        API,
        Database,
        RegularModule,
        System,
        // chosen: the tree holds no value for this
        Module,
        Provider,
        Proxy,
        Reference,
        Uses,
        WebService
    }
}
