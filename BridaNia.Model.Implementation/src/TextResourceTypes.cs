namespace BridaNia.Model.Implementation {
	public enum TextResourceType {
		Property,
		ExpressionTextLiteral,
		JavaScriptTextLiteral,
		// chosen: the tree holds no value for this
		Default
	}

	/// <summary>
	/// Called once per text resource found, with its name, its kind and the text used when no
	/// translation exists.
	/// </summary>
	public delegate void VisitTextResource(string name, TextResourceType type, string defaultValue);
}
