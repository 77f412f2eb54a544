using System;
using System.IO;
using System.IO.Compression;

/// <summary>
/// The obfuscator's support helpers that ObfuscatedStrings, ResourceStreamReader and
/// OmlAttrParser call, written from those calls (global, like the obfuscator's other support
/// types). They read the hidden string table the way the code does; the table's resource is not
/// in the tree, so any lookup fails with a clear error.
/// </summary>
internal static class df
{
    /// <summary>Reads a packed manifest resource (ObfuscatedStrings' string table).</summary>
    internal static MemoryStream ali(Stream resource)
    {
        if (resource == null)
        {
            throw new InvalidOperationException("The hidden string table resource of BridaNia.Model.Implementation is missing from this build.");
        }
        return ResourceStreamReader.Read(resource);
    }
}

internal static class db
{
    /// <summary>Inflates a compressed resource payload into destination.</summary>
    internal static void ajt(Stream source, Stream destination)
    {
        using (var inflater = new DeflateStream(source, CompressionMode.Decompress, true))
        {
            inflater.CopyTo(destination);
        }
    }
}

internal static class cr
{
    /// <summary>A hidden string by its id, from the assembly's string table.</summary>
    internal static string ahy(int id) => BridaNia.Model.Implementation.ObfuscatedStrings.Get(id);
}
