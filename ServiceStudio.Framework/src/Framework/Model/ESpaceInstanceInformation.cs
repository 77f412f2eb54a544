/*
 * Holds an eSpace instance's name, object key and path, set once by the constructor; the private
 * setters prevent changes from outside.
 */
using BridaNia.ObjectKeys;

namespace ServiceStudio.Framework.Model
{
    public class ESpaceInstanceInformation
    {
        public string Name { get; private set; }
        public ObjectKey Key { get; private set; }
        public string Path { get; private set; }

        public ESpaceInstanceInformation(string name, ObjectKey key, string path)
        {
            Name = name;
            Key = key;
            Path = path;
        }
    }
}
