namespace ServiceStudio.Model.NameClashing
{

	/// <summary>
	/// Description of GroupByAttributeHandler.     
	/// </summary>
	/// <date>5/16/2013 3:20:15 PM</date>
    /// <process>Global</process>
	public sealed class GroupByAttributeHandler 
        : AbstractDataTableAttributeHandler<GroupByAttributeHandler, GroupByAttribute> {
    }
}
