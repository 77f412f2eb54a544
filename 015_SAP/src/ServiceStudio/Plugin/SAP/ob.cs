using System.IO;
using System.IO.Compression;

/// <summary>
/// Helper of AesStreamDecryptor: a compressed resource body is a deflate stream.
/// </summary>
internal static class ob
{
	public static void aag(Stream compressed, Stream target)
	{
		using (var inflater = new DeflateStream(compressed, CompressionMode.Decompress, true))
		{
			inflater.CopyTo(target);
		}
	}
}
