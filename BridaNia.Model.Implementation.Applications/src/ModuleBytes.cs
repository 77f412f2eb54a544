/*
 * Wraps one module of a solution in one of two states: a loaded module object, or the raw bytes of
 * a solution item with its key, name and kind held alongside. The state is decided by whether
 * `module` is set, and Name, Description and Key read from the loaded module when there is one and
 * fall back to the stored fields otherwise. Load turns the bytes into an eSpace or extension
 * through the services provider and caches it, after which Content refuses access. ToSolutionItem
 * writes the module back as an item, and the three schema builders describe it with the same UID,
 * kind and name.
 */
using System;
using System.IO;
using BridaNia.Model.Applications;
using BridaNia.Model.Extensions;
using BridaNia.RuntimeCommon;
using BridaNia.Model.PackageManager.Solutions;

namespace BridaNia.Model.Implementation.Applications.ModelAPI.V1 {

    internal class ModuleBytes : IModuleBytes {
        /// <summary>
        /// Null while only bytes are held; once set, by the first constructor or by Load, the
        /// instance counts as loaded for Content, ActivationCode, FileExtension and the permission
        /// checks.
        /// </summary>
        internal IModule module = null;

        public ModuleKind Kind { get; }
        private readonly string name;
        private readonly IKey key;

        /// <summary>
        /// Not readonly because ToSolutionItem replaces it with freshly saved content when the
        /// module is loaded.
        /// </summary>
        private SolutionItem item;
        /// <summary>
        /// Not readonly because Load overwrites it when it is given a non-empty key.
        /// </summary>
        private string secretKey;
        private readonly string productKey;

        private readonly Model.Enumerations.SegmentationKind? eSpaceType;

        /// <summary>
        /// In the byte state Name and Key come from the constructor arguments, while Description is
        /// null.
        /// </summary>
        public string Name => module switch {
            IESpace e => e.Name,
            Model.Extensions.IExtension extension => extension.Name,
            _ => name
        };

        public string Description => module switch {
            IESpace e => e.Description,
            Model.Extensions.IExtension extension => extension.Description,
            _ => null
        };

        public IKey Key => module switch {
            IESpace e => e.Key,
            Model.Extensions.IExtension extension => extension.Key,
            _ => key
        };

        public byte[] Content {
            get {
                // Once loaded, reading the item bytes is refused; ToSolutionItem is the path that
                // produces current bytes from the loaded module. For an instance built from a
                // module, item is null, so this check is also what stops a null dereference.
                if (module != null) {
                    throw new InvalidOperationException("Content property cannot be accessed after the module has been loaded");
                }
                return item.Content;
            }
        }

        /// <summary>
        /// In the byte state this goes through Content, handing the raw bytes to the eSpace
        /// services; the second output of GetActivationCode is discarded.
        /// </summary>
        public string ActivationCode => module != null ? module.ActivationCode : ServicesProvider.Instance.GetService<IESpaceServices>().GetActivationCode(Content, out _);

        /// <summary>
        /// Extensions are recorded with Library segmentation, eSpaces keep their own kind, and any
        /// other module type is rejected.
        /// </summary>
        public ModuleBytes(IModule module) {
            this.module = module;
            switch (module) {
                case Model.Extensions.IExtension _:
                    Kind = ModuleKind.Extension;
                    eSpaceType = Model.Enumerations.SegmentationKind.Library;
                    break;
                case IESpace espace:
                    Kind = ModuleKind.ESpace;
                    eSpaceType = espace.Kind;
                    break;
                default:
                    throw new InvalidOperationException("Unknown module type: " + module.GetType().FullName);
            }
        }

        /// <summary>
        /// eSpaceType may be null; the loading path in Solution passes null here.
        /// </summary>
        public ModuleBytes(ModuleKind kind, IKey key, string name, SolutionItem item, Model.Enumerations.SegmentationKind? eSpaceType, string secretKey, string productKey) {
            Kind = kind;
            this.key = key;
            this.name = name;
            this.item = item;
            this.eSpaceType = eSpaceType;
            this.secretKey = secretKey;
            this.productKey = productKey;
        }

