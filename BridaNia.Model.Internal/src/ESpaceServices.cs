/*
 * Extension methods over eSpaces and raw file bytes that delegate to services resolved from a
 * shared provider. GetModelFeatures chooses a handler by the detected file type. Module bytes go
 * to the internal eSpace service and extension artifacts go to the extension service. Application
 * and solution files are loaded first, and the features of every module that has content are
 * merged into one set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Applications;
using BridaNia.Model.Enumerations;
using BridaNia.Model.ModelFeatures;
using ModelFeatureStatus = BridaNia.MetaModel.ModelFeatures.ModelFeatureStatus;

namespace BridaNia.Model.Internal {
    public static class ESpaceServicesExtensions {

        public static bool IsSoftwareUnitFree(this IESpace eSpace) {
            return ServicesProvider.Instance.GetService<IInternalESpaceServices>().IsSoftwareUnitFree(eSpace);
        }

        public static void SetIsSoftwareUnitFree(this IESpace eSpace, bool isSoftwareUnitFree) {
            ServicesProvider.Instance.GetService<IInternalESpaceServices>().SetIsSoftwareUnitFree(eSpace, isSoftwareUnitFree);
        }

        public static IEnumerable<ModelFeature> GetModelFeatures(this byte[] binaryData) {
            var fileType = binaryData.GetFileType();

            switch(fileType) {
                case FileType.BridaNiaModuleFile:
                    return ServicesProvider.Instance.GetService<IInternalESpaceServices>().GetESpaceModelFeatures(binaryData);
                case FileType.ExtensionArtifact:
                    return ServicesProvider.Instance.GetService<IExtensionServices>().GetExtensionModelFeatures(binaryData);
                case FileType.BridaNiaApplicationFile:
                    var appVersion = ModelServices.Instance.LoadApplication(binaryData);
                    // The HashSet merges features repeated across modules, as far as ModelFeature
                    // equality treats them as equal.
                    var appFeatures = new HashSet<ModelFeature>(
                        appVersion.Modules
                                    .Where(m => m.Content != null)
                                    .SelectMany(m => m.Content.GetModelFeatures()));
                    // Two or more modules mark the app as multi-module, so three modules add this
                    // feature and a single module does not.
                    if (appVersion.Modules.Count() > 1) {
                        appFeatures.Add(new ModelFeature("ModelFeature_MultiModuleApp", "MultiModule App", true, ModelFeatureStatus.Stable, false, true, false, default(Guid)));
                    }
                    // Both library kinds receive the same library-app feature.
                    if (appVersion.Kind.Equals(SegmentationKind.Library) || appVersion.Kind.Equals(SegmentationKind.ExtensibilityLibrary)) {
                        appFeatures.Add(new ModelFeature("ModelFeature_LibraryApp", "Library App", false, ModelFeatureStatus.Stable, false, true, false, default(Guid)));
                    }
                    return appFeatures;
                case FileType.BridaNiaSolutionFile:
                    var solVersion = ModelServices.Instance.LoadSolution(binaryData);
                    // Solutions return only their modules' merged features, without the
                    // multi-module or library features added for applications.
                    return new HashSet<ModelFeature>(
                        solVersion.Modules
                                    .Where(m => m.Content != null)
                                    .SelectMany(m => m.Content.GetModelFeatures()));
            }

            // Reached for any detected file type that the switch does not handle.
            throw (new Exception("Invalid Module file"));
        }
    }

    internal interface IInternalESpaceServices : IService {
        bool IsSoftwareUnitFree(IESpace eSpace);
        void SetIsSoftwareUnitFree(IESpace eSpace, bool isSoftwareUnitFree);
        IEnumerable<ModelFeature> GetESpaceModelFeatures(byte[] oml);
    }

}
