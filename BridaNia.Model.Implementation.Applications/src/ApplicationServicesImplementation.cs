/*
 * Creating, loading, saving and cloning of solutions and applications is exposed as a service,
 * with each method passing its arguments straight to Solution or Application. The applications it
 * hands out are concrete Application objects, which the save methods rely on.
 */
using BridaNia.Zip;

using BridaNia.Model.Applications;
using BridaNia.Model.Extensions;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Implementation.Applications.ModelAPI.V1 {
    /// <summary>
    /// Thin service facade that delegates to Solution and Application.
    /// </summary>
    class ApplicationServicesImplementation : Service, IApplicationServices {

        private static readonly ApplicationServicesImplementation Instance = new ApplicationServicesImplementation();

        public ISolution CreateSolution(string name, string versionName, string description, string activationCode, IKey key, bool isTransient) {
            return new Solution(name, versionName, description, activationCode, key, isTransient);
        }

        public ISolution LoadSolution(byte[] osp, string secretKey, string productKey) {
            return Solution.Load(osp, secretKey, productKey);
        }

        public IApplication CreateApplication(BridaNia.Model.Enumerations.SegmentationKind kind, string name, string description, string activationCode, IKey applicationKey) {
            // A null applicationKey gets a freshly generated key; a reserved key fails the check
            // in the constructor.
            return new Application(kind, name, description, activationCode, applicationKey);
        }

        public IApplication LoadApplication(byte[] oap, string secretKey, string productKey) {
            // Throws InvalidOperationException unless the upgraded package is an application pack
            // with one solution holding one application.
            return Application.Load(oap, secretKey, productKey);
        }

        /// <summary>
        /// The casts assume the application came from this service; any other IApplication will
        /// throw an InvalidCastException.
        /// </summary>
        public void SaveApplication(IApplication app, string path) {
            ((Application)app).Save(path);
        }

        public byte[] SaveApplication(IApplication app) {
            // Saves without disposing, so the application can still be edited and saved again.
            return ((Application)app).Save();
        }

        public IApplication CloneApplication(byte[] oap, string activationCode, string secretKey, string productKey, IKey applicationKey) {
            // The clone gets new pack, solution, application and version UIDs, and eSpace keys
            // derived from the application key, with references between its own modules remapped.
            return Application.Clone(oap, activationCode, secretKey, productKey, applicationKey);
        }
    }
}
