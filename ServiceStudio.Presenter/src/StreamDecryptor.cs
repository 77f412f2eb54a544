/*
 * Reads a framed stream and returns its payload in a new memory stream rewound to the start. The
 * frame holds two flags, a length-prefixed header masked with four bytes, then the payload. The
 * header yields the AES IV and key, and the flags decide whether the payload is decrypted,
 * decompressed, both or neither before copying.
 */
using System.IO;
using System.Security.Cryptography;

internal class StreamDecryptor
{
	public static MemoryStream Decrypt(Stream source)
	{
		BinaryReader reader = new BinaryReader(source);
		Aes aes = Aes.Create();
		// The read order is fixed: the encrypted flag, then the compressed flag, then a 16-bit
		// header length.
		bool isEncrypted = reader.ReadBoolean();
		bool isCompressed = reader.ReadBoolean();
		int headerLength = reader.ReadUInt16();
		byte[] header = new byte[headerLength];

		reader.Read(header, 0, headerLength);

		byte[] mask = new byte[4];

		reader.Read(mask, 0, 4);

		for (int index = 0; index < headerLength; index++)
		{
			// Each header byte is XORed with mask[index % 4], so header byte 5 uses mask[1].
			header[index] = (byte)(header[index] ^ mask[index % 4]);
		}

		BinaryReader headerReader = new BinaryReader(new MemoryStream(header, false));
		// A string and a flag at the start of the header are read only to skip past them.
		headerReader.ReadString();
		headerReader.ReadBoolean();

		int ivLength = headerReader.ReadByte();
		byte[] iv = new byte[ivLength];

		headerReader.Read(iv, 0, ivLength);
		aes.IV = iv;

		int keyLength = headerReader.ReadByte();
		byte[] key = new byte[keyLength];

		headerReader.Read(key, 0, keyLength);
		aes.Key = key;

		MemoryStream result = new MemoryStream();

		if (isEncrypted)
		{
			using (CryptoStream cryptoStream = new CryptoStream(source, aes.CreateDecryptor(), CryptoStreamMode.Read))
			{
				if (isCompressed)
				{
					StreamHelpers.Decompress(cryptoStream, result);
				}
				else
				{
					CopyStream(cryptoStream, result);
				}
			}
		}
		else
		{
			if (isCompressed)
			{
				StreamHelpers.Decompress(source, result);
			}
			else
			{
				CopyStream(source, result);
			}
		}

		result.Position = 0L;
		return result;
	}

	private static void CopyStream(Stream input, Stream output)
	{
		byte[] buffer = new byte[4096];

		while (true)
		{
			int read = input.Read(buffer, 0, buffer.Length);

			if (read <= 0) return;

			output.Write(buffer, 0, read);
		}
	}
}
