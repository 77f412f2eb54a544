/*
 * Reads a manifest resource of the running assembly through StreamDecryptor into a table of
 * strings, built once by the static constructor, which GetString then looks up by id.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

internal sealed class StringResources
{
	public static string GetString(int id)
	{
		return ResourceTable.Instance.Lookup(id);
	}

	public static string DecryptString(int key)
	{
		char[] chars = @"ØéÓÂ".ToCharArray();
		int index = chars.Length;
		while (--index >= 0)
		{
			// Each char is XORed with 138 ^ key, so the call with key 0 XORs with 138.
			chars[index] ^= (char)(138 ^ key);
		}
		return new string(chars);
	}

	private sealed class ResourceTable
	{
		private static readonly StringDecryptor decryptor;

		public static readonly ResourceTable Instance;

		private Dictionary<int, string> strings;

		static ResourceTable()
		{
			decryptor = DecryptString;
			Instance = new ResourceTable();
		}

		private ResourceTable()
		{
			MemoryStream stream = StreamDecryptor.Decrypt(Assembly.GetExecutingAssembly().GetManifestResourceStream(decryptor(0)));
			BinaryReader reader = new BinaryReader(stream);
			strings = new Dictionary<int, string>();
			long length = stream.Length;
			while (stream.Position < length)
			{
				// Each key is the stream offset before the read, plus 50, XORed with 33031, so
				// callers must pass that derived id; any other id makes Lookup throw
				// KeyNotFoundException.
				strings.Add(((int)stream.Position + 50) ^ 33031, reader.ReadString());
			}
		}

		public string Lookup(int id)
		{
			return strings[id];
		}
	}

	private delegate string StringDecryptor(int key);
}
