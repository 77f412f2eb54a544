/*
 * Holds the XML element tag names for extension documents. Each serialized object returns one of
 * these from its TagName override, and Technology uses the plural names to write its container
 * elements.
 */
namespace BridaNia.Model.Implementation.Extensions {
	/// <summary>
	/// Element tag names
	/// </summary>
	public static class ExtensionTagNames {
		public const string	Extension = "Extension";
		public const string	Entities = "Entities";
		public const string	Entity = "Entity";
		public const string	Attribute = "Attribute";
		public const string	Expression = "Expression";
		/// <summary>
		/// The constant is named EmptyExpression, but the tag it writes is just Empty.
		/// </summary>
		public const string	EmptyExpression = "Empty";
		public const string Structures = "Structures";
		public const string	Structure = "Structure";
		public const string Actions = "Actions";
		public const string Action = "Action";
		public const string Resources = "Resources";
		public const string Resource = "Resource";
		public const string JavaBody = "JavaBody";
		public const string Body = "Body";
		public const string Variables = "Variables";
		public const string InputParameter = "InputParameter";
		public const string OutputParameter = "OutputParameter";
		public const string Data = "Data";
		public const string References = "References";
		public const string Reference = "Reference";
		public const string Technologies = "Technologies";
		/// <summary>
		/// When saving, each Technology element gets Resources, Actions, Structures and Entities
		/// child elements.
		/// </summary>
		public const string Technology = "Technology";
		public const string ExtensionContent = "ExtensionContent";
		public const string ModelFeatures = "ModelFeatures";
		public const string ModelFeature = "ModelFeature";
		public const string ModelFeaturesUsage = "ModelFeaturesUsage";
		public const string ModelFeaturesUsages = "ModelFeaturesUsages";
		public const string PreCDModelFeaturesUsages = "PreCDModelFeaturesUsages";
	}
}
