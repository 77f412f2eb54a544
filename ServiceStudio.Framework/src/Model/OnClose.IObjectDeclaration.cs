namespace ServiceStudio.Model
{
	using BridaNia.Model;
	using BridaNia.ObjectKeys;
	using BridaNia.Model.Logic;
	using ServiceStudio.Model.Interfaces;
	using static ProcessNodes;
	using IObject = ServiceStudio.Model.Interfaces.IObject;
		
	public static partial class Flows
	{
		#region OnClose class

		/// <summary>
		/// Screen OnClose flow.
		/// </summary>
		public sealed partial class OnClose : AbstractActivityCallback, IObject
		{
		}

		#endregion
	}
}
