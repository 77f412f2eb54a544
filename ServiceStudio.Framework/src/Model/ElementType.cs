using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Fixed signature element indexes of element kinds (the local part of the key a kind's single element gets under
    /// its parent, see AbstractObjectKind.SignatureElementIndex).
    /// </summary>
    public static class ElementType
    {
        // chosen: the tree holds no value for this (the next index after the highest one the tree uses, 369)
        public const LocalKeyValue ScriptActionCallback = (LocalKeyValue)370;
    }
}
