/*
 * Bundles an object key and a context string with an action; the three-argument constructor sets
 * all three, and the empty one leaves them null.
 */
using System;
using BridaNia.ObjectKeys;

internal class KeyedCallback
{
    public ObjectKey Key { get; private set; }

    public string Context { get; private set; }

    public Action Callback { get; private set; }

    public KeyedCallback()
    {
    }

    public KeyedCallback(ObjectKey key, string context, Action callback)
    {
        Key = key;
        Context = context;
        Callback = callback;
    }
}
