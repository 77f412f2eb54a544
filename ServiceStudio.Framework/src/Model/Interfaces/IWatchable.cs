/*
 * Exposes a name and a read-only watchability flag.
 */
using System;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model.Interfaces
{
	public interface IWatchable:IObject
	{
		bool IsIndeedWatchable { get; }
		String Name { get;  }
	}
}
