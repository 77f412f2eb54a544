namespace BridaNia.MetaModel.Enumerations
{
    /// <summary>
    /// No explicit values, so reordering members changes their underlying numbers.
    /// </summary>
    public enum ModuleKind
    {
        Espace,
        Extension,
        /// <summary>
        /// Another name for Espace, an ordinary module (ToString still gives "Espace").
        /// </summary>
        NormalModule = Espace,
        // chosen: the tree holds no value for this
        ActiveModule = 2,
        ApplicationModule = 3,
        Base = 4,
        DevelopmentModule = 5,
        LibraryModule = 6,
    }
}
