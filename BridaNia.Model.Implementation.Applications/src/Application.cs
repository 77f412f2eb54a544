/*
 * Keeps one application package in memory as a solution-pack schema holding a single solution with
 * a single application, alongside a list of module byte holders. An instance is built blank from a
 * kind and name, loaded from package bytes, or wrapped around an existing application schema with
 * its module files. Modules are added and removed by key, and every eSpace made here passes
 * through AddCreatedESpace for naming. Saving rebuilds the solution, version and application
 * module lists from the module list, serializes the manifest with each module's item, and can then
 * dispose the modules. Cloning loads a package, re-keys every eSpace module and re-points
 * references between them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

using BridaNia.Model.Applications;
using BridaNia.Model.Extensions;
using BridaNia.Model.Enumerations;
using BridaNia.Model.PackageManager.Solutions;
using BridaNia.RuntimeCommon;
using BridaNia.FrameworkExtensions;

namespace BridaNia.Model.Implementation.Applications.ModelAPI.V1 {
    class Application : IApplication, IDisposable {
        public SegmentationKind Kind { get; private set; }

        /// <summary>
        /// The schema-based constructor sets only appSchema, so schema and solution stay null
        /// there; ActivationCode, Save and CloneInPlace read them and need an instance from the
        /// other constructors.
        /// </summary>
        private readonly OSP_Schema3 schema;
        private readonly Solution_Schema3 solution;
        private readonly Application_Schema3 appSchema;

        /// <summary>
        /// Order of this list is the order of modules in the rebuilt references and application
        /// module list.
        /// </summary>
        private readonly List<ModuleBytes> modules = new List<ModuleBytes>();

        /// <summary>
        /// Both services are looked up from ServicesProvider on every access, not cached.
        /// </summary>
        private static IESpaceServices ESpaceServices { get { return ServicesProvider.Instance.GetService<IESpaceServices>(); } }
        private static IKeyServices KeyServices { get { return ServicesProvider.Instance.GetService<IKeyServices>(); } }

        public string Name {
            get { return appSchema.Name; }
            set { appSchema.Name = value; }
        }

        public IKey ApplicationKey {
            // Parsed again from the stored string on each read, so each call returns a new key
            // object.
            get { return KeyServices.ParseKey(appSchema.Key); }
        }

        public string Description {
            get { return appSchema.Description; }
            set { appSchema.Description = value; }
        }

        public string Url {
            get { return appSchema.Url; }
            set { appSchema.Url = value; }
        }

        public byte[] Icon {
            get { return appSchema.Icon; }
            set { appSchema.Icon = value; }
        }

        internal Application_Schema3 ApplicationSchema {
            get {return appSchema; }
        }

        public IEnumerable<IModuleBytes> Modules {
            // Returns a copy, so callers cannot add or remove modules except through Add and
            // RemoveModule.
            get { return modules.ToList(); }
        }

        public IKey FrontOfficeEspaceKey {
            // An empty stored key reads as null, and setting null stores null, so both mean no
            // front-office eSpace.
            get { return StringUtils.IsEmpty(appSchema.FrontOfficeEspaceKey) ? null : KeyServices.ParseKey(appSchema.FrontOfficeEspaceKey); }
            set { appSchema.FrontOfficeEspaceKey = value != null ? value.SerializeToString() : null; }
        }

        public string PrimaryColor {
            get { return appSchema.PrimaryColor; }
            set { appSchema.PrimaryColor = value; }
        }

        public string ActivationCode {
            get { return solution.ActivationCode; }
        }

        public IEnumerable<IReferencedApplication> Dependencies {
            get {
                // Each read wraps every schema dependency in a new ReferencedApplication and
                // returns a fresh list.
                return appSchema.Dependencies.Select(d => (IReferencedApplication)new ReferencedApplication(d)).ToList();
            }
        }

        private static string NewUID() {
            return ObjectKeys.ObjectKey.NewKey().ToString("F");
        }

        public Application(SegmentationKind kind, string name, string description, string activationCode, IKey applicationKey) {
            // Checked before any schema is built, so a reserved key fails with nothing created.
            KeyServices.CheckIsNotReservedKey(applicationKey);

            Kind = kind;

            var solutionUID = NewUID();
            // A null key falls back to a new UID, which then serves as both the solution UID and
            // the application key.
            var appKey = (applicationKey == null ? null : applicationKey.SerializeToString()) ?? NewUID();
            var versionUID = NewUID();

            var version = new Version(typeof(Application).Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>().Version).ToString();
            var lastUpgradeMinorVersion = global::BridaNia.MetaModel.LastUpgradeVersion.Value.VersionString();

            var now = DateTime.Now;

            // The pack gets its own separate UID, so pack and solution identifiers differ.
            schema = new OSP_Schema3(3, version, lastUpgradeMinorVersion, solutionUID, now, true);
            solution = new Solution_Schema3(3, version, lastUpgradeMinorVersion, appKey, now, name, description, activationCode, IsTransient: true);
            schema.Solutions.Add(solution);

            appSchema = new Application_Schema3(appKey, name, description, null, "", "", "", "", 0, null, null, null, false, Kind.ToString());
            solution.Applications.Add(appSchema);

            solution.Version = new SolutionVersion_Schema3(versionUID, now, name, description);
        }

        private Application(byte[] oap, string secretKey, string productKey) {
            // Upgraded first so the manifest can be read as the schema-3 pack below.
            oap = Solution.UpgradeSolutionIfNeeded(oap);
            schema = SolutionUtils.GetSolutionPackFromManifest(SolutionUtils.GetManifestFromFile(oap));
            // Accepts only an application pack with exactly one solution that has exactly one
            // application; anything else throws.
            if (!schema.IsApplicationPack || !schema.Solutions.IsSingle() || !schema.Solutions.Single().Applications.IsSingle()) {
                throw new InvalidOperationException("File or binary doesn't contain an application");
            }
            solution = schema.Solutions.Single();
            appSchema = solution.Applications.Single();

            LoadFromSchema(Solution.GetSolutionFiles(oap), secretKey, productKey);
        }

        private Application(Application_Schema3 appSchema, Dictionary<IKey, SolutionItem> filesByModuleKey, string secretKey, string productKey) {
            this.appSchema = appSchema;
            
            LoadFromSchema(filesByModuleKey, secretKey, productKey);
        }

        /// <summary>
        /// Rejects unknown application or module kinds by throwing, so a partly filled module list
        /// is possible if a later module fails.
        /// </summary>
        private void LoadFromSchema(Dictionary<IKey, SolutionItem> filesByModuleKey, string secretKey, string productKey) {
            SegmentationKind kind;
            if (!Enum.TryParse(appSchema.ApplicationKind, out kind)) {
                throw new InvalidOperationException("Unknown application kind: " + appSchema.ApplicationKind);
            }
            Kind = kind;

            foreach (var moduleSchema in appSchema.Modules) {
                var key = KeyServices.ParseKey(moduleSchema.UID);
                ModuleKind moduleKind;
                if (!Enum.TryParse(moduleSchema.Kind, out moduleKind)) {
                    throw new InvalidOperationException("Unknown module kind: " + moduleSchema.Kind);
                }

                SolutionItem solutionItem;
                // The lookup result is not checked: a module with no matching file gets a null
                // item passed to ModuleBytes.
                filesByModuleKey.TryGetValue(key, out solutionItem);

                modules.Add(new ModuleBytes(moduleKind, key, moduleSchema.Name, solutionItem, (SegmentationKind?)moduleSchema.ESpaceType, secretKey, productKey));
            }
        }
        
        private ModuleBytes GetModule(IKey moduleKey) {
            // Linear search by key equality; returns null when no module matches.
            return modules.FirstOrDefault(i => i.Key.Equals(moduleKey));
        }

        public void Add(IModule module) {
            // The duplicate-key check goes through DebugExtensions before the module is wrapped
            // and appended.
            DebugExtensions.AndCheckNull(GetModule(module.Key), string.Format("The application already contains a module with the same key ({0})", module.Key));
            modules.Add(new ModuleBytes(module));
        }

        public void RemoveModule(IKey moduleKey) {
            // Removes only the first module with the key, after a not-null check on the lookup.
            var item = DebugExtensions.AndCheckNotNull(GetModule(moduleKey), string.Format("The application doesn't contain a module with the given key ({0})", moduleKey));
            modules.Remove(item);
        }

        public IExtension CreateExtension(string name, string activationCode, IKey key) {
            IExtension extension = ServicesProvider.Instance.GetService<IExtensionServices>().CreateExtension(name, activationCode, key);
            Add(extension);
            return extension;
        }

        public IESpace CreateBlankESpace(SegmentationKind eSpaceKind, string name = null, string activationCode = null, bool isTemplatesBundleESpace = false, IKey eSpaceKey = null) {
            IESpace eSpace = ESpaceServices.CreateESpace(eSpaceKind, name, activationCode, isTemplatesBundleESpace, eSpaceKey);
            AddCreatedESpace(eSpace, name);
            return eSpace;
        }

        public IESpace CreateESpaceFromTemplate(IESpace template, string name = null, string activationCode = null, string secretKey = null, IKey eSpaceKey = null) {
            IESpace eSpace = template.Clone(activationCode, secretKey, eSpaceKey);
            AddCreatedESpace(eSpace, name);
            return eSpace;
        }

        public IESpace CreateESpaceFromTemplate(byte[] templateOml, string name = null, string activationCode = null, string secretKey = null, string productKey = null, IKey eSpaceKey = null) {
            IESpace eSpace = ESpaceServices.CloneESpace(templateOml, activationCode, secretKey, productKey, eSpaceKey);
            AddCreatedESpace(eSpace, name);
            return eSpace;
        }

        public IESpace CreateESpaceFromTemplate(string templateOmlPath, string name = null, string activationCode = null, string secretKey = null, string productKey = null, IKey eSpaceKey = null) {
            return CreateESpaceFromTemplate(File.ReadAllBytes(templateOmlPath), name, activationCode, secretKey, productKey, eSpaceKey);
        }

        /// <summary>
        /// Naming rule: an explicit name wins; without one, the first module added to an empty
        /// application takes the application's name; otherwise the eSpace keeps its own. Example: a
        /// blank eSpace with name null in an application called "Shop" with no modules becomes
        /// "Shop". Description and icon are always reset before adding.
        /// </summary>
        private void AddCreatedESpace(IESpace eSpace, string name) {
            if (name != null) {
                eSpace.Name = name;
            } else if (modules.IsEmpty()) {
                eSpace.Name = appSchema.Name;
            }
            eSpace.Description = String.Empty;
            eSpace.Icon = null;
            Add(eSpace);
        }

        public static IApplication Load(byte[] oap, string secretKey, string productKey) {
            return new Application(oap, secretKey, productKey);
        }

        internal static Application Load(Application_Schema3 appSchema, Dictionary<IKey, SolutionItem> filesByModuleKey, string secretKey, string productKey) {
            return new Application(appSchema, filesByModuleKey, secretKey, productKey);
        }

        public void Save(string path) {
            File.WriteAllBytes(path, Save());
        }

        public byte[] Save() {
            return Save(false);
        }

        public void SaveAndDispose(string path) {
            File.WriteAllBytes(path, SaveAndDispose());
        }

        public byte[] SaveAndDispose() {
            return Save(true);
        }

        /// <summary>
        /// Shared by Save and SaveAndDispose; dispose is passed to each module item and to the file
        /// writer, and the modules are disposed only after the bytes exist.
        /// </summary>
        private byte[] Save(bool dispose) {
            // Lazy query: each enumeration calls Load on every eSpace module again.
            var ESpaces = modules
                .Where(i => i.Kind == ModuleKind.ESpace)
                .Select(i => (IESpace)i.Load());
            if (ESpaces.Any()) {
                // Refreshing reference element names across all eSpaces happens before the schema
                // and module items are produced.
                ESpaceServices.RefreshReferenceElementsNames(ESpaces);
            }

            UpdateSchema();

            var manifest = schema.ToXDocument();
            var solutionItems = modules.Select(i => i.ToSolutionItem(solution.Name, dispose));
            // A default DateTime is passed as the file timestamp instead of the current time.
            var bytes = SolutionUtils.CreateSolutionFile(manifest, default(DateTime), solutionItems, dispose);
            if (dispose) {
                Dispose();
            }
            return bytes;
        }

        private void UpdateSchema() {
            var now = DateTime.Now;
            // With ECMAScript options \W matches any character outside A-Z, a-z, 0-9 and
            // underscore, so "My App-2" becomes "My_App_2"; the application's own name is left
            // unchanged.
            var regex = new System.Text.RegularExpressions.Regex(@"\W", System.Text.RegularExpressions.RegexOptions.ECMAScript);
            var name = regex.Replace(Name, "_");

            // Pack, solution and version all get the same save time.
            schema.Creation = now;

            solution.Name = name;
            solution.Description = appSchema.Description;
            solution.Creation = now;

            var version = solution.Version;
            version.Name = name;
            version.Description = appSchema.Description;
            version.Creation = now;

            // Both reference lists are cleared and refilled so that removed modules disappear and
            // added ones appear, in module list order.
            solution.References.Clear();
            version.References.Clear();
            foreach(var module in modules) {
                 solution.References.Add(module.ToSolutionReference());
                 version.References.Add(module.ToVersionReference());
            }
            
            UpdatedAppSchema();
        }

        internal void UpdatedAppSchema() {
            // The application module list is rebuilt from the modules, and the front-office name
            // is refreshed from whichever module's key string equals the stored front-office key;
            // if none matches, the previous name is kept.
            appSchema.Modules.Clear();
            foreach (var module in modules) {
                appSchema.Modules.Add(module.ToApplicationModule());

                var moduleKeyString = module.Key.ToString();
                // Modules with an empty key string are skipped so they never match an empty stored
                // key.
                if (StringUtils.IsEmpty(moduleKeyString) || moduleKeyString != appSchema.FrontOfficeEspaceKey) {
                    continue;
                }
                appSchema.FrontOfficeEspaceName = module.Name;
            }
        }

        public static IApplication Clone(byte[] oap, string activationCode, string secretKey, string productKey, IKey applicationKey) {
            // Loads the package, then re-keys that loaded instance instead of copying it.
            var clone = new Application(oap, secretKey, productKey);
            clone.CloneInPlace(activationCode, secretKey, productKey, applicationKey);
            return clone;
        }

        private void CloneInPlace(string activationCode, string secretKey, string productKey, IKey applicationKey) {
            // Runs before any identifier changes, so a reserved key leaves the loaded copy
            // untouched.
            KeyServices.CheckIsNotReservedKey(applicationKey);

            schema.UID = NewUID();
            IKey appKey = applicationKey != null ? applicationKey : KeyServices.NewKey();
            var appKeyString = appKey.SerializeToString();
            // Solution UID and application key are set to the same new value, as the blank
            // constructor does.
            solution.UID = appKeyString;
            appSchema.Key = appKeyString;
            solution.Version.UID = NewUID();

            var newESpaces = new HashSet<IESpace>();
            var keysMatch = new Dictionary<IKey, IKey>();
            // Iterates over a copy because RemoveModule and AddCreatedESpace change the list;
            // non-eSpace modules keep their keys.
            foreach (var module in modules.ToArray()) {
                if (module.Kind != ModuleKind.ESpace) {
                    continue;
                }
                // Each new module key is derived from the new application key and the old module
                // key.
                var newModuleKey = appKey.CreateNewKeyBasedOnThis(module.Key);
                var eSpace = ESpaceServices.CloneESpace(module.Content, activationCode, secretKey, productKey, newModuleKey);
                RemoveModule(module.Key);
                // Passing the eSpace's own name keeps it under the naming rule; the new eSpace is
                // appended, so cloned eSpaces move to the end of the list.
                AddCreatedESpace(eSpace, eSpace.Name);
                newESpaces.Add(eSpace);
                keysMatch.Add(module.Key, eSpace.ObjectKey);
            }

            // Runs only after every eSpace is cloned, so keysMatch is complete; references to
            // modules outside the clone set keep their keys.
            foreach (var eSpace in newESpaces) {
                foreach (var reference in eSpace.References) {

                    IKey moduleNewKey;
                    if (keysMatch.TryGetValue(reference.ModuleKey, out moduleNewKey)) {
                        ESpaceServices.SetReferenceModuleKey(reference, moduleNewKey);
                    }
                }
            }
            
            IKey frontOfficeEspaceOldKey = this.FrontOfficeEspaceKey;
            IKey frontOfficeEspaceNewKey;
            // The front-office key is moved to the clone only when it pointed at one of the
            // re-keyed eSpaces.
            if (frontOfficeEspaceOldKey != null && keysMatch.TryGetValue(frontOfficeEspaceOldKey, out frontOfficeEspaceNewKey)) {
                this.FrontOfficeEspaceKey = frontOfficeEspaceNewKey;
            }
        }

        public void Dispose() {
            // Disposes each module but leaves them in the list.
            modules.Apply(m => m.Dispose());
        }
    }
}
