/*
 * Declares the service contracts through which the model API reaches its implementations, one
 * interface each for modules, IDE commands, applications and solutions, extensions, and file
 * kinds. Each contract derives from IService, so ServicesProvider can find the registered
 * implementation by its type. Module, application and solution loading and cloning take the file
 * content as bytes together with a secret key and a product key. FileServicesExtensions lets a
 * caller ask a byte array for its file type or its allowed module operations directly, looking up
 * IFileServices on each call.
 */
using System.Collections.Generic;
using System.IO;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Applications;
using BridaNia.Model.Extensions;
using BridaNia.Model.ModelFeatures;
using SegmentationKind = BridaNia.Model.Enumerations.SegmentationKind;
using TextResourcesFileFormat = BridaNia.Model.Enumerations.TextResourcesFileFormat;

namespace BridaNia.Model {
    /// <summary>
    /// Modules (eSpaces): load, create, clone and the operations on their contents (implemented in ServiceStudio.Framework).
    /// </summary>
    public interface IESpaceServices : IService {
        void CheckOpenPermissions(byte[] oml, string secretKey, string productKey, bool isForCloning);
        /// <summary>
        /// ModelServices.LoadESpace forwards to this method. serverInformationForUpgrade may be
        /// null, as its default shows.
        /// </summary>
        IESpace LoadESpace(byte[] oml, string secretKey, string productKey, IServerInformationForUpgrade serverInformationForUpgrade = null);
        IESpace CreateESpace(SegmentationKind kind, string name, string activationCode, bool isTemplatesBundleESpace, IKey eSpaceKey);
        /// <summary>
        /// The caller supplies eSpaceKey, so the key of the cloned module is chosen outside this
        /// service.
        /// </summary>
        IESpace CloneESpace(byte[] oml, string activationCode, string secretKey, string productKey, IKey eSpaceKey);
        IKey GetESpaceKey(byte[] oml);
        void PrepareForCommandExecution(IESpace eSpace);
        void SetReferenceModuleKey(IReference reference, IKey moduleKey);
        IEnumerable<IFlowNode> GetTargets(IFlowNode node);
        string ComputeActivationCode(string currentCode, string newCode);
        void RefreshReferenceElementsNames(IEnumerable<IESpace> eSpaces);
        bool IsAllowed(IESpace eSpace, ModuleOperations operation, string secretKey = null);
        int NameLimit();
        void DocSave(IESpace eSpace, StringWriter writer, bool indent, bool addRefererCount, bool addGeneralHash, bool docSummary, bool includeActivationCode);
        string FixName(string name);
        /// <summary>
        /// Besides returning the code, the method reports a problem through the out parameter
        /// error.
        /// </summary>
        string GetActivationCode(byte[] fileContent, out string error);
        bool Merge(IESpace myESpace, IESpace otherESpace, IESpace baseESpace);
        /// <summary>
        /// ModelServices.MoveObject forwards to this method and returns whatever object it returns.
        /// </summary>
        IObject MoveObject(IObject source, IObject newParent);
    }

    /// <summary>
    /// Commands on module contents that need the IDE's presenters (implemented in ServiceStudio.Presenter).
    /// </summary>
    public interface ICommandServices : IService {
        bool RefreshReferences(IESpace eSpace, IEnumerable<IModuleSignature> producerModuleSignatures, IKey ownerApplicationKey, string ownerDatabaseName);
        void RemoveUnusedReferences(IESpace eSpace);
        (bool Success, int Count) FindUnusedElements(IObjectSignature element, ISet<IObjectSignature> unusedElements = null);
        byte[] Serialize(IEnumerable<IObjectSignature> objects);
        IEnumerable<IObjectSignature> DeserializeInto(byte[] bytes, IObjectSignature target);
        IEnumerable<IObjectSignature> Duplicate(IEnumerable<IObjectSignature> objects, IObject target);
        /// <summary>
        /// IESpaceServices declares a method with the same name and parameters. Which interface the
        /// caller looks up decides which registered implementation answers.
        /// </summary>
        void CheckOpenPermissions(byte[] oml, string secretKey, string productKey, bool isForCloning);
        void SaveTextResources(IESpace eSpace, string outputFolder, TextResourcesFileFormat format);
        void LoadTextResources(IESpace eSpace, string filePath);
    }

    /// <summary>
    /// Applications and solutions (implemented in BridaNia.Model.Implementation.Applications).
    /// </summary>
    public interface IApplicationServices : IService {
        ISolution CreateSolution(string name, string versionName, string description, string activationCode, IKey key, bool isTransient);
        ISolution LoadSolution(byte[] osp, string secretKey, string productKey);
        IApplication CreateApplication(SegmentationKind kind, string name, string description, string activationCode, IKey applicationKey);
        IApplication LoadApplication(byte[] oap, string secretKey, string productKey);
        /// <summary>
        /// SaveApplication is overloaded: this form takes a path, and the next one returns the
        /// saved content as bytes.
        /// </summary>
        void SaveApplication(IApplication app, string path);
        byte[] SaveApplication(IApplication app);
        /// <summary>
        /// ModelServices.CloneApplication forwards to this method, passing applicationKey through
        /// unchanged.
        /// </summary>
        IApplication CloneApplication(byte[] oap, string activationCode, string secretKey, string productKey, IKey applicationKey);
    }

    /// <summary>
    /// Extensions (implemented in BridaNia.Model.Implementation.Extensions).
    /// </summary>
    public interface IExtensionServices : IService {
        /// <summary>
        /// Unlike module, application and solution loading, loading an extension takes no secret
        /// key or product key.
        /// </summary>
        IExtension LoadExtension(byte[] xif);
        IExtension CreateExtension(string name, string activationCode, IKey key);
        string GetActivationCode(byte[] xif);
        IEnumerable<ModelFeature> GetExtensionModelFeatures(byte[] xif);
    }

    /// <summary>
    /// Kinds of files (implemented in BridaNia.Model.Implementation.Applications).
    /// </summary>
    public interface IFileServices : IService {
        FileType GetFileType(byte[] fileByteArray);
        bool IsModuleOperationAllowed(byte[] eSpace, ModuleOperations operations, string secretKey = null);
    }

    /// <summary>
    /// The kind of a module, application or solution file. The names of the extension kind is the root
    /// element name of an extension file.
    /// </summary>
    public enum FileType {
        /// <summary>
        /// Unknown is the first member, so the default value of a FileType is Unknown.
        /// </summary>
        Unknown,
        BridaNiaModuleFile,
        ExtensionArtifact,
        BridaNiaApplicationFile,
        BridaNiaSolutionFile,
    }

    /// <summary>
    /// Each method looks up IFileServices on every call. When no such service is registered, the
    /// lookup yields null and the call throws NullReferenceException.
    /// </summary>
    public static class FileServicesExtensions {
        public static FileType GetFileType(this byte[] fileContent) {
            return ServicesProvider.Instance.GetService<IFileServices>().GetFileType(fileContent);
        }

        public static bool IsModuleOperationAllowed(this byte[] eSpace, ModuleOperations operations, string secretKey = null) {
            return ServicesProvider.Instance.GetService<IFileServices>().IsModuleOperationAllowed(eSpace, operations, secretKey);
        }
    }
}
