namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Description of DataSourceHandler.     
	/// </summary>
	/// <date>5/16/2013 3:20:15 PM</date>
    /// <process>Global</process>
	public sealed class DataSourceHandler 
        : AbstractDataTableAttributeHandler<DataSourceHandler, DataSource> {
    }
}
