namespace ServiceStudio.Expressions
{
	/// <summary>
	/// How an expression refers to an element: by the object itself, by name, or not validly.
	/// </summary>
	public enum ExpressionElementReferenceType { AbstractObject, Name, Invalid,
 // Used by ServiceStudio.Framework and missing here; numbers past those in use.
 Object = 3,
 ByName = 4,
 Unknown = 5,
 // chosen: the tree holds no value for this
 Attribute = 6,
 LocalVariable = 7,
 ModelElement = 8,
 OutputParameter = 9,
 RuntimeProperty = 10,
 Static = 11
 }
}
