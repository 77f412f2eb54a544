namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the possible module types.
    /// </summary>
    public enum NewModuleType
    {
        /// <summary>
        /// Blank and ServiceBlank are separate members from Service, so pick the exact one.
        /// </summary>
        WebResponsive,
        Mobile,
        Reactive,
        Service,
        Library,
        Blank,
        ServiceBlank,
        /// <summary>
        /// Extension is the last listed module type.
        /// </summary>
        Extension,
        // chosen: the tree holds no value for this
        AbstractModule,
        FlowsModule,
        IntegrationsModule,
        NewServiceBlankModule,
        PrivateModule,
        PublicModule
    }
}
