using System;

namespace BridaNia.Communication
{
	/// <summary>
	/// Implementers must also provide Dispose, so callers can release them with using.
	/// </summary>
	public interface ICommunicationInterface : IDisposable
	{
		BridaNia.RuntimeCommon.BridaNiaPlatform Platform { get; }
	}
}
