namespace ServiceStudio.Model
{
using ObjectKeys = BridaNia.ObjectKeys;

public static partial class SystemActions
{
	public sealed partial class OnBeginWebRequest: Flows.AbstractSystemServerAction
	{
	}
}
}
