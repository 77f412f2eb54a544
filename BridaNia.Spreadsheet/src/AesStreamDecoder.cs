/*
 * Turns a framed stream into an in-memory copy of its payload. The frame holds two flag bytes, a
 * length-prefixed header masked with a repeating four-byte XOR key, and then the body. The
 * unmasked header supplies the AES IV and key. The flags choose whether the body is decrypted,
 * decompressed, both, or copied as is.
 */
using System.IO;
using System.Security.Cryptography;

internal class AesStreamDecoder {

    public static MemoryStream DecryptStream(Stream stream) {

        var output = new MemoryStream();

        var reader = new BinaryReader(stream);

        var aes = Aes.Create();
        var isEncrypted = reader.ReadBoolean();
        var isCompressed = reader.ReadBoolean();

        var headerSize = reader.ReadUInt16();
        var header = new byte[headerSize];
        reader.Read(header, 0, headerSize);

        var xorKey = new byte[4];
        reader.Read(xorKey, 0, 4);

        // Byte i is XORed with xorKey[i % 4], so for headerSize 6, bytes 4 and 5 reuse key bytes 0
        // and 1.
        for (var i = 0; i < headerSize; i++) {
            header[i] = (byte)(header[i] ^ xorKey[i % 4]);
        }

        using (var secondStreamReader = new BinaryReader(new MemoryStream(header, false))) {
            // A string and a flag come before the IV and are read only to move past them.
            secondStreamReader.ReadString();
            secondStreamReader.ReadBoolean();

            var ivLength = secondStreamReader.ReadByte();
            var iv = new byte[ivLength];
            secondStreamReader.Read(iv, 0, ivLength);
            aes.IV = iv;

            var keyLength = secondStreamReader.ReadByte();
            var key = new byte[keyLength];
            secondStreamReader.Read(key, 0, keyLength);
            aes.Key = key;
        }

        // The body is read from the source stream at its current position, just after the XOR key.
        if (isEncrypted) {
            using (var cryptoStream = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read)) {
                if (isCompressed) {
                    CryptoHelpers.Decompress(cryptoStream, output);
                }
                else {
                    Copy(cryptoStream, output);
                }
            }
        }
        else {
            if (isCompressed) {
                CryptoHelpers.Decompress(stream, output);
            }
            else {
                Copy(stream, output);
            }
        }

        // Rewinds so callers read the payload from its start.
        output.Position = 0;

        return output;
    }

    private static void Copy(Stream source, Stream destination) {

        var buffer = new byte[4096];

        int bytesRead;
        // Copies in 4096-byte chunks until Read returns 0.
        while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0) {
            destination.Write(buffer, 0, bytesRead);
        }
    }

}
