namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Meta entity attribute name clash
	/// </summary>
	/// <date>2012.02.17</date>
    /// <process>Model ESpace</process>
	public sealed class MetaEntityAttributeHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler< MetaEntityAttributeHandler, MetaEntityAttribute  > {
	}

}
