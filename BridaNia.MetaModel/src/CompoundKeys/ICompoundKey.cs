namespace BridaNia.MetaModel.CompoundKeys
{
    /// <summary>
    /// A key that locates a model object through its path of collection indexes and object keys
    /// (see <see cref="CompoundKey"/>). Keys are compared with Equals, so they can index dictionaries.
    /// </summary>
    public interface ICompoundKey
    {
    }
}
