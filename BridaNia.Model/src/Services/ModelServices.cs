/*
 * Gives one process-wide entry point for loading modules, applications and solutions, and for
 * moving objects. Each call looks up the service registered for the matching interface at the
 * moment it runs and passes its arguments on unchanged. Module loading and object moves go to
 * IESpaceServices, while applications and solutions go to IApplicationServices. Because the lookup
 * happens on every call, a service registered later replaces the earlier one for all calls that
 * follow.
 */
using BridaNia.Model.Applications;

namespace BridaNia.Model {
    /// <summary>
    /// Entry points of the model API; each is answered by the registered service that implements it.
    /// </summary>
    public interface IModelServices {
        IESpace LoadESpace(byte[] oml, string secretKey, string productKey, IServerInformationForUpgrade serverInformationForUpgrade = null);
        IApplication LoadApplication(byte[] oap, string secretKey = null, string productKey = null);
        ISolution LoadSolution(byte[] osp, string secretKey = null, string productKey = null);
        IApplication CloneApplication(byte[] oap, string activationCode, string secretKey, string productKey, IKey applicationKey);
        IObject MoveObject(IObject source, IObject newParent);
    }

    public sealed class ModelServices : IModelServices {

        public static ModelServices Instance { get; } = new ModelServices();

        /// <summary>
        /// The private constructor makes Instance the only object of this class.
        /// </summary>
        private ModelServices() {
        }

        public T GetService<T>() where T : class {
            // ServicesProvider returns null when no registered service implements T. Each
            // forwarding method below would then throw NullReferenceException when it calls into
            // the missing service.
            return ServicesProvider.Instance.GetService<T>();
        }

        public IESpace LoadESpace(byte[] oml, string secretKey, string productKey, IServerInformationForUpgrade serverInformationForUpgrade = null) {
            return GetService<IESpaceServices>().LoadESpace(oml, secretKey, productKey, serverInformationForUpgrade);
        }

        public IApplication LoadApplication(byte[] oap, string secretKey = null, string productKey = null) {
            return GetService<IApplicationServices>().LoadApplication(oap, secretKey, productKey);
        }

        public ISolution LoadSolution(byte[] osp, string secretKey = null, string productKey = null) {
            return GetService<IApplicationServices>().LoadSolution(osp, secretKey, productKey);
        }

        public IApplication CloneApplication(byte[] oap, string activationCode, string secretKey, string productKey, IKey applicationKey) {
            return GetService<IApplicationServices>().CloneApplication(oap, activationCode, secretKey, productKey, applicationKey);
        }

        public IObject MoveObject(IObject source, IObject newParent) {
            return GetService<IESpaceServices>().MoveObject(source, newParent);
        }
    }
}