        /// <summary>
        /// Only the first call does any work; later calls return the cached module and ignore the
        /// secretKey argument. A null or empty key keeps the one given to the constructor.
        /// </summary>
        public IModule Load(string secretKey = null) {
            if (module == null) {
                if (!string.IsNullOrEmpty(secretKey)) {
                    this.secretKey = secretKey;
                }
                if (item.Content == null) {
                    throw new InvalidOperationException("Module content is missing, probably because it was explicitly removed from the solution");
                }
                switch (Kind) {
                    case ModuleKind.ESpace:
                        module = FetchESpaceService(this.secretKey);
                        break;
                    case ModuleKind.Extension:
                        module = FetchExtensionService();
                        break;
                    default:
                        throw new InvalidOperationException("There's a case missing in this switch");
                }
            }
            return module;
        }

        /// <summary>
        /// Virtual, so a derived class can replace how the bytes become a module.
        /// </summary>
        internal virtual IESpace FetchESpaceService(string secretKey = null) => ServicesProvider.Instance.GetService<IESpaceServices>().LoadESpace(item.Content, secretKey, productKey);

        internal virtual Model.Extensions.IExtension FetchExtensionService() => ServicesProvider.Instance.GetService<IExtensionServices>().LoadExtension(item.Content);

        private string Filename => Name + FileExtension;

        /// <summary>
        /// Loaded modules take the extension from their type; unloaded ones keep the extension of
        /// the stored item's filename, e.g. an item named "a/Orders.abc" gives ".abc".
        /// </summary>
        private string FileExtension => module != null ? module is IESpace ? Constants.ESpace : Constants.Xif : Path.GetExtension(item.Filename);

        /// <summary>
        /// The key's string form is the identifier used in all three schema records.
        /// </summary>
        private string UID => Key.ToString();

        /// <summary>
        /// The resulting filename is the solution name, a slash and Name plus the extension, e.g.
        /// "Sales/Orders" followed by the extension. With dispose set, the local keeps the item
        /// reference so it can be returned after Dispose runs.
        /// </summary>
        public SolutionItem ToSolutionItem(string solutionName, bool dispose) {
            if (module != null) {
                switch (module) {
                    case IESpace espace:
                        item = new SolutionItem { Content = espace.Save(true) };
                        break;
                    case Model.Extensions.IExtension extension:
                        item = new SolutionItem { Content = extension.Save(true) };
                        break;
                    default:
                        throw new NotImplementedException("Not implemented for " + module.GetType().FullName);
                }
            }
            item.Filename = solutionName + "/" + Filename;
            if (dispose) {
                var i = item;
                Dispose();
                return i;
            }
            return item;
        }

        public SolutionReference_Schema3 ToSolutionReference() {
            // new DateTime() is DateTime.MinValue.
            return new SolutionReference_Schema3(UID, Kind.ToString(), Name, "", null, false, null, new DateTime(), Description);
        }

        public ApplicationModule_Schema3 ToApplicationModule() {
            // Casting between the two SegmentationKind enums maps by underlying numeric value;
            // null stays null.
            return new ApplicationModule_Schema3(UID, Kind.ToString(), (MetaModel.Enumerations.SegmentationKind?)eSpaceType, null, Name);
        }

        public SolutionVersionReference_Schema3 ToVersionReference() {
            return new SolutionVersionReference_Schema3(UID, Kind.ToString(), Name, true, Filename, true, null, new DateTime(), null, -1, "", Description);
        }

        public bool IsModuleOperationAllowed(ModuleOperations operations, string secretKey) {
            return CheckIfModuleOperationIsAllowed(operations,secretKey);
        }
        public bool IsModuleOperationAllowed(ModuleOperations operations) {
            return CheckIfModuleOperationIsAllowed(operations);
        }

        /// <summary>
        /// When loaded, only eSpaces can be asked and the module decides; in the byte state the
        /// check reads the stored bytes directly without loading them.
        /// </summary>
        private bool CheckIfModuleOperationIsAllowed(ModuleOperations operations, string secretKey = null) {
            if (module != null) {
                if (Kind != ModuleKind.ESpace) {
                    throw new InvalidOperationException("This operation is only allowed for files of eSpace type");
                }
                return ((IESpace)module).IsAllowed(operations, secretKey);            }

            return Content.IsModuleOperationAllowed(operations, secretKey);
        }

        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// The module may be null in the byte state, so it is disposed conditionally.
        /// </summary>
        public void Dispose() {
            module?.Dispose();
            item.Dispose();
        }
    }
}
