/*
 * Loads strings from an embedded assembly resource once, on first use, and serves them by integer
 * key; the resource name is rebuilt at runtime by XOR.
 */
namespace BridaNia.Model.Implementation {
	internal sealed class ObfuscatedStrings {
		public static string Get(int s) {
			return StringTable.Instance.Get(s);
		}

		public static string DecodeResourceName(int s) {
			char[] chars = "\u0003\u0011!\n".ToCharArray();
			for (int i = chars.Length - 1; i >= 0; i--) {
				// Each character is XORed with the constant and the argument, so the name depends
				// on s; the table passes 0.
				chars[i] = (char)(chars[i] ^ 104 ^ s);
			}
			return new string(chars);
		}

		private sealed class StringTable {
			private static readonly StringDecoder nameDecoder;

			public static readonly StringTable Instance;

			private global::System.Collections.Generic.Dictionary<int, string> strings;

			static StringTable() {
				// Assigned before Instance because the constructor calls it, and static
				// initializers run in textual order.
				nameDecoder = DecodeResourceName;
				Instance = new StringTable();
			}

			private StringTable() {
				global::System.IO.MemoryStream s = df.ali(global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(StringTable)).Assembly
					.GetManifestResourceStream(nameDecoder(0)));
				var binaryReader = new global::System.IO.BinaryReader(s);
				strings = new global::System.Collections.Generic.Dictionary<int, string>();
				long length = s.Length;
				while (s.Position < length) {
					// Each key is derived from the stream position before the read.
					strings.Add(((int)s.Position + 54) ^ 14525, binaryReader.ReadString());
				}
			}

			/// <summary>
			/// Throws KeyNotFoundException for any key not produced while loading.
			/// </summary>
			public string Get(int s) => strings[s];
		}

		private delegate string StringDecoder(int p0);
	}
}
