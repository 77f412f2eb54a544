/*
 * Converts an EntryESpace into a view Item or a key–name pair. A null Key, as in
 * EntryESpace.Empty, becomes a null key string in the Item.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.View
{
    public static class EntryESpaceExtensions
    {
        public static Item AsViewItem(this EntryESpace entryESpace) =>
            new Item() { key = entryESpace.Key?.ToString(), name = entryESpace.Name };

        public static Pair<ObjectKey, string> AsKeyValuePair(this EntryESpace entryESpace) => 
            Pair.Create(entryESpace.Key, entryESpace.Name);
    }
}
