/*
 * Reads a settings stream made of two flags, a masked header and a payload. It unmasks the header
 * to get an AES IV and key, then copies the payload into a rewound memory stream, decrypting it
 * only when the first flag is set.
 */
using System;
using System.IO;
using System.Security.Cryptography;

internal class StreamDecryptor
{
	public static MemoryStream DecryptToMemory(Stream settingsFileStream)
	{
		BinaryReader binaryReader = new BinaryReader(settingsFileStream);
		Aes aes = Aes.Create();
		bool isEncrypted = binaryReader.ReadBoolean();
		bool useBuiltInCopy = binaryReader.ReadBoolean();
		ushort headerLength = binaryReader.ReadUInt16();
		byte[] header = new byte[headerLength];
		binaryReader.Read(header, 0, headerLength);
		byte[] mask = new byte[4];
		binaryReader.Read(mask, 0, 4);
		for (int i = 0; i < headerLength; i++)
		{
			// Mask bytes repeat every four, so header[5] is XORed with mask[1].
			header[i] = (byte)(header[i] ^ mask[i % 4]);
		}
		using BinaryReader headerReader = new BinaryReader(new MemoryStream(header, writable: false));
		// The string and flag are skipped to reach the IV length byte.
		headerReader.ReadString();
		headerReader.ReadBoolean();
		int ivSize = headerReader.ReadByte();
		byte[] iv = new byte[ivSize];
		headerReader.Read(iv, 0, ivSize);
		aes.IV = iv;
		int keySize = headerReader.ReadByte();
		byte[] key = new byte[keySize];
		headerReader.Read(key, 0, keySize);
		MemoryStream item = new MemoryStream();
		aes.Key = key;
		if (isEncrypted)
		{
			// The payload starts right after the mask; disposing this CryptoStream also disposes
			// settingsFileStream.
			using (CryptoStream cryptoStream = new CryptoStream(settingsFileStream, aes.CreateDecryptor(), CryptoStreamMode.Read))
			{
				if (useBuiltInCopy)
				{
					cryptoStream.CopyTo(item);
				}
				else
				{
					StreamDecryptor.CopyStream(cryptoStream, item);
				}
			}
		}
		else if (useBuiltInCopy)
		{
			settingsFileStream.CopyTo(item);
		}
		else
		{
			StreamDecryptor.CopyStream(settingsFileStream, item);
		}
		// Rewinding lets callers read the copied payload from its first byte.
		item.Position = 0L;
		return item;
	}

	private static void CopyStream(Stream srcStream, Stream destStream)
	{
		byte[] buffer = new byte[4096];
		int bytesRead;
		// A zero-byte read ends the copy, and partial reads write only bytesRead bytes.
		while ((bytesRead = srcStream.Read(buffer, 0, buffer.Length)) > 0)
		{
			destStream.Write(buffer, 0, bytesRead);
		}
	}
}
