namespace BridaNia.Model.Implementation
{
    /// <summary>
    /// Names of model properties that code compares against a property descriptor's name
    /// (AbstractObjectKind's translation-resource rules).
    /// </summary>
    public static class PropertyConstants
    {
        public const string DefaultValuePropertyName = ModelAttributeNames.DefaultValue;
    }
}
