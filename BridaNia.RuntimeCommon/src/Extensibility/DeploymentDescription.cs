/*
 * Holds a deployment's name and application file; ShouldRedeploy answers true here and is virtual
 * so subclasses may decide otherwise.
 */
using System.IO;

namespace BridaNia.Extensibility {
    public class DeploymentDescription {
        public DeploymentDescription(string name, FileInfo applicationPath) {
            Name = name;
            Path = applicationPath;
        }

        public string Name { get; private set; }

        public FileInfo Path { get; private set; }

        public virtual bool ShouldRedeploy() {
            return true;
        }
    }
}
