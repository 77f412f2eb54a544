using FeatureManagement;

namespace ServiceStudio.Common.FeatureManagement; 

public interface ICustomXMLSerializer {

	/// <summary>
	/// Serializes the passed in <paramref name="source"/> FeatureToggleSet 
	/// </summary>
	/// <param name="source">The FeatureToggleSet instance to Serialize</param>
	/// <param name="version">The XML version to use</param>
	/// <returns>The Serialized string</returns>
	string Serialize(FeatureToggleSet source, string? version = null);
	
	/// <summary>
	/// Deserializes the passed in <paramref name="input"/> into a valid FeatureToggleSet object
	/// </summary>
	/// <param name="input">The input XML string</param>
	/// <param name="version">Out parameter, intended to be populated by the implementation. It should be assigned the version of the XML found in the input string</param>
	/// <returns>The FeatureToggleSet built from the XML string provided</returns>
	FeatureToggleSet Deserialize(string input, out string? version);
}
