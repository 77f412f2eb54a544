using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The hidden string table of ServiceStudio.Plugin.SAP (property names, help texts and messages of the
/// SAP objects), read the way the other assemblies read theirs: an encrypted resource of this assembly,
/// opened with AesStreamDecryptor, holding one string after another, each found by its position. The
/// resource is not part of the sources; without it every lookup fails with an error that names it.
/// </summary>
internal static class StringLookup
{
	private const string ResourceName = "ServiceStudio.Plugin.SAP.StringLookup";

	private static readonly Lazy<Dictionary<int, string>> Strings = new Lazy<Dictionary<int, string>>(Load);

	public static string GetString(int id)
	{
		if (!Strings.Value.TryGetValue(id, out var value))
		{
			throw new KeyNotFoundException($"String {id} is not in the string table resource '{ResourceName}'.");
		}
		return value;
	}

	private static Dictionary<int, string> Load()
	{
		var assembly = typeof(StringLookup).Assembly;
		var resource = assembly.GetManifestResourceStream(ResourceName)
			?? throw new InvalidOperationException($"The string table resource '{ResourceName}' of {assembly.GetName().Name} is missing, so its hidden strings (property names, help texts, messages) cannot be read.");
		using (resource)
		using (var stream = AesStreamDecryptor.DecryptToMemory(resource))
		{
			var reader = new BinaryReader(stream);
			var strings = new Dictionary<int, string>();
			while (stream.Position < stream.Length)
			{
				strings.Add((int)stream.Position, reader.ReadString());
			}
			return strings;
		}
	}
}
