using System.IO;
using System.IO.Compression;

/// <summary>
/// Helpers of AesStreamDecoder: a compressed resource body is a deflate stream.
/// </summary>
internal static class CryptoHelpers {

    public static void Decompress(Stream source, Stream destination) {
        using (var deflate = new DeflateStream(source, CompressionMode.Decompress, true)) {
            deflate.CopyTo(destination);
        }
    }

}
