namespace BridaNia.Model.Implementation.Extensions {

	/// <summary>
	/// Sets the identifier per each kind of extension object collection. 
	/// </summary>
	public enum ExtensionCollectionIndex { 
		/// <summary>
		/// EntitiesAttributes and StructuresAttributes share the value 54, so the number alone
		/// cannot tell the two collections apart.
		/// </summary>
		None = 0,
		BasicTypes = 121,
		ListTypes = 49,
		IdentifierTypes = 53,
		AnonymousStructure = 46,
		Actions = 373,
		ActionParameters = 410,
		Entities = 1,
		EntitiesAttributes = 54,
		Structures = 3,
		StructuresAttributes = 54,
		Resources = 21,
		Technology = 411
	};
}
