namespace ServiceStudio.Plugin.SAP.Resources
{
    /// <summary>
    /// Resource keys of the SAP callback flow input's built-in properties (written for the build: the
    /// first commit reads them but does not hold them; the names are those of the built-in
    /// properties, the help texts their plainest form).
    /// </summary>
    internal static class Resource
    {
        internal static class Keys
        {
            public const string IsMandatoryProperty_Name = "IsMandatory"; // chosen: the tree holds no value for this
            public const string DefaultValueProperty_Name = "DefaultValue"; // chosen: the tree holds no value for this
            public const string IsMandatoryProperty_HelpText = "Set to Yes if the input parameter must be given a value."; // chosen: the tree holds no value for this
            public const string DefaultValueProperty_HelpText = "Value the input parameter takes when none is given."; // chosen: the tree holds no value for this
        }
    }
}
