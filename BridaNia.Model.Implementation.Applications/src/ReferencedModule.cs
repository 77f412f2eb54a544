/*
 * Gives a read-only view of a referenced module record, parsing its kind and key and wrapping each
 * entry of its API list as a referenced element.
 */
using System.Collections.Generic;
using BridaNia.Model.Applications;
using System.Linq;
using BridaNia.Model.PackageManager.Solutions;

namespace BridaNia.Model.Implementation.Applications.ModelAPI.V1 {

    internal class ReferencedModule : IReferencedModule {

        private readonly ApplicationReferencedModule_Schema3 moduleInfo;

        public ReferencedModule(ApplicationReferencedModule_Schema3 moduleInfo) {
            this.moduleInfo = moduleInfo;
        }

        /// <summary>
        /// An unparseable kind falls back to ESpace.
        /// </summary>
        public ModuleKind Kind => System.Enum.TryParse(moduleInfo.Kind, out ModuleKind result) ? result : ModuleKind.ESpace;

        public IKey Key => KeyServices.ParseKey(moduleInfo.UID);

        /// <summary>
        /// Every read builds and materializes a new list of element wrappers.
        /// </summary>
        public IEnumerable<IReferencedElement> Elements => moduleInfo.API.Select(e => new ReferencedElement(e)).ToList();


        private static IKeyServices KeyServices => ServicesProvider.Instance.GetService<IKeyServices>();

    }

}
