/*
 * Unpacks a stream that begins with encryption and compression flags, then a length-prefixed
 * header masked with a 4-byte XOR key and holding the AES IV and key. Whatever follows the mask is
 * the payload. Unpack copies it into a new MemoryStream rewound to 0.
 */
namespace BridaNia.Communication;
using System.IO;
using System.Security.Cryptography;

internal class PackedStreamReader
{
    public static MemoryStream Unpack(Stream input)
    {
        MemoryStream result;
        int index;
        var reader = new BinaryReader(input);
        var aes = Aes.Create();
        var isEncrypted = reader.ReadBoolean();
        var isCompressed = reader.ReadBoolean();
        var headerLength = reader.ReadUInt16();
        var header = new byte[headerLength];
        reader.Read(header, 0, headerLength);
        var mask = new byte[4];
        reader.Read(mask, 0, 4);
        // The mask repeats every 4 bytes, so header byte 6 is XORed with mask[2].
        for (index = 0; index < headerLength; index++) header[index] = (byte)(header[index] ^ mask[index % 4]);
        var headerReader = new BinaryReader(new MemoryStream(header, false));
        // A string and a boolean are read only to step past them.
        headerReader.ReadString();
        headerReader.ReadBoolean();
        var ivLength = headerReader.ReadByte();
        var iv = new byte[ivLength];
        headerReader.Read(iv, 0, ivLength);
        // Aes rejects an IV that is not 16 bytes or a key not 16, 24 or 32 bytes, and both are set
        // before the flags are checked.
        aes.IV = iv;
        var keyLength = headerReader.ReadByte();
        var key = new byte[keyLength];
        headerReader.Read(key, 0, keyLength);
        result = new MemoryStream();
        aes.Key = key;
        if (isEncrypted)
        {
            // Disposing the CryptoStream at block end also closes input by default.
            using var cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read);
            if (isCompressed)
                yx.can(cryptoStream, result);
            else
                CopyStream(cryptoStream, result);
        }
        else
        {
            if (isCompressed)
                yx.can(input, result);
            else
                CopyStream(input, result);
        }

        result.Position = 0;
        return result;
    }

    private static void CopyStream(Stream source, Stream destination)
    {
        // A 10000-byte source copies as 4096, 4096, then 1808 bytes; the loop ends when Read
        // returns 0.
        var buffer = new byte[4096];
        int read;
        while ((read = source.Read(buffer, 0, buffer.Length)) > 0) destination.Write(buffer, 0, read);
    }
}
