namespace BridaNia.Model.Implementation
{
    /// <summary>
    /// Names of model properties that code compares against a property descriptor's name
    /// (AbstractObjectKind's translation-resource rules).
    /// </summary>
    public static class PropertyConstants
    {
        public const string DefaultValuePropertyName = ModelAttributeNames.DefaultValue;
        // The entity properties that the entity editors (ServiceStudio.Presenter) pick out of the properties pane.
        public const string Label = ModelAttributeNames.Label;
        public const string ShowTenantIdentifier = ModelAttributeNames.ShowTenantIdentifier;
        public const string UpdateBehaviour = ModelAttributeNames.UpdateBehavior;
        // chosen: the tree holds no value for these (the property names as the descriptors name them)
        public const string LabelPlural = "LabelPlural";
        public const string IdentifierAttribute = "IdentifierAttribute";
        public const string LabelAttribute = "LabelAttribute";
        public const string IsActiveAttribute = "IsActiveAttribute";
        public const string OrderByAttribute = "OrderByAttribute";
        public const string IsDestroyedOnPublish = "IsDestroyedOnPublish";
        public const string IsMultiTenant = "IsMultiTenant";
    }
}
