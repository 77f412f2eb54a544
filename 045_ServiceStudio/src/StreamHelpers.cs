using System.IO;
using System.IO.Compression;

/// <summary>
/// Stream helper of <see cref="StreamDecryptor"/>: inflates a deflate-compressed stream into another (as the
/// StreamHelpers beside the StreamDecryptor of the other assemblies).
/// </summary>
internal static class StreamHelpers {

	public static void Decompress(Stream compressed, Stream target) {
		using (var inflater = new DeflateStream(compressed, CompressionMode.Decompress, true)) {
			inflater.CopyTo(target);
		}
	}
}
