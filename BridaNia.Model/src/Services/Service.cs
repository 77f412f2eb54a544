using System.Reflection;

namespace BridaNia.Model {
    /// <summary>
    /// Marker of the services that the model API hands out through <see cref="ServicesProvider"/>.
    /// The runtime discovers the types implementing it and forces their class constructors.
    /// </summary>
    public interface IService {
    }

    /// <summary>
    /// Base of the service implementations. A service joins by creating its single instance in a static
    /// field: the runtime's type discovery runs that class constructor, and this constructor registers the
    /// instance with <see cref="ServicesProvider.Instance"/>.
    /// </summary>
    public abstract class Service : IService {

        protected Service() {
            ServicesProvider.Instance.Register(this);
        }

        /// <summary>
        /// Called by <see cref="ServicesProvider.StandaloneInitialize"/> when the model API runs without the IDE.
        /// </summary>
        public virtual void StandaloneInitialize(Assembly entryAssembly) {
        }
    }
}
