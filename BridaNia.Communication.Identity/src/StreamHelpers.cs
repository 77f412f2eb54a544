using System.IO;
using System;

/// <summary>
/// The helper that <see cref="StreamDecryptor"/> calls for a compressed body. Its only callers read the hidden string
/// tables, which are not decoded in this build (their resources are absent, and no decoder is written for them),
/// so it refuses.
/// </summary>
internal static class StreamHelpers {

	public static void agi(Stream compressed, Stream target) {
		throw new NotSupportedException("The compressed bodies of hidden string tables are not decoded.");
	}
}
