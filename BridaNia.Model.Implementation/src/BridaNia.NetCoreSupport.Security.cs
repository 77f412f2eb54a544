/// <summary>
/// Reads a stream made of two flag bytes, a length-prefixed header masked by a 4-byte XOR key, and
/// then a payload, and returns that payload in a new MemoryStream rewound to position 0. The
/// unmasked header supplies the AES IV and key. The flags choose whether the payload passes through
/// an AES decrypting CryptoStream, and whether db.ajt or CopyStream writes it out.
/// </summary>
internal class ResourceStreamReader {
	public static System.IO.MemoryStream Read(System.IO.Stream s) {
		System.IO.BinaryReader reader = new System.IO.BinaryReader(s);
		System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
		bool isEncrypted = reader.ReadBoolean();
		bool isCompressed = reader.ReadBoolean();
		int headerLength = reader.ReadUInt16();
		byte[] header = new byte[headerLength];
		reader.Read(header, 0, headerLength);
		byte[] mask = new byte[4];
		reader.Read(mask, 0, 4);
		for (int i = 0; i < headerLength; i++) {
			// Each header byte is XORed with the mask byte at i mod 4, so header byte 5 uses
			// mask[1].
			header[i] = (byte)(header[i] ^ mask[i % 4]);
		}
		System.IO.BinaryReader headerReader = new System.IO.BinaryReader(new System.IO.MemoryStream(header, false));
		// The string and flag ahead of the IV are read only to move past them.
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
		System.IO.MemoryStream result = new System.IO.MemoryStream();
		if (isEncrypted) {
			// Decryption reads on from the current position of s, just after the mask, and
			// disposing the CryptoStream also disposes s.
			using (System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(s, aes.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Read)) {
				if (isCompressed) {
					db.ajt(cryptoStream, result);
				} else {
					CopyStream(cryptoStream, result);
				}
			}
		} else if (isCompressed) {
			db.ajt(s, result);
		} else {
			CopyStream(s, result);
		}
		// The copy leaves the position at the end, so it is reset for the caller.
		result.Position = 0L;
		return result;
	}

	private static void CopyStream(System.IO.Stream source, System.IO.Stream destination) {
		byte[] buffer = new byte[4096];
		int read;
		// The loop stops when Read returns 0, the end of the source.
		while ((read = source.Read(buffer, 0, buffer.Length)) > 0) {
			destination.Write(buffer, 0, read);
		}
	}

	public ResourceStreamReader() {
	}
}

internal enum ResourceOption : int {
	First = 1,
	Second = 2,
}

internal struct IntPair {
	public int First;
	public int Second;
}
