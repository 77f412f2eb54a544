namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Custom static records name clash
	/// </summary>
	/// <date>2011.03.21</date>
    /// <process>Model ESpace</process>
	public sealed class CustomStaticRecordHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler< CustomStaticRecordHandler, CustomStaticRecord  > {
	}

}
