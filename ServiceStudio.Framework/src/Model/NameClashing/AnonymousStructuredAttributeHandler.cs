namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Name clash for anonymous structured attribute 
	/// </summary>
	/// <date>2012.02.17</date>
    /// <process>Model ESpace</process>
	public sealed class AnonymousStructuredAttributeHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler< AnonymousStructuredAttributeHandler, AnonymousStructureAttribute  > {
	}

}
