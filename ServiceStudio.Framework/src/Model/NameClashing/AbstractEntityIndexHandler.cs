using BridaNia.Model;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Name clash for abstract entities and entity indexes
	/// </summary>
	/// <date>2010.10.20</date>
    /// <process>Model ESpace</process>
	public sealed class AbstractEntityIndexHandler : UniqueObjectNameOfSameTypeInParentAbstractHandler< AbstractEntityIndexHandler, AbstractEntityIndex > {


    }

}
