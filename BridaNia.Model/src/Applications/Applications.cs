/*
 * Declares the model API's contract for application and solution packages and the modules inside
 * them. An IApplication or ISolution lists its modules as IModuleBytes, each carrying its stored
 * Content, and IModuleBytes.Load turns one into an IModule, optionally with a secret key.
 * IApplication.Dependencies describes other applications as a tree: each IReferencedApplication
 * holds IReferencedModule entries, which hold IReferencedElement entries with two signature
 * hashes. Only members are declared here, so behaviour rests with the implementing classes.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.Extensions;
using BridaNia.MetaModel.Enumerations;
using SegmentationKind = BridaNia.Model.Enumerations.SegmentationKind;

namespace BridaNia.Model.Applications {
    /// <summary>
    /// An application: a set of modules packed in one file (implemented in BridaNia.Model.Implementation.Applications).
    /// </summary>
    public interface IApplication : IDisposable {
        /// <summary>
        /// SegmentationKind here is the alias declared above for the Model.Enumerations enum. A
        /// using alias takes precedence over a type of the same name reached through an imported
        /// namespace, so Kind means that enum even if BridaNia.MetaModel.Enumerations also declares
        /// one.
        /// </summary>
        SegmentationKind Kind { get; }
        string Name { get; set; }
        IKey ApplicationKey { get; }
        string Description { get; set; }
        string Url { get; set; }
        byte[] Icon { get; set; }
        IEnumerable<IModuleBytes> Modules { get; }
        IKey FrontOfficeEspaceKey { get; set; }
        string PrimaryColor { get; set; }
        string ActivationCode { get; }
        IEnumerable<IReferencedApplication> Dependencies { get; }
        void Add(IModule module);
        void RemoveModule(IKey moduleKey);
        IExtension CreateExtension(string name, string activationCode, IKey key);
        /// <summary>
        /// Every string and key parameter defaults to null, so a caller may pass only eSpaceKind.
        /// </summary>
        IESpace CreateBlankESpace(SegmentationKind eSpaceKind, string name = null, string activationCode = null, bool isTemplatesBundleESpace = false, IKey eSpaceKey = null);
        /// <summary>
        /// The three template overloads differ by the template's form: a loaded IESpace, its
        /// package bytes or a file path. Only the bytes and path forms also take a productKey.
        /// </summary>
        IESpace CreateESpaceFromTemplate(IESpace template, string name = null, string activationCode = null, string secretKey = null, IKey eSpaceKey = null);
        IESpace CreateESpaceFromTemplate(byte[] templateOml, string name = null, string activationCode = null, string secretKey = null, string productKey = null, IKey eSpaceKey = null);
        IESpace CreateESpaceFromTemplate(string templateOmlPath, string name = null, string activationCode = null, string secretKey = null, string productKey = null, IKey eSpaceKey = null);
        void Save(string path);
        byte[] Save();
        void SaveAndDispose(string path);
        byte[] SaveAndDispose();
    }

    /// <summary>
    /// A solution: applications and modules packed in one file (implemented in BridaNia.Model.Implementation.Applications).
    /// </summary>
    public interface ISolution : IDisposable {
        IEnumerable<IApplication> Applications { get; }
        IEnumerable<IModuleBytes> Modules { get; }
        SegmentationKind Kind { get; }
        string Name { get; }
        IKey SolutionKey { get; }
        string Description { get; }
        bool IsTransient { get; }
        bool IsApplicationPack { get; }
        string VersionName { get; }
        string ActivationCode { get; }
        void Add(IModule module);
        void Add(IApplication app);
        void RemoveModule(IKey moduleKey);
        void RemoveApplication(IKey appKey);
        byte[] Save();
        void Save(string path);
        byte[] SaveAndDispose();
        void SaveAndDispose(string path);
    }

    /// <summary>
    /// A module inside an application or solution file, kept as its bytes until loaded.
    /// </summary>
    public interface IModuleBytes : IDisposable {
        /// <summary>
        /// ModuleKind resolves to the enum at the end of this namespace, because the enclosing
        /// namespace is searched before imported ones; ESpace is 0 and Extension 1.
        /// </summary>
        ModuleKind Kind { get; }
        string Name { get; }
        string Description { get; }
        IKey Key { get; }
        byte[] Content { get; }
        string ActivationCode { get; }
        IModule Load(string secretKey = null);
        /// <summary>
        /// One overload takes a secretKey and the other takes none, matching Load's optional
        /// secretKey.
        /// </summary>
        bool IsModuleOperationAllowed(ModuleOperations operations, string secretKey);
        bool IsModuleOperationAllowed(ModuleOperations operations);
    }

    public interface IReferencedApplication {
        string Name { get; }
        Version ForgeBaseVersion { get; }
        SegmentationKind Kind { get; }
        IKey Key { get; }
        IEnumerable<IReferencedModule> Modules { get; }
    }

    public interface IReferencedModule {
        ModuleKind Kind { get; }
        IKey Key { get; }
        IEnumerable<IReferencedElement> Elements { get; }
    }

    public interface IReferencedElement {
        string Name { get; }
        /// <summary>
        /// ElementKind likewise resolves to the enum of that name in this namespace.
        /// </summary>
        ElementKind Kind { get; }
        IKey Key { get; }
        Guid FullSignatureHash { get; }
        Guid CompatibilitySignatureHash { get; }
    }

    public enum ModuleKind {
        ESpace,
        Extension,
    }
}
