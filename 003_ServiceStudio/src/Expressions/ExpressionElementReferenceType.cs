namespace ServiceStudio.Expressions
{
	/// <summary>
	/// How an expression refers to an element: by the object itself, by name, or not validly.
	/// </summary>
	public enum ExpressionElementReferenceType { AbstractObject, Name, Invalid }
}
