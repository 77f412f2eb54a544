namespace BridaNia.Model.Implementation
{
    /// <summary>
    /// Constants that Oml, LUVUtils and Localization use and the rest of ModelConstants lacks.
    /// </summary>
    public static partial class ModelConstants
    {
        /// <summary>The fragment that holds the header collection (written without a Fragment wrapper).</summary>
        public const string OmlHeaderCollection = "Header";
        /// <summary>The fragment that holds the module element itself.</summary>
        public const string OmlESpaceFragment = "AbstractESpace";
        public const string OmlXPathMasterModel = "//MasterModel";
        public const string OmlAttrObjectKey = "ObjectKey";
        public const string OmlAttrCompressedKeyMapIndex = "CompressedKeyMapIndex";

        /// <summary>Versions above the last upgrade version up to this one count as equal to it.</summary>
        public static readonly System.Version MaxEquivalentLastUpgradeVersion = BridaNia.MetaModel.LastUpgradeVersion.Value;

        // Text resource names are "marker.hash.suffix", files "<module>[.<culture>].<extension>".
        public const string SuffixSeparator = ".";
        public const string ResourceKeySeparator = ".";
        public const string JScriptMarker = "JS";
        public const string FilenameSeparator = ".";
        public const string CultureFileSuffix = ".";
        public const string ResourcesFileCompiledExtension = "resources.dll";
        public const string ResourcesFileNotCompiledExtension = "resx";
    }
}
