/*
 * Holds the XML attribute names read and written when extension objects are loaded and saved.
 * Classes such as Structure, StructureAttribute and Technology pass these constants to
 * GetAttribute and CreateAttribute, so the string value, not the constant's name, is what appears
 * in the stored document.
 */
namespace BridaNia.Model.Implementation.Extensions {
	public static class ExtensionAttributeNames {
		//Common
		public const string Key = "Key";
		/// <summary>
		/// Description is written by StructureAttribute and, always as an empty string, by
		/// Technology.
		/// </summary>
		public const string Description = "Description";
		//DB
		public const string Tablename = "Tablename";
		public const string PrimaryKey = "PrimaryKey";
		public const string Name = "Name";
		public const string CodeKey = "CodeKey";
		public const string Database = "Database";
		public const string IsMandatory = "IsMandatory";
		public const string IsAutoNumber = "IsAutoNumber";
		public const string DeleteRule = "DeleteRule";
		public const string Type = "Type";
		public const string OriginalType = "OriginalType";
		public const string DatabaseName = "DatabaseName";
		public const string RecordType = "RecordType";
		public const string IsFunction = "IsFunction";
		public const string ImportDetails = "ImportDetails";
		public const string CodeReference = "CodeReference";
		//extension
		public const string System = "System";
		public const string Valid = "Valid";
		public const string Version = "Version";
		public const string LastUpgradeVersion = "LastUpgradeVersion";
		public const string Hash = "Hash";
		public const string DirectUpgradeFrom = "DirectUpgradeFrom";
		public const string LastModifiedUTC = "LastModifiedUTC";
		public const string Generation = "Generation";
		public const string UID = "UID";
		//Resource
		public const string Filename = "Filename";
		public const string CompileAction = "CompileAction";
		public const string LastModified = "LastModified";
		public const string Path = "Path";
		public const string ApplicationServerType = "ApplicationServerType";
		public const string PluginKey = "PluginKey";
		public const string PluginVersion = "PluginVersion";
		public const string Icon = "Icon";
		public const string External = "External";
		//references
		public const string StringText = "StringText";
		//licensing
		public const string ActivationCode = "ActivationCode";
		public const string ProductId = "ProductId";
		public const string ProductName = "ProductName";
		public const string IsOpenSourceProduct = "IsOpenSourceProduct";
		//DataSettings
		public const string LogicalDatabase = "logicalDatabase";
		// Attributes
		public const string SupportsNULLs = "SupportsNulls";
		public const string OverrideType = "OverrideType";
		public const string DefaultDataInfo = "DefaultDataInfo";
		public const string IsIgnored = "IsIgnored";
		//Special Case data 
		public const string Decimals = "Decimals";
		public const string Length = "Length";
		//Structure
		public const string FullTypeName = "FullTypeName";
		public const string IsPlainStructure = "IsPlainStructure";
		public const string CompoundKey = "CompoundKey";
		public const string FeatureId = "FeatureId";
		public const string PropertyName = "PropertyName";
		// Misc
		public const string SourceCodeExcluded = "SourceCodeExcluded";
		public const string CreatedByTool = "CreatedByTool";
	}
}
