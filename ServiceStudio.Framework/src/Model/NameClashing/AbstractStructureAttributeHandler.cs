namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Abstract static structure attribute name clash
	/// </summary>
	/// <date>2012.02.17</date>
    /// <process>Model ESpace</process>
	public sealed class AbstractStructureAttributeHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler< AbstractStructureAttributeHandler, AbstractStructureAttribute  > {
	}

}
