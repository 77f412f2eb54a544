/*
 * Reads a framed stream made of two flag booleans, a 16-bit header length, the header, and a
 * 4-byte mask that is XORed over the header to recover an AES IV and key. The rest of the stream
 * is copied into a new MemoryStream. The copy goes through AES decryption when the first flag is
 * set and through ob.aag when the second is set. The result is rewound before it is returned.
 */
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

internal class AesStreamDecryptor
{
	public static MemoryStream DecryptToMemory(Stream input)
	{
		BinaryReader binaryReader = new BinaryReader(input);
		Aes aes = Aes.Create();
		bool encrypted = binaryReader.ReadBoolean();
		bool compressed = binaryReader.ReadBoolean();
		int headerLength = (int)binaryReader.ReadUInt16();
		byte[] header = new byte[headerLength];
		binaryReader.Read(header, 0, headerLength);
		byte[] mask = new byte[4];
		binaryReader.Read(mask, 0, 4);
		// The mask repeats every four bytes, so header[5] is XORed with mask[1].
		for (int i = 0; i < headerLength; i++)
		{
			header[i] ^= mask[i % 4];
		}
		BinaryReader headerReader = new BinaryReader(new MemoryStream(header, false));
		headerReader.ReadString();
		headerReader.ReadBoolean();
		int ivLength = (int)headerReader.ReadByte();
		byte[] iv = new byte[ivLength];
		headerReader.Read(iv, 0, ivLength);
		aes.IV = iv;
		int keyLength = (int)headerReader.ReadByte();
		byte[] key = new byte[keyLength];
		headerReader.Read(key, 0, keyLength);
		aes.Key = key;
		MemoryStream memoryStream = new MemoryStream();
		if (encrypted)
		{
			// Disposing the CryptoStream also closes input. When both flags are set, decryption
			// happens before ob.aag.
			using (CryptoStream cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
			{
				if (compressed)
				{
					ob.aag(cryptoStream, memoryStream);
				}
				else
				{
					CopyStream(cryptoStream, memoryStream);
				}
			}
		}
		else if (compressed)
		{
			ob.aag(input, memoryStream);
		}
		else
		{
			CopyStream(input, memoryStream);
		}
		memoryStream.Position = 0L;
		return memoryStream;
	}

	private static void CopyStream(Stream source, Stream destination)
	{
		byte[] array = new byte[4096];
		for (;;)
		{
			int num = source.Read(array, 0, array.Length);
			if (num <= 0)
			{
				break;
			}
			destination.Write(array, 0, num);
		}
	}
}
