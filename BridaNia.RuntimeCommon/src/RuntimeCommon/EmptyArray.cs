namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// One shared empty array per element type.
    /// </summary>
    public static class EmptyArray<T> {
        public static readonly T[] Instance = new T[0];
    }
}
