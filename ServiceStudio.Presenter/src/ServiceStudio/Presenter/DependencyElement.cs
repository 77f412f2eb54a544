/*
 * Holds a name and version pair that only code in this assembly can read or set.
 */
namespace ServiceStudio.Presenter;

public class DependencyElement
{
    private string _name;
    private string _version;

    internal string Name { get => _name; set => _name = value; }
    internal string Version { get => _version; set => _version = value; }
}
