/*
 * Reads a header from the stream and XOR-unmasks an embedded block to obtain an AES IV and key. It
 * then copies the rest of the stream into a MemoryStream rewound to the start, decrypting it,
 * passing it through StreamHelpers.agi, or both, as two header flags require.
 */
using System.IO;
using System.Security.Cryptography;

internal class StreamDecryptor {

	public static MemoryStream Decrypt(Stream encryptedStream) {
		BinaryReader binaryReader = new BinaryReader(encryptedStream);
		Aes aes = Aes.Create();
		bool encrypted = binaryReader.ReadBoolean();
		bool zip = binaryReader.ReadBoolean();
		int num = (int)binaryReader.ReadUInt16();
		byte[] encTextBytes = new byte[num];
		binaryReader.Read(encTextBytes, 0, num);
		byte[] mask = new byte[4];
		binaryReader.Read(mask, 0, 4);
		// Each byte is XORed with the 4-byte mask, cycling by index; for example, byte 5 uses
		// mask[1].
		for (int index = 0; index < num; index++) {
			encTextBytes[index] = (byte)(encTextBytes[index] ^ mask[index % 4]);
		}

		BinaryReader binaryReader2 = new BinaryReader(new MemoryStream(encTextBytes, false));
		// The block's leading string and flag are read only to move past them to the IV.
		binaryReader2.ReadString();
		binaryReader2.ReadBoolean();
		int count = (int)binaryReader2.ReadByte();
		byte[] iv = new byte[count];
		binaryReader2.Read(iv, 0, count);
		aes.IV = iv;
		int count2 = (int)binaryReader2.ReadByte();
		byte[] key = new byte[count2];
		binaryReader2.Read(key, 0, count2);
		aes.Key = key;

		MemoryStream memoryStream = new MemoryStream();
		if (encrypted) {
			// Decryption reads on from the stream's current position, just after the mask, so the
			// payload directly follows the header.
			using (CryptoStream cryptoStream = new CryptoStream(encryptedStream, aes.CreateDecryptor(), CryptoStreamMode.Read)) {
				if (zip) {
					StreamHelpers.agi(cryptoStream, memoryStream);
				} else {
					CopyChunked(cryptoStream, memoryStream);
				}
			}
		} else if (zip) {
			StreamHelpers.agi(encryptedStream, memoryStream);
		} else {
			CopyChunked(encryptedStream, memoryStream);
		}

		memoryStream.Position = 0L;
		return memoryStream;
	}

	private static void CopyChunked(Stream encryptedStream, Stream decryptedStream) {
		byte[] array = new byte[4096];
		int num;
		while ((num = encryptedStream.Read(array, 0, array.Length)) > 0) {
			decryptedStream.Write(array, 0, num);
		}
	}
}
