/// <summary>
/// Service studio event OnAfterFetch.
/// 
/// ATENTION!!! This is a auto-generated code! 
/// This means that any change made to this file will be lost when the file is regenerated. 
/// This source code is automatically compiled in Service Studio.
/// </summary>
namespace ServiceStudio.Model
{
	public static partial class NREvents
	{
	/// <summary>
	/// Node <c>OnAfterFetch</c> represents the Flow associated with an OnAfterFetch of a DataSetNode.
	/// </summary>
	sealed public partial class OnAfterFetch : AbstractClientSideEvent
	{
	}
	}
}
