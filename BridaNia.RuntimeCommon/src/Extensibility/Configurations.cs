namespace BridaNia.Extensibility
{
    /// <summary>
    /// The settings an extension point reads and writes; the host supplies the storage by
    /// implementing RealGet and RealPut.
    /// </summary>
    public abstract class Configurations
    {
        public string Get(ConfigurationParameter param)
        {
            return RealGet(param);
        }

        public void Put(ConfigurationParameter param, string value)
        {
            RealPut(param, value);
        }

        protected abstract string RealGet(ConfigurationParameter param);

        protected abstract void RealPut(ConfigurationParameter param, string value);
    }

    /// <summary>
    /// A named setting of the platform configuration.
    /// </summary>
    public sealed class ConfigurationParameter
    {
        public ConfigurationParameter(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// File-system operations on symbolic links, supplied by the host.
    /// </summary>
    public interface SymbolicLinksHandler
    {
        void CreateSymbolicLink(string existingFileName, string linkFileName);

        bool IsSymbolicLink(string fileName);

        string GetSymbolicLinkTarget(string fileName);

        bool PathSupportsSymbolicLinks(string path);
    }
}
