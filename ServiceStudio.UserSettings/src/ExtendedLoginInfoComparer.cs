using System;
using ServiceStudio.Common;

internal sealed partial class ExtendedLoginInfoComparer<T>
{
	/// <summary>
	/// Two logins are the same recent-server entry when they name the same host and port and the same user (host and
	/// user names compared without case); otherwise they are ordered by host, port and user.
	/// </summary>
	public int Compare(T x, T y)
	{
		if (ReferenceEquals(x, y))
		{
			return 0;
		}
		if (x == null)
		{
			return -1;
		}
		if (y == null)
		{
			return 1;
		}
		int result = StringComparer.OrdinalIgnoreCase.Compare(x.HostInfo?.HostName, y.HostInfo?.HostName);
		if (result == 0)
		{
			result = Nullable.Compare(x.HostInfo?.PortNumber, y.HostInfo?.PortNumber);
		}
		return result != 0 ? result : StringComparer.OrdinalIgnoreCase.Compare(x.UserName, y.UserName);
	}
}
