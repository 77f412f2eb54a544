namespace ServiceStudio.Plugin.SAP
{
    /// <summary>
    /// Names, labels and keys shared by the SAP descriptors (written for the build: the first commit
    /// reads them through <c>using static ServiceStudio.Plugin.SAP.Constants</c> and <c>Constants.X</c>
    /// but does not hold them).
    /// </summary>
    internal static class Constants
    {
        /// <summary>Value of an imported metadata property that the import left empty.</summary>
        public const string SAP_EMPTY_VALUE = ""; // chosen: the tree holds no value for this

        /// <summary>Identifier of the SAP callback flow descriptor.</summary>
        public const string SapCallbackActionFlowDescriptor_Guid = "{6C1B9E3A-2F47-4D8B-9A51-0E7C3D2B8F14}"; // chosen: the tree holds no value for this

        /// <summary>Icon of a SAP callback flow, beside the connection's SAP.ico.</summary>
        public const string IconCallback = "SAP.ico"; // chosen: the tree holds no value for this

        /// <summary>Name of the callback type property of a SAP callback flow.</summary>
        public const string DescriptorSapCallbackActionFlow_Prop_CallbackType = "CallbackType"; // chosen: the tree holds no value for this

        // Labels of the callback types: the names of the CallbackType members.
        public const string _Unknown = "Unknown"; // chosen: the tree holds no value for this
        public const string OnBeforeConnection = "OnBeforeConnection"; // chosen: the tree holds no value for this
        public const string OnBeforeCall = "OnBeforeCall"; // chosen: the tree holds no value for this
        public const string OnAfterCall = "OnAfterCall"; // chosen: the tree holds no value for this

        /// <summary>Prefix of the choice that creates a missing callback flow ("Create OnBeforeCall").</summary>
        public const string _Create = "Create"; // chosen: the tree holds no value for this

        /// <summary>Label of the choice that clears a callback flow reference.</summary>
        public const string _Empty = "(None)"; // chosen: the tree holds no value for this

        // Names of the input each callback flow gets when it is created.
        public const string SapCallbackActionFlowInputDescriptor_Prop_OnBeforeInputType = "BeforeCallContext"; // chosen: the tree holds no value for this
        public const string SapCallbackActionFlowInputDescriptor_Prop_OnAfterInputType = "AfterCallContext"; // chosen: the tree holds no value for this

        /// <summary>Help page of the SAP callback flows.</summary>
        public const string HelpSapCallbackActionFlow = "https://success.bridania.com//Documentation/Integration/SAP/"; // chosen: the tree holds no value for this
    }
}
