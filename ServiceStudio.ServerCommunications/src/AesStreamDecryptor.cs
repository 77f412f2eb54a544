/*
 * Reads a framed stream into memory: two flag bytes, a length-prefixed header masked by XOR with a
 * 4-byte mask, then the body. The unmasked header supplies the AES IV and key. The body is copied
 * into a new MemoryStream by StreamHelpers.ana or CopyStream, either through a decrypting
 * CryptoStream or unchanged, depending on the two flags.
 */
using System.IO;
using System.Security.Cryptography;

internal class AesStreamDecryptor {
	public static MemoryStream Decrypt(Stream input) {
		MemoryStream output;
		BinaryReader reader = new BinaryReader(input);
		Aes aes = Aes.Create();
		bool isEncrypted = reader.ReadBoolean();
		bool useStreamHelper = reader.ReadBoolean();
		// The header length is an unsigned 16-bit value, so it ranges from 0 to 65535.
		int headerLength = reader.ReadUInt16();
		byte[] header = new byte[headerLength];
		reader.Read(header, 0, headerLength);
		byte[] mask = new byte[4];
		reader.Read(mask, 0, 4);
		// The mask repeats every four bytes; for example, header byte 5 is XORed with mask[1]
		// because 5 % 4 = 1.
		for (int index = 0; index < headerLength; index++) {
			header[index] = (byte)(header[index] ^ mask[index % 4]);
		}
		BinaryReader headerReader = new BinaryReader(new MemoryStream(header, false));
		// These fields are read and discarded only to move the reader to the IV.
		headerReader.ReadString();
		headerReader.ReadBoolean();
		// The IV and the key each carry a one-byte length, so each is at most 255 bytes; the Aes
		// setters throw on sizes that AES does not accept.
		int ivLength = headerReader.ReadByte();
		var iv = new byte[ivLength];
		headerReader.Read(iv, 0, ivLength);
		aes.IV = iv;
		int keyLength = headerReader.ReadByte();
		var key = new byte[keyLength];
		headerReader.Read(key, 0, keyLength);
		output = new MemoryStream();
		aes.Key = key;
		if (isEncrypted) {
			using (CryptoStream cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read)) {
				if (useStreamHelper) {
					StreamHelpers.ana(cryptoStream, output);
				} else {
					CopyStream(cryptoStream, output);
				}
			}
		} else if (useStreamHelper) {
			StreamHelpers.ana(input, output);
		} else {
			CopyStream(input, output);
		}
		// Rewinding lets callers read the result from its start.
		output.Position = 0L;
		return output;
	}

	private static void CopyStream(Stream source, Stream destination) {
		var buffer = new byte[4096];
		while (true) {
			var chunk = buffer;
			var count = source.Read(chunk, 0, chunk.Length);
			if (count <= 0) {
				break;
			}
			destination.Write(chunk, 0, count);
		}
	}
}

internal struct IndexPair {
	public int First;
	public int Second;
}
