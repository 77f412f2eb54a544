namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Reference static records
	/// </summary>
	/// <date>2011.11.25</date>
    /// <process>Model about ESpace Content</process>
	public sealed class ReferenceStaticRecordHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler< ReferenceStaticRecordHandler, ReferenceStaticRecord> {
	}

}
