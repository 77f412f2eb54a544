/*
 * An immutable value that marks a span of sentence text by start offset and length, and links it
 * to a category, an object key and a type signature.
 */
using BridaNia.ObjectKeys;

using ServiceStudio.PluginAPI.AI.NaturalLanguage;

using BridaNia.Model.Types;

internal readonly struct SentenceObject : ISentenceObject
{
    public readonly SentenceObjectCategory Category { get; }

    public readonly int TextStart { get; }

    public readonly int TextLength { get; }

    public readonly ObjectKey ObjectKey { get; }

    public readonly ITypeSignature ObjectType { get; }

    /// <summary>
    /// Values are stored exactly as given, with no range checks.
    /// </summary>
    public SentenceObject(SentenceObjectCategory category, int start, int length, ObjectKey objectKey, ITypeSignature objectType)
    {
        Category = category;
        TextStart = start;
        TextLength = length;
        ObjectKey = objectKey;
        ObjectType = objectType;
    }
}
