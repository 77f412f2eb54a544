/*
 * Gives a read-only view of an application dependency record, turning its text and numeric fields
 * into typed values, such as a version, an enum and a key, each time a property is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BridaNia.Model.Applications;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.Model.PackageManager.Solutions;

namespace BridaNia.Model.Implementation.Applications.ModelAPI.V1 {

    internal class ReferencedApplication : IReferencedApplication {

        private readonly ApplicationDependency_Schema3 dependencyInfo;

        public ReferencedApplication(ApplicationDependency_Schema3 dependencyInfo) {
            this.dependencyInfo = dependencyInfo;
        }

        public string Name => dependencyInfo.Name;

        /// <summary>
        /// Formatting with the invariant culture keeps a dot as the separator on any machine, so a
        /// stored 11.5 becomes Version 11.5.
        /// </summary>
        public Version ForgeBaseVersion => new Version(dependencyInfo.ForgeBaseVersion.ToString(CultureInfo.InvariantCulture));

        /// <summary>
        /// A kind string that doesn't parse falls back to Library.
        /// </summary>
        public SegmentationKind Kind => Enum.TryParse(dependencyInfo.ApplicationKind, out SegmentationKind result) ? result : SegmentationKind.Library;

        public IKey Key => KeyServices.ParseKey(dependencyInfo.Key);

        /// <summary>
        /// Every read builds and materializes a new list of wrappers.
        /// </summary>
        public IEnumerable<IReferencedModule> Modules => dependencyInfo.ReferencedModules.Select(m => new ReferencedModule(m)).ToList();


        private static IKeyServices KeyServices => ServicesProvider.Instance.GetService<IKeyServices>();

    }

}
